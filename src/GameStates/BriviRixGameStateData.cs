using FFStates;

namespace GameStates
{
    /// <summary>
    /// State data for brivirix; LobbyManager stays null until Init is called.
    /// </summary>
    public class BriviRixGameStateData : StateData
    {
        public BriviRixGameStateData()
        {
        }

        public BriviRix.Multiplayer.LobbyManager LobbyManager { get; private set; }

        /// <summary>
        /// Stores the given manager as is; passing null leaves LobbyManager null.
        /// </summary>
        public void Init(BriviRix.Multiplayer.LobbyManager lLobbyManager)
        {
            LobbyManager = lLobbyManager;
        }
    }
}
