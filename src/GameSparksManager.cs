/*
 * A Unity component that brings together GameSparks authentication and the lookup of helper
 * components. Device authentication first reads or stores device id and OS overrides through
 * PlayerPrefs and then sends the request, keeping a successful response in authenticationData.
 * Platform social login and authentication are handed to the first social module flagged as
 * platform default, and the result is raised as one of three events. Components on the same
 * GameObject are found by type and cached on the first successful lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

using BrivaRo.GameSparks.SocialModules;

public class GameSparksManager : MonoBehaviour {
	public delegate void AuthenticationCallback (bool lSuccess);
	public event SocialConnectCallback SocialConnectComplete;
	public event SocialConnectCallback SocialConnectFailure;
	public event SocialConnectCallback SocialConnectSwitch;
	public delegate void SocialConnectCallback ();

	[SerializeField]
	private BaseSocialModule[] m_SocialModules;
	[SerializeField]
	private bool m_VerboseLogs = false;

	[SerializeField]
	private int m_MatchmakingVersion = 0;

	public RealtimeSessionInfo sessionInfo { get; private set; }
	public GameSparksRTUnity gameSparksRTUnity { get; private set; }
	public AuthenticationResponse authenticationData {
		get { return m_AuthenticationData; }
		set {
			m_AuthenticationData = value;

			if (m_VerboseLogs) {
				Debug.Log ("Set new authentication data: " + m_AuthenticationData.JSONString);
			}
		}
	}
	private AuthenticationResponse m_AuthenticationData; // Kept as private because setting this should be a much more thought-out operation where we also use the results (the auth obj contains user data from GS).

	/// <summary>
	/// Components cached by the type requested from GetModule, created lazily on the first
	/// successful lookup.
	/// </summary>
	private Dictionary<System.Type, MonoBehaviour> m_Submodules;

	public int MatchmakingVersion {
		get {
			return m_MatchmakingVersion;
		}
	}
#region Authentication
	[Obsolete]
	public class PlayerPrefsDeviceAuthenticationRequest : DeviceAuthenticationRequest {
		public PlayerPrefsDeviceAuthenticationRequest () {
		}

		private static string PLAYER_PREF_DEVICEID_KEY = "gamesparks.deviceidoverride";
		private static string PLAYER_PREF_DEVICEOS_KEY = "gamesparks.deviceosoverride";
		/// <summary>
		/// If both stored overrides are non-empty they replace deviceId and deviceOS in the
		/// request. Otherwise any non-empty values already in the request are saved as the
		/// overrides, so later requests built this way send the same identity.
		/// </summary>
		public PlayerPrefsDeviceAuthenticationRequest UsePlayerPrefs () {
			string playerPrefsId = UnityEngine.PlayerPrefs.GetString (PLAYER_PREF_DEVICEID_KEY);
			string playerPrefsOS = UnityEngine.PlayerPrefs.GetString (PLAYER_PREF_DEVICEOS_KEY);
			var JSONData = base.JSONData as Dictionary<string, object>;
			if (!string.IsNullOrEmpty (playerPrefsId) && !string.IsNullOrEmpty (playerPrefsOS)) {
				JSONData ["deviceId"] = playerPrefsId;
				JSONData ["deviceOS"] = playerPrefsOS;
			} else {
				if (JSONData.ContainsKey ("deviceId") && !string.IsNullOrEmpty ((string)JSONData ["deviceId"])) {
					UnityEngine.PlayerPrefs.SetString (PLAYER_PREF_DEVICEID_KEY, (string)JSONData ["deviceId"]);
				}
				if (JSONData.ContainsKey ("deviceOS") && !string.IsNullOrEmpty ((string)JSONData ["deviceOS"])) {
					UnityEngine.PlayerPrefs.SetString (PLAYER_PREF_DEVICEOS_KEY, (string)JSONData ["deviceOS"]);
				}
				UnityEngine.PlayerPrefs.Save ();
			}
			return this;
		}
	}
	[Obsolete]
	public void AuthenticateWithDevice (Action<bool, AuthenticationResponse> lCallback, int lTimeoutSeconds = 15, GameSparks.Core.GSRequestData lRequestData = null) {
		if (m_VerboseLogs) {
			Log ("Sending DeviceAuthenticationRequest Request to GameSparks");
		}

		// When the SDK is not available, the callback gets false and a null response and no
		// request is sent.
		if (!GameSparks.Core.GS.Available) {
			lCallback (false, null);
			return;
		}

		if (lRequestData == null) {
			lRequestData = new GameSparks.Core.GSRequestData ();
		}

		lRequestData.AddString ("appversion", Application.version);
		lRequestData.AddString ("os", "android");

		// The timeout is converted from seconds to milliseconds for Send, so the default of 15
		// becomes 15000.
		new PlayerPrefsDeviceAuthenticationRequest()
			.UsePlayerPrefs()
			.SetScriptData (lRequestData)
			.Send ((response) => {
				if (response.HasErrors) {
					LogError ("Authentication Error: " + response.Errors.JSON);
					lCallback (false, response);
				} else {
					this.authenticationData = response;

					if (lCallback != null) {
						lCallback (true, response);
					}
				}
			},
				lTimeoutSeconds * 1000);
	}

	[Obsolete]
	public void LoginToPlatformSocial (Action<object> lCallback) {
		// Only the first module with IsPlatformDefault set is used, and if no module is flagged,
		// lCallback is never invoked.
		for (int i = 0; i < m_SocialModules.Length; i++) {
			if (m_SocialModules [i].IsPlatformDefault) {
				m_SocialModules [i].LoginToClient ((lAuthenticationData) => {
					lCallback (lAuthenticationData);
				});
				break;
			}
		}
	}

	[Obsolete]
	public void AuthenticateWithPlatformSocial (object lAuthenticationData, Action<AuthenticationResponse> lCallback) {
		for (int i = 0; i < m_SocialModules.Length; i++) {
			if (m_SocialModules [i].IsPlatformDefault) {
				m_SocialModules [i].AuthenticateWithGameSparks (lAuthenticationData, (lResponse) => {
					// A null or failed response raises SocialConnectFailure, and a response
					// carrying a SwitchSummary raises SocialConnectSwitch instead of
					// SocialConnectComplete. lCallback receives the response in every one of these
					// cases.
					if (lResponse == null || lResponse.HasErrors) {
						if(this.SocialConnectFailure != null) {
							this.SocialConnectFailure();
						}
					} else {
						if(lResponse.SwitchSummary != null) {
							if(this.SocialConnectSwitch != null) {
								this.SocialConnectSwitch();
							}
						} else {
							if(this.SocialConnectComplete != null) {
								this.SocialConnectComplete();
							}
						}
					}
					lCallback (lResponse);
				}, 15, null);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the first configured module assignable to T, so a subclass can satisfy a request for
	/// its base type, or null if none matches.
	/// </summary>
	public T GetSocialModule<T> () where T : BaseSocialModule {
		for (int i = 0; i < m_SocialModules.Length; i++) {
			if (m_SocialModules [i] is T) {
				return (T)m_SocialModules [i];
			}
		}
		return null;
	}
#endregion



#region Helper Methods
	/// <summary>
	/// Log and LogWarning only write when verbose logging is enabled, while LogError always writes.
	/// </summary>
	private void Log (string lMessage) {
		if (m_VerboseLogs) {
			Debug.Log (string.Format ("[GameSparksManager] {0}", lMessage));
		}
	}
	private void LogWarning (string lMessage) {
		if (m_VerboseLogs) {
			Debug.LogWarning (string.Format ("[GameSparksManager] {0}", lMessage));
		}
	}

	private void LogError (string lMessage) {
		Debug.LogError (string.Format ("[GameSparksManager] {0}", lMessage));
	}

	public T GetModule<T> () where T : MonoBehaviour {
		var lType = typeof(T);
		// A cache hit returns the stored component without calling GetComponent again.
		if (m_Submodules != null && m_Submodules.ContainsKey (lType)) {
			return (T)m_Submodules [lType];
		}

		T lResult = GetComponent (lType) as T;
		// Only non-null results are cached, so a type missing from this GameObject is searched for
		// again on every call.
		if (lResult != null) {
            if (m_Submodules == null) {
                m_Submodules = new Dictionary<System.Type, MonoBehaviour>();
            }
            m_Submodules [lType] = lResult;
		}
		return lResult;
	}
#endregion
}
