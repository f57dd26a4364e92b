/*
 * Provides a loot box of player cards for the player's active club, filled lazily on the first
 * CanRoll check rather than at construction. Population adds each card of the club's data store
 * with an ID up to 21 at weight 1. It then drops cards locked above the current league and cards
 * whose common copy in the player's deck is already at max level. The number of max-level drops
 * becomes a soft-currency reward value, and rolls then follow NonRepeatingLootBox, with
 * lDistribution as the roll limit.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

[System.Serializable]
[JsonObject]
public class PlayerCardLootBox : NonRepeatingLootBox {
    private bool m_HasAddedItems = false;
    private ClubData m_ClubToUseForCards = null;
    /// <summary>
    /// This is the product of the removed max-level card count and the configured per-duplicate
    /// reward, set once during population.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_MaxLevelDuplicateCardRewardValue = default;

    [JsonConstructor]
    public PlayerCardLootBox(int lDistribution, int lHoursToUnlock = 0, ClubData lClubToUseForCards = null) : base(lDistribution, lHoursToUnlock) {
        m_ClubToUseForCards = lClubToUseForCards;
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt MaxLevelDuplicateCardRewardValue {
        get { return m_MaxLevelDuplicateCardRewardValue; }
    }

    protected override bool CanRoll() {
        TryPopulatingLootBox();
        return base.CanRoll();
    }

    private void TryPopulatingLootBox() {
        if(!m_HasAddedItems) {
            // The club is read from player data here, replacing any club passed to the
            // constructor.
            m_ClubToUseForCards = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub;

            ItemDataStore<CardData> wCardDataStore = BigDataController.RetrieveDataStore<CardData>(m_ClubToUseForCards.CardDataStoreName);
            foreach (KeyValuePair<int, CardData> wPair in wCardDataStore) {
                if (wPair.Value == null) {
                    Debug.LogError("Null item added to loot box list.");
                    continue;
                }

                //Random cards should be -everything- bellow the upgrade card.
                if (wPair.Value.ID <= 21) {
                    AddItem(wPair.Value, 1);
                }
            }

            // Order matters here: league-locked cards are removed first, so only cards that are
            // still eligible count toward the duplicate reward.
            RemoveLevelLockedItems();
            CalculateMaxLevelDuplicateCardRewardValue(RemoveMaxLevelItems());
            m_HasAddedItems = true;
        }
    }

    private void RemoveLevelLockedItems() {
        if(Items != null && Items.Count > 0) {
            LeagueConfig wCurrentLeague = LeagueConfigUtility.GetCurrentLeague();
            // Iterating backwards keeps RemoveAt from shifting entries that are not yet checked.
            for(int i = Items.Count - 1; i >= 0; i--) {
                CardData wCard = Items[i].ItemData as CardData;
                if(wCard != null && wCard.UnlockLevel > (int)wCurrentLeague.UnlockLevel) {
                    Items.RemoveAt(i);
                }
            }
        }
    }

    private int RemoveMaxLevelItems() {
        int wRemovedCount = 0;
        if(Items != null && Items.Count > 0) {
            int wCurrentClubID = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID;
            Deck wCurrentDeck = SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.CardInventory.RetrieveDeck(wCurrentClubID);

            if(wCurrentDeck != null) {
                for(int i = Items.Count - 1; i >= 0; i--) {
                    CardData wCard = Items[i].ItemData as CardData;
                    if(wCard != null) {
                        //We only care about common cards.
                        Card wPlayerCard = wCurrentDeck.Retrieve(wCard, Card.eTier.COMMON, false);
                        if(wPlayerCard != null && wPlayerCard.IsAtMaxLevel) {
                            Items.RemoveAt(i);
                            wRemovedCount++;
                        }
                    }
                }
            }
        }

        return wRemovedCount;
    }

    private void CalculateMaxLevelDuplicateCardRewardValue(int lDuplicateCount) {
        // For example, 3 removed max-level cards and a configured reward of 50 give 150.
        m_MaxLevelDuplicateCardRewardValue = lDuplicateCount * (int)SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.MaxLevelDuplicateSoftCurrenyReward;
    }
}
