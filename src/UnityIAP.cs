/*
 * Holds the state shared between Unity Purchasing and its callers. The builder is filled during
 * Init, the controller arrives in OnInitialized, and two maps keyed by product ID hold the
 * callbacks for the purchase in flight. ProcessPurchase and OnPurchaseFailed look up the product
 * ID and remove both entries, so each callback pair is used at most once. Status reports only
 * whether initialisation failed; IsInitialized tells whether the controller has arrived.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The Unity IAP side of the GameSparks store, a component beside it. Init lets the store add its
/// products, then starts Unity Purchasing. A purchase answers through the callbacks given to
/// PurchaseProduct; a purchase the store hands over unasked (deferred or restored) goes to
/// OnDeferedPurchase. Paid purchases stay pending until ConfirmPendingPurchase.
/// </summary>
public class UnityIAP : MonoBehaviour, IStoreListener
{
    public enum IAPStatus
    {
        Available,
        NoStore
    }

    public static event Action OnIAPInitialized;
    public static event Action<PurchaseEventArgs> OnDeferedPurchase;

    private ConfigurationBuilder m_Builder;
    private IStoreController m_StoreController;
    private IExtensionProvider m_Extensions;
    private IAPStatus m_Status = IAPStatus.Available;

    private Dictionary<string, Action<PurchaseFailureReason>> m_FailCallbacks = new Dictionary<string, Action<PurchaseFailureReason>>();
    private Dictionary<string, Action<PurchaseEventArgs>> m_SuccessCallbacks = new Dictionary<string, Action<PurchaseEventArgs>>();

    public IAPStatus Status { get { return m_Status; } }

    public bool IsInitialized { get { return m_StoreController != null; } }

    public void Init(Action lAddProducts)
    {
        // The builder has to exist before lAddProducts runs, since AddProduct writes into it; an
        // AddProduct call made before Init finds it null.
        m_Builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        if (lAddProducts != null)
        {
            lAddProducts();
        }

        UnityPurchasing.Initialize(this, m_Builder);
    }

    public void AddProduct(string lProductID, string lStoreProductID, ProductType lType)
    {
        // The store product ID is registered only under the GooglePlay store name.
        m_Builder.AddProduct(lProductID, lType, new IDs { { lStoreProductID, "GooglePlay" } });
    }

    public Product GetProductInfo(string lProductID)
    {
        // Null before OnInitialized, and null from WithID when the ID is unknown.
        return IsInitialized ? m_StoreController.products.WithID(lProductID) : null;
    }

    public bool CheckProduct(string lProductID)
    {
        Product lProduct = GetProductInfo(lProductID);
        return lProduct != null && lProduct.availableToPurchase;
    }

    public void PurchaseProduct(string lProductID, Action<PurchaseFailureReason> lFailCallback, Action<PurchaseEventArgs> lSuccessCallback)
    {
        // A second purchase of the same ID made before the first one answers replaces the first
        // one's callbacks, so the first caller is never told.
        m_FailCallbacks[lProductID] = lFailCallback;
        m_SuccessCallbacks[lProductID] = lSuccessCallback;
        // Needs IsInitialized: m_StoreController is null until OnInitialized.
        m_StoreController.InitiatePurchase(lProductID);
    }

    public void ConfirmPendingPurchase(string lProductID)
    {
        Product lProduct = GetProductInfo(lProductID);
        if (lProduct != null)
        {
            m_StoreController.ConfirmPendingPurchase(lProduct);
        }
    }

    public void RestorePurchases(Action<bool> lCallback)
    {
        if (m_Extensions != null)
        {
            // Restoring goes through the Apple extension; with no extensions yet, the callback
            // gets false at once.
            m_Extensions.GetExtension<IAppleExtensions>().RestoreTransactions(lCallback);
        }
        else if (lCallback != null)
        {
            lCallback(false);
        }
    }

    public void OnInitialized(IStoreController lController, IExtensionProvider lExtensions)
    {
        m_StoreController = lController;
        m_Extensions = lExtensions;
        m_Status = IAPStatus.Available;

        if (OnIAPInitialized != null)
        {
            OnIAPInitialized();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason lError)
    {
        Debug.LogWarning("[UnityIAP] Initialize failed: " + lError);
        // IsInitialized stays false after this, so GetProductInfo returns null and CheckProduct
        // returns false.
        m_Status = IAPStatus.NoStore;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs lArgs)
    {
        string lProductID = lArgs.purchasedProduct.definition.id;
        Action<PurchaseEventArgs> lSuccessCallback;
        if (m_SuccessCallbacks.TryGetValue(lProductID, out lSuccessCallback))
        {
            // Both maps are cleared before the callback runs, so a callback that starts a new
            // purchase of this ID keeps its new entries.
            m_SuccessCallbacks.Remove(lProductID);
            m_FailCallbacks.Remove(lProductID);
            lSuccessCallback(lArgs);
        }
        else if (OnDeferedPurchase != null)
        {
            OnDeferedPurchase(lArgs);
        }

        // Always Pending, whichever branch ran, and also when neither did, so the purchase stays
        // open until ConfirmPendingPurchase.
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product lProduct, PurchaseFailureReason lReason)
    {
        string lProductID = lProduct.definition.id;
        Action<PurchaseFailureReason> lFailCallback;
        if (m_FailCallbacks.TryGetValue(lProductID, out lFailCallback))
        {
            // After a failure both entries are gone, so a later purchase of this ID that comes
            // without a new PurchaseProduct call goes to OnDeferedPurchase.
            m_FailCallbacks.Remove(lProductID);
            m_SuccessCallbacks.Remove(lProductID);
            lFailCallback(lReason);
        }
    }
}
