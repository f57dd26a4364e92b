/*
 * Fills a store group with one card per current player-card offer and shows a countdown to the
 * offers' expiry. Init clears any earlier cards, fetches the current offers from CardOfferUtility
 * and builds a card for each one. Later RefreshOffers calls reinitialise the existing cards in
 * place by index, or remove them all when no offers come back.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPlayerCardStoreGroup : UIStoreCardGroup
{
    [Header("Store")]
    [SerializeField]
    private UILabel m_TimerLabel;
    [SerializeField]
    private float m_DelayBetweenTweens;

    private List<UIPlayerStoreCard> m_CardObjects;
    private CardOfferGroup m_Offers;
    private CardOfferUtility m_CardOfferUtility;

    public override void Init(FenmevoGSStoreManager lStoreManager)
    {
        base.Init(lStoreManager);
        SetName(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Players));

        if (m_CardOfferUtility == null)
        {
            m_CardOfferUtility = new CardOfferUtility();
        }
        // Cleanup runs before RefreshOffers, so the card list is empty at this point and
        // RefreshOffers only fetches the offers. PopulateActiveCards then builds the cards.
        Cleanup();
        RefreshOffers(false);
        PopulateActiveCards();
    }

    /// <summary>
    /// Removes every card item from the group and empties the list, or creates the list on first
    /// use, so later code can rely on it being non-null.
    /// </summary>
    private void Cleanup()
    {
        if (m_CardObjects != null)
        {
            for (int i = 0; i < m_CardObjects.Count; i++)
            {
                RemoveItem(m_CardObjects[i].gameObject);
            }
            m_CardObjects.Clear();
        }
        else
        {
            m_CardObjects = new List<UIPlayerStoreCard>();
        }
    }

    private void Update()
    {

        // With no offers, the timer label is hidden. Otherwise it is shown and counts down to
        // OfferExpiryTime.
        if (m_Offers == null && m_TimerLabel.gameObject.activeInHierarchy)
        {
            m_TimerLabel.gameObject.SetActive(false);
            return;
        } else if (m_Offers != null)
        {
            if (!m_TimerLabel.gameObject.activeInHierarchy)
            {
                m_TimerLabel.gameObject.SetActive(true);
            }

            System.TimeSpan remaining = GSTime.Convert(m_Offers.OfferExpiryTime) - SingletonMonoBehaviour<GameController>.Instance.UtcNow;
            m_TimerLabel.text = UI.GetPrettyTimeString(remaining);
        }
    }

    public void RefreshOffers(bool lForceNew = false)
    {
        if (m_CardOfferUtility != null)
        {
            m_Offers = m_CardOfferUtility.GetOrGenerateCurrentOffers(lForceNew);
            if (m_Offers != null)
            {
                // Existing cards are pointed at the new offers by index, so the offer list must
                // hold at least as many cards as are shown.
                if (m_CardObjects != null && m_CardObjects.Count > 0)
                {
                    for (int i = 0; i < m_CardObjects.Count; i++)
                    {

                        m_CardObjects[i].Init(m_Offers.Cards[i]);
                    }
                }
            }
            else if (m_CardObjects != null)
            {
                Cleanup();
            }
        }
    }

    private void PopulateActiveCards()
    {
        if (m_Offers != null)
        {
            for (int i = 0; i < m_Offers.Cards.Count; i++)
            {
                var addedItem = AddNewItem();
                var cardController = addedItem.GetComponent<UIPlayerStoreCard>();
                m_CardObjects.Add(cardController);
                cardController.Init(m_Offers.Cards[i]);
            }

            RefreshPositions();
        }
    }

    public override void RefreshDisplay()
    {
        base.RefreshDisplay();
        // Relies on Init having created the card list.
        for (int i = 0; i < m_CardObjects.Count; i++)
        {
            m_CardObjects[i].RefreshDisplay();
        }
    }

    public void TriggerTweens()
    {
        if (m_CardObjects != null)
        {
            for (int i = m_CardObjects.Count - 1; i >= 0; i--)
            {
                // The delay works out to (2 − i) × m_DelayBetweenTweens. With a value of 0.2 and
                // three cards, card 0 waits 0.4, card 1 waits 0.2 and card 2 starts at once.
                float delay = 2 - i;
                m_CardObjects[i].TriggerTween(delay - (delay * (1.0f - m_DelayBetweenTweens)));
            }
        }
    }
}
