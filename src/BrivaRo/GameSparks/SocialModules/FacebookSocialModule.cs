using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace BrivaRo.GameSparks.SocialModules
{
	public class FacebookSocialModule : BaseSocialModule
	{
		public delegate void FacebookLoginCompletionDelegate(bool lSuccess, IEnumerable<string> lPermissionsGranted);

		public event System.Action FacebookLoginCancelled;
		public event FacebookLoginCompletionDelegate FacebookLoginComplete;

		[SerializeField]
		private string[] m_Permissions;

		private bool m_IsActivated;

		private void Activate(Action lCallback)
		{
			if (FB.IsInitialized)
			{
				Debug.Log("[FacebookSocialModule] Activate: FB is already initialised");

				if (!m_IsActivated)
				{
					Debug.Log("[FacebookSocialModule] Activate: FB is being activated.");

					FB.ActivateApp();
					m_IsActivated = true;

					lCallback();
				}
				else
				{
					Debug.Log("[FacebookSocialModule] Activate: FB is already activated.");

					lCallback();
				}
			}
			else
			{
				Debug.Log("[FacebookSocialModule] Activate: FB is being initialised");

				FB.Init
				(
					() =>
					{
						Debug.Log("[FacebookSocialModule] Activate: Init complete, FB is being activated.");

						FB.ActivateApp();
						lCallback();
					}
				);
			}
		}

		public override bool IsPlatformDefault
		{
			get
			{
				return false;
			}
		}

		public override void LoginToClient(Action<object> lCallback)
		{
			Activate( () =>
				{
					if (FB.IsLoggedIn)
					{
						Debug.Log("[FacebookSocialModule] Already logged in, create auth data with existing information.");

						var lAuthData = new FacebookAuthenticationData();
						lAuthData.AccessToken = AccessToken.CurrentAccessToken.TokenString;
						lCallback(lAuthData);
					}
					else
					{
						Debug.Log("[FacebookSocialModule] Begin social login.");
				
						FB.LogInWithReadPermissions(m_Permissions, (lResult) =>
						{
							if (lResult.Cancelled)
							{
								Debug.LogWarning("[FacebookSocialModule] Social connection cancelled.");
								lCallback(null);

								if (FacebookLoginCancelled != null)
								{
									FacebookLoginCancelled();
								}
							}
							else if (!string.IsNullOrEmpty(lResult.Error))
							{
								Debug.LogError("[FacebookSocialModule] Error connecting to Social:" + lResult.Error);
								lCallback(null);
							}
							else
							{
								var lAuthData = new FacebookAuthenticationData();
								lAuthData.AccessToken = lResult.AccessToken.TokenString;

								Debug.Log("[FacebookSocialModule] Social login success, calling back with auth data for GameSparks connection.");
								lCallback(lAuthData);
							}
						});
					}
				});
		}

		public override void AuthenticateWithGameSparks(object lAuthenticationData, Action<AuthenticationResponse> lCallback, int lTimeoutSeconds = 15, GSRequestData lRequestData = null)
		{
			Debug.Log("[FacebookSocialModule] Performing GameSparks Authentication.");

			if (lRequestData == null)
			{
				lRequestData = new GSRequestData();
			}

			lRequestData.AddString("appversion", Application.version);
			#if UNITY_ANDROID
			lRequestData.AddString("os", "android");
			#endif
			#if UNITY_IOS
			lRequestData.AddString("os", "ios");
			#endif

			var lAuthData = (FacebookAuthenticationData) lAuthenticationData;
			new FacebookConnectRequest()
				.SetAccessToken(lAuthData.AccessToken)
				.SetCode(lAuthData.Code)
				.SetDoNotLinkToCurrentPlayer(false)
				.SetErrorOnSwitch(false)
				.SetSwitchIfPossible(true)
				.SetSyncDisplayName(true)
				.SetScriptData(lRequestData)
				.Send(lResponse =>
				{
					if (lResponse.HasErrors)
					{
						Debug.LogWarning(string.Format("[FacebookSocialModule] Error Authenticating With Social: {0}", lResponse.Errors.JSON.ToString()));
					}
					else
					{
						Debug.Log("[FacebookSocialModule] GameSparks Facebook authentication success.");
					}

					if (FacebookLoginComplete != null && AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions != null)
					{	
						FacebookLoginComplete(!lResponse.HasErrors, AccessToken.CurrentAccessToken.Permissions);
					}
					lCallback(lResponse);
				}, lTimeoutSeconds * 1000);
		}

		public bool IsLoggedIn()
		{
			return FB.IsLoggedIn;
		}

		private class FacebookAuthenticationData
		{
			public string AccessToken;
			public string Code;
		}
	}
}
