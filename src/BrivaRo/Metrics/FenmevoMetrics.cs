/*
 * Turns game happenings into analytics events: each public method picks a fixed event name and
 * category, builds a fresh parameter dictionary when there is data to send, and hands both to the
 * inherited LogEvent. Two private helpers share repeated shapes: LogBootFailure for boot failures
 * carrying Error and Seconds, and LogFtuxFlag for one-off tutorial milestones. Player properties
 * take a separate path through UpdateProperties. The Exponea calls look that module up among
 * m_Modules and do nothing when it is absent. The one static method reaches the shared manager
 * through Instance.
 */
using System.Collections.Generic;
using BriviRix.Multiplayer;

namespace BrivaRo.Metrics
{
    /// <summary>
    /// The game's metrics: each Log method sends one named event, flagged with its category, to the
    /// modules set on this manager (m_Modules) whose flag mask takes that category.
    /// </summary>
    public class FenmevoMetrics : MetricsManager<FenmevoMetrics>
    {
        /// <summary>
        /// Unity calls Start once, before this component's first Update, so Init with verbose
        /// logging runs when the manager first becomes active; Log calls made before then come
        /// ahead of Init.
        /// </summary>
        void Start()
        {
            Init(LoggingMode.Verbose);
        }

        /// <summary>
        /// Sets one player property (for example a currency amount or the highest league) on the
        /// modules that keep properties.
        /// </summary>
        public void UpdateProperty(string lName, object lValue)
        {
            // Wraps the single name and value in a new one-entry dictionary, so setting several
            // properties takes one call each. A null name throws ArgumentNullException from the
            // dictionary initializer before anything is sent.
            UpdateProperties(MetricsFlag.CAT_PROPERTIES, new Dictionary<string, object>
            {
                { lName, lValue }
            });
        }

        /// <summary>
        /// lParams names the reward; the advert ID is added to it.
        /// </summary>
        public void LogAdvertWatchedForReward(string lAdvertId, Dictionary<string, object> lParams)
        {
            // Writes into the caller's dictionary rather than a copy: an existing AdvertId entry
            // is overwritten, the caller sees the added key afterwards, and a null dictionary
            // throws before the event is logged.
            lParams["AdvertId"] = lAdvertId;
            LogEvent(MetricsFlag.CAT_ADVERT, "AdvertWatchedForReward", lParams);
        }

        public void LogStoreItemSelected(GSStore.StoreItem lItem, string lSource)
        {
            // Only the item's ShortCode is sent, so a null item throws before logging; lSource is
            // passed through as given.
            LogEvent(MetricsFlag.CAT_ECONOMY, "StoreItemSelected", new Dictionary<string, object>
            {
                { "Item", lItem.ShortCode },
                { "Source", lSource }
            });
        }

        /// <summary>
        /// Kept as its own event name, apart from BootStartPostLogin, so the starts before and
        /// after login are counted separately.
        /// </summary>
        public void LogBootStart_PreLogin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootStartPreLogin");
        }

        public void LogBootStart_PostLogin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootStartPostLogin");
        }

        /// <summary>
        /// The retry count is worked out by the caller and logged as given; this method keeps no
        /// count of its own.
        /// </summary>
        public void LogBootRetries(int lRetryCount)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootRetries", new Dictionary<string, object>
            {
                { "RetryCount", lRetryCount }
            });
        }

        public void LogBootConfigBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootConfigBegin");
        }

        /// <summary>
        /// Gives the boot failures one shape: the caller's event name plus Error and Seconds. The
        /// config, player data and GameSparks auth, total, Facebook and password failures all route
        /// here, so their parameters stay alike.
        /// </summary>
        private void LogBootFailure(string lName, string lError, int lSeconds)
        {
            LogEvent(MetricsFlag.CAT_BOOT, lName, new Dictionary<string, object>
            {
                { "Error", lError },
                { "Seconds", lSeconds }
            });
        }

        public void LogBootConfigFailure(string lError, int lSeconds)
        {
            LogBootFailure("BootConfigFailure", lError, lSeconds);
        }

        /// <summary>
        /// Unlike the other Begin events, this one carries a Seconds value, passed through from the
        /// caller.
        /// </summary>
        public void LogBootItemDatabaseBegin(int lSeconds)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootItemDatabaseBegin", new Dictionary<string, object>
            {
                { "Seconds", lSeconds }
            });
        }

        public void LogBootPerformanceDetectionBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootPerformanceDetectionBegin");
        }

        public void LogBootPlayerDataBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootPlayerDataBegin");
        }

        public void LogBootPlayerDataFailure(string lError, int lSeconds)
        {
            LogBootFailure("BootPlayerDataFailure", lError, lSeconds);
        }

        public void LogBootPrepareGameBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootPrepareGameBegin");
        }

        /// <summary>
        /// Every task shares the one event name BootPrepareGameTask and is told apart only by its
        /// Task parameter.
        /// </summary>
        public void LogBootPrepareGameTask(string lTask)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootPrepareGameTask", new Dictionary<string, object>
            {
                { "Task", lTask }
            });
        }

        public void LogBootAssetBundlesBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootAssetBundlesBegin");
        }

        /// <summary>
        /// Shaped like a boot failure but keyed BundleName instead of Error, which is why it builds
        /// its own dictionary rather than using LogBootFailure.
        /// </summary>
        public void LogBootAssetBundlesFailure(string lBundleName, int lSeconds)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootAssetBundlesFailure", new Dictionary<string, object>
            {
                { "BundleName", lBundleName },
                { "Seconds", lSeconds }
            });
        }

        public void LogBootStartTutorial()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootStartTutorial");
        }

        public void LogBootLoadComplete()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "BootLoadComplete");
        }

        public void LogDownloadAssetBundlesTask()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "DownloadAssetBundlesTask");
        }

        public void LogDownloadAssetBundlesBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "DownloadAssetBundlesBegin");
        }

        public void LogDownloadAssetBundlesTimeOut()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "DownloadAssetBundlesTimeOut");
        }

        public void LogDownloadAssetBundlesCancel()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "DownloadAssetBundlesCancel");
        }

        /// <summary>
        /// Start and end are separate events, each carrying the float time passed in; nothing here
        /// pairs them or measures the gap.
        /// </summary>
        public void LogTimedDelayStart(float lTime)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "TimedDelayStart", new Dictionary<string, object>
            {
                { "Time", lTime }
            });
        }

        public void LogTimedDelayEnd(float lTime)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "TimedDelayEnd", new Dictionary<string, object>
            {
                { "Time", lTime }
            });
        }

        /// <summary>
        /// Logs a collection name and a free-text message under one event name; both strings go
        /// through unchanged.
        /// </summary>
        public void LogStaticData(string lCollection, string lMessage)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "StaticData", new Dictionary<string, object>
            {
                { "Collection", lCollection },
                { "Message", lMessage }
            });
        }

        public void LogForcedLoginDisplayed()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "ForcedLoginDisplayed");
        }

        public void LogGameSparksAuthBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksAuthBegin");
        }

        /// <summary>
        /// A success reports only Seconds, while the matching failures also carry Error through
        /// LogBootFailure.
        /// </summary>
        public void LogGameSparksAuthSuccess(int lSeconds)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksAuthSuccess", new Dictionary<string, object>
            {
                { "Seconds", lSeconds }
            });
        }

        public void LogGameSparksAuthFailure(string lError, int lSeconds)
        {
            LogBootFailure("GameSparksAuthFailure", lError, lSeconds);
        }

        /// <summary>
        /// Shares the failure shape with LogGameSparksAuthFailure but uses its own event name, so
        /// the two are counted apart.
        /// </summary>
        public void LogGameSparksAuthTotalFailure(string lError, int lSeconds)
        {
            LogBootFailure("GameSparksAuthTotalFailure", lError, lSeconds);
        }

        /// <summary>
        /// A rejection carries a Reason and no Seconds, unlike the auth failures.
        /// </summary>
        public void LogGameSparksAuthRejected(string lReason)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksAuthRejected", new Dictionary<string, object>
            {
                { "Reason", lReason }
            });
        }

        public void LogGameSparksDeviceAuthBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksDeviceAuthBegin");
        }

        public void LogGameSparksDeviceAuthSuccess()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksDeviceAuthSuccess");
        }

        /// <summary>
        /// Device auth failure sends Error alone, with no Seconds, so it does not go through
        /// LogBootFailure.
        /// </summary>
        public void LogGameSparksDeviceAuthFailure(string lError)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksDeviceAuthFailure", new Dictionary<string, object>
            {
                { "Error", lError }
            });
        }

        public void LogGameSparksFacebookAuthBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksFacebookAuthBegin");
        }

        public void LogGameSparksFacebookAuthSuccess(int lSeconds)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksFacebookAuthSuccess", new Dictionary<string, object>
            {
                { "Seconds", lSeconds }
            });
        }

        public void LogGameSparksFacebookAuthFailure(string lError, int lSeconds)
        {
            LogBootFailure("GameSparksFacebookAuthFailure", lError, lSeconds);
        }

        public void LogGameSparksPasswordAuthBegin()
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksPasswordAuthBegin");
        }

        public void LogGameSparksPasswordAuthSuccess(int lSeconds)
        {
            LogEvent(MetricsFlag.CAT_BOOT, "GameSparksPasswordAuthSuccess", new Dictionary<string, object>
            {
                { "Seconds", lSeconds }
            });
        }

        public void LogGameSparksPasswordAuthFailure(string lError, int lSeconds)
        {
            LogBootFailure("GameSparksPasswordAuthFailure", lError, lSeconds);
        }

        /// <summary>
        /// The advert lifecycle events carry no parameters; only the name tells the steps apart,
        /// and only LogAdvertWatchedForReward adds data.
        /// </summary>
        public void LogAdvertNotReady()
        {
            LogEvent(MetricsFlag.CAT_ADVERT, "AdvertNotReady");
        }

        public void LogAdvertBegin()
        {
            LogEvent(MetricsFlag.CAT_ADVERT, "AdvertBegin");
        }

        public void LogAdvertGSBegin()
        {
            LogEvent(MetricsFlag.CAT_ADVERT, "AdvertGSBegin");
        }

        public void LogAdvertGSFailShow()
        {
            LogEvent(MetricsFlag.CAT_ADVERT, "AdvertGSFailShow");
        }

        public void LogAdvertGSFailFinish()
        {
            LogEvent(MetricsFlag.CAT_ADVERT, "AdvertGSFailFinish");
        }

        public void LogAdvertShown()
        {
            LogEvent(MetricsFlag.CAT_ADVERT, "AdvertShown");
        }

        public void LogAdvertSkipped()
        {
            LogEvent(MetricsFlag.CAT_ADVERT, "AdvertSkipped");
        }

        public void LogAdvertFail()
        {
            LogEvent(MetricsFlag.CAT_ADVERT, "AdvertFail");
        }

        /// <summary>
        /// Store events go under CAT_ECONOMY; Source is passed through as given.
        /// </summary>
        public void LogStoreOpened(string lSource)
        {
            LogEvent(MetricsFlag.CAT_ECONOMY, "StoreOpened", new Dictionary<string, object>
            {
                { "Source", lSource }
            });
        }

        /// <summary>
        /// Sends only the pack type; the cost itself is not included.
        /// </summary>
        public void LogNegativePackCost(string lPackType)
        {
            LogEvent(MetricsFlag.CAT_ECONOMY, "NegativePackCost", new Dictionary<string, object>
            {
                { "PackType", lPackType }
            });
        }

        /// <summary>
        /// The bot flag only chooses the name, BotMatchStarted when true and MatchStarted
        /// otherwise; the parameters are the same either way, and a null local player throws before
        /// logging.
        /// </summary>
        public void BriviRix_LogStartMatch(LobbyPlayer lLocalPlayer, bool lIsBot, string lFormationId, long lTimeTaken)
        {
            LogEvent(MetricsFlag.CAT_STARTMATCH, lIsBot ? "BotMatchStarted" : "MatchStarted", new Dictionary<string, object>
            {
                { "TeamLevel", lLocalPlayer.TeamLevel },
                { "TrophyCount", lLocalPlayer.TrophyCount },
                { "Formation", lFormationId },
                { "TimeTaken", lTimeTaken }
            });
        }

        public void LogMatch_FindStart()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchFindStart");
        }

        public void LogMatch_MatchmakingCancelBegin()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchmakingCancelBegin");
        }

        public void LogMatch_MatchmakingCancelComplete()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchmakingCancelComplete");
        }

        public void LogMatch_MatchmakingError(string lError)
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchmakingError", new Dictionary<string, object>
            {
                { "Error", lError }
            });
        }

        public void LogMatch_IntroStarted()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchIntroStarted");
        }

        public void LogMatch_IntroSkipped()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchIntroSkipped");
        }

        public void LogMatch_IntroFinished()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchIntroFinished");
        }

        /// <summary>
        /// The Opponent flag is sent as given; goals and celebrations use the same flag under
        /// different event names.
        /// </summary>
        public void LogMatch_Goal(bool lOpponent)
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchGoal", new Dictionary<string, object>
            {
                { "Opponent", lOpponent }
            });
        }

        public void LogMatch_Celebration(bool lOpponent)
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchCelebration", new Dictionary<string, object>
            {
                { "Opponent", lOpponent }
            });
        }

        public void LogMatch_ReplayStarted()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchReplayStarted");
        }

        public void LogMatch_ReplaySkipped()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchReplaySkipped");
        }

        public void LogMatch_ReplayFinished()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchReplayFinished");
        }

        public void LogMatch_TimeUpStart()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchTimeUpStart");
        }

        public void LogMatch_TimeUpEnd()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchTimeUpEnd");
        }

        public void LogMatch_BriviRix()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchBriviRix");
        }

        public void LogMatch_SuddenDeath()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchSuddenDeath");
        }

        public void LogMatch_Results()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchResults");
        }

        public void LogMatchDeterminismInconsistency()
        {
            LogEvent(MetricsFlag.CAT_IN_MATCH, "MatchDeterminismInconsistency");
        }

        /// <summary>
        /// Filed under CAT_ENDMATCH, with the league index sent under the key League.
        /// </summary>
        public void LogDivisionChange(bool lIsPromotion, string lCategory, int lLeagueIndex)
        {
            LogEvent(MetricsFlag.CAT_ENDMATCH, "DivisionChange", new Dictionary<string, object>
            {
                { "IsPromotion", lIsPromotion },
                { "Category", lCategory },
                { "League", lLeagueIndex }
            });
        }

        /// <summary>
        /// All tutorial steps share the event name FTUXStep and differ only in StepName and
        /// StepIndex, unlike the milestones below, which each get an event of their own name.
        /// </summary>
        public void LogFTUXMetric(string lStepName, int lStepIndex)
        {
            LogEvent(MetricsFlag.CAT_FTUX, "FTUXStep", new Dictionary<string, object>
            {
                { "StepName", lStepName },
                { "StepIndex", lStepIndex }
            });
        }

        public void LogFacebookLoginCancel()
        {
            LogEvent(MetricsFlag.CAT_SOCIAL, "FacebookLoginCancel");
        }

        public void LogFacebookLoginPromptDisplayed()
        {
            LogEvent(MetricsFlag.CAT_SOCIAL, "FacebookLoginPromptDisplayed");
        }

        /// <summary>
        /// Records the player's answer as the boolean Accepted; showing the prompt is logged by a
        /// separate event.
        /// </summary>
        public void LogFacebookLoginPromptResponse(bool lAccepted)
        {
            LogEvent(MetricsFlag.CAT_SOCIAL, "FacebookLoginPromptResponse", new Dictionary<string, object>
            {
                { "Accepted", lAccepted }
            });
        }

        /// <summary>
        /// Challenge events go under CAT_GAMEPLAY, each with the event id and name; started adds
        /// FirstTime, failed adds Progress, and complete adds nothing more.
        /// </summary>
        public void LogChallengeEventStarted(string lEventId, string lEventName, bool lFirstTime)
        {
            LogEvent(MetricsFlag.CAT_GAMEPLAY, "ChallengeEventStarted", new Dictionary<string, object>
            {
                { "EventId", lEventId },
                { "EventName", lEventName },
                { "FirstTime", lFirstTime }
            });
        }

        public void LogChallengeEventFailed(string lEventId, string lEventName, int lProgress)
        {
            LogEvent(MetricsFlag.CAT_GAMEPLAY, "ChallengeEventFailed", new Dictionary<string, object>
            {
                { "EventId", lEventId },
                { "EventName", lEventName },
                { "Progress", lProgress }
            });
        }

        public void LogChallengeEventComplete(string lEventId, string lEventName)
        {
            LogEvent(MetricsFlag.CAT_GAMEPLAY, "ChallengeEventComplete", new Dictionary<string, object>
            {
                { "EventId", lEventId },
                { "EventName", lEventName }
            });
        }

        /// <summary>
        /// Displayed and opened notifications both send the message text, under two event names.
        /// </summary>
        public void LogLocalNotificationDisplayed(string lMessage)
        {
            LogEvent(MetricsFlag.CAT_NOTIFICATIONS, "LocalNotificationDisplayed", new Dictionary<string, object>
            {
                { "Message", lMessage }
            });
        }

        public void LogLocalNotificationOpened(string lMessage)
        {
            LogEvent(MetricsFlag.CAT_NOTIFICATIONS, "LocalNotificationOpened", new Dictionary<string, object>
            {
                { "Message", lMessage }
            });
        }

        /// <summary>
        /// Each milestone method below only passes its own fixed name to LogFtuxFlag.
        /// </summary>
        public void LogHasReceivedStarterPack()
        {
            LogFtuxFlag("HasReceivedStarterPack");
        }

        public void LogHasReceivedUpgradePack()
        {
            LogFtuxFlag("HasReceivedUpgradePack");
        }

        public void LogHasCompletedConsumablesTutorial()
        {
            LogFtuxFlag("HasCompletedConsumablesTutorial");
        }

        public void LogHasAppliedInjuryHeal()
        {
            LogFtuxFlag("HasAppliedInjuryHeal");
        }

        public void LogHasAppliedFirstStaminaBoost()
        {
            LogFtuxFlag("HasAppliedFirstStaminaBoost");
        }

        public void LogHasGivenFreeConsumables()
        {
            LogFtuxFlag("HasGivenFreeConsumables");
        }

        public void LogHasCollectedFreeCash()
        {
            LogFtuxFlag("HasCollectedFreeCash");
        }

        public void LogHasOpenedFirstPack()
        {
            LogFtuxFlag("HasOpenedFirstPack");
        }

        public void LogHasPerformedFirstUpgrade()
        {
            LogFtuxFlag("HasPerformedFirstUpgrade");
        }

        public void LogHasTutorialCompletePromptShown()
        {
            LogFtuxFlag("HasTutorialCompletePromptShown");
        }

        public void LogHasSwappedCard()
        {
            LogFtuxFlag("HasSwappedCard");
        }

        public void LogHasCompletedFirstMatch()
        {
            LogFtuxFlag("HasCompletedFirstMatch");
        }

        /// <summary>
        /// An FTUX milestone: the event carries its own name set to true.
        /// </summary>
        private void LogFtuxFlag(string lName)
        {
            // For example LogHasSwappedCard sends an event named HasSwappedCard whose only
            // parameter is HasSwappedCard = true.
            LogEvent(MetricsFlag.CAT_FTUX, lName, new Dictionary<string, object>
            {
                { lName, true }
            });
        }

        /// <summary>
        /// Facebook login and logout events under CAT_SOCIAL carry no data, and are kept apart from
        /// the GameSparks Facebook auth events filed under CAT_BOOT.
        /// </summary>
        public void LogFacebookLoginAttempt()
        {
            LogEvent(MetricsFlag.CAT_SOCIAL, "FacebookLoginAttempt");
        }

        public void LogFacebookLoginSuccess()
        {
            LogEvent(MetricsFlag.CAT_SOCIAL, "FacebookLoginSuccess");
        }

        public void LogFacebookLoginFailure()
        {
            LogEvent(MetricsFlag.CAT_SOCIAL, "FacebookLoginFailure");
        }

        public void LogFacebookLogoutAttempt()
        {
            LogEvent(MetricsFlag.CAT_SOCIAL, "FacebookLogoutAttempt");
        }

        /// <summary>
        /// Hands the league to the Exponea module, which keeps it with every event it sends.
        /// </summary>
        public void Exponea_SetLeague(int lLeagueIndex)
        {
            // Only the first Exponea module found is told; with no such module, or no module
            // array, the call does nothing.
            ExponeaAnalyticsModule lExponea = GetExponeaModule();
            if (lExponea != null)
            {
                lExponea.SetLeague(lLeagueIndex);
            }
        }

        public void FirstRunMetric()
        {
            // Same lookup as Exponea_SetLeague, and likewise skipped when no Exponea module is
            // set.
            ExponeaAnalyticsModule lExponea = GetExponeaModule();
            if (lExponea != null)
            {
                lExponea.FirstRun();
            }
        }

        private ExponeaAnalyticsModule GetExponeaModule()
        {
            // Array.Find returns the first matching element or null. The is test skips null
            // entries and also matches subclasses of ExponeaAnalyticsModule, and the m_Modules
            // check keeps a null array away from Find.
            return m_Modules == null ? null : System.Array.Find(m_Modules, lModule => lModule is ExponeaAnalyticsModule) as ExponeaAnalyticsModule;
        }

        public void BriviRix_LogEndOfMatch(LobbyMatchResults lResults, LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer, string lFormationId)
        {
            // Combines the match result with both players' team levels and the formation. The
            // start event's trophy count is not repeated here, and a null results object or player
            // throws before logging.
            LogEvent(MetricsFlag.CAT_ENDMATCH, "MatchComplete", new Dictionary<string, object>
            {
                { "IsLocalWin", lResults.IsLocalWin },
                { "IsDraw", lResults.IsDraw },
                { "MyScore", lResults.MyScore },
                { "OpponentScore", lResults.OpponentScore },
                { "NudgesSent", lResults.NudgesSent },
                { "NudgesReceived", lResults.NudgesReceived },
                { "TeamLevel", lLocalPlayer.TeamLevel },
                { "OpponentTeamLevel", lOpponentPlayer.TeamLevel },
                { "Formation", lFormationId }
            });
        }

        public void LogCardPurchase(Card lCard, int lAmount)
        {
            // A null card is skipped without logging, whereas the heal and pack methods read their
            // argument directly and throw on null.
            if (lCard != null)
            {
                // The keys Club ID and Card ID contain spaces, and the heal events use the same
                // Card ID key.
                LogEvent(MetricsFlag.CAT_ECONOMY, "CardPurchase", new Dictionary<string, object>
                {
                    { "Club ID", lCard.ClubDataID },
                    { "Card ID", lCard.ID },
                    { "Name", lCard.DisplayName },
                    { "Amount", lAmount }
                });
            }
        }

        public void LogCardHealSuccess(Card lCard, int lCost, bool lFree)
        {
            // HardCurrencyCost and Free are sent side by side; nothing here ties the cost to the
            // Free flag.
            LogEvent(MetricsFlag.CAT_ECONOMY, "CardHealSuccess", new Dictionary<string, object>
            {
                { "Card ID", lCard.ID },
                { "Card Level", lCard.Level },
                { "HardCurrencyCost", lCost },
                { "Free", lFree }
            });
        }

        public void LogCardHealFail(Card lCard, string lError)
        {
            LogEvent(MetricsFlag.CAT_ECONOMY, "CardHealFail", new Dictionary<string, object>
            {
                { "Card ID", lCard.ID },
                { "Error", lError }
            });
        }

        public void LogCardPackSkipUnlockSuccess(BoosterPack lPack, int lSkipCost)
        {
            // TimeSecs is read from TimeRemainingToOpen when the event is built, as a double with
            // fractions, so a pack 90.5 seconds from opening logs 90.5.
            LogEvent(MetricsFlag.CAT_ECONOMY, "CardPackSkipUnlock", new Dictionary<string, object>
            {
                { "PackType", lPack.PackType },
                { "HardCurrencyCost", lSkipCost },
                { "TimeSecs", lPack.TimeRemainingToOpen.TotalSeconds }
            });
        }

        public void LogCardPackSkipUnlockFailure(BoosterPack lPack, string lError)
        {
            // A failure sends the pack type and error but no cost or remaining time.
            LogEvent(MetricsFlag.CAT_ECONOMY, "CardPackSkipUnlockFailure", new Dictionary<string, object>
            {
                { "PackType", lPack.PackType },
                { "Error", lError }
            });
        }

        /// <summary>
        /// Only a taken or declined offer is logged.
        /// </summary>
        public static void TryLogSoftToHardCurrencyConversion(CurrencyOffer.eResult lOfferResult, string lPopupName, int lSoftCurrencyAmount, int lHardCurrencyAmount)
        {
            // Any result other than OfferTaken or Declined returns without logging.
            if (lOfferResult == CurrencyOffer.eResult.OfferTaken || lOfferResult == CurrencyOffer.eResult.Declined)
            {
                // Static, so it reaches the shared manager through Instance. OfferTaken maps to
                // SoftToHardCurrencyConversionTaken and Declined to
                // SoftToHardCurrencyConversionDeclined, with the same three parameters.
                Instance.LogEvent(MetricsFlag.CAT_ECONOMY, lOfferResult == CurrencyOffer.eResult.OfferTaken ? "SoftToHardCurrencyConversionTaken" : "SoftToHardCurrencyConversionDeclined", new Dictionary<string, object>
                {
                    { "PopupName", lPopupName },
                    { "SoftCurrencyAmount", lSoftCurrencyAmount },
                    { "HardCurrencyAmount", lHardCurrencyAmount }
                });
            }
        }
    }
}
