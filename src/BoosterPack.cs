/*
 * Models a reward pack that unlocks on a timer, with its contents described by an entry in the
 * card pack data store. Only the timer fields, the unlock flag, the database id and one flag are
 * written to JSON (opt-in). The data record and loot boxes are not serialized, so they exist only
 * after SetupFromDatabase or SetupStarterPack runs; Refresh re-runs database setup with the stored
 * id. StartUnlock stamps the current UTC time, and the remaining time, availability and skip cost
 * are all derived from that stamp. The reward getters draw from the boxes built during setup.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable()]
[JsonObject(MemberSerialization.OptIn)]
public abstract class BoosterPack
{
    /// <summary>
    /// Full duration needed to unlock; zero until a database setup sets it.
    /// </summary>
    [JsonProperty]
    private TimeSpan m_TimeToOpen = new TimeSpan();

    /// <summary>
    /// Time opened in UTC is passed in to be serialized.  This should be set as the UTC time locally.
    /// </summary>
    [JsonProperty]
    private DateTime m_TimeOpened;

    /// <summary>
    /// Set only by StartUnlock; nothing shown here clears it.
    /// </summary>
    [JsonProperty]
    private bool m_UnlockInProgress = false;

    /// <summary>
    /// Key into the card pack data store; Refresh uses it to rebuild everything not serialized.
    /// </summary>
    [JsonProperty]
    private int m_DatabasePackID = 0;

    /// <summary>
    /// Forced to false whenever the object is deserialized.
    /// </summary>
    [JsonProperty]
    private bool m_FirstAppearance;

    [JsonConstructor]
    protected BoosterPack() { }

    /// <summary>
    /// Stays null until a setup call finds the id in the data store.
    /// </summary>
    [JsonIgnore]
    private CardPackData m_Data = null;

    [JsonIgnore]
    public LocalisationEnum PackTitle
    {
        // Like the other data-backed properties below, this reads m_Data, so it needs a successful
        // setup first.
        get { return m_Data.Title; }
    }

    /// <summary>
    /// Returns the type of Pack
    /// </summary>
    [JsonIgnore]
    public string PackType
    {
        get { return m_Data.Type; }
    }

    /// <summary>
    /// Returns the Pack Tier
    /// </summary>
    [JsonIgnore]
    public string PackTier
    {
        get { return m_Data.Colour; }
    }

    [JsonIgnore]
    public System.DateTime TimeOpened
    {
        get { return m_TimeOpened; }
        set { m_TimeOpened = value; }
    }

    [JsonIgnore]
    public TimeSpan TimeToOpen
    {
        get { return m_TimeToOpen; }
        set { m_TimeToOpen = value; }
    }

    [JsonIgnore]
    public TimeSpan TimeRemainingToOpen
    {
        get
        {
            // Elapsed time is measured against GameController's UtcNow rather than the system
            // clock. For example, a 3600 s pack opened 1000 s ago has 2600 s left. After expiry
            // the value goes negative rather than stopping at zero.
            if (UnlockInProgress)
            {
                // check the time remaining has gone from load
                float secondsElapsed = (float)(SingletonMonoBehaviour<GameController>.Instance.UtcNow - m_TimeOpened).TotalSeconds;
                return TimeSpan.FromSeconds(((float)m_TimeToOpen.TotalSeconds) - secondsElapsed);
            }
            else
            {
                // Before StartUnlock the full duration is reported, so the countdown does not
                // advance.
                return TimeToOpen;
            }
        }
    }

    [JsonIgnore]
    public bool UnlockInProgress
    {
        get { return m_UnlockInProgress; }
    }

    [JsonIgnore]
    public bool AvailbleToOpen
    {
        // A pack whose TimeToOpen is zero is openable even without StartUnlock, as with starter
        // packs, which never set it.
        get { return TimeRemainingToOpen.TotalSeconds <= 0; }
    }

    [JsonIgnore]
    public int CardAmount
    {
        // Number of card rolls in the pack's data, not the number of distinct cards.
        get { return m_Data.PlayerCardLootBoxData.MaxRolls; }
    }

    [JsonIgnore]
    public int ConsumablesAmount
    {
        // Sum of the three stamina counts; GetConsumables returns them as up to three separate
        // entries.
        get { return m_Data.StaminaSmall + m_Data.StaminaMedium + m_Data.StaminaLarge; }
    }

    [JsonIgnore]
    public int SoftCurrencyMin
    {
        get { return m_Data.MinSoftCurrency; }
    }

    [JsonIgnore]
    public int SoftCurrencyMax
    {
        get { return m_Data.MaxSoftCurrency; }
    }

    [JsonIgnore]
    public int HardCurrencyMin
    {
        get { return m_Data.MinHardCurrency; }
    }

    [JsonIgnore]
    public int HardCurrencyMax
    {
        get { return m_Data.MaxHardCurrency; }
    }

    [JsonIgnore]
    public int SoftCurrencyRewardValue { get; set; }

    [JsonIgnore]
    public int HardCurrencyRewardValue { get; set; }

    [JsonIgnore]
    public int CostToSkip
    {
        get
        {
            // The price per ten minutes falls back to 1 and is never below 1. Example: 25 minutes
            // left at a price of 3 gives ceil(2.5) = 3 blocks, so the cost is 9. Zero remaining
            // time gives 0.
            int baseCost = 1;
            if (SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration != null)
            {
                baseCost = Mathf.Max((int)SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.PacksCostPerTenMinutes, 1);
            }
            int cost = Mathf.CeilToInt((float)TimeRemainingToOpen.TotalMinutes / 10);
            return cost * baseCost;
        }
    }

    // Database ID for this pack instance
    [JsonIgnore]
    public int DatabaseId { get { return m_DatabasePackID; } }

    [JsonIgnore]
    protected CardPackData CardPackData
    {
        get
        {
            return m_Data;
        }
    }

    /// <summary>
    /// Setup the card box
    /// </summary>
    /// <param name="lBox"></param>
    /// <param name="lMaxRolls"></param>
    protected void SetCardBox(NonRepeatingLootBox lBox, int lMaxRolls)
    {
        // This cast throws if a different NonRepeatingLootBox subtype is passed.
        m_PlayerCardLootBox = (PlayerCardLootBox)lBox;

        // Wraps the box with the roll limit; GetCards, GetStarterCards and GetUpgradeCards all
        // open this listing.
        m_CardBox = new LootBoxListing(lBox, lMaxRolls);
    }

    protected void SetupCardTierBox(int lDistribution, CardPackData lCardPackData)
    {
        m_CardTierBox = new CardTierLootBox(lDistribution, lCardPackData);
    }

    /// <summary>
    /// Setup the Consumables Box
    /// </summary>
    /// <param name="lStaminaSmall"></param>
    /// <param name="lStaminaMedium"></param>
    /// <param name="lStaminaLarge"></param>
    protected void SetConsumableBox(int lStaminaSmall, int lStaminaMedium, int lStaminaLarge)
    {
        // Only stored here; the consumable items themselves are built on demand by GetConsumables.
        m_StaminaSmall = lStaminaSmall;
        m_StaminaMedium = lStaminaMedium;
        m_StaminaLarge = lStaminaLarge;
    }

    /// <summary>
    /// Calling this again restarts the countdown from the current time, because the timestamp is
    /// overwritten.
    /// </summary>
    public void StartUnlock()
    {
        // Ensure the state is set correctly
        m_UnlockInProgress = true;

        // Set the time opened
        m_TimeOpened = SingletonMonoBehaviour<GameController>.Instance.UtcNow;

        // Send an event for starting to unlock a
        // booster pack
        InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_LOOTBOX_UPDATED, this);
    }

    [JsonIgnore]
    private LootBoxListing m_CardBox;

    /// <summary>
    /// Get the player cards for this boosterpack
    /// </summary>
    /// <returns></returns>
    public Dictionary<LootItem, int> GetCards()
    {
        // Null means neither setup method has built a card box.
        if (m_CardBox == null) return null;
        return m_CardBox.OpenBox();
    }

    [JsonIgnore]
    private LootBox m_CardTierBox;

    public List<LootItem> GetCardTiers()
    {
        if (m_CardTierBox == null)
        {
            Debug.LogWarning("[BoosterPack] - Card tier box is null. Please check that constructed the lootbox properly.");
            return null;
        }

        List<LootItem> items = new List<LootItem>();

        LootItem lootItem = null;

        // Keeps rolling until the tier box returns null, so the loop ends only when the box runs
        // dry.
        do
        {
            lootItem = m_CardTierBox.RollForItem();
            if (lootItem != null)
            {
                items.Add(lootItem);
            }
        }
        while (lootItem != null);

        return items;
    }

    /// <summary>
    /// Returns the starter cards if any exist
    /// </summary>
    /// <returns></returns>
    public Dictionary<LootItem, int> GetStarterCards()
    {
        if (m_CardBox == null) return null;
        return m_CardBox.OpenStarterBox();
    }

    /// <summary>
    /// Get the upgrade cards if any exist in this booster pack
    /// </summary>
    /// <returns></returns>
    public Dictionary<LootItem, int> GetUpgradeCards()
    {
        if (m_CardBox == null) return null;
        return m_CardBox.OpenUpgradeBox();
    }

    [JsonIgnore]
    private int m_StaminaSmall = 0;
    [JsonIgnore]
    private int m_StaminaMedium = 0;
    [JsonIgnore]
    private int m_StaminaLarge = 0;

    [JsonIgnore]
    private PlayerCardLootBox m_PlayerCardLootBox = null;

    /// <summary>
    /// Gets the consumables in this booster pack
    /// </summary>
    /// <returns></returns>
    public Dictionary<LootItem, int> GetConsumables()
    {
        // Store ids 1, 2 and 3 are read as the small, medium and large stamina items. Each item
        // gets a LootItem of quantity 1, and its count is stored as the dictionary value. For
        // example, small 2 and large 1 yield two entries. With all counts at zero the result is an
        // empty dictionary.
        ItemDataStore<ConsumableData> dataStore = BigDataController.RetrieveDataStore<ConsumableData>("Consumables");

        Dictionary<LootItem, int> items = new Dictionary<LootItem, int>();

        if (m_StaminaSmall > 0)
        {
            var consumable = dataStore.Retrieve(1);

            items.Add(new LootItem(consumable, 1), m_StaminaSmall);
        }

        if (m_StaminaMedium > 0)
        {
            var consumable = dataStore.Retrieve(2);

            items.Add(new LootItem(consumable, 1), m_StaminaMedium);
        }

        if (m_StaminaLarge > 0)
        {
            var consumable = dataStore.Retrieve(3);

            items.Add(new LootItem(consumable, 1), m_StaminaLarge);
        }

        return items;
    }

    /// <summary>
    /// Gets the soft currency in this booster pack
    /// </summary>
    /// <returns></returns>
    public int GetSoftCurrency()
    {
        // The value comes from SoftCurrencyRewardValue, not from the min/max range in the data.
        return SoftCurrencyRewardValue;
    }

    /// <summary>
    /// Gets the hard currency in this booster pack
    /// </summary>
    /// <returns></returns>
    public int GetHardCurrency()
    {
        return HardCurrencyRewardValue;
    }

    /// <summary>
    /// Retrieves default values from the database
    /// for a regular game booster pack
    /// </summary>
    /// <param name="lItemID"></param>
    protected void SetupFromDatabase(int lItemID)
    {
        // The id is stored before the existence check, so a missing id is kept and retried by
        // Refresh.
        m_DatabasePackID = lItemID;

        ItemDataStore<CardPackData> dataStore = BigDataController.RetrieveDataStore<CardPackData>(ItemDatabaseDefines.CARD_PACKS_DATA_STORE_NAME);

        if (dataStore.Exists(lItemID))
        {
            m_Data = dataStore.Retrieve(lItemID);
            // A value of 5400 seconds becomes a duration of 1 h 30 min. The countdown start time
            // is left as it was.
            TimeToOpen = new TimeSpan(0, 0, m_Data.OpeningTimeSecs);
            // The card box and the tier box are both built from the same distribution value.
            SetCardBox(new PlayerCardLootBox(m_Data.PlayerCardLootBoxData.Distribution, 0, null), m_Data.PlayerCardLootBoxData.MaxRolls);
            SetupCardTierBox(m_Data.PlayerCardLootBoxData.Distribution, this.CardPackData);
            SetConsumableBox(m_Data.StaminaSmall, m_Data.StaminaMedium, m_Data.StaminaLarge);
        }
        else
        {
            Debug.LogError(string.Format("[BoosterPack] CardPack Data Store does not contain item {0}", lItemID));
        }
    }

    /// <summary>
    /// Retrieves default values for a starter pack
    /// </summary>
    /// <param name="lItemID"></param>
    protected void SetupStarterPack(int lItemID)
    {
        // Unlike SetupFromDatabase, this leaves TimeToOpen at zero and sets no consumables, so the
        // pack is immediately available and GetConsumables returns an empty dictionary.
        m_DatabasePackID = lItemID;

        ItemDataStore<CardPackData> dataStore = BigDataController.RetrieveDataStore<CardPackData>(ItemDatabaseDefines.CARD_PACKS_DATA_STORE_NAME);

        if (dataStore.Exists(lItemID))
        {
            m_Data = dataStore.Retrieve(lItemID);
            SetCardBox(new PlayerCardLootBox(m_Data.PlayerCardLootBoxData.Distribution, 0, null), m_Data.PlayerCardLootBoxData.MaxRolls);
            SetupCardTierBox(m_Data.PlayerCardLootBoxData.Distribution, this.CardPackData);
        }
        else
        {
            Debug.LogError(string.Format("[BoosterPack] Card Pack Data Store does not contain item {0}", lItemID));
        }
    }

    public void Refresh()
    {
        // This always uses the regular setup, so a starter pack that is refreshed gains the
        // opening time and stamina counts from its data.
        SetupFromDatabase(m_DatabasePackID);
    }

    /// <summary>
    /// Json.NET calls this after populating the fields; the non-serialized boxes remain null until
    /// a setup method or Refresh runs.
    /// </summary>
    [System.Runtime.Serialization.OnDeserialized]
    internal void OnDeserializedMethod(System.Runtime.Serialization.StreamingContext context)
    {
        this.m_FirstAppearance = false;
    }
}
