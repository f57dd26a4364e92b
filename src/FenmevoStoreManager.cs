/*
 * Runs the game's store. It loads store fronts from a cached document at once and then again from
 * the server. It pays item costs from soft or premium currency and grants currency and card pack
 * rewards. Purchased item ids are kept as a JSON list in the user setting Store_PurchasedItems.
 * Listeners learn of data refreshes and of successful or restored purchases through static events
 * shared by every instance.
 */
using UnityEngine;
using BrivaRo.Store;
using System.Collections.Generic;
using EvneDor.Fenmevo.StaticData;
using EvneDor.Fenmevo.StoreItems;
using EvneDor.Store.Core;
using BrivaRo.MiniJSON;
using EvneDor.StaticDataAPI.StaticDataCache;

public class FenmevoStoreManager : StoreManagerBase
{
    public delegate void PurchaseSuccessDelegate(StoreItem lItem, bool lWasRestore);
    StoreDataCache m_DataCache;
    List<int> m_PurchasedItems;

    //Events
    private static event System.Action<FenmevoStoreManager> m_OnStoreDataUpdated;
    private static event PurchaseSuccessDelegate m_OnPurchaseSuccessEvent;

    /// <summary>
    /// Removing before adding keeps each handler registered at most once, however often a listener
    /// subscribes.
    /// </summary>
    public static event System.Action<FenmevoStoreManager> OnStoreDataUpdated
    {
        add { m_OnStoreDataUpdated -= value; m_OnStoreDataUpdated += value; }
        remove { m_OnStoreDataUpdated -= value; }
    }
    public static event PurchaseSuccessDelegate OnPurchaseSuccessEvent
    {
        add { m_OnPurchaseSuccessEvent -= value; m_OnPurchaseSuccessEvent += value; }
        remove { m_OnPurchaseSuccessEvent -= value; }
    }

    public void Start()
    {
        // The cache must exist before GetCurrentStoreData reads it.
        m_DataCache = new StoreDataCache();
        GetCurrentStoreData();
        m_PurchasedItems = new List<int>();
        string lPurchasedItemsStr = string.Empty;
        if (SingletonMonoBehaviour<User>.Instance.GetSetting("Store_PurchasedItems", out lPurchasedItemsStr))
        {
            // MiniJSON returns numbers as objects, so each one is converted. For example, "[3,7]"
            // gives ids 3 and 7. Without the setting the list stays empty.
            List<object> lList = Json.Deserialize(lPurchasedItemsStr) as List<object>;
            for(int i = 0; i < lList.Count; i++)
            {
                m_PurchasedItems.Add(System.Convert.ToInt32(lList[i]));
            }
        }
    }
    protected override void ProcessCosts(StoreItem lItem, SuccessHandler lOnPurchaseSuccess, FailureHandler lOnPurchaseFailure)
    {
        // Only the first cost counts, and an item with no costs succeeds at once.
        if(lItem.Costs.Length == 0)
        {
            lOnPurchaseSuccess(lItem);
            return;
        }
        if (lItem.Costs[0] is SoftCurrencyPackage)
        {
            SoftCurrencyPackage lCost = (lItem.Costs[0] as SoftCurrencyPackage);
            Currency lCurrency = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.SOFT);
            // Example: with a cost of 100 and 60 held, the offer screen opens for the 40 short and
            // the purchase then fails. With 100 or more held, the cost is spent and the purchase
            // succeeds.
            if (lCurrency.CurrentAmount >= lCost.decryptedAmount)
            {
                lCurrency.Spend(lCost.decryptedAmount);
                lOnPurchaseSuccess(lItem);
                return;
            }
            var lCurrencyOfferScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<CurrencyOffer>();
            lCurrencyOfferScreen.ShowForCurrencyNeed(CurrencyData.eType.SOFT, lCost.decryptedAmount - lCurrency.CurrentAmount);
        }
        else if (lItem.Costs[0] is HardCurrencyPackage)
        {
            HardCurrencyPackage lCost = (lItem.Costs[0] as HardCurrencyPackage);
            Currency lCurrency = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.PREMIUM);
            if (lCurrency.CurrentAmount >= lCost.decryptedAmount)
            {
                lCurrency.Spend(lCost.decryptedAmount);
                lOnPurchaseSuccess(lItem);
                return;
            }
            var lCurrencyOfferScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<CurrencyOffer>();
            lCurrencyOfferScreen.ShowForCurrencyNeed(CurrencyData.eType.PREMIUM, lCost.decryptedAmount - lCurrency.CurrentAmount);
        }
        else
        {
            // Unknown cost types also fall through to the failure call below.
            Debug.LogError("[FenmevoStoreManager] Unhandled cost type: " + lItem.Costs[0].GetType().Name);
        }
        lOnPurchaseFailure(lItem);
    }
    public bool IsItemPurchased(StoreItem lItem)
    {
        return IsItemPurchased(lItem.ItemId);
    }
    public override bool IsItemPurchased(int lStoreItemId)
    {
        return m_PurchasedItems.Contains(lStoreItemId);
    }
    protected override void SetItemPurchased(int lStoreItemId, bool lWasRestoredPurchase)
    {
        if (!m_PurchasedItems.Contains(lStoreItemId))
        {
            m_PurchasedItems.Add(lStoreItemId);
        }
        // The full list is written back on every call, even when the id was already present.
        SingletonMonoBehaviour<User>.Instance.SetSetting("Store_PurchasedItems", Json.Serialize(m_PurchasedItems));
    }
    public override void ProcessReward(StoreItem lParentStoreItem, StoreRewardPackage lReward, bool lWasRestoredPurchase)
    {
        if (lReward is SoftCurrencyRewardPackage)
        {
            Currency lCurrency = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.SOFT);
            lCurrency.Award((lReward as SoftCurrencyRewardPackage).decryptedAmount);
        }
        else if (lReward is HardCurrencyRewardPackage)
        {
            Currency lCurrency = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.PREMIUM);
            lCurrency.Award((lReward as HardCurrencyRewardPackage).decryptedAmount);
        }
        else if (lReward is CardPackRewardPackage)
        {
            CardPackRewardPackage lPackReward = lReward as CardPackRewardPackage;
            // The pack comes from the parent store item, and the reward's pack id appears only in
            // the error log.
            BoosterPack lPack = RewardPackUtility.GetPackForStoreItem(lParentStoreItem);
            if (lPack == null)
            {
                Debug.LogError("failed to generate booster pack for id: " + lPackReward.decryptedPackID);
            }
            else
            {
                PackOpeningScreen lPackSCreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<PackOpeningScreen>();
                lPackSCreen.ShowWithPack(lPack);
            }
        }
        else
        {
            Debug.LogError("Unhandled reward type: " + lReward.GetType().Name);
        }
    }
    public void GetCurrentStoreData()
    {
        // Cached data is processed synchronously first, so stores are usable before the server
        // answers. The server fetch then replaces it.
        ProcessStoreData(m_DataCache.GetDocumentSync());
        GetServerStoreData();
    }

    public void GetServerStoreData()
    {
        m_DataCache.GetDocument(GetDocumentCallback);
    }
    void GetDocumentCallback(EvneDor.FuzzNetError lError, Dictionary<string, object> lData, bool lChangesOccurred)
    {
        // On error, the cached store data that was already applied stays in place.
        if (lError != null)
        {
            Debug.LogError("[StoreDataCache] failed to obtain new data from server: " + lError.message);
            return;
        }
        ProcessStoreData(lData);
    }

    void ProcessStoreData(Dictionary<string, object> lData)
    {
        List<StoreFront> lStoreFronts = new List<StoreFront>();
        var lEnumerator = lData.GetEnumerator();
        while (lEnumerator.MoveNext())
        {
            // Values that are not StoreFront are logged and skipped, so one bad entry does not
            // drop the others.
            var lStoreFrontData = lEnumerator.Current.Value as StoreFront;
            if (lStoreFrontData != null)
            {
                lStoreFronts.Add(lStoreFrontData);
            }
            else
            {
                Debug.LogError("[FenmevoStoreManager] Failed to cast data to StoreFront : " + lEnumerator.Current.Key);
            }
        }
        SetStoreFrontCollection(new StoreFrontCollection(lStoreFronts.ToArray(), true), true);
        // Listeners are told after the collection is replaced, for both the cached data and the
        // server data.
        if (m_OnStoreDataUpdated != null)
        {
            m_OnStoreDataUpdated(this);
        }
    }

    public override void OnPurchaseComplete(StoreItem lItem, bool lWasSuccess, bool lWasRestoredPurchase)
    {
        // A restored purchase raises the success event even when lWasSuccess is false.
        if (lWasSuccess || lWasRestoredPurchase)
        {
            if (m_OnPurchaseSuccessEvent != null)
            {
                m_OnPurchaseSuccessEvent(lItem, lWasRestoredPurchase);
            }
        }
        if (!lWasSuccess && !lWasRestoredPurchase)
        {
            // Only failed in-app purchases get this popup. Currency shortfalls are handled by the
            // offer screen in ProcessCosts.
            if(lItem.Costs.Length > 0 && lItem.Costs[0] is InAppPurchaseCost)
            {
                var lPopup = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
                lPopup.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_PurchaseFailed));
            }
        }
    }
}
public static class StoreItemExtension
{
    public class MetaConfig
    {
        public float SpriteScale = 1.0f;
    }
    /// <summary>
    /// Parses MetaTag as JSON, and fields missing from it keep their defaults, so {} gives
    /// SpriteScale 1.0. An empty or null tag returns null.
    /// </summary>
    public static MetaConfig GetMetaConfig(this StoreItem lItem)
    {
        if (string.IsNullOrEmpty(lItem.MetaTag))
        {
            return null;
        }
        return JsonUtility.FromJson<MetaConfig>(lItem.MetaTag);
    }
}
