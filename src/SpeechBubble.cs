/*
 * Tooltip is a base component that stays inert until Setup receives a non-null controller. After
 * that, Show and Hide call the subclass hooks and then raise static events shared by every
 * tooltip. SpeechBubble adds a four-state machine (hiding, transitioning in, showing,
 * transitioning out), ticked each LateUpdate after any pending resize of the bubble sprite to fit
 * its label. Showing activates the object and plays a scale tween forward, hiding plays it in
 * reverse, and the tween's finished callbacks move the machine on to the settled state. SetText,
 * SetState and GetCurrentState read the state machine that Setup creates, so they depend on Setup
 * having run.
 */
using System;
using UnityEngine;

public abstract class Tooltip : MonoBehaviour
{
    /// <summary>
    /// These events are static, so a subscriber hears Show and Hide from every Tooltip instance of
    /// any subclass, and the sender is passed as the argument.
    /// </summary>
    public static event System.Action<Tooltip> OnShowEvent;
    public static event System.Action<Tooltip> OnHideEvent;

    public string UserID { get; set; }
    protected bool IsSetup { get; private set; }

    public void Setup(TooltipController lTooltipController)
    {
        // Setup runs once per instance: a null controller or a repeat call is ignored, and UserID
        // is cleared before the subclass hook runs.
        if (lTooltipController != null && !IsSetup)
        {
            UserID = string.Empty;
            OnSetup(lTooltipController);
            IsSetup = true;
        }
    }

    public void Show()
    {
        // Before Setup, Show does nothing and raises no event; Hide below behaves the same way.
        if (IsSetup)
        {
            OnShow();
            if (OnShowEvent != null)
            {
                OnShowEvent(this);
            }
        }
    }

    public void Hide()
    {
        if (IsSetup)
        {
            OnHide();
            if (OnHideEvent != null)
            {
                OnHideEvent(this);
            }
        }
    }

    protected virtual void OnSetup(TooltipController lTooltipController) { }

    protected virtual void OnShow() { }

    protected virtual void OnHide() { }
}

public class SpeechBubble : Tooltip
{
    /// <summary>
    /// This is true only in the settled SHOWING state, and false while either transition tween is
    /// still playing.
    /// </summary>
    public bool IsShowing { get { return GetCurrentState() == StateEnum.SHOWING; } }
    public enum eTailStart { TOP_LEFT, TOP_RIGHT }
    public enum StateEnum { HIDING, TRANSITIONING_IN, SHOWING, TRANSITIONING_OUT }

    /// <summary>
    /// This is the horizontal gap in pixels between the label and the sprite's pivot edge, and
    /// SetTailStart applies it on whichever side the pivot is.
    /// </summary>
    private const float BUBBLE_SPRITE_LEFT_SPACE_WIDTH = 22f;

    [SerializeField]
    private UISprite m_BubbleSprite;

    [SerializeField]
    private UILabel m_SpeechLabel;

    [SerializeField]
    private int m_BubbleWidthPadding = 3;

    [SerializeField]
    private int m_BubbleHeightPadding = 3;

    [SerializeField]
    private TweenScale m_SpeechBubbleTweenScale;

    private TweenScale TweenScale { get { return m_SpeechBubbleTweenScale; } }

#pragma warning disable 169
    /// <summary>
    /// This is set when the label text changes, so the next LateUpdate resizes the sprite once and
    /// then clears it.
    /// </summary>
    bool m_IsDirty;
#pragma warning restore 169

    StateMachine<SpeechBubble> m_StateMachine;

    private void LateUpdate()
    {
        // Nothing runs until Setup has built the state machine. Resizing happens before the
        // machine ticks in the same frame.
        if (IsSetup)
        {
            PerformUpdate();
            m_StateMachine.Update();
        }
    }

    protected override void OnSetup(TooltipController lTooltipController)
    {
        InitialiseStates(this);
    }

    protected override void OnShow()
    {
        base.OnShow();

        gameObject.SetActive(true);

        // Only HIDING starts the in-tween. A Show during TRANSITIONING_OUT leaves that state
        // unchanged, so a bubble that is fading out keeps fading.
        if (GetCurrentState() == StateEnum.HIDING)
        {
            SetState(StateEnum.TRANSITIONING_IN);
        }
    }

    protected override void OnHide()
    {
        base.OnHide();

        // Calling Hide while already HIDING or TRANSITIONING_OUT changes nothing.
        if (GetCurrentState() == StateEnum.SHOWING || GetCurrentState() == StateEnum.TRANSITIONING_IN)
        {
            SetState(StateEnum.TRANSITIONING_OUT);
        }
    }

    public void SetText(string lID, string lText, Vector2 lWidgetWorldPosition, eTailStart lTailStart = eTailStart.TOP_LEFT)
    {
        if (string.IsNullOrEmpty(lID)) return;

        // A different ID snaps the bubble straight to HIDING without the reverse tween, so new
        // text never appears inside a bubble showing another user's text; the caller must Show
        // again.
        if (string.Equals(UserID, lID) == false)
        {
            if (GetCurrentState() != StateEnum.HIDING)
            {
                SetState(StateEnum.HIDING);
            }
        }

        UserID = lID;

        // The text is used as a format string with {0} replaced by a newline, so "Tap{0}here"
        // becomes two lines; any other brace in lText makes String.Format throw.
        String lFinalString = String.Format(lText, "\n");

        SetText(lFinalString, lWidgetWorldPosition);
        SetTailStart(lTailStart);
    }

    private void SetText(string lText, Vector2 lWidgetWorldPosition)
    {
        // Identical text skips the whole update, including the move to lWidgetWorldPosition, so
        // repeating the same text at a new position leaves the bubble where it was.
        if (m_SpeechLabel != null && m_BubbleSprite != null && m_SpeechLabel.text.Equals(lText) == false)
        {
            m_SpeechLabel.text = lText;

            transform.position = lWidgetWorldPosition;

            m_IsDirty = true;
        }
    }

    public void SetTailStart(eTailStart lTailStart)
    {
        switch (lTailStart)
        {
            case eTailStart.TOP_RIGHT:
                m_BubbleSprite.pivot = UIWidget.Pivot.TopRight;
                m_BubbleSprite.flip = UIBasicSprite.Flip.Both;
                Vector3 localPositionLabel = m_SpeechLabel.transform.localPosition;
                // The pivot is now the right edge, so the label sits to its left: a 200-wide label
                // lands at x = -(200 + 22) = -222.
                localPositionLabel.x = -(m_SpeechLabel.width + BUBBLE_SPRITE_LEFT_SPACE_WIDTH);
                m_SpeechLabel.transform.localPosition = localPositionLabel;
                break;
            case eTailStart.TOP_LEFT:
            default:
                m_BubbleSprite.pivot = UIWidget.Pivot.TopLeft;
                m_BubbleSprite.flip = UIBasicSprite.Flip.Vertically;
                Vector3 localPosition = m_SpeechLabel.transform.localPosition;
                localPosition.x = BUBBLE_SPRITE_LEFT_SPACE_WIDTH;
                m_SpeechLabel.transform.localPosition = localPosition;
                break;
        }
    }

    private void PerformUpdate()
    {
        if (m_IsDirty)
        {
            int lSpeechLabelHeight = m_SpeechLabel.height;
            int lSpeechLabelWith = m_SpeechLabel.width;

            m_BubbleSprite.width = lSpeechLabelWith + m_BubbleWidthPadding;
            // The font size is added on top of the padding. A 150x40 label with both paddings at 3
            // and font size 20 gives a 153x63 sprite.
            m_BubbleSprite.height = lSpeechLabelHeight + m_BubbleHeightPadding + m_SpeechLabel.fontSize;

            m_IsDirty = false;
        }
    }

    private void InitialiseStates(SpeechBubble lSpeechBubble)
    {
        if( m_StateMachine == null )
        {
            // States are added in the same order as StateEnum, which the int casts in SetState and
            // GetCurrentState rely on to map each index to its enum value.
            m_StateMachine = new StateMachine<SpeechBubble>(this, Enum.GetNames(typeof(StateEnum)).Length);
            m_StateMachine.AddState(new SpeechBubbleHidingState());
            m_StateMachine.AddState(new SpeechBubbleTransitioningInState(lSpeechBubble));
            m_StateMachine.AddState(new SpeechBubbleShowingState());
            m_StateMachine.AddState(new SpeechBubbleTransitioningOutState(lSpeechBubble));

            SetState(StateEnum.HIDING);
        }
    }

    public void SetState(StateEnum newState)
    {
        m_StateMachine.ChangeState((int)newState, forceState: false);
    }

    public StateEnum GetCurrentState()
    {
        return (StateEnum)m_StateMachine.CurrentStateIndex;
    }

    public class SpeechBubbleHidingState : State<SpeechBubble>
    {
        public override void Enter(SpeechBubble lSpeechBubble)
        {
            base.Enter(lSpeechBubble);

            ResetTweenBackToBeginning(lSpeechBubble);

            lSpeechBubble.gameObject.SetActive(false);
        }

        /// <summary>
        /// Switching to forward before rewinding makes the reset land on the tween's start values,
        /// so the next TRANSITIONING_IN plays from the beginning.
        /// </summary>
        private void ResetTweenBackToBeginning(SpeechBubble lSpeechBubble)
        {
            lSpeechBubble.TweenScale.PlayForward();
            lSpeechBubble.TweenScale.ResetToBeginning();
        }
    }

    public class SpeechBubbleShowingState : State<SpeechBubble>
    {
    }

    public abstract class SpeechBubbleTransitioningBaseState : State<SpeechBubble>
    {
        public StateEnum ConditionState { get; private set; }
        public StateEnum ExitState { get; private set; }

        private SpeechBubble m_SpeechBubble;

        /// <summary>
        /// Both transitioning states register a callback on the same tween, so every finish calls
        /// both; ConditionState decides which one acts.
        /// </summary>
        public SpeechBubbleTransitioningBaseState(SpeechBubble lSpeechBubble, StateEnum lConditionState, StateEnum lExitState)
        {
            ConditionState = lConditionState;
            ExitState = lExitState;

            m_SpeechBubble = lSpeechBubble;
            m_SpeechBubble.TweenScale.AddOnFinished(Event_OnTweenFinished);
        }

        private void Event_OnTweenFinished()
        {
            // When the forward tween ends in TRANSITIONING_IN, only the In state's callback
            // matches and moves to SHOWING. The Out state's callback sees a different state and
            // does nothing.
            if (m_SpeechBubble.GetCurrentState() == ConditionState)
            {
                m_SpeechBubble.SetState(ExitState);
            }
        }
    }

    public class SpeechBubbleTransitioningInState : SpeechBubbleTransitioningBaseState
    {
        public SpeechBubbleTransitioningInState(SpeechBubble owner) : base(owner, StateEnum.TRANSITIONING_IN, StateEnum.SHOWING)
        {
        }

        public override void Enter(SpeechBubble owner)
        {
            base.Enter(owner);

            owner.TweenScale.PlayForward();
        }
    }

    public class SpeechBubbleTransitioningOutState : SpeechBubbleTransitioningBaseState
    {
        public SpeechBubbleTransitioningOutState(SpeechBubble owner) : base(owner, StateEnum.TRANSITIONING_OUT, StateEnum.HIDING)
        {
        }

        public override void Enter(SpeechBubble owner)
        {
            base.Enter(owner);

            owner.TweenScale.PlayReverse();
        }
    }
}
