/*
 * Wraps the Facebook Unity SDK for login, session restore and logout, and passes the SDK token to
 * the game server in a ConnectFacebook request. Login or RestoreFacebookSession first stores the
 * network object that LoginToFacebookWithAuthToken sends through. For Login, FBLoginCallback then
 * sorts the SDK result into error, cancel, account conflict or success. A server reply runs
 * CompleteFacebookLogin, which saves the user id and name, updates the anonymous identifier and
 * then raises FacebookLoginComplete. The PlayerPrefs keys FacebookUserId and
 * PreviousFacebookUserId carry state across runs, with "none" meaning absent. The class also loads
 * profile pictures and logs app link results.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;
using EvneDor;
using EvneDor.Core;
using Facebook.Unity;
using EvneDor.Facebook.SignIn;
/// <summary>
/// Provides Facebook login facilities.
/// </summary>
public class FacebookLoginManager : MonoBehaviour
{
    /// <summary>
    /// These are passed unchanged to FB.LogInWithReadPermissions, and GetPermisssionsAsString joins
    /// them with commas.
    /// </summary>
    [SerializeField, Tooltip("The access permissions for facebook. Main ones are: public_profile, email and user_friends")]
    private string[] m_Permissions;
	/// <summary>
	/// Set by Login and RestoreFacebookSession and used by LoginToFacebookWithAuthToken, so one of
	/// those must run before that public method is called directly.
	/// </summary>
	private BasicFuzzNetter m_Fuzznet;

    #region FB login events and enumerations
    public enum eLoginResult
    {
        Failed = 0,
        Cancelled,
        Success
    }

    public delegate void FacebookLoginCompleteHandler(ConnectFacebook request);
    public delegate void FacebookLoginCancelledHandler();
    /// <summary>
    /// The listener gets a continuation. Passing true logs out of the current social identity and
    /// then logs in with the new Facebook account, while false logs out of the SDK and cancels.
    /// Until the continuation is called, the login neither completes nor cancels.
    /// </summary>
    public delegate void FacebookLoginPreviousAccountConflictHandler(Action<bool> continueWithFacebookLogin);

    /// <summary>
    /// Raised both for a server reply and for an SDK error. On error the request has a null id and
    /// token and a set fuzznetError, so listeners must check it.
    /// </summary>
    public event FacebookLoginCompleteHandler FacebookLoginComplete;
    public event FacebookLoginCancelledHandler FacebookLoginCancelled;
    public event FacebookLoginPreviousAccountConflictHandler FacebookLoginPreviousAccountConflict;
    #endregion

    void Awake()
    {
        // In player builds the connected id and token start as null instead of their empty-string
        // initial values, and IsLoggedIn is false either way.
        if (Application.isEditor == false)
        {
            m_FacebookConnectedUserId = null;
            m_FacebookConnectedAuthToken = null;
        }
    }

    void Start()
    {
        Activate();
    }

    public void OnApplicationPause(bool pause)
    {
		// Only need to activate again if we've come back from a paused state,
		// and this is not the very first frame.
		if (Time.frameCount != 0)
		{
			// Resuming calls Activate again, so the SDK is re-activated each time the app comes
			// back from pause.
			if (!pause)
			{
				Activate();
			}
		}
    }

    private void SetupMoonBugButtons()
    {
    }

	private void Activate()
	{
		// When the SDK is not yet initialized, activation waits until the FB.Init completion
		// callback runs.
		if (FB.IsInitialized)
		{
			Debug.Log("[Facebook] Activated");
			FB.ActivateApp();
		}
		else
		{
			FB.Init(() =>
			{
                FB.ActivateApp();
			});
		}
	}

    /// <summary>
    /// Returns whether the user has an active login.
    /// </summary>
    /// <returns>login active true/false.</returns>
    public bool IsLoggedIn()
    {
        // Reads the server-issued token stored by CompleteFacebookLogin, not the SDK's own login
        // state. It therefore stays false after an SDK login until the server replies.
        return (!string.IsNullOrEmpty(m_FacebookConnectedAuthToken));
    }

    public static bool IsInitialized()
    {
        return FB.IsInitialized;
    }

    /// <summary>
    /// returns if the user has used facebook to sign in previously
    /// </summary>
    /// <returns></returns>
    public bool HasFacebookAccount()
    {
        // DisconnectFacebook writes "none" instead of deleting the key, so both an empty value and
        // "none" mean no account.
        return (!string.IsNullOrEmpty(PlayerPrefs.GetString("FacebookUserId", null)) && PlayerPrefs.GetString("FacebookUserId", null) != "none");
    }

    /// <summary>
    /// Generates a comma delineated string of requested permissions.
    /// </summary>
    /// <returns>The permissions as string.</returns>
    private string GetPermisssionsAsString()
    {
        // Example: public_profile and email give "public_profile,email", and an empty array gives
        // an empty string.
        var permissionsString = new StringBuilder();
        for (int i = 0; i < m_Permissions.Length; i++)
        {
            if (i > 0)
            {
                permissionsString.Append(",");
            }
            permissionsString.Append(m_Permissions[i]);
        }

        return permissionsString.ToString();
    }

    /// <summary>
    /// Begin the login process for Facebook. FacebookLoginComplete or FacebookLoginCancelled will be fired
    /// on completion of the request.
    /// </summary>
    public void Login(BasicFuzzNetter fuzznet)
    {
        m_Fuzznet = fuzznet;
        // With an SDK session already present, the callback runs synchronously with a null result.
        // That skips the error branch and goes straight to the logged-in checks.
        if (FB.IsLoggedIn)
        {
            MoonBug.Log("[Facebook] FB.Login called - signed in to SDK, calling callback directly.");
            FBLoginCallback();
        }
        else
        {
            MoonBug.Log("[Facebook] FB.Login called - not signed in yet, invoking login");
			
            FB.LogInWithReadPermissions(m_Permissions, FBLoginCallback);
        }
    }

    /// <summary>
    /// Callback for login. Check the result of the user login. On success the FacebookLoginComplete request is sent.
    /// On cancellation or error FacebookLoginCancelled is sent.
    /// </summary>
    /// <param name="result">Callback result.</param>
    private void FBLoginCallback(ILoginResult result = null)
    {
        // Here this is only logged. A missing listener stops the flow later, and only when a
        // different previous user id is found.
        if (FacebookLoginPreviousAccountConflict == null)
        {
            Debug.LogError("[Facebook] Expected FacebookLoginPreviousAccountConflict to have a delegate assigned. We won't be able to handle account switching without one.");
        }
        Debug.Log("[Facebook] FBLoginCallback");
        if (result != null && result.Error != null)
        {
            Debug.Log("[Facebook] FB.LoginCallback, error has occurred.");
            // error - there was a problem with getting the user authentication.
            var errorRequest = new ConnectFacebook(null, null);
            errorRequest.fuzznetError = new FuzzNetError()
            {
                message = "FacebookLoginManager error: " + result.Error
            };
            FacebookLoginComplete.Invoke(errorRequest);

        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("[Facebook] FB.LoginCallback, IsLoggedIn is false, likely canceled.");
            // cancelled - user changed his/her mind.
            CancelFacebookLogin();
        }
        else
        {
            // success - we have received the token the user is logged in with.
            // Check for backup playerpref token.
            Debug.Log("[Facebook] FB.LoginCallback, success, continue with login flow.");

            // PreviousFacebookUserId is written by DisconnectFacebook. Example: after
            // disconnecting account A, logging in again as A continues directly, while logging in
            // as B raises the conflict event.
            var previousUserId = PlayerPrefs.GetString("PreviousFacebookUserId", "none");
            if (previousUserId == "none" || previousUserId == AccessToken.CurrentAccessToken.UserId)
            {
                LoginToFacebookWithAuthToken(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString);
            }
            else if (FacebookLoginPreviousAccountConflict != null)
            {
                                        FacebookLoginPreviousAccountConflict.Invoke((bool shouldContinue) => {
                                                if (shouldContinue)
                                                {
                                                // The old social identity is logged out first, and
                                                // the server login only starts in its completion
                                                // callback.
                                                AnonymousIdentifierManager.OnSocialNetworkLogout(() => {
                                                LoginToFacebookWithAuthToken(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString);
                                                        });
                                                }
                                                else
                                                {
                                                        // Declining undoes the SDK login, so the next Login
                                                        // call opens the SDK login again instead of reusing
                                                        // the session.
                                                        FB.LogOut();
                                                        CancelFacebookLogin();
                                                }
                                        } );
            }
            else
            {
				// No event is raised on this path, so callers get neither completion nor
				// cancellation.
				Debug.LogError("[Facebook] YOU MUST ASSIGN A LISTENER FOR FacebookLoginAccountConflict EVENTS! Facebook Login flow terminated.");
            }
        }
    }

    public void RestoreFacebookSession(AuthenticatedFuzzNetter fuzznet, Action<ConnectFacebook> callback)
    {
        m_Fuzznet = fuzznet;
        Debug.Log("[Facebook] RestoreFacebookSession called");
        if (FB.IsInitialized)
        {
            // The stored id only feeds the log message, and the login always uses the SDK token's
            // user id.
            var fbUid = PlayerPrefs.GetString("FacebookUserId", "none");
            if (FB.IsLoggedIn)
            {
                if (fbUid == "none") // in the event playerprefs gets nuked.
                {
                    fbUid = AccessToken.CurrentAccessToken.UserId;
                }

                Debug.Log("[Facebook] Session is restorable, begin restoration. Existing Fbuid: " + fbUid);
                LoginToFacebookWithAuthToken(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString, callback);
            }
            else
            {
                Debug.Log("[Facebook] Session is not to be restored. FB.IsLoggedIn: " + FB.IsLoggedIn + " FacebookUserId: " + fbUid);
                // A null argument tells the caller there was no session to restore.
                callback(null);
            }
        }
        else
        {
            Debug.Log("[Facebook] FB.Init not complete, deferring session restoration.");
            // Initialization is followed by activation, and then the method re-enters itself, this
            // time taking the initialized branch.
            FB.Init(() => {
                Activate();
                RestoreFacebookSession(fuzznet, callback);
            });
        }
    }

    public void DisconnectFacebook(AuthenticatedFuzzNetter fuzznet, System.Action<bool> callback)
    {
        // The id comes from the last server login in this run. It is null or empty if none has
        // happened.
        var disconnectRequest = new EvneDor.Facebook.SignIn.DisconnectFacebook() { UserId = m_FacebookConnectedUserId };
        disconnectRequest.fuzznetRequestCompleteCallback = (FuzzNetRequest req) => {
            // A FacebookRequiresLogin error also counts as disconnected, so local state is cleared
            // in that case too.
            if (req.fuzznetError == null || req.fuzznetError is FacebookRequiresLogin)
            {
                Debug.Log("[Facebook] Logged out successfully");
                // Remembering the old id lets FBLoginCallback detect a different account on the
                // next login.
                PlayerPrefs.SetString("PreviousFacebookUserId", m_FacebookConnectedUserId);
                PlayerPrefs.SetString("FacebookUserId", "none");
                PlayerPrefs.SetString("FacebookUserURL", string.Empty);
                PlayerPrefs.SetString("FacebookName", string.Empty);
                PlayerPrefs.Save();
                m_FacebookConnectedAuthToken = null;
                m_FacebookConnectedUserId = null;
                callback(true);
            }
            else
            {
                Debug.LogError("[Facebook] Failed to log out with error: " + req.fuzznetError.message);
                callback(false);
            }
        };
		// The label refresh and SDK logout below run right after sending, not in the completion
		// callback, so they happen before the server answers.
		fuzznet.Send(disconnectRequest);
        
        SingletonMonoBehaviour<UI>.Instance.GetScreen<SettingsMenu>().RefreshFacebookLabel();

        FB.LogOut();
    }
    #region Fb Requests
    /// <summary>
    /// Used by the login flow and by session restore. The reply is routed to CompleteFacebookLogin
    /// together with the optional onComplete.
    /// </summary>
    public void LoginToFacebookWithAuthToken(string facebookUserId, string facebookAccessToken, Action<ConnectFacebook> onComplete = null)
    {
        var connectFacebook = new ConnectFacebook(facebookUserId, facebookAccessToken);
        connectFacebook.fuzznetRequestCompleteCallback = (FuzzNetRequest req) => {
            CompleteFacebookLogin((ConnectFacebook)req, onComplete);
        };
		m_Fuzznet.Send(connectFacebook);
    }

    protected void CompleteFacebookLogin(ConnectFacebook connectFacebook, Action<ConnectFacebook> onComplete)
    {
        // Success is decided only by the response type. Any other reply, including none, is passed
        // on unchanged so listeners can inspect its error.
        if(connectFacebook.fuzznetResponse != null && connectFacebook.fuzznetResponse is ConnectFacebookResponse)
        {
            Debug.Log("[Facebook] Success, storing facebook details in PlayerPrefs");
            PlayerPrefs.SetString("FacebookUserId", connectFacebook.UserId);
            PlayerPrefs.SetString("FacebookName", ((ConnectFacebookResponse)connectFacebook.fuzznetResponse).DisplayName);

            Debug.Log("FACEBOOK USER ID: " + connectFacebook.UserId);

            PlayerPrefs.Save();
            Debug.Log("[Facebook] PlayerPrefs saved.");

            m_FacebookConnectedUserId = connectFacebook.UserId;
            // Afterwards IsLoggedIn reflects this server-issued token, not the SDK token.
            m_FacebookConnectedAuthToken = ((ConnectFacebookResponse)connectFacebook.fuzznetResponse).NewAccessToken;
            Debug.Log("[Facebook] Updating IdentifierManager");
            // The completion event is raised only after the identifier manager finishes, and
            // always before onComplete.
            AnonymousIdentifierManager.OnSocialNetworkLogin(((ConnectFacebookResponse)connectFacebook.fuzznetResponse).ExistingIdentifier, () => {
                FireFacebookLoginComplete(connectFacebook);
                if(onComplete != null)
                {
                    onComplete(connectFacebook);
                }
            });
        }
        else
        {
            FireFacebookLoginComplete(connectFacebook);
            if(onComplete != null)
            {
                onComplete(connectFacebook);
            }
        }
    }

    private void FireFacebookLoginComplete(ConnectFacebook connectFacebook)
    {
        if (FacebookLoginComplete != null)
        {
            Debug.Log("[Facebook] Invoking FacebookLoginComplete delegate");
            FacebookLoginComplete.Invoke(connectFacebook);
        }
        else
        {
            Debug.LogWarning("[Facebook] No callback assigned to FacebookLoginComplete delegate.");
        }
    }

    public void CancelFacebookLogin()
    {
        // Clearing both fields makes IsLoggedIn false before the cancel listeners run.
        m_FacebookConnectedAuthToken = null;
        m_FacebookConnectedUserId = null;

        if (FacebookLoginCancelled != null)
        {
            FacebookLoginCancelled.Invoke();
        }
    }

    #endregion

    #region Facebook Profile

    /// <summary>
    /// This is a coroutine. A null url ends it at once and a download error only logs, so
    /// OnProfilePictureReady never fires in either case. On success the url is saved to PlayerPrefs
    /// and the image goes into a new texture that the caller then holds and frees with
    /// DeleteProfilePicture.
    /// </summary>
    public static IEnumerator LoadSocialNetworkProfilePictureAsync(string url, UITexture texture, Action OnProfilePictureReady, string lName)
    {
		if(url == null)
		{
            yield break;
		}
        WWW getImageWWW = new WWW(url);
        yield return getImageWWW;
        if (!string.IsNullOrEmpty(getImageWWW.error))
        {
            MoonBug.Log("[UI] Error downloading image at url:" + url + "  error: " + getImageWWW.error);
        }
        else
        {
            Debug.Log("set FacebookUserURL to playerpref ");
            PlayerPrefs.SetString("FacebookUserURL", url);
            texture.mainTexture = new Texture2D(512, 512, TextureFormat.ARGB32, false);
            getImageWWW.LoadImageIntoTexture((Texture2D)texture.mainTexture);
            // The name is lName plus the url with the graph host prefix replaced by "_ProfilePic_"
            // and the query string removed. For example, lName P1 with a graph url for
            // 123/picture?type=large gives P1_ProfilePic_123/picture.
            texture.mainTexture.name = lName + url.Replace("http://graph.facebook.com/", "_ProfilePic_").Split('?')[0];
            // Waits one frame before signalling that the picture is ready.
            yield return null;
            if (OnProfilePictureReady != null)
            {
                OnProfilePictureReady();
            }
        }
        // Reached on both the error and success paths, so the download is disposed either way.
        getImageWWW.Dispose();
        getImageWWW = null;
    }

    public static void DeleteProfilePicture(UITexture lTexture)
    {
        if (lTexture != null && lTexture.mainTexture != null)
        {
            // DestroyImmediate frees the texture at once, and the reference is cleared so the
            // UITexture is not left holding a destroyed object.
            GameObject.DestroyImmediate(lTexture.mainTexture);
            lTexture.mainTexture = null;
        }
    }

    #endregion

    #region deferred app linking
    public void CheckForDeferredDeepLink(Action<IAppLinkResult> lCallback)
    {
        // Wraps the caller's callback so the result is logged first and then handed on unchanged.
        FacebookDelegate<IAppLinkResult> lAppLinkResult = (IAppLinkResult lResult) =>
        {
            Event_DeferredAppLinkCallback(lResult);
            lCallback(lResult);
        };
        // Deferred link data is fetched through FB.Mobile, while CheckForAppLinks uses
        // FB.GetAppLink.
        FB.Mobile.FetchDeferredAppLinkData(lAppLinkResult);
    }

    public void CheckForAppLinks(Action<IAppLinkResult> lCallback) {
        FacebookDelegate<IAppLinkResult> lAppLinkResult = (IAppLinkResult lResult) =>
        {
            Event_AppLinkCallback(lResult);
            lCallback(lResult);
        };
        FB.GetAppLink(lAppLinkResult);
    }

    private void Event_DeferredAppLinkCallback(IAppLinkResult lAppLinkData)
    {
        // A null or empty Error means success, and only then are the link fields logged.
        if (string.IsNullOrEmpty(lAppLinkData.Error))
        {
            Debug.Log("_DeferredAppLinkCallback: Url = " + lAppLinkData.Url);
            Debug.Log("_DeferredAppLinkCallback: TargetUrl = " + lAppLinkData.TargetUrl);
            Debug.Log("_DeferredAppLinkCallback: Extras = " + lAppLinkData.Extras);
        }
        else
        {
            Debug.Log("_DeferredAppLinkCallback: Error = " + lAppLinkData.Error);
        }
    }

    private void Event_AppLinkCallback(IAppLinkResult lAppLinkData)
    {
        if (string.IsNullOrEmpty(lAppLinkData.Error))
        {
            Debug.Log("_AppLinkCallback: Url = " + lAppLinkData.Url);
            Debug.Log("_AppLinkCallback: TargetUrl = " + lAppLinkData.TargetUrl);
            Debug.Log("_AppLinkCallback: Extras = " + lAppLinkData.Extras);
        }
        else
        {
            Debug.Log("_AppLinkCallback: Error = " + lAppLinkData.Error);
        }
    }



    #endregion
	[SerializeField, Tooltip("Facebook AppID. You can get this from setting up your app on the facebook developer page.")]
	private string m_FacebookAppId = string.Empty;

	[NonSerialized]
	private string m_FacebookConnectedUserId = string.Empty;
	[NonSerialized]
	private string m_FacebookConnectedAuthToken = string.Empty;
}
