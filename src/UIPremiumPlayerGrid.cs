/*
 * Shows the current premium card offers, one card display per slot transform in
 * m_PremiumPositions. Init either rebuilds the display from the saved premium inventory and offer
 * group while that group has not expired, or generates a fresh group; both paths write the group
 * back to PlayerData. Each slot's contract type is chosen from its index, and slot 2 depends on
 * whether any club store item is still unowned. After a purchase or an active club change, all
 * card displays and the saved premium inventory are cleared before offers are redisplayed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPremiumPlayerGrid : UIStoreCardGroup {

    [Header("- Premium Grid Specific -")]
    [SerializeField]
    private int m_SpecificCardID;
    [SerializeField]
    private GameObject m_TeamLinkTemplate;
    [SerializeField]
    private Transform[] m_PremiumPositions;
    [SerializeField]
    private FTUXRequest m_FTUXRequest_PremiumContract;


    /// <summary>
    /// Offer group currently shown, saved to PlayerData after each rebuild.
    /// </summary>
    private CardOfferGroup m_Offers;
    private PremiumCardOfferUtility m_PremiumOfferUtility;

    List<GameObject> m_PremiumCardObjs = new List<GameObject>();

    public override void Init(FenmevoGSStoreManager lStoreManager) {
        base.Init(lStoreManager);

        //subscribe to the event for when we switch teams - some premium cards are club specific, so we need to refresh the gui to show specific cards
        InventoryEvents.Instance.OnActiveClubChange+= RefreshPremiumCardOffers;

        if(m_PremiumOfferUtility == null) {
            m_PremiumOfferUtility = new PremiumCardOfferUtility();
        }

        // Saved offers are reused only when the premium inventory is non-empty, an offer group is
        // saved and the current UTC timestamp is still before its expiry; otherwise a non-FTUX
        // group is generated.
        if(BigDataController.Instance.PlayerData.PremiumInventory != null && BigDataController.Instance.PlayerData.PremiumInventory.Count > 0 &&
            BigDataController.Instance.PlayerData.PremiumOfferGroup != null && GameController.Instance.UtcNowTimestamp < BigDataController.Instance.PlayerData.PremiumOfferGroup.OfferExpiryTime) {
            Debug.Log("[Premium Contracts] Load Previous Offers");
            LoadPreviousOffers();
        } else {
            Debug.Log("[Premium Contracts] Populate New Offers");
            PopulateNewOffers(BigDataController.Instance.PlayerInventory, false);
        }
    }

    void OnDestroy() {
        InventoryEvents.Instance.OnActiveClubChange -= RefreshPremiumCardOffers;
    }

    public void PopulateNewOffers(PlayerInventory lPlayersInventory, bool lIsFTUX)  {

        if ( BigDataController.Instance.PlayerData != null ) {
            BigDataController.Instance.PlayerData.ClearPremiumCardInventory();

            PlayerData playerData = BigDataController.Instance.PlayerData;

            Deck deck = lPlayersInventory.CardInventory.RetrieveDeck(playerData.ActiveClub);

            m_Offers = m_PremiumOfferUtility.GenerateNewPremiumCards(m_SpecificCardID, lIsFTUX);

            for ( int i = 0; i < m_Offers.Cards.Count; ++i ) {
                CardOffer lOffer = m_Offers.Cards[i];
                if(lOffer != null) {
                    // The offer's CardID is used as the slot index, so it must fall within
                    // m_PremiumPositions.
                    int gridSlot = lOffer.CardID;

                    lOffer.Card.GridSlot = gridSlot;
                    lOffer.Card.ContractType = GetContractType(gridSlot, lOffer);
                    GameObject lObj = AddCard(m_PremiumPositions[gridSlot], lOffer.Card);

                    // A card enters the premium inventory only when its display object was
                    // created.
                    if(lObj != null) {
                        m_PremiumCardObjs.Add(lObj);
                        BigDataController.Instance.PlayerData.TryAddPremiumCardToInventory(lOffer.Card);
                    }
                }
            }

            ItemDataStore<CardData> cardDataStore = BigDataUtils.FindCardDataStoreFromClubID(playerData.ActiveClub.ID);
            LeagueConfig playerLeagueConfig = LeagueConfigUtility.GetCurrentLeague();
            SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.SetPremiumGroupOffer(m_Offers);

            InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_PLAYER_DATA_PREMIUM_CARD_OFFER_UPDATED);
        }
    }

    public void LoadPreviousOffers() {
        if ( BigDataController.Instance.PlayerData != null ) {
            List<Card> lPremiumInventory = BigDataController.Instance.PlayerData.PremiumInventory;
            CardOfferGroup lPremiumOffers = BigDataController.Instance.PlayerData.PremiumOfferGroup;

            List<CardOffer> lOfferList = new List<CardOffer>();

            Card lCard = null;
            for ( int i = 0; i < lPremiumInventory.Count; ++i ) {
                lCard = lPremiumInventory[i];

                // Slot 0 is swapped for a new daily card whenever a free daily card is available;
                // otherwise the saved card is reused.
                if ( i == 0 && PremiumCardOfferUtility.IsDailyFreeCardAvailable() ) {
                    lCard = m_PremiumOfferUtility.ReturnNewDailyCard();
                }

                lCard.GridSlot = i;

                GameObject lObj = AddCard(m_PremiumPositions[i], lCard);

                if(lObj != null) {
                    m_PremiumCardObjs.Add(lObj);
                }

                // Each rebuilt offer copies the purchase count of the saved offer at the same
                // index, so the saved group needs at least as many cards as the inventory.
                lOfferList.Add(new CardOffer(lCard.ID, lPremiumOffers.Cards[i].PurchaseCount, 1));
                lOfferList[i].SetRealCard(lCard);
            }

            // The rebuilt group expires at the end of the day of GameController's UTC time and is
            // handed to both the offer utility and PlayerData.
            m_Offers = new CardOfferGroup( BigDataController.Instance.PlayerData.ActiveClub.ID, GSTime.GetEndOfDay(GameController.Instance.UtcNow), lOfferList );
            m_PremiumOfferUtility.SetOffers(m_Offers);
            BigDataController.Instance.PlayerData.SetPremiumGroupOffer(m_Offers);
        }
    }

    public void RefreshGridAfterPurchase(Card lPremiumCard) {

        for(int i = m_PremiumCardObjs.Count - 1; i >= 0; --i) {
            if(m_PremiumCardObjs[i] != null) {
                RemoveItem(m_PremiumCardObjs[i]);
            }
        }

        m_PremiumCardObjs.Clear();

        BigDataController.Instance.PlayerData.ClearPremiumCardInventory();

        // The purchased slot's purchase count is read before that offer is removed, since removal
        // shifts later offers down one index; the count is passed on for the replacement.
        int outOfStockPrice = m_Offers.Cards[lPremiumCard.GridSlot].PurchaseCount;

        m_Offers.Cards.RemoveAt(lPremiumCard.GridSlot);

        m_Offers = m_PremiumOfferUtility.GenerateNewCardForRefresh(lPremiumCard, outOfStockPrice);

        // - Displayer Cards -
        for(int i = 0; i < m_Offers.Cards.Count; ++i) {
            // Slots are renumbered 0 to Count-1 by list position, and contract types are
            // recomputed for the new slots.
            m_Offers.Cards[i].Card.GridSlot = i;
            m_Offers.Cards[i].Card.ContractType = GetContractType(i, m_Offers.Cards[i]);
            GameObject lObj = AddCard(m_PremiumPositions[i], m_Offers.Cards[i].Card);
            if (lObj != null )
            {
                m_PremiumCardObjs.Add(lObj);
                BigDataController.Instance.PlayerData.TryAddPremiumCardToInventory(m_Offers.Cards[i].Card);
            }

            BigDataController.Instance.PlayerData.SetPremiumGroupOffer(m_Offers);
        }
    }

    private GameObject AddCard(Transform lPosition, Card lCard) {

        // Each position holds one card: anything already under it is destroyed first.
        Generic.DestroyChildren(lPosition);

        GameObject lObj;
        // ContractType is kept as a string, so it is compared with the enum name; Team_Link cards
        // use m_TeamLinkTemplate, all others the inherited item template.
        if(lCard.ContractType.ToString() == UIPlayerCardClean.eContractType.Team_Link.ToString()) {
            lObj = NGUITools.AddChild(lPosition.gameObject, m_TeamLinkTemplate);
        } else {
            lObj = NGUITools.AddChild(lPosition.gameObject, m_ItemTemplate);
        }

        if(lObj != null) {
            UIPlayerCardClean lItem = lObj.GetComponent<UIPlayerCardClean>();
            lItem.Init(lCard);
            lItem.ShowPrice(true);
        }

        return lObj;
    }

    private string GetContractType(int lGridSlot, CardOffer lCardOffer) {
        UIPlayerCardClean.eContractType lContractType = UIPlayerCardClean.eContractType.FTUX_Use;
        int lRand = 0;
        List<int> lNonPurchasedCards;
        switch(lGridSlot) {
        case 0:
            if( lCardOffer.Card.ContractType == UIPlayerCardClean.eContractType.FTUX_Use.ToString() ) {
                lContractType = UIPlayerCardClean.eContractType.FTUX_Use;
            } else {
                // Purchase count is clamped to 1..2 and cast to the contract enum, e.g. 0 gives 1
                // and 5 gives 2.
                lRand = UnityEngine.Mathf.Clamp(lCardOffer.PurchaseCount, 1, 2);
                lContractType = ( UIPlayerCardClean.eContractType )lRand;
            }
            break;
        case 1:
            // Purchase count plus one is clamped to 2..3, e.g. 0 gives 2 and 4 gives 3.
            lRand = UnityEngine.Mathf.Clamp(lCardOffer.PurchaseCount + 1, 2, 3);
            lContractType = (UIPlayerCardClean.eContractType)lRand;

            break;
        case 2:
            lContractType = UIPlayerCardClean.eContractType.Soft_Currency;

            lNonPurchasedCards = new List<int>();
            ItemDataStore<ClubData> dataStore = BigDataController.RetrieveDataStore<ClubData>(ItemDatabaseDefines.CLUBS_DATA_STORE_NAME);
            // Collects clubs whose store item is found but has an inventory count below 1; clubs
            // with no store item are skipped.
            foreach(KeyValuePair<int, ClubData> clubData in dataStore) {
                GSStore.StoreItem teamItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(clubData.Value.AssetBundleName);
                if(teamItem != null) {
                    int cardInventoryCount = SingletonMonoBehaviour<GSInventoryManager>.Instance.CheckItem(teamItem);
                    if(cardInventoryCount < 1) {
                        lNonPurchasedCards.Add(clubData.Value.ID);
                    } 
                }
            }

            // Any such club makes slot 2 a Team_Link offer, otherwise Hard_Currency, so the
            // Soft_Currency value set above is always replaced.
            if(lNonPurchasedCards.Count > 0) {
                lContractType = UIPlayerCardClean.eContractType.Team_Link;
            } else {
                lContractType = UIPlayerCardClean.eContractType.Hard_Currency;
            }
            break;
        default:
            break;
        }

        return lContractType.ToString();
    }

    /// <summary>
    /// Club-change handler; the argument is not read. Nothing happens when the active club has no
    /// deck.
    /// </summary>
    public void RefreshPremiumCardOffers(ActiveTeamData lActiveTeamData = null) {
        Deck deck = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveDeck(BigDataController.Instance.PlayerData.ActiveClub.ID);

        if ( deck != null ) {
            for ( int i = m_PremiumCardObjs.Count - 1; i >= 0; --i) {
                if(m_PremiumCardObjs[i] != null) {
                    RemoveItem(m_PremiumCardObjs[i]);
                }
            }

            m_PremiumCardObjs.Clear();

            BigDataController.Instance.PlayerData.ClearPremiumCardInventory();

            // New offers are generated in FTUX mode while the premium contract FTUX sequence is
            // active.
            PopulateNewOffers(BigDataController.Instance.PlayerInventory, m_FTUXRequest_PremiumContract.IsSequenceActive);
        }
    }

    /// <summary>
    /// Lets the first card's FTUX button receive events again and reports whether a first card
    /// display exists.
    /// </summary>
    public bool GetFTUXContactPlayer() {
        if ( m_PremiumCardObjs[0] != null ) {
            FTUXButton lFTUXButton = m_PremiumCardObjs[0].GetComponent<FTUXButton>();
            if ( lFTUXButton != null ) {
                lFTUXButton.IgnoreEvent = false;
            }
            return true;
        }

        return false;
    }
}
