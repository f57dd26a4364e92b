/*
 * Drives the store page of a swipe panel, filling its UIStoreCardGroup children from the store
 * manager and stacking them vertically in a scroll view. Store-data events and restarts only raise
 * m_NeedStoreUpdate unless the panel is the active target; GainedTargeting then redraws, or just
 * refreshes positions. A redraw inits every group, waits one frame so widget heights exist,
 * restacks the groups and records their total height. ScrollToGroup uses that height and the
 * scroll view's Awake position to clamp a spring-driven scroll onto a named group.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrivaRo.Metrics;

public class SwipePanelStore : SwipePanelBase
{
    [Header("- Item Display -")]
    [SerializeField]
    [Tooltip("Inner scroll view for the store tiles.")]
    private UIScrollView m_ItemsScrollView;

    [SerializeField]
    [Tooltip("PAdding offset to account for sprite transparency at top of heading bar")]
    private float m_GroupHeaderPadding;

    [Header("- AutoScroll -")]
    [SerializeField]
    [Tooltip("Optional offset value for what is considered on-screen at the top.")]
    private float m_OnScreenOffsetTop;

    [SerializeField]
    [Tooltip("Optional offset value for what is considered on-screen at the bottom.")]
    private float m_OnScreenOffsetBottom;

    [SerializeField]
    [Tooltip("Strength to use when triggering spring panel events to auto scroll.")]
    protected float m_AutoSpringStrength = 8f;

    [SerializeField]
    [Tooltip("When shifting to focus on an item, this will be added as additional padding.")]
    private float m_FocusPaddingTop;

    [SerializeField]
    [Tooltip("When shifting to focus on an item, this will be added as additional padding.")]
    private float m_FocusPaddingBottom;

    /// <summary>
    /// Gathered in InitialiseStorePanel, including inactive children; null until then, so every
    /// loop over it checks for null first.
    /// </summary>
    private UIStoreCardGroup[] m_CardGroups;
    private bool m_NeedStoreUpdate;
    /// <summary>
    /// Scroll view position captured in Awake; ScrollToGroup uses its y as both clamp margins.
    /// </summary>
    private Vector3 m_InitScrollPos;
    /// <summary>
    /// Summed widget heights of the stacked groups, written only by RepositionGroups; stays zero
    /// until that has run at least once.
    /// </summary>
    private float m_TotalHeight;

    private SpringPanel m_SpringPanel;

    /// <summary>
    /// Cleared by ProcessOnFocusAutoscrolls and set back by OnPreRestart.
    /// </summary>
    private bool m_FirstFocus = true;
    private List<GameObject> m_TeamBanners = new List<GameObject>();

    private const float m_TIMER = 10f;
    private float m_Counter;
    private int m_SelectedBannerIndex;
    private int m_LastFocusFrame;

    protected override void Awake()
    {
        base.Awake();
        // Must run before any scrolling or ResetPosition call moves the scroll view, or the clamp
        // margins would be taken from a scrolled position.
        m_InitScrollPos = m_ItemsScrollView.transform.localPosition;
    }

    public void Start()
    {
        InitialiseStorePanel();
    }

    public void InitialiseStorePanel(bool lFirstTimeLoad = false)
    {
        // store needs updating once focused
        m_NeedStoreUpdate = true;

        // listen to updates in case store needs an update
        FenmevoGSStoreManager.OnStoreDataUpdated += OnStoreDataUpdated;

        // Passing true collects groups on inactive children too, so groups hidden now still get
        // initialised.
        m_CardGroups = GetComponentsInChildren<UIStoreCardGroup>(true);

        // On a first load the groups and mini shop are filled at once rather than waiting for the
        // panel to gain targeting.
        if (lFirstTimeLoad)
        {
            InitialiseCardGroups(FenmevoGSStoreManager.Instance);
            UI.Instance.GetScreen<MiniShopPopup>().InitialiseMiniShop(this);
        }

        // Removing the handler before adding it keeps the subscription single when this runs
        // again; the store update event above does the same in its add accessor.
        GameController.OnPreRestart -= OnPreRestart;
        GameController.OnPreRestart += OnPreRestart;

        m_ItemsScrollView.RestrictWithinBounds(true);
    }

    private void OnPreRestart()
    {
        // RefreshStore goes through GainedTargeting and then OnStoreDataUpdated, so after a
        // restart the flag is left set and the next targeting redraws again.
        RefreshStore();

        m_FirstFocus = true;

        // reset the position
        m_ItemsScrollView.ResetPosition();
    }

    private void OnDisable()
    {
        // Returns the list to its top whenever the panel is disabled, so it reopens unscrolled.
        m_ItemsScrollView.ResetPosition();
    }

    private void OnDestroy()
    {
        FenmevoGSStoreManager.OnStoreDataUpdated -= OnStoreDataUpdated;
        GameController.OnPreRestart -= OnPreRestart;
    }

    public override void GainedTargeting()
    {
        base.GainedTargeting();

        // some store contents may use animations when gaining focus
        if (m_CardGroups != null)
        {
            for (int i = 0; i < m_CardGroups.Length; i++)
            {
                m_CardGroups[i].TriggerTweens();
            }
        }

        // update the store if flagged in-case we gained the store while it was updating
        if (m_NeedStoreUpdate)
        {
            // OnStoreDataUpdated sets the flag again itself; clearing it afterwards is what stops
            // the next targeting redrawing again.
            OnStoreDataUpdated(FenmevoGSStoreManager.Instance);

            m_NeedStoreUpdate = false;
        }
        else
        {
            // Without a pending update the data is unchanged, so only group layouts are refreshed
            // and the content is not rebuilt.
            if (m_CardGroups != null)
            {
                for (int i = 0; i < m_CardGroups.Length; i++)
                {
                    m_CardGroups[i].RefreshPositions();
                }
            }

            ProcessOnFocusAutoscrolls();
        }

        // Logs only user-driven opens, not targeting that happens before the menu's first focus
        // completes.
        if (MainMenu.InitialFocusComplete)
        {
            FenmevoMetrics.Instance.LogStoreOpened("User");
        }
    }

    //=====================================================================
    // AutoScroll Handling
    //=====================================================================

    public void ProcessOnFocusAutoscrolls()
    {
        // Only clears the first-focus flag; no scrolling happens here.
        if (m_FirstFocus)
        {
            m_FirstFocus = false;
        }
    }

    //=====================================================================
    // Store Handling
    //=====================================================================

    public void RefreshStore()
    {
        GainedTargeting();

        OnStoreDataUpdated(FenmevoGSStoreManager.Instance);
    }

    private void OnStoreDataUpdated(FenmevoGSStoreManager lStoreManager)
    {
        // Set even when the data is shown at once, so a panel that is not the active target
        // redraws the next time it gains targeting.
        m_NeedStoreUpdate = true;

        if (IsActiveTarget)
        {
            DisplayStoreData(lStoreManager);
        }
    }

    private void DisplayStoreData(FenmevoGSStoreManager lStoreManager)
    {
        InitialiseCardGroups(lStoreManager);

        // if we're displaying when not visible yet, we need to generate the heights
        if (gameObject.activeInHierarchy)
        {
            // Needs an active hierarchy to run a coroutine; when inactive, positions are left as
            // they are until a later redraw.
            StartCoroutine(FrameDelay(1, RepositionGroups));
        }

        UI.Instance.GetScreen<MiniShopPopup>().InitialiseMiniShop(this);
    }

    private void InitialiseCardGroups(FenmevoGSStoreManager lStoreManager)
    {
        if (lStoreManager != null && m_CardGroups != null)
        {
            for (int i = 0; i < m_CardGroups.Length; i++)
            {
                if (m_CardGroups[i].name == "HardCurrency")
                {
                    m_CardGroups[i].Init(lStoreManager);

                    m_CardGroups[i].RefreshPositions();
                }

                else if (m_CardGroups[i].name != "HardCurrency")
                {
                    m_CardGroups[i].Init(lStoreManager);

                    m_CardGroups[i].RefreshPositions();
                }
            }
        }
    }

    //=====================================================================
    // Animation Stuff
    //=====================================================================

    public void TriggerNewOffersAniamtions()
    {
        // Restarts tween group 3 from its start before playing it forward, so repeat calls replay
        // the whole animation.
        m_TweenController.Reset(3);
        m_TweenController.PlayTweenGroupForward(3, false, true);
    }

    /// <summary>
    /// Each yield of null waits one frame, so a delay of 1 runs the action on the next frame; zero
    /// or less runs it before the first yield.
    /// </summary>
    private IEnumerator FrameDelay(int lDelay, System.Action lAction)
    {
        while (lDelay > 0)
        {
            lDelay--;
            yield return null;
        }

        if (lAction != null)
        {
            lAction();
        }
    }

    [ContextMenu("Reposition")]
    private void RepositionGroups()
    {
        // get the first things setup
        Vector3 pos = Vector3.zero;
        // The first child is pinned at the origin; assumes the scroll view has at least one child.
        Transform trans = m_ItemsScrollView.transform.GetChild(0);
        UIWidget widget = trans.GetComponent<UIWidget>();

        trans.localPosition = pos;
        m_TotalHeight = 0f;
        
        // position the rest off the ground

        for (int i = 1; i < m_ItemsScrollView.transform.childCount; i++)
        {
            trans = m_ItemsScrollView.transform.GetChild(i);

            if (trans.gameObject.activeSelf)
            {
                pos.y -= widget.height;
                m_TotalHeight += widget.height;

                trans.localPosition = pos;

                widget = trans.GetComponent<UIWidget>();
            }
            else
            {
                trans.localPosition = pos;
            }
        }

        // Adds the last counted widget, whose height the loop never subtracted.
        m_TotalHeight += widget.height;

        ProcessOnFocusAutoscrolls();
    }

    public override void GainedFocus()
    {
        base.GainedFocus();

        if (MainMenu.InitialFocusComplete)
        {
            // Clears the store badge once the menu's first focus has completed.
            FFBadgeManager.Instance.SetBadge("StoreBadge", false);
        }
    }

    #region Scrolling to Groups
    //===========================
    public void ScrollToGroup(string lGroupName)
    {
        if (m_ItemsScrollView != null)
        {
            UIStoreCardGroup group = GetStoreGroup(lGroupName);

            if (group != null)
            {
                Vector3 pos = group.transform.localPosition;
                // Turns the group's downward offset into a positive scroll distance aimed at its
                // centre. Example: a group at y -300 and 200 high gives 400.
                pos.y = Mathf.Abs(pos.y) + (group.Widget.height * 0.5f);
                // Keeps the target between the initial y and the total height minus that y, so the
                // spring cannot pass either end of the list.
                pos.y = Mathf.Clamp(pos.y, m_InitScrollPos.y, m_TotalHeight - m_InitScrollPos.y);

                m_SpringPanel = SpringPanel.Begin(m_ItemsScrollView.gameObject, pos, m_AutoSpringStrength);
                // Each call adds another handler to the panel returned by Begin.
                m_SpringPanel.onFinished += OnSpringFinished;
            }
            else
            {
                Debug.Log("Failed to locate group: " + lGroupName);
            }
        }
    }

    private void OnSpringFinished()
    {
        if (IsActiveTarget)
        {
            // The handler is removed only when the panel is the active target.
            m_SpringPanel.onFinished -= OnSpringFinished;
        }
    }

    private UIStoreCardGroup GetStoreGroup(string lGroupName)
    {
        if (m_CardGroups != null)
        {
            for (int i = 0; i < m_CardGroups.Length; ++i)
            {
                // Matches the GameObject name exactly and case-sensitively; the first match wins,
                // and null is returned when nothing matches.
                if (m_CardGroups[i].name.Equals(lGroupName))
                {
                    return m_CardGroups[i];
                }
            }
        }

        return null;
    }
    #endregion
}
