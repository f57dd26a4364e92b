/*
 * Holds a finished match's outcome as seen from the local player; LobbyMatch fills it in when a
 * match ends with a result. Derived types exist per game mode, and only the bot type adds extra
 * fields.
 */
using System.Collections.Generic;
using BriviRix.FixedMath;

namespace BriviRix.Multiplayer
{
    public class LobbyMatchResults
    {
        public LobbyMatchResults()
        {
        }

        public int MyScore { get; set; }
        public int OpponentScore { get; set;  }
        /// <summary>
        /// Stamina of each local puck, in simulation order.
        /// </summary>
        public List<FpValue> MyCurrentTeamStaminaValues { get; set; }
        public OP_GAME_END_CONFIRM_DATA GameEndConfirmData { get; set; }
        public Match.Phase CurrentPhase { get; set; }
        /// <summary>
        /// Both come from the scores: 3-1 is a local win, 2-2 is a draw, and both false means a
        /// loss.
        /// </summary>
        public bool IsLocalWin { get { return MyScore > OpponentScore; } }
        public bool IsDraw { get { return MyScore == OpponentScore; } }

        public int NudgesSent { get; set; }
        public int NudgesReceived { get; set; }
    }

    public class BotLobbyMatchResults : LobbyMatchResults
    {
        public BotLobbyMatchResults()
        {
        }

        public List<OP_SHOT_CONFIRM_HIST_DATA> LocalPlayerTurns { get; set; }
        public OP_GAME_END_DATA GameEndData { get; set; }
        public string MatchId { get; set; }
    }

    public class BotPvpLobbyMatchResults : LobbyMatchResults
    {
        public BotPvpLobbyMatchResults()
        {
        }
    }

    public class FtuxLobbyMatchResults : LobbyMatchResults
    {
        public FtuxLobbyMatchResults()
        {
        }
    }
}
