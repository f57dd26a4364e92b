/*
 * Runs the team management page: a grid of non-active player cards, a formation display of the
 * active team, and a swap mode that moves a chosen card into or around the team. Start and the
 * targeting and focus overrides subscribe to card, slot, context-menu and inventory events. A card
 * press either opens the context menu or, while swap mode is active, completes a swap.
 * OnCardUsePressed or OnCardBought picks the swap mode, and AssignCard parks the card on the swap
 * anchor and hides the rest of the page. ProcessSwapGridToTeam or ProcessSwapTeamToTeam then
 * rewrites the saved active-card list, and ResetSwap restores the page. Expired premium contracts
 * in the team are handled one at a time through a refill popup whose callback runs the expiry
 * check again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using IxmeZa;
using BriviRix;

public class SwipePanelTeam : SwipePanelBase
{
    // ---------------------------------------------

    public static Action<UIPlayerCardClean, UIPlayerCardClean> OnCardSwap;

    // ---------------------------------------------
    private enum eSwapMode
    {
        /// <summary>
        /// Inactive means no card is parked. GridToTeam brings a card from outside the team, from
        /// the grid or a premium purchase, into a team slot. Relocate moves a card already in the
        /// active team to another team slot.
        /// </summary>
        Inactive,
        GridToTeam,
        Relocate,
    }

    // ---------------------------------------------

    [SerializeField]
    GameObject m_ChildPanel = null;

    [SerializeField] 
    PlayerCardContextMenu m_ContextMenu;

    [Header("- Player/Formation Display -")]
    [SerializeField]
    [Tooltip("Primary scroll view for this pages content.")]
    private UIScrollView m_ScrollView = null;
    [SerializeField]
    [Tooltip("Player grid used to display all non-active players.")]
    private UIPlayerGrid m_PlayerGrid = null;
    [SerializeField]
    [Tooltip("Formation display for the current active team.")]
    private UIPlayerSwapDisplay m_TeamDisplay = null;
    [SerializeField]
    GameObject m_FormationBonusGroup;
    [SerializeField]
    GameObject m_FormationBonusGroup2;
    [SerializeField]
    GameObject m_FormationBonusNotActive;

    [Header("- Swap mode display -")]
    [SerializeField]
    [Tooltip("GameObject to activate whilst selecting player to replace.")]
    private GameObject m_SwapModeGroup = null;
    [SerializeField]
    [Tooltip("Anchor transform to move card to when its being considered to swap into the active team.")]
    private Transform m_SwapModeAnchor = null;
    [SerializeField] GameObject m_CancelSwapBlocker = null;
    [SerializeField] GameObject m_WaitingLabel;

    // FTUX Requests
    [Header("- FTUX Requests -")]
    [SerializeField] FTUXRequest m_FTUXRequest_PlayerUpgrade = null;
    [SerializeField] FTUXRequest m_FTUXRequest_ContractPlayer = null;
    [SerializeField] FTUXRequest m_FTUXRequest_PlayerStamina = null;
    [SerializeField] FTUXRequest m_FTUXRequest_PlayerInjury = null;

    [Header("- Misc -")]
    [SerializeField]
    [Tooltip("Tooltip Controller in the scene")]
    TooltipController m_TooltipController;

    [SerializeField]
    GameObject m_TopBar;
    [SerializeField]
    UIPremiumPlayerGrid m_PremiumPlayerGrid;
    [SerializeField]
    UIStarLevelDisplay m_OverallTeamLevel;
    [SerializeField] TutorialPointerMarker m_PremiumMarker = null;

    [Header("- Sounds -")]
    [SerializeField] FFSoundMarker m_CardSelectSound;
    [SerializeField] FFSoundMarker m_SelectPlayerSound;
    [SerializeField] FFSoundMarker m_SwapPlayerSound;
    [SerializeField] FFSoundMarker m_GoodPositionSound;
    [SerializeField] FFSoundMarker m_BadPositionSound;


    /// <summary>
    /// Set in OnCardUsePressed or OnCardBought and set back to Inactive only by ResetSwap. While it
    /// is not Inactive, any card or empty-slot press completes a swap instead of selecting a card.
    /// </summary>
    private eSwapMode m_SwapMode = eSwapMode.Inactive;
    /// <summary>
    /// The card currently parked on m_SwapModeAnchor; null whenever the swap mode is Inactive.
    /// </summary>
    private UIPlayerCardClean m_SwapCard;

    /// <summary>
    /// Set by both swap methods after a swap and cleared at the start of UpdateDisplay, so only the
    /// first OnTeamChanged after a swap plays the good and bad position sounds.
    /// </summary>
    private bool m_EmblishChange;
    /// <summary>
    /// Per-position validity of the user formation, as computed by the last UpdateDisplay.
    /// </summary>
    private bool[] m_PositionStates;

    // ---------------------------------------------

    public UIPlayerSwapDisplay TeamDisplay { get { return m_TeamDisplay; } }
    public UIPlayerGrid PlayerGrid { get { return m_PlayerGrid; } }
    public TutorialPointerMarker PremiumTutorialMarker { get { return m_PremiumMarker; } }

    // ---------------------------------------------

    public void Start()
    {
        // Every formation display under this panel is set to the currently active formation.
        UIFormationDisplay[] formationSwipeDisplays = GetComponentsInChildren<UIFormationDisplay>();
        for(int i=0; i < formationSwipeDisplays.Length; i++)
        {
            formationSwipeDisplays[i].SetFormation(SingletonMonoBehaviour<FormationController>.Instance.GetActiveFormationId());
        }

        // These three subscriptions last for the panel's lifetime and are removed in OnDestroy,
        // unlike the per-focus ones added in GainedTargeting.
        InventoryEvents.Instance.OnActiveClubChange += Event_OnActiveClubChange;
        InventoryEvents.Instance.OnNewCard += Event_OnNewCard;
        FormationMenu.OnFormationSelection += MenuEvent_OnFormationSelection;

        m_PremiumPlayerGrid.Init(FenmevoGSStoreManager.Instance);

        // The panel starts once the menu shows, after the data has loaded, so the grids take it now.
        PopulateFormationGrids();
    }

    private void OnEnable()//when you go to the formations menu
    {
    }

    private void OnDestroy()
    {
        InventoryEvents.Instance.OnActiveClubChange -= Event_OnActiveClubChange;
        InventoryEvents.Instance.OnNewCard -= Event_OnNewCard;
        FormationMenu.OnFormationSelection -= MenuEvent_OnFormationSelection;
    }

    /// <summary>
    /// Clears any selection in both views before rebuilding them, the grid from the player
    /// inventory and the formation display from the player data.
    /// </summary>
    public void PopulateFormationGrids()
    {
        m_PlayerGrid.DeselectCard(true);
        m_TeamDisplay.DeselectCard(true);

        m_PlayerGrid.PopulateFromData(BigDataController.Instance.PlayerInventory);
        m_TeamDisplay.PopulateFromData(BigDataController.Instance.PlayerData);
    }

    /// <summary>
    /// Subscribes the card, slot, context-menu and team-change handlers, which LostFocus removes
    /// again. It then refreshes the level and position display without sounds and drops any
    /// leftover swap state.
    /// </summary>
    public override void GainedTargeting()
    {
        base.GainedTargeting();
        UIPlayerCardClean.OnCardPressed += OnCardPressed;
        UIPlayerCardClean.OnCardBought += OnCardBought;
        UIPlayerCardSlot.OnEmptySlotPressed += OnEmptySlotPressed;
        PlayerCardContextMenu.OnCardUsePressed += OnCardUsePressed;
        InventoryEvents.Instance.OnTeamChanged += OnTeamChanged;

        UpdateDisplay(false);
        ResetSwap();

        m_PlayerGrid.Refresh();
        m_TeamDisplay.Refresh();

        // While the contract-player tutorial request is active, the grid is filtered to contract
        // cards and the premium offers are refreshed.
        if(m_FTUXRequest_ContractPlayer.IsRequestActive)
        {
            m_PlayerGrid.ActivateFilter(UIPlayerGrid.eSortType.Contract);
            m_PremiumPlayerGrid.RefreshPremiumCardOffers();
        }
    }

    public override void GainedFocus()
    {
        base.GainedFocus();

        GainedFocusCheckFTUX();
        
        // Expired premium contracts are not checked for while a tutorial sequence is running.
        if (!SingletonMonoBehaviour<FTUXManager>.Instance.IsRunning)
        {
            CheckForExpiredPremiumCards();
        }

    }

    public override void LostTargeting()
    {
        base.LostTargeting();
    }

    public override void LostFocus()
    {
        base.LostFocus();
        UIPlayerCardClean.OnCardPressed -= OnCardPressed;
        UIPlayerCardClean.OnCardBought -= OnCardBought;
        UIPlayerCardSlot.OnEmptySlotPressed -= OnEmptySlotPressed;
        PlayerCardContextMenu.OnCardUsePressed -= OnCardUsePressed;
        InventoryEvents.Instance.OnTeamChanged -= OnTeamChanged;
    }

    /// <summary>
    /// Only the first active request is handled, in the order upgrade, stamina, injury, contract.
    /// The team display's Find methods report whether they found a matching player.
    /// </summary>
    private void GainedFocusCheckFTUX()
    {
        bool hasActiveFTUX = false;
        bool isValid = true;
        if (m_FTUXRequest_PlayerUpgrade.IsRequestActive) { hasActiveFTUX = m_TeamDisplay.FindUpgradePlayer(); }
        else if (m_FTUXRequest_PlayerStamina.IsRequestActive) { hasActiveFTUX = m_TeamDisplay.FindStaminaPlayer(); }
        else if (m_FTUXRequest_PlayerInjury.IsRequestActive) { hasActiveFTUX = m_TeamDisplay.FindInjuryPlayer(); }
        else if (m_FTUXRequest_ContractPlayer.IsRequestActive)
        {
            {
                // &= does not short-circuit, so the striker search runs even when no premium
                // contract player was found. Both searches must succeed for the step to complete.
                hasActiveFTUX  = m_PremiumPlayerGrid.GetFTUXContactPlayer();
                hasActiveFTUX &= m_TeamDisplay.FindPlayerOfPosition("ST");
            }
        }
        else { isValid = false; }

        // isValid is false only when no request is active, and in that case the tutorial is left
        // untouched.
        if(isValid)
        {
            if(hasActiveFTUX)
            {
                // Did display FTUX elements, so mark FTUX as completed
                SingletonMonoBehaviour<FTUXManager>.Instance.CompleteFTUXStep();
            }
            else
            {
                // Did not find anything to dipslay, so just stop the FTUX
                SingletonMonoBehaviour<FTUXManager>.Instance.StopFTUX();
            }
        }
    }

    // ---------------------------------------------

    private void OnCardPressed(UIPlayerCardClean lCard)
    {
        // Presses arrive through a static event raised by every card, so a press on a card without
        // card data is ignored.
        if(lCard == null || lCard.GetCard == null)
        {
            return;
        }

        // Scale cards back down because they have the focused scale on them
        if (lCard.GetCard.IsPremiumCard && m_SwapMode == eSwapMode.GridToTeam)
        {
            // While a grid card waits to enter the team, premium offer cards are not used as swap
            // targets, so the press only undoes their focus scale.
            lCard.transform.localScale = Vector3.one;
            return;
        }

        // If we're in swap mode and have selected a card, no matter what card is pressed, swap it with our
        // selected one
        if(m_SwapMode != eSwapMode.Inactive)
        {
            m_SwapPlayerSound.Play();
            // The swap methods hide the waiting label again when they finish; on their early
            // return for a press on the pending card itself, ResetSwap below hides it.
            m_WaitingLabel.SetActive(true);
            // GridToTeam and Relocate are the only modes that are not Inactive, so the else branch
            // always means a move inside the team.
            if(m_SwapMode == eSwapMode.GridToTeam)
            {
                ProcessSwapGridToTeam(lCard);
            }
            else
            {
                ProcessSwapTeamToTeam(lCard);
            }

            // This also runs after a swap method returns early on the parked card itself, so
            // pressing the parked card ends swap mode without changing the team.
            ResetSwap();
            return;
        }

        // If we aren't in swap mode and pass in a locked card, we don't show the use context option,
        // and so the Show Menu doesn't get triggered. That would mean that nothing gets show,
        // but nothing would be disabled.
        m_CardSelectSound.Play();
        // Dummy cards fill open team positions. They cannot be selected, so a press only shows an
        // explanatory tooltip.
        if(lCard.GetCard.IsDummy)
        {
            ShowDummyCardTooltip();
        }
        else if (!lCard.IsLocked)
        {
            // The card's parent decides which view owns the selection, and selecting in one view
            // always deselects the other.
            if (lCard.transform.IsChildOf(m_PlayerGrid.transform))
            {
                // Ensure that all other cells in grid are not selected
                m_TeamDisplay.DeselectCard();
                m_PlayerGrid.SelectCard(lCard);
            }
            else if (lCard.transform.IsChildOf(m_TeamDisplay.transform))
            {
                m_PlayerGrid.DeselectCard();
                m_TeamDisplay.SelectCard(lCard);
            }
            else
            {
                // If we don't have a parent bucket then just assume its in the team display
                m_PlayerGrid.DeselectCard();
                m_TeamDisplay.SelectCard(lCard);
            }

            // The context menu's use button raises OnCardUsePressed, which is what starts swap
            // mode.
            DisplayContexMenu(lCard);
        }
    }

    /// <summary>
    /// Outside swap mode an empty slot press does nothing. Inside swap mode, the card view at that
    /// slot index of the team display becomes the swap target.
    /// </summary>
    private void OnEmptySlotPressed(UIPlayerCardSlot lEmptySlot)
    {
        if(m_SwapMode != eSwapMode.Inactive)
        {
            if(m_SwapMode == eSwapMode.GridToTeam)
            {
                ProcessSwapGridToTeam(m_TeamDisplay.PlayerDisplays[lEmptySlot.SlotIndex]);
            }
            else
            {
                ProcessSwapTeamToTeam(m_TeamDisplay.PlayerDisplays[lEmptySlot.SlotIndex]);
            }

            ResetSwap();
        }
    }

    private void DisplayContexMenu(UIPlayerCardClean lCard)
    {
        m_ContextMenu.ShowMenu(lCard, PlayerCardContextMenu.eUseState.Swap);
    }

    /// <summary>
    /// Nothing is shown if no tooltip controller is assigned.
    /// </summary>
    private void ShowDummyCardTooltip()
    {
        if (this.m_TooltipController != null)
        {
            string tooltip = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tooltip_DummyCardSwap);
            this.m_TooltipController.TooltipText.SetText("DummyCardSwap",tooltip );
            this.m_TooltipController.TooltipText.Show();
        }
    }
    // ---------------------------------------------

    private void OnCardUsePressed(UIPlayerCardClean lCard)
    {
        // Global card pressed was used to activate the swap
        m_SwapMode = BigDataController.Instance.PlayerData.IsInActiveTeam(lCard.GetCard) ? eSwapMode.Relocate : eSwapMode.GridToTeam;
        // The mode is set before AssignCard because AssignCard's Relocate branch reads it.
        AssignCard(lCard);
    }

    /// <summary>
    /// A bought premium offer goes straight into GridToTeam swap mode. It is then added to the card
    /// inventory as a premium item of its own tier with a duplicate count of zero.
    /// </summary>
    private void OnCardBought(UIPlayerCardClean lPremiumCard)
    {
        // Global card pressed was used to activate the swap
        m_SwapMode = eSwapMode.GridToTeam;
        lPremiumCard.GetCard.IsPremiumCard = true;
        
        AssignCard(lPremiumCard);
        FTUXButton lFTUXButton = lPremiumCard.GetComponent<FTUXButton>();
        if(lFTUXButton != null)
        {
            lFTUXButton.IgnoreEvent = true;
        }

        m_PremiumPlayerGrid.RefreshGridAfterPurchase(lPremiumCard.GetCard);

        // Add premium item to inventory
        CardInventoryItemExtraData extraData = new CardInventoryItemExtraData();
        extraData.cardTier = lPremiumCard.GetCard.Tier;
        extraData.duplicateCount = 0;
        BigDataController.Instance.PlayerInventory.CardInventory.AddPremiumItem(lPremiumCard.GetCard, extraData);
    }

    /// <summary>
    /// Parks the card under the swap anchor and switches the page into swap mode: the cancel
    /// blocker appears, team cards shake, and the top bar, player grid and nav bar are hidden.
    /// ResetSwap reverses each of these steps.
    /// </summary>
    private void AssignCard(UIPlayerCardClean lCard)
    {
        m_SwapCard = lCard;
        Generic.ObjectAttach(m_SwapCard.transform, m_SwapModeAnchor);
        // NGUI is told that the card's parent changed, so its widgets update to the anchor's
        // hierarchy.
        NGUITools.MarkParentAsChanged(m_SwapCard.gameObject);
        m_SelectPlayerSound.Play();
        m_CancelSwapBlocker.SetActive(true);
        m_TeamDisplay.SetContentsShaking(true);
        m_TopBar.SetActive(false);
        m_PlayerGrid.gameObject.SetActive(false);
        m_SwapModeGroup.SetActive(true);
        // Nav Bar
        GetMainMenu.DisplayNavBar(false);

        // In Relocate mode the other team cards shake, but the parked card, which came from the
        // team display, is stilled.
        if(m_SwapMode == eSwapMode.Relocate)
        {
            m_SwapCard.SetShaking(false);
        }
    }

    /// <summary>
    /// Called from the cancel button. It does nothing outside swap mode.
    /// </summary>
    private void CancelSwap()
    {
        // Premium packs force the user to play the premium card
        if(m_FTUXRequest_ContractPlayer.IsSequenceActive)
        {
            return;
        }

        if(m_SwapMode != eSwapMode.Inactive)
        {
            ResetSwap();
        }
    }

    /// <summary>
    /// Restores the page after a swap or cancel, re-enables the scroll view, clears the selection
    /// in both views and refreshes the grid.
    /// </summary>
    private void ResetSwap()
    {
        m_ScrollView.enabled = true;
        m_TopBar.SetActive(true);
        GetMainMenu.DisplayNavBar(true);
        m_CancelSwapBlocker.SetActive(false);
        m_WaitingLabel.SetActive(false);
        m_TeamDisplay.SetContentsShaking(false);
        m_SwapModeGroup.SetActive(false);
        DeselectCard();
        m_SwapCard = null;
        m_SwapMode = eSwapMode.Inactive;
        m_PlayerGrid.gameObject.SetActive(true);
        m_PlayerGrid.Refresh();
    }

    /// <summary>
    /// Scans the active team in order and stops at the first premium card, other than an FTUX_Use
    /// contract, whose contract end is at or before now. That card gets a refill popup and the
    /// method returns true; it returns false when nothing has expired.
    /// </summary>
    public bool CheckForExpiredPremiumCards()
    {
        List<Card> lActiveCards = new List<Card>();
        BigDataController.Instance.PlayerData.GetActiveCards(ref lActiveCards);        
        bool lShowedPopup = false;
        Card lCard = null;

        for(int i = 0; i < lActiveCards.Count; i++)
        {
            // Active boosts are cleared on every card visited, up to and including the expired
            // card that stops the scan.
            lActiveCards[i].ActiveBoosts.Clear();

            if (lActiveCards[i].IsPremiumCard && lActiveCards[i].ContractType != UIPlayerCardClean.eContractType.FTUX_Use.ToString())
            {
                // Create time span object            
                TimeSpan lPremiumTimeSpan = GSTime.Convert(lActiveCards[i].PremiumDuration) - GameController.Instance.UtcNow;
                // For example, a contract ending at 12:00 UTC and checked at 12:05 gives -300
                // seconds, so it counts as expired. A result of exactly zero also counts.
                if (lPremiumTimeSpan.TotalSeconds <= 0)
                {
                    lShowedPopup = true;
                    lCard = lActiveCards[i];
                    // The team index is stored on the card so that RefillCallback can find the
                    // same slot in a fresh list and in the team display.
                    lCard.GridSlot = i;
                    SingletonMonoBehaviour<UI>.Instance.GetScreen<PremiumContractRefillPopup>().ShowRefillMenu(lCard, RefillCallback);
                    break;
                }
            }
        }

        // Only one popup is opened per call, because the scan breaks at the first expired card.
        return lShowedPopup;
    }


    /// <summary>
    /// Handles the refill popup's answer for the card found by CheckForExpiredPremiumCards. It then
    /// calls that check again, so several expired cards are prompted for one after another.
    /// </summary>
    public void RefillCallback(Card lCard, bool lPurchased)
    {
        List<Card> lActiveCardsList = new List<Card>();
        BigDataController.Instance.PlayerData.GetActiveCards(ref lActiveCardsList);

        // If the refill was declined, the card is removed from the inventory and its team slot
        // becomes the dummy card, so the position shows as open.
        if (!lPurchased)
        {
            BigDataController.Instance.PlayerInventory.CardInventory.RemoveItem(lCard.Data, lCard.Tier, true);
            // GridSlot indexes the freshly fetched list, so this step depends on the team order
            // being unchanged since the check.
            lActiveCardsList[lCard.GridSlot] = Card.DUMMY_CARD;

            BigDataController.Instance.PlayerData.SetActiveCards(lActiveCardsList);
            InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_MISC_PLAYER_DATA_CHANGE);
        }
        else
        {
            // Card is already added so just save data
            BigDataController.Instance.PlayerData.SetActiveCards(lActiveCardsList);
            // Have to post an on card play event to kick off the vox
            InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_NEW_CARD_SEEN, lActiveCardsList[0]);
        }


        
        // Update the cards in the team grid
        m_TeamDisplay.PlayerDisplays[lCard.GridSlot].Init(lActiveCardsList[lCard.GridSlot]);

        // Update the player grid to move the card back to its slot
        m_PlayerGrid.Refresh();
        // Before this refresh, the team display slot at GridSlot has already been re-initialised
        // from the saved list. After both views refresh, the next expired-card check runs.
        m_TeamDisplay.Refresh();

        // Check for more expired cards
        CheckForExpiredPremiumCards();
    }



    /// <summary>
    /// Stops the team cards shaking and clears the selection in both views.
    /// </summary>
    public void DeselectCard()
    {
        m_TeamDisplay.SetContentsShaking(false);
        m_PlayerGrid.DeselectCard();
        m_TeamDisplay.DeselectCard();
    }

    /// <summary>
    /// Raised by InventoryEvents while this page has focus.
    /// </summary>
    public void OnTeamChanged()
    {
        UpdateDisplay(m_EmblishChange);
    }

    /// <summary>
    /// Completes a swap from outside the team. The parked card replaces the target in the saved
    /// active-card list, and the two card views exchange their card data.
    /// </summary>
    private void ProcessSwapGridToTeam(UIPlayerCardClean lTargetCard)
    {
        if(lTargetCard == m_SwapCard)
        {
            return;
        }

        // Create a list of the cards of the team, updating the card being swapped in
        List<Card> lNewActiveCards = new List<Card>();
        BigDataController.Instance.PlayerData.GetActiveCards(ref lNewActiveCards);
        // The target is matched by ID, tier and premium flag. If it is not in the active list, the
        // list is saved unchanged while the views still exchange cards.
        int lTargetIndex = GetCardIndex(lNewActiveCards, lTargetCard.GetCard);
        if(lTargetIndex >= 0)
        {
            lNewActiveCards[lTargetIndex] = m_SwapCard.GetCard;
        }

        // This is read before the views exchange data, because afterwards lTargetCard shows the
        // incoming card.
        bool lTargetIsDummy = lTargetCard.GetCard.IsDummy;

        // After the two Init calls, m_SwapCard displays the card that left the team and
        // lTargetCard displays the card that entered it.
        Card lTempDisplay = m_SwapCard.GetCard;
        m_SwapCard.Init(lTargetCard.GetCard);
        lTargetCard.Init(lTempDisplay);

        // This makes the next OnTeamChanged play the position sounds.
        m_EmblishChange = true;//turns to true only if the swipe finish

        BigDataController.Instance.PlayerData.SetActiveCards(lNewActiveCards);

        NotifyOnSuccessCardSwap(m_SwapCard, lTargetCard);

        // For a premium card, the grid is rebuilt from the inventory, and the parked view, which
        // now shows the displaced card, is destroyed. The premium offer swap flag is also cleared.
        if (lTempDisplay.IsPremiumCard)
        {
            // Need to repopulate inventory or else card will still show up
            m_PlayerGrid.PopulateFromData(BigDataController.Instance.PlayerInventory);

            Destroy(m_SwapCard.gameObject);
            PremiumCardOfferUtility.IsSwapping = false;
        }
        else if (lTargetIsDummy)
        {
            m_PlayerGrid.PopulateFromData(BigDataController.Instance.PlayerInventory);
        }
        
		bool[] isValid 
			= TeamManagementController.Instance.ValidForFormationDetailed(BigDataController.Instance.PlayerData.UserFormation);
        m_WaitingLabel.SetActive(false);
    }

    /// <summary>
    /// Moves a card within the team. The parked card and the target exchange indices in the saved
    /// list and exchange their displayed data.
    /// </summary>
    private void ProcessSwapTeamToTeam(UIPlayerCardClean lTargetCard)
    {
        // Selected target card
        if(lTargetCard == m_SwapCard)
        {
            return;
        }

        // Prevent deselecting card due to two clicks
        m_TeamDisplay.DeselectCard(false);

        // Create a list of the cards of the team, updating the positions of the cards
        List<Card> lNewActiveCards = new List<Card>();
        BigDataController.Instance.PlayerData.GetActiveCards(ref lNewActiveCards);
        // The index of the parked card in the saved team, found by the same ID, tier and premium
        // match.
        int lSourceIndex = GetCardIndex(lNewActiveCards, m_SwapCard.GetCard);

        // The target is found with the same ID, tier and premium test as GetCardIndex, and only
        // the first match is swapped.
        for(int i=0; i < lNewActiveCards.Count ; i++)
        {
            // Check through the list of active cards to find the target card
            // in order to swap it with the selected card
            if(lNewActiveCards[i].ID == lTargetCard.GetCard.ID &&
               lNewActiveCards[i].Tier == lTargetCard.GetCard.Tier && 
               lNewActiveCards[i].IsPremiumCard == lTargetCard.GetCard.IsPremiumCard)
            {
                // Update the dummycard info
                if (lTargetCard.GetCard.IsDummy)
                {
                    // A dummy moving into the source slot is recreated for that slot's formation
                    // position, so it shows the position it now fills.
                    BriviRix.Formation formation = BigDataController.Instance.PlayerData.UserFormation;
                    BriviRix.Formation.Position fPosition = formation.Positions[lSourceIndex];
                    lTargetCard.Init(Card.CreateDummyCard(fPosition.PositionAbbreviation));
                }

                // For example, a parked card at index 2 and a target at index 5 end with the
                // target's card at 2 and the parked card at 5.
                lNewActiveCards[i] = m_SwapCard.GetCard;
                lNewActiveCards[lSourceIndex] = lTargetCard.GetCard;

                Card lTempDisplay = m_SwapCard.GetCard;
                m_SwapCard.Init(lTargetCard.GetCard);
                lTargetCard.Init(lTempDisplay);

                break;
            }
        }

        // The flag is set and the list saved even when no target matched; in that case the list is
        // saved unchanged.
        m_EmblishChange = true;
        BigDataController.Instance.PlayerData.SetActiveCards(lNewActiveCards);

        NotifyOnSuccessCardSwap(m_SwapCard, lTargetCard);

        m_WaitingLabel.SetActive(false);
    }

    /// <summary>
    /// Returns the first index whose card matches lCard by ID, tier and premium flag, skipping null
    /// entries, or -1 if none matches. Tier and the premium flag distinguish entries that share an
    /// ID.
    /// </summary>
    private int GetCardIndex(List<Card> lActiveTeam, Card lCard)
    {
        for(int i=0; i < lActiveTeam.Count; i++)
        {
            if(lActiveTeam[i] != null &&
               lActiveTeam[i].ID == lCard.ID &&
               lActiveTeam[i].Tier == lCard.Tier && 
               lActiveTeam[i].IsPremiumCard == lCard.IsPremiumCard)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Recomputes the displayed team level and the per-position validity. With
    /// lAllowFullEmbelishments it also plays position sounds. Both bonus groups end up hidden
    /// whatever the result.
    /// </summary>
    private void UpdateDisplay(bool lAllowFullEmbelishments)
    {
        // Cleared first so that a swap's embellishment applies to one update only.
        m_EmblishChange = false;

        int previousTeamLevel = m_OverallTeamLevel.DisplayedLevel;
        int newTeamLevel = TeamManagementController.Instance.CalculateTeamValue();
        Card.eTier lTeamTier = TeamManagementController.Instance.CalculateCardTierValue();

        m_OverallTeamLevel.SetLevel(newTeamLevel, false, false);

        // currentPositions holds one flag per formation position. hasBonus ends true only if every
        // flag is true.
        bool[] currentPositions = TeamManagementController.Instance.ValidForFormationDetailed(BigDataController.Instance.PlayerData.UserFormation);
        bool previousBonus = m_FormationBonusGroup.activeInHierarchy;
        bool hasBonus = true;
       
        bool isGoodPosition = false;
        bool isBadPosition = false;
        for (int i = 0; i < currentPositions.Length; i++)
        { 
            if(!currentPositions[i])
            {
             hasBonus = false;
            }
           // With embellishments, good and bad results are gathered across all positions. For
           // example, [true, false, true] sets both, so each sound plays once.
           if(lAllowFullEmbelishments)
           {
                if (currentPositions[i])
                {
                    isGoodPosition = true;
                }
                else
                {
                    isBadPosition = true;
                }
           }
        }
        if(isGoodPosition)
        {
            m_GoodPositionSound.Play(); 
        }
        if(isBadPosition)
        {
            m_BadPositionSound.Play();
        }
        m_FormationBonusGroup.SetActive(false);
        m_FormationBonusNotActive.SetActive(false);

        m_PositionStates = currentPositions;
	}

    private UIPlayerCardClean FindCardFromPlayerGrid(string lPosition)
    {
        for(int i = 0, lLength = m_PlayerGrid.CardCount; i < lLength; i++)
        {
            UIPlayerCardClean lTempCard = m_PlayerGrid.GetCard(i);
            if(lTempCard.GetCard.Position.Equals("MF"))
            {
                return lTempCard;
            }
        }

        return null;
    }


    /// <summary>
    /// Fires the static OnCardSwap only when something is subscribed and both views exist. By this
    /// point, the first view shows the card the parked one was exchanged with.
    /// </summary>
    private void NotifyOnSuccessCardSwap(UIPlayerCardClean lSwappedToCard, UIPlayerCardClean lSwappedFromCard)
    {
        if(OnCardSwap != null && lSwappedToCard != null && lSwappedFromCard != null)
        {
            OnCardSwap(lSwappedToCard, lSwappedFromCard);
        }
    }

    /// <summary>
    /// Only HAS_DUMMY_CARDS shows a tooltip. HAS_INJURED_CARDS falls through to default and only
    /// logs.
    /// </summary>
    public void ProcessTeamValidationReason(TeamManagementController.eTeamValidationReason lTeamValidationReason)
    {
        switch (lTeamValidationReason)
        {
            case TeamManagementController.eTeamValidationReason.HAS_DUMMY_CARDS: ShowCannotPlayDummyCardTooltip(); break;
            case TeamManagementController.eTeamValidationReason.HAS_INJURED_CARDS:
            default: Debug.Log("nothing happening!"); break;
        }
    }

    private void ShowCannotPlayDummyCardTooltip()
    {
        if (this.m_TooltipController != null)
        {
            string tooltip = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Cannot_Play_SlotOpen);
            this.m_TooltipController.TooltipText.SetText("TutorialInvalidCardSwapAction", tooltip);
            this.m_TooltipController.TooltipText.Show();
        }
    }

    // ---------------------------------------------
    // Menu Events

    private void MenuEvent_OnFormationSelection()
    {
        // Choosing a formation always plays the position sounds.
        UpdateDisplay(true);
    }

    // ---------------------------------------------
    // Button Events

    public void ButtonEvent_CancelSwapMode()
    {
        CancelSwap();
    }


    // ---------------------------------------------
    // Subscriptions

    private void Event_OnActiveClubChange(ActiveTeamData lActiveTeamData)
    {
        // Club changes and new cards rebuild both views without touching the selection or the swap
        // state.
        RefreshData();
    }

    private void Event_OnNewCard(Card lCard)
    {
        RefreshData();
    }

    // ---------------------------------------------

    private void ButtonEvent_ShowStarRatingDetailPopup()
    {
    }

    public void ButtonEvent_ShowFormationsMenu()
    {
        SingletonMonoBehaviour<UI>.Instance.GetScreen<FormationsPopup>().ShowMenu();
    }
    
	// ---------------------------------------------
	// Refreshmechanisms

    private void RefreshData()
    {
        m_PlayerGrid.PopulateFromData(BigDataController.Instance.PlayerInventory);
        m_TeamDisplay.PopulateFromData(BigDataController.Instance.PlayerData);
    }

    public void OpenMiniShop()
    {
        SingletonMonoBehaviour<UI>.Instance.GetScreen<MiniShopPopup>().ShowMenu();
    }

    /// <summary>
    /// Uses the same team display searches that GainedFocusCheckFTUX uses for its tutorial
    /// requests.
    /// </summary>
    public bool HasInjuredPlayer ()
    {
       return m_TeamDisplay.FindInjuryPlayer();
    }

    public bool HasLowStaminaPlayer()
    { 
       return m_TeamDisplay.FindStaminaPlayer();
    }


}
