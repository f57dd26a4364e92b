/*
 * Drives the first-time tutorial on the main menu by listening to UI events and showing or hiding
 * tutorial pointers, a character prompt and object highlights according to the flags in the
 * player's FTUX progress. Init must run once, after the main menu screen exists, to cache the
 * menu, its three swipe panels and the character prompt and to subscribe every handler, because
 * the handlers use these cached fields without null checks. A screen being shown re-evaluates the
 * whole tutorial state, and hiding a popup repeats that evaluation for the screen now on top.
 * Panel swipes, card selection, loot and purchase events each react to a single step, and some of
 * them set progress flags such as HasSwappedCard and HasCollectedFreeCash.
 */
using System.Collections;
using System.Collections.Generic;
using BrivaRo.Utility;
using UnityEngine;
using EvneDor.Store.Core;

public static class FTUXUtility
{
    /// <summary>
    /// Cached by Init and null until then; the event handlers dereference these without checking.
    /// </summary>
    private static UICharacterPrompt m_CharacterPrompt;
    private static MainMenu m_MainMenu;
    private static SwipePanelMatch m_MatchPanel;
    private static SwipePanelStore m_StorePanel;
    private static SwipePanelTeam m_TeamPanel;

    /// <summary>
    /// Guards Init so repeated calls neither re-cache the objects nor subscribe the handlers a
    /// second time.
    /// </summary>
    private static bool m_Initialized;
    /// <summary>
    /// The panel the swipe menu is focused on, or the panel it is moving toward when none is
    /// focused; null before Init has cached the main menu.
    /// </summary>
    private static UISwipeMenuPanel SwipeTarget
    {
        get
        {
            if (m_MainMenu == null)
            {
                return null;
            }
            return m_MainMenu.SwipeMenu.FocusedPanel ?? m_MainMenu.SwipeMenu.TargetPanel;
        }
    }

    public static void Init()
    {
        if (!m_Initialized)
        {
            m_MainMenu = UI.Instance.GetScreen<MainMenu>();
            // Passing true also finds panels whose objects are inactive, so they can be cached
            // before the menu switches them on.
            m_MatchPanel = m_MainMenu.GetComponentInChildren<SwipePanelMatch>(true);
            m_StorePanel = m_MainMenu.GetComponentInChildren<SwipePanelStore>(true);
            m_TeamPanel = m_MainMenu.GetComponentInChildren<SwipePanelTeam>(true);
            m_CharacterPrompt = Object.FindObjectOfType<UICharacterPrompt>();

            // No handler subscribed here is removed anywhere in this class.
            UIScreen.OnUiScreenHide += Event_OnUiScreenHiden;
            UIScreen.OnUiScreenShow += Event_OnUiScreenShown;

            UILootItem.OnLootItemLanded += Event_OnLootItemLanded;
            UILootItem.OnLootUnlockStarted += Event_OnLootUnlockStarted;
            UICurrencyStoreGroup.OnCurrencyItemPurchased += Event_OnCurrencyItemPurchased;
            UIPlayerCard.OnCardUsePressed += Event_OnCardUsePressed;
            SwipePanelTeam.OnCardSwap += Event_OnCardSwap;
            m_MainMenu.SwipeMenu.OnFocusChangeStarted += Event_OnSwipeMenuRetargeting;
            // The player grid and the team display both route their selections to the same
            // handler.
            m_TeamPanel.PlayerGrid.OnSelectionChanged += Event_OnPlayerSelectionChanged;
            m_TeamPanel.TeamDisplay.OnSelectionChanged += Event_OnPlayerSelectionChanged;

            m_Initialized = true;
        }
    }

    /// <summary>
    /// Match is always enabled; Store opens once free cash is collected, the first pack is opened,
    /// or the tutorial upgrade pack is unlocking or ready to open; Team opens only after the first
    /// pack is opened.
    /// </summary>
    private static void SetMainMenuActivePanels()
    {
        m_MainMenu.SetMenuActive("MatchPanel", true);
        m_MainMenu.SetMenuActive("StorePanel", (SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasCollectedFreeCash || SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasOpenedFirstPack || SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.IsPackOpeningOrReadyToOpen(typeof(TutorialUpgradePack))));
        m_MainMenu.SetMenuActive("TeamPanel", SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasOpenedFirstPack);
    }

    /// <summary>
    /// Each branch records whether it showed a pointer or the character prompt, and whatever was
    /// not shown is hidden at the end, so a hint left over from an earlier step is cleared.
    /// </summary>
    private static void Event_OnUiScreenShown(UIScreen lScreen)
    {
        bool shownPointer = false;
        bool shownCharacter = false;
        FTUXProgress progress = SingletonMonoBehaviour<BigDataController>.Instance.FTUX;
        // Returning here skips the final hide step, so hints already on screen stay when there is
        // no progress object.
        if (progress == null)
        {
            return;
        }

        if (lScreen == m_MainMenu)
        {
            // Prioritize tutorial tasks, dummy cards
            SetMainMenuActivePanels();

            // Before the first swap, slot 4 of the active team is forced to a dummy card;
            // Event_OnCardSwap only completes the swap step when the swap lands on a dummy.
            if (!progress.HasSwappedCard && progress.HasReceivedUpgradePack)
            {
                // Ensure dummy
                List<Card> activeCards = new List<Card>();
                SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.GetActiveCards(ref activeCards);
                // Index 4 is the fifth slot, so the active team must hold at least five cards
                // here.
                if (!activeCards[4].IsDummy)
                {
                    activeCards[4] = Card.CreateDummyCard(activeCards[4].Position);
                    SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.SetActiveCards(activeCards);
                    SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.SetActiveClub((int)FixtureType.SevenASide);
                }
            }

            // The store nudge is skipped when the store panel is inactive or already the swipe
            // target.
            if (!progress.HasCollectedFreeCash && m_StorePanel.gameObject.activeInHierarchy && !IsSwipMenuTarget(m_StorePanel.gameObject))
            {                
                SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("Nav_StorePanel");
                m_CharacterPrompt.ShowPromptMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_Store_Heading),
                    SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_Store));
                shownPointer = shownCharacter = true;
            }

            // Checked after the store hint, so if both apply, the team prompt and pointer are the
            // last ones shown.
            if (progress.HasOpenedFirstPack && !progress.HasPerformedFirstUpgrade && !IsSwipMenuTarget(m_TeamPanel.gameObject))
            {
                m_CharacterPrompt.ShowPromptMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_Player_Upgrade_Heading),
                    SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_Player_Upgrade));
                SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("Nav_TeamPanel");
                shownPointer = shownCharacter = true;
            }

            if (progress.HasOpenedFirstPack && progress.HasPerformedFirstUpgrade && !progress.HasSwappedCard && !IsSwipMenuTarget(m_TeamPanel.gameObject))
            {
                // Go to team
                SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("Nav_TeamPanel");
                shownPointer = true;
            }

            // While on the store after collecting cash but before opening the pack, points the
            // player back toward the match panel.
            if (IsSwipMenuTarget(m_StorePanel.gameObject) && progress.HasCollectedFreeCash && !progress.HasOpenedFirstPack)
            {                
                SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("Nav_MatchPanel");
                shownPointer = true;
            }

            // These later checks run only if nothing earlier showed a pointer and take their
            // result from the called method, so a false return lets the next check try.
            if (!shownPointer && IsSwipMenuTarget(m_MatchPanel.gameObject) && progress.HasCollectedFreeCash && !progress.HasOpenedFirstPack)
            {
                shownPointer = m_MatchPanel.TriggerHandsOnTarget();
            }

            if (!shownPointer && IsSwipMenuTarget(m_TeamPanel.gameObject) && progress.HasOpenedFirstPack)
            {
                shownPointer = SetTeamPanelPointerIfNecessary();
            }

            // Reached when the first upgrade is done; if the previous check also ran and found no
            // marker, the same lookup simply runs again.
            if (!shownPointer && IsSwipMenuTarget(m_TeamPanel.gameObject) && progress.HasPerformedFirstUpgrade)
            {
                shownPointer = SetTeamPanelPointerIfNecessary();
            }
        }
        else if (lScreen is PackContentsPopup)
        {
            // Clears any loot highlight still shown from the main menu.
            SingletonMonoBehaviour<UIObjectHighlighter>.Instance.Hide();
            if (!SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasOpenedFirstPack)
            {
                SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("Contents_Open");
                shownPointer = true;
            }
        }
        else if (lScreen is CardInfoScreen)
        {
            CardInfoScreen screen = (lScreen as CardInfoScreen);
            if (!progress.HasPerformedFirstUpgrade)
            {
                SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("CardInfo_Upgrade");
                shownPointer = true;
            }
            else
            {
                string focus = string.Empty;

                // Injury takes precedence over stamina; if neither applies, focus stays empty,
                // which clears the screen's focus and leads to HideAll below.
                if (!progress.HasAppliedInjuryHeal && screen.SelectedCard.Injury != null)
                {
                    focus = "MedicFocus";
                    SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("Tutorial_Medic");
                }
                else if (!progress.HasAppliedFirstStaminaBoost && screen.SelectedCard.Injury == null && screen.SelectedCard.CurrentStamina / screen.SelectedCard.MaxStamina <= 0.25f)
                {
                    // The stamina hint needs a ratio at or below a quarter, for example 20 of 80
                    // gives 0.25 and qualifies.
                    focus = "StaminaFocus";
                    SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("Tutorial_Stamina");
                }

                screen.SetFocusForFTUX(focus);
                shownPointer = !string.IsNullOrEmpty(focus);
            }
        }
        if (!shownPointer)
        {
            SingletonMonoBehaviour<TutorialPointer>.Instance.HideAll();
        }

        if (!shownCharacter)
        {
            m_CharacterPrompt.Hide();
        }
    }

    private static bool IsSwipMenuTarget(GameObject lObject)
    {
        return (SwipeTarget != null && SwipeTarget.gameObject == lObject);
    }

    /// <summary>
    /// When a popup closes, the screen beneath is treated as shown again so its hints are
    /// re-evaluated.
    /// </summary>
    private static void Event_OnUiScreenHiden(UIScreen lScreen)
    {
        if (lScreen.m_Popup)
        {
            // If the top screen is not a UIScreen, the cast gives null, which matches no screen
            // branch, so all pointers and the prompt are hidden.
            Event_OnUiScreenShown(UIScreenBase.TopScreen as UIScreen);
        }

        if (lScreen is InjuryReportPopup)
        {
            if (!SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasAppliedInjuryHeal)
            {
                SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("Nav_TeamPanel");
            }
        }
        else if (lScreen is PackContentsPopup)
        {
            // Replays the landing event for the first loot slot so the win-packs highlight can
            // return after the contents popup closes.
            UILootItem item = m_MatchPanel.GetLootItemAtIndex(0);
            if (item != null)
            {
                Event_OnLootItemLanded(0, item);
            }
        }
        else if (lScreen is CardInfoScreen)
        {
            TryShowTutorialEnd();
        }
    }

    /// <summary>
    /// During the upgrade step it points at the selected card only if it can be upgraded and falls
    /// back to the team panel's required marker when nothing is selected; during the swap step it
    /// points at a selected real card that is not yet in the active team.
    /// </summary>
    private static void Event_OnPlayerSelectionChanged(UIPlayerCard lSelection)
    {
        if (SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasOpenedFirstPack && !SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasPerformedFirstUpgrade)
        {
            if (lSelection == null)
            {
                SetTeamPanelPointerIfNecessary();
            }
            else if (lSelection.IsUpgradable())
            {
                SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer(lSelection.SelectedPointerMarker);
            }
            else
            {
                SingletonMonoBehaviour<TutorialPointer>.Instance.HideAll();
            }
        }
        else if (!SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasSwappedCard)
        {
            if (lSelection != null && !lSelection.Card.IsDummy)
            {                
                if (!SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.IsInActiveTeam(lSelection.Card))
                {
                    m_CharacterPrompt.Hide();
                    SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer(lSelection.SelectedPointerMarker);
                    Vector3 p = lSelection.SelectedPointerMarker.transform.localPosition;
                    // After showing the pointer, the marker is moved to a fixed local y of -50.
                    p.y = -50;
                    lSelection.SelectedPointerMarker.transform.localPosition = p;
                }
            }
            else
            {
                SingletonMonoBehaviour<TutorialPointer>.Instance.HideAll();
            }
        }
    }

    private static void Event_OnCardUsePressed(UIPlayerCard lCard)
    {
        // Diversion: Tell the player where to go (and continue to go) if they check a player card
        if (lCard != null && !SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasSwappedCard)
        {
            SetTeamPanelPointerIfNecessary();
        }
    }

    /// <summary>
    /// Completes the swap step only when the card swapped to is the dummy placeholder; the end
    /// check runs after a one-second delay on the data controller, since this static class cannot
    /// start coroutines itself.
    /// </summary>
    private static void Event_OnCardSwap(UIPlayerCard lSwappedToCard, UIPlayerCard lSwappedFromCard)
    {
        if (!SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasSwappedCard && lSwappedToCard.Card.IsDummy)
        {
            SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasSwappedCard = true;
            SingletonMonoBehaviour<BigDataController>.Instance.StartCoroutine(DelayShowTutorialEnd());            
        }
    }

    private static IEnumerator DelayShowTutorialEnd()
    {
        yield return new WaitForSeconds(1.0f);
        TryShowTutorialEnd();
        yield return null;
    }

    /// <summary>
    /// Only records the completion flag, once both the upgrade and swap steps are done; nothing
    /// visible is shown here.
    /// </summary>
    private static void TryShowTutorialEnd()
    {
        if (SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasPerformedFirstUpgrade && SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasSwappedCard && !SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasTutorialCompletePromptShown)
        {
			SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasTutorialCompletePromptShown = true;
        }
    }

    /// <summary>
    /// Returns whether a pointer was shown, which callers use to decide whether other hints should
    /// be hidden.
    /// </summary>
    private static bool SetTeamPanelPointerIfNecessary()
    {
        TutorialPointerMarker markerToPointAt = m_TeamPanel.GetRequireTutorialPointerMarker();

        if (markerToPointAt != null)
        {
            SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer(markerToPointAt);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides the navigation pointer belonging to the panel being swiped to, matching the panel by a
    /// substring of its name.
    /// </summary>
    private static void Event_OnSwipeMenuRetargeting(UISwipeMenuPanel lTargetPanel)
    {
        SingletonMonoBehaviour<UIObjectHighlighter>.Instance.Hide();

        if (lTargetPanel.name.Contains("StorePanel"))
        {
            if (SingletonMonoBehaviour<TutorialPointer>.Instance.IsMarkerActive("Nav_StorePanel"))
            {
                SingletonMonoBehaviour<TutorialPointer>.Instance.Hide("Nav_StorePanel");
                m_CharacterPrompt.Hide();
            }
        }
        else if (lTargetPanel.name.Contains("TeamPanel"))
        {
            if (SingletonMonoBehaviour<TutorialPointer>.Instance.IsMarkerActive("Nav_TeamPanel"))
            {
                SingletonMonoBehaviour<TutorialPointer>.Instance.Hide("Nav_TeamPanel");
            }

            // On the team panel the prompt is always hidden and the panel's own required marker,
            // if any, takes over from the navigation pointer.
            m_CharacterPrompt.Hide();
            SetTeamPanelPointerIfNecessary();
        }
        else if (lTargetPanel.name.Contains("MatchPanel"))
        {
            if (SingletonMonoBehaviour<TutorialPointer>.Instance.IsMarkerActive("Nav_MatchPanel"))
            {
                SingletonMonoBehaviour<TutorialPointer>.Instance.Hide("Nav_MatchPanel");
                m_CharacterPrompt.Hide();
            }

            // The match panel decides itself whether its hands-on hint is shown.
            m_MatchPanel.TriggerHandsOnTarget();
        }
    }

    /// <summary>
    /// Highlights the first loot slot and shows the win-packs prompt only for the tutorial pack
    /// before it starts unlocking or becomes openable, and before free cash is collected or the
    /// first pack is opened.
    /// </summary>
    private static void Event_OnLootItemLanded(int lIndex, UILootItem lLootItem)
    {
        if (!SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasOpenedFirstPack && lIndex == 0 && lLootItem.PackData is TutorialUpgradePack &&
            !SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasCollectedFreeCash && !lLootItem.PackData.UnlockInProgress && !lLootItem.PackData.AvailbleToOpen)
        {
            SingletonMonoBehaviour<UIObjectHighlighter>.Instance.AddObject(lLootItem.gameObject);
            SingletonMonoBehaviour<UIObjectHighlighter>.Instance.Show();
            m_CharacterPrompt.ShowPromptMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_WinPacks_Heading),
                SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_WinPacks));
        }
    }

    /// <summary>
    /// Unlocking the tutorial pack enables the store panel straight away and points the player
    /// there, ahead of the store's usual enabling rule.
    /// </summary>
    private static void Event_OnLootUnlockStarted(int lIndex, UILootItem lLootItem)
    {
        if (lLootItem.PackData is TutorialUpgradePack)
        {
            m_MainMenu.SetMenuActive("StorePanel", true);
            SingletonMonoBehaviour<TutorialPointer>.Instance.ShowPointer("Nav_StorePanel");
            m_CharacterPrompt.ShowPromptMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_Store_Heading),
                SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_Store));
        }
    }

    /// <summary>
    /// The purchase is matched by exact name; collecting the free cash pack ends the store step and
    /// clears its highlight.
    /// </summary>
    private static void Event_OnCurrencyItemPurchased(StoreItem lStoreItem)
    {
        if (lStoreItem.Name.Equals("FreeCashPack"))
        {
            SingletonMonoBehaviour<UIObjectHighlighter>.Instance.Hide();
            SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasCollectedFreeCash = true;
        }
    }
}
