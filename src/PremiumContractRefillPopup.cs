/*
 * Shows a popup that offers to refill a premium card's contract. ShowRefillMenu spawns a card
 * display under the anchor, shows the menu and stores a callback. The buy button hands the
 * purchase to the card display's PurchaseRefill, and the result comes back through the callback
 * with the card and a success flag. Cancelling and a failed purchase both go through CancelMenu
 * and report false.
 */
using UnityEngine;
using System;

public class PremiumContractRefillPopup : UIPopup
{
    [Header("- Title Labels -")]
    [SerializeField] private UILabel m_IncreasedAbilityLabel;
    [SerializeField] private UILabel m_AbilityLabel;
    [SerializeField] private UILabel m_WaitingLabel;

    [Header("- Buttons -")]
    [SerializeField] private GameObject m_BuyButton;
    [SerializeField] private GameObject m_CancelButton;
    [SerializeField] private UILabel m_BuyLabel;

    [Header("Premium Prefab")]
    [SerializeField] private GameObject m_CardAnchor;
    [SerializeField] private UIPlayerCardClean m_PremiumCardPrefab;

    [Header("- Contract Expire -")]
    [SerializeField] UILabel m_TimerLabel;
    [SerializeField] UILabel m_CostLabel;

    private GSStore.StoreItem m_Item;
    private System.Action<bool> m_OnClose;

    private Card m_Card;
    private UIPlayerCardClean m_PremiumCard;
    /// <summary>
    /// Receives the card with true after a successful refill, or with false on cancel or failure;
    /// it is invoked with ?. so it may be null.
    /// </summary>
    private Action<Card, bool> m_Callback;

    private const int m_REGULARFONTSIZE = 40;
    private const int m_INCREASEDFONTSIZE = 55;

    //--------------------------------------------------------------------
    protected override string m_ScreenName => "PremiumContractRefillInner";

    //--------------------------------------------------------------------
    public void ShowRefillMenu(Card lPremiumCard, Action<Card, bool> lCallback)
    {
        // With a null card nothing happens: the menu is not shown and the callback is not stored.
        if(lPremiumCard!=null)
        {
            m_Callback = lCallback;

            // Kept in a field because ButtonEvent_BuyPlayer calls PurchaseRefill on this instance.
            m_PremiumCard = Instantiate(m_PremiumCardPrefab);
            Generic.ObjectAttach(m_PremiumCard.transform, m_CardAnchor.transform);
            m_Card = lPremiumCard;

            m_PremiumCard.Init(m_Card);
            m_PremiumCard.ShowPrice(false);
            ShowWaitingText(false);

            ShowMenu();
        }        
    }

    //--------------------------------------------------------------------
   public void ShowWaitingText(bool lIsWaiting)
    {
        m_BuyButton.SetActive(!lIsWaiting);
        m_CancelButton.SetActive(!lIsWaiting);
        m_WaitingLabel.gameObject.SetActive(lIsWaiting);

        // The cost label is set again on every call and shows half the cost of the premium
        // contract item, using integer division: a cost of 25 shows "12".
        var lStoreItem = FenmevoGSStoreManager.Instance.FindItem(string.Format("premium_contract_premium"));
         m_CostLabel.text = (lStoreItem.Cost / 2).ToString();
    }

    /// <summary>
    /// Hides first, then reports false with the card, then destroys the spawned display under the
    /// anchor.
    /// </summary>
    public void CancelMenu()
    {
        HideMenu();
        m_Callback?.Invoke(m_Card, false);
        Generic.DestroyChildren(m_CardAnchor.transform);
    }

    //--------------------------------------------------------------------
    public void ButtonEvent_BuyPlayer()
    {
        // Success hides the menu and destroys the spawned card; failure goes through
        // the full cancel path.
        m_PremiumCard.PurchaseRefill(true, lValue => 
        {
            if (lValue)
            {
                HideMenu();
                m_Callback?.Invoke(m_Card, true);
                Generic.DestroyChildren(m_CardAnchor.transform);
            }
            else
            {
                CancelMenu();
            }                
        });
    }
}
