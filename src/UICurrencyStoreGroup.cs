/*
 * Builds a UIStoreShield for each storefront item and routes a press through the coin confirmation
 * popup into the store manager's purchase call. On success the result closes the popup and raises
 * the static OnCurrencyItemPurchased event. It also refreshes the store panel for one item, shows
 * the purchase popup and spawns currency particles for bundled goods. On failure it closes the
 * popup and reports the failure. Init must run before any press, since it fetches the confirmation
 * popup.
 */
using System;
using System.Collections.Generic;


using UnityEngine;


public class UICurrencyStoreGroup : UIStoreCardGroup
{
	[SerializeField] private float m_DelayBetweenTweens = 0.0f;
	[SerializeField] private Color m_ItemTint;

    /// <summary>
    /// Static, so handlers stay attached across all instances until they are removed.
    /// </summary>
    public static event Action<GSStore.StoreItem> OnCurrencyItemPurchased;

    private CoinConfirmationPopup m_ConfirmPopup = null;
    private List<UIStoreShield> m_StoreShields = new List<UIStoreShield>();

    public override void Init(FenmevoGSStoreManager lStoreManager)
    {
        base.Init(lStoreManager);

        if (m_StoreFront != null)
        {
            foreach (GSStore.StoreItem lItem in m_StoreFront.Items)
            {
                GameObject lObject = AddNewItem();

                UIStoreShield lCell = lObject.GetComponent<UIStoreShield>();
                lCell.Init(lItem, PurchasePack, m_ItemTint);
                m_StoreShields.Add(lCell);
            }
        }

        // Fetched after the shields are built; PurchasePack and PurchaseCallback both use it.
        m_ConfirmPopup = SingletonMonoBehaviour<UI>.Instance.GetScreen<CoinConfirmationPopup>();
    }

    public void PurchasePack(UIStoreShield lItem)
    {
        if (lItem != null && lItem.Item != null)
        {
            // Both branches confirm and buy the same way. Only the IAP path also sets BlockRestart
            // before calling Purchase.
            if (lItem.Item.IsIAP == false)
            {
                m_ConfirmPopup.ShowMenu(lItem.Item, (bool lPurchase) =>
                {
                    if (lPurchase)
                    {
                        m_ConfirmPopup.ShowWaitingText();
                        SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.Purchase(lItem.Item, 1, PurchaseCallback, "store");
                    }
                    else
                    {
                        // Do Nothing.
                    }
                });
            }
            else
            {
                m_ConfirmPopup.ShowMenu(lItem.Item, (bool lPurchase) =>
                {
                    if (lPurchase)
                    {
                        // BlockRestart stays set until PurchaseCallback clears it.
                        SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = true;
                        m_ConfirmPopup.ShowWaitingText();
                        SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.Purchase(lItem.Item, 1, PurchaseCallback, "store");
                    }
                    else
                    {
                        // Do Nothing
                    }
                });
            }
        }
    }

    private void PurchaseCallback(string lItemID, GSStore.eStoreStatus lPurchaseStatus, GameSparks.Core.GSData lAdditionalData)
    {
        // Cleared on every result, success or failure, whichever branch started the purchase.
        SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = false;
        var lItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(lItemID);

        if (lPurchaseStatus == GSStore.eStoreStatus.Success)
        {
            // Let the popup handle what's next
            m_ConfirmPopup.HideMenuWithoutCallback();

            if (OnCurrencyItemPurchased != null)
            {
                OnCurrencyItemPurchased(lItem);
            }

            // Buying the item named "hard_currency_0" also triggers a full refresh of the store
            // swipe panel.
            if (lItem.Name.Equals("hard_currency_0"))
            {
                MainMenu lMainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();

                UISwipeMenuPanel lMainMenuPanel = lMainMenu.SwipeMenu.GetPanelFromType<SwipePanelStore>();
                SwipePanelStore lStoreMenu = lMainMenuPanel.GetComponent<SwipePanelStore>();
                lStoreMenu.RefreshStore();
            }
            
            PurchasePopup lPopup = SingletonMonoBehaviour<UI>.Instance.GetScreen<PurchasePopup>();

            if (lPopup != null)
            {
				lPopup.ShowMenu(lItem);
            }

            UIProfileDisplay lProfileDisplay = FindObjectOfType<UIProfileDisplay>();

            if(lProfileDisplay != null)
            {
				// Only bundled goods with short code "Coin" or "Cash" spawn particles, as soft or
				// premium currency, 12 particles each, carrying the bundle quantity. Any other
				// short code is skipped.
				foreach (GameSparks.Api.Responses.ListVirtualGoodsResponse._VirtualGood._BundledGood lBundle in lItem.BundledGoods)
                {
                    switch (lBundle.ShortCode)
                    {
                        case "Coin":
                            {
								lProfileDisplay.SpawnParticles(CurrencyData.eType.SOFT, 12, Vector3.zero, lBundle.Qty.Value);
                                break;
                            }
                        case "Cash":
                            {
								lProfileDisplay.SpawnParticles(CurrencyData.eType.PREMIUM, 12, Vector3.zero, lBundle.Qty.Value);
                                break;
                            }
                    }
                }
            }
        }
        else
        {
            // On failure the popup closes without its callback, and the store manager reports the
            // status for the item id.
            m_ConfirmPopup.HideMenuWithoutCallback();
            SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FailedMessage(lItemID, lPurchaseStatus);
        }
    }

    public override void TriggerTweens()
    {
        if (m_StoreShields != null)
        {
            for (int i = m_StoreShields.Count - 1; i >= 0; --i)
            {
                // Uses the same staggering as the card-pack group: the delay equals (2 - i) *
                // m_DelayBetweenTweens.
                float lRawDelay = 2 - i;
                m_StoreShields[i].TriggerTween(lRawDelay - (lRawDelay * (1.0f - m_DelayBetweenTweens)));
            }
        }
    }
}
