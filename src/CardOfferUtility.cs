/*
 * Builds and keeps the daily group of up to three card offers for the active club.
 * GenerateNewOffers sorts the active club's deck into pools and draws random cards without
 * repeats. It stamps the group to expire at the end of the current day. GetOrGenerateCurrentOffers
 * returns the stored group, or replaces it when forced, missing or expired. When it keeps the
 * stored group, it reattaches the live Card objects, which JSON does not save.
 */
using GameSparks.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardOfferUtility
{
    /// <summary>
    /// This is the upper limit per group. A deck with fewer eligible cards produces fewer offers.
    /// </summary>
    public const int OFFER_COUNT = 3;

    public CardOfferGroup GenerateNewOffers()
    {
        // Returns null while player data, the active club or the card inventory is not loaded.
        // Callers receive that null unchanged.
        if (BigDataController.Instance.PlayerData == null || BigDataController.Instance.PlayerData.ActiveClub == null || BigDataController.Instance.PlayerInventory == null || BigDataController.Instance.PlayerInventory.CardInventory == null)
            return null;

        List<CardOffer> lOffers = new List<CardOffer>();

        List<Card> lCommonCards = new List<Card>();
        List<Card> lUncommonCards = new List<Card>();
        List<Card> lRareCards = new List<Card>();
        List<Card> lVanguardCards = new List<Card>();

        ClubData lActiveClub = BigDataController.Instance.PlayerData.ActiveClub;
        Deck lDeck = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveDeck(lActiveClub);
        if (lDeck == null)
        {
            Debug.LogError("Null deck returned when trying to generate new store offers.");
            return null;
        }
        foreach (Card currentCard in lDeck)
        {
            // Cards below the max level go to the common pool. Maxed cards are held back.
            if (currentCard.Level < StatsManager.MAX_LEVEL)
                lCommonCards.Add(currentCard);
            else
                lVanguardCards.Add(currentCard);
            
        }

        // Maxed cards are offered only when the other pools together hold fewer than OFFER_COUNT
        // cards. Example: with 2 unmaxed and 4 maxed cards, 2 < 3, so all 4 maxed cards join the
        // rare pool. With 5 unmaxed cards, none of them join.
        if(lRareCards.Count + lUncommonCards.Count + lCommonCards.Count < OFFER_COUNT)
        {
            for (int i = 0; i < lVanguardCards.Count; i++)
            {
                lRareCards.Add(lVanguardCards[i]);
            }
        }

        int lRandomIndex = 0;
        // Each pass takes at most one card per pool without repeats; if all pools run dry before 3
        // offers, the loop stops with fewer offers.
        while(lOffers.Count < OFFER_COUNT)
        {
            if (lCommonCards.Count == 0 && lUncommonCards.Count == 0 && lRareCards.Count == 0)
                break;
            if (lCommonCards.Count > 0)
            {
                // With int bounds, Random.Range excludes the upper bound, so the index is always
                // valid. Removing the picked card means no card is offered twice.
                lRandomIndex = Random.Range(0, lCommonCards.Count);
                lOffers.Add(CreateCardOffer(lCommonCards[lRandomIndex]));
                lCommonCards.RemoveAt(lRandomIndex);
                // Checked after each pick, so a pass never goes past OFFER_COUNT.
                if (lOffers.Count >= OFFER_COUNT)
                    break;
            }

            if (lUncommonCards.Count > 0)
            {
                lRandomIndex = Random.Range(0, lUncommonCards.Count);
                lOffers.Add(CreateCardOffer(lUncommonCards[lRandomIndex]));
                lUncommonCards.RemoveAt(lRandomIndex);
                if (lOffers.Count >= OFFER_COUNT)
                    break;
            }

            if (lRareCards.Count > 0)
            {
                lRandomIndex = Random.Range(0, lRareCards.Count);
                lOffers.Add(CreateCardOffer(lRareCards[lRandomIndex]));
                lRareCards.RemoveAt(lRandomIndex);
            }
        }


        // The expiry is the end of the day containing the current UTC time, as GSTime.GetEndOfDay
        // computes it.
        return new CardOfferGroup(lActiveClub.ID, GSTime.GetEndOfDay(GameController.Instance.UtcNow), lOffers);
    }

    private CardOffer CreateCardOffer(Card lCard)
    {
        // A new offer starts with zero purchases and records the card's level at the moment the
        // offer is made.
        CardOffer lOffer = new CardOffer(lCard.ID, 0, lCard.Level);
        lOffer.SetRealCard(lCard);
        return lOffer;
    }

    public CardOfferGroup GetOrGenerateCurrentOffers(bool lForceNewGeneration = false)
    {
        CardOfferGroup lOffers = BigDataController.Instance.PlayerData.GetCurrentCardOffers();

        // A new group is built when forced, when nothing is stored, or once the current timestamp
        // is past the stored expiry. A timestamp equal to the expiry still counts as current.
        if (lForceNewGeneration || lOffers == null || GameController.Instance.UtcNowTimestamp > lOffers.OfferExpiryTime)
        {
            // When the store panel exists, its new-offer animation is triggered before the offers
            // are replaced.
            MainMenu mainMenu = UI.Instance.GetScreen<MainMenu>();
            UISwipeMenuPanel lPanel = mainMenu.SwipeMenu.GetPanelFromType<SwipePanelStore>();
            if (lPanel != null)
            {
                SwipePanelStore lStorePanel = lPanel.GetComponent<SwipePanelStore>();
                lStorePanel.TriggerNewOffersAniamtions();
            }
            
            lOffers = GenerateNewOffers();
            // The new group is saved to player data, and the store badge is set.
            BigDataController.Instance.PlayerData.SetCardOffers(lOffers);
            FFBadgeManager.Instance.SetBadge("StoreBadge", true);
        }
        else
        {
            //If same deck is used and just restarted, update the cards with the latest level
            Deck lDeck = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveDeck(BigDataController.Instance.PlayerData.ActiveClub);
            for (int i = 0; i < lOffers.Cards.Count; i++)
            {
                // Each restored offer takes the deck's card with its stored id.
                Card card = lDeck.FirstOrDefault(lCard => lCard.ID == lOffers.Cards[i].CardID);
                // If the deck no longer holds that id, FirstOrDefault yields null and the offer's
                // Card becomes null.
                lOffers.Cards[i].SetRealCard(card);
            }
        }
        return lOffers;
    }
}
