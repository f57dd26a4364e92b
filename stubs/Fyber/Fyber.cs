// Stand-in for the Fyber SDK (FyberPlugin): rewarded video. Once started, a request always finds an advert, and an
// advert plays to its end: AdStarted, then AdFinished with the message CLOSE_FINISHED. Callbacks arrive through the
// static FyberCallback events, as the SDK delivers them.
using System;

namespace FyberPlugin
{
	public enum AdFormat
	{
		UNKNOWN,
		OFFER_WALL,
		REWARDED_VIDEO,
		INTERSTITIAL,
		BANNER
	}

	public static class FyberCallback
	{
		public static event Action<string> NativeError;
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;

		internal static void OnNativeError(string lError) { if (NativeError != null) NativeError(lError); }
		internal static void OnAdAvailable(Ad lAd) { if (AdAvailable != null) AdAvailable(lAd); }
		internal static void OnRequestFail(RequestError lError) { if (RequestFail != null) RequestFail(lError); }
		internal static void OnAdStarted(Ad lAd) { if (AdStarted != null) AdStarted(lAd); }
		internal static void OnAdFinished(AdResult lResult) { if (AdFinished != null) AdFinished(lResult); }
	}

	/// <summary>The player's consents the SDK is told of.</summary>
	public static class User
	{
		/// <summary>
		/// The consent is dropped here, while the Fyber SDK records it.
		/// </summary>
		public static void SetGdprConsent(bool consent)
		{
		}
	}

	/// <summary>SDK start-up: Fyber.With(appId).WithSecurityToken(token).Start().</summary>
	public class Fyber
	{
		private readonly string m_AppId;

		private Fyber(string appId) { m_AppId = appId; }

		internal static bool Started { get; private set; }

		public static Fyber With(string appId) { return new Fyber(appId); }

		public Fyber WithSecurityToken(string securityToken)
		{
			return this;
		}

		public void Start()
		{
			if (string.IsNullOrEmpty(m_AppId))
			{
				FyberCallback.OnNativeError("Fyber: an app id is required");
				return;
			}
			Started = true;
		}
	}

	public class RequestError
	{
		internal RequestError(string description) { Description = description; }

		public string Description { get; private set; }
	}

	public class AdResult
	{
		internal AdResult(string message, AdFormat format)
		{
			Message = message;
			AdFormat = format;
		}

		public string Message { get; private set; }
		public AdFormat AdFormat { get; private set; }
	}

	public class Ad
	{
		private bool m_Played;

		internal Ad(AdFormat format, string placementId)
		{
			AdFormat = format;
			PlacementId = placementId;
		}

		public AdFormat AdFormat { get; private set; }
		public string PlacementId { get; private set; }

		/// <summary>Plays the advert to its end; an advert plays once.</summary>
		public void Start()
		{
			if (m_Played)
			{
				FyberCallback.OnAdFinished(new AdResult("ERROR", AdFormat));
				return;
			}
			m_Played = true;
			FyberCallback.OnAdStarted(this);
			FyberCallback.OnAdFinished(new AdResult("CLOSE_FINISHED", AdFormat));
		}
	}

	public class RewardedVideoRequester
	{
		private static int s_Requests;

		private RewardedVideoRequester() { }

		public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }

		/// <summary>
		/// AdNotAvailable is never raised here, because every request on a started SDK yields an
		/// advert. With the Fyber SDK, a request can come back with no advert to show.
		/// </summary>
		public void Request()
		{
			if (!Fyber.Started)
			{
				FyberCallback.OnRequestFail(new RequestError("Fyber SDK not started"));
				return;
			}
			FyberCallback.OnAdAvailable(new Ad(AdFormat.REWARDED_VIDEO, "rewarded_video_" + (++s_Requests)));
		}
	}

	public static class IntegrationAnalyzer
	{
		/// <summary>
		/// This only writes a log line. The Fyber SDK opens its Integration Analyzer screen
		/// instead.
		/// </summary>
		public static void ShowTestSuite()
		{
			UnityEngine.Debug.Log("[Fyber] Integration test suite: rewarded video ready (local stand-in)");
		}
	}
}
