/*
 * Upsell banner for a full country package, optionally at a discount. Each ShowMenu looks up the
 * full and discount store items by their configured short codes, checks ownership in the
 * inventory, and switches between the purchase and purchased views. Pressing the banner opens
 * CountryPurchasePopup in banner mode with the item to buy. That popup calls Purchased after
 * success, which rebuilds the banner and refreshes the content controller's buttons.
 */
using UnityEngine;
using GameSparks.Core;

public class CountryUpsell : UIPopup
{
    [SerializeField]
    private UILabel m_BannerPrice = null;
    [SerializeField]
    private UILabel m_BannerOldPrice = null;
    [SerializeField]
    private GameObject m_BannerOffer = null;
    [SerializeField]
    private GameObject m_BannerNoOffer = null;
    [SerializeField]
    private GameObject m_BannerPurchase = null;
    [SerializeField]
    private GameObject m_BannerPurchased = null;

    [SerializeField]
    private string m_StoreItem_Full;
    [SerializeField]
    private string m_StoreItem_Discount;
 
    [SerializeField]
    private CountryPurchaseContentController m_CountryPurchaseContentController = null;

    [SerializeField]
    private bool m_Discount = false;
 
    GSStore.StoreItem       m_BannerStoreItem;
    GSStore.StoreItem       m_BannerDiscountStoreItem;

    /// <summary>
    /// The item actually sold: the discount item in discount mode, otherwise the full item. It
    /// stays null if no lookup succeeds, and the banner button then does nothing.
    /// </summary>
    GSStore.StoreItem       m_PurchaseStoreItem;

    //-------------------------------------------------------
    protected override string m_ScreenName { get { return "CountryUpsell"; } }

    public override void ShowMenu()
    {
        SetupBanner();
        base.ShowMenu();
    }

    public override void HideMenu()
    {
        base.HideMenu();
    }

    public void CloseWindow()
    {
        base.HideMenu();
    }


    public override void Start()
    {
        base.Start();

        // Lets the content controller react each time the game config is loaded.
        if (m_CountryPurchaseContentController != null)
            LoadingTask_Connection.OnGameConfig += m_CountryPurchaseContentController.OnGameConfig;
    }

    void SetupBanner()
    {
      
		m_BannerStoreItem = FenmevoGSStoreManager.Instance.FindItem(m_StoreItem_Full);
        // Ownership is always checked against the full item. A count of 0 means not owned; any
        // other count shows the purchased view.
        int itemOwned   = GSInventoryManager.Instance.CheckItem( m_BannerStoreItem );

        if ( itemOwned == 0 )
        {
            // In discount mode, the price label shows the discount cost and the old-price label
            // shows the full cost. If the discount item or price label is missing,
            // m_PurchaseStoreItem keeps its previous value.
            if (m_Discount)
            {
				m_BannerDiscountStoreItem = FenmevoGSStoreManager.Instance.FindItem(m_StoreItem_Discount);
                if (m_BannerDiscountStoreItem != null && m_BannerPrice != null)
                {
                    m_PurchaseStoreItem = m_BannerDiscountStoreItem;
                    m_BannerPrice.text = m_BannerDiscountStoreItem.Cost.ToString();
                }

                if (m_BannerStoreItem != null && m_BannerOldPrice != null)
                {
                    m_BannerOldPrice.text = m_BannerStoreItem.Cost.ToString();
                }
            }
            else if (m_BannerStoreItem != null && m_BannerPrice != null)
            {
                m_PurchaseStoreItem = m_BannerStoreItem;
                m_BannerPrice.text = m_BannerStoreItem.Cost.ToString();
            }

            m_BannerOffer.SetActive(m_Discount);
            m_BannerNoOffer.SetActive(!m_Discount);

            m_BannerPurchased.SetActive(false);
            m_BannerPurchase.SetActive(true);
        }
        else
        {
            // The owned state hides the offer and purchase views and shows the no-offer and
            // purchased views.
            m_BannerPurchased.SetActive(true);
            m_BannerPurchase.SetActive(false);
            m_BannerOffer.SetActive(false);
            m_BannerNoOffer.SetActive(true);
        }
    }

    public void ButtonEvent_Banner()
    {
        if (m_PurchaseStoreItem != null)
        {
            // Ownership is checked again at press time, so an item bought since the last setup
            // does not open the purchase popup again.
            int itemOwned = GSInventoryManager.Instance.CheckItem(m_BannerStoreItem);
            if (itemOwned == 0)
            {
                UI.Instance.GetScreen<CountryPurchasePopup>().ShowMenuBanner(m_PurchaseStoreItem, this);
            }
        }
    }

    public void Purchased()
    {
        SetupBanner();
        if (m_CountryPurchaseContentController != null)
            m_CountryPurchaseContentController.UpdateButtons();
    }
}
