/*
 * Holds the display, team and progress details of one lobby participant. It is a plain property
 * bag without checks.
 */
namespace BriviRix.Multiplayer
{
    public class LobbyPlayer
    {
        public string DisplayName { get; set; }
        /// <summary>
        /// For the bot opponent, this receives the fetched profile's image address.
        /// </summary>
        public string FacebookUrl { get; set; }
        public string UserId { get; set; }
        public int TeamTier { get; set; }
        public int TeamLevel { get; set; }
        public string TeamName { get; set; }
        public string TeamBadgeName { get; set; }
        public int ClubId { get; set; }
        public string KitSelection { get; set; }
        public int EventLevel { get; set; }
        public int TrophyCount { get; set; }
    }
}
