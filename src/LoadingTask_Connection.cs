/*
 * Authenticates the player with GameSparks during loading, and completes only after a successful
 * login and a first server time update have both arrived. StartTask subscribes to
 * GSTime.OnServerTimeUpdated and calls BeginAuthentication, whose callback feeds
 * AuthenticationComplete. A successful login hands out the server's config, active match and
 * challenge event data. A failed login either shows the maintenance or update screen or schedules
 * a retry through m_LoginWait, which Update counts down before it authenticates again. EndTask
 * unsubscribes from the time event, logs metrics and records the app version.
 */
using System;
using System.Collections.Generic;
using BriviRix.Multiplayer;
using BriviRix.Multiplayer.Responses;
using Facebook.Unity;
using BrivaRo.FFBundleManager;
using BrivaRo.Metrics;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class LoadingTask_Connection : LoadingTask
{
	/// <summary>
	/// Records which screen a rejected login led to; only Maintenance is read back, to hide that
	/// screen once a later poll succeeds.
	/// </summary>
	private enum eTaskState
	{
		Active,
		Maintenance,
		Update
	}

	private const float TIMEOUT = 10f;

	private string m_PreAnonymousID;

	private bool m_IgnoreSocialResponse;

	private float m_SocialResponseTimer;

	private GameSparksManager m_GameSparks;

	private GSTime m_Time;

	private bool m_AuthenticationsComplete;

	private bool m_HasHadFirstTimeResponse;

	private float m_Timer;

	private GenericMessage m_Message;

	/// <summary>
	/// Seconds left before the next authentication attempt; zero or less means no attempt is
	/// pending, and Update re-authenticates when the value crosses zero.
	/// </summary>
	private float m_LoginWait;

	private eTaskState m_State;

	/// <summary>
	/// Counts retries after ordinary failures and is logged in EndTask; maintenance and upgrade
	/// rejections never add to it.
	/// </summary>
	private int m_RetryCount;

	private bool m_GSError;

	/// <summary>
	/// The first attempt plus five retries gives six attempts before the task fails.
	/// </summary>
	private const int MAXIMUM_RETRIES = 5;

	private const float RETRY_WAIT_SECONDS = 2f;

	/// <summary>
	/// Ten minutes between login polls while the maintenance screen is up.
	/// </summary>
	private const float MAINTENANCE_POLL_SECONDS = 600f;

	private static event Action<GameConfig> m_OnGameConfig;

	/// <summary>
	/// Subscribers receive the GameConfig parsed from each successful login whose config data has
	/// no error; the backing event is static, so handlers stay attached across task instances.
	/// </summary>
	public static event Action<GameConfig> OnGameConfig
	{
		add
		{
			m_OnGameConfig += value;
		}
		remove
		{
			m_OnGameConfig -= value;
		}
	}

	protected override void StartTask()
	{
		base.StartTask();
		m_State = eTaskState.Active;
		m_RetryCount = 0;
		m_Message = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
		m_GameSparks = UnityEngine.Object.FindObjectOfType<GameSparksManager>();
		m_Time = m_GameSparks.GetModule<GSTime>();
		// Static event; EndTask removes this handler, and its first firing sets the second
		// condition Update waits for.
		GSTime.OnServerTimeUpdated += Event_OnServerTimeUpdated;
		base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_ConnectingToServer);
		// Both completion flags are cleared before authenticating, so a reused instance starts
		// again from neither condition met.
		m_AuthenticationsComplete = false;
		m_HasHadFirstTimeResponse = false;
		BeginAuthentication();
	}

	private void BeginAuthentication()
	{
		// A null response counts as a failure with no response, which skips the maintenance and
		// upgrade checks and goes straight to the retry path.
		Action<object> lCallback = delegate(object lResponse)
		{
			if (lResponse == null)
			{
				Debug.LogError("Authentication response was null");
				AuthenticationComplete(lSuccess: false, null);
			}
			else
			{
				AuthenticationResponse lAuthResponse = (AuthenticationResponse)lResponse;
				AuthenticationComplete(!lAuthResponse.HasErrors, lAuthResponse);
			}
		};
		FenmevoMetrics.Instance.LogGameSparksAuthBegin();
		GSRequestData lRequestData = new GSRequestData();
		// The client's current language is sent with the authentication request.
		lRequestData.AddString("language", SingletonMonoBehaviour<LocalisationManager>.Instance.CurrentLanguage);
		SingletonMonoBehaviour<Fenmevo.Authentication.AuthenticationManager>.Instance.Authenticate(lRequestData, lCallback);
	}

	public override void EndTask()
	{
		base.EndTask();
		m_Message.HideMenu();
		m_Timer = 0f;
		GSTime.OnServerTimeUpdated -= Event_OnServerTimeUpdated;
		FenmevoMetrics.Instance.LogBootRetries(m_RetryCount);
		FenmevoMetrics.Instance.LogBootStart_PostLogin();
		CheckAppUpdated();
	}

	public override void Update()
	{
		if (m_LoginWait > 0f)
		{
			// Decrements and tests in one step, so a 2 second wait at about 0.016 s per frame
			// fires once, after roughly 125 frames.
			if ((m_LoginWait -= Time.deltaTime) <= 0f)
			{
				BeginAuthentication();
			}
		}
		// The order of the two responses does not matter; whichever arrives last lets the next
		// frame complete the task.
		if (m_AuthenticationsComplete && m_HasHadFirstTimeResponse)
		{
			TaskComplete();
		}
	}

	private void AuthenticationComplete(bool lSuccess, AuthenticationResponse lResponse)
	{
		bool lExpected = true;
		if (lSuccess)
		{
			// The display name is copied only while a Facebook session is active.
			if (FB.IsLoggedIn)
			{
				SingletonMonoBehaviour<User>.Instance.FacebookName = m_GameSparks.authenticationData.DisplayName;
			}
			FenmevoMetrics.Instance.Identify(m_GameSparks.authenticationData.UserId);
			FenmevoMetrics.Instance.LogGameSparksAuthSuccess(0);
			bool? lNewPlayer = lResponse.NewPlayer;
			// Only an explicit true NewPlayer logs the first run metric; null or false skips it.
			if (lNewPlayer.HasValue && lNewPlayer.GetValueOrDefault() == lExpected && lNewPlayer.HasValue)
			{
				FenmevoMetrics.Instance.FirstRunMetric();
			}
			GSData lConfigData = m_GameSparks.authenticationData.ScriptData.GetGSData("configData");
			string lError = lConfigData.GetString("error");
			// A non-empty error string in configData fails the task with a generic server error
			// instead of retrying.
			if (string.IsNullOrEmpty(lError))
			{
				bool? lIsDeveloper = m_GameSparks.authenticationData.ScriptData.GetBoolean("Developer");
				if (lIsDeveloper.HasValue && lIsDeveloper.GetValueOrDefault() == lExpected && lIsDeveloper.HasValue)
				{
					MoonBug.State(MoonBug.eBehaviors.Mobile_Developer);
				}
				else
				{
					MoonBug.State(MoonBug.eBehaviors.Mobile_Player);
				}
				// The session count from script data is set on the config before handlers see it.
				GameConfig gameConfig = BigDataUtils.DeSerialiseObject<GameConfig>(lConfigData.JSON);
				gameConfig.SessionCount = m_GameSparks.authenticationData.ScriptData.GetInt("SessionCount").Value;
				if (gameConfig != null && LoadingTask_Connection.m_OnGameConfig != null)
				{
					LoadingTask_Connection.m_OnGameConfig(gameConfig);
				}
				// Asks the time module to sync; completion also waits on OnServerTimeUpdated.
				m_Time.TrySync();
				m_AuthenticationsComplete = true;
				LoadingScreen screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<LoadingScreen>();
				if (screen != null)
				{
					screen.UserID = m_GameSparks.authenticationData.UserId;
				}
				GSData lActiveMatch = m_GameSparks.authenticationData.ScriptData.GetGSData("ActiveMatch");
				// An active match is handed to the LobbyManager only when its JSON is present and
				// non-empty.
				if (lActiveMatch != null && !string.IsNullOrEmpty(lActiveMatch.JSON))
				{
					LobbyManager lobbyManager = UnityEngine.Object.FindObjectOfType<LobbyManager>();
					lobbyManager.ActiveMatch = BigDataUtils.DeSerialiseObject<FenmevoMatchData>(lActiveMatch.JSON);
				}
				List<GSData> lChallengeEvents = m_GameSparks.authenticationData.ScriptData.GetGSDataList("ChallengeEvents");
				string lLastChallengeEventId = m_GameSparks.authenticationData.ScriptData.GetString("LastChallengeEventId");
				SingletonMonoBehaviour<ChallengeEventsManager>.Instance.UpdateChallengeEventsData(lLastChallengeEventId, lChallengeEvents);
				// Reaching this point in Maintenance means a maintenance poll has now succeeded,
				// so the maintenance screen is hidden.
				if (m_State == eTaskState.Maintenance)
				{
					ShowMaintenanceMessage(lShow: false);
				}
			}
			else
			{
				TaskFailed(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_GenericServerError));
			}
		}
		else
		{
			// Maintenance and upgrade rejections return before the retry logic.
			if (lResponse != null && lResponse.HasErrors)
			{
				bool? lMaintenance = lResponse.Errors.GetBoolean("maintenance");
				if (lMaintenance.HasValue && lMaintenance.Value)
				{
					FenmevoMetrics.Instance.LogGameSparksAuthRejected("maintenance");
					ShowMaintenanceMessage(lShow: true);
					return;
				}
				bool? lUpgrade = lResponse.Errors.GetBoolean("upgrade");
				if (lUpgrade.HasValue && lUpgrade.Value)
				{
					FenmevoMetrics.Instance.LogGameSparksAuthRejected("upgrade");
					ShowUpdateMessage(lResponse);
					return;
				}
			}
			// The error JSON, or Unknown when there is no erroring response, is logged for each
			// failure and again on total failure.
			string json = ((lResponse != null && lResponse.HasErrors) ? lResponse.Errors.JSON : "Unknown");
			FenmevoMetrics.Instance.LogGameSparksAuthFailure(json, 0);
			// Example: after the sixth failure m_RetryCount is already 5, so the task fails with
			// the connection error message instead of waiting another 2 seconds.
			if (m_RetryCount < MAXIMUM_RETRIES)
			{
				m_RetryCount++;
				m_LoginWait = RETRY_WAIT_SECONDS;
			}
			else
			{
				FenmevoMetrics.Instance.LogGameSparksAuthTotalFailure(json, 0);
				TaskFailed(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Connection_Error_Message));
			}
		}
	}

	private void ShowUpdateMessage(AuthenticationResponse lResponse)
	{
		string lUpdateURL = null;
		// Only the updateandroid URL is read; when it is empty no update screen is shown and no
		// retry is scheduled.
		lUpdateURL = lResponse.ScriptData.GetString("updateandroid");
		if (!string.IsNullOrEmpty(lUpdateURL))
		{
			m_State = eTaskState.Update;
			UpdateRequired screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<UpdateRequired>();
			if (screen != null)
			{
				m_Message.HideMenu();
				screen.ShowMenu(lUpdateURL);
			}
		}
	}

	private void ShowMaintenanceMessage(bool lShow)
	{
		// The state becomes Maintenance even when the screen is being hidden.
		m_State = eTaskState.Maintenance;
		MaintenaceMode screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<MaintenaceMode>();
		if (screen != null)
		{
			if (lShow)
			{
				screen.ShowMenu();
				m_Message.HideMenu();
				// Scheduling the next poll here keeps login retrying during maintenance; it
				// happens only when the screen exists.
				m_LoginWait = MAINTENANCE_POLL_SECONDS;
			}
			else
			{
				screen.HideMenu();
			}
		}
	}

	private void Event_OnServerTimeUpdated(GSTime lTime)
	{
		m_HasHadFirstTimeResponse = true;
	}

	private void CheckAppUpdated()
	{
		string lAppVersion = BuildConfig.GetData("AppVersion");
		string lInUserSettings = string.Empty;
		// A missing setting is treated as version 1.0.0.
		if (!SingletonMonoBehaviour<User>.Instance.GetSetting("AppVersion", out lInUserSettings))
		{
			lInUserSettings = "1.0.0";
		}
		// The stored version only moves forward: a newer build overwrites it, and an equal or
		// older build leaves it unchanged.
		if (BigDataUtils.GetVersionNumber(lAppVersion) > BigDataUtils.GetVersionNumber(lInUserSettings))
		{
			SingletonMonoBehaviour<User>.Instance.SetSetting("AppVersion", lAppVersion);
		}
	}
}
