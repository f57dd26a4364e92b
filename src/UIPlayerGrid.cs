/*
 * Builds the grid of the active club's player cards and filters it by position tabs.
 * PopulateFromData rebuilds m_AllCards from the club's deck plus locked placeholders for card data
 * the deck lacks, sorts them and asks for the Contract tab. ActivateFilter updates tab
 * highlighting and calls OnFilterChanged, which records m_SortType, shows only cards matching the
 * tab and springs the scroll view toward the first shown card. The Contract tab hides the scroll
 * view and shows either the contract panel or a league lockout. Refresh, also fired when an injury
 * heals, resorts, redraws every card and reapplies the current tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class UIPlayerGrid : UISelectableCardDisplay {

    [SerializeField]
    [Tooltip("Grid used to display the player cards.")]
    private UIGrid m_UnlockedGrid;

    [SerializeField]
    [Tooltip("Template prefab for a card item.")]
    protected UIPlayerCardClean m_CardTemplate;

    [SerializeField]
    private Transform m_FilterHilight;

    [SerializeField]
    private GameObject m_ContractPanel;

    [SerializeField]
    private Transform m_ContractButton;

    [SerializeField]
    private UILabel m_TabTitle;

    [SerializeField]
    private FilterData[] m_FilterData;

    [SerializeField]
    private GameObject m_PremiumPlayersLockout;

    [SerializeField]
    private int m_PremiumPlayersLeagueLockout;

    [Serializable]
    private struct FilterData {
        public eSortType FilterPosition;
        public Color FilterColour;
        public UILabel FilterLabel;
        public UISprite FilterHighlight;
        public string TitleText;
    }

    public enum eSortType {
        Striker,
        Midfielder,
        Defender,
        Goalkeeper,
        Contract
    }

    /// <summary>
    /// Maps each position tab to the code searched for in a card's Position; Contract has no entry,
    /// so OnFilterChanged leaves card visibility untouched for it.
    /// </summary>
    private Dictionary<eSortType, string> m_PositionFilterMapping = new Dictionary<eSortType, string>(){
        {eSortType.Goalkeeper, "GK"}, 
        {eSortType.Defender, "DF"}, 
        {eSortType.Midfielder, "MF"}, 
        {eSortType.Striker, "ST"}
    };

    /// <summary>
    /// Index into m_FilterData of the highlighted tab; -1 from OnSetup means none is highlighted
    /// yet, so ActivateFilter has no previous tab colour to restore.
    /// </summary>
    private int m_ActiveFilterIndex;
    
    private Vector3 m_ScrollInitLocalPos;

    /// <summary>
    /// Every card display in the grid, in sorted order once ApplySort runs; null until
    /// PopulateFromData, which is why ApplySort and Refresh check it.
    /// </summary>
    private List<UIPlayerCardClean> m_AllCards;

    private eSortType m_SortType;

    // accessors
    public int CardCount { get { return m_AllCards.Count; } }

    public UIPlayerCardClean GetCard(int lCardIndex) {
        return m_AllCards[lCardIndex];
    }

    protected override  void OnSetup(UIScreen lScreen) {
        m_ScrollInitLocalPos = m_ScrollView.transform.localPosition;
        // Re-sorts and redraws cards when an injury heals; the handler is removed again in
        // OnDestroy so the event stops calling a destroyed grid.
        Injury.OnInjuryHealed += Refresh;
        m_ActiveFilterIndex = -1;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        Injury.OnInjuryHealed -= Refresh;
    }

    public override void DeselectCard(bool lDestroyDummyCardObject = true) {
        base.DeselectCard(lDestroyDummyCardObject);
    }

    public void PopulateFromData(PlayerInventory lPlayersInventory) {
        if(lPlayersInventory == null) {
            Debug.LogError("NULL inventory provided to UIPlayerGrid.PopulateFromData");
            return;
        }

        if(BigDataController.Instance.PlayerData == null) {
            Debug.LogError("UIPlayerGrid.PopulateFromData: PlayerData is null.");
            return;
        }
        if(BigDataController.Instance.ItemDatabase == null) {
            Debug.LogError("UIPlayerGrid.PopulateFromData: Item database is null.");
            return;
        }

        // Rebuilds from scratch: the card list is replaced and every existing child of the grid is
        // destroyed before new displays are created.
        m_AllCards = new List<UIPlayerCardClean>();
        List<Card> activeCardList = new List<Card>();
        PlayerData playerData = BigDataController.Instance.PlayerData;
        playerData.GetActiveCards(ref activeCardList);
        Generic.DestroyChildren(m_UnlockedGrid.gameObject);

        ClubData activeClub = playerData.ActiveClub;
        if(playerData.ActiveClub == null) Debug.Log("[UIPlayerGrid] - Active club is null");

        Deck deck = lPlayersInventory.CardInventory.RetrieveDeck(activeClub);
        ItemDataStore<CardData> cardDataStore = BigDataUtils.FindCardDataStoreFromClubID(activeClub.ID);
        if(deck == null) {
            return;
        }

        // Creates one display per deck card, skipping cards whose data ID exceeds the club store's
        // item count and cards already in the active list collected above.
        foreach(Card card in deck) {
            if(card.CardDataID > cardDataStore.ItemCount) {
                continue;
            }
            if(activeCardList.Contains(card) == true) {
                continue;
            }

            CardInventoryItemExtraData extraData = new CardInventoryItemExtraData();
            extraData.cardTier = card.Tier;
            extraData.isPremium = card.IsPremiumCard;

            UIPlayerCardClean cardDisplay = Instantiate(m_CardTemplate);
            Generic.ObjectAttach(cardDisplay.transform, m_UnlockedGrid.transform);

            // The displayed card is fetched from the player inventory by the deck card's data
            // together with its tier and premium flag, rather than using the deck card itself.
            Card cardFromDeck = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveItem(card.Data, extraData);
            if(cardDataStore.Exists(card.ID) == true) {
                cardFromDeck.SetCardData();
            } else {
                Debug.LogError(string.Format("Trying to set Card with ID {0} but unable to find Card with ID for {1} Team, check to make sure all IDs are in order.", card.ID, card.ClubName));
            }
            
            cardDisplay.Init(cardFromDeck);
            m_AllCards.Add(cardDisplay);
        }

        LeagueConfig playerLeagueConfig = LeagueConfigUtility.GetCurrentLeague();

        // Adds a locked COMMON-tier placeholder for each card data entry the deck holds at none of
        // the five tiers.
        foreach(KeyValuePair<int, CardData> pair in cardDataStore) {
            CardData cardData = pair.Value;
            if(deck.Retrieve(cardData, Card.eTier.COMMON) == null
            && deck.Retrieve(cardData, Card.eTier.UNCOMMON) == null
            && deck.Retrieve(cardData, Card.eTier.RARE) == null
            && deck.Retrieve(cardData, Card.eTier.EPIC) == null
            && deck.Retrieve(cardData, Card.eTier.LEGENDARY) == null) {
                UIPlayerCardClean cardDisplay = Instantiate(m_CardTemplate);
                Generic.ObjectAttach(cardDisplay.transform, m_UnlockedGrid.transform);

                //int id, int clubID
                Card lockedCard = new Card(cardData.ID, BigDataController.Instance.PlayerData.ActiveClub.ID, Card.eTier.COMMON);
                lockedCard.IsNew = false;
                cardDisplay.Init(lockedCard);
                // ShowLocked's second argument is true when the highest league reached is still
                // below the card's unlock level, e.g. league index 2 against UnlockLevel 3.
                bool levelUnlocked = LeagueConfigUtility.GetHighestReachedLeagueIndex() >= cardData.UnlockLevel;
                cardDisplay.ShowLocked(true, !levelUnlocked);

                m_AllCards.Add(cardDisplay);
            }
        }

        // Sorting fixes the sibling order before the grid is repositioned; the Contract tab is
        // requested last, which hides the scroll view.
        ApplySort();
        ChangeDragScript();

        m_UnlockedGrid.repositionNow = true;
        m_UnlockedGrid.Reposition();
        ActivateFilter(eSortType.Contract);
    }

    private void ApplySort() {
        if(m_AllCards == null) {
            return;
        }

        // Unlocked cards come before locked ones, since false compares below true, and two locked
        // cards compare equal. Otherwise the larger tier value sorts first, then the higher level
        // within one tier, e.g. level 5 before level 2 at the same tier.
        m_AllCards.Sort((UIPlayerCardClean lCardA, UIPlayerCardClean lCardB) =>  {
            if(lCardA.IsLocked || lCardB.IsLocked) {
                return lCardA.IsLocked.CompareTo(lCardB.IsLocked);
            }
            if(lCardB.GetCard.Tier == lCardA.GetCard.Tier) {
                return lCardB.GetCard.Level.CompareTo(lCardA.GetCard.Level);
            }
            return lCardB.GetCard.Tier.CompareTo(lCardA.GetCard.Tier);
        });
        // Mirrors the sorted order onto the transforms so the hierarchy order matches m_AllCards;
        // null entries are left where they are.
        for(int i = m_AllCards.Count - 1; i >= 0; i--) {
            if(m_AllCards[i] != null) {
                m_AllCards[i].transform.SetSiblingIndex(i); //Cloning and then parenting. Faster to use SetSiblingIndex than parenting multiple times
            }
        }
    }

    /// <summary>
    /// Turns off each card's swipe-menu drag script and turns on the plain drag-scroll one, so
    /// dragging a card scrolls this grid's view.
    /// </summary>
    private void ChangeDragScript() {
        for(int i = 0; i < m_AllCards.Count; ++i) {
            UISwipeMenuDragScrollView swipeScript = m_AllCards[i].gameObject.GetComponent<UISwipeMenuDragScrollView>();
            if(swipeScript != null) {
                swipeScript.enabled = false;
            }

            UIDragScrollView dragScript = m_AllCards[i].gameObject.GetComponent<UIDragScrollView>();
            if(dragScript != null) {
                dragScript.enabled = true;
            }
        }
    }

    /// <summary>
    /// Also works before population: with no cards it only reapplies the current tab.
    /// </summary>
    public void Refresh() {
        if(m_AllCards != null)
        {
            ApplySort();

            for(int i = 0; i < m_AllCards.Count; i++) {
                m_AllCards[i].RefreshDisplay();
            }
        }

        OnFilterChanged(m_SortType);
    }

    public void ActivateFilter(eSortType lFilterType) {
        // Does nothing when the requested tab is already the current sort type, so repeated button
        // presses do not restart the scroll spring.
        if(m_SortType != lFilterType) {
            // Restores the previous tab's own colour and hides its highlight before the new one is
            // chosen.
            if(m_ActiveFilterIndex >= 0 && m_ActiveFilterIndex < m_FilterData.Length) {
                m_FilterData[m_ActiveFilterIndex].FilterLabel.color = m_FilterData[m_ActiveFilterIndex].FilterColour;
                m_FilterData[m_ActiveFilterIndex].FilterHighlight.gameObject.SetActive(false);
            }

            // Takes the first m_FilterData entry whose position matches the requested tab.
            for(int i = 0; i < m_FilterData.Length; i++) {
                if(m_FilterData[i].FilterPosition == lFilterType) {
                    m_ActiveFilterIndex = i;
                    break;
                }
            }

            if(m_ActiveFilterIndex >= 0 && m_ActiveFilterIndex < m_FilterData.Length) {
                m_FilterData[m_ActiveFilterIndex].FilterLabel.color = Color.white;
                m_FilterData[m_ActiveFilterIndex].FilterHighlight.gameObject.SetActive(true);
                OnFilterChanged(m_FilterData[m_ActiveFilterIndex].FilterPosition);

                if(m_TabTitle != null) {
                    m_TabTitle.color = m_FilterData[m_ActiveFilterIndex].FilterColour;
                    m_TabTitle.text = LocalisationManager.Instance.GetLocalisation(m_FilterData[m_ActiveFilterIndex].TitleText);
                }
            }
        }
    }

    public void ButtonEvent_Contract() {
        ActivateFilter(eSortType.Contract);
    }

    public void ButtonEvent_ST() {
        ActivateFilter(eSortType.Striker);
    }

    public void ButtonEvent_DF() {
        ActivateFilter(eSortType.Defender);
    }

    public void ButtonEvent_MF() {
        ActivateFilter(eSortType.Midfielder);
    }

    public void ButtonEvent_GK() {
        ActivateFilter(eSortType.Goalkeeper);
    }

    private void OnFilterChanged(eSortType lSortType) {
        m_SortType = lSortType;

        ApplySort();
        Transform old1stPos = null;
        // Only position tabs change visibility: a card is shown when the tab's code, such as GK,
        // contains its Position, otherwise hidden; the first shown card in sorted order becomes
        // the scroll target.
        if(m_PositionFilterMapping.ContainsKey(lSortType) && m_AllCards != null) {
            for(int i = 0; i < m_AllCards.Count; i++) {
                if(m_PositionFilterMapping[lSortType].Contains(m_AllCards[i].GetCard.Position)) {
                    m_AllCards[i].gameObject.SetActive(true);
                    if(old1stPos == null) {
                        old1stPos = m_AllCards[i].transform;
                    }
                } else {
                    if(m_AllCards[i] != null) {
                        m_AllCards[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        m_UnlockedGrid.repositionNow = true;
        m_UnlockedGrid.Reposition();
        if(old1stPos != null) {
            UIPanel panel = m_ScrollView.panel;

            Vector3 wp = old1stPos.position;

            // worldCorners[0] is the panel's bottom-left corner; 0.1 is added to its x.
            Vector3 cp = panel.worldCorners[0];
            cp.x = cp.x + 0.1f;
         
            Vector3 firstCardLocal = panel.transform.InverseTransformPoint(wp);
            Vector3 constraintLocalXY = panel.transform.InverseTransformPoint(cp);
            // The offset from that corner to the first shown card, with y and z zeroed, is the
            // horizontal move needed; e.g. a card at local x 250 and a corner at x -300 give 550,
            // and the spring targets localPosition.x minus 550 at strength 100.
            Vector3 vec = firstCardLocal - constraintLocalXY;
            vec.y = 0.0f;
            vec.z = 0.0f;

            SpringPanel.Begin(m_ScrollView.gameObject, panel.transform.localPosition - vec, 100.0f);
        }

        m_ScrollView.gameObject.SetActive(lSortType != eSortType.Contract);

        if(lSortType == eSortType.Contract) {
            // Contract shows the contract panel once the highest league reached is at least
            // m_PremiumPlayersLeagueLockout, otherwise the lockout, e.g. lockout 3 with league 2
            // shows the lockout; other tabs hide both.
            if( SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.HighestLeagueReached >= m_PremiumPlayersLeagueLockout) {
                m_ContractPanel.SetActive(true);
                m_PremiumPlayersLockout.SetActive(false);
            } else {
                m_PremiumPlayersLockout.SetActive(true);
                m_ContractPanel.SetActive(false);
            }
        } else {
            m_ContractPanel.SetActive(false);
            m_PremiumPlayersLockout.SetActive(false);
        }        
    }
}
