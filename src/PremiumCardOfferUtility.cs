/*
 * Builds the daily premium contract offers for the player's active club and rebuilds them after
 * one is bought. GenerateNewPremiumCards fills slots 0 and 1 from the club's card store and slot 2
 * with a card from another installed club when one is found. Cards are tiered and levelled from
 * the player's active cards. GenerateNewCardForRefresh keeps the untouched slots and regenerates
 * only the bought one. Both methods share m_Offers, returned inside a CardOfferGroup that expires
 * at the end of the current day, and m_CreatedOffers, which stops a card from being offered twice.
 * SetOffers restores a saved group before a refresh when this instance has generated no offers
 * yet.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Core;

public class PremiumCardOfferUtility
{
    public const int OFFER_COUNT = 5;
    public const int MIN_NUMOFAVAIALABLECARDS = 3;
    public const int HIGHESTCARDTIER = 3;
    public const int LOWESTCARDTIER = 1;
    public const int HIGHESTCARDLEVEL = 5;
    public const int LOWESTCARDLEVEL = 1;
    public const int MAXSTARLEVEL = 5;
    public const int TEAMCOUNT = 5;
    /// <summary>
    /// Only card data with IDs up to this value are offered as currency cards; it also caps the
    /// reroll loops and is the first ID tried in the fallback paths.
    /// </summary>
    private const int MAXAVAILABLECARDSNUM = 21;

    private ItemDataStore<CardData> m_ClubData;
    private List<CardOffer> m_Offers; 
    private List<Card> m_AllActiveClubCards = new List<Card>();
    /// <summary>
    /// Generated cards get this value plus one, clamped to 1..3, as their tier; it is recalculated
    /// from the active cards on each generate or refresh.
    /// </summary>
    private int m_TeamValue;
    /// <summary>
    /// Level source for generated cards, recalculated from the active cards on each generate or
    /// refresh.
    /// </summary>
    private int m_TeamLevel;

    private CardInventory m_CardInventory;
    /// <summary>
    /// Cards already placed in offers this round; the reroll loops reject any candidate that
    /// List.Contains finds here.
    /// </summary>
    private List<Card> m_CreatedOffers;

    /// <summary>
    /// Static flag shared by all instances and reset to false by every new instance.
    /// </summary>
    public static bool IsSwapping = false;
    
    /// <summary>
    /// Caches the card inventory and the active club's card store, so the active club must already
    /// be set; SetFTUXuseCard reads this cached store, while ReturnNewDailyCard reloads it.
    /// </summary>
    public PremiumCardOfferUtility()
    {
        m_CardInventory = SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.CardInventory;
        m_CreatedOffers = new List<Card>();
        
        m_ClubData = BigDataUtils.FindCardDataStoreFromClubID(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID);

        m_AllActiveClubCards = new List<Card>();

        IsSwapping = false;

        foreach(KeyValuePair<int, CardData> clubData in m_ClubData)
        {
            CardData lCardData = clubData.Value;
        }
    }

    /// <summary>
    /// Returns null and leaves existing offers alone when player data, the active club, the
    /// inventory or its card inventory is missing; otherwise it resets both offer lists, so each
    /// call discards earlier offers.
    /// </summary>
    public CardOfferGroup GenerateNewPremiumCards(int lSpecificCardID, bool lIsFTUX)
    {
        if ((SingletonMonoBehaviour<BigDataController>.Instance.PlayerData == null || SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub == null) ||
            (SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory == null || SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.CardInventory == null)) {
            return null;
        }

        m_CreatedOffers = new List<Card>();
        m_Offers = new List<CardOffer>(); 
        
        Card lRetrievedCardOfferOne = null;

        var currentCards = new List<Card>();
        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.GetActiveCards(ref currentCards);

        m_TeamValue = (int)TeamManagementCommon.CalculateCardTierValue(currentCards);
        m_TeamLevel = TeamManagementCommon.CalculateTeamValue(currentCards);

        // In FTUX mode GetAvailableCardsNumber returns the minimum, so FTUX always takes this
        // branch.
        int lNumAvailableCards = GetAvailableCardsNumber(lIsFTUX);
        if (lNumAvailableCards >= MIN_NUMOFAVAIALABLECARDS) 
        {
            if(lIsFTUX)
            {
                Debug.Log("[Premium Contracts] Setting FTUX Card");
                // Slot 0 becomes the requested card ID at level 3; if that ID is not in the cached
                // club store, the offer gets a null card.
                SetFTUXuseCard(lSpecificCardID);
            }
            else
            {
                lRetrievedCardOfferOne = ReturnNewDailyCard();
                AddContractPlayer(lRetrievedCardOfferOne, 0);
            }
            
            lRetrievedCardOfferOne = RetrieveNewRandomCurrencyCard(null);

            int lMaxIterations = MAXAVAILABLECARDSNUM;
            // Rerolls until the card is not already offered, for at most 21 rolls; the last roll
            // is kept even if it is still a duplicate.
            do {
                lRetrievedCardOfferOne = RetrieveNewRandomCurrencyCard(null);
                lMaxIterations--;

                if(lMaxIterations <= 0)
                {
                    break;   
                }
            } while (m_CreatedOffers.Contains(lRetrievedCardOfferOne));

            // A null roll means no candidate was left, so a fixed card ID is used;
            // AddContractPlayer skips the slot if that ID is also missing.
            if(lRetrievedCardOfferOne == null)
            {
                lRetrievedCardOfferOne = RetrieveCurrencyCardByID(20);
            }

            AddContractPlayer(lRetrievedCardOfferOne, 1);
        }
        else
        {
            // Too few candidates: slots 0 and 1 take IDs 21 and 20 as max-level rare cards, and a
            // missing ID leaves its slot out because AddContractPlayer ignores null.
            var lMaxID = MAXAVAILABLECARDSNUM;
            for (var lIndex = 0; lIndex < 2; lIndex ++) {
                lRetrievedCardOfferOne = RetrieveCurrencyCardByID(lMaxID);
                AddContractPlayer(lRetrievedCardOfferOne, lIndex);
                lMaxID--;

                if(lMaxID < 0)
                {
                    break;   
                }
            }
        }


        // Team UpSell
        AddTeamUpSell();

        // The group expires at the end of the day that contains the game controller's current UTC
        // time.
        return(new CardOfferGroup(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID, GSTime.GetEndOfDay(SingletonMonoBehaviour<GameController>.Instance.UtcNow),  m_Offers));
    }

    /// <summary>
    /// Null cards are dropped without error, so the offer list can be shorter than the slot count;
    /// the slot index is passed as the first CardOffer argument and the card is recorded against
    /// duplicates.
    /// </summary>
    private void AddContractPlayer(Card lRetreivedCard, int lOfferCount)
    {
        if(lRetreivedCard != null)
        {
            CardOffer lCardOffer = new CardOffer(lOfferCount, 1, 1);
            lCardOffer.SetRealCard(lRetreivedCard);
            
            m_Offers.Add(lCardOffer);
            m_CreatedOffers.Add(lRetreivedCard);
        } 
    }

    /// <summary>
    /// The upsell offer is added only when RetrievePremiumCardLink finds a card whose ClubDataID is
    /// above 1.
    /// </summary>
    private void AddTeamUpSell()
    {
        var lUpSellCard = RetrievePremiumCardLink();

        if(lUpSellCard != null && lUpSellCard.ClubDataID > 1)
        {
            var lUpSell = new CardOffer(2, 0, 1);
            lUpSell.SetRealCard(lUpSellCard);
            m_Offers.Add(lUpSell);

            m_CreatedOffers.Add(lUpSellCard);
        }
    }
    
    /// <summary>
    /// Takes effect only while m_Offers is still null, and copies the group's cards into a new
    /// list; GenerateNewCardForRefresh copies m_Offers, so this method or a generate call must run
    /// before it.
    /// </summary>
    public void SetOffers(CardOfferGroup lOfferGroup)
    {
        if(m_Offers == null)
        {
            m_Offers = new List<CardOffer>(lOfferGroup.Cards);
        }
    }

    /// <summary>
    /// Rebuilds the offers in slot order 0, 1, 2, replacing only the slot in
    /// lPremiumCardBought.GridSlot and copying the others from the previous list. It expects three
    /// previous offers, read by index 0, 1, Count-2 and Count-1.
    /// </summary>
    public CardOfferGroup GenerateNewCardForRefresh(Card lPremiumCardBought, int lNumberBought)
    {
        Card lRetrievedCardOfferOne = null;
        var lOldCardOffers = new List<CardOffer>(m_Offers);

        m_Offers.Clear();

        var currentCards = new List<Card>();
        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.GetActiveCards(ref currentCards);

        m_TeamValue = (int)TeamManagementCommon.CalculateCardTierValue(currentCards);
        m_TeamLevel = TeamManagementCommon.CalculateTeamValue(currentCards);

        int lMaxIterations = MAXAVAILABLECARDSNUM;
        m_CreatedOffers.Clear();

        int numAvailableCards = 0;
        
        // Every previous offer, including the bought one, counts as already created, so the
        // replacement cannot repeat any of them.
        for (int lIndex = 0; lIndex < lOldCardOffers.Count; lIndex++) {
            m_CreatedOffers.Add(lOldCardOffers[lIndex].Card);            
        }

        // A GridSlot outside 0..2 matches no case and returns a group with an empty offer list.
        switch(lPremiumCardBought.GridSlot)
        {
            case 0:
            case 1:    
                numAvailableCards = GetAvailableCardsNumber(false);
                if(numAvailableCards >= MIN_NUMOFAVAIALABLECARDS) {
                    // The same capped reroll as in the first generate, but it also rejects active
                    // cards, and passing the bought card removes its card data from the
                    // candidates.
                    lRetrievedCardOfferOne = RetrieveNewRandomCurrencyCard(lPremiumCardBought);
                    int lMaxIter = MAXAVAILABLECARDSNUM;
                    do {
                        lRetrievedCardOfferOne = RetrieveNewRandomCurrencyCard(lPremiumCardBought);

                        lMaxIter--;

                        if(lMaxIter <= 0)
                        {
                            break;   
                        }
                    } while (m_CreatedOffers.Contains(lRetrievedCardOfferOne) || currentCards.Contains(lRetrievedCardOfferOne));

                    if(lRetrievedCardOfferOne == null)
                    {
                        lRetrievedCardOfferOne = RetrieveCurrencyCardByID(20);
                    }
                }
                else {
                    // Walks IDs down from 21 until RetrieveCurrencyCardByID finds one; after
                    // trying IDs 21 down to 0 (22 tries) it stops with null.
                    do {
                        lRetrievedCardOfferOne = RetrieveCurrencyCardByID(lMaxIterations);
                        lMaxIterations--;

                        if(lMaxIterations < 0)
                        {
                            break;   
                        }
                    } while (lRetrievedCardOfferOne == null);
                }

                if(lPremiumCardBought.GridSlot == 0)
                {
                    // The new slot-0 offer stores lNumberBought+1, and slots 1 and 2 are carried
                    // over as the last two previous offers.
                    m_Offers.Add(new CardOffer(lPremiumCardBought.GridSlot, lNumberBought+1, 1));
                    m_Offers[lPremiumCardBought.GridSlot].SetRealCard(lRetrievedCardOfferOne);
                    m_Offers.Add(lOldCardOffers[lOldCardOffers.Count-2]);
                    m_Offers.Add(lOldCardOffers[lOldCardOffers.Count-1]);
                }
                else
                {
                    // For slot 1 the passed count is overwritten, so the new offer always stores
                    // 3+1 = 4.
                    lNumberBought = 3;
                    m_Offers.Add(lOldCardOffers[0]);
                    m_Offers.Add(new CardOffer(lPremiumCardBought.GridSlot, lNumberBought+1, 1));
                    // Indexing by GridSlot works because exactly one offer was added before this
                    // one.
                    m_Offers[lPremiumCardBought.GridSlot].SetRealCard(lRetrievedCardOfferOne);
                    m_Offers.Add(lOldCardOffers[lOldCardOffers.Count-1]);
                }

                break;

            case 2:
                // The new slot-2 offer is created even when RetrievePremiumCardLink returns null,
                // whereas the initial generate leaves the slot out in that case.
                var premiumLinkCard = RetrievePremiumCardLink();
                m_Offers.Add(lOldCardOffers[0]);
                m_Offers.Add(lOldCardOffers[1]);
                m_Offers.Add(new CardOffer(lPremiumCardBought.GridSlot, lNumberBought+1, 1));
                m_Offers[lPremiumCardBought.GridSlot].SetRealCard(premiumLinkCard);
                
                break;
        }

        return(new CardOfferGroup(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID, GSTime.GetEndOfDay(SingletonMonoBehaviour<GameController>.Instance.UtcNow),  m_Offers));
    }

    /// <summary>
    /// Picks a random card ID up to 21 from the freshly loaded club store, skipping cards the deck
    /// already holds at uncommon (RetrieveByID with its last argument true), and returns it as a
    /// premium Daily_Free card. The active deck must exist and leave at least one candidate,
    /// because Random.Range(0, 0) returns 0 and indexing an empty list throws.
    /// </summary>
    public Card ReturnNewDailyCard()
    {
        m_ClubData = BigDataUtils.FindCardDataStoreFromClubID(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID);
        
        Deck lActiveDeck = m_CardInventory.RetrieveDeck(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID);

        List<CardData> lPossibleCardData = new List<CardData>();

        foreach(KeyValuePair<int, CardData> clubData in m_ClubData)
        {
            CardData lCardData = clubData.Value;

            if(lActiveDeck.RetrieveByID(lCardData.ID, Card.eTier.UNCOMMON, true) != null)
            {
                continue;
            }

            if(lCardData.ID <= MAXAVAILABLECARDSNUM)
            {
                lPossibleCardData.Add(lCardData);
            }
        }
        
        int lCardIndex = UnityEngine.Random.Range(0, lPossibleCardData.Count);

        // For example, m_TeamLevel 12 gives (12+5)/5 = 3 by integer division, clamped to 1..5; the
        // tier is m_TeamValue+1 clamped to 1..3, so 0 gives 1 and 4 gives 3.
        return new Card(lPossibleCardData[lCardIndex].ID,
            SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID, Card.eTier.RARE)
        {
            Level = Mathf.Clamp((m_TeamLevel + 5) / 5, LOWESTCARDTIER, HIGHESTCARDLEVEL),
            Tier = (Card.eTier)Mathf.Clamp(m_TeamValue + 1, LOWESTCARDTIER, HIGHESTCARDTIER),
            IsPremiumCard = true,
            ContractType = UIPlayerCardClean.eContractType.Daily_Free.ToString()
        };
    }

    /// <summary>
    /// Builds the slot-0 offer for first-time play from the cached club store; the offer is added
    /// even when no card matched.
    /// </summary>
    private void SetFTUXuseCard(int lCardSpecificID)
    {
        Card lCard = null;

        foreach(KeyValuePair<int, CardData> clubData in m_ClubData)
        {
            CardData lCardData = clubData.Value;

            if(lCardData.ID == lCardSpecificID)
            {
                lCard = new Card(lCardData.ID, SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID, Card.eTier.RARE);
                lCard.Level = 3;
                lCard.IsPremiumCard = true;
                lCard.ContractType = UIPlayerCardClean.eContractType.FTUX_Use.ToString();
                break;
            }
        }

        CardOffer lCardOffer = new CardOffer(0, 0, 1);
        lCardOffer.SetRealCard(lCard);
        m_Offers.Add(lCardOffer);
    }

    /// <summary>
    /// Candidates are card IDs up to 21 that the deck does not hold at the target tier, that are
    /// not the bought card's data and that are not the data of any active card. Returns one at
    /// random with the target tier and m_TeamLevel as its level, or null if none remain; a null
    /// deck skips only the deck check.
    /// </summary>
    private Card RetrieveNewRandomCurrencyCard(Card lBoughtCard = null)
    { 
        var lClubData = BigDataUtils.FindCardDataStoreFromClubID(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID);
        List<CardData> lPossibleCardData = new List<CardData>();

        var currentCards = new List<Card>();
        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.GetActiveCards(ref currentCards);

        Deck lActiveDeck = m_CardInventory.RetrieveDeck(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID);

        foreach(KeyValuePair<int, CardData> clubData in lClubData)
        {
            CardData lCardData = clubData.Value;

            if(lActiveDeck != null && lActiveDeck.RetrieveByID(lCardData.ID, (Card.eTier) Mathf.Clamp(m_TeamValue+1, LOWESTCARDTIER, HIGHESTCARDTIER), false) != null)
            {
                continue;
            }
            
            if(lCardData.ID <= MAXAVAILABLECARDSNUM)
            {
                if(lBoughtCard != null)
                {
                    if(lCardData != lBoughtCard.Data)
                    {
                        lPossibleCardData.Add(lCardData);
                    }
                }
                else
                {
                    lPossibleCardData.Add(lCardData);
                }
            }
        }

        // Removes one matching entry per active card, using CardData's equality in Contains and
        // Remove.
        for(int cardIndex = 0; cardIndex < currentCards.Count; cardIndex++)
        {
            if(lPossibleCardData.Contains(currentCards[cardIndex].Data))
            {
                lPossibleCardData.Remove(currentCards[cardIndex].Data);
            }
        }

        Card newCard = null;

        if(lPossibleCardData.Count > 0)
        {
            int lCardIndex = UnityEngine.Random.Range(0, lPossibleCardData.Count);
            
            newCard = new Card(lPossibleCardData[lCardIndex].ID, SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID, 
                (Card.eTier)Mathf.Clamp(m_TeamValue+1, LOWESTCARDTIER, HIGHESTCARDTIER));

            newCard.Level = m_TeamLevel;
            newCard.IsPremiumCard = true;
        }

        return newCard;
    }

    /// <summary>
    /// Returns a max-level premium rare card for the ID, or null when the active club's store lacks
    /// it.
    /// </summary>
    private Card RetrieveCurrencyCardByID(int lCardID)
    { 
        var lClubData = BigDataUtils.FindCardDataStoreFromClubID(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID);
        Card lCard = null;

        if(lClubData.Exists(lCardID))
        {
            CardData lCardData = lClubData.Retrieve(lCardID);

            lCard = new Card(lCardData.ID, SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID, Card.eTier.RARE);
            
            lCard.Level = HIGHESTCARDLEVEL;
            lCard.IsPremiumCard = true;
        }

        return lCard;
    }

    /// <summary>
    /// Keeps the listed clubs for which GetTeamUpgradeDetails returns data needing neither
    /// installation nor an update, picks one at random, and returns its card with ID 1 as a
    /// max-level premium rare card; returns null if no club qualifies or it has no card 1.
    /// </summary>
    private Card RetrievePremiumCardLink()
    {
     
        List<string> lClubContractLinks = new List<string>{ "arsenal", "barcelona", "dortmund", "juventus", "liverpool", "monaco", "paris", "porto", "realmadrid", "roma", "benfica"};
        Card lCard = null;
        List<ClubData> lPossibleClubs = new List<ClubData>();

        for(int i=0; i < lClubContractLinks.Count; i++)
        {
            string storefrontId;
            bool needsInstallation;
            bool needsUpdate;
            ClubData clubData;
            BigDataUtils.GetTeamUpgradeDetails(lClubContractLinks[i], out clubData, out storefrontId, out needsInstallation, out needsUpdate);

            if(clubData != null && !needsInstallation && !needsUpdate)
            {
                lPossibleClubs.Add(clubData);
            }
        }

        if(lPossibleClubs.Count > 0)
        {
            int lClubIndex = UnityEngine.Random.Range(0, lPossibleClubs.Count);

            var lCardData = BigDataUtils.FindCardDataStoreFromClubID(lPossibleClubs[lClubIndex].ID);
            if (lCardData != null)
            {
                var playerCardData = lCardData.Retrieve(1);
                if (playerCardData != null)
                {
                    lCard = new Card(playerCardData, Card.eTier.RARE);

                    if (lCard != null)
                    {
                        lCard.Level = HIGHESTCARDLEVEL;
                        lCard.IsPremiumCard = true;
                    }
                }
            }
        }

        return lCard;
    }

    /// <summary>
    /// Counts candidates with the same filters as RetrieveNewRandomCurrencyCard, without the
    /// bought-card exclusion; when the active club has no deck the count is 0, and FTUX always
    /// returns the minimum of 3.
    /// </summary>
    public int GetAvailableCardsNumber(bool lIsFtux = false)
    {
        if(lIsFtux)
        {
            return MIN_NUMOFAVAIALABLECARDS;
        }

        var lClubData = BigDataUtils.FindCardDataStoreFromClubID(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID);
        List<CardData> lPossibleCardData = new List<CardData>();

        var currentCards = new List<Card>();
        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.GetActiveCards(ref currentCards);

        Deck lActiveDeck = m_CardInventory.RetrieveDeck(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub.ID);

        if(lActiveDeck != null)
        {
            foreach(KeyValuePair<int, CardData> clubData in lClubData)
            {
                CardData lCardData = clubData.Value;

                if(lActiveDeck.RetrieveByID(lCardData.ID, (Card.eTier) Mathf.Clamp(m_TeamValue+1, LOWESTCARDTIER, HIGHESTCARDTIER), false) != null)
                {
                    continue;
                }

                if(lCardData.ID > MAXAVAILABLECARDSNUM)
                {
                    continue;
                }

                lPossibleCardData.Add(lCardData);
            }
        }

        for(int cardIndex = 0; cardIndex < currentCards.Count; cardIndex++)
        {
            if(lPossibleCardData.Contains(currentCards[cardIndex].Data))
            {
                lPossibleCardData.Remove(currentCards[cardIndex].Data);
            }
        }

        return lPossibleCardData.Count;
    }

    /// <summary>
    /// True once the game controller's current UTC timestamp is strictly past the stored next free
    /// reward time.
    /// </summary>
    public static bool IsDailyFreeCardAvailable()
    {
        return SingletonMonoBehaviour<GameController>.Instance.UtcNowTimestamp > SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.NextFreePremiumRewardTime;
    }
}
