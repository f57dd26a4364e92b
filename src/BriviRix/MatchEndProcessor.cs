/*
 * Reacts to the lobby's match-ended event by turning the server-confirmed end-of-match data into a
 * MatchResults record, applying its currency, inventory, league and challenge changes to local
 * player state, advancing FTUX steps and the training-camp flag, saving, logging metrics and then
 * opening the end-flow screen with those results. Awake subscribes the handler and, if a stored
 * flag says an earlier tutorial reward purchase failed, requests it again. Failed purchases are
 * retried every ten seconds through a coroutine until the store reports Success or MaxQuantity,
 * and the outcome is kept in PlayerPrefs so a pending retry carries over to the next Awake.
 */
using System.Collections;
using BriviRix.Multiplayer;
using ZenveVio;
using GameSparks.Core;
using ServerData;
using UnityEngine;

namespace BriviRix
{
    public class MatchEndProcessor : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector; while this request is active, a non-FTUX match end completes the
        /// current FTUX step.
        /// </summary>
        [SerializeField]
        FTUXRequest m_FTUXRequest_FirstMatchComplete;

        /// <summary>
        /// Its completion state decides whether a won booster pack is only shown on the results or
        /// also added to the inventory.
        /// </summary>
        [SerializeField]
        FTUXRequest m_FTUXRequest_AddStarterPack;

        /// <summary>
        /// Set in the inspector; while active, a non-FTUX match end completes the current FTUX
        /// step, the same as the first-match request.
        /// </summary>
        [SerializeField]
        FTUXRequest m_FTUXRequest_SecondTrainingCampComplete;

        /// <summary>
        /// PlayerPrefs key for the tutorial reward state: NO_FTUX_REWARD (0) means the last
        /// purchase failed and needs another attempt, HAS_FTUX_REWARD (1) means nothing is pending.
        /// </summary>
        const string REQUEST_FTUX_REWARD_KEY = "RequestFtuxRewardAgain";
        const int HAS_FTUX_REWARD = 1;
        const int NO_FTUX_REWARD = 0;

        void Awake()
        {
            // Only match ends raised after this Awake has run reach the handler.
            LobbyManager.OnMatchEndedWithResult += LobbyManagerEvent_OnLobbyMatchEnd;

            // Because a missing key reads as HAS_FTUX_REWARD, a fresh install makes no purchase
            // here; only a stored failure triggers a new attempt.
            if (PlayerPrefs.GetInt(REQUEST_FTUX_REWARD_KEY, HAS_FTUX_REWARD) == NO_FTUX_REWARD)
            {
                TryPurchaseFtuxReward();
            }
        }

        /// <summary>
        /// Scores and challenge fields are always copied, but currency, league and reward fields
        /// are filled only when the match is not a draw, so a draw returns those fields at their
        /// defaults and changes no wallet, inventory or league state.
        /// </summary>
        MatchResults ProcessLobbyMatchResults(LobbyMatchResults lBriviRixMatchResults, bool lIsFtux)
        {
            MatchResults lResults = new MatchResults()
            {
                MyScore = lBriviRixMatchResults.MyScore,
                OpponentScore = lBriviRixMatchResults.OpponentScore,
                CanAwardCurrency = true,
                IsFTUXResults = lIsFtux,

                ChallengeID = lBriviRixMatchResults.GameEndConfirmData.ChallengeID,
                FriendInstanceID = lBriviRixMatchResults.GameEndConfirmData.FriendInstanceID,
                ChallengeComplete = lBriviRixMatchResults.GameEndConfirmData.ChallengeComplete
            };

            if (lBriviRixMatchResults.IsDraw == false)
            {
                // Old and new balances are read from the server confirm data, not from the local
                // wallet.
                int lOldTrophies = lBriviRixMatchResults.GameEndConfirmData.CurrencyOLD.Trophy;
                int lOldCoin = lBriviRixMatchResults.GameEndConfirmData.CurrencyOLD.Coin;

                int lNewTrophies = lBriviRixMatchResults.GameEndConfirmData.CurrencyNEW.Trophy;
                int lNewCoin = lBriviRixMatchResults.GameEndConfirmData.CurrencyNEW.Coin;

                bool lIsPromotion = false;
                bool lIsRelegation = false;

                // The old index comes from current local league state, while the new one is
                // derived from the trophy change; for example, old index 2 and a trophy total
                // mapping to 3 makes a win a promotion.
                int lOldLeagueIndex = LeagueConfigUtility.GetCurrentLeagueIndex();
                int lNewLeagueIndex = LeagueConfigUtility.GetNewLeagueIndexForTrophyDelta(lOldTrophies, lNewTrophies);

                if (lBriviRixMatchResults.IsLocalWin)
                {
                    // Runs before the coin reward so the pack is already on the results the end
                    // screen receives.
                    TryAwardBoosterPack(lResults);

                    if (lBriviRixMatchResults.IsLocalWin)
                    {
                        lResults.SoftCurrencyReward = lBriviRixMatchResults.GameEndConfirmData.CurrencyDelta.Coin;

                        lNewCoin += lResults.SoftCurrencyReward;

                        SpawnRewardParticles(lResults.SoftCurrencyReward);
                        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.NumberOfRewardsCollectedToday++;

                        if (lIsFtux)
                        {
                            // A tutorial win also requests the tutorial store package, whose
                            // outcome is then tracked through the PlayerPrefs flag.
                            TryPurchaseFtuxReward();
                        }
                    }

                    lResults.TrophyReward = lBriviRixMatchResults.GameEndConfirmData.CurrencyDelta.Trophy;

                    // Promotion can only be set on a win and relegation only on a loss, so at most
                    // one of the two flags is true.
                    lIsPromotion = lNewLeagueIndex > lOldLeagueIndex;

                    if (lIsPromotion)
                    {
                        // Mathf.Max keeps the highest league reached from going down.
                        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.HighestLeagueReached = Mathf.Max(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.HighestLeagueReached, lNewLeagueIndex);
                    }
                }
                else
                {
                    lResults.TrophyReward = lBriviRixMatchResults.GameEndConfirmData.CurrencyDelta.Trophy;

                    // Clamped at zero: with 10 old trophies and a delta of -15 the value becomes
                    // 0, not -5.
                    lNewTrophies = Mathf.Max(0, lOldTrophies + lResults.TrophyReward);

                    lIsRelegation = lNewLeagueIndex < lOldLeagueIndex;
                }

                // Written after wins and losses alike, so a promotion or relegation flag from an
                // earlier match is overwritten with false when this match causes no division
                // change.
                SingletonMonoBehaviour<User>.Instance.SetSetting("previous_trophies", lOldTrophies);
                SingletonMonoBehaviour<User>.Instance.SetSetting("pending_relegation_display", lIsRelegation);
                SingletonMonoBehaviour<User>.Instance.SetSetting("pending_promotion_display", lIsPromotion);

                lResults.IsPromotion = lIsPromotion;
                lResults.WasDivisionChange = lIsPromotion || lIsRelegation;

                // Wallet and inventory are updated from the server confirm data only after the
                // results object has been built.
                SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.UpdateCurrency(lBriviRixMatchResults.GameEndConfirmData);
                SingletonMonoBehaviour<GSInventoryManager>.Instance.UpdateInventory(lBriviRixMatchResults.GameEndConfirmData.VirtualGoodsChanges, false);

                if (lResults.WasDivisionChange == true)
                {
                    // The stored league index is changed and saved only when the division changed.
                    ServerDataController.Instance.PlayerData.Data.CurrentLeagueIndex = lNewLeagueIndex;
                    ServerDataController.Instance.Save(ServerDataController.Instance.PlayerData);
                }
            }

            return lResults;
        }

        /// <summary>
        /// Runs only when the challenge controller allows completion; the new goal count is capped
        /// at the configured target, so a target of 5 with 7 goals owned gives 5, and after the
        /// controller recalculates from old and new counts the goal currency is set to that capped
        /// value.
        /// </summary>
        void UpdateChallengeGoals(LobbyMatchResults lBriviRixMatchResults)
        {
            if (SingletonMonoBehaviour<ChallengeController>.Instance.AbleToCompleteChallenge == true)
            {
                Currency lGoalCurrency = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.GOAL);

                int lChallengeGoalTarget = (int)SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.ChallengeData.goals;
                int lNewChallengeGoalCount = Mathf.Min(lChallengeGoalTarget, lGoalCurrency.CurrentAmount);

                SingletonMonoBehaviour<ChallengeController>.Instance.UpdateOldGoals(lGoalCurrency.OldAmount);
                SingletonMonoBehaviour<ChallengeController>.Instance.UpdateNewGoals(lNewChallengeGoalCount);

                SingletonMonoBehaviour<ChallengeController>.Instance.CalculateChallengeGoals();

                lGoalCurrency.UpdateCurrency(lNewChallengeGoalCount, true);
            }
        }

        /// <summary>
        /// Skips zero or negative rewards, and does nothing if no UIProfileDisplay is found under
        /// the UI root; the true argument lets inactive objects be found too.
        /// </summary>
        void SpawnRewardParticles(int lSoftCurrencyRewardAmount)
        {
            if (lSoftCurrencyRewardAmount > 0)
            {
                UIProfileDisplay lUIProfileDisplay = SingletonMonoBehaviour<UI>.Instance.Root.GetComponentInChildren<UIProfileDisplay>(true);

                if (lUIProfileDisplay != null)
                {
                    lUIProfileDisplay.SpawnParticles(CurrencyData.eType.SOFT, 12, Vector3.zero, lSoftCurrencyRewardAmount);
                }
            }
        }

        void ProcessTeamManagementController(LobbyMatchResults lBriviRixMatchResults)
        {
            SingletonMonoBehaviour<TeamManagementController>.Instance.BriviRix_MatchEndProcessorTeamManagement(lBriviRixMatchResults);
        }

        void ShowEndFlowScreen(MatchResults lMatchResults, LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer)
        {
            EndFlowScreen lEndFlowScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<EndFlowScreen>();
            lEndFlowScreen.ShowMenu(lMatchResults, lLocalPlayer, lOpponentPlayer);
        }

        /// <summary>
        /// Order matters: FTUX steps complete first, results are built and applied to state, the
        /// match counter and training-camp flag are saved, metrics and change events follow, and
        /// only then is the end screen opened with the built results.
        /// </summary>
        private void LobbyManagerEvent_OnLobbyMatchEnd(LobbyMatchResults lBriviRixMatchResults, LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer)
        {
            // Tutorial matches are recognised by their results subtype and skip FTUX step
            // completion, challenge goals and team management.
            bool lIsFtux = lBriviRixMatchResults is FtuxLobbyMatchResults;

            if (lIsFtux == false && m_FTUXRequest_FirstMatchComplete.IsRequestActive == true)
            {
                SingletonMonoBehaviour<FTUXManager>.Instance.CompleteFTUXStep();
            }

            // This is a separate check, so if both requests are active CompleteFTUXStep runs twice
            // for the same match.
            if (lIsFtux == false && m_FTUXRequest_SecondTrainingCampComplete.IsRequestActive == true)
            {
                SingletonMonoBehaviour<FTUXManager>.Instance.CompleteFTUXStep();
            }

            MatchResults lResults = ProcessLobbyMatchResults(lBriviRixMatchResults, lIsFtux);

            if (lIsFtux == false)
            {
                UpdateChallengeGoals(lBriviRixMatchResults);
                ProcessTeamManagementController(lBriviRixMatchResults);
            }

            ServerDataController.Instance.PlayerData.Data.MatchesPlayedCount++;

            // Training camp is marked complete once the played count reaches the configured
            // number; with 3 configured matches the third match end sets it, and once true it is
            // not reset here.
            if (ServerDataController.Instance.PlayerData.Data.TrainingCampCompleted == false && ServerDataController.Instance.PlayerData.Data.MatchesPlayedCount >=
                (int)SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.TrainingCampMatches)
            {
                ServerDataController.Instance.PlayerData.Data.TrainingCampCompleted = true;
            }

            // Saves the server player data on every match end, including the counter change, even
            // when the league save above already ran.
            ServerDataController.Instance.Save(ServerDataController.Instance.PlayerData);

            TryLogMetrics(lBriviRixMatchResults, lLocalPlayer, lOpponentPlayer);
            NotifySavePlayerData();
            NotifySavePlayerInventory();

            ShowEndFlowScreen(lResults, lLocalPlayer, lOpponentPlayer);
        }

        void NotifySavePlayerData()
        {
            InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_MISC_PLAYER_DATA_CHANGE);
        }

        void NotifySavePlayerInventory()
        {
            InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_MISC_PLAYER_INVENTORY_DATA_CHANGE);
        }

        /// <summary>
        /// Until the starter-pack FTUX request completes, the pack is only set on the results;
        /// afterwards it is also added to the inventory, but only if the player data allows another
        /// pack, otherwise no pack is set at all.
        /// </summary>
        void TryAwardBoosterPack(MatchResults lResults)
        {
            PlayerData lPlayerData = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData;

            if (m_FTUXRequest_AddStarterPack.IsRequestComplete == false)
            {
                // If the starter pack reward hasn't been called yet, simply award the pack
                lResults.Pack = RewardPackUtility.GetNextBoosterPack();
            }
            else if (lPlayerData.CanAddPackToInventory() == true)
            {
                // If we've already added starter packs already, then we actually want to add the players reward into their inventory
                lResults.Pack = RewardPackUtility.GetNextBoosterPack();
                lPlayerData.TryAddPackToInventory(lResults.Pack, false);
            }
        }

        void TryPurchaseFtuxReward()
        {
            // Buys one unit of the tutorial package; the callback's status decides between storing
            // success and scheduling another attempt.
            GSStore.StoreItem lStoreItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem("tutorial_package");
            SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.Purchase(lStoreItem, 1, FtuxRewardPurchaseCallback, "FTUX");
        }

        void FtuxRewardPurchaseCallback(string lItemID, GSStore.eStoreStatus lStoreStatus, GSData lAdditionalData)
        {
            // Although technically not purchases, dropping the MaxQuantity error on the floor since it is an error from our 
            // rewards server, and we have already displayed the reward as being purchased by removing the request on the client
            if ((lStoreStatus != GSStore.eStoreStatus.Success) && (lStoreStatus != GSStore.eStoreStatus.MaxQuantity))
            {
                // The failure is stored first so a restart retries from Awake, then another
                // attempt is scheduled.
                PlayerPrefs.SetInt(REQUEST_FTUX_REWARD_KEY, NO_FTUX_REWARD);
                StartCoroutine(TryPurchaseFtuxRewardAgain());
            }
            else
            {
                PlayerPrefs.SetInt(REQUEST_FTUX_REWARD_KEY, HAS_FTUX_REWARD);
                // Cancels any pending retry; this stops every coroutine started on this component.
                StopAllCoroutines();
            }
        }

        IEnumerator TryPurchaseFtuxRewardAgain()
        {
            // Ten-second wait between attempts; each failed callback starts a fresh coroutine, so
            // retries repeat until success or MaxQuantity.
            yield return new WaitForSeconds(10f);
            TryPurchaseFtuxReward();
        }

        void TryLogMetrics(LobbyMatchResults lBriviRixMatchResults, LobbyPlayer lLocalPlayer, LobbyPlayer lOpponentPlayer)
        {
            // Increments a BigDataController counter separate from the server-side
            // MatchesPlayedCount and saves metrics before logging the match with the active
            // formation id.
            SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.MatchPlayedCount++;
            SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.SaveMetrics();

            SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.BriviRix_LogEndOfMatch(lBriviRixMatchResults, lLocalPlayer, lOpponentPlayer, Singleton<FormationController>.Instance.GetActiveFormationId());
        }
    }
}
