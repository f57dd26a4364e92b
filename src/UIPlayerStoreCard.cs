/*
 * Binds a store card to one offer. It chooses the card's price table by offer level and shows a
 * lock once the purchase limit for that tier is reached. Tapping the card opens the purchase popup
 * for it, and the store group triggers its pop-in tween.
 */
using UnityEngine;

/// <summary>
/// Card widget for displaying a card in the store, handles store specific payment logic.
/// We could possibly expend this class if we adopt different types of cards/items into the store.
/// </summary>
public class UIPlayerStoreCard : UIPlayerCardBasic
{
    [SerializeField]
    UICostDisplay m_CostDisplay;
    [SerializeField]
    private TweenScale m_ShopPopInTween;
    private CardOffer m_Offer;

    public CardOffer CardOffer
    {
        get
        {
            return m_Offer;
        }
    }

    public GenericConfig.VariableCostData Cost { get; private set; }

    public void Init(CardOffer lOffer)
    {
        m_Offer = lOffer;
        // Offer levels above 10 use gold costs, levels 6 to 10 use silver, and levels of 5 or
        // below use bronze.
        if (lOffer.OfferLevel > 10)
        {
            Cost = SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.VariableCostGold;
        }
        else if (lOffer.OfferLevel > 5)
        {
            Cost = SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.VariableCostSilver;
        }
        else
        {
            Cost = SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.VariableCostBronze;
        }
        base.Init(lOffer.Card);
    }

    public override void RefreshDisplay()
    {
        base.RefreshDisplay();
        if (Cost != null && m_Offer != null)
        {
            // Purchase limits follow the same tiers: gold locks at 10 purchases, silver at 50 and
            // bronze at 100. A card at max level locks in any tier; for example, a level 7 offer
            // bought 20 times still locks if its card is maxed.
            if (m_Offer.OfferLevel > 10 && m_Offer.PurchaseCount >= 10)
            {
                m_LockedObject.SetActive(true);
            }
            else if (m_Offer.OfferLevel > 5 && m_Offer.PurchaseCount >= 50)
            {
                m_LockedObject.SetActive(true);
            }
            else if (m_Offer.PurchaseCount >= 100 || Card.IsAtMaxLevel)
            {
                m_LockedObject.SetActive(true);
            }
            else
            {
                m_LockedObject.SetActive(false);
            }

            // The price shown depends on how many times the offer has already been bought.
            m_CostDisplay.SetSoftCurrency(Cost.GetCostForPurchase(m_Offer.PurchaseCount), true);
        }
    }

    public void ButtonEvent_OnPressed()
    {
        var screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<PlayerPurchasePopup>();
        screen.ShowMenu(this);
    }

    public void TriggerTween(float lDelay)
    {
        // Restarting the tween from its beginning lets the pop-in replay each time the group
        // triggers it.
        m_ShopPopInTween.delay = lDelay;
        m_ShopPopInTween.ResetToBeginning();
        m_ShopPopInTween.PlayForward();
    }
}
