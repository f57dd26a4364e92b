/*
 * Collects game events and passes them to analytics through MetricsManager. Start sets
 * MetricsManager up with a Unity Analytics module and a Flurry module, each filtered to the seven
 * categories below. Events arrive two ways: Start subscribes handlers to store, tutorial-scenario,
 * level-up and loading-task events, and other code calls the public Log methods or the static
 * currency-conversion helper directly. Every method builds a category, an event name and a
 * parameter dictionary and hands them to MetricsManager.LogEvent. Session length is state shared
 * by three callbacks: the prepare-game task stamps a start time, a full suspend stamps an end
 * time, and the matching full resume logs the span and moves the start forward.
 */
using System;
using System.Collections.Generic;
using EvneDor.Store.Core;
using BrivaRo.Metrics;

public class FenmevoMetrics : SingletonMonoBehaviour<FenmevoMetrics>, ISuspendable
{
	/// <summary>
	/// Passed to the Flurry module under the "FlurryKey" setting during Start.
	/// </summary>
	private const string FLURRY_KEY = "YOUR_FLURRY_KEY";

	/// <summary>
	/// Category names used as the first argument of every LogEvent call. Both modules get ALL_CATS
	/// as their category filter, so a new category should also be added to that list to be covered
	/// by the filter.
	/// </summary>
	public const string CAT_ECONOMY = "Economy";
	public const string CAT_GAMEPLAY = "Gameplay";
	public const string CAT_ADVERT = "Adverts";
	public const string CAT_FTUX = "FTUX";
	public const string CAT_STARTMATCH = "StartMatch";
	public const string CAT_ENDMATCH = "EndOfMatch";
	public const string CAT_SOCIAL = "Social";

	/// <summary>
	/// Set when the prepare-game loading task starts and moved forward after each session report;
	/// it is the start of the span reported as SessionTime.
	/// </summary>
	private DateTime m_StartSessionTime;
	/// <summary>
	/// Set only on a full suspend; it is the end of the span measured from m_StartSessionTime.
	/// </summary>
	private DateTime m_EndSessionTime;

	/// <summary>
	/// Gathers both sides of a finished or quit online match so the whole set travels as one value
	/// under the "EndOfMatchParameters" key rather than as separate parameters. Fields named winner
	/// or loser come from MatchResults.Winner and Loser, not from the local player; isLocalWin
	/// tells which side that was.
	/// </summary>
	private struct EndOfMatchMetrics
	{
		public bool isLocalWin;
		public int winnerGoals;
		public int loserGoals;
		public int winnderNudgesCount;
		public int loserNudgesCount;
		public int winnerTeamLevel;
		public int loserTeamLevel;
		public int winnerManagerLevel;
		public int loserManagerLevel;
		public int winnerTrophiesCount;
		public int loserTrophiesCount;
		public bool loserForfeited;
		/// <summary>
		/// Seconds taken from MatchResults.MatchTime, narrowed from double to float.
		/// </summary>
		public float matchTimeSeconds;
		public bool isBotMatch;
		public bool didQuitMatch;
	}

	/// <summary>
	/// The full category list given to both analytics modules in Start as their filter.
	/// </summary>
	private List<string> ALL_CATS = new List<string>()
	{
		CAT_ECONOMY,
		CAT_GAMEPLAY,
		CAT_ADVERT,
		CAT_FTUX,
		CAT_STARTMATCH,
		CAT_ENDMATCH,
		CAT_SOCIAL
	};

	void Start()
	{
		// Initialises MetricsManager before the two modules are created and registered below.
		MetricsManager.Init( MetricsManager.LoggingMode.LogEveryCategoryAndEvent );
		MetricsModule unityAnalytics = new UnityAnalyticsModule();
		unityAnalytics.SetCategoryFilter( ALL_CATS );
		// The Unity module takes no settings, so null is passed; each module is initialised before
		// AddModule registers it.
		unityAnalytics.Init( null );
		MetricsManager.AddModule( unityAnalytics );

		MetricsModule flurryAnalytics = new FlurryAnalyticsModule();
		flurryAnalytics.SetCategoryFilter( ALL_CATS );
		// The Flurry module receives its key through a settings dictionary under "FlurryKey".
		flurryAnalytics.Init( new Dictionary<string, object>{ { "FlurryKey", FLURRY_KEY} } );
		MetricsManager.AddModule( flurryAnalytics );

		// These subscriptions make purchases, tutorial scenarios and normal level-ups log
		// themselves without any caller invoking a Log method.
		FenmevoStoreManager.OnPurchaseSuccessEvent += OnPurchaseComplete;

		ScenarioController.OnScenarioStarted += OnScenarioStarted;
		ScenarioController.OnScenarioSuccess += OnScenarioSuccess;

		PlayerExperience.OnNormalLevelUp += LogPlayerLevelUp;

		// Registering with SuspensionController is what causes OnSuspend and OnResume to be
		// called, and those drive the session report.
		SingletonMonoBehaviour<SuspensionController>.Instance.Register( this );

		// The prepare-game loading task starting marks the beginning of the first measured
		// session.
		LoadingTask_PrepareGame.OnStartTask += Event_OnStartPrepareGame;
	}

	/// <summary>
	/// Handles a successful store purchase, including restored purchases, since
	/// lWasRestoredPurchase is not checked. lItem is cast to ClientStoreItem to read its ItemId and
	/// Name, so any other StoreItem type throws InvalidCastException. When no storefront contains
	/// the item, the literal "NULL" is logged as the StoreFront name.
	/// </summary>
	void OnPurchaseComplete( StoreItem lItem, bool lWasRestoredPurchase )
	{
		StoreFront front = SingletonMonoBehaviour<GameController>.Instance.StoreManager.StoreFrontCollection.GetStoreFrontByItem( ( ( ClientStoreItem )lItem ).ItemId );

		MetricsManager.LogEvent( CAT_ECONOMY, "ItemPurchased", new Dictionary<string, object>
		{
			{ "StoreFront", front == null ? "NULL" : front.Name },
			{ "ItemName", ((ClientStoreItem)lItem).Name }
		});
	}

	/// <summary>
	/// Logs the pack's runtime class name, so BoosterPack subclasses are told apart by type rather
	/// than by a field.
	/// </summary>
	void OnPackUnlockSkipped( BoosterPack lPack, int lSkipCost )
	{
		MetricsManager.LogEvent( CAT_ECONOMY, "PackUnlockSkipped", new Dictionary<string, object>
		{
			{ "PackType", lPack.GetType().Name },
			{ "SkipCost", lSkipCost }
		});
	}

	/// <summary>
	/// PackType is the runtime class name of the pack, as in OnPackUnlockSkipped.
	/// </summary>
	void OnPackOpened( BoosterPack lPack )
	{
		MetricsManager.LogEvent( CAT_ECONOMY, "PackOpened", new Dictionary<string, object>
		{
			{ "PackType", lPack.GetType().Name }
		});
	}

	/// <summary>
	/// Subscribed to PlayerExperience.OnNormalLevelUp in Start; a null argument logs nothing.
	/// </summary>
	public void LogPlayerLevelUp( PlayerExperience lPlayerExperience )
	{
		if( lPlayerExperience != null )
		{
			MetricsManager.LogEvent( CAT_ECONOMY, "PlayerLevelUp", new Dictionary<string, object>
			{
				{ "Player Level", lPlayerExperience.CurrentLevel }
			});
		}
	}

	/// <summary>
	/// Returns without logging when lCard is null. Amount is the count the caller passes, not a
	/// value read from the card.
	/// </summary>
	public void LogCardPurchase( Card lCard, int lAmount )
	{
		if (lCard != null)
		{
			MetricsManager.LogEvent( CAT_ECONOMY, "CardPurchase", new Dictionary<string, object>
			{
				{ "Club ID", lCard.ClubData.ID },
				{ "Card ID", lCard.ID },
				{ "Name", lCard.DisplayName },
				{ "Amount", lAmount }
			});
		}
	}

	/// <summary>
	/// Returns without logging for a null card. Card Level is read at call time, so a call made
	/// after the upgrade is applied reports the new level.
	/// </summary>
	public void LogCardUpgrade( Card lCard )
	{
		if (lCard != null)
		{
			MetricsManager.LogEvent( CAT_ECONOMY, "CardUpgrade", new Dictionary<string, object>
			{
				{ "Card Level", lCard.Level },
				{ "Club ID", lCard.ClubData.ID },
				{ "Card ID", lCard.ID },
				{ "Name", lCard.DisplayName }
			});
		}
	}

	/// <summary>
	/// Only standard, great and rare card packs are logged; any other BoosterPack type is ignored.
	/// CostToSkip and the remaining time are read at call time, so the event records what skipping
	/// costs at that moment, with TimeSecs in fractional seconds.
	/// </summary>
	public void LogCardPackSkipUnlock( BoosterPack lPack )
	{
		if (lPack is StandardCardPack || lPack is GreatCardPack || lPack is RareCardPack)
		{
			string packLevel = CalculatePackLevel(lPack);

			MetricsManager.LogEvent( CAT_ECONOMY, "CardPackSkipUnlock", new Dictionary<string, object>
			{
				{ "Pack Level", packLevel },
				{ "HardCurrencyCost", lPack.CostToSkip },
				{ "TimeSecs", lPack.TimeRemainingToOpen.TotalSeconds }
			});
		}
	}

	/// <summary>
	/// Uses the same pack-type filter as LogCardPackSkipUnlock; the currency amounts come from the
	/// caller, not from the pack.
	/// </summary>
	public void LogCardPackRewards( BoosterPack lPack, int lSoftCurrencyAmount, int lHardCurrencyAmount )
	{
		if (lPack is StandardCardPack || lPack is GreatCardPack || lPack is RareCardPack)
		{
			string packLevel = CalculatePackLevel(lPack);

			MetricsManager.LogEvent( CAT_ECONOMY, "CardPackReward", new Dictionary<string, object>
			{
				{ "Pack Level", packLevel },
				{ "SoftCurrencyAmount", lSoftCurrencyAmount },
				{ "HardCurrencyAmount", lHardCurrencyAmount }
			});
		}
	}

	/// <summary>
	/// Maps a pack type to a tier name: StandardCardPack gives "Bronze", GreatCardPack gives
	/// "Silver", and anything else gives "Gold". Callers pass only the three card pack types, so a
	/// RareCardPack reaches the final branch and is reported as Gold.
	/// </summary>
	private string CalculatePackLevel(BoosterPack lPack)
	{
		string result;

		if (lPack is StandardCardPack)
		{
			result = UITierValueUtility.eTier.Bronze.ToString();
		}
		else if (lPack is GreatCardPack)
		{
			result = UITierValueUtility.eTier.Silver.ToString();
		}
		else
		{
			result = UITierValueUtility.eTier.Gold.ToString();
		}

		return result;
	}

	/// <summary>
	/// Nothing is logged when lBigDataController is null. CardDataPackList on lPlayerDataPack is
	/// indexed at 0 through 4, so it must hold at least five entries or the indexing throws.
	/// </summary>
	public void LogStartMatch( BigDataController lBigDataController, PlayerDataPack lPlayerDataPack )
	{
		if (lBigDataController != null)
		{
			int softCurrencyAmount = lBigDataController.GetCurrency( CurrencyData.eType.SOFT ).CurrentAmount;
			int hardCurrencyAmount = lBigDataController.GetCurrency( CurrencyData.eType.PREMIUM ).CurrentAmount;
			int trophyCount = lBigDataController.GetCurrency( CurrencyData.eType.TROPHY ).CurrentAmount;
			// Manager level comes from the shared BigDataController instance, not from the
			// lBigDataController argument.
			int managerLevel = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.Experience.CurrentLevel;

			MetricsManager.LogEvent( CAT_STARTMATCH, "GameStarted", new Dictionary<string, object>
			{
				{ "ActiveTeamSlot0", lPlayerDataPack.CardDataPackList[0] },
				{ "ActiveTeamSlot1", lPlayerDataPack.CardDataPackList[1] },
				{ "ActiveTeamSlot2", lPlayerDataPack.CardDataPackList[2] },
				{ "ActiveTeamSlot3", lPlayerDataPack.CardDataPackList[3] },
				{ "ActiveTeamSlot4", lPlayerDataPack.CardDataPackList[4] },
				{ "Formation", lPlayerDataPack.teamFormation },
				{ "SoftCurrencyAmount", softCurrencyAmount },
				{ "HardCurrencyAmount", hardCurrencyAmount },
				{ "TrophyCount", trophyCount },
				{ "ManagerLevel", managerLevel }
			});
		}
	}

	/// <summary>
	/// The event name is "BotMatchComplete" for bot matches and "MatchComplete" otherwise; both
	/// send the same struct with didQuitMatch false. lMatchResults, along with its Winner and
	/// Loser, is read without any null check.
	/// </summary>
	public void LogEndOfMatch( MatchResults lMatchResults, bool lIsBotMatch )
	{
		string endMatchEventName = "MatchComplete";
		if (lIsBotMatch)
		{
			endMatchEventName = "BotMatchComplete";
		}

		EndOfMatchMetrics matchMetrics = new EndOfMatchMetrics();
		matchMetrics.isLocalWin = lMatchResults.IsLocalWin;
		matchMetrics.winnerGoals = lMatchResults.Winner.UserTeam.GoalsScored;
		matchMetrics.loserGoals = lMatchResults.Loser.UserTeam.GoalsScored;
		matchMetrics.winnderNudgesCount = lMatchResults.Winner.NudgeCountForWholeGame;
		matchMetrics.loserNudgesCount = lMatchResults.Loser.NudgeCountForWholeGame;
		matchMetrics.winnerTeamLevel = lMatchResults.Winner.DataPack.TeamValue;
		matchMetrics.loserTeamLevel = lMatchResults.Loser.DataPack.TeamValue;
		matchMetrics.winnerManagerLevel = lMatchResults.Winner.DataPack.ManagerLevel;
		matchMetrics.loserManagerLevel = lMatchResults.Loser.DataPack.ManagerLevel;
		matchMetrics.winnerTrophiesCount = lMatchResults.Winner.DataPack.TrophiesCount;
		matchMetrics.loserTrophiesCount = lMatchResults.Loser.DataPack.TrophiesCount;
		matchMetrics.loserForfeited = lMatchResults.Loser.Forfeited;
		matchMetrics.matchTimeSeconds = ( float )lMatchResults.MatchTime.TotalSeconds;
		matchMetrics.isBotMatch = lIsBotMatch;
		matchMetrics.didQuitMatch = false;

		MetricsManager.LogEvent( CAT_ENDMATCH, endMatchEventName, new Dictionary<string, object>
		{
			{"EndOfMatchParameters", matchMetrics }
		});
	}

	/// <summary>
	/// Bot matches send flat, loser-only parameters under "QuitBotMatch", with match time kept as a
	/// double. Other matches send the full EndOfMatchMetrics struct under "QuitMatch" with
	/// didQuitMatch true, the same shape LogEndOfMatch uses.
	/// </summary>
	public void LogQuitMatch( MatchResults lMatchResults, bool lIsBotMatch )
	{
		if ( lIsBotMatch == true)
		{
			MetricsManager.LogEvent( CAT_ENDMATCH, "QuitBotMatch", new Dictionary<string, object>
			{
				{ "LoserGoals", lMatchResults.Loser.UserTeam.GoalsScored },
				{ "LoserNudgesCount", lMatchResults.Loser.NudgeCountForWholeGame },
				{ "LoserTeamLevel", lMatchResults.Loser.DataPack.TeamValue },
				{ "LoserManagerLevel", lMatchResults.Loser.DataPack.ManagerLevel },
				{ "LoserTrophiesCount", lMatchResults.Loser.DataPack.TrophiesCount },
				{ "MatchTimeSecs", lMatchResults.MatchTime.TotalSeconds },
				{ "IsBotMatch", lIsBotMatch },
				{ "DidQuitMatch", true }
			});
		}
		else
		{
			EndOfMatchMetrics matchMetrics = new EndOfMatchMetrics();
			matchMetrics.isLocalWin = lMatchResults.IsLocalWin;
			matchMetrics.winnerGoals = lMatchResults.Winner.UserTeam.GoalsScored;
			matchMetrics.loserGoals = lMatchResults.Loser.UserTeam.GoalsScored;
			matchMetrics.winnderNudgesCount = lMatchResults.Winner.NudgeCountForWholeGame;
			matchMetrics.loserNudgesCount = lMatchResults.Loser.NudgeCountForWholeGame;
			matchMetrics.winnerTeamLevel = lMatchResults.Winner.DataPack.TeamValue;
			matchMetrics.loserTeamLevel = lMatchResults.Loser.DataPack.TeamValue;
			matchMetrics.winnerManagerLevel = lMatchResults.Winner.DataPack.ManagerLevel;
			matchMetrics.loserManagerLevel = lMatchResults.Loser.DataPack.ManagerLevel;
			matchMetrics.winnerTrophiesCount = lMatchResults.Winner.DataPack.TrophiesCount;
			matchMetrics.loserTrophiesCount = lMatchResults.Loser.DataPack.TrophiesCount;
			matchMetrics.loserForfeited = lMatchResults.Loser.Forfeited;
			matchMetrics.matchTimeSeconds = ( float )lMatchResults.MatchTime.TotalSeconds;
			matchMetrics.isBotMatch = lIsBotMatch;
			matchMetrics.didQuitMatch = true;

			MetricsManager.LogEvent( CAT_ENDMATCH, "QuitMatch", new Dictionary<string, object>
			{
				{ "EndOfMatchParameters", matchMetrics }
			});
		}
	}

	/// <summary>
	/// CurrentStep carries the completed-scenario count supplied by ScenarioController's start
	/// event.
	/// </summary>
	private void OnScenarioStarted( int lScenarioCompleteCount, ScenarioData lScenarioData, TutorialMatch lTutorialMatch )
	{
		MetricsManager.LogEvent( CAT_FTUX, "ScenarioStart", new Dictionary<string, object>
		{
			{ "CurrentStep", lScenarioCompleteCount }
		});
	}

	/// <summary>
	/// RepeatCount reads lTutorialMatch.RestartCount, so this event needs a non-null tutorial
	/// match.
	/// </summary>
	private void OnScenarioSuccess( int lScenarioCompleteCount, ScenarioData lScenarioData, TutorialMatch lTutorialMatch )
	{
		MetricsManager.LogEvent( CAT_FTUX, "ScenarioSuccess", new Dictionary<string, object>
		{
			{ "CurrentStep", lScenarioCompleteCount },
			{ "RepeatCount", lTutorialMatch.RestartCount }
		});
	}

	/// <summary>
	/// Each FTUX milestone method from here on logs an event whose single parameter repeats the
	/// event name with the value true. None of them has a guard, so repeated calls log repeated
	/// events.
	/// </summary>
	public void LogHasReceivedStarterPack()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasReceivedStarterPack", new Dictionary<string, object>
		{
			{ "HasReceivedStarterPack", true }
		});
	}

	public void LogHasReceivedUpgradePack()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasReceivedUpgradePack", new Dictionary<string, object>
		{
			{ "HasReceivedUpgradePack", true }
		});
	}

	public void LogHasCompletedConsumablesTutorial()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasCompletedConsumablesTutorial", new Dictionary<string, object>
		{
			{ "HasCompletedConsumablesTutorial", true }
		});
	}

	public void LogHasAppliedInjuryHeal()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasAppliedInjuryHeal", new Dictionary<string, object>
		{
			{ "HasAppliedInjuryHeal", true }
		});
	}

	public void LogHasAppliedFirstContract()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasAppliedFirstContract", new Dictionary<string, object>
		{
			{ "HasAppliedFirstContract", true }
		});
	}

	public void LogHasAppliedFirstStaminaBoost()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasAppliedFirstStaminaBoost", new Dictionary<string, object>
		{
			{ "HasAppliedFirstStaminaBoost", true }
		});
	}

	public void LogHasGivenFreeConsumables()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasGivenFreeConsumables", new Dictionary<string, object>
		{
			{ "HasGivenFreeConsumables", true }
		});
	}

	public void LogHasCollectedFreeCash()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasCollectedFreeCash", new Dictionary<string, object>
		{
			{ "HasCollectedFreeCash", true }
		});
	}

	public void LogHasOpenedFirstPack()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasOpenedFirstPack", new Dictionary<string, object>
		{
			{ "HasOpenedFirstPack", true }
		});
	}

	public void LogHasPerformedFirstUpgrade()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasPerformedFirstUpgrade", new Dictionary<string, object>
		{
			{ "HasPerformedFirstUpgrade", true }
		});
	}

	public void LogHasTutorialCompletePromptShown()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasTutorialCompletePromptShown", new Dictionary<string, object>
		{
			{ "HasTutorialCompletePromptShown", true }
		});
	}

	public void LogHasSwappedCard()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasSwappedCard", new Dictionary<string, object>
		{
			{ "HasSwappedCard", true }
		});
	}

	public void LogHasCompletedFirstMatch()
	{
		MetricsManager.LogEvent( CAT_FTUX, "HasCompletedFirstMatch", new Dictionary<string, object>
		{
			{ "HasCompletedFirstMatch", true }
		});
	}

	/// <summary>
	/// Apart from the move forward after each report, this is the only place the start time is set;
	/// a session measured before this fires starts from DateTime's default value.
	/// </summary>
	private void Event_OnStartPrepareGame()
	{
		m_StartSessionTime = SingletonMonoBehaviour<GameController>.Instance.UtcNow;
	}

	/// <summary>
	/// Partial suspends are ignored; only a full suspend marks the end of a session.
	/// </summary>
	public void OnSuspend( bool lFullSuspend )
	{
		if( lFullSuspend == true )
		{
			m_EndSessionTime = SingletonMonoBehaviour<GameController>.Instance.UtcNow;
		}
	}

	/// <summary>
	/// Only a full resume triggers the report; lWillTriggerRestart is not consulted.
	/// </summary>
	public void OnResume( bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart )
	{
		if( lFullSuspend == true)
		{
			LogPreviousPlayerStateOnSuspend( lDurationOfSuspend );
		}
	}

	/// <summary>
	/// Skips everything, including the reset, when the wallet or player data is not loaded;
	/// otherwise it reports the session and resets for the next one. Example: start 10:00:00 and a
	/// full suspend at 10:05:00 give SessionTime 300; with a 120-second suspend, the next start
	/// becomes 10:07:00, about when play resumed.
	/// </summary>
	private void LogPreviousPlayerStateOnSuspend( float lDurationOfSuspend )
	{
		if( SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet != null && SingletonMonoBehaviour<BigDataController>.Instance.PlayerData != null )
		{
			// When the start is later than the end the span is negative, and the Math.Abs below
			// reports its size either way.
			TimeSpan sessionTimeSpan = m_EndSessionTime.Subtract( m_StartSessionTime );

			int softCurrencyAmount = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency( CurrencyData.eType.SOFT ).CurrentAmount;
			int hardCurrencyAmount = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency( CurrencyData.eType.PREMIUM ).CurrentAmount;
			int trophyCount = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency( CurrencyData.eType.TROPHY ).CurrentAmount;
			int managerLevel = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.Experience.CurrentLevel;
			// GamesPlayed is the count gathered since the last report, because the count is zeroed
			// after logging.
			int matchesPlayed = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.MatchPlayedCount; 

			MetricsManager.LogEvent( CAT_GAMEPLAY, "SessionPlayerState", new Dictionary<string, object>
			{
				{ "SessionTime", Math.Abs( sessionTimeSpan.TotalSeconds ) },
				{ "GamesPlayed", matchesPlayed },
				{ "SoftCurrencyAmount", softCurrencyAmount },
				{ "HardCurrencyAmount", hardCurrencyAmount },
				{ "TrophyCount", trophyCount },
				{ "ManagerLevel", managerLevel }
			});

			// Moving the start past the suspension keeps the time spent suspended out of the next
			// SessionTime.
			m_StartSessionTime = m_EndSessionTime.AddSeconds (lDurationOfSuspend);
			// Zeroing and saving the count makes each report cover only the matches played since
			// the previous one.
			SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.MatchPlayedCount = 0;
			SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.SaveMetrics ();
		}
	}

	/// <summary>
	/// Social events carry no parameters, only a category and a name.
	/// </summary>
	public void LogFacebookLoginAttempt()
	{
		MetricsManager.LogEvent( CAT_SOCIAL, "FacebookLoginAttempt" );
	}

	public void LogFacebookLoginSuccess()
	{
		MetricsManager.LogEvent( CAT_SOCIAL, "FacebookLoginSuccess" );
	}

	public void LogFacebookLoginFailure()
	{
		MetricsManager.LogEvent( CAT_SOCIAL, "FacebookLoginFailure" );
	}

	public void LogFacebookLogoutAttempt()
	{
		MetricsManager.LogEvent( CAT_SOCIAL, "FacebookLogoutAttempt" );
	}

	public void LogFacebookLogoutSuccess()
	{
		MetricsManager.LogEvent( CAT_SOCIAL, "FacebookLogoutSuccess" );
	}

	public void LogFacebookLogoutFailure()
	{
		MetricsManager.LogEvent( CAT_SOCIAL, "FacebookLogoutFailure" );
	}

	/// <summary>
	/// Private; callers go through TryLogSoftToHardCurrencyConversion, which picks this or the
	/// declined variant.
	/// </summary>
	private static void LogSoftToHardCurrencyConversionTaken( string lPopupName, int lSoftCurrencyAmount, int lHardCurrencyAmount )
	{
		MetricsManager.LogEvent( CAT_ECONOMY, "SoftToHardCurrencyConversionTaken", new Dictionary<string, object> 
		{ 
			{ "PopupName", lPopupName },
			{ "SoftCurrencyAmount", lSoftCurrencyAmount },
			{ "HardCurrencyAmount", lHardCurrencyAmount }
		});
	}

	private static void LogSoftToHardCurrencyConversionDeclined( string lPopupName, int lSoftCurrencyAmount, int lHardCurrencyAmount )
	{
		MetricsManager.LogEvent( CAT_ECONOMY, "SoftToHardCurrencyConversionDeclined", new Dictionary<string, object>
		{ 
			{ "PopupName", lPopupName },
			{ "SoftCurrencyAmount", lSoftCurrencyAmount },
			{ "HardCurrencyAmount", lHardCurrencyAmount }
		});
	}

	// ----- Static Functions -----
	public static void TryLogSoftToHardCurrencyConversion( CurrencyOffer.eResult lOfferResult, string lPopupName, int lSoftCurrencyAmount, int lHardCurrencyAmount )
	{
		// Only Accepted and Declined results are logged; any other result logs nothing. It is
		// static so it can be called without the singleton instance, and the helpers it calls are
		// static too.
		if( lOfferResult == CurrencyOffer.eResult.Accepted )
		{
			LogSoftToHardCurrencyConversionTaken( lPopupName, lSoftCurrencyAmount, lHardCurrencyAmount );
		}
		else if( lOfferResult == CurrencyOffer.eResult.Declined )
		{
			LogSoftToHardCurrencyConversionDeclined( lPopupName, lSoftCurrencyAmount, lHardCurrencyAmount );
		}
	}
}
