/*
 * Builds one player card per formation marker, then fills the cards from the player's active
 * cards; later population calls reuse the same cards and only reassign their data.
 * PopulateFromData must run first, because every other method does nothing while the card array is
 * null. OnSetup subscribes Refresh to injury healing and OnDestroy removes it, so healed injuries
 * redraw every card. The Find methods scan the cards in marker order, highlight the first real,
 * non-premium card that matches, and report whether one was found.
 */
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Display element used when selecting a player to replace.
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class UIPlayerSwapDisplay : UISelectableCardDisplay
{
    // === Editor Data ===

    [SerializeField]
    [Tooltip("Template prefab for a card item.")]
    protected UIPlayerCardClean m_CardTemplate;

    /// <summary>
    /// Stays null until PopulateFromData finds a formation display; its length is then fixed at the
    /// marker count from that first call.
    /// </summary>
    UIPlayerCardClean[] m_Players;
    UIFormationDisplay m_FormationDisplay;


    /// <summary>
    /// Returns the field itself rather than a copy, so it is null before the first population.
    /// </summary>
    public UIPlayerCardClean[] PlayerDisplays
    {
        get
        {
            return m_Players;
        }
    }


    protected override void OnSetup(UIScreen lScreen)
    {
        base.OnSetup(lScreen);

        // The display is looked up once here; PopulateFromData retries the lookup if it is still
        // null.
        m_FormationDisplay = GetComponent<UIFormationDisplay>();

        // Any healed injury refreshes every card so injury state is redrawn.
        Injury.OnInjuryHealed += Refresh;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Pairs with the subscription in OnSetup so Refresh is no longer called once this object
        // is destroyed.
        Injury.OnInjuryHealed -= Refresh;
    }



    /// <summary>
    /// Only redraws each card from the card it already holds; RefreshInventoryUI is what assigns
    /// new card data.
    /// </summary>
    public void Refresh()
    {
        if (m_Players != null)
        {
            for (int i = 0; i < m_Players.Length; ++i)
            {
                m_Players[i].RefreshDisplay();
            }
        }
    }

    public void PopulateFromData(PlayerData lPlayerData)
    {
        if (m_Players == null)
        {
            if (m_FormationDisplay == null)
            {
                Debug.LogWarning("PopulateFromData had null formation display, " +
                    "searching for display now");
                m_FormationDisplay = GetComponent<UIFormationDisplay>();
            }

            if (m_FormationDisplay != null)
            {
                // One card is created per formation marker on the first call only; later calls
                // just refresh the existing cards.
                m_Players = new UIPlayerCardClean[m_FormationDisplay.Markers.Length];
                
                for (int i = 0; i < m_Players.Length; ++i)
                {
                    // Each copy is attached under its marker, so the cards follow the layout of
                    // the formation markers.
                    UIPlayerCardClean lPlayerCard = Instantiate<UIPlayerCardClean>(m_CardTemplate);
                    // Cards start as dummies until RefreshInventoryUI assigns real ones.
                    lPlayerCard.Init(Card.DUMMY_CARD);

                    lPlayerCard.transform.ObjectAttach(m_FormationDisplay.Markers[i]);
                    m_Players[i] = lPlayerCard;
                }
            }
            else
            {
                Debug.LogWarning("PopulateFromData failed to locate formation display, " +
                    "unable to populate.");
            }
        }
        
        // Runs on every call, including the first, so new cards get real data straight away; if no
        // display was found, m_Players stays null and this does nothing.
        RefreshInventoryUI(lPlayerData);
    }


	public void RefreshInventoryUI(PlayerData lPlayerData)
    {
        if (m_Players != null)
        {
            // Card i goes to marker i. For example, with 11 markers and 9 active cards, markers 0
            // to 8 get cards, and markers 9 and 10 keep a dummy on the first run or their old card
            // afterwards.
            List<Card> lPlayerCards = new List<Card>();
            lPlayerData.GetActiveCards(ref lPlayerCards);

            // If there are fewer active cards than markers, the extra slots keep their previous
            // card.
            for (int i = 0; i < m_Players.Length && i < lPlayerCards.Count; ++i)
            {
                m_Players[i].Init(lPlayerCards[i]);
            }
        }
	}



    public void SetContentsShaking(bool lShake)
    {
        if (m_Players != null)
        {
            for (int i = 0; i < m_Players.Length; ++i)
            {
                m_Players[i].SetShaking(lShake);
            }
        }
    }
    public void RefreshCardDisplayStates()
    {
        if (m_Players != null)
        {
            var lFormation = BigDataController.Instance.PlayerData.UserFormation;

            for (int i = 0; i < m_Players.Length; ++i)
            {
                if (m_Players[i] == null)
                {
                    Debug.LogError("RefreshCardDisplayStates m_Players" + i + " is null.");
                    continue;
                }

                if (m_Players[i].GetCard == null)
                {
                    Debug.LogError("RefreshCardDisplayStates m_Players" + i + " has null Card.");
                    continue;
                }

            }
        }


    }

    /// <summary>
    /// Premium and dummy cards are never suggested; only the first match is highlighted and the
    /// search then stops.
    /// </summary>
    public bool FindUpgradePlayer(){
        if(m_Players!=null){
            Card.UpgradeStatus status = new Card.UpgradeStatus();
            for (int i = 0; i < m_Players.Length; ++i)
            {
                // The null checks come first in the condition so the later property reads never
                // run on a missing card.
                if (m_Players[i] != null && m_Players[i].GetCard != null && !m_Players[i].GetCard.IsPremiumCard && !m_Players[i].GetCard.IsDummy)
                {
                    m_Players[i].GetCard.CanUpgrade(ref status);
                    // The same status object is reused across cards, so its type is whatever the
                    // most recent CanUpgrade call wrote.
                    if(status.type == Card.eUpgradeStatusType.CAN_UPGRADE){
                        FTUXButtonActive(m_Players[i].gameObject);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only cards that have an injury match; dummy and premium cards are skipped as in the other
    /// searches.
    /// </summary>
    public bool FindInjuryPlayer()
    {
        if (m_Players != null)
        {
            for (int i = 0; i < m_Players.Length; ++i)
            {
                if (m_Players[i] != null && m_Players[i].GetCard != null &&
					!m_Players[i].GetCard.IsDummy && !m_Players[i].GetCard.IsPremiumCard && m_Players[i].GetCard.Injury != null)
                {
                    FTUXButtonActive(m_Players[i].gameObject);
                    return true;
                }
            }
        }
        return false;
    }



    public bool FindStaminaPlayer()
    {
        if (m_Players != null)
        {
            for (int i = 0; i < m_Players.Length; ++i)
            {
                // Injured cards are excluded here, so a card can be suggested for injury or for
                // stamina but not both. With MaxStamina 100, a card matches at CurrentStamina 40
                // or lower.
                if (m_Players[i] != null && m_Players[i].GetCard != null
                    && !m_Players[i].GetCard.IsDummy 
                    && !m_Players[i].GetCard.IsPremiumCard 
                    && m_Players[i].GetCard.Injury == null
                    && m_Players[i].GetCard.CurrentStamina<=m_Players[i].GetCard.MaxStamina*0.4f
                    )
                {
                    FTUXButtonActive(m_Players[i].gameObject);
                    return true;
                }
            }
        }
        return false;
    }

    public bool FindPlayerOfPosition(string lPosition){
        if (m_Players != null)
        {
            for (int i = 0; i < m_Players.Length; ++i)
            {
                // Positions are compared with string ==, which is an exact, case-sensitive match.
                if (m_Players[i] != null && m_Players[i].GetCard != null 
                    && !m_Players[i].GetCard.IsDummy 
                    && !m_Players[i].GetCard.IsPremiumCard 
                    && m_Players[i].GetCard.Position==lPosition)
                {
                    FTUXButtonActive(m_Players[i].gameObject);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Highlighting means letting the card's FTUXButton receive events; cards without one are left
    /// unchanged.
    /// </summary>
    private void FTUXButtonActive(GameObject lGO){
        // Only the card's own GameObject is searched, not its children.
        FTUXButton lButton = lGO.GetComponent<FTUXButton>();
        if(lButton!=null){
            lButton.IgnoreEvent=false;
        }
    }
}
