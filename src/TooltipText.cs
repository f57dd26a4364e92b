/*
 * A text tooltip that writes one formatted string to several labels and runs a two-state machine.
 * SHOWING activates the object and plays every tween under it forward; HIDING rewinds them all and
 * deactivates it. Setup collects the tweens and builds the machine, and SetText, Show, Hide and
 * the state accessors depend on that having happened. Each LateUpdate ticks the machine once setup
 * is done.
 */
using UnityEngine;

public class TooltipText : Tooltip
{
    public enum StateEnum { HIDING, SHOWING }

    [SerializeField]
    [Tooltip("UILabels for this tooltip")]
    private UILabel[] m_Labels;

    private UITweener[] m_Tweens;

    StateMachine<TooltipText> m_StateMachine;

    private void LateUpdate()
    {
        if (IsSetup)
        {
            m_StateMachine.Update();
        }
    }

    protected override void OnSetup(TooltipController lTooltipController)
    {
        base.OnSetup(lTooltipController);
        // Inactive children are included, so tweens under objects inactive at setup are still
        // played and reset.
        m_Tweens = GetComponentsInChildren<UITweener>(true);
        InitialiseStates();
    }

    public void SetText(string lID, string lText)
    {
        if (string.IsNullOrEmpty(lID)) return;

        // Setting text always drops to HIDING first, so a tooltip that is currently shown
        // disappears and needs Show again.
        SetState(StateEnum.HIDING);

        UserID = lID;

        // As with the speech bubble, {0} in lText becomes a newline, and every label below gets
        // the same resulting string.
        string lFinalString = string.Format(lText, "\n");

        foreach (UILabel lLabel in m_Labels)
        {
            lLabel.text = lFinalString;
        }
    }

    protected override void OnShow()
    {
        base.OnShow();

        SetState(StateEnum.SHOWING);
    }

    protected override void OnHide()
    {
        base.OnHide();

        SetState(StateEnum.HIDING);
    }

    /// <summary>
    /// Calling this drops to HIDING, which rewinds every tween and deactivates the object.
    /// </summary>
    void Event_OnLastTweenFinishCallback()
    {
        SetState(StateEnum.HIDING);
    }

    private void InitialiseStates()
    {
        if( m_StateMachine == null )
        {
            // The states are added in StateEnum order so the int casts in SetState and
            // GetCurrentState map correctly.
            m_StateMachine = new StateMachine<TooltipText>(this, System.Enum.GetNames(typeof(StateEnum)).Length);
            m_StateMachine.AddState(new TooltipTextHidingState());
            m_StateMachine.AddState(new TooltipTextShowingState());
            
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

    public class TooltipTextHidingState : State<TooltipText>
    {
        public override void Enter(TooltipText lTooltipText)
        {
            base.Enter(lTooltipText);

            ResetTweenBackToBeginning(lTooltipText);

            lTooltipText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each tween is switched to forward before rewinding, so a tween last played in reverse
        /// resets to its start rather than its end.
        /// </summary>
        private void ResetTweenBackToBeginning(TooltipText lTooltipText)
        {
            foreach (UITweener lTween in lTooltipText.m_Tweens)
            {
                lTween.PlayForward();
                lTween.ResetToBeginning();
            }
        }
    }

    public class TooltipTextShowingState : State<TooltipText>
    {
        public override void Enter(TooltipText lTooltipText)
        {
            base.Enter(lTooltipText);

            // The object is activated before the tweens play, because behaviours on an inactive
            // object are not updated.
            lTooltipText.gameObject.SetActive(true);

            PlayTweens(lTooltipText);
        }

        private void PlayTweens(TooltipText lTooltipText)
        {
            foreach (UITweener lTween in lTooltipText.m_Tweens)
            {
                lTween.PlayForward();
            }
        }
    }
}
