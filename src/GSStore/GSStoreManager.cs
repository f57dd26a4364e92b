using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using GameSparks.Core;

public class GSStoreManager<T> : SingletonMonoBehaviour<T> where T : GSStoreManager<T>
{
    public delegate void TransactionStartedCallback(GSStore.StoreItem lItem, int lAmount, string lSource);
    public delegate void TransactionCompleteCallback(string lItemID, GSStore.eStoreStatus lStoreStatus, GSData lAdditionalData = null);
    public delegate void TransactionCompleteDataCallback(string lItemID, int lAmount, string lSource, GSStore.eStoreStatus lStoreStatus, string lData);

    private static event System.Action<T> m_OnStoreDataUpdated;
    public static event System.Action<T> OnStoreDataUpdated
    {
        add { m_OnStoreDataUpdated -= value; m_OnStoreDataUpdated += value; }
        remove { m_OnStoreDataUpdated -= value; }
    }
    
    private static event TransactionStartedCallback m_OnPurchaseStartedEvent;
    public static event TransactionStartedCallback OnPurchaseStartedEvent
    {
        add { m_OnPurchaseStartedEvent -= value; m_OnPurchaseStartedEvent += value; }
        remove { m_OnPurchaseStartedEvent -= value; }
    }
    private static event TransactionCompleteDataCallback m_OnPurchaseCompleteEvent;
    public static event TransactionCompleteDataCallback OnPurchaseCompleteEvent
    {
        add { m_OnPurchaseCompleteEvent -= value; m_OnPurchaseCompleteEvent += value; }
        remove { m_OnPurchaseCompleteEvent -= value; }
    }

    private static event TransactionStartedCallback m_OnConsumeStartedEvent;
    public static event TransactionStartedCallback OnConsumeStartedEvent
    {
        add { m_OnConsumeStartedEvent -= value; m_OnConsumeStartedEvent += value; }
        remove { m_OnConsumeStartedEvent -= value; }
    }
    private static event TransactionCompleteDataCallback m_OnConsumeCompleteEvent;
    public static event TransactionCompleteDataCallback OnConsumeCompleteEvent
    {
        add { m_OnConsumeCompleteEvent -= value; m_OnConsumeCompleteEvent += value; }
        remove { m_OnConsumeCompleteEvent -= value; }
    }

    [SerializeField]
    private int m_TimeoutSeconds = 10;
    [SerializeField]
    private List<string> m_Tags;

    private Dictionary<string, GSStore.StoreItem> m_VirtualGoods;
    private List<string> m_CurrencyShortCodeList;

    UnityIAP m_UnityIAP;

    Product m_LastProduct;

    public bool StoreReady
    {
        get
        {
            return m_VirtualGoods != null;
        }
    }

    public string LastTransactionID
    {
        get
        {
            if (m_LastProduct != null)
            {
                GooglePurchaseData lPurchaseData = new GooglePurchaseData(m_LastProduct.receipt);
                return lPurchaseData.inAppTransactionID;
            }

            return "?";
        }
    }

    public void Init()
    {
        if (m_UnityIAP == null)
        {
            m_UnityIAP = GetComponent<UnityIAP>();
        }

        UnityIAP.OnDeferedPurchase -= ReceiptValidation;
        UnityIAP.OnDeferedPurchase += ReceiptValidation;

        CollectVirtualGoods();
    }

    void CollectVirtualGoods()
    {
        //Can collect all or just those with tags
        if (m_Tags == null || m_Tags.Count == 0)
            new ListVirtualGoodsRequest().Send(VirtualGoodsRequestCallback);
        else
            new ListVirtualGoodsRequest().SetTags(m_Tags).Send(VirtualGoodsRequestCallback);
    }

    void VirtualGoodsRequestCallback(ListVirtualGoodsResponse lResponse)
    {
        if (!lResponse.HasErrors)
        {
            m_VirtualGoods = new Dictionary<string, GSStore.StoreItem>();

            foreach (var entry in lResponse.VirtualGoods)
            {
                m_VirtualGoods.Add(entry.ShortCode, new GSStore.StoreItem(entry, m_UnityIAP));
            }

            Log(string.Format("Downloaded {0} virtual goods", m_VirtualGoods.Count));

            m_UnityIAP.Init(() => PopulateIAP(lResponse));

            if (m_OnStoreDataUpdated != null)
            {
                m_OnStoreDataUpdated(SingletonMonoBehaviour<T>.Instance);
            }
        }
        else
        {
            Invoke("CollectVirtualGoods", 5f);
        }
    }

    void PopulateIAP(ListVirtualGoodsResponse lResponse)
    {
        if (m_UnityIAP != null)
        {
            UnityIAP.OnIAPInitialized += OnIAPInitialized;

            foreach (var entry in lResponse.VirtualGoods)
            {
                if (!string.IsNullOrEmpty(entry.GooglePlayProductId) || !string.IsNullOrEmpty(entry.IosAppStoreProductId))
                {
#if UNITY_IOS
                    m_UnityIAP.AddProduct(entry.ShortCode, entry.IosAppStoreProductId, ProductType.Consumable);
#else
                    m_UnityIAP.AddProduct(entry.ShortCode, entry.GooglePlayProductId, ProductType.Consumable);
#endif
                }
            }
        }
    }

    private void OnIAPInitialized()
    {
        Log("OnIAPInitialized");

        if (m_VirtualGoods != null)
        {
            foreach (var entry in m_VirtualGoods)
            {
                if (entry.Value != null)
                {
                    entry.Value.DoCallback();
                }
            }
        }
    }

    public GSStore.StoreFront GetStoreFront(string lStoreFrontName)
    {
        if (!string.IsNullOrEmpty(lStoreFrontName))
        {
            if (m_VirtualGoods != null)
            {
                var list = new List<GSStore.StoreItem>();
                foreach (var entry in m_VirtualGoods)
                {
                    if (entry.Value.Tags.Contains(lStoreFrontName))
                    {
                        entry.Value.CurrentStoreFront = lStoreFrontName;
                        list.Add(entry.Value);
                    }
                }

                list.Sort((GSStore.StoreItem a, GSStore.StoreItem b) =>
                {
                    return a.ShortCode.CompareTo(b.ShortCode);
                });

                return new GSStore.StoreFront(lStoreFrontName, list.ToArray());
            }
            else
            {
                LogWarning("GetStoreFront: No Virtual goods");
            }
        }
        else
        {
            LogError("GetStoreFront: Empty lStoreFrontName");
        }

        return null;
    }

    public GSStore.StoreItem FindItem(string lShortName)
    {
        if (!string.IsNullOrEmpty(lShortName))
        {
            if (m_VirtualGoods != null)
            {
                if (m_VirtualGoods.ContainsKey(lShortName))
                {
                    return m_VirtualGoods[lShortName];
                }
                else
                {
                    LogWarning("FindItem: Could not find ShortName -" + lShortName);
                }
            }
            else
            {
                LogWarning("FindItem: No Virtual goods -" + lShortName);
            }
        }
        else
        {
            LogWarning("FindItem: ShortName Empty");
        }

        return null;
    }

    public GSStore.StoreItem Purchase(string lItemShortCode, int lAmount, TransactionCompleteCallback lPurchaseCallback, string lSource)
    {
        var lItem = FindItem(lItemShortCode);

        Purchase(lItem, lAmount, lPurchaseCallback, lSource);

        return lItem;
    }

    public void Purchase(GSStore.StoreItem lItem, int lAmount, TransactionCompleteCallback lPurchaseCallback, string lSource)
    {
        if (lItem != null && lAmount > 0)
        {
            if (m_OnPurchaseStartedEvent != null)
            {
                m_OnPurchaseStartedEvent(lItem, lAmount, lSource);
            }

            if (!lItem.IsIAP)
            {
                string lCurrencyShortCode = lItem.CurrencyShortCode;
                if (!string.IsNullOrEmpty(lCurrencyShortCode))
                {
                    new global::GameSparks.Api.Requests.BuyVirtualGoodsRequest()
						.SetCurrencyShortCode(lCurrencyShortCode)
						.SetQuantity(lAmount)
						.SetShortCode(lItem.ShortCode)
						.Send((response) =>
    					{
                        if (!response.HasErrors)
                        {
                            Log("Purchase: SUCCESS");

                            UpdateAccountDetails(response.ScriptData);

                            HandlePurchaseComplete(lItem.ShortCode, lAmount, lSource, lPurchaseCallback, GSStore.eStoreStatus.Success, response.ScriptData);
                        }
                        else
                        {
                            Log("Purchase: Fail -" + response.Errors.JSON);

                            HandlePurchaseComplete(lItem.ShortCode, lAmount, lSource, lPurchaseCallback, DoError(response.Errors.JSON));
                        }
                    }, m_TimeoutSeconds * 1000);
                }
                else
                {
                    Log("Purchase: UNKNOWN CURRENCY");
                    HandlePurchaseComplete(lItem.ShortCode, lAmount, lSource, lPurchaseCallback, GSStore.eStoreStatus.Failed);
                }
            }
            else if (m_UnityIAP.CheckProduct(lItem.ShortCode))
            {
                Log("Unity IAP - " + lItem.ShortCode);

                m_UnityIAP.PurchaseProduct(lItem.ShortCode,
                lPurchaseFailureReason =>
                {
                    HandlePurchaseComplete(lItem.ShortCode, lAmount, lSource, lPurchaseCallback, DoError(lPurchaseFailureReason.ToString()));
                },
                lPurchaseEventArgs =>
                {
                    ReceiptValidation(lPurchaseEventArgs, lAmount, lSource, lPurchaseCallback);
                });
            }
            else
            {
                if (m_UnityIAP.Status == UnityIAP.IAPStatus.NoStore)
                {
                    HandlePurchaseComplete(lItem.ShortCode, lAmount, lSource, lPurchaseCallback, GSStore.eStoreStatus.NoStore);
                }
                else
                {
                    HandlePurchaseComplete(lItem.ShortCode, lAmount, lSource, lPurchaseCallback, GSStore.eStoreStatus.NotReady);
                }
            }
        }
    }

    private void HandlePurchaseComplete(string lItemID, int lAmount, string lSource, TransactionCompleteCallback lPurchaseCallback, GSStore.eStoreStatus lPurchaseStatus, GSData lAdditionalData = null, string lTransactionID = "Unknown")
    {
        if (lPurchaseCallback != null)
        {
            lPurchaseCallback(lItemID, lPurchaseStatus, lAdditionalData);
        }

        if (m_OnPurchaseCompleteEvent != null)
        {
            m_OnPurchaseCompleteEvent(lItemID, lAmount, lSource, lPurchaseStatus, lTransactionID);
        }

        if (lPurchaseStatus == GSStore.eStoreStatus.Success)
        {
            m_UnityIAP.ConfirmPendingPurchase(lItemID);
        }
    }

    private void ReceiptValidation(PurchaseEventArgs lPurchaseEventArgs)
    {
        ReceiptValidation(lPurchaseEventArgs, 1, "Defered Purchase", null);
    }

    private void ReceiptValidation(PurchaseEventArgs lPurchaseEventArgs, int lAmount, string lSource, TransactionCompleteCallback lPurchaseCallback)
    {
        var lProduct = lPurchaseEventArgs.purchasedProduct;

        Log("ReceiptValidation-" + LastTransactionID);

        if (lProduct != null && lProduct.hasReceipt)
        {
            GooglePurchaseData lPurchaseData = new GooglePurchaseData(lProduct.receipt);

            Log("ReceiptValidation- Send GooglePlayBuyGoodsRequest");

            if (string.IsNullOrEmpty(lPurchaseData.inAppDataSignature))
            {
                LogError("ReceiptValidation Callback: No App Data Signature: ");
                HandlePurchaseComplete(lProduct.definition.id, lAmount, lSource, lPurchaseCallback, GSStore.eStoreStatus.BadReceipt, null, LastTransactionID);
            }
            else
            {
                new global::GameSparks.Api.Requests.GooglePlayBuyGoodsRequest()
                    .SetSignature(lPurchaseData.inAppDataSignature)
                    .SetSignedData(lPurchaseData.inAppPurchaseData)
                    .Send((response) =>
						{
                        m_LastProduct = lProduct;
                        if (!response.HasErrors)
                        {
                            Log("ReceiptValidation Callback: Successful purchase");

                            UpdateAccountDetails(response.ScriptData);

                            HandlePurchaseComplete(lProduct.definition.id, lAmount, lSource, lPurchaseCallback, GSStore.eStoreStatus.Success, response.ScriptData, LastTransactionID);
                        }
                        else
                        {
                            LogError("ReceiptValidation Callback: Validation Failed: " + response.Errors.JSON);

                            HandlePurchaseComplete(lProduct.definition.id, lAmount, lSource, lPurchaseCallback, DoError(response.Errors.JSON, GSStore.eStoreStatus.ValidationFailed), null, LastTransactionID);
                        }
                        m_LastProduct = null;
                    }, m_TimeoutSeconds * 1000);
            }
        }
        else
        {
            LogError("IAP SuccessCallback: No Receipt ");
            HandlePurchaseComplete(lProduct.definition.id, lAmount, lSource, lPurchaseCallback, GSStore.eStoreStatus.Failed, null, LastTransactionID);
        }
    }

    public void Consume(GSStore.StoreItem lItem, int lAmount, string lSource, TransactionCompleteCallback lConsumeCallback)
    {
        if (lItem != null && lAmount > 0)
        {
            if (m_OnConsumeStartedEvent != null)
            {
                m_OnConsumeStartedEvent(lItem, lAmount, string.Empty);
            }

            new global::GameSparks.Api.Requests.ConsumeVirtualGoodRequest()
                .SetQuantity(lAmount)
                .SetShortCode(lItem.ShortCode)
                .Send((response) =>
                    {
                        if (!response.HasErrors)
                        {
                            Log("Consume: SUCCESS");

                            UpdateAccountDetails(response.ScriptData);

                            DoConsumeCallback(lItem.ShortCode, lAmount, lSource, lConsumeCallback, GSStore.eStoreStatus.Success, response.ScriptData);
                        }
                        else
                        {
                            Log("Consume: Fail -" + response.Errors.JSON);

                            DoConsumeCallback(lItem.ShortCode, lAmount, lSource, lConsumeCallback, DoError(response.Errors.JSON));
                        }
                    }, m_TimeoutSeconds*1000);
        }
    }

    private void DoConsumeCallback(string lItemID, int lAmount, string lSource, TransactionCompleteCallback lConsumeCallback, GSStore.eStoreStatus lConsumeStatus, GSData lAdditionalData = null, string lTransactionID = "")
    {
        if (lConsumeCallback != null)
        {
            lConsumeCallback(lItemID, lConsumeStatus, lAdditionalData);
        }

        if (m_OnConsumeCompleteEvent != null)
        {
            m_OnConsumeCompleteEvent(lItemID, lAmount, lSource, lConsumeStatus, lTransactionID);
        }
    }

    public virtual void RestorePurchases(System.Action<bool> lCallback)
    {
        if (m_UnityIAP != null)
        {
            m_UnityIAP.RestorePurchases(lCallback);
        }
        else
        {
            if (lCallback != null)
            {
                lCallback(false);
            }
        }
    }

    private GSStore.eStoreStatus DoError(string lError, GSStore.eStoreStatus lDefault = GSStore.eStoreStatus.Failed)
    {
        if (lError.Contains("INSUFFICIENT_FUNDS"))
        {
            return GSStore.eStoreStatus.InsufficentFunds;
        }
        else if (lError.Contains("EXCEEDS_MAX_QUANTITY"))
        {
            return GSStore.eStoreStatus.MaxQuantity;
        }
        else if (lError.Contains("UserCancelled"))
        {
            return GSStore.eStoreStatus.Canceled;
        }
        else if (lError.Contains("timeout"))
        {
            return GSStore.eStoreStatus.TimedOut;
        }

        return lDefault;
    }

    public virtual void FailedMessage(string lItemID, GSStore.eStoreStatus lPurchaseStatus)
    {

    }

    public virtual void UpdateAccountDetails(GSData lData)
    {

    }

    protected void Log(string lMessage)
    {
        Debug.Log("[GSStore] " + lMessage);
    }
    protected void LogWarning(string lMessage)
    {
        Debug.LogWarning("[GSStore] " + lMessage, this.gameObject);
    }
    protected void LogError(string lMessage)
    {
        Debug.LogError("[GSStore] " + lMessage, this.gameObject);
    }
}

namespace GSStore
{
    public class StoreFront
    {
        StoreItem[] m_Items;
        string m_Name;

        public StoreFront(string lName, StoreItem[] lItems)
        {
            m_Name = lName;
            m_Items = lItems;
        }

        public StoreItem[] Items { get { return m_Items; } }
        public string Name { get { return m_Name; } }
    }

    public class StoreItem
    {
        public delegate void CostCallback(string lCost);

        ListVirtualGoodsResponse._VirtualGood m_GSItem;

        UnityIAP m_UnityIAP;

        List<CostCallback> m_CallbackList;

        string m_CurrentStoreFront;

        public StoreItem(ListVirtualGoodsResponse._VirtualGood lItem, UnityIAP lUnityIAP)
        {
            m_GSItem = lItem;
            m_UnityIAP = lUnityIAP;
        }

        public string CurrentStoreFront
        {
            get { return m_CurrentStoreFront; }
            set { m_CurrentStoreFront = value; }
        }

        public string Tags { get { return m_GSItem.Tags; } }

        public string ShortCode { get { return m_GSItem.ShortCode; } }

        public string ProductID
        {
            get
            {
                string productID = string.Empty;

#if UNITY_IOS
                productID = m_GSItem.IosAppStoreProductId;
#elif UNITY_ANDROID
                productID = m_GSItem.GooglePlayProductId;
#endif

                return productID;
            }
        }

        public bool IsIAP
        {
            get
            {
                if (!string.IsNullOrEmpty(m_GSItem.GooglePlayProductId) || !string.IsNullOrEmpty(m_GSItem.IosAppStoreProductId))
                {
                    return true;
                }

                return false;
            }
        }

        public GSData CurrencyCosts
        {
            get { return m_GSItem.CurrencyCosts; }
        }

        public GSEnumerable<ListVirtualGoodsResponse._VirtualGood._BundledGood> BundledGoods
        {
            get { return m_GSItem.BundledGoods; }
        }

        public string CurrencyShortCode
        {
            get
            {
                if (IsIAP)
                {
                    return "IAP";
                }

                if (m_GSItem.CurrencyCosts != null)
                {
                    foreach (var currency in m_GSItem.CurrencyCosts.BaseData)
                    {
                        return currency.Key;
                    }
                }

                return string.Empty;
            }
        }

        public int Cost
        {
            get
            {
                if (!IsIAP)
                {
                    if (m_GSItem != null && m_GSItem.CurrencyCosts != null)
                    {
                        return (int)m_GSItem.CurrencyCosts.GetInt(CurrencyShortCode);
                    }
                }

                return -1;
            }
        }

        public string Name { get { return m_GSItem.Name; } }

        public string Description { get { return m_GSItem.Description; } }

        public bool IsReady
        {
            get
            {
                if (IsIAP)
                {
                    if (m_UnityIAP != null)
                    {
                        switch (m_UnityIAP.Status)
                        {
                            case UnityIAP.IAPStatus.Available:
                                return m_UnityIAP.CheckProduct(ShortCode);
                            case UnityIAP.IAPStatus.NoStore:
                                return true;
                        }
                    }

                    return false;
                }

                return true;
            }
        }

        public UnityEngine.Purchasing.Product UnityProduct
        {
            get
            {
                if (m_UnityIAP != null)
                {
                    var product = m_UnityIAP.GetProductInfo(ShortCode);
                    if (product != null && product.metadata != null)
                    {
                        return product;
                    }
                }

                return null;
            }
        }

        public void DisplayCost(CostCallback lCostCallback)
        {
            if (lCostCallback != null)
            {
                if (IsIAP)
                {
                    if (m_UnityIAP != null && m_UnityIAP.IsInitialized && UnityProduct != null)
                    {
                        lCostCallback(UnityProduct.metadata.localizedPriceString);
                    }

                    AddCallback(lCostCallback);
                }
                else
                {
                    lCostCallback(this.Cost.ToString());
                }
            }
        }

        private void AddCallback(CostCallback lCostCallback)
        {
            if (m_CallbackList == null)
            {
                m_CallbackList = new List<CostCallback>();
            }

            m_CallbackList.Add(lCostCallback);
        }

        public void DoCallback()
        {
            string costString = string.Empty;
            if (IsIAP)
            {
                if (m_UnityIAP != null)
                {
                    if (UnityProduct != null)
                    {
                        if (UnityProduct.metadata != null)
                        {
                            costString = UnityProduct.metadata.localizedPriceString;
                        }
                    }
                }
            }
            else
            {
                costString = Cost.ToString();
            }

            if (m_CallbackList != null)
            {
                for (int i = 0; i < m_CallbackList.Count; ++i)
                {
                    if (m_CallbackList[i] != null)
                    {
                        Debug.Log("[GSStore] DoCallback - " + costString);
                        m_CallbackList[i](costString);
                    }
                }

                m_CallbackList = null;
            }
        }
    }
}
