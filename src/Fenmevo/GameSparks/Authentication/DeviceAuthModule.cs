/*
 * Authenticates with GameSparks by device and always reports itself available. The device ID and
 * OS are pinned in PlayerPrefs. On the first run it stores the values the request built itself; on
 * later runs the stored values replace the ones the new request generated, so the same identity is
 * sent each time. The caller's auth data must be a GSRequestData; it gets app version and OS
 * strings added and goes out as script data. The outcome is logged to metrics and passed to the
 * handler with a success flag.
 */
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenmevo.GameSparks.Authentication
{
    [CreateAssetMenu(menuName = "Fenmevo/GameSparks/Social/Device Authenticator")]
    public class DeviceAuthModule : Fenmevo.Authentication.BaseAuthModule
    {
        public override bool IsAvailable()
        {
            return true;
        }

        public override void Authenticate(object lAuthData, Action<bool, object> lResultHandler)
        {
            BrivaRo.Metrics.FenmevoMetrics.Instance.LogGameSparksDeviceAuthBegin();

            // A null handler returns here after the begin event was already logged, and no request
            // is sent.
            if (lResultHandler == null)
                return;

            string strDeviceID = PlayerPrefs.GetString(PLAYER_PREF_DEVICEID_KEY);
            string strDeviceOS = PlayerPrefs.GetString(PLAYER_PREF_DEVICEOS_KEY);

            OverrideableDeviceAuthenticationRequest deviceRequest = new OverrideableDeviceAuthenticationRequest();

            // Example: on a first run both prefs are empty, so the deviceId the request generated
            // is saved; on the next run that saved ID overwrites the freshly generated one.
            if (!string.IsNullOrEmpty(strDeviceID))
                deviceRequest.OverrideSetting(REQUEST_DEVICEID_KEY, strDeviceID);
            else
                PlayerPrefs.SetString(PLAYER_PREF_DEVICEID_KEY, (string)deviceRequest.ExtractSetting(REQUEST_DEVICEID_KEY));

            if (!string.IsNullOrEmpty(strDeviceOS))
                deviceRequest.OverrideSetting(REQUEST_DEVICEOS_KEY, strDeviceOS);
            else
                PlayerPrefs.SetString(PLAYER_PREF_DEVICEOS_KEY, (string)deviceRequest.ExtractSetting(REQUEST_DEVICEOS_KEY));

            // The cast requires the caller's auth data to be a GSRequestData; the added strings
            // modify that same object.
            GSRequestData gameSparksData = (GSRequestData)lAuthData;
            gameSparksData.AddString("appversion", Application.version);
            gameSparksData.AddString("os", "android");

            deviceRequest.SetScriptData(gameSparksData);

            deviceRequest.Send((response) =>
                {
                    if (response.HasErrors)
                    {
                        BrivaRo.Metrics.FenmevoMetrics.Instance.LogGameSparksDeviceAuthFailure(response.Errors.JSON);
                        Debug.LogError("Authentication Error: " + response.Errors.JSON);
                        // A failure passes the error response rather than null, so the manager's
                        // caller still receives it.
                        lResultHandler.Invoke(false, response);
                    }
                    else
                    {
                        BrivaRo.Metrics.FenmevoMetrics.Instance.LogGameSparksDeviceAuthSuccess();
                        lResultHandler.Invoke(true, response);
                    }
                },
                REQUEST_TIMEOUT_MILLIS);
        }

        /// <summary>
        /// Treats the request's JSONData as a dictionary, so fields the request filled in can be
        /// read back or replaced before sending.
        /// </summary>
        private class OverrideableDeviceAuthenticationRequest : DeviceAuthenticationRequest
        {
            public void OverrideSetting(string lKey, object lVal)
            {
                Dictionary<string, object> jsonDict = (Dictionary<string, object>)JSONData;
                jsonDict[lKey] = lVal;
            }

            /// <summary>
            /// Returns null for an absent key, which the caller then casts to string and stores.
            /// </summary>
            public object ExtractSetting(string lKey)
            {
                Dictionary<string, object> jsonDict = (Dictionary<string, object>)JSONData;

                if (jsonDict.ContainsKey(lKey) == true)
                    return jsonDict[lKey];

                return null;
            }
        }

        private const string PLAYER_PREF_DEVICEID_KEY = "gamesparks.deviceidoverride";
        private const string REQUEST_DEVICEID_KEY = "deviceId";

        private const string PLAYER_PREF_DEVICEOS_KEY = "gamesparks.deviceosoverride";
        private const string REQUEST_DEVICEOS_KEY = "deviceOS";
    }
}
