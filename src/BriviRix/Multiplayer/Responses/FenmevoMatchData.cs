/*
 * Carries a match description from response data and converts it into an OP_MATCH_DATA_DATA.
 * ConvertToMatchData builds participant A and then participant B through
 * ConvertToMatchParticipant. That method reads the same index from ParticipantDetails and
 * ParticipantPlayerIds, copies each puck field by field, and builds a profile only when one is
 * present. CanReconnect separately checks the connection fields.
 */
using System.Collections.Generic;
using BriviRix.FixedMath;

namespace BriviRix.Multiplayer.Responses
{
    public sealed class FenmevoMatchData
    {
        /// <summary>
        /// Values start at 1, so a Type left at its default of zero matches neither named member.
        /// </summary>
        public enum MatchType
        {
            Bot = 1,
            PvP = 2,
        }

        public FenmevoMatchData()
        {
        }

        public string MatchId { get; set; }
        public int Seed { get; set; }
        public string CreatedBy { get; set; }
        public long CreatedOn { get; set; }
        public string AccessToken { get; set; }
        public string Host { get; set; }
        public int? Port { get; set; }
        public MatchType Type { get; set; }
        public BotSettings BotConfig { get; set; }
        public List<string> ParticipantPlayerIds { get; set; }
        public List<MatchParticipant> ParticipantDetails { get; set; }

        /// <summary>
        /// Only the two participants and Seed come from this object; the fourth argument is always
        /// 0 and the fifth always null. Both lists need an entry at each PlayerID value's index, or
        /// the index reads throw.
        /// </summary>
        public OP_MATCH_DATA_DATA ConvertToMatchData()
        {
            OP_MATCH_DATA_DATA.MatchParticipant matchParticipantA = ConvertToMatchParticipant(Match.PlayerID.A);
            OP_MATCH_DATA_DATA.MatchParticipant matchParticipantB = ConvertToMatchParticipant(Match.PlayerID.B);

            return new OP_MATCH_DATA_DATA(matchParticipantA, matchParticipantB, Seed, 0, null);
        }

        private OP_MATCH_DATA_DATA.MatchParticipant ConvertToMatchParticipant(Match.PlayerID lPlayerId)
        {
            //Add the Pucks from the participant details.
            int participantIndex = (int) lPlayerId;

            // The PlayerID value is used directly as the list index, so the participant and id
            // lists must be in A then B order.
            MatchParticipant participantDetails = ParticipantDetails[participantIndex];

            List<OP_MATCH_DATA_DATA.MatchPuck> pucks = new List<OP_MATCH_DATA_DATA.MatchPuck>();

            // This reads the same element as participantDetails. A null Pucks list makes the
            // foreach throw, so every participant needs a list, even an empty one.
            foreach(MatchPuck puck in ParticipantDetails[participantIndex].Pucks)
            {
                // Each puck field is passed positionally, so adding a field to MatchPuck means
                // extending this constructor call as well.
                OP_MATCH_DATA_DATA.MatchPuck matchPuck = new OP_MATCH_DATA_DATA.MatchPuck(puck.CardId, puck.Position, puck.Tier, puck.Level, puck.Stamina, puck.IsPremium);
                pucks.Add(matchPuck);
            }

            // The id comes from ParticipantPlayerIds, not participantDetails.PlayerId, so the two
            // lists are paired purely by position.
            string playerId = ParticipantPlayerIds[participantIndex];

            // When no profile was sent this stays null, and the null is handed on to the
            // participant rather than replaced with an empty profile.
            OP_MATCH_DATA_DATA.ParticipantProfile participantProfile = null;

            if(participantDetails.PlayerProfile != null)
            {
                participantProfile = new OP_MATCH_DATA_DATA.ParticipantProfile(participantDetails.PlayerProfile.ManagerName, participantDetails.PlayerProfile.TeamName, participantDetails.PlayerProfile.BadgeType, participantDetails.PlayerProfile.BadgeColour, participantDetails.PlayerProfile.BadgeSymbol);
            }

            return new OP_MATCH_DATA_DATA.MatchParticipant(playerId, participantDetails.Formation, participantDetails.ClubId, pucks, participantDetails.FacebookUrl, participantDetails.UserName, participantDetails.TrophyCount, participantDetails.KitSelection, participantDetails.EventLevel, participantProfile);
        }

        /// <summary>
        /// Port is nullable, so a missing port is told apart from a set one; a port of 0 still has
        /// a value and passes this check.
        /// </summary>
        public bool CanReconnect()
        {
            // Reconnecting needs a host, an access token and a port; any one missing means no
            // reconnect.
            return !string.IsNullOrEmpty(Host) && !string.IsNullOrEmpty(AccessToken) && Port.HasValue;
        }

        public class ParticipantProfile
        {
            public ParticipantProfile()
            {
            }

            public string ManagerName { get; set; }
            public string TeamName { get; set; }
            public string BadgeType { get; set; }
            public string BadgeColour { get; set; }
            public string BadgeSymbol { get; set; }
        }

        public class MatchParticipant
        {
            public MatchParticipant()
            {
            }

            public List<MatchPuck> Pucks { get; set; }
            public string PlayerId { get; set; }
            public string Formation { get; set; }
            public int ClubId { get; set; }
            public string FacebookUrl { get; set; }
            public string UserName { get; set; }
            public int TrophyCount { get; set; }
            public string KitSelection { get; set; }
            public int EventLevel { get; set; }
            public ParticipantProfile PlayerProfile { get; set; }
        }

        public class BotSettings
        {
            public BotSettings()
            {
            }

            /// <summary>
            /// Accuracy and the think-time bounds are kept as strings; nothing here parses or
            /// checks them.
            /// </summary>
            public string Accuracy { get; set; }
            public string ShotThinkTimeMin { get; set; }
            public string ShotThinkTimeMax { get; set; }
            public int MaxPositionalNudges { get; set; }
            public int MaxShotBlockingNudges { get; set; }
        }

        public class MatchPuck
        {
            public MatchPuck()
            {
            }

            public int CardId { get; set; }
            public string Position { get; set; }
            public int Tier { get; set; }
            public int Level { get; set; }
            /// <summary>
            /// Stamina is a fixed-point FpValue and is handed to the converted puck without
            /// conversion.
            /// </summary>
            public FpValue Stamina { get; set; }
            public bool IsPremium { get; set; }
        }
    }
}
