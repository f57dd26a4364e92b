// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB. Init succeeds; login signs in the local player
// (LocalGraph.PlayerId) with the permissions asked for; the Graph API is answered from LocalGraph, an in-memory graph
// of the player; no app link is ever pending.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public class AccessToken
	{
		public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = permissions;
			LastRefresh = lastRefresh;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		public DateTime? LastRefresh { get; private set; }
	}

	public static class FB
	{
		private static readonly TimeSpan TOKEN_LIFETIME = TimeSpan.FromDays(60);

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow; }
		}

		/// <summary>
		/// The callback runs at once, and onHideUnity and authResponse are never used. The Facebook
		/// SDK calls onHideUnity when its own UI covers or uncovers the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
			if (!IsInitialized)
			{
				Debug.LogError("[FB] ActivateApp called before FB.Init");
			}
		}

		/// <summary>
		/// Login never asks the user and never returns Cancelled, unlike the Facebook SDK, which
		/// shows a login dialog the user can close.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LocalResult lResult = new LocalResult();
			if (!IsInitialized)
			{
				lResult.Error = "FB.Init() has not been called";
			}
			else
			{
				AccessToken lToken = new AccessToken(Guid.NewGuid().ToString("N"), LocalGraph.PlayerId, DateTime.UtcNow + TOKEN_LIFETIME,
					permissions == null ? new List<string>() : permissions.ToList(), DateTime.UtcNow);
				AccessToken.CurrentAccessToken = lToken;
				LocalGraph.Issued(lToken);
				lResult.AccessToken = lToken;
				lResult.SetDictionary(new Dictionary<string, object>
				{
					{ "user_id", lToken.UserId },
					{ "access_token", lToken.TokenString },
					{ "granted_permissions", string.Join(",", lToken.Permissions) }
				});
			}
			if (callback != null)
			{
				callback(lResult);
			}
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// formData is ignored, so a POST carries no fields. The Facebook SDK sends them with the
		/// request to the Graph API.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			LocalResult lResult = LocalGraph.Answer(query, method);
			if (callback != null)
			{
				callback(lResult);
			}
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			LocalResult lResult = LocalResult.NoAppLink();
			if (callback != null)
			{
				callback(lResult);
			}
		}

		public static class Mobile
		{
			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
			{
				GetAppLink(callback);
			}

			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				LocalResult lResult = new LocalResult();
				AccessToken lOld = AccessToken.CurrentAccessToken;
				if (lOld == null)
				{
					lResult.Error = "No current access token";
				}
				else
				{
					AccessToken.CurrentAccessToken = new AccessToken(lOld.TokenString, lOld.UserId, DateTime.UtcNow + TOKEN_LIFETIME, lOld.Permissions, DateTime.UtcNow);
					lResult.AccessToken = AccessToken.CurrentAccessToken;
					lResult.SetDictionary(new Dictionary<string, object> { { "access_token", lOld.TokenString } });
				}
				if (callback != null)
				{
					callback(lResult);
				}
			}
		}
	}
}
