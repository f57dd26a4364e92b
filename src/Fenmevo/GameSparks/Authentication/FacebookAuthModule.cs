/*
 * Authenticates with GameSparks through a Facebook login. It counts as available once a Facebook
 * name is known from User or PlayerPrefs, which sets a persistent obscured-prefs flag; after that
 * the flag alone keeps it available. Authentication first makes sure the Facebook SDK is
 * initialized and logged in. It then sends a FacebookConnectRequest carrying the current access
 * token and the caller's GSRequestData as script data, and reports success or failure to metrics
 * and the handler.
 */
using Facebook.Unity;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using UnityEngine;

namespace Fenmevo.GameSparks.Authentication
{
    [CreateAssetMenu(menuName = "Fenmevo/GameSparks/Social/Facebook Authenticator")]
    public class FacebookAuthModule : Fenmevo.Authentication.BaseAuthModule
    {
        public override bool IsAvailable()
        {
            // Setting and saving the flag here means the module stays available on later runs even
            // after both name sources are empty.
            if(!string.IsNullOrEmpty(User.Instance.FacebookName) || !string.IsNullOrEmpty(PlayerPrefs.GetString("FacebookName")))
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(PLAYER_PREF_FACEBOOKAUTH_KEY, 1);
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
            }

            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(PLAYER_PREF_FACEBOOKAUTH_KEY);
        }

        public override void Authenticate(object lAuthData, Action<bool, object> lResultHandler)
        {
            BrivaRo.Metrics.FenmevoMetrics.Instance.LogGameSparksFacebookAuthBegin();

            // A null handler returns after the begin event is logged, without touching the SDK.
            if (lResultHandler == null)
                return;

            // If the SDK step fails, the result is (false, null): no GameSparks request is sent
            // and no failure metric is logged.
            PerformFacebookSDKLogin((bool lSuccess) =>
                {
                    if (lSuccess == false)
                        lResultHandler.Invoke(false, null);
                    else
                        PerformGameSparksFacebookAuth((GSRequestData)lAuthData, lResultHandler);
                });
        }

        private void PerformFacebookSDKLogin(Action<bool> lResultHandler)
        {
            if (lResultHandler == null)
                return;

            // An SDK that is already initialized counts as success at once with no login check;
            // only a fresh initialization checks FB.IsLoggedIn and may ask for read permissions.
            if(FB.IsInitialized == true)
            {
                lResultHandler.Invoke(true);
            }
            else
            {
                FB.Init(() =>
                {
                    FB.ActivateApp();

                    if (FB.IsLoggedIn == true)
                    {
                        lResultHandler.Invoke(true);
                    }
                    else
                    {
                        FB.LogInWithReadPermissions(m_Permissions, (lResult) =>
                        {
                            // The login succeeds only if the user did not cancel and the error
                            // text is null or empty.
                            lResultHandler.Invoke(lResult.Cancelled == false && string.IsNullOrEmpty(lResult.Error) == true);
                        });
                    }
                });
            }
        }

        private void PerformGameSparksFacebookAuth(GSRequestData lRequestData, Action<bool, object> lResultHandler)
        {
            if (lResultHandler == null)
                return;

            lRequestData.AddString("appversion", Application.version);
            lRequestData.AddString("os", "android");

            FacebookConnectRequest facebookConnectRequest = new FacebookConnectRequest();
            // Reads the access token left by the SDK login step above.
            facebookConnectRequest.SetAccessToken(AccessToken.CurrentAccessToken.TokenString);
            facebookConnectRequest.SetCode(null);
            facebookConnectRequest.SetDoNotLinkToCurrentPlayer(false);
            facebookConnectRequest.SetErrorOnSwitch(false);
            // Switching to the player already tied to this Facebook account is allowed without an
            // error, and the display name is synced from Facebook.
            facebookConnectRequest.SetSwitchIfPossible(true);
            facebookConnectRequest.SetSyncDisplayName(true);
            facebookConnectRequest.SetScriptData(lRequestData);

            facebookConnectRequest.Send((response) =>
            {
                if (response.HasErrors)
                {
                    BrivaRo.Metrics.FenmevoMetrics.Instance.LogGameSparksFacebookAuthFailure(response.Errors.JSON, 0);
                    Debug.LogError("Authentication Error: " + response.Errors.JSON);
                    lResultHandler.Invoke(false, response);
                }
                else
                {
                    BrivaRo.Metrics.FenmevoMetrics.Instance.LogGameSparksFacebookAuthSuccess(0);
                    lResultHandler.Invoke(true, response);
                }
            },
            REQUEST_TIMEOUT_MILLIS);
        }

        /// <summary>
        /// Read permissions requested when the SDK has to log the user in; set in the inspector.
        /// </summary>
        [SerializeField] private string[] m_Permissions;
        private const string PLAYER_PREF_FACEBOOKAUTH_KEY = "gamesparks.auth.facebookenabled";
    }
}
