/*
 * Keeps the local player's display name and profile picture, the current opponent's picture and a
 * cache of friend pictures, and announces changes through three static events. UpdatePlayerProfile
 * or RefreshPlayerProfile starts the player flow. RefreshPlayerPic asks the Facebook Graph API for
 * the player's picture URL, and RefreshPlayerName builds the name from GameSparks data. Both raise
 * the name event, which Start wires to RefreshProfileDisplay, and that method loads the picture by
 * coroutine and raises the picture event. Each event replays its current value to a new subscriber
 * once the singleton instance exists. Opponent pictures come either from an http URL by coroutine
 * or from a cache folder under Resources.
 */
using System.Collections;
using System.Collections.Generic;

using GameSparks.Core;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using BrivaRo.Profiles;

using Facebook.Unity;

/// <summary>
/// Pairs a picture's source string with its loaded texture; Image stays null until a load succeeds.
/// </summary>
public sealed class ProfilePic
{
    public string Url { get; set; }
    public Texture2D Image { get; set; }
}

public class PlayerProfile
{
    #region Constructors

    /// <summary>
    /// Reads only the ManagerName key; with null data or no such key ManagerName stays null, and
    /// RefreshPlayerName then falls back to the account display name.
    /// </summary>
    public PlayerProfile(GSData lProfile)
    {
        if (lProfile != null && lProfile.ContainsKey("ManagerName"))
        {
            ManagerName = lProfile.GetString("ManagerName");
        }
    }
    #endregion

    #region Properties

    public string ManagerName { get; set; }

    #endregion
}

public class ProfilePicHandler : SingletonMonoBehaviour<ProfilePicHandler>
{
    #region Delegates
    /// <summary>
    /// Backing delegate for OnPlayerNameUpdated; the private methods invoke it directly so the
    /// replay in the add accessor is not triggered.
    /// </summary>
    static event System.Action<string, string> m_OnPlayerNameUpdated;
    public static event System.Action<string, string> OnPlayerNameUpdated
    {
        // Removing before adding keeps a handler from being registered twice, and the handler is
        // then called at once with the current name and Facebook URL, so a late subscriber does
        // not wait for the next change.
        add
        {
            m_OnPlayerNameUpdated -= value;
            m_OnPlayerNameUpdated += value;
            if (m_Instance != null)
            {
                value(m_Instance.m_DisplayName, m_Instance.m_FacebookURL);
            }
        }
        remove
        {
            m_OnPlayerNameUpdated -= value;
        }
    }

    static event System.Action<Texture2D> m_OnProfilePicUpdated;
    public static event System.Action<Texture2D> OnProfilePicUpdated
    {
        // Same remove-then-add and replay as the name event; the replayed texture is the default
        // picture while no player image has loaded.
        add
        {
            m_OnProfilePicUpdated -= value;
            m_OnProfilePicUpdated += value;
            if (m_Instance != null)
            {
                value(m_Instance.ProfilePicture);
            }
        }
        remove
        {
           m_OnProfilePicUpdated -= value;
        }
    }

    static event System.Action<Texture2D> m_OnOpponentProfilePicUpdated;
    public static event System.Action<Texture2D> OnOpponentProfilePicUpdated
    {
        // Same pattern for the opponent; a new subscriber receives the default texture when no
        // opponent image is loaded.
        add
        {
            m_OnOpponentProfilePicUpdated -= value;
            m_OnOpponentProfilePicUpdated += value;
            if (m_Instance != null)
            {
                value(m_Instance.OpponentProfilePicture);
            }
        }
        remove
        {
            m_OnOpponentProfilePicUpdated -= value;
        }
    }

    #endregion
    #region Properties
    /// <summary>
    /// Falls back to the serialized default texture when no opponent image has loaded, so callers
    /// do not need their own null handling beyond that asset.
    /// </summary>
    public Texture2D OpponentProfilePicture
    {
        get 
        {
            if(m_OpponentProfilePic != null && m_OpponentProfilePic.Image != null)
            {
                return m_OpponentProfilePic.Image; 
            }
            
            return m_DefaultProfilePic;
        }
    }

    public Texture2D ProfilePicture
    {
        get
        {
            if (m_PlayerProfilePic != null && m_PlayerProfilePic.Image != null)
            {
                return m_PlayerProfilePic.Image;
            }

            return m_DefaultProfilePic;
        }
    }

    public string ProfileName
    {
        get { return m_DisplayName; }
    }
    #endregion
    #region Member Variables
    /// <summary>
    /// The default profile pic to use when we can't find one already.
    /// </summary>
    [SerializeField]
    private Texture2D m_DefaultProfilePic;

    /// <summary>
    /// The facebook profile picture coroutine reference.
    /// </summary>
    private Coroutine m_FacebookCoroutine = null;
    /// <summary>
    /// Handle of the running opponent download, so a newer fetch or StopFetchOpponentProfilePic can
    /// stop it.
    /// </summary>
    private Coroutine m_FetchOpponentCoroutine = null;

    private ProfilePic m_PlayerProfilePic = null;
    private ProfilePic m_OpponentProfilePic = null;
    private PlayerProfile m_PlayerProfile;

    /// <summary>
    /// Last values sent with the name event; m_FacebookURL is only set by ProfilePhotoCallback.
    /// </summary>
    private string m_DisplayName = string.Empty;
    private string m_FacebookURL = string.Empty;

    #endregion
    
    /// <summary>
    /// Friend pictures keyed by Facebook ID; an entry is added before its download starts, so a
    /// repeat request gets that entry's Image, which is null until the download succeeds.
    /// </summary>
    private Dictionary<string, ProfilePic> m_FriendPics = new Dictionary<string, ProfilePic>();

    #region Unity Methods
    /// <summary>
    /// Awake this instance.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // Created here so the refresh and fetch methods can write Url and Image without null
        // checks.
        m_PlayerProfilePic = new ProfilePic();
        m_OpponentProfilePic = new ProfilePic();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Subscribing through the public event replays the current name, so RefreshProfileDisplay
        // runs once at once; with m_DisplayName still empty it only logs a warning and returns.
        OnPlayerNameUpdated -= RefreshProfileDisplay;
        OnPlayerNameUpdated += RefreshProfileDisplay;
    }
    #endregion

    /// <summary>
    /// Refreshes the profile display.
    /// </summary>
    private void RefreshProfileDisplay(string lName, string lFacebookURL)
    {
        Debug.Log("[ProfilePicHandler] RefreshProfileDisplay");
        if (string.IsNullOrEmpty(lName))
        {
            Debug.LogWarning("RefreshProfileDisplay: No player name");
            return;
        }

        // Load and set the player's Facebook profile pic.
        if (!string.IsNullOrEmpty(lFacebookURL) && SingletonMonoBehaviour<GameController>.Instance.Facebook.IsLoggedIn())
        {
            // A newer refresh abandons the running download, so an older request cannot overwrite
            // the newer picture.
            if (m_FacebookCoroutine != null)
            {
                Debug.LogWarning("[ProfilePicHandler] Stopping m_FacebookCoroutine");
                StopCoroutine(m_FacebookCoroutine);
                m_FacebookCoroutine = null;
            }

            // Only textures loaded at runtime are destroyed; the default texture is a serialized
            // asset and must not be.
            if ((m_PlayerProfilePic.Image != null) && (m_PlayerProfilePic.Image != m_DefaultProfilePic))
            {
                Destroy(m_PlayerProfilePic.Image);
                m_PlayerProfilePic.Image = null;
                Debug.LogWarning("[ProfilePicHandler] Destroyed Facebook old pic");
            }

            m_PlayerProfilePic.Url = lFacebookURL;
            Debug.Log("[ProfilePicHandler] FacebookPicURL = " + m_PlayerProfilePic.Url);
            // The coroutine writes the texture into m_PlayerProfilePic and then calls
            // PlayerFacebookComplete, which raises the picture event after loading ends.
            m_FacebookCoroutine = LoadFacebookPic(m_PlayerProfilePic, "Local", PlayerFacebookComplete);
        }
        // Otherwise use the social platform's local user image as profile pic.
        else if (Social.localUser != null && Social.localUser.image != null && !string.IsNullOrEmpty(Social.localUser.image.name))
        {
            Debug.Log("[ProfilePicHandler] Local User Profile Pic");
            m_PlayerProfilePic.Image = Social.localUser.image;
        }

        // Unable to load any profile pic, use our default.
        if(m_PlayerProfilePic.Image == null)
        {
            Debug.Log("[ProfilePicHandler] Default Image");
            m_PlayerProfilePic.Image = null;
        }

        // After starting a download the image is null here, so nothing fires until
        // PlayerFacebookComplete; the local-user branch fires at once.
        UpdateProfilePic();
    }

    /// <summary>
    /// Callback Method When Complete
    /// </summary>
    private void PlayerFacebookComplete()
    {
        UpdateProfilePic();
        // Cleared after the event so the next refresh does not try to stop a finished coroutine.
        m_FacebookCoroutine = null;
    }

    /// <summary>
    /// Updates the profile pic.
    /// </summary>
    private void UpdateProfilePic()
    {
        // Nothing is raised while the player image is null, so subscribers keep whatever texture
        // they last received.
        if (m_PlayerProfilePic != null && m_PlayerProfilePic.Image != null && m_OnProfilePicUpdated != null)
        {
            Debug.Log("[ProfilePicHandler] Event Fired");
            m_OnProfilePicUpdated(m_PlayerProfilePic.Image);
        }
    }

    #region Opponent Profiles
    public void FetchOpponentProfilePic(string lUrl, System.Action lProfilePicReadyCallback)
    {
        // Empty input clears the stored picture; the event stays silent because Image is null, but
        // the callback still runs.
        if(string.IsNullOrEmpty(lUrl))
        {
            m_OpponentProfilePic.Url = lUrl;
            m_OpponentProfilePic.Image = null;
            UpdateOpponentProfilePic(lProfilePicReadyCallback);
            return;
        }

        // Only update if we are getting a different profile
        if(!lUrl.Equals(m_OpponentProfilePic.Url))
        {
            // Strings starting with http, in any letter case, are downloaded; anything else is
            // treated as a file name in the profile cache under Resources.
            if (lUrl.ToLowerInvariant().StartsWith("http"))
            {
                if (m_FetchOpponentCoroutine != null)
                {
                    Debug.LogWarning("[ProfilePicHandler] Stopping m_FetchOpponentCoroutine");
                    StopCoroutine(m_FetchOpponentCoroutine);
                    m_FetchOpponentCoroutine = null;
                }

                // Runs before Url changes, because DestroyOpponentProfilePic picks Destroy or
                // UnloadAsset from the old Url's prefix; it also swaps in a fresh ProfilePic with
                // a null Image.
                DestroyOpponentProfilePic();

                m_OpponentProfilePic.Url = lUrl;
                Debug.Log("[ProfilePicHandler] Opponent FacebookPicURL = " + m_OpponentProfilePic.Url);
                // The ready callback waits for the download; the event fires only if the coroutine
                // stored a texture.
                m_FetchOpponentCoroutine = LoadFacebookPic(m_OpponentProfilePic, "Opponent", delegate
                {
                    UpdateOpponentProfilePic(lProfilePicReadyCallback);
                });
            }
            else
            {
                ProfileFetcher pf = GameObject.FindObjectOfType<ProfileFetcher>();

                // Keeps everything before the first dot, so "p12.png" becomes "p12" for
                // Resources.Load; the name must contain a dot, as IndexOf gives -1 otherwise and
                // Substring rejects that length.
                string picFileName = lUrl.Substring(0, lUrl.IndexOf('.'));
                Texture2D texture2D = Resources.Load(string.Format("{0}/{1}", pf.CacheLocation, picFileName)) as Texture2D;

                m_OpponentProfilePic = new ProfilePic
                { 
                    Url = lUrl,
                    Image = texture2D
                };

                UpdateOpponentProfilePic(lProfilePicReadyCallback);
            }           
        }
        else
        {
            // Same URL as the current opponent: nothing reloads, the current image is announced
            // again and the callback runs.
            UpdateOpponentProfilePic(lProfilePicReadyCallback);
            return;
        }

        // Reached after either new-profile branch; passing null keeps the caller's callback from
        // running a second time.
        UpdateOpponentProfilePic(null);
    }

    /// <summary>
    /// Raises the opponent event only for a loaded image, then runs the given callback if there is
    /// one, so callers learn that the fetch finished even when it produced no picture.
    /// </summary>
    private void UpdateOpponentProfilePic(System.Action lProfilePicReadyCallback)
    {
        if (m_OpponentProfilePic != null && m_OpponentProfilePic.Image != null && m_OnOpponentProfilePicUpdated != null)
        {
            Debug.Log("[ProfilePicHandler] Event Fired");
            m_OnOpponentProfilePicUpdated(m_OpponentProfilePic.Image);
        }

        if (lProfilePicReadyCallback != null)
        {
            lProfilePicReadyCallback();
        }
    }

    /// <summary>
    /// Stops a running opponent download; the ready callback of that fetch is then never run and
    /// the picture keeps its Url with no Image.
    /// </summary>
    public void StopFetchOpponentProfilePic()
    {
        if (m_FetchOpponentCoroutine != null)
        {
            StopCoroutine(m_FetchOpponentCoroutine);
        }
        m_FetchOpponentCoroutine = null;
    }

    /// <summary>
    /// Downloaded textures are runtime objects and are destroyed, while cache textures came from
    /// Resources.Load and are unloaded instead; Url is read only when Image is set.
    /// </summary>
    public void DestroyOpponentProfilePic()
    {
        if (m_OpponentProfilePic.Image != null)
        {
            if (m_OpponentProfilePic.Url.ToLowerInvariant().StartsWith("http"))
            {
                Destroy(m_OpponentProfilePic.Image);
            }
            else
            {
                Resources.UnloadAsset(m_OpponentProfilePic.Image);
            }
        }

        // A new object rather than a cleared one, so a download closure still holding the old
        // object writes into that object, not into the new opponent picture.
        m_OpponentProfilePic = new ProfilePic();
    }
    #endregion

    #region Load/Cache Methods
    /// <summary>
    /// Starts the download coroutine and returns its handle; whenever FacebookUtils reports back, a
    /// non-null texture is stored in the given ProfilePic and lComplete is called either way, so
    /// completion handlers also run after a failed load.
    /// </summary>
    private Coroutine LoadFacebookPic(ProfilePic lProfilePic, string lName, System.Action lComplete)
    {
        return StartCoroutine(FacebookUtils.LoadSocialNetworkProfilePictureAsync(lProfilePic.Url, delegate(Texture2D lTexture2d)
            {
                if (lTexture2d == null)
                {
                    Debug.LogWarning("[ProfilePicHandler] LoadSocialNetworkProfilePictureAsync returned null image or facebook is not logged in, using DefaultDisplayPicture instead.");
                }
                else
                {
                    Debug.Log("[ProfilePicHandler] Facebook Pic Loaded");
                    lProfilePic.Image = lTexture2d;
                }
                
                lComplete();
                return;
            }, lName));
    }
    #endregion

    #region Player Profile Management
    /// <summary>
    /// Storing this profile means RefreshPlayerName uses it instead of reading the authentication
    /// data.
    /// </summary>
    public void UpdatePlayerProfile(GSData lPlayerProfile)
    {
        m_PlayerProfile = new PlayerProfile(lPlayerProfile);
        RefreshPlayerProfile();
    }

    /// <summary>
    /// The picture request finishes through ProfilePhotoCallback, so the name event raised here can
    /// carry the previously stored Facebook URL until that callback sends the new one.
    /// </summary>
    public void RefreshPlayerProfile()
    {
        RefreshPlayerPic();
        RefreshPlayerName();
    }

    public void RefreshPlayerPic()
    {
        // redirect=false makes the Graph API answer with JSON holding the picture URL under
        // data.url instead of the image itself, which ProfilePhotoCallback reads.
        if(FB.IsLoggedIn)
        {
            FB.API("/me/picture?type=large&redirect=false", HttpMethod.GET, ProfilePhotoCallback);
        }
        else if((m_PlayerProfilePic.Image != null) && (m_PlayerProfilePic.Image != m_DefaultProfilePic))
        {
            // When logged out, a runtime-loaded picture is destroyed and replaced by the default
            // texture; no event is raised here.
            Destroy(m_PlayerProfilePic.Image);
            m_PlayerProfilePic.Image = m_DefaultProfilePic;
        }
    }

    public void RefreshPlayerName()
    {
        // Reset first so a failed lookup falls through to the account display name rather than
        // keeping an old one.
        m_DisplayName = string.Empty;
        // Reads the PlayerProfile entry from the GameSparks authentication script data only when
        // no profile is stored yet; once built it is reused on later calls.
        if (m_PlayerProfile == null)
        {
            if (SingletonMonoBehaviour<GameController>.Instance.GameSparksManager.authenticationData.ScriptData != null)
            {
                if (SingletonMonoBehaviour<GameController>.Instance.GameSparksManager.authenticationData.ScriptData.ContainsKey("PlayerProfile"))
                {
                    m_PlayerProfile = new PlayerProfile(SingletonMonoBehaviour<GameController>.Instance.GameSparksManager.authenticationData.ScriptData.GetGSData("PlayerProfile"));
                }
            }
        }

        if (m_PlayerProfile != null)
        {
            m_DisplayName = m_PlayerProfile.ManagerName;
        }

        if (string.IsNullOrEmpty(m_DisplayName))
        {
            // Used when no ManagerName is available; NameConverter shortens it to a first name and
            // initial.
            m_DisplayName = NameConverter(SingletonMonoBehaviour<GameController>.Instance.GameSparksManager.authenticationData.DisplayName);
        }

        // Fires even when the name is still empty; RefreshProfileDisplay then returns early.
        if (m_OnPlayerNameUpdated != null)
        {
            m_OnPlayerNameUpdated(m_DisplayName, m_FacebookURL);
        }
    }

    private void ProfilePhotoCallback(IGraphResult result)
    {
        // On success the URL is stored and the name event raised again, which makes
        // RefreshProfileDisplay start the picture download; errors and cancellations only log.
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            IDictionary photoDictionary = result.ResultDictionary["data"] as IDictionary;
            m_FacebookURL = photoDictionary["url"] as string;
            if (m_OnPlayerNameUpdated != null)
            {
                m_OnPlayerNameUpdated(m_DisplayName, m_FacebookURL);
            }
        }
        else
        {
            Debug.Log("Failed to load FB profile picture.");
        }
    }

    /// <summary>
    /// Keeps the first word and the initial of the second, so "Alex Rivers Grey" becomes "Alex R.";
    /// single-word, empty or null names come back unchanged, and RemoveEmptyEntries makes repeated
    /// spaces harmless.
    /// </summary>
    public static string NameConverter(string lName)
    {
        if (!string.IsNullOrEmpty(lName))
        {
            string[] split = lName.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (split.Length > 1)
            {
                return string.Format("{0} {1}.", split[0], split[1][0]);
            }
        }
        return lName;
    }
    #endregion

    /// <summary>
    /// Null or empty IDs and a null callback are ignored. A cached ID answers at once with its
    /// Image, which is null while the first download runs or after it failed; failed Graph calls or
    /// loads never call lCallback.
    /// </summary>
    public void GetFriendPic(string lFacebookID, System.Action<Texture> lCallback)
    {
        if (!string.IsNullOrEmpty(lFacebookID) && lCallback != null)
        {
            if (m_FriendPics.ContainsKey(lFacebookID))
            {
                lCallback(m_FriendPics[lFacebookID].Image);
            }
            else
            {
                ProfilePic profilePic = new ProfilePic();
                // Added before the request so a second call for the same ID uses this entry
                // instead of starting another download.
                m_FriendPics.Add(lFacebookID, profilePic);

                FB.API(string.Format("/{0}/picture?type=large&redirect=false", lFacebookID), HttpMethod.GET, delegate(IGraphResult result)
                    {
                        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
                        {
                            IDictionary photoDictionary = result.ResultDictionary["data"] as IDictionary;
                            string photoURL = photoDictionary["url"] as string;

                            StartCoroutine(FacebookUtils.LoadSocialNetworkProfilePictureAsync(photoURL, delegate (Texture2D lTexture2d)
                            {
                                if (lTexture2d == null)
                                {
                                    Debug.LogWarning("[UIFriendPanel] LoadSocialNetworkProfilePictureAsync returned null image or facebook is not logged in, using DefaultDisplayPicture instead.");
                                }
                                else
                                {
                                    m_FriendPics[lFacebookID].Image = lTexture2d;
                                    m_FriendPics[lFacebookID].Url = photoURL;
                                    lCallback(lTexture2d);
                                }
                                return;
                            }, "UserPIC_" + lFacebookID));
                        }
                    });
            }
        }
    }
}
