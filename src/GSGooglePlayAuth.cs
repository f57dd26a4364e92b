/*
 * Signs a player in to GameSparks through Google Play. If the local Social user is not yet
 * authenticated, it authenticates first and then calls itself again. Otherwise it takes a server
 * auth code from Play Games and sends a GooglePlayConnectRequest. On success the response is
 * stored on the scene's GameSparksManager and passed to the callback; any failure passes null.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GSGooglePlayAuth : MonoBehaviour
{
    public void Authenticate(bool lSwitchIfPossible, Action<AuthenticationResponse> lCallback)
    {
        if (!Social.localUser.authenticated)
        {
            Debug.Log("Need to auth with Social before we can connect to GameSparks.");
            // The retry cannot loop on this branch after a success, because the user is then
            // authenticated and the call takes the else branch.
            Social.localUser.Authenticate( (bool lSucess) =>
                {
                    if(lSucess)
                    {
                        Debug.Log("Authenticated With Social, retrying GameSparks connection.");
                        Authenticate(lSwitchIfPossible, lCallback);
                    }
                    else
                    {
                        Debug.LogWarning("Error connecting to Social.");
                        // The callback is optional; every path checks it for null before calling.
                        if(lCallback != null)
                        {
                            lCallback(null);
                        }
                    }
                });
        }
        else
        {
            Debug.Log("Attempting connection to GameSparks...");

            string google_auth_code = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();

            new GooglePlayConnectRequest()
                .SetCode(google_auth_code)
                .SetDisplayName(Social.localUser.userName)
                .SetSwitchIfPossible(lSwitchIfPossible)
                .SetRedirectUri("http://www.gamesparks.com/oauth2callback")
                .Send((response) =>
                {
                    if(!response.HasErrors)
                    {
                        // The response is stored on the manager before the caller is notified, so
                        // the callback can already read it there.
                        GameSparksManager lManager = FindObjectOfType<GameSparksManager>();
                        lManager.authenticationData = response;

                        if(lCallback != null)
                        {
                            lCallback(response);
                        }
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("Error Authenticating With Social: {0}", response.Errors.JSON.ToString()));
                        if(lCallback != null)
                        {
                            lCallback(null);
                        }
                    }
                });
        }
    }
}
