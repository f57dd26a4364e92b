/*
 * Runs rewarded video ads through ad-network modules found in the scene, with the GameSparks
 * server granting rewards and tracking per-advert cooldowns. Start keeps the modules valid for the
 * platform and subscribes to the game config, which supplies each advert id's refresh time in
 * minutes. ShowAd asks the server to open a session, then has the first module with an ad ready
 * play it. HandleShowResult reports completion back to the server and hands the rewards to the
 * caller's callback. m_State allows one ad at a time, and DoResponse copies the server's last-view
 * times into m_AdvertTimer after each reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FenmevoAdsManager : SingletonMonoBehaviour<FenmevoAdsManager>
{
	/// <summary>
	/// On failure lSuccess is false, with zero pack and currency values and no script data.
	/// </summary>
	public delegate void AdvertResultCallback(bool lSuccess, int lPackId, int lSoftCurrency, int lHardCurrency, GameSparks.Core.GSData lScriptData = null);

	/// <summary>
	/// None accepts a new ShowAd, Waiting covers the server start request, and Showing covers
	/// playback until the module reports back.
	/// </summary>
	private enum eState
	{
		None,
		Waiting,
		Showing
	}

	private eState m_State;

	/// <summary>
	/// Not cleared after a show finishes, so it holds the callback from the most recent accepted
	/// ShowAd.
	/// </summary>
	private AdvertResultCallback m_Callback;

	/// <summary>
	/// Holds the last view time per advert id. The value is DateTime's default until the server
	/// reports a time, which leaves the advert available.
	/// </summary>
	private Dictionary<string, DateTime> m_AdvertTimer;

	/// <summary>
	/// Holds the refresh interval in minutes per advert id, taken from the game config. It is null
	/// until OnGameConfig runs.
	/// </summary>
	private Dictionary<string, int> m_Adverts;

	private string m_AdvertKey = string.Empty;

	private const string REWARDED_PLACEMENT_ID = "rewardedVideo";

	private const string ADVERT_KEY = "AdvertKey";

	private const string ADVERT = "Advert";

	public bool IsPlaying
	{
		get
		{
			return m_State == eState.Showing;
		}
	}

	private List<BaseAdModule> m_AdModules;

	public bool AdvertAvailable(string lID)
	{
		// Returns true only when no ad is in progress, the id is configured, and the minutes since
		// the last view reach the refresh time. For example, with refresh 30 and a last view at
		// 10:00, it is false at 10:20 and true from 10:30.
		if (m_State == eState.None && m_Adverts.ContainsKey(lID) && m_AdvertTimer.ContainsKey(lID) && SingletonMonoBehaviour<GameController>.Instance.UtcNow.Subtract(m_AdvertTimer[lID]).TotalMinutes >= (double)m_Adverts[lID])
		{
			return true;
		}
		return false;
	}

	public TimeSpan GetAdAvailability(string lID)
	{
		if (m_Adverts.ContainsKey(lID) && m_AdvertTimer.ContainsKey(lID))
		{
			DateTime lLastViewTime = m_AdvertTimer[lID];
			DateTime lAvailableTime = lLastViewTime.AddMinutes(m_Adverts[lID]);
			// Returns the time left before the advert can show again, which is negative once it is
			// available. For example, a last view at 10:00 with refresh 30 gives minus ten minutes
			// at 10:40. Unknown ids return TimeSpan.MaxValue.
			return lAvailableTime - SingletonMonoBehaviour<GameController>.Instance.UtcNow;
		}
		return TimeSpan.MaxValue;
	}

	private void Start()
	{
		m_AdModules = new List<BaseAdModule>();
		m_AdvertTimer = new Dictionary<string, DateTime>();
		// Modules for another platform are destroyed, so the list holds only initialised modules
		// that passed IsPlatformValid.
		BaseAdModule[] lFoundModules = UnityEngine.Object.FindObjectsOfType<BaseAdModule>();
		for (int i = 0; i < lFoundModules.Length; i++)
		{
			if (lFoundModules[i].IsPlatformValid())
			{
				lFoundModules[i].Initialise();
				m_AdModules.Add(lFoundModules[i]);
			}
			else
			{
				UnityEngine.Object.Destroy(lFoundModules[i]);
			}
		}
		// m_Adverts stays null until this event fires.
		LoadingTask_Connection.OnGameConfig += OnGameConfig;
	}

	public void OnGameConfig(GameConfig lGameConfig)
	{
		if (lGameConfig != null)
		{
			// A new config replaces all intervals and resets every timer to the default DateTime,
			// so each advert counts as available until the server sends view times.
			m_AdvertTimer.Clear();
			m_Adverts = new Dictionary<string, int>();
			Dictionary<string, Dictionary<string, object>> advertData = lGameConfig.AdvertData;
			foreach (string key in advertData.Keys)
			{
				Dictionary<string, object> lAdvertEntry = advertData[key];
				int lRefreshMinutes = Convert.ToInt32(lAdvertEntry["RefreshMinutes"]);
				m_Adverts.Add(key, lRefreshMinutes);
				m_AdvertTimer.Add(key, default(DateTime));
			}
		}
	}

	public bool ShowAd(string lID, AdvertResultCallback lCallback)
	{
		return ShowAd(lID, null, lCallback);
	}

	public bool ShowAd(string lID, Dictionary<string, object> lMetaData, AdvertResultCallback lCallback)
	{
		// The request is refused if the callback is null or an ad is already in progress. The
		// per-advert cooldown is not checked here; callers use AdvertAvailable for that.
		if (m_State == eState.None && lCallback != null)
		{
			int lModuleIndex = 0;
			// Picks the first module in discovery order that has an ad ready; lID plays no part in
			// the choice.
			for (lModuleIndex = 0; lModuleIndex < m_AdModules.Count; lModuleIndex++)
			{
				if (m_AdModules[lModuleIndex].IsAdAvailable())
				{
					break;
				}
			}
			if (lModuleIndex >= m_AdModules.Count)
			{
				LogWarning(string.Format("Not ready for placement '{0}'", "rewardedVideo"));
				SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogAdvertNotReady();
				return false;
			}
			// Waiting is set before the request goes out, so repeat calls are refused while the
			// server answers. The method returns true once the request is sent, not when the ad
			// plays.
			m_State = eState.Waiting;
			Log(string.Format("Show Ad '{0}'", "rewardedVideo"));
			SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogAdvertBegin();
			GameSparks.Core.GSData data = (lMetaData == null) ? new GameSparks.Core.GSData() : new GameSparks.Core.GSData(lMetaData);
			m_Callback = lCallback;
			new GameSparks.Api.Requests.LogEventRequest_AdvertStart().Set_AdvertID(lID).Set_Meta(data).Send(delegate(GameSparks.Api.Responses.LogEventResponse lResponse)
			{
				if (lResponse.HasErrors)
				{
					m_State = eState.None;
					LogWarning(string.Format("Server Failed - Showing '{0}' Error={1}", "rewardedVideo", lResponse.Errors.JSON));
					SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogAdvertGSFailShow();
					FailedCallback();
				}
				else
				{
					SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogAdvertGSBegin();
					Log(string.Format("Showing '{0}'", "rewardedVideo"));
					m_AdvertKey = (lResponse.ScriptData.GetString("AdvertKey") ?? string.Empty);
					m_State = eState.Showing;
					// The closure captures lModuleIndex, so the module chosen before the request
					// is the one asked to play.
					m_AdModules[lModuleIndex].ShowAdvert(HandleShowResult);
				}
				// Runs after both errors and successes, so cooldown times update whenever the
				// reply carries advert data.
				DoResponse(lResponse.ScriptData);
			});
			return true;
		}
		Log("Not Ready to show");
		SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogAdvertNotReady();
		return false;
	}

	public void DoResponse(GameSparks.Core.GSData lResponse)
	{
		// Only ids already in m_Adverts are updated, so server entries for other ids are ignored.
		// Nothing happens before the config has loaded.
		if (lResponse.ContainsKey("Advert") && m_Adverts != null)
		{
			GameSparks.Core.GSData lAdvertTimes = lResponse.GetGSData("Advert");
			if (lAdvertTimes != null)
			{
				foreach (KeyValuePair<string, int> advert in m_Adverts)
				{
					GameSparks.Core.GSData lAdvertEntry = lAdvertTimes.GetGSData(advert.Key);
					if (lAdvertEntry != null)
					{
						long lLastViewMilliseconds = lAdvertEntry.GetLong("AdvertTimer").Value;
						if (m_AdvertTimer.ContainsKey(advert.Key))
						{
							// GSTime.Convert turns the millisecond timestamp into a DateTime.
							m_AdvertTimer[advert.Key] = GSTime.Convert(lLastViewMilliseconds);
						}
						else
						{
							m_AdvertTimer.Add(advert.Key, GSTime.Convert(lLastViewMilliseconds));
						}
					}
				}
				Log("Updated Advert Time");
			}
		}
	}

	private void HandleShowResult(BaseAdModule.AdModuleResult lResult)
	{
		// State returns to None before the completion request, so a new ad may start while this
		// reward is still pending.
		m_State = eState.None;
		switch (lResult)
		{
		case BaseAdModule.AdModuleResult.Complete:
			Log("Successfully shown");
			// The key saved from the start reply ties this completion to that session, and the
			// rewards come back in this reply's script data.
			new GameSparks.Api.Requests.LogEventRequest_AdvertCompleteNext().Set_AdvertKey(m_AdvertKey).Set_AppVersion(BigDataUtils.GetCurrentAppVersion()).Send(delegate(GameSparks.Api.Responses.LogEventResponse lResponse)
			{
				if (lResponse.HasErrors)
				{
					LogError("Server return Error = " + lResponse.Errors.JSON);
					SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogAdvertGSFailFinish();
					FailedCallback();
				}
				else
				{
					// The wallet is updated from the reply before the callback runs, so the caller
					// sees the new balances.
					SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.UpdateCurrency(lResponse.ScriptData);
					int? lFreePackId = lResponse.ScriptData.GetInt("FreePackId");
					// Missing reward fields count as zero. For example, a reply with only
					// CurrencyRewardSoft 50 gives pack 0, soft 50 and hard 0.
					int lPackId = lFreePackId.HasValue ? lFreePackId.Value : 0;
					int? lSoftReward = lResponse.ScriptData.GetInt("CurrencyRewardSoft");
					int lSoftCurrency = lSoftReward.HasValue ? lSoftReward.Value : 0;
					int? lHardReward = lResponse.ScriptData.GetInt("CurrencyRewardHard");
					int lHardCurrency = lHardReward.HasValue ? lHardReward.Value : 0;
					Log("Server return Successful");
					if (m_Callback != null)
					{
						m_Callback(true, lPackId, lSoftCurrency, lHardCurrency, lResponse.ScriptData);
					}
					SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogAdvertShown();
				}
				DoResponse(lResponse.ScriptData);
			});
			break;
		case BaseAdModule.AdModuleResult.Aborted:
			Log("Skipped before reaching the end");
			SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogAdvertSkipped();
			// A skipped ad reports failure the same way as an error, and no reward request is
			// sent.
			FailedCallback();
			break;
		case BaseAdModule.AdModuleResult.Error:
			LogWarning("Failed to be shown");
			SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogAdvertFail();
			FailedCallback();
			break;
		}
	}

	private void FailedCallback()
	{
		if (m_Callback != null)
		{
			// lScriptData keeps its null default.
			m_Callback(false, 0, 0, 0);
		}
	}

	protected void Log(string lMessage)
	{
		UnityEngine.Debug.Log(string.Format("[{0}] {1}", "UnityAD", lMessage));
	}

	protected void LogWarning(string lMessage)
	{
		// Passing the gameObject as context lets the console entry highlight this object.
		UnityEngine.Debug.LogWarning(string.Format("[{0}] {1}", "UnityAD", lMessage), base.gameObject);
	}

	protected void LogError(string lMessage)
	{
		UnityEngine.Debug.LogError(string.Format("[{0}] {1}", "UnityAD", lMessage), base.gameObject);
	}
}
