/*
 * Authenticates with GameSparks by user name and password kept in obscured prefs. It is available
 * only when both keys exist. Authenticate reads the two values, adds app version and OS strings to
 * the caller's GSRequestData, and sends that as script data on an AuthenticationRequest. The
 * outcome goes to metrics and to the handler.
 */
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using UnityEngine;

namespace Fenmevo.GameSparks.Authentication
{
    [CreateAssetMenu(menuName = "Fenmevo/GameSparks/Social/Password Authenticator")]
    public class PasswordAuthModule : Fenmevo.Authentication.BaseAuthModule
    {
        public override bool IsAvailable()
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(PLAYER_PREF_USERID_KEY) &&
                   CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(PLAYER_PREF_USERPASS_KEY);
        }

        public override void Authenticate(object lAuthData, Action<bool, object> lResultHandler)
        {
            BrivaRo.Metrics.FenmevoMetrics.Instance.LogGameSparksPasswordAuthBegin();

            // A null handler stops here, after the begin event was logged, and no request is sent.
            if (lResultHandler == null)
                return;

            string strKey = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(PLAYER_PREF_USERID_KEY);
            string strPass = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(PLAYER_PREF_USERPASS_KEY);

            AuthenticationRequest request = new AuthenticationRequest();
            request.SetUserName(strKey);
            request.SetPassword(strPass);

            // The caller's auth data must be a GSRequestData, and it is modified in place before
            // being attached.
            GSRequestData gameSparksData = (GSRequestData)lAuthData;
            gameSparksData.AddString("appversion", Application.version);
            gameSparksData.AddString("os", "android");

            request.SetScriptData(gameSparksData);

            request.Send((response) =>
            {
                if (response.HasErrors)
                {
                    BrivaRo.Metrics.FenmevoMetrics.Instance.LogGameSparksPasswordAuthFailure(response.Errors.JSON, 0);
                    Debug.LogError("Authentication Error: " + response.Errors.JSON);
                    // Failure passes the error response rather than null, so the manager forwards
                    // it to its caller.
                    lResultHandler.Invoke(false, response);
                }
                else
                {
                    BrivaRo.Metrics.FenmevoMetrics.Instance.LogGameSparksPasswordAuthSuccess(0);
                    lResultHandler.Invoke(true, response);
                }
            },
            REQUEST_TIMEOUT_MILLIS);
        }

        private const string PLAYER_PREF_USERID_KEY = "gamesparks.auth.loginid";
        private const string PLAYER_PREF_USERPASS_KEY = "gamesparks.auth.loginpass";
    }
}
