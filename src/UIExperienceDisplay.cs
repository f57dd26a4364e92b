/*
 * Level label and experience bar that animate when experience is awarded. Start relies on OnSetup
 * having run first: OnSetup creates the XP copies and a two-state machine and subscribes to
 * OnAwardExperience. An award copies the new values into m_CurrentPlayerXP and enters ANIMATING,
 * which fills the bar from the previous XP and rolls the level over at each threshold. On exit,
 * ANIMATING copies current into previous.
 */
using UnityEngine;
using System.Text;

[RequireComponent(typeof(UIProgressBar))]
public class UIExperienceDisplay : UIComponent
{
    [SerializeField, Tooltip("Level UI Label")]
    private UILabel m_LevelUILabel;
    [SerializeField, Tooltip("Animation Time")]
    private float m_AnimationTime;

    [SerializeField]
    private UIProgressBar m_ExperienceBar;

    private PlayerExperience m_PreviousPlayerXP;
    private PlayerExperience m_CurrentPlayerXP;

    private StringBuilder m_StringBuilder;

    private enum StateEnum
    {
        NORMAL, 
        ANIMATING,
        /// <summary>
        /// NUM_OF sizes the state machine; NORMAL and ANIMATING are listed in the same order their
        /// states are added in InitialiseStates.
        /// </summary>
        NUM_OF,
    };

    private StateMachine<UIExperienceDisplay> m_StateMachine;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        PlayerExperience.OnAwardExperience -= Event_OnAwardExperience;
    }

    private void Start()
    {
        SetupExperienceDisplay();
    }

    new private void Update()
    {
        m_StateMachine.Update();
    }

    protected override void OnSetup(UIScreen lUIScreen)
    {
        base.OnSetup(lUIScreen);

        m_PreviousPlayerXP = new PlayerExperience();
        m_CurrentPlayerXP = new PlayerExperience();

        m_StringBuilder = new StringBuilder(10);

        InitialiseStates();

        PlayerExperience.OnAwardExperience += Event_OnAwardExperience;
    }

    private void SetupExperienceDisplay()
    {
        PlayerExperience lCurrentPlayerXP = SingletonMonoBehaviour<BigDataController>.Instance.Experience;
        m_PreviousPlayerXP.Copy(lCurrentPlayerXP);
        m_CurrentPlayerXP.Copy(lCurrentPlayerXP);

        SetTextLevelLabel(m_CurrentPlayerXP.CurrentLevel);
        // The bar shows XP within the current level divided by the amount needed for the next
        // level; for example, 30 of 120 gives 0.25.
        SetProgressBar((float)m_CurrentPlayerXP.CurrentXP / (float)m_CurrentPlayerXP.NextLevelXPUpgradeAmount);
    }

    private void SetTextLevelLabel(int lCurrentLevel)
    {
        m_StringBuilder.Length = 0;
        m_StringBuilder.Append(lCurrentLevel);

        if (m_LevelUILabel != null)
        {
            m_LevelUILabel.text = string.Format("LVL" + lCurrentLevel);
        }
    }

    private void SetProgressBar(float lProgress)
    {
        if(m_ExperienceBar != null)
            m_ExperienceBar.value = lProgress;
    }

    private void Event_OnAwardExperience(PlayerExperience lNewPlayerExperience, bool lOverwrite)
    {
        // Only the current copy changes; the previous copy keeps the last values shown so the
        // animation can start from them.
        m_CurrentPlayerXP.Copy(lNewPlayerExperience);

        SetState(StateEnum.ANIMATING);
    }
    
    /*===============================================================
       STATES
   ===============================================================*/

    private void InitialiseStates()
    {
        if (m_StateMachine == null)
        {
            m_StateMachine = new StateMachine<UIExperienceDisplay>(this, (int)StateEnum.NUM_OF);
            m_StateMachine.AddState(new UIExperienceDisplayNormalState());
            m_StateMachine.AddState(new UIExperienceDisplayAnimatingState());
            SetState(StateEnum.NORMAL);
        }
    }

    private void SetState(StateEnum newState)
    {
        m_StateMachine.ChangeState((int)newState);
    }

    public class UIExperienceDisplayAnimatingState : State<UIExperienceDisplay>
    {
        private float m_CurrentTime;

        private float m_LerpXP;
        private int m_LerpLevel;
        private float m_MaxAnimationTime;

        private float m_PreviousXP;
        private float m_CurrentXP;

        private bool m_HasLevelledUp;

        private PlayerLevellingCurve PlayerLevellingCurve
        {
            get { return SingletonMonoBehaviour<BigDataController>.Instance.DataStorage.PlayerLevellingCurve; }
        }
    
        public override void Enter(UIExperienceDisplay owner)
        {
            base.Enter(owner);

            m_CurrentTime = 0f;

            m_LerpLevel = owner.m_PreviousPlayerXP.CurrentLevel;
            m_MaxAnimationTime = owner.m_AnimationTime;

            m_PreviousXP = owner.m_PreviousPlayerXP.CurrentXP;
            m_CurrentXP = owner.m_CurrentPlayerXP.CurrentXP;
            
            // On a level-up, the first leg fills only to the old level's threshold and takes half
            // the animation time; Update sets up the second leg when that threshold is reached.
            m_HasLevelledUp = owner.m_PreviousPlayerXP.CurrentLevel < owner.m_CurrentPlayerXP.CurrentLevel;

            if (m_HasLevelledUp)
            {
                m_CurrentXP = owner.m_PreviousPlayerXP.NextLevelXPUpgradeAmount;                
                m_MaxAnimationTime = owner.m_AnimationTime * 0.5f;
            }
        }

        public override void Update(UIExperienceDisplay owner)
        {
            base.Update(owner);

            m_CurrentTime += Time.unscaledDeltaTime;

            // Unscaled time keeps the animation independent of Time.timeScale.
            float lPercentCompleteTime = Mathf.Clamp01(m_CurrentTime / m_MaxAnimationTime);
            float lLerpPercent = MathUtil.CosineLerp(0f, 1f, lPercentCompleteTime);

            m_LerpXP = Mathf.Lerp(m_PreviousXP, m_CurrentXP, lLerpPercent);
            int lIntXP = (int)m_LerpXP;

            int lPrevLevelXP = this.PlayerLevellingCurve.GetAmountForUpgrade(m_LerpLevel + 1);
            float lNormalisedExperience = m_LerpXP / lPrevLevelXP;
            owner.SetProgressBar(lNormalisedExperience);

            // The rollover needs the truncated lerped XP to equal the threshold exactly. For
            // example, going from 80 XP with a threshold of 100 to a new level holding 30 XP, the
            // first leg runs 80 to 100, the label increments, and the second leg runs 0 to 30.
            if (lIntXP == lPrevLevelXP)
            {
                m_LerpLevel++;

                owner.SetTextLevelLabel(m_LerpLevel);

                if (m_HasLevelledUp)
                {
                    m_MaxAnimationTime = owner.m_AnimationTime * 0.5f;
                    m_CurrentXP = owner.m_CurrentPlayerXP.CurrentXP;
                }

                lPercentCompleteTime = 0f;
                m_CurrentTime = 0f;
                m_PreviousXP = 0f;
                owner.SetProgressBar(0f);
            }

            // Completion is tested after any rollover reset, so a rollover restarts the timer and
            // animation continues; otherwise reaching full time returns to NORMAL.
            if (Mathf.Approximately(lPercentCompleteTime, 1.0f))
            {
                owner.SetState(StateEnum.NORMAL);
            }
        }       

        public override void Exit(UIExperienceDisplay owner)
        {
            // Copying here makes the next award animate from the values just shown.
            owner.m_PreviousPlayerXP.Copy(owner.m_CurrentPlayerXP);
        }
    }

    public class UIExperienceDisplayNormalState : State<UIExperienceDisplay>
    {

    }
}
