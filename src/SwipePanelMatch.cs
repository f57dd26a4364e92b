using UnityEngine;
using AdvancedInspector;
using System;
using System.Collections.Generic;
using IxmeZa;

/// <summary>
/// SwipePanel: Match
/// </summary>
public class SwipePanelMatch : SwipePanelBase
{
    #region Serialised Unity Inspector Fields

    [SerializeField] private LeagueProgressDisplay m_LeagueProgressDisplay;
    [SerializeField] List<GameObject> m_InventorySlots = new List<GameObject>();
    [SerializeField] GameObject m_LootSamplePrefab;
    [SerializeField] UILabel m_ProfileName;
    [SerializeField] UITexture m_ProfilePicture;
    [SerializeField, Tooltip("Root object containing challenge and free pack displays, disabled until after the tutorial is complete.")] GameObject m_BonusPacks;

    [Header("Sounds"), SerializeField] private FFSoundMarker m_PackRewardSFX;

    [Header("Misc"), SerializeField, Tooltip("Tooltip Controller in the scene")]
    private TooltipController m_TooltipController;

    #endregion


    List<UILootItem> m_UILootItemPacks = new List<UILootItem>();
    List<BoosterPack> m_LootInventory = new List<BoosterPack>();

    /// <summary>
    /// Returns text that is currently being displayed in the label.
    /// Used to check if we already have the label text, before setting it.
    /// </summary>
    public string ProfileName
    {
        get { return m_ProfileName.text; }
    }

    #region Privates

    //Parameters for loot box openings
    private bool m_InventorySlotsFull = false;
    public bool InventorySlotsFull { get { return m_InventorySlotsFull; } }

    private bool m_LootNotificationShown = false;
    public bool LootNotificationShown
    {
        get { return m_LootNotificationShown; }
        set
        {
            m_LootNotificationShown = value;
        }
    }

    #endregion

    #region Overrides - SwipePanel

    /// <summary>
    /// Asks the challenge controller to update before the pack refresh is scheduled. Packs are
    /// rebuilt 0.5 seconds later rather than here, so the display waits for the challenge update
    /// triggered just above.
    /// </summary>
    private void OnEnable()
    {
        SingletonMonoBehaviour<ChallengeController>.Instance.UpdateChallenge();
        // Delay for "flip back" which should add to challenge subscription
        Invoke("RefreshLootPacks", 0.5f);
    }

    private void OnDisable()
    {

    }

    protected override void Awake()
    {
        // The static events are released in OnDestroy, so a destroyed panel is not called.
        ProfilePicHandler.OnProfilePicUpdated += SetLocalProfilePicture;
        RegisterForLocalPlayerName();
    }

    private void OnDestroy()
    {
        ProfilePicHandler.OnProfilePicUpdated -= SetLocalProfilePicture;
        ProfilePicHandler.OnPlayerNameUpdated -= RefreshProfileDisplay;
    }

    public void SetLocalProfilePicture(Texture lProfileTexture)
    {
        m_ProfilePicture.mainTexture = lProfileTexture;
    }

    public void RegisterForLocalPlayerName()
    {
        // Removing before adding keeps exactly one subscription, however many times this is
        // called.
        ProfilePicHandler.OnPlayerNameUpdated -= RefreshProfileDisplay;
        ProfilePicHandler.OnPlayerNameUpdated += RefreshProfileDisplay;
    }

    /// <summary>
    /// Refresh the profile display picture and name
    /// </summary>
    public void RefreshProfileDisplay(string lName, string lFacebookURL)
    {
        // A null or empty name leaves the label as it was instead of blanking it.
        if(string.IsNullOrEmpty(lName))
        {
            Debug.LogWarning("RefreshProfileDisplay: No Name");
            return;
        }

        m_ProfileName.text = lName;
    }

    /// <summary>
    /// Refresh inventory display - since we added tooltips, tooltips get hidden when packs are removed/destroyed.
    /// Call this function to refresh all the packs tooltips.
    /// </summary>
    public void RefreshAllPackInventoryDisplays()
    {
        for (int i = 0; i < m_InventorySlots.Count; i++)
        {
            // Slots with no spawned pack return null and are skipped.
            UILootItem lUILootItem = m_InventorySlots[i].GetComponentInChildren<UILootItem>();
            if (lUILootItem != null)
            {
                // The pack whose unlock is in progress is skipped so its running sequence is not
                // redrawn.
                if(UILootItem.UnlockInProgress != lUILootItem)
                    lUILootItem.RefreshDisplay();
            }
        }
    }

    public override void GainedTargeting()
    {
        base.GainedTargeting();
    }

    public override void GainedFocus()
    {
        base.GainedFocus();

        m_LeagueProgressDisplay.Refresh();
    }

    public override void LostFocus()
    {
        base.LostFocus();

        m_LeagueProgressDisplay.Clear();
    }

    /// <summary>
    /// Sets the loot item parent to inactive.
    /// Controls the UIComponents that go with the loot item for unlocking.
    /// Used to set the loot item parent inactive when an unlock is activated.
    /// this enables a seemless and continuous unlocking sequence.
    /// </summary>
    public void SetInventorySlotInactive(UILootItem lLootItem)
    {
        for (int i = 0; i < m_InventorySlots.Count; i++)
        {
            UILootItem lUILootItem = m_InventorySlots[i].GetComponentInChildren<UILootItem>();
            // A null argument matches nothing, so no slot is changed.
            if (lLootItem != null)
            {
                if (lUILootItem == lLootItem)
                {
                    // Relies on every slot having a child named "Empty". Find returns null without
                    // one, and .gameObject would then throw.
                    m_InventorySlots[i].transform.Find("Empty").gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Refresh/Repopulate list of pack items
    /// </summary>
    public void RefreshLootPacks()
    {
        // Old pack objects are destroyed first. Destroy takes effect at the end of the frame, so
        // the old items may still be found by GetComponentInChildren until then.
        for (int i = 0; i < m_UILootItemPacks.Count; i++)
        {
            if (m_UILootItemPacks[i] != null)
            {
                Destroy(m_UILootItemPacks[i].gameObject);
            }
        }

        if (SingletonMonoBehaviour<BigDataController>.Instance != null)
        {
            if (SingletonMonoBehaviour<BigDataController>.Instance.PlayerData != null)
            {
                if (SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.PackInventory != null)
                {
                    // Starts as full and is cleared by the first null entry. With an empty
                    // inventory this stays true.
                    m_InventorySlotsFull = true;
                    m_LootInventory = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.PackInventory;
                    m_UILootItemPacks.Clear();
                    // Inventory index i is used directly as a slot index. The inventory must never
                    // hold more entries than m_InventorySlots, or this throws.
                    for (int i = 0; i < m_LootInventory.Count; i++)
                    {
                        if (m_LootInventory[i] != null)
                        {
                            // Only non-null entries are added, so m_UILootItemPacks indices do not
                            // line up with slot indices when there are gaps.
                            UILootItem lNewPack = SpawnUILootPack(i, m_LootInventory[i]);
                            m_UILootItemPacks.Add(lNewPack);
                        }
                        else
                        {
                            m_InventorySlotsFull = false;
                            m_InventorySlots[i].transform.Find("Empty").gameObject.SetActive(true);
                        }
                    }

                    for (int i = 0; i < m_UILootItemPacks.Count; i++)
                    {
                        m_UILootItemPacks[i].RefreshDisplay();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns the UIPackLoot Item, used when refreshing the loot packs displayed.
    /// </summary>
    /// <returns>The u pack loot.</returns>
    /// <param name="lPack">L pack.</param>
    private UILootItem SpawnUILootPack(int lInventoryIndex, BoosterPack lPack)
    {
        GameObject newThing = NGUITools.AddChild(m_InventorySlots[lInventoryIndex], m_LootSamplePrefab);
        newThing.name = lPack.ToString();
        Generic.ObjectLocalReset(newThing.transform);

        UILootItem lUILootItem = newThing.GetComponent<UILootItem>();

        // Asked once per spawn. The result decides whether the pack plays its arrival sound and
        // spawn state.
        bool lIsNewPack = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.CheckPackFirstAppearance(lInventoryIndex);

        if (lIsNewPack)
        {
            if (m_PackRewardSFX != null)
                m_PackRewardSFX.Play();

            lUILootItem.IsSpawning = true;
        }
        else
        {
            // A pack already seen hides the slot's "Empty" marker at once. A new pack leaves it
            // for the spawning sequence to handle.
            m_InventorySlots[lInventoryIndex].transform.Find("Empty").gameObject.SetActive(false);
        }

        // Init runs after IsSpawning is set, so the item knows its spawn state when it
        // initialises.
        lUILootItem.Init(lInventoryIndex, lPack);
        return lUILootItem;
    }

    /// <summary>
    /// Get the loot item at a specific index.
    /// Used in Unlock sequences to chain the next unlock immediately after the last one is complete/destroyed.
    /// </summary>
    /// <returns>The loot item index.</returns>
    public UILootItem GetLootItemAtIndex(int lIndex)
    {
        // Out-of-range indices return null rather than throwing. Callers chaining unlocks can pass
        // index + 1 past the end.
        if (lIndex >= 0 && lIndex < m_InventorySlots.Count)
        {
            // May also return null for an in-range slot that has no pack.
            return m_InventorySlots[lIndex].GetComponentInChildren<UILootItem>();
        }
        else
            return null;
    }

    #endregion

    #region Panel Events

    public void ButtonEvent_ShowSettings()
    {
        SettingsMenu settingsMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<SettingsMenu>();
        if (settingsMenu != null)
        {
            settingsMenu.ShowMenu();
        }
        else
        {
            Debug.LogError("Failed to locate UIScreen of type SettingsMenu");
        }
    }

    public void ButtonEvent_UpdateToPreMatch()
    {
        m_TooltipController.SpeechBubble.Hide();
        GetMainMenu.StartMatch(null, null);
    }

    public void MenuEvent_ResetMenuTweens()
    {
        GetMainMenu.TweenGroupController.Reset();
        GetMainMenu.TweenGroupController.Reset((int)MainMenuTweenGroups.SwipeNavigation);

        SwipeNavigationBar swipeBar = GetMainMenu.GetComponentInChildren<SwipeNavigationBar>();
    }

    public void ButtonEvent_PlayerProfile()
    {
        ProfileStatsPopup popup = SingletonMonoBehaviour<UI>.Instance.GetScreen<ProfileStatsPopup>();
        if (popup != null)
        {
            popup.ShowMenu();
        }
    }

    #endregion
}
