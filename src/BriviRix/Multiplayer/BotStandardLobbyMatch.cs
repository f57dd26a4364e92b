/*
 * Runs a standard match against a simulated bot entirely on the device, with no network
 * connection. PreCreateMatch reads the bot settings and match id from the create parameters and
 * builds a local server from the bot match data. CreateMatchSocketAndChannelId wraps that server
 * in a local socket, so it depends on PreCreateMatch having run first. CreateOpponentPlayer
 * creates the bot simulation, and each OnUpdate lets the server confirm a shot only while that
 * simulation is idle. When the match ends, the server reference is cleared and ticking stops.
 */
using BriviRix.Visual;
using ZenveVio;
using BrivaRo.Profiles;
using UnityEngine;

namespace BriviRix.Multiplayer
{
    public class BotStandardLobbyMatch : StandardLobbyMatch
    {
        private string m_MatchId = string.Empty;

        private BotSimulation m_BotSimulation;
        private LocalServer.Server m_LocalServer;

        private LocalServer.MatchSocket_Local m_MatchSocketLocal;
        private Player_SimulatedBot.Settings m_BotSettings;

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

            // The cast throws if the parameters are not bot parameters, so this class must only be
            // created with StandardBotMatchCreateParameters.
            StandardBotMatchCreateParameters lBotMatchParams = (StandardBotMatchCreateParameters)lCreateMatchParams;
            m_BotSettings = lBotMatchParams.BotSettings;
            m_MatchId = lBotMatchParams.MatchId;
            m_LocalServer = new LocalServer.Server(lBotMatchParams.BotMatchData, m_MatchId, true);
        }

        protected override void CreateMatchSocketAndChannelId(CreateMatchParameters lCreateMatchParams, out MatchSocket lMatchSocket, out string lChannelId)
        {
            // A GameSparksManager must be present in the scene, because its authenticated user id
            // names the local player on the socket.
            GameSparksManager gameSparksManager = GameObject.FindObjectOfType<GameSparksManager>();
            m_MatchSocketLocal = new LocalServer.MatchSocket_Local(m_LocalServer, gameSparksManager.authenticationData.UserId);
            lMatchSocket = m_MatchSocketLocal;

            lChannelId = "Local Match";
        }

        protected override void PostCreateMatch(Match lMatch)
        {
            base.PostCreateMatch(lMatch);
        }

        protected override void OnUpdate(Lobby lLobby, float lElapsedTime)
        {
            base.OnUpdate(lLobby, lElapsedTime);

            if(m_LocalServer != null)
            {
                // This stays false until CreateOpponentPlayer has created the simulation, and it
                // turns false again whenever the bot is busy.
                m_LocalServer.ReadyToConfirmShot = m_BotSimulation != null && m_BotSimulation.Idle;
                m_LocalServer.Update(lElapsedTime);
            }
        }

        protected override Player CreateOpponentPlayer(Match lMatch)
        {
            m_BotSimulation = new BotSimulation();
            return new Player_SimulatedBot(lMatch, m_BotSimulation, m_BotSettings);
        }

        protected override LobbyMatchResults CreateMatchResults()
        {
            // This reads m_LocalServer, so it must run before Notify_OnMatchEnd sets that field to
            // null.
            return new BotLobbyMatchResults()
            {
                GameEndData = m_LocalServer.GameEndData,
                LocalPlayerTurns = m_LocalServer.TurnData,
                MatchId = m_MatchId
            };
        }

        protected override void OnPostCreateOpponentLobbyPlayer(LobbyPlayer lOpponentLobbyPlayer)
        {
            // Grab the player profile.
            ProfileFetcher lProfileFetcher = GameObject.FindObjectOfType<ProfileFetcher>();
            if(lProfileFetcher != null)
            {
                // The callback copies the fetched name and image address onto the opponent's lobby
                // entry. If no ProfileFetcher exists, the opponent keeps its existing display
                // details.
                lProfileFetcher.FetchProfile(null, true, (ProfileData lPlayerData) =>
                    {
                        lOpponentLobbyPlayer.DisplayName = lPlayerData.Name;
                        lOpponentLobbyPlayer.FacebookUrl = lPlayerData.ImageAddr;
                    });
            }
        }

        protected override void Notify_OnMatchEnd(OP_GAME_END_CONFIRM_DATA lGameEndConfirmData)
        {
            base.Notify_OnMatchEnd(lGameEndConfirmData);

            // Once this is null, OnUpdate stops updating the local server.
            m_LocalServer = null;
        }
    }
}
