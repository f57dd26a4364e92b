/*
 * Central store for one player's game state, kept as a Unity singleton: player data, wallet, card
 * inventory, free pack data, a downloaded item database and local data storage. The Load* methods
 * fill these from GameSparksUserData callbacks. Init subscribes to inventory and UI events, and
 * those handlers save by serialising an object and sending only a JSON delta against the last
 * saved snapshot. PostLoadInit must run after loading; it builds the item updater and sets the
 * flag that lets Update tick it each frame. The class also supplies pack and injury reminders to
 * the local notification manager.
 */
using BigData.Utils;
using BrivaRo.FFBundleManager;
using GameSparks.Api.Responses;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigDataController : SingletonMonoBehaviour<BigDataController>, IPostLoadInitializer, ILocalNotificationPublishable
{
    /// <summary>
    /// Holds the deck announced by OnNewDeck until pack opening finishes; ChangeToNewDeck then
    /// switches the active club to the club of the deck's first card, and only if that club is not
    /// already active.
    /// </summary>
    public class BigDataNewDeck
    {
        private Deck m_NewDeck;

        public BigDataNewDeck(Deck lDeck)
        {
            m_NewDeck = lDeck;
        }

        public void ChangeToNewDeck()
        {
            Card firstCard = m_NewDeck.RetrieveByIndex(0);

            if (SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID != firstCard.ClubDataID)
            {
                SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.SetActiveClub(firstCard.ClubDataID, string.Empty);
            }
        }
    }
    /// <summary>
    /// Keeps a list of items that need per-frame polling; each update asks every item, and any item
    /// whose OnBigDataUpdate returns false is dropped from the list.
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject]
    public sealed class BigDataItemUpdater
    {
        [Newtonsoft.Json.JsonProperty]
        [SerializeField]
        private List<IBigDataItemUpdatable> m_Updatables = new List<IBigDataItemUpdatable>();

        // Stores currently disposable/removable updatable items
        private List<IBigDataItemUpdatable> m_Removables = new List<IBigDataItemUpdatable>();

        /// <summary>
        /// update
        /// </summary>
        /// <param name="lController"></param>
        public void OnBigDataControllerUpdate(BigDataController lController)
        {
            // Finished items are gathered here and removed only after the loop, because removing
            // from m_Updatables during the indexed loop would shift later items down and skip
            // them.
            m_Removables.Clear();

            // The count is read once, so an item added during this loop is not polled until the
            // next update.
            int len = m_Updatables.Count;
            for (int i = 0; i < len; i++)
            {
                IBigDataItemUpdatable updatable = m_Updatables[i];
                // Null entries are skipped but never removed.
                if (updatable != null)
                {
                    bool checkResult = updatable.OnBigDataUpdate();
                    if (checkResult == false)
                    {
                        // This updatable has finished, so is ready to disposed.
                        m_Removables.Add(updatable);
                    }
                }
            }

            // Example: for [A, B, C] where only B returns false, m_Removables is [B] and
            // m_Updatables becomes [A, C].
            len = m_Removables.Count;
            for (int i= 0; i < len; i++)
            {
                IBigDataItemUpdatable removable = m_Removables[i];
                // Remove drops only the first match; AddItem refuses duplicates, so one removal
                // takes the item out completely.
                m_Updatables.Remove(removable);
            }
        }

        /// <summary>
        /// add
        /// </summary>
        /// <param name="lUpdatable"></param>
        public void AddItem(IBigDataItemUpdatable lUpdatable)
        {
            // Duplicates are rejected, so each item is polled at most once per update.
            if (m_Updatables.Contains(lUpdatable) == false)
            {
                m_Updatables.Add(lUpdatable);
            }
        }

        /// <summary>
        /// build
        /// </summary>
        /// <param name="lBigDataController"></param>
        public void PostLoadFixup(BigDataController lBigDataController)
        {
            // Rebuilds the list from scratch after a load, so any items held before are discarded
            // rather than merged.
            m_Updatables.Clear();

            // Any items that need updating..
            Deck deck = lBigDataController.PlayerInventory.CardInventory.RetrieveDeck(1);
            // Only deck 1 is scanned; if it does not exist the list stays empty.
            if (deck != null) // nullcheck
            {
                foreach (Card item in deck)
                {
                    // Only injured cards are registered; Card can be added here because it is an
                    // IBigDataItemUpdatable.
                    if (item.HasInjury)
                    {
                        m_Updatables.Add(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// These player objects are not serialised with the component; the Load* methods set them from
    /// the server results.
    /// </summary>
    [NonSerialized]
    private PlayerData m_PlayerData;
    public PlayerData PlayerData { get { return m_PlayerData; } }

    [NonSerialized]
    private Wallet m_PlayerWallet;
    public Wallet PlayerWallet { get { return m_PlayerWallet; } }

    [NonSerialized]
    private PlayerInventory m_PlayerInventory;
    public PlayerInventory PlayerInventory { get { return m_PlayerInventory; } }

    /// <summary>
    /// Stays null until PostLoadInit creates it.
    /// </summary>
    [NonSerialized]
    private BigDataController.BigDataItemUpdater m_ItemUpdater;

    [NonSerialized]
    private FreePackData m_FreePackData;
    public FreePackData FreePackData { get { return m_FreePackData; } }

    private ItemDatabase m_ItemDatabase;
    public ItemDatabase ItemDatabase { get { return m_ItemDatabase; } }

    /// <summary>
    /// Downloads the item database; its OnFinishLoad callback copies the result into
    /// m_ItemDatabase.
    /// </summary>
    private ServerDataControllerRuntime<ItemDatabaseCache, ItemDatabase> m_ItemDatabaseController;

    private BigDataStorage m_Storage;
    public BigDataStorage DataStorage { get { return m_Storage; } }

    /// <summary>
    /// True only once a download has completed with a non-null database.
    /// </summary>
    public bool HasItemDatabase { get { return m_ItemDatabase != null; } }

    /// <summary>
    /// m_Storage is assigned in Init, so this property can only be read after Init.
    /// </summary>
    public bool IsStorageInitialised { get { return m_Storage.IsInitialised; } }

    private bool m_IsInitialised;
    public bool IsInitialised { get { return m_IsInitialised; } }

    private bool m_HasLoadedEverything;
    /// <summary>
    /// Set by PostLoadInit and checked by Update, so the item updater never ticks before the loaded
    /// data has been fixed up.
    /// </summary>
    public bool HasLoadedEverything { get { return m_HasLoadedEverything; } }

    [NonSerialized]
    private FTUXProgress m_FTUX;
    public FTUXProgress FTUX { get { return m_FTUX; } }

    [NonSerialized]
    private PlayerExperience m_Experience;
    public PlayerExperience Experience { get { return m_Experience; } }
    /// <summary>
    /// Pending deck between OnNewDeck and the end of pack opening; while it is set,
    /// Events_OnTeamChanged does not save.
    /// </summary>
    private BigDataNewDeck m_BigDataNewDeck;

    public override void Awake()
    {
        base.Awake();

        // An empty wallet is created here so GetCurrency has a wallet before LoadGameSparksWallet
        // replaces it.
        m_PlayerWallet = new Wallet();
        // The flag is stored as a string and defaults to "true"; any stored value other than
        // exactly "true" reads as false.
        GameSparksUserData.PerformDeltaChecksumTest = PlayerPrefs.GetString("PerformDeltaChecksumTest", "true") == "true" ? true : false; ;
        MoonBug.AddToggle(-1, "Delta checksum testing", GameSparksUserData.PerformDeltaChecksumTest, (lValue) =>
        {
            GameSparksUserData.PerformDeltaChecksumTest = lValue;
            // bool.ToString gives "True" or "False", so it is lower-cased to match the exact
            // "true" comparison used when the flag is read back.
            PlayerPrefs.SetString("PerformDeltaChecksumTest", GameSparksUserData.PerformDeltaChecksumTest.ToString().ToLowerInvariant());
            PlayerPrefs.Save();
        });
    }

    public void Init()
    {
        // Guarded so that repeated calls subscribe to the events only once.
        if (m_IsInitialised == false)
        {
            // AotHelper keeps these converter and collection types available to Json.NET on
            // ahead-of-time compiled platforms, where it cannot build them through reflection at
            // runtime.
            Newtonsoft.Json.Utilities.AotHelper.EnsureType<PositionStatsJsonConverter>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureType<Newtonsoft.Json.Converters.StringEnumConverter>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<PuckStats>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<CardStats>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureType<MinMaxValue>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureList<LootItem>();
            Newtonsoft.Json.Utilities.AotHelper.EnsureDictionary<LootItem, int>();

            m_ItemDatabaseController = new ServerDataControllerRuntime<ItemDatabaseCache, ItemDatabase>();
            // The callback is attached before Load so that it is in place even if loading finishes
            // immediately.
            m_ItemDatabaseController.OnFinishLoad = Event_OnItemDatabaseDownloadComplete;

            m_ItemDatabaseController.Load();

            // BigDataStorage must be on the same GameObject; its Init starts loading the storage
            // sets.
            m_Storage = GetComponent<BigDataStorage>();
            m_Storage.Init();
            m_FTUX = new FTUXProgress();

            // Each subscription here is removed again in OnDestroy; the handlers mostly just save
            // the matching data object.
            InventoryEvents.Instance.OnApplyInjury += Events_OnApplyInjury;
            InventoryEvents.Instance.OnApplyConsumable += Events_OnApplyConsumabe;
            InventoryEvents.Instance.OnAddItem += Events_OnAddItem;
            InventoryEvents.Instance.OnTeamChanged += Events_OnTeamChanged;

            //We can get away by recording these events and save when needed.
            InventoryEvents.Instance.OnLootboxUpdated += Events_OnLootBoxUpdated;
            InventoryEvents.Instance.OnCardOfferUpdated += Events_OnCardOfferUpdated;

            InventoryEvents.Instance.OnNewDeck += Event_OnNewDeck;
            InventoryEvents.Instance.OnActiveClubChange += Event_OnActiveClubChange;
            InventoryEvents.Instance.OnNewCardSeen += Event_OnNewCardSeen;
            InventoryEvents.Instance.OnFormationChanged += Event_OnFormationChanged;
            InventoryEvents.Instance.OnChangeCardStatus += Event_OnChangeCardStatus;
            InventoryEvents.Instance.OnFreePackDataUpdated += Event_OnFreePackDataUpdated;
            InventoryEvents.Instance.OnMiscPlayerDataChanged += Event_OnMiscPlayerDataChanged;
            InventoryEvents.Instance.OnMiscPlayerInventoryChanged += Event_OnMiscPlayerInventoryChanged;
            InventoryEvents.Instance.OnPlayerDataPremiumInventoryChange += Event_OnPlayerDataPremiumInventoryChange;
            InventoryEvents.Instance.OnPlayerDataPremiumCardOfferUpdated += Event_OnPlayerDataPremiumCardOfferUpdated;

            // Static events from UI classes; the same handler handles team selection from both
            // purchase screens.
            PackOpeningScreen.OnFinishOpening += Event_OnFinishCardOpening;

            TeamPurchaseContentController.OnActiveTeamChangeButtonSelect += Event_OnActiveTeamChangeButtonSelect;
            CountryPurchasePopup.OnActiveTeamChangeButtonSelect += Event_OnActiveTeamChangeButtonSelect;

            m_IsInitialised = true;

            // Setup our custom experience calculator
            m_Experience = new PlayerExperience();

            // We are creating local notifications on game launch, not when quit,
            // because we need the app to make the calculations
            SingletonMonoBehaviour<LocalNotificationManager>.Instance.Register(this);
        }
    }

    /// <summary>
    /// Removes every handler that Init added; removing a handler that was never added does nothing,
    /// so this also works when Init never ran.
    /// </summary>
    private void OnDestroy()
    {
        InventoryEvents.Instance.OnApplyInjury -= Events_OnApplyInjury;
        InventoryEvents.Instance.OnApplyConsumable -= Events_OnApplyConsumabe;
        InventoryEvents.Instance.OnAddItem -= Events_OnAddItem;
        InventoryEvents.Instance.OnTeamChanged -= Events_OnTeamChanged;
        InventoryEvents.Instance.OnLootboxUpdated -= Events_OnLootBoxUpdated;
        InventoryEvents.Instance.OnCardOfferUpdated -= Events_OnCardOfferUpdated;
        InventoryEvents.Instance.OnNewDeck -= Event_OnNewDeck;
        InventoryEvents.Instance.OnActiveClubChange -= Event_OnActiveClubChange;
        InventoryEvents.Instance.OnNewCardSeen -= Event_OnNewCardSeen;
        InventoryEvents.Instance.OnFormationChanged -= Event_OnFormationChanged;
        InventoryEvents.Instance.OnChangeCardStatus -= Event_OnChangeCardStatus;
        InventoryEvents.Instance.OnFreePackDataUpdated -= Event_OnFreePackDataUpdated;
        InventoryEvents.Instance.OnMiscPlayerDataChanged -= Event_OnMiscPlayerDataChanged;
        InventoryEvents.Instance.OnMiscPlayerInventoryChanged -= Event_OnMiscPlayerInventoryChanged;
        InventoryEvents.Instance.OnPlayerDataPremiumInventoryChange -= Event_OnPlayerDataPremiumInventoryChange;
        InventoryEvents.Instance.OnPlayerDataPremiumCardOfferUpdated -= Event_OnPlayerDataPremiumCardOfferUpdated;

        PackOpeningScreen.OnFinishOpening -= Event_OnFinishCardOpening;

        TeamPurchaseContentController.OnActiveTeamChangeButtonSelect -= Event_OnActiveTeamChangeButtonSelect;
        CountryPurchasePopup.OnActiveTeamChangeButtonSelect -= Event_OnActiveTeamChangeButtonSelect;
    }

    /// <summary>
    /// Polls the item updater every frame, but only after PostLoadInit has run.
    /// </summary>
    private void Update()
    {
        if (m_ItemUpdater != null && m_HasLoadedEverything == true)
        {
            m_ItemUpdater.OnBigDataControllerUpdate(this);
        }
    }

    private void SavePlayerData()
    {
        // The whole player data object is serialised, then compared with SaveCompareJson, the
        // snapshot from the last load or save.
        string playerDataJson = BigDataUtils.SerialiseObject(m_PlayerData);

        if (!playerDataJson.Equals(PlayerData.SaveCompareJson))
        {
            // The delta runs from the old snapshot to the new JSON, so only changed parts are
            // handed to GameSparksUserData.
            JsonDeltaGenerator json_delta = new JsonDeltaGenerator(PlayerData.SaveCompareJson, playerDataJson);//just to be safe

            GameSparksUserData.SetPlayerDelta(GameSparksUserData.UserDataType.Data, json_delta);

            // Moving the snapshot forward makes the next save diff against this state. Example:
            // snapshot {"a":1} and current {"a":2} send one delta and leave the snapshot at
            // {"a":2}, so an immediate second call sends nothing.
            PlayerData.SaveCompareJson = playerDataJson;
        }
    }

    private void SavePlayerInventory()
    {
        // Same snapshot-and-delta scheme as SavePlayerData, for the inventory.
        string playerInventoryJson = BigDataUtils.SerialiseObject(m_PlayerInventory);

        if (!playerInventoryJson.Equals(PlayerInventory.SaveCompareJson))
        {
            JsonDeltaGenerator json_delta = new JsonDeltaGenerator(PlayerInventory.SaveCompareJson, playerInventoryJson);//just to be safe

            GameSparksUserData.SetPlayerDelta(GameSparksUserData.UserDataType.Inventory, json_delta);

            PlayerInventory.SaveCompareJson = playerInventoryJson;
        }
    }

    private void SavePlayerFreePackData()
    {
        // Same snapshot-and-delta scheme as SavePlayerData, for the free pack data.
        string freePackDataJson = BigDataUtils.SerialiseObject(m_FreePackData);

        if (!freePackDataJson.Equals(FreePackData.SaveCompareJson))
        {
            JsonDeltaGenerator json_delta = new JsonDeltaGenerator(FreePackData.SaveCompareJson, freePackDataJson);//just to be safe

            GameSparksUserData.SetPlayerDelta(GameSparksUserData.UserDataType.FreePackData, json_delta);

            FreePackData.SaveCompareJson = freePackDataJson;
        }

        // Just resend the whole data
        GameSparksUserData.SetPlayerFreePackData(m_FreePackData);
    }

    public void LoadGameSparksData(Action<bool> lOnComplete)
    {
        // On a null result the callback gets false and the current player data is left as it was.
        GameSparksUserData.GetPlayerData((lData) =>
        {
            if (lData == null)
            {
                lOnComplete(false);
            }
            else
            {
                m_PlayerData = lData;
                m_PlayerData.Init();
                // The snapshot is taken after Init, so changes made by Init are not sent as a
                // delta on the next save.
                PlayerData.SaveCompareJson = BigDataUtils.SerialiseObject(m_PlayerData);

                // Sets league for Exponea
                int currentLeague = LeagueConfigUtility.GetCurrentLeagueIndex();
                // Set after the snapshot, so the next SavePlayerData sends this value if it
                // changed.
                this.PlayerData.HighestLeagueReached = currentLeague;
                SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.Exponea_SetLeague(currentLeague);

                lOnComplete(true);
            }
        }, false);
    }

    public void LoadGameSparksWallet(Action<bool> lOnComplete)
    {
        // The wallet is only replaced on success; no snapshot is kept, because nothing in this
        // class saves the wallet.
        GameSparksUserData.GetPlayerWallet((lWallet) =>
        {
            if (lWallet == null)
            {
                lOnComplete(false);
            }
            else
            {
                m_PlayerWallet = lWallet;

                lOnComplete(true);
            }
        });
    }

    public void LoadGameSparksInventory(Action<bool> lOnComplete)
    {
        GameSparksUserData.GetPlayerInventory((lInventory) =>
        {
            if (lInventory == null)
            {
                lOnComplete(false);
            }
            else
            {
                m_PlayerInventory = lInventory;
                // As with player data, the snapshot is taken after Init.
                m_PlayerInventory.Init();
                PlayerInventory.SaveCompareJson = BigDataUtils.SerialiseObject(m_PlayerInventory);
                lOnComplete(true);
            }
        }, false);
    }

    public void LoadGameSparksFreePacks(Action<bool> lOnComplete)
    {
        GameSparksUserData.GetPlayerFreePackData((lFreePackData) =>
        {
            if (lFreePackData == null)
            {
                lOnComplete(false);
            }
            else
            {
                m_FreePackData = lFreePackData;
                FreePackData.SaveCompareJson = BigDataUtils.SerialiseObject(m_FreePackData);
                lOnComplete(true);
            }
        }, false);
    }

    public static ItemDataStore<I> RetrieveDataStore<I>(string lDataStoreName) where I : ItemData
    {
        // Static shortcut through the singleton; m_ItemDatabase is null until the download
        // callback has stored a database.
        return SingletonMonoBehaviour<BigDataController>.Instance.m_ItemDatabase.RetrieveDataStore<I>(lDataStoreName);
    }

    // retrieve
    public Currency GetCurrency(CurrencyData.eType lCurrencyType)
    {
        return m_PlayerWallet.GetCurrency(lCurrencyType);
    }

    public void PostLoadInit()
    {
        // The updater is created once and reused if PostLoadInit runs again.
        if (m_ItemUpdater == null)
        {
            m_ItemUpdater = new BigDataController.BigDataItemUpdater();
        }
        // PostLoadFixup reads PlayerInventory, so the inventory must be loaded before this call.
        m_ItemUpdater.PostLoadFixup(this);
        // One update runs at once, so items that have already finished are dropped before the
        // first frame.
        m_ItemUpdater.OnBigDataControllerUpdate(this);

        // game has loaded :)
        m_HasLoadedEverything = true;
    }

    public void SaveAllData()
    {
        // Each save sends a delta only if its data changed, except free pack data, which is always
        // resent in full.
        SavePlayerInventory();
        SavePlayerData();
        SavePlayerFreePackData();
    }

    public void TryChangeActiveTeam(ClubData lClubData, string lKit)
    {
        // Loading the club's asset bundle comes first; if the bundle fails to load, the active
        // club and settings stay unchanged.
        SingletonMonoBehaviour<TeamAssetBundles>.Instance.LoadPlayerTeam(lClubData, (lAssetBundleLoadedArgs) =>
        {
            if (lAssetBundleLoadedArgs.loadedBundle != null) // success!
            {
                // We need to be sure to retrieve the existing active club's deck
                // before the club has been changed, because the OnActiveClubChange
                // event will set us our deck.

                m_PlayerInventory.CardInventory.RetrieveDeck(lClubData.ID);
                m_PlayerInventory.CardInventory.RetrieveDeck(m_PlayerData.ActiveClub);
                // The setting saved below reads the ID back from ActiveClub after this change.
                m_PlayerData.SetActiveClub(lClubData.ID, lKit);

                // Save to PlayerSettings
                SingletonMonoBehaviour<User>.Instance.SetSetting("CurrentClubSelection", m_PlayerData.ActiveClub.ID);
            }
        });
    }

    public void BriviRix_MatchEndProcessorReloadPlayerClubAssetBundle(Action<AssetBundleLoadedArgs> lCallback)
    {
        ClubData clubData = BigDataUtils.RetrieveClubData(PlayerData.CurrentClubSelection);
        // If no club data matches the stored selection, no load starts and lCallback is never
        // invoked.
        if (clubData != null)
        {
            SingletonMonoBehaviour<TeamAssetBundles>.Instance.LoadPlayerTeam(clubData, lCallback);
        }
    }

    public void ResetPlayerData(Action<bool> lCallback)
    {
        // Local data is reset first, then the server reset reports its result through lCallback.
        PlayerInventory.ResetInventory();
        PlayerData.Init(true);
        m_FreePackData = new FreePackData();

        GameSparksUserData.ResetPlayerData(lCallback);
    }

    #region ILocalNotificationPublishable

    /// <summary>
    /// Iterator that yields at most three notifications: the next pack unlock, a reminder for an
    /// openable pack, and the next injury recovery.
    /// </summary>
    public IEnumerable<Notification> ScheduleLocalNotifications()
    {
        // ------------
        // Packs
        // ------------
        int packCount = PlayerData.PackInventory.Count;
        if (packCount > 0)
        {
            BoosterPack nextBoosterPack = null;
            BoosterPack unopenedBoosterPack = null;
            // Starts at int.MaxValue so the first unlocking pack with time left always becomes the
            // candidate.
            double lowestTimeToOpen = int.MaxValue;
            foreach (BoosterPack boosterPack in PlayerData.PackInventory)
            {
                if (boosterPack != null)
                {
                    if (boosterPack.UnlockInProgress)
                    {
                        // If there is a pack that is unlocking, set a notification for it to finish.
                        if (boosterPack.TimeRemainingToOpen.TotalSeconds > 0)
                        {
                            // Check if finish time is the lowest in the pack inventory
                            if (boosterPack.TimeRemainingToOpen.TotalSeconds < lowestTimeToOpen)
                            {
                                lowestTimeToOpen = boosterPack.TimeRemainingToOpen.TotalSeconds;
                                nextBoosterPack = boosterPack;
                            }
                        }
                    }

                    // This is checked for every pack, so the last pack in the inventory that is
                    // available to open is the one kept.
                    if (boosterPack.AvailbleToOpen == true)
                    {
                        unopenedBoosterPack = boosterPack;
                    }
                }
            }

            // Example: unlocking packs with 300 s and 120 s left give the 120 s pack, which fires
            // 120 s from now.
            if (nextBoosterPack != null)
            {
                DateTime currentTime = DateTime.Now;
                DateTime openingTime = currentTime.AddSeconds(nextBoosterPack.TimeRemainingToOpen.TotalSeconds);
                // The pack title is localised first, then passed in as an argument to the
                // localised message.
                string message = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_PackInventoryOpening, SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(nextBoosterPack.PackTitle));

                yield return new Notification("Pack Unlocked", SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationTitle_PackInventoryOpening), message,
                    openingTime, Notification.DateAdjustmentType.Immediate, Notification.NotificationProfiles.CardPacks);
            }

            // Forget to unlock pack
            if (unopenedBoosterPack != null)
            {
                // The reminder for an openable pack always fires five minutes from now.
                DateTime fireDate = DateTime.Now.AddMinutes(5);
                yield return new Notification("Forgot To Open Pack", SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationTitle_ForgottoUnlockPack), SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_ForgottoUnlockPack), fireDate, Notification.DateAdjustmentType.Immediate, Notification.NotificationProfiles.CardPacks);
            }
        }

        // ------------
        // Card Injuries
        // ------------
        if (PlayerInventory.CardInventory.ContainsDeck(1))
        {
            Deck activeDeck = PlayerInventory.CardInventory.RetrieveDeck(1);
            Card injuredCard = null;
            Injury lowestTimeInjury = null;
            int lowestTime = int.MaxValue;
            foreach (Card card in activeDeck)
            {
                // Candidates are compared by total injury duration, not by time left, and only
                // injuries with time still left qualify.
                if (card.HasInjury && card.Injury.DurationSecs < lowestTime)
                {
                    if (card.Injury.TimeLeft.TotalSeconds > 0)
                    {
                        lowestTime = card.Injury.DurationSecs;
                        lowestTimeInjury = card.Injury;
                        injuredCard = card;
                    }
                }
            }

            // Example: A with 3600 s duration and 100 s left, and B with 600 s duration and 500 s
            // left, pick B, which fires 500 s from now.
            if (lowestTimeInjury != null)
            {
                DateTime currentTime = DateTime.Now;
                DateTime finishTime = currentTime.AddSeconds(lowestTimeInjury.TimeLeft.TotalSeconds);

                yield return new Notification("Player Recovery", SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationTitle_CardInjuryRecovered), string.Format(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_CardInjuryRecovered), injuredCard.DisplayName), finishTime, Notification.DateAdjustmentType.Immediate, Notification.NotificationProfiles.Default);
            }
        }
    }

    #endregion

    // --------------------------------------------
    // Inventory Events
    // --------------------------------------------

    private void Event_OnActiveTeamChangeButtonSelect(ClubData lClubData, string lKit)
    {
        TryChangeActiveTeam(lClubData, lKit);
    }

    private void Event_OnNewDeck(Deck lNewDeck)
    {
        // Only the latest new deck is kept; an earlier pending deck is replaced.
        m_BigDataNewDeck = new BigDataNewDeck(lNewDeck);
    }

    private void Event_OnFinishCardOpening()
    {
        // The pending deck is applied once and cleared, and then the player data is saved to
        // record the club change.
        if (m_BigDataNewDeck != null)
        {
            m_BigDataNewDeck.ChangeToNewDeck();
            m_BigDataNewDeck = null;

            SavePlayerData();
        }
    }

    private void Event_OnItemDatabaseDownloadComplete()
    {
        ItemDatabase newItemDatabase = m_ItemDatabaseController.GetData();
        // A failed download keeps any database that is already loaded.
        if (newItemDatabase != null)
        {
            m_ItemDatabase = newItemDatabase;
        }
        else
        {
            Debug.LogError("[BigDataController::Event_OnItemDatabaseDownloadComplete]Item Database could not be downloaded. Check the logs for more info.");
        }
    }

    private void Events_OnApplyInjury(Card lCard)
    {
        // Injured cards are added to the updater so they are polled until their updatable reports
        // finished.
        if (lCard.HasInjury)
        {
            m_ItemUpdater.AddItem(lCard);
            SavePlayerInventory();
        }
    }

    private void Events_OnAddItem(object lItem)
    {
        // Inventory-side events such as added items, used consumables, seen cards and status
        // changes save the inventory.
        SavePlayerInventory();
    }

    private void Events_OnApplyConsumabe(Consumable lConsumable)
    {
        SavePlayerInventory();
    }

    private void Events_OnLootBoxUpdated(LootBox lLootBox)
    {
        // Player-data-side events such as loot boxes, offers, premium changes, club and formation
        // changes save the player data.
        SavePlayerData();
    }

    private void Events_OnCardOfferUpdated()
    {
        SavePlayerData();
    }

    private void Event_OnNewCardSeen(Card lCard)
    {
        SavePlayerInventory();
    }

    private void Event_OnFreePackDataUpdated()
    {
        SavePlayerFreePackData();
    }

    private void Event_OnChangeCardStatus(Card lCard)
    {
        SavePlayerInventory();
    }

    private void Event_OnMiscPlayerDataChanged()
    {
        SavePlayerData();
    }

    private void Event_OnMiscPlayerInventoryChanged()
    {
        SavePlayerInventory();
    }

    private void Event_OnPlayerDataPremiumInventoryChange()
    {
        SavePlayerData();
    }

    private void Event_OnPlayerDataPremiumCardOfferUpdated()
    {
        SavePlayerData();
    }

    private void Event_OnActiveClubChange(ActiveTeamData lActiveTeamData)
    {
        SavePlayerData();
    }

    private void Event_OnFormationChanged(String lFormationId)
    {
        SavePlayerData();
    }

    private void Events_OnTeamChanged()
    {
        // While a new deck is pending the save is skipped, because Event_OnFinishCardOpening saves
        // the player data once the deck has been applied.
        if (m_BigDataNewDeck == null)
        {
            SavePlayerData();
        }
    }
}
