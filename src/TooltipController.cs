/*
 * Coordinates the speech bubble and the text tooltip under one panel. Awake subscribes to NGUI
 * click and drag-start events and to the static Tooltip events, and Start sets up every child
 * tooltip and enables the panel. A show from any tooltip re-enables the panel if either tooltip
 * has left HIDING. A hide forces both into HIDING and then disables the panel.
 */
using UnityEngine;

public class TooltipController : MonoBehaviour
{
    public SpeechBubble SpeechBubble { get { return m_SpeechBubble; } }
    public TooltipText TooltipText { get { return m_TooltipText; } }

    [SerializeField]
    private SpeechBubble m_SpeechBubble;

    [SerializeField]
    private TooltipText m_TooltipText;

    [SerializeField]
    private UIPanel m_TooltipUIPanel;

	private void Awake()
	{
        RegisterEventCallbacks();
    }

	private void Start()
    {
        SetupTooltips();
        SetTooltipPanelActive(true);
    }

    private void SetupTooltips()
    {
        // Passing true includes inactive children, which matters because the hiding states
        // deactivate the tooltip objects.
        Tooltip[] lTooltips = GetComponentsInChildren<Tooltip>(true);
        foreach (Tooltip lTooltip in lTooltips)
        {
            lTooltip.Setup(this);
        }
    }

    private void SetTooltipPanelActive(bool lActive)
    {
		m_TooltipUIPanel.gameObject.SetActive(lActive);
    }

    private void SetSpeechBubbleActive(bool lActive)
    {
        m_SpeechBubble.gameObject.SetActive(lActive);
    }

    bool IsSpeechBubbleInState(SpeechBubble.StateEnum lStateToCheck)
    {
        return m_SpeechBubble.GetCurrentState() == lStateToCheck;
    }

    void SetSpeechBubbleState(SpeechBubble.StateEnum lNewState)
    {
        m_SpeechBubble.SetState(lNewState);
    }

    private void Show()
    {
        // This only enables the panel; it relies on the tooltip's OnShow having already moved it
        // out of HIDING before the event fired.
        if( (m_SpeechBubble.GetCurrentState() != SpeechBubble.StateEnum.HIDING) || (m_TooltipText.GetCurrentState() != TooltipText.StateEnum.HIDING) )
        {
            SetTooltipPanelActive(true);
        }
    }

    private void Hide()
    {
        if ((m_SpeechBubble.GetCurrentState() == SpeechBubble.StateEnum.HIDING) && (m_TooltipText.GetCurrentState() == TooltipText.StateEnum.HIDING) )
        {
            SetTooltipPanelActive(false);
        }
    }

    #region Add/Remove listeners

    private void RegisterEventCallbacks()
    {
        // A click or drag start anywhere in the UI starts the bubble's hide; the text tooltip is
        // not touched by these two handlers.
        UICamera.onClick += Event_OnGUIClick;
        UICamera.onDragStart += Event_OnGUIDragStart;

        Tooltip.OnShowEvent += TooltipEvent_OnShow;
        Tooltip.OnHideEvent += TooltipEvent_OnHide;
    }

    #endregion

    #region Event handlers

    void Event_OnGUIClick(GameObject go)
    {
        m_SpeechBubble.Hide();
    }

    void Event_OnGUIDragStart(GameObject go)
    {
        m_SpeechBubble.Hide();
    }

    void TooltipEvent_OnShow(Tooltip lTooltip)
    {
        Show();
    }

    void TooltipEvent_OnHide(Tooltip lTooltip)
    {
        // Both tooltips are forced to HIDING whichever one raised the event, so a bubble its own
        // OnHide just put into TRANSITIONING_OUT switches to HIDING straight away. Hide then finds
        // both hiding and disables the panel.
        m_TooltipText.SetState(TooltipText.StateEnum.HIDING);
        m_SpeechBubble.SetState(SpeechBubble.StateEnum.HIDING);
        Hide();
    }

    #endregion
}
