/*
 * Serves as the base for loot boxes: a weighted list of LootItem entries plus an unlock timer.
 * RollForItem draws by weight from the whole list, RollForStarterPlayer draws uniformly from
 * per-position lists built by OrganiseByPosition, and RollForUpgradePlayer first filters against
 * the player's active cards. Every roll is gated by the virtual CanRoll and passes its result to
 * the virtual OnRoll hook, which subclasses override to limit rolls or remove drawn items.
 * StartUnlock starts the timer, and TimeRemainingToOpen counts down from the time it records.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

/// <summary>
/// Base class for all loot boxes, handles a list of items and rolling for items.
/// Rolling picks a random item from the list by weight.
/// </summary>
[System.Serializable]
[JsonObject]
public abstract class LootBox {
    [JsonProperty] List<LootItem> m_Items = new List<LootItem>();
    [JsonProperty] private TimeSpan m_TimeToOpen = default;
    [JsonProperty] private DateTime m_TimeOpened = default;
    [JsonProperty] private bool m_UnlockInProgress = default;

    /// <summary>
    /// The position lists and this flag are not serialized, so a deserialized box rebuilds them on
    /// its first starter roll.
    /// </summary>
    private bool m_HasBeenOrganised = false;
    /// <summary>
    /// Items whose card ID is above this limit are never picked by the starter and upgrade rolls.
    /// </summary>
    private const int m_MAX_ID_NUMBER = 21;
    private List<LootItem> m_GKLoot = new List<LootItem>();
    private List<LootItem> m_DEFLoot = new List<LootItem>();
    private List<LootItem> m_MIDLoot = new List<LootItem>();
    private List<LootItem> m_STLoot = new List<LootItem>();

    /// <summary>
    /// Base constructor taking in the list of items to roll upon.
    /// </summary>
    protected LootBox(int lHoursToOpen) {
        m_TimeToOpen = new TimeSpan(lHoursToOpen, 0, 0);
    }

    //Properties
    public TimeSpan TimeToOpen {
        get { return m_TimeToOpen; }
    }

    public TimeSpan TimeRemainingToOpen {
        get {
            if(UnlockInProgress) {
                // Elapsed time is taken in float seconds. For example, a 3 hour box checked 1 hour
                // after StartUnlock gives 10800 - 3600 = 7200 seconds left, and past the deadline
                // the result goes negative.
                float wSecondsPassedSinceUnlock = (float)(SingletonMonoBehaviour<GameController>.Instance.UtcNow - m_TimeOpened).TotalSeconds;
                return TimeSpan.FromSeconds((float)m_TimeToOpen.TotalSeconds - wSecondsPassedSinceUnlock);
            }
            // Before StartUnlock the full duration is reported, so a box made with 0 hours is
            // already openable without unlocking.
            return TimeToOpen;
        }
    }

    public bool AvailbleToOpen {
        get {
            return TimeRemainingToOpen.TotalSeconds <= 0;
        }
    }

    protected List<LootItem> Items {
        get { return m_Items; }
    }

    public bool UnlockInProgress {
        get { return m_UnlockInProgress; }
    }

    /// <summary>
    /// Attempts to return a random item from the list of items.
    /// </summary>
    public LootItem RollForItem() {
        if(CanRoll()) {
            int wTotalWeight = GetTotalWeight();
            // Range with int arguments excludes the maximum, so the target lies in 0 to total-1.
            // With weights 3, 1, 2, a target of 4 skips the first item (4 - 3 = 1), skips the
            // second (1 - 1 = 0) and lands on the third.
            int wWeightToMatch = UnityEngine.Random.Range(0, wTotalWeight);
            LootItem wItem = null;
            foreach(LootItem wLootItem in m_Items) {
                if(wWeightToMatch < wLootItem.Weight) {
                    wItem = wLootItem;
                    break;
                } else {
                    wWeightToMatch -= wLootItem.Weight;
                }
            }
            OnRoll(wItem);
            return wItem;
        }
        return null;
    }

    /// <summary>
    /// Opens a starter box and populates the player with position specific team members.
    /// </summary>
    /// <param name="lPlayerIndex">Specifies the player position to retrieve.</param>
    public LootItem RollForStarterPlayer(int lPlayerIndex) {
        int wRandomIndex = 0;
        LootItem wItem = null;
        if(CanRoll()) {
            if(m_HasBeenOrganised == false) {
                OrganiseByPosition();
                m_HasBeenOrganised = true;
            }
            // Indexes map to positions: 0 is goalkeeper, 1 and 2 are defenders, 3 is midfielder
            // and 4 is striker; any other index yields null, which is still passed to OnRoll.
            // Draws are uniform and ignore weight, and each drawn item leaves its position list so
            // it can't be drawn again; the list for the index must be non-empty.
            switch(lPlayerIndex) {
                case 0:
                    wRandomIndex = UnityEngine.Random.Range(0, m_GKLoot.Count);
                    wItem = m_GKLoot[wRandomIndex];
                    m_GKLoot.RemoveAt(wRandomIndex);
                    break;
                case 1:
                    wRandomIndex = UnityEngine.Random.Range(0, m_DEFLoot.Count);
                    wItem = m_DEFLoot[wRandomIndex];
                    m_DEFLoot.RemoveAt(wRandomIndex);
                    break;
                case 2:
                    wRandomIndex = UnityEngine.Random.Range(0, m_DEFLoot.Count);
                    wItem = m_DEFLoot[wRandomIndex];
                    m_DEFLoot.RemoveAt(wRandomIndex);
                    break;
                case 3:
                    wRandomIndex = UnityEngine.Random.Range(0, m_MIDLoot.Count);
                    wItem = m_MIDLoot[wRandomIndex];
                    m_MIDLoot.RemoveAt(wRandomIndex);
                    break;
                case 4:
                    wRandomIndex = UnityEngine.Random.Range(0, m_STLoot.Count);
                    wItem = m_STLoot[wRandomIndex];
                    m_STLoot.RemoveAt(wRandomIndex);
                    break;
                default:
                    break;
            }
            OnRoll(wItem);
            return wItem;
        }
        return null;
    }

    /// <summary>
    /// Returns a random item from the list of items.
    /// </summary>
    public LootItem RollForUpgradePlayer(int lPlayerIndex) {
        if(CanRoll()) {
            int wWeightToMatch = 0;
            LootItem wItem = null;
            List<Card> wUserClubCards = SingletonMonoBehaviour<TeamManagementController>.Instance.ActiveCards;
            List<LootItem> wPositionSpecificItems = new List<LootItem>();

            // For a non-zero index, the only candidates are items whose card matches one of the
            // player's active cards and passes the ID limit; one is picked uniformly, and this
            // candidate list must not be empty.
            if(lPlayerIndex != 0) {
                for(int i = 0; i < m_Items.Count; i++) {
                    CardData wCurrentLootItemAsCard = m_Items[i].ItemData as CardData;
                    for(int j = 0; j < wUserClubCards.Count; j++) {
                        if(wUserClubCards[j].Data == wCurrentLootItemAsCard)
                            if(wCurrentLootItemAsCard.ID <= m_MAX_ID_NUMBER) {
                                wPositionSpecificItems.Add(m_Items[i]);
                                break;
                            }
                            
                    }
                }

                wWeightToMatch = UnityEngine.Random.Range(0, wPositionSpecificItems.Count);
                wItem = wPositionSpecificItems[wWeightToMatch];
            } else {
                //Remove all old cards from the list where the current player already has that card.
                List<LootItem> wAllLootableRemainingItems = new List<LootItem>(m_Items);
                LeagueConfig wCurrentLeague = LeagueConfigUtility.GetCurrentLeague();
                // The loop walks backwards so RemoveAt doesn't shift entries still to be checked;
                // items whose card is already in the active team are dropped.
                for(int i = wAllLootableRemainingItems.Count - 1; i >= 0; i--) {
                    CardData wCurrentLootItemAsCard = wAllLootableRemainingItems[i].ItemData as CardData;
                    for(int j = 0; j < wUserClubCards.Count; j++) {
                        if(wUserClubCards[j].Data == wCurrentLootItemAsCard) {
                            wAllLootableRemainingItems.RemoveAt(i);
                            break;
                        }
                    }
                }
                // The target is drawn over the filtered weights, but a hit on an item that fails
                // the league or ID check only reduces the target and moves on, so the draw falls
                // through to a later eligible item. With weights 1, 1, 1 and target 1, item 0
                // reduces the target to 0 and item 1 is taken if eligible; otherwise the target
                // goes to -1 and item 2 is taken if eligible. If no item qualifies, null is
                // returned.
                wWeightToMatch = UnityEngine.Random.Range(0, GetTotalWeight(wAllLootableRemainingItems));
                for(int i = 0; i < wAllLootableRemainingItems.Count; i++) {
                    CardData wCurrentLootItemAsCard = wAllLootableRemainingItems[i].ItemData as CardData;
                    if(wWeightToMatch < wAllLootableRemainingItems[i].Weight 
                        && wCurrentLootItemAsCard.UnlockLevel <= (int)wCurrentLeague.UnlockLevel
                        && wCurrentLootItemAsCard.ID <= m_MAX_ID_NUMBER) {
                        wItem = wAllLootableRemainingItems[i];
                        break;
                    } else {
                        wWeightToMatch -= wAllLootableRemainingItems[i].Weight;
                    }
                }
            }
            
            OnRoll(wItem);
            return wItem;
        }
        return null;
    }

    protected void AddItem(ItemData lItemData, int lWeight) {
        m_Items.Add(new LootItem(lItemData, lWeight));
    }

    /// <summary>
    /// These are hooks for subclasses: NonRepeatingLootBox adds a roll limit here and removes each
    /// rolled item in OnRoll.
    /// </summary>
    protected virtual bool CanRoll() {
        return m_Items.Count > 0;
    }

    protected virtual void OnRoll(LootItem lItem) {
    }

    protected int GetTotalWeight() {
        return GetTotalWeight(m_Items);
    }

    /// <summary>
    /// This static overload lets RollForUpgradePlayer weigh a filtered copy instead of m_Items.
    /// </summary>
    private static int GetTotalWeight(List<LootItem> lItems) {
        int wTotalWeight = 0;
        foreach(LootItem wLootItem in lItems) {
            wTotalWeight += wLootItem.Weight;
        }
        return wTotalWeight;
    }

    /// <summary>
    /// Sets the flag and records the current UTC time from GameController, which
    /// TimeRemainingToOpen measures against, then raises ON_LOOTBOX_UPDATED with this box.
    /// </summary>
    public void StartUnlock() {
        m_UnlockInProgress = true;
        m_TimeOpened = SingletonMonoBehaviour<GameController>.Instance.UtcNow;
        InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_LOOTBOX_UPDATED, this);
    }

    /// <summary>
    /// Creates 4 lists with the sorted by each player position.
    /// </summary>
    public void OrganiseByPosition() {
        // Clearing first lets this run again without duplicating entries. Only CardData items
        // unlocked at the current league's level and within the ID limit are kept, sorted by the
        // position codes GK, DF, MF and ST; other positions are skipped.
        m_GKLoot.Clear();
        m_DEFLoot.Clear();
        m_MIDLoot.Clear();
        m_STLoot.Clear();

        if(m_Items != null) {

            for(int i = 0; i < m_Items.Count; i++) {
                CardData wData = m_Items[i].ItemData as CardData;
                LeagueConfig wCurrentLeague = LeagueConfigUtility.GetCurrentLeague();
                if(wData.UnlockLevel <= (int)wCurrentLeague.UnlockLevel
                    && wData.ID <= m_MAX_ID_NUMBER) {
                    switch(wData.Position) {
                        case "GK":
                            m_GKLoot.Add(m_Items[i]);
                            break;
                        case "DF":
                            m_DEFLoot.Add(m_Items[i]);
                            break;
                        case "MF":
                            m_MIDLoot.Add(m_Items[i]);
                            break;
                        case "ST":
                            m_STLoot.Add(m_Items[i]);
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
