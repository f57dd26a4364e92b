/*
 * Shows the player's Facebook profile picture on a UITexture, resetting to m_Default each time it
 * is enabled. If the player is already logged in, it requests the large picture through the Graph
 * API straight away. Otherwise it waits for the login-complete event, and it unsubscribes when
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using BrivaRo.GameSparks.SocialModules;

[RequireComponent(typeof(UITexture))]
public class FacebookGamePicture : UIComponent
{
    [SerializeField]
    private Texture2D m_Default;

    private UITexture m_Texture;

	private void OnEnable()
	{
        if (m_Texture == null)
        {
            m_Texture = GetComponent<UITexture>();
        }

        m_Texture.mainTexture = m_Default;

        if (SingletonMonoBehaviour<GameController>.Instance.Facebook.IsLoggedIn())
        {
            LoadPicture();
        }
        else
        {
            SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete += OnFacebookLoginCallback;
        }
    }

    private void OnDisable()
    {
        // The singleton and its Facebook object are checked first because OnDisable may run when
        // either is absent.
        if (SingletonMonoBehaviour<GameController>.Instance != null && SingletonMonoBehaviour<GameController>.Instance.Facebook != null)
        {
            SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete -= OnFacebookLoginCallback;
        }
    }

    private void OnFacebookLoginCallback(bool lSuccess, IEnumerable<string> lPermissionsGranted)
    {
        // A failed login leaves the default texture in place.
        if (lSuccess)
        {
            LoadPicture();
        }
    }

    private void LoadPicture()
    {
        if (AccessToken.CurrentAccessToken != null && !string.IsNullOrEmpty(AccessToken.CurrentAccessToken.UserId))
        {
            FB.API(AccessToken.CurrentAccessToken.UserId + "/picture?type=large", HttpMethod.GET, GraphCallback);
        }
    }

    private void GraphCallback(IGraphResult lFBResult)
    {
        // A result with no texture leaves the default in place.
        if (lFBResult.Texture != null)
        {
            m_Texture.mainTexture = lFBResult.Texture;
        }
    }
}
