/*
 * Keeps the local and opponent matchmaking tiles in step with player details and profile pictures.
 * The constructor finds the scene's ProfilePicHandler and subscribes to its static picture events,
 * so later picture updates reach the tiles through the callbacks. SetupPlayerDetails fills both
 * tiles and starts the opponent picture fetch, whose callback applies the fetched texture.
 * OnMenuShow, KeepOpponentProfilePic and OnMenuHide decide whether the opponent picture is
 * destroyed when the menu closes.
 */
using UnityEngine;
using BriviRix.Multiplayer;

/// <summary>
/// Class set up to control matchmaking tiles in all arenas.
/// </summary>
public class MatchmakingTileController: ISuspendable {

    private MatchmakingTile m_LocalPlayerMatchmakingTile;
    private MatchmakingTile m_OpponentPlayerMatchmakingTile;
    private ProfilePicHandler m_ProfilePicHandler;
    private Texture2D m_DefaultOpponentProfilePic;
    private bool m_KeepOpponentProfilePic;

    public MatchmakingTileController(MatchmakingTile lLocalPlayerMatchmakingTile, MatchmakingTile lOpponentPlayerMatchmakingTile) {
        m_LocalPlayerMatchmakingTile = lLocalPlayerMatchmakingTile;
        m_OpponentPlayerMatchmakingTile = lOpponentPlayerMatchmakingTile;
        m_DefaultOpponentProfilePic = (Texture2D)m_OpponentPlayerMatchmakingTile.DisplayPictureAsTexture;
        // Takes whichever ProfilePicHandler the scene holds at construction time, and every later
        // call uses this cached one.
        m_ProfilePicHandler = GameObject.FindObjectOfType<ProfilePicHandler>();

        ProfilePicHandler.OnProfilePicUpdated += Event_OnLocalProfilePictureChanged;
        ProfilePicHandler.OnOpponentProfilePicUpdated += Event_OnOpponentProfilePictureChanged;
    }

    ~MatchmakingTileController() {
        ProfilePicHandler.OnProfilePicUpdated -= Event_OnLocalProfilePictureChanged;
        ProfilePicHandler.OnOpponentProfilePicUpdated -= Event_OnOpponentProfilePictureChanged;
    }

    public void SetupPlayerDetails(LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer) {

        if (m_LocalPlayerMatchmakingTile != null && lLocalPlayer != null) {
            MenuFunctionalCommon.SetMatchMakingTile(lLocalPlayer, m_LocalPlayerMatchmakingTile, true);
        }

        // Shows the opponent's event level in the challenge event UI before the opponent tile is
        // filled.
        SingletonMonoBehaviour<ChallengeEventsManager>.Instance.UpdateEventUI( lOpponentPlayer.EventLevel, true );

        if (m_OpponentPlayerMatchmakingTile != null && lOpponentPlayer != null) {
            MenuFunctionalCommon.SetMatchMakingTile(lOpponentPlayer, m_OpponentPlayerMatchmakingTile, true);
            // The fetch completes later, and the callback reads the handler's
            // OpponentProfilePicture rather than a passed value.
            m_ProfilePicHandler.FetchOpponentProfilePic(lOpponentPlayer.FacebookUrl, () => {
                                                                                            SetOpponentProfilePicture(m_ProfilePicHandler.OpponentProfilePicture);
            });
        }
    }

    public void KeepOpponentProfilePic() {
        m_KeepOpponentProfilePic = true;
    }

    public void OnMenuShow() {
        m_KeepOpponentProfilePic = false;
    }

    public void OnMenuHide() {
        // Destroys the opponent picture unless KeepOpponentProfilePic was called since the last
        // OnMenuShow.
        if (!m_KeepOpponentProfilePic) {
            m_ProfilePicHandler.DestroyOpponentProfilePic();
        }
    }

    private void SetLocalProfilePicture(Texture lProfileTexture) {
        if (m_LocalPlayerMatchmakingTile != null) {
            // The explicit cast requires the texture to be a Texture2D, or it throws
            // InvalidCastException.
            m_LocalPlayerMatchmakingTile.SetDisplayPicture((Texture2D)lProfileTexture);
        }
    }

    private void SetOpponentProfilePicture(Texture lProfileTexture) {
        if (m_OpponentPlayerMatchmakingTile != null) {
            m_OpponentPlayerMatchmakingTile.SetDisplayPicture((Texture2D)lProfileTexture);
        }
    }

    public void OnSuspend(bool lFullSuspend) {
        // Only the opponent fetch is stopped, and OnResume does not restart it.
        m_ProfilePicHandler.StopFetchOpponentProfilePic();
    }

    public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart) {
    }

    #region Callbacks

    private void Event_OnLocalProfilePictureChanged(Texture lLocalPlayerProfilePicture) {
        SetLocalProfilePicture(lLocalPlayerProfilePicture);
    }

    private void Event_OnOpponentProfilePictureChanged(Texture lOpponentProfilePicture) {
        SetOpponentProfilePicture(lOpponentProfilePicture);
    }

    #endregion Callbacks

}
