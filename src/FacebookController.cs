/*
 * Drives Facebook sign-in and sign-out for the GameSparks account through static state.
 * TryFacebookLogin shows a connecting message and blocks restarts while the client login runs. On
 * success it clears the cached user data, records that Facebook is enabled and restarts the game.
 * Logout first gives the account a fresh username and a random password and stores them locally.
 * Only after that succeeds does it unlink Facebook and restart. A cancel handler hides the message
 * and unsubscribes itself, so each attempt subscribes afresh.
 */
using System;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;
using BrivaRo.Metrics;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public static class FacebookController
{
    //UI/Message to display while loggin in/handling errors
    private static GenericMessage m_Message;

    //EVENT SUBSCRIPTION
    private static bool m_Initialized;

    //OUR STUFF
    private static bool m_OldBlockingRestart;
    /// <summary>
    /// Runs on first use of the class, so UI.Instance must already be able to return the
    /// GenericMessage screen at that point.
    /// </summary>
    static FacebookController()
    {
        m_Message = UI.Instance.GetScreen<GenericMessage>();
        m_Initialized = false;
    }

    private static void EnsureSubscribedToEvents()
    {
        // The flag stops repeated login attempts from adding the cancel handler more than once.
        // Unsubscribing clears it again.
        if (!m_Initialized)
        {
            GameController.Instance.Facebook.FacebookLoginCancelled += Event_FacebookLoginCancelled;
            m_Initialized = true;
        }
    }
    private static void UnsubscribeFromEvents()
    {
        GameController.Instance.Facebook.FacebookLoginCancelled -= Event_FacebookLoginCancelled;
        m_Initialized = false;
    }

    public static void TryFacebookLogin()
    {
        EnsureSubscribedToEvents();
        if (m_Message != null)
        {
            m_Message.DisplaySimpleMessage(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.FacebookConnecting), null, null, false, false, false);
        }

        FenmevoMetrics.Instance.LogFacebookLoginAttempt();
        UnityEngine.Debug.Log("[FacebookController] TryFacebookLogin running.");
        // The old BlockRestart value is saved here and restored first thing in the callback. A
        // restart block set elsewhere therefore survives the login attempt.
        m_OldBlockingRestart = SuspensionController.Instance.BlockRestart;
        SuspensionController.Instance.BlockRestart = true;
        GameController.Instance.Facebook.LoginToClient(lAuthData =>
        {
            SuspensionController.Instance.BlockRestart = m_OldBlockingRestart;
            if (m_Message != null && m_Message.IsScreenActive)
            {
                m_Message.HideMenu();
            }
            if (lAuthData != null)
            {
                UnityEngine.Debug.Log("[FacebookController] FB Client login successful, attempting to communicate with GameSparks.");
                //Force re-authentication with the game sparks server:
                string gamesparksID = GameController.Instance.GameSparksManager.authenticationData.UserId;
                // The user data cache is cleared and the Facebook flag is stored before
                // RestartGame, so the restarted session begins with these values.
                GameSparksUserDataCache.ClearUserDataCache();
                ObscuredPrefs.SetInt("gamesparks.auth.facebookenabled", 1);
                GameController.Instance.RestartGame(true);
            }
            else
            {
                m_Message.DisplaySimpleMessage(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Facebook_ConnectionError), null, null, false, true, true);
            }
        });
    }

    public static void Logout()
    {
        FenmevoMetrics.Instance.LogFacebookLogoutAttempt();
        //Update username and password:
        string newUsername = "FF_" + GameController.Instance.GameSparksManager.authenticationData.UserId + "_" + DateTime_Epoch.ToUnixTime(DateTime.Now, false).ToString();
        // The new username joins the GameSparks user id and a Unix time from DateTime_Epoch, so
        // each logout produces a different name. The password comes from GenerateLoginPassword.
        string newPassword = GenerateLoginPassword();

        // The local credentials are replaced, and Facebook is disconnected, only after the server
        // accepts the change. On error the request is just logged and the account stays linked.
        new ChangeUserDetailsRequest().SetUserName(newUsername).SetNewPassword(newPassword).Send(lDetailsUpdateResponse =>
        {
            if (lDetailsUpdateResponse.HasErrors)
            {
                UnityEngine.Debug.LogError("Failed to set username & password for user: " + lDetailsUpdateResponse.Errors.JSON);
            }
            else
            {
                ObscuredPrefs.SetString("gamesparks.auth.loginid", newUsername);
                ObscuredPrefs.SetString("gamesparks.auth.loginpass", newPassword);
                ObscuredPrefs.Save();
                DisconnectFacebook();
            }
        });
    }

    private static string GenerateLoginPassword()
    {
        // Sixteen bytes from the cryptographic generator become a 32-character uppercase hex
        // string once BitConverter's dashes are removed.
        byte[] lBytes = new byte[16];
        using (RandomNumberGenerator lRng = RandomNumberGenerator.Create())
        {
            lRng.GetBytes(lBytes);
        }
        return BitConverter.ToString(lBytes).Replace("-", string.Empty);
    }

    private static void DisconnectFacebook()
    {
        new SocialDisconnectRequest().SetSystemId("FB").Send(lDisconnectResponse =>
        {
            // The Facebook flag is removed whether or not the disconnect succeeds. Facebook
            // logout, clearing the stored name and the restart happen only on success.
            ObscuredPrefs.DeleteKey("gamesparks.auth.facebookenabled");
            if (lDisconnectResponse.HasErrors)
            {
                UnityEngine.Debug.LogError("Failed to disconnect social authentication: " + lDisconnectResponse.Errors.JSON);
            }
            else
            {
                Facebook.Unity.FB.LogOut();
                User.Instance.FacebookName = string.Empty;
                UnityEngine.PlayerPrefs.DeleteKey("FacebookName");
                GameController.Instance.RestartGame(true);
            }
        });
    }

    /// <summary>
    /// Handles a cancelled client login. Unsubscribing here lets the next TryFacebookLogin add the
    /// handler again.
    /// </summary>
    private static void Event_FacebookLoginCancelled()
    {
        if (m_Message != null && m_Message.IsScreenActive)
        {
            m_Message.HideMenu();
        }
        UnsubscribeFromEvents();

        FenmevoMetrics.Instance.LogFacebookLoginCancel();
    }

    private static void FacebookLoginComplete(bool lSuccess)
    {
        // On success this logs the event, refreshes the profile and sets the social panel as the
        // menu's return panel before restarting. On failure it shows the connection error.
        UnsubscribeFromEvents();
        if (lSuccess)
        {
            FenmevoMetrics.Instance.LogFacebookLoginSuccess();
            ProfilePicHandler.Instance.RefreshPlayerProfile();
            MainMenu menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
            menu.SetReturnPanel(menu.SwipeMenu.GetPanelFromType<SwipePanelSocial>());
            GameController.Instance.RestartGame(true);
        }
        else
        {
            UnityEngine.Debug.Log("[FacebookController] FB Is NOT LoggedIn");
            FenmevoMetrics.Instance.LogFacebookLoginFailure();
            m_Message.DisplaySimpleMessage(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Facebook_ConnectionError), null, null, false, true, true);
        }
    }
}
