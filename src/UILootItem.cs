/*
 * Drives one card-pack inventory slot. Init binds a BoosterPack and a slot index, plays a drop-in
 * animation the first time the pack appears, and tints children by tier. RefreshDisplay then picks
 * one of four states: ready to open, unlocking with a countdown, locked and startable, or switched
 * off while another pack unlocks. The static UnlockInProgress, shared by every slot, names the
 * slot whose pack is unlocking, and static events announce landing and unlock start. Clicks either
 * send an open request to the server or show the pack contents popup. While suspended, display,
 * timer, Update and clicks do nothing.
 */
using GameSparks.Api.Requests;
using System;
using UnityEngine;

public class UILootItem : MonoBehaviour, ISuspendable
{
    [Header("Common")]
    [SerializeField] private UILabel m_NameLabel;
    [SerializeField] private UILabel m_TimeLabel;
    [SerializeField] private UILabel m_TapLabel;
    [SerializeField] private UILabel m_LeagueLabel;
    [SerializeField] private UISprite m_BackgroundSprite;
    [SerializeField] private UISprite m_IconSprite;
    [SerializeField] private TweenGroupController m_TweenGroupController;
    [SerializeField] private TweenPosition m_TweenPosition;
    [SerializeField] private GameObject[] m_IntroParticles;
    [SerializeField] private GameObject m_ParticleBurst;
    [SerializeField] private TutorialPointerMarker m_PointerMarker;
    [SerializeField] private GameObject m_OpenHighlight;
    [SerializeField] private float m_ShineTimer;
    [SerializeField] private FTUXRequest m_OpenFTUXRequest;
    [SerializeField] private FTUXRequest m_FTUXRequest_CardPack_Complete;

    [Header("Active")]
    [SerializeField] private GameObject m_ActiveGroup;
    [SerializeField] private UILabel m_OpenNowCost;

    [Header("Locked")]
    [SerializeField] private GameObject m_LockedGroup;
    [SerializeField] private GameObject m_OpenLabel;

    /// <summary>
    /// Shared by all items and searched with FindObjectOfType only while it is still null.
    /// </summary>
    private static UICharacterPrompt m_CharacterPrompt;

    private string m_PackValueType;
    /// <summary>
    /// True only while the unlocking state is shown, and Update ticks the timer only while it is
    /// set.
    /// </summary>
    private bool m_CountingDown;
    /// <summary>
    /// Collected once, inactive children included, then reused on later SetTier calls.
    /// </summary>
    private ITierSensitive[] m_TierSensitive;
    /// <summary>
    /// Set by OnSuspend. It gates RefreshDisplay, RefreshTimer, Update and ClickToOpen.
    /// </summary>
    private bool m_SuspendFrozen;
    private int m_InventoryIndex;

    /// <summary>
    /// Set when Init sees an unlocking pack or when the player starts an unlock, and cleared by
    /// OpenNow only if it points at that item. Other slots read it in RefreshDisplay to decide
    /// whether they are locked or switched off.
    /// </summary>
    public static UILootItem UnlockInProgress { get; private set; }

    public static event Action<int, UILootItem> OnLootItemLanded;
    public static event Action<int, UILootItem> OnLootUnlockStarted;

    private static UICharacterPrompt CharacterPrompt
    {
        get
        {
            if (m_CharacterPrompt == null)
            {
                m_CharacterPrompt = FindObjectOfType<UICharacterPrompt>();
            }
            return m_CharacterPrompt;
        }
    }

    public BoosterPack PackData { get; private set; }

    public TutorialPointerMarker PointerMarker
    {
        get { return m_PointerMarker; }
    }

    public bool IsSpawning { get; set; }

    /// <summary>
    /// Pairs with the Register call at the end of Init.
    /// </summary>
    private void OnDestroy()
    {
        SuspensionController.Instance.Unregister(this);
    }

    public int SlotIndex
    {
        get { return m_InventoryIndex; }
    }

    /// <summary>
    /// Init can run more than once on the same item, and the tween subscription below is written
    /// for that.
    /// </summary>
    public void Init(int lIndex, BoosterPack lPack)
    {
        m_InventoryIndex = lIndex;

        if (lPack != null)
        {
            PackData = lPack;

            if (PackData.UnlockInProgress == true)
            {
                UnlockInProgress = this;
            }

            // The flag is removed after the intro starts, so the drop-in animation plays once for
            // a slot's pack and later Inits take the quiet path.
            bool firstAppearance = BigDataController.Instance.PlayerData.CheckPackFirstAppearance(m_InventoryIndex);
            if (firstAppearance == true)
            {
                if (m_IntroParticles != null)
                {
                    for (int i = 0; i < m_IntroParticles.Length; i++)
                    {
                        m_IntroParticles[i].SetActive(true);
                    }
                }

                // The time label is hidden during the intro, but RefreshDisplay below shows it
                // again if the pack is already unlocking.
                m_TimeLabel.gameObject.SetActive(false);

                // Starts the drop from 500 units above the grandparent, offset sideways by this
                // item's local x minus its parent's local x.
                m_TweenPosition.from = transform.parent.parent.position + new Vector3(transform.localPosition.x - transform.parent.localPosition.x, 500.0f, 0.0f);
                m_TweenGroupController.Reset("Show");
                m_TweenGroupController.PlayTweenGroupForward("Show", true, true);
                // Removing the handler before adding it keeps repeated Init calls from raising the
                // landed event twice.
                m_TweenGroupController.OnTweenGroupFinished -= OnTweenGroupComplete;
                m_TweenGroupController.OnTweenGroupFinished += OnTweenGroupComplete;

                BigDataController.Instance.PlayerData.RemovePackFirstAppearance(m_InventoryIndex);
            }
            else
            {
                if (m_IntroParticles != null)
                {
                    for (int i = 0; i < m_IntroParticles.Length; i++)
                    {
                        m_IntroParticles[i].SetActive(false);
                    }
                }
                // Invoked by method name after 0.2 seconds, so renaming TriggerLandedEvent breaks
                // this silently.
                Invoke("TriggerLandedEvent", 0.2f);
            }

            // StandardCardPack maps to Bronze, GreatCardPack to Silver, and any other pack type to
            // Gold.
            if (PackData is StandardCardPack)
            {
                SetTier(UITierValueUtility.eTier.Bronze);
            }
            else if (PackData is GreatCardPack)
            {
                SetTier(UITierValueUtility.eTier.Silver);
            }
            else
            {
                SetTier(UITierValueUtility.eTier.Gold);
            }

            m_PackValueType = UILootItemUtils.SetupUILootItemComponents(lPack, m_NameLabel, m_BackgroundSprite, m_IconSprite, m_LeagueLabel);

            RefreshDisplay();
        }
        else
        {
            Debug.LogError("UILootItem initialized with null booster pack.");
        }

        m_SuspendFrozen = false;
        SuspensionController.Instance.Register(this);

        // After RefreshDisplay the time label is visible only in the unlocking state, so only that
        // state schedules the shine, and other states snap it to its end.
        if (m_TimeLabel.isActiveAndEnabled == true)
        {
            ResetShineTween();
        }
        else
        {
            m_TweenGroupController.SetToEnd("ShineAnimation");
        }
    }

    /// <summary>
    /// Only the "Show" group counts as landing, and other groups finishing are ignored.
    /// </summary>
    void OnTweenGroupComplete(int lGroup, string lGroupName, TweenGroupController.Direction lDirection)
    {
        if (lGroupName.Equals("Show") == true)
        {
            TriggerLandedEvent();
        }
    }

    private void TriggerLandedEvent()
    {
        if (OnLootItemLanded != null)
        {
            OnLootItemLanded(m_InventoryIndex, this);
        }
    }

    /// <summary>
    /// The branch order matters. Readiness is checked before this slot's own unlock, and both come
    /// before the global lock check, so a pack that finished unlocking is shown as ready even while
    /// it still reports an unlock in progress.
    /// </summary>
    public void RefreshDisplay()
    {
        if (m_SuspendFrozen == true)
        {
            return;
        }

        if (PackData.AvailbleToOpen == true)
        {
            m_TapLabel.enabled = false;
            m_ActiveGroup.SetActive(false);
            m_LockedGroup.SetActive(false);
            m_OpenLabel.gameObject.SetActive(true);
            m_NameLabel.gameObject.SetActive(false);
            m_TimeLabel.gameObject.SetActive(false);
            m_IconSprite.gameObject.SetActive(true);

            if (m_OpenHighlight != null)
            {
                m_OpenHighlight.SetActive(false);
            }

            m_CountingDown = false;
            m_ParticleBurst.SetActive(true);
        }
        else if (PackData.UnlockInProgress == true)
        {
            m_TapLabel.enabled = false;
            m_OpenLabel.gameObject.SetActive(false);
            m_ActiveGroup.SetActive(true);
            m_LockedGroup.SetActive(false);
            m_TimeLabel.gameObject.SetActive(true);
            m_IconSprite.gameObject.SetActive(false);

            if (m_OpenHighlight != null)
            {
                m_OpenHighlight.SetActive(true);
            }

            m_NameLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.OpenNow);
            m_NameLabel.gameObject.SetActive(true);

            m_CountingDown = true;
            RefreshTimer();
        }
        else if (UnlockInProgress == null || UnlockInProgress.PackData.AvailbleToOpen == true )
        {
            m_TapLabel.enabled = false;
            m_OpenLabel.gameObject.SetActive(false);
            m_ActiveGroup.SetActive(false);
            m_LockedGroup.SetActive(true);
            m_TimeLabel.gameObject.SetActive(false);
            m_TapLabel.enabled = true;

            if (m_OpenHighlight != null)
            {
                m_OpenHighlight.SetActive(false);
            }

            Color lColour = m_BackgroundSprite.color;
            lColour.a = 1.0f;
            m_BackgroundSprite.color = lColour;

            lColour = m_IconSprite.color;
            lColour.a = 1.0f;
            m_IconSprite.gameObject.SetActive(false);

            // Uses the largest unit that reaches 1. For 90 minutes TotalHours is 1.5, so the hours
            // text gets 1.5, and for 45 seconds the seconds text is used. Under one second the
            // label keeps its previous text.
            if (PackData.TimeToOpen.TotalHours >= 1)
            {
                m_NameLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.OpenHours), PackData.TimeToOpen.TotalHours);
            }
            else if (PackData.TimeToOpen.TotalMinutes >= 1)
            {
                m_NameLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.OpenMinutes), PackData.TimeToOpen.TotalMinutes);
            }
            else if (PackData.TimeToOpen.TotalSeconds >= 1)
            {
                m_NameLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.OpenSeconds), PackData.TimeToOpen.TotalSeconds);
            }
        }
        // Another pack is unlocking: this slot is switched off
        else if (IsSpawning == false)
        {
            m_ActiveGroup.SetActive(false);
            m_LockedGroup.SetActive(true);
            m_TapLabel.enabled = false;
            m_OpenLabel.SetActive(false);
            m_OpenLabel.gameObject.SetActive(false);
            m_TimeLabel.gameObject.SetActive(false);
            m_NameLabel.gameObject.SetActive(false);
            // The match panel on the main menu is told to mark this slot inactive.
            MainMenu lMainMenu = UI.Instance.GetScreen<MainMenu>();
            SwipePanelMatch swipemenu = lMainMenu.GetComponentInChildren<SwipePanelMatch>(true);
            swipemenu.SetInventorySlotInactive(this);
        }
    }

    /// <summary>
    /// When a countdown finishes, RefreshDisplay moves to the ready state and clears
    /// m_CountingDown, so this block runs once. It then refreshes every slot so the others leave
    /// their switched-off state.
    /// </summary>
    void Update()
    {
        if (m_SuspendFrozen == true)
        {
            return;
        }

        if (PackData != null)
        {
            if (m_CountingDown == true)
            {

                RefreshTimer();

                if (PackData.UnlockInProgress == true && PackData.AvailbleToOpen == true)
                {
                    RefreshDisplay();
                    CallRefreshAllPacks();
                }
            }
        }
    }

    void RefreshTimer()
    {
        if (m_SuspendFrozen == true)
        {
            return;
        }

        // The skip cost is refreshed alongside the remaining time each frame of the countdown.
        m_TimeLabel.text = UI.GetPrettyTimeString(PackData.TimeRemainingToOpen);
        m_OpenNowCost.text = PackData.CostToSkip.ToString();
    }

    /// <summary>
    /// A ready pack is opened through the server. Any other pack shows the contents popup, where
    /// the player can open it at once or start the unlock.
    /// </summary>
    public void ClickToOpen()
    {
        if (m_SuspendFrozen == true)
        {
            Debug.LogWarning("Ignoring click, marked as m_SuspendFrozen");
            return;
        }

        if (PackData == null)
        {
            Debug.LogError("PackData is null!");
            return;
        }

        bool isUnlockInProgress = PackData.UnlockInProgress;
        bool isAvailbleOpeb = PackData.AvailbleToOpen;

        // The request asks for no paid quick unlock. The callback updates the wallet and inventory
        // first, then copies the reward values and opens the pack only when the server returns
        // CanOpen as true. On errors or a false flag it only logs.
        if (isAvailbleOpeb == true)
        {
            int appVersion = BigDataUtils.GetCurrentAppVersion();

            //then we should close it. Open it, play particles, and give it to the player
            new LogEventRequest_OpenPackInInventorySlotNext()
                .Set_PayForQuickUnlock(0)
                .Set_SlotIndex(SlotIndex)
                .Set_AppVersion(appVersion)
                .Send( lResponse => {
                    if (lResponse.HasErrors == true)
                    {
                        Debug.LogError("[UILootItem] OpenNow - Error opening pack in slot: " + SlotIndex.ToString() + " Server returned error. " + lResponse.Errors.JSON);
                        return;
                    }

                    BigDataController.Instance.PlayerWallet.UpdateCurrency(lResponse.ScriptData);
                    GSInventoryManager.Instance.UpdateInventory(lResponse.ScriptData);

                    bool isSlotSwapable = lResponse.ScriptData.ContainsKey("CanOpen")
                                                && lResponse.ScriptData.GetBoolean("CanOpen").GetValueOrDefault( false ) == true;
                    if (isSlotSwapable == true) {
                        PackData.SoftCurrencyRewardValue = lResponse.ScriptData.GetInt("CurrencyRewardSoft") ?? 0;
                        PackData.HardCurrencyRewardValue = lResponse.ScriptData.GetInt("CurrencyRewardHard") ?? 0;
                        OpenNow();
                    }
                    else
                    {
                        Debug.LogError("[UILootItem] OpenNow - Server reported lCanOpen as false: " + SlotIndex.ToString());
                        return;
                    }

                } );

            // Completed right after the request is sent, without waiting for the server response.
            if (m_OpenFTUXRequest.IsRequestActive == true)
            {
                m_OpenFTUXRequest.CompleteRequest();
            }
        }
        else
        {
            if (CharacterPrompt != null)
            {
                CharacterPrompt.Hide();
            }

            PackContentsPopup lPackContentsScreen = UI.Instance.GetScreen<PackContentsPopup>();
            if (lPackContentsScreen == null)
            {
                Debug.LogError("PackContentsPopup is null!");
                return;
            }
            // The popup reports the player's choice through this callback, and any other response
            // does nothing here.
            lPackContentsScreen.ShowMenu(this, delegate (PackContentsPopup.eResponseType lResponse) {
                if (lResponse == PackContentsPopup.eResponseType.OpenNow)
                {
                    UIObjectHighlighter.Instance.Hide();
                    OpenNow();
                }
                else if (lResponse == PackContentsPopup.eResponseType.StartUnlock)
                {
                    // The permission prompt for notifications appears only after the card pack
                    // tutorial sequence is complete.
                    if (m_FTUXRequest_CardPack_Complete.IsSequenceComplete == true)
                    {
                        LocalNotificationManager.Instance.TryAskForPermission(LocalisationEnum.NotificationPermission_PackOpen);
                    }

                    lPackContentsScreen.gameObject.GetComponent<TweenGroupController>().SetToEnd(6);
                    // The order is needed: the unlock starts and this slot becomes
                    // UnlockInProgress before its own refresh, which then shows the countdown.
                    // CallRefreshAllPacks then lets other slots see the new unlock and switch off
                    // before listeners are told.
                    PackData.StartUnlock();
                    m_CountingDown = true;
                    UnlockInProgress = this;
                    RefreshDisplay();
                    m_TweenGroupController.Reset("Timer");
                    m_TweenGroupController.PlayTweenGroupForward("Timer", true, true);
                    CallRefreshAllPacks();

                    if (OnLootUnlockStarted != null)
                    {
                        OnLootUnlockStarted(m_InventoryIndex, this);
                    }
                }
            });

        }
    }

    /// <summary>
    /// Clears the shared unlock marker only when it is this item, so another slot's unlock
    /// survives. It shows the opening screen, removes the pack from the player's inventory, reveals
    /// the sibling "Empty" placeholder and destroys this object, whose OnDestroy unregisters it
    /// from suspension.
    /// </summary>
    void OpenNow()
    {
        if (UnlockInProgress == this)
        {
            UnlockInProgress = null;
        }

        PackOpeningScreen screen = UI.Instance.GetScreen<PackOpeningScreen>();

        screen.ShowWithPack(PackData, null, null);

        BigDataController.Instance.PlayerData.RemovePackFromInventory(PackData);

        Transform emptyPack = transform.parent.Find("Empty");
        if (emptyPack != null)
        {
            emptyPack.gameObject.SetActive(true);
        }

        Destroy(gameObject);
    }

    private void SetTier(UITierValueUtility.eTier lTier)
    {
        if (m_TierSensitive == null)
        {
            m_TierSensitive = GetComponentsInChildren<ITierSensitive>(true);
        }

        for (int i = 0; i < m_TierSensitive.Length; i++)
        {
            m_TierSensitive[i].SetTier(lTier);
        }
    }

    /// <summary>
    /// Locates the match panel by the name "SwipeMenu_MatchPanel" and redraws every pack slot in
    /// it.
    /// </summary>
    private void CallRefreshAllPacks()
    {
        MainMenu lMainMenu = UI.Instance.GetScreen<MainMenu>();
        UISwipeMenuPanel lSwipeMenuPanel = lMainMenu.SwipeMenu.GetPanelFromName("SwipeMenu_MatchPanel");
        SwipePanelMatch lMatchPanel = lSwipeMenuPanel.GetComponent<SwipePanelMatch>();
        lMatchPanel.RefreshAllPackInventoryDisplays();
    }

    /// <summary>
    /// Hides the placeholder and clears IsSpawning so RefreshDisplay can now apply the switched-off
    /// state if another pack is unlocking.
    /// </summary>
    public void SetEmptyInactive()
    {
        Transform emptyPack = transform.parent.Find("Empty");
        if (emptyPack != null)
        {
            emptyPack.gameObject.SetActive(false);
        }
        IsSpawning = false;
        RefreshDisplay();
    }


    /// <summary>
    /// Only a full suspend freezes the item, and a partial suspend unfreezes it.
    /// </summary>
    public void OnSuspend(bool lFullSuspend)
    {
        m_SuspendFrozen = lFullSuspend;
    }

    /// <summary>
    /// Acts only if the item was frozen. It refreshes the timer and display to catch up with the
    /// time spent suspended.
    /// </summary>
    public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillRestart)
    {
        if (m_SuspendFrozen == true)
        {
            Debug.LogWarning("UILootItem.OnResume called.");
            m_SuspendFrozen = false;
            RefreshTimer();
            RefreshDisplay();
        }
    }

    /// <summary>
    /// Called by name through Invoke from ResetShineTween, m_ShineTimer seconds after the reset.
    /// </summary>
    public void PlayShineTween()
    {
        if (m_TweenGroupController.DoesGroupExist("ShineAnimation") == true)
        {
            m_TweenGroupController.PlayTweenGroupForward("ShineAnimation", false, true);
        }
    }

    public void ResetShineTween()
    {
        if (m_TweenGroupController != null)
        {
            if (m_TweenGroupController.DoesGroupExist("ShineAnimation") == true)
            {
                m_TweenGroupController.Reset("ShineAnimation");
                Invoke("PlayShineTween", m_ShineTimer);
            }
        }
    }
}
