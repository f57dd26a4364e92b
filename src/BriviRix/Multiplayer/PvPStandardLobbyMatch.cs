/*
 * Runs an online player-versus-player match over a GameSparks realtime channel. The channel comes
 * from the constructor or, if none was given, from the scene.
 */
using BriviRix.GameSparks;
using BriviRix.Visual;
using GameSparks.Api.Messages;
using GameSparks.RT;
using UnityEngine;

namespace BriviRix.Multiplayer
{
    public class PvPStandardLobbyMatch : StandardLobbyMatch
    {
        private string m_MatchId;

        private GSRealtimeChannel m_RealtimeChannel;

        private const string PLAYERPREFS_KEY_LASTMATCHID = "LastMatchId";

        /// <summary>
        /// online match where lRealtimeChannel can be null
        /// </summary>
        /// <param name="lRealtimeChannel"></param>
        public PvPStandardLobbyMatch(GSRealtimeChannel lRealtimeChannel)
        {
            // Null is accepted here. CreateMatchSocketAndChannelId then finds the channel in the
            // scene.
            m_RealtimeChannel = lRealtimeChannel;
        }

        public override string MatchId
        {
            get
            {
                return m_MatchId;
            }
        }

        protected override void CreateMatchSocketAndChannelId(CreateMatchParameters lCreateParams, out MatchSocket lMatchSocket, out string lChannelId)
        {
            GameSparksManager gameSparksManager = GameObject.FindObjectOfType<GameSparksManager>();
            if (m_RealtimeChannel == null)
            {
                // If no channel exists in the scene either, the lines below that read sessionInfo
                // throw.
                m_RealtimeChannel = GameObject.FindObjectOfType<GSRealtimeChannel>();
            }
            m_MatchId = m_RealtimeChannel.sessionInfo.matchID;
            lChannelId = "MatchID: " + m_MatchId + "\r\n Host: " + m_RealtimeChannel.sessionInfo.host + "\r\n Port: " + m_RealtimeChannel.sessionInfo.port;
            lMatchSocket = new MatchSocket_GameSparks(m_RealtimeChannel, gameSparksManager.authenticationData.UserId);
            lChannelId = "Online Match";


            Debug.Log("MatchID: " + m_MatchId);
            // The match id is saved under the last-match key in PlayerPrefs and flushed with Save,
            // so it persists after the app closes.
            PlayerPrefs.SetString(PLAYERPREFS_KEY_LASTMATCHID, m_MatchId);
            PlayerPrefs.Save();
        }

        protected override Player CreateOpponentPlayer(Match lMatch)
        {
            // The opponent is a simulated bot with fixed settings: accuracy 1, a shot think time
            // between 3.0 and 5.5, and at most one positional nudge and one shot-blocking nudge.
            return new Player_SimulatedBot(lMatch, new BotSimulation(), new Player_SimulatedBot.Settings()
            {
                Accuracy = new FixedMath.FpValue("1"),
                ShotThinkTimeMin = new FixedMath.FpValue("3.0"),
                ShotThinkTimeMax = new FixedMath.FpValue("5.5"),
                MaxPositionalNudges = 1,
                MaxShotBlockingNudges = 1
            });
        }
    }
}
