/*
 * Runs the first-time tutorial match against a local server, using a fixed line-up and a
 * placeholder opponent. PreCreateMatch creates one stage record for each entry in the
 * FtuxController singleton, then builds the server from hard-coded match data. PostCreateMatch
 * subscribes to the match's kickoff and simulation-end events. Those two handlers update the stage
 * records: a stage is marked as started at kickoff, and its repeat count rises when the same stage
 * completes twice in a row. No bot plays, but creating a BotSimulation is enough to let the server
 * confirm shots.
 */
using BriviRix.GameSparks;
using BriviRix.LocalServer;
using BriviRix.Visual;
using ZenveVio;
using BrivaRo.Profiles;
using GameSparks.Api.Messages;
using GameSparks.RT;
using System;
using UnityEngine.Networking;
using UnityEngine;

namespace BriviRix.Multiplayer
{
    public class FtuxLobbyMatch : LobbyMatch
    {
        /// <summary>
        /// Progress record for one tutorial stage. Entries are indexed by the stage numbers that
        /// the match events report.
        /// </summary>
        public sealed class FtuxStageParams
        {
            public int RepeatCount;
            public bool HasStarted;
        }

        /// <summary>
        /// Starts at 0. MatchEvent_OnSimulationEnd updates it with the stage that has just
        /// finished.
        /// </summary>
        private int m_CurrentStage;
        private FtuxLobbyMatch.FtuxStageParams[] m_StageParams;
        
        private string m_MatchId = string.Empty;

        private BotSimulation m_BotSimulation;
        private LocalServer.Server m_LocalServer;

        public override string MatchId
        {
            get
            {
                return m_MatchId;
            }
        }

        protected override void PreCreateMatch(CreateMatchParameters lCreateMatchParams)
        {
            base.PreCreateMatch(lCreateMatchParams);

            // The array length equals the FtuxController count, so any stage index raised by an
            // event must be below that count.
            m_StageParams = new FtuxLobbyMatch.FtuxStageParams[ZenveVio.Singleton<FtuxController>.Instance.Length];
            for (int i = 0; i < ZenveVio.Singleton<FtuxController>.Instance.Length; i++)
            {
                m_StageParams[i] = new FtuxLobbyMatch.FtuxStageParams();
            }
            m_MatchId = "FTUX Match";

            // Side A has a goalkeeper and four midfield pucks. Side B has five midfield pucks.
            // Every puck uses the same numeric arguments.
            OP_MATCH_DATA_DATA lLocalServerMatchData = new OP_MATCH_DATA_DATA(
                new OP_MATCH_DATA_DATA.MatchParticipant(Match.PlayerID.A.ToString(), "1-2-2", 1, new OP_MATCH_DATA_DATA.MatchPuck[]
                    {
                    // Goalkeeper
                    new OP_MATCH_DATA_DATA.MatchPuck(1, "GK", 0, 1, (FixedMath.FpValue)20, false),

                    // Midfield
                    new OP_MATCH_DATA_DATA.MatchPuck(2, "MF", 0, 1, (FixedMath.FpValue)20, false),
                    new OP_MATCH_DATA_DATA.MatchPuck(3, "MF", 0, 1, (FixedMath.FpValue)20, false),
                    new OP_MATCH_DATA_DATA.MatchPuck(4, "MF", 0, 1, (FixedMath.FpValue)20, false),
                    new OP_MATCH_DATA_DATA.MatchPuck(5, "MF", 0, 1, (FixedMath.FpValue)20, false),
                }, null, "Player", 0, "Home", 0, null),

                new OP_MATCH_DATA_DATA.MatchParticipant(Match.PlayerID.B.ToString(), "2-1-2", 2, new OP_MATCH_DATA_DATA.MatchPuck[]
                {
                    // Midfield
                    new OP_MATCH_DATA_DATA.MatchPuck(1, "MF", 0, 1, (FixedMath.FpValue)20, false),
                    new OP_MATCH_DATA_DATA.MatchPuck(2, "MF", 0, 1, (FixedMath.FpValue)20, false),
                    new OP_MATCH_DATA_DATA.MatchPuck(3, "MF", 0, 1, (FixedMath.FpValue)20, false),
                    new OP_MATCH_DATA_DATA.MatchPuck(4, "MF", 0, 1, (FixedMath.FpValue)20, false),
                    new OP_MATCH_DATA_DATA.MatchPuck(5, "MF", 0, 1, (FixedMath.FpValue)20, false),
                }, null, "Trainer", 0, "Home", 0, null),

                0,
                0,
                null
            );

            // Unlike the bot match, the server gets an empty id and false as its third argument.
            m_LocalServer = new LocalServer.Server(lLocalServerMatchData, string.Empty, false);
        }

        protected override Match CreateMatch(MatchSocket lMatchSocket, ISimulation lSimulation, IMatchInput lInput, IVisualization lVisualization, Func<Match, Player> lGetPlayerLocal, Func<Match, Player> lGetPlayerRemote, PositionStatCollection lPositionStats)
        {
            // The lPositionStats argument is ignored here, and the PositionStatCollection
            // singleton is passed to the match instead.
            return new Match(Match.GameCategory.Ftux, lMatchSocket, lSimulation, lInput, lVisualization, lGetPlayerLocal, lGetPlayerRemote, ZenveVio.Singleton<PositionStatCollection>.Instance);
        }

        protected override void PostCreateMatch(Match lMatch)
        {
            base.PostCreateMatch(lMatch);

            lMatch.Ev_OnReadyForKickoff += MatchEvent_OnReadyForKickOff;
            lMatch.Ev_OnSimulationEnd += MatchEvent_OnSimulationEnd;
        }

        protected override void CreateMatchSocketAndChannelId(CreateMatchParameters lCreateMatchParams, out MatchSocket lMatchSocket, out string lChannelId)
        {
            GameSparksManager gameSparksManager = GameObject.FindObjectOfType<GameSparksManager>();
            // The socket is keyed by the string form of PlayerID.A rather than an authenticated
            // user id, matching the participant id used in the match data.
            lMatchSocket = new LocalServer.MatchSocket_Local(m_LocalServer, Match.PlayerID.A.ToString());

            lChannelId = "FTUX Match";
        }

        protected override Player CreateOpponentPlayer(Match lMatch)
        {
            // The opponent is a placeholder with no bot behind it. The simulation is created only
            // so that OnUpdate can allow shot confirmation.
            m_BotSimulation = new BotSimulation();
            return new Player_Placeholder();
        }

        protected override void OnUpdate(Lobby lLobby, float lElapsedTime)
        {
            base.OnUpdate(lLobby, lElapsedTime);
            if (m_LocalServer != null)
            {
                // Unlike the bot match, idleness is not checked here, so shots can be confirmed as
                // soon as CreateOpponentPlayer has run.
                m_LocalServer.ReadyToConfirmShot = m_BotSimulation != null;
                m_LocalServer.Update(lElapsedTime);
            }
        }

        protected override LobbyMatchResults CreateMatchResults()
        {
            return new FtuxLobbyMatchResults();
        }

        protected override void Notify_OnMatchEnd(OP_GAME_END_CONFIRM_DATA lGameEndConfirmData)
        {
            base.Notify_OnMatchEnd(lGameEndConfirmData);

            m_LocalServer = null;
        }


        private void MatchEvent_OnReadyForKickOff(int lCurrentStage)
        {
            // An out-of-range stage number throws at this point.
            FtuxStageParams lStageParams = m_StageParams[lCurrentStage];
            if (!lStageParams.HasStarted)
            {
                lStageParams.HasStarted = true;
            }
        }

        private void MatchEvent_OnSimulationEnd(int lCompletedStage)
        {
            // This reads the record of the stage that was current before the event. For example,
            // with m_CurrentStage at 0, completing stage 0 raises stage 0's RepeatCount to 1.
            // Completing stage 1 next leaves all counts unchanged and moves m_CurrentStage to 1.
            FtuxStageParams lStageParams = m_StageParams[m_CurrentStage];
            
            if(m_CurrentStage == lCompletedStage)
            {
                lStageParams.RepeatCount++;
            }

            m_CurrentStage = lCompletedStage;
        }
    }
}
