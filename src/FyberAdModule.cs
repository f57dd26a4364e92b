using UnityEngine;
using FyberPlugin;

/// <summary>
/// Rewarded video through Fyber. The cached advert is replaced once each advert finishes.
/// </summary>
public class FyberAdModule : BaseAdModule
{
	[Header("Android"), SerializeField]
	private string m_AndroidGameID;
	[SerializeField]
	private string m_AndroidSecurityToken;

	[Header("iOS"), SerializeField]
	private string m_IOSGameID;
	[SerializeField]
	private string m_IOSSecurityToken;

	private System.Action<AdModuleResult> m_Callback;

	private RewardedVideoRequester m_VideoRequester;
	private Ad m_RewardedVideoAd;

	private enum FyberAdResult
	{
		CLOSE_FINISHED,
		CLOSE_ABORTED,
		ERROR
	}

	public override bool IsPlatformValid()
	{
		return true;
	}

	public override void Initialise()
	{
        MoonBug.AddFunction(-1, "Fyber Tester", () => {
            FyberPlugin.IntegrationAnalyzer.ShowTestSuite();
        });


		// Consent is set to false before the SDK is started.
		FyberPlugin.User.SetGdprConsent(false);

		string gameID = null;
		string securityToken = null;
		
		// The iOS ID and token are used on iOS builds, and the Android ones otherwise.
#if UNITY_IOS
		gameID = m_IOSGameID;
		securityToken = m_IOSSecurityToken;
#else
		gameID = m_AndroidGameID;
		securityToken = m_AndroidSecurityToken;
#endif

		if (string.IsNullOrEmpty(gameID))
		{
			Debug.LogError("[Fyber] The game ID is not set. A valid game ID is required");
		}
		else if (string.IsNullOrEmpty(securityToken))
		{
			Debug.LogError("[Fyber] The game security token is not set. A valid security token is required");
		}
		else
		{
			// The handlers are added only when the ID and token are both set. Otherwise the
			// requester stays null, and IsAdAvailable would throw on it.
			FyberCallback.NativeError += OnFyberNativeError;

			FyberCallback.AdAvailable += OnAdvertAvailable;
			FyberCallback.AdNotAvailable += OnAdvertNotAvailable;
			FyberCallback.RequestFail += OnAdvertRequestFailed;
			FyberCallback.AdStarted += OnAdvertStarted;
			FyberCallback.AdFinished += OnAdvertFinished;

			FyberPlugin.Fyber.With(gameID).WithSecurityToken(securityToken).Start();
		
			m_VideoRequester = RewardedVideoRequester.Create();
			m_VideoRequester.Request();
		}
	}

	/// <summary>
	/// When no advert is cached, this asks for a new one and returns false, so each check may send
	/// a request.
	/// </summary>
	public override bool IsAdAvailable()
	{
		if (m_RewardedVideoAd == null)
		{
			m_VideoRequester.Request();
			return false;
		}
		else
		{
			return true;
		}
	}

	public override void ShowAdvert(System.Action<AdModuleResult> lCallback)
	{
		// If no advert is ready, the callback is dropped and never called.
		if (IsAdAvailable())
		{
			m_Callback = lCallback;
			m_RewardedVideoAd.Start();
		}
	}

	private void OnFyberNativeError(string lError)
	{
		Debug.LogError("Fyber Native Error: " + lError);
	}

	private void OnAdvertAvailable(Ad lAdvert)
	{
		Debug.Log("Got Advert: " + lAdvert.PlacementId + " " + lAdvert.AdFormat);

		// Only rewarded videos are kept; adverts in other formats are logged and ignored.
		if (lAdvert.AdFormat == AdFormat.REWARDED_VIDEO)
		{
			m_RewardedVideoAd = lAdvert;
		}
	}

	private void OnAdvertNotAvailable(AdFormat lFormat)
	{
		Debug.Log("Advert Not Available: " + lFormat);
	}

	private void OnAdvertRequestFailed(RequestError lError)
	{
		Debug.LogError("Advert Error: " + lError.Description);
	}

	private void OnAdvertStarted(Ad lAdvert)
	{
		
	}

	private void OnAdvertFinished(AdResult lResult)
	{
		if (m_Callback != null)
		{
			if (lResult != null && !string.IsNullOrEmpty(lResult.Message))
			{
				Debug.Log("[Fyber] Ad finished with result: " + lResult.Message);

				// The finished advert is cleared and a new one requested before the callback runs,
				// so the callback can already check for the next advert.
				m_RewardedVideoAd = null;
				m_VideoRequester.Request();

				AdModuleResult lModuleResult = AdModuleResult.Error;

				// Any message other than CLOSE_FINISHED, ignoring case, is reported as an Error,
				// even an aborted close.
				if (lResult.Message.Equals(FyberAdResult.CLOSE_FINISHED.ToString(), System.StringComparison.OrdinalIgnoreCase))
				{
					lModuleResult = AdModuleResult.Complete;
				}

				m_Callback(lModuleResult);
				m_Callback = null;
			}
			else
			{
				Debug.LogError("Advert finished but result was null");
			}
		}
		else
		{
			Debug.LogError("Advert finished but callback was null!");
		}
	}
}
