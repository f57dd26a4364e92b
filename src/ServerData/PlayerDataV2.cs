using System.Collections.Generic;

namespace ServerData
{
    /// <summary>
    /// The player's progress flags and counters kept on the server.
    /// </summary>
    public class PlayerDataV2 : Structure
    {
        public override string ServerDataType
        {
            get { return "PlayerDataV2"; }
        }

        public bool TrainingCampCompleted;
        public int MatchesPlayedCount;
        public int CurrentLeagueIndex;
        public bool TauntingDisabled;
        public bool LeaguePromoPurchased;

        /// <summary>
        /// Saved step by FTUX sequence name.
        /// </summary>
        public Dictionary<string, string> FTUXProgress = new Dictionary<string, string>();
    }
}
