/*
 * Shared base for regular bot and online matches. It fixes the match category to Regular and
 * forwards every argument, including the given position stats, to the Match constructor.
 */
using BriviRix.Visual;
using ZenveVio;
using BrivaRo.Profiles;
using GameSparks.Api.Messages;
using System;

namespace BriviRix.Multiplayer
{
    public abstract class StandardLobbyMatch : LobbyMatch
    {
        protected StandardLobbyMatch() { }

        protected override Match CreateMatch(MatchSocket lMatchSocket, ISimulation lSimulation, IMatchInput lInput, IVisualization lVisualization, Func<Match, Player> lGetPlayerLocal, Func<Match, Player> lGetPlayerRemote, PositionStatCollection lPositionStats)
        {
            return new Match(Match.GameCategory.Regular, lMatchSocket, lSimulation, lInput, lVisualization, lGetPlayerLocal, lGetPlayerRemote, lPositionStats);
        }
    }
}
