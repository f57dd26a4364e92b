using System.Collections.Generic;
using BriviRix.Multiplayer;

namespace BrivaRo.Metrics
{
    /// <summary>
    /// The metrics that read the game's cards, packs, offers, match results and player wallet.
    /// </summary>
    public partial class FenmevoMetrics
    {
        /// <summary>
        /// Hands the league to the Exponea module, which keeps it with every event it sends.
        /// </summary>
        public void Exponea_SetLeague(int lLeagueIndex)
        {
            ExponeaAnalyticsModule lExponea = GetExponeaModule();
            if (lExponea != null)
            {
                lExponea.SetLeague(lLeagueIndex);
            }
        }

        public void FirstRunMetric()
        {
            ExponeaAnalyticsModule lExponea = GetExponeaModule();
            if (lExponea != null)
            {
                lExponea.FirstRun();
            }
        }

        private ExponeaAnalyticsModule GetExponeaModule()
        {
            return m_Modules == null ? null : System.Array.Find(m_Modules, lModule => lModule is ExponeaAnalyticsModule) as ExponeaAnalyticsModule;
        }

        public void LogStartMatch(BigDataController lBigDataController, PlayerDataPack lPlayerDataPack)
        {
            // With a null controller, no GameStarted event is sent.
            if (lBigDataController != null)
            {
                int softCurrencyAmount = lBigDataController.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount;
                int hardCurrencyAmount = lBigDataController.GetCurrency(CurrencyData.eType.PREMIUM).CurrentAmount;
                int trophyCount = lBigDataController.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount;
                int managerLevel = SingletonMonoBehaviour<BigDataController>.Instance.Experience.CurrentLevel;

                LogEvent(MetricsFlag.CAT_STARTMATCH, "GameStarted", new Dictionary<string, object>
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

        public void BriviRix_LogEndOfMatch(LobbyMatchResults lResults, LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer, string lFormationId)
        {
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
            if (lCard != null)
            {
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
            LogEvent(MetricsFlag.CAT_ECONOMY, "CardPackSkipUnlock", new Dictionary<string, object>
            {
                { "PackType", lPack.PackType },
                { "HardCurrencyCost", lSkipCost },
                { "TimeSecs", lPack.TimeRemainingToOpen.TotalSeconds }
            });
        }

        public void LogCardPackSkipUnlockFailure(BoosterPack lPack, string lError)
        {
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
            if (lOfferResult == CurrencyOffer.eResult.OfferTaken || lOfferResult == CurrencyOffer.eResult.Declined)
            {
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
