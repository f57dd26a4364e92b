/*
 * Shows one stat as filled bars and a number, usually animating up to the new value through a
 * two-state machine. The SetValue and SetUpgradedValue calls load the targets into the shared
 * animating state and switch to it. Each frame, Update drives that state, which lerps the fills
 * and the label and then returns to NORMAL. OnSetup must run before any setter, because it builds
 * the state machine and records the label's starting colour.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Text;

/// <summary>
/// Shows a filled bar for displaying a stat.
/// The bar can also show a different when managing player positions.
/// </summary>
public class StatsBar : UIComponent
{
    #region State Machine

    /// <summary>
    /// NUM_OF is not a state; it gives the state machine its slot count.
    /// </summary>
    private enum StateEnum : int
    {
        NORMAL,
        ANIMATING,

        NUM_OF
    };

    /// <summary>
    /// Holds the targets of one animation; the setters write its properties before switching to it,
    /// and Enter restarts the clock.
    /// </summary>
    public class StatsBarAnimatingState : State<StatsBar>
    {
        float m_CurrentTime;
        StringBuilder m_StringBuilder = new StringBuilder(20);

        public float FinalInPositionBarScale
        {
            get;
            set;
        }

        public float FinalOutOfPositionBarScale
        {
            get;
            set;
        }

        public float StartOutOfPositionBarScale
        {
            get;
            set;
        }

        public float FinalLabelValue
        {
            get;
            set;
        }

        public bool AnimateInPositionBar
        {
            get;
            set;
        }

        public bool SetLabelColour {
            get;
            set;
        }

        public override void Enter(StatsBar owner)
        {
            m_CurrentTime = 0.0f;
        }

        public override void Update(StatsBar owner)
        {
            m_CurrentTime += Time.deltaTime;

            // The ratio runs from 0 to 1 over m_AnimationTime seconds; with a 1 second time, 0.25
            // s elapsed gives 0.25, so the bar shows a quarter of its final fill.
            float lRatio = Mathf.Clamp01(m_CurrentTime / owner.m_AnimationTime);

            // When this flag is false, the in-position fill keeps whatever value the setter gave
            // it directly.
            if (AnimateInPositionBar)
            {
                float lFillAmount = Mathf.Lerp(0.0f, FinalInPositionBarScale, lRatio);

                owner.m_InPositionFillBar.fillAmount = lFillAmount;
            }


            if (owner.m_OutOfPositionFillBar != null)
            {
                // Next, the outside fill is updated, lerping from its start scale to its final scale...
                float lOutsideScale = Mathf.Lerp(StartOutOfPositionBarScale, FinalOutOfPositionBarScale, lRatio);

                owner.m_OutOfPositionFillBar.fillAmount = lOutsideScale;
            }

            // Lastly the value label is updated using all the value...
            float lValue = Mathf.Lerp(0.0f, FinalLabelValue, lRatio);

            // One builder is reused, cleared by setting Length to 0, and the label shows the
            // floored lerped value, for example 37 for 37.8.
            m_StringBuilder.Length = 0;
            m_StringBuilder.AppendFormat("{0}", Mathf.FloorToInt(lValue));
            owner.m_ValueLabel.text = m_StringBuilder.ToString();


            // Clamp01 returns exactly 1 once elapsed time reaches the animation time, so the exact
            // comparison does end the animation.
            if (lRatio == 1.0f)
            {
                owner.SetState(StateEnum.NORMAL);
                
                // Only SetUpgradedValue sets this flag, so the label takes the out-of-position
                // bar's colour only after an upgrade animation.
                if (owner.m_OutOfPositionFillBar != null && SetLabelColour)
                {
                    owner.m_ValueLabel.color = owner.m_OutOfPositionFillBar.color;
                }
            }
        }
    }

    public class StatsBarNormalState : State<StatsBar>
    {
    }

    #endregion

    #region Macros
    /// <summary>
    /// Default divisor for fills: a stat of 100 fills the bar completely, and 45 fills 0.45.
    /// </summary>
    const float MAX_STAT_VALUE = 100.0f;
    #endregion

    #region Members
    /// <summary>
    /// Animation time to for the bars/numbers to go up (in seconds).
    /// </summary>
    [SerializeField]
    [Tooltip("Animation time to for the bars/numbers to go up (in seconds).")]
    private float m_AnimationTime = 1.0f;

    /// <summary>
    /// The fill bar for when the player is in position.
    /// </summary>
    [SerializeField]
    [Tooltip("The fill bar for when the player is in position.")]
    private UISprite m_InPositionFillBar;

    /// <summary>
    /// The fill bar for when the player is out of position (it
    /// will show up as the difference in % of the in position fill bar).
    /// </summary>
    [SerializeField]
    [Tooltip("The fill bar for when the player is out of position (it will show up as the difference in % of the in position fill bar).")]
    private UISprite m_OutOfPositionFillBar;

    /// <summary>
    /// Value label.
    /// </summary>
    [SerializeField]
    [Tooltip("Value label")]
    private UILabel m_ValueLabel;

    /// <summary>
    /// The colour of the text when the the player is out of position.
    /// </summary>
    [SerializeField]
    [Tooltip("The colour of the text when the the player is out of position.")]
    private Color m_OutOfPositionColor = new Color(1.0f, 0.6f, 0.00f);

    /// <summary>
    /// The label colour captured at setup, restored by SetValueLabelColour for the in-position
    /// case.
    /// </summary>
    Color m_InPositionValueLabelColor;

    StateMachine<StatsBar> m_StateMachine;
    StatsBarAnimatingState m_AnimatingState;


    #endregion

    #region Unity
    void OnDisable()
    {
        StopAllCoroutines();
    }
    
    void Update()
    {
        m_StateMachine.Update();
    }
    #endregion

    protected override void OnSetup(UIScreen lUIScreen)
    {
        base.OnSetup(lUIScreen);

        m_InPositionValueLabelColor = m_ValueLabel.color;
        
        InitialiseStates();
        SetState(StateEnum.NORMAL);
    }
    
    /// <summary>
    /// Sets the value of the fill bar.
    /// </summary>
    /// <param name="lValue">Value.</param>
    public void SetValue(float lValue, float lOutOfPositionValue)
    {
        SetValue(lValue, lOutOfPositionValue, MAX_STAT_VALUE);
    }

    /// <summary>
    /// Both bars grow from zero: in-position toward lValue/lScale and out-of-position toward
    /// lOutOfPositionValue/lScale, while the label counts up to lValue. With lScale 100, values 60
    /// and 48 end at fills 0.6 and 0.48.
    /// </summary>
    public void SetValue(float lValue, float lOutOfPositionValue, float lScale)
    {
        float lInFillAmount = lValue / lScale;
        float lOutFillAmount = lOutOfPositionValue / lScale;

        // The colour is chosen before animating: in-position colour when the two values are equal
        // within MathUtil.FloatEqual, out-of-position colour otherwise; it is not changed when the
        // animation ends.
        SetValueLabelColour(IsInPosition(lValue, lOutOfPositionValue));

        m_AnimatingState.AnimateInPositionBar = true;
        m_AnimatingState.SetLabelColour = false;
        m_AnimatingState.FinalInPositionBarScale = lInFillAmount;
        m_AnimatingState.StartOutOfPositionBarScale = 0.0f;
        m_AnimatingState.FinalOutOfPositionBarScale = lOutFillAmount;
        m_AnimatingState.FinalLabelValue = lValue;

        SetState(StateEnum.ANIMATING);
    }

    /// <summary>
    /// Keeps the in-position fill fixed and animates only the out-of-position fill from it; for 60
    /// and 75, the fill stays at 0.6, the second bar grows from 0.6 to 0.75 and the label counts
    /// from 0 to 75.
    /// </summary>
    public void SetUpgradedValue(float lValue, float lOutOfPositionValue)
    {
        float lInFillAmount = lValue / MAX_STAT_VALUE;
        float lOutFillAmount = lOutOfPositionValue / MAX_STAT_VALUE;

        m_AnimatingState.AnimateInPositionBar = false;
        m_AnimatingState.SetLabelColour = true;
        m_InPositionFillBar.fillAmount = lInFillAmount;
        m_AnimatingState.StartOutOfPositionBarScale = lInFillAmount;
        m_AnimatingState.FinalOutOfPositionBarScale = lOutFillAmount;
        m_AnimatingState.FinalLabelValue = lOutOfPositionValue;

        SetState(StateEnum.ANIMATING);
    }

    /// <summary>
    /// Writes both fills and the label at once without changing state, and the label shows
    /// floor(lValue).
    /// </summary>
    public void SetNonAnimatingValue(float lValue, float lOutOfPositionValue)
    {
        float lInFillAmount = lValue / MAX_STAT_VALUE;
        float lOutFillAmount = lOutOfPositionValue / MAX_STAT_VALUE;

        m_ValueLabel.text = Mathf.FloorToInt(lValue).ToString();

        m_InPositionFillBar.fillAmount = lInFillAmount;
        m_OutOfPositionFillBar.fillAmount = lOutFillAmount;

        //Label is white to show a fake boost.
        m_ValueLabel.color = Color.white;
    }

    /// <summary>
    /// Treats a card as in position when both values match, meaning its position made no difference
    /// to the stat.
    /// </summary>
    private bool IsInPosition(float lInPositionValue, float lOutOfPositionValue)
    {
        return MathUtil.FloatEqual(lInPositionValue, lOutOfPositionValue);
    }
    
    public void SetValueLabelColour(bool lIsInPosition)
    {
        if (lIsInPosition)
        {
            m_ValueLabel.color = m_InPositionValueLabelColor;
        }
        else
        {
            m_ValueLabel.color = m_OutOfPositionColor;
        }
    }

    #region State Machine

    private void InitialiseStates()
    {
        if (m_StateMachine == null)
        {
            // The states are added in StateEnum order, NORMAL then ANIMATING, and SetState refers
            // to them by that enum's integer value; the null check makes a repeat setup skip
            // rebuilding.
            m_StateMachine = new StateMachine<StatsBar>(this, (int)StateEnum.NUM_OF); 

            m_StateMachine.AddState(new StatsBarNormalState());
            m_AnimatingState = new StatsBarAnimatingState();
            m_StateMachine.AddState(m_AnimatingState);

            SetState(StateEnum.NORMAL);
        }
    }
    
    private void SetState(StateEnum newState)
    {
        m_StateMachine.ChangeState((int)newState, false);
    }

    #endregion
}
