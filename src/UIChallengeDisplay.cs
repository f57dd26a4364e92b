/*
 * Keeps a challenge panel in step with the ChallengeController singleton, switching between
 * collect, cooldown and in-progress views and animating goals into a fill bar and a count label.
 * Update polls the controller's state each frame and calls OnChallengeUpdated when it changes, and
 * the same handler is also subscribed to the static OnChallengeUpdated event. While in progress,
 * FireBallTween moves one pending goal per call into m_GoalCounter. On collect, UpdateNotches
 * replays the bar and keeps firing while goals remain pending, then resets the counter. A full
 * suspension freezes polling and button input, and resuming re-applies the current state.
 */
using System;
using UnityEngine;


public class UIChallengeDisplay : UIComponent, ISuspendable
{
	/// <summary>
	/// Bar fill per goal, so 10 goals give a fill of 1.0, matching the clamp to 10 in
	/// UpdateNotches.
	/// </summary>
	private const float NORMALISED_NOTCH = 0.1f;

	private bool m_FirstUpdate = true;

	[SerializeField]
	[Tooltip("Object used to display the reward as locked.")]
	private GameObject m_RewardLocked;

	[SerializeField]
	[Tooltip("Object used to display the reward as unlocked.")]
	private GameObject m_RewardUnlocked;

	[SerializeField]
	[Tooltip("Darkening sprite only displayed during the locked state.")]
	private GameObject m_LockedDarkening;

	[SerializeField]
	[Tooltip("Object displayed when challenge is active or in progress.")]
	private GameObject m_ActiveDisplay;

	[SerializeField]
	[Tooltip("Object displayed when challenge is on cooldown.")]
	private GameObject m_InactiveDisplay;

	[SerializeField]
	[Tooltip("Label used to display colldown timer when active.")]
	private UILabel m_TimeLabel;

	[SerializeField]
	[Tooltip("Parent object of the challenge notches for showing/hiding based on challenge state.")]
	private GameObject m_ChallengeNotchesGroup;

	[SerializeField]
	[Tooltip("Football sprite used to show goals entering this display.")]
	private GameObject m_BallSprite;

	private ParticleSystem m_ParticleObject;

	[SerializeField]
	[Tooltip("Tween controller for this component.")]
	private TweenGroupController m_TweenGroupController;

	[SerializeField]
	[Tooltip("Label to display goal progress.")]
	private UILabel m_GoalCountLabel;

	/// <summary>
	/// Goals already animated by FireBallTween but not yet settled; UpdateNotches shows it and
	/// zeroes it once nothing is pending.
	/// </summary>
	private int m_GoalCounter;

	[SerializeField]
	private TweenFill m_BarTweenFill;

	private TweenColor[] m_NotchTweens;

	/// <summary>
	/// Starts at the enum's default value, so a controller already in that state on the first frame
	/// does not trigger a refresh from polling.
	/// </summary>
	private ChallengeController.State m_PrevState;

	[Header("Miscellaneous")]
	[SerializeField]
	private TooltipController m_TooltipController;

	/// <summary>
	/// Set only by a full suspend; while true, Update and the challenge button do nothing.
	/// </summary>
	private bool m_SuspendFrozen;

	private bool m_SuspensionRegistered;

	protected override void OnSetup(SwipePanelBase lSwipePanel)
	{
		base.OnSetup(lSwipePanel);
		// m_BallSprite must have a ParticleSystem among its children, because UpdateNotches plays
		// it without a null check.
		m_ParticleObject = m_BallSprite.GetComponentInChildren<ParticleSystem>();
		ChallengeController.OnChallengeUpdated += OnChallengeUpdated;
	}

	private void OnEnable()
	{
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ChallengeController.OnChallengeUpdated -= OnChallengeUpdated;
	}

	private void Update()
	{
		// Registers with the suspension controller once, on the first Update rather than during
		// setup.
		if (!m_SuspensionRegistered)
		{
			SingletonMonoBehaviour<SuspensionController>.Instance.Register(this);
			m_SuspensionRegistered = true;
		}
		if (!m_SuspendFrozen)
		{
			if (SingletonMonoBehaviour<ChallengeController>.Instance.CurrentState != m_PrevState)
			{
				m_PrevState = SingletonMonoBehaviour<ChallengeController>.Instance.CurrentState;
				OnChallengeUpdated();
			}
			// The countdown text is refreshed every frame only while cooling down; other states
			// leave the label as it was.
			if (SingletonMonoBehaviour<ChallengeController>.Instance.CurrentState == ChallengeController.State.Cooldown)
			{
				m_TimeLabel.text = SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeTimerString;
			}
		}
	}

	public void ButtonEvent_ChallengePressed()
	{
		if (!m_SuspendFrozen)
		{
			DoChallengeAction(SingletonMonoBehaviour<ChallengeController>.Instance.CurrentState);
		}
	}

	private void DoChallengeAction(ChallengeController.State lChallengeState)
	{
		switch (lChallengeState)
		{
		case ChallengeController.State.Collect:
			SingletonMonoBehaviour<ChallengeController>.Instance.CollectReward();
			break;
		case ChallengeController.State.Cooldown:
		{
			string lText = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.ChallengeCooldown);
			ShowTooltip(lText);
			break;
		}
		case ChallengeController.State.InProgress:
		{
			// The localised description is used as a format string, with the number of goals to
			// score in place of {0}.
			string lText = string.Format(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.ChallengeDescription), SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoalsToScore);
			ShowTooltip(lText);
			break;
		}
		}
	}

	private void ShowTooltip(string lText)
	{
		if (m_TooltipController != null)
		{
			m_TooltipController.TooltipText.SetText("ChallengeDisplay", lText);
			m_TooltipController.TooltipText.Show();
		}
	}

	private void OnChallengeUpdated()
	{
		// Each case sets all five toggled objects, so a state change leaves nothing from the
		// previous view; only collect and in-progress start animations.
		switch (SingletonMonoBehaviour<ChallengeController>.Instance.CurrentState)
		{
		case ChallengeController.State.Collect:
			m_ActiveDisplay.SetActive(true);
			m_InactiveDisplay.SetActive(false);
			m_RewardLocked.SetActive(false);
			m_RewardUnlocked.SetActive(true);
			m_LockedDarkening.SetActive(false);
			UpdateNotches();
			break;
		case ChallengeController.State.Cooldown:
			m_ActiveDisplay.SetActive(false);
			m_InactiveDisplay.SetActive(true);
			m_RewardLocked.SetActive(true);
			m_RewardUnlocked.SetActive(false);
			m_TimeLabel.text = SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeTimerString;
			m_LockedDarkening.SetActive(true);
			break;
		case ChallengeController.State.InProgress:
			m_ActiveDisplay.SetActive(true);
			m_InactiveDisplay.SetActive(false);
			m_RewardLocked.SetActive(true);
			m_RewardUnlocked.SetActive(false);
			m_LockedDarkening.SetActive(false);
			FireBallTween();
			break;
		}
	}

	/// <summary>
	/// With pending goals it animates one goal from the earlier total. For example, 5
	/// ChallengeGoals with 2 pending give from 0.3, to 0.5 and the label "3/target", then leave 1
	/// pending and raise m_GoalCounter by one. With none pending the bar starts and ends at the
	/// current total.
	/// </summary>
	public void FireBallTween()
	{
		if (SingletonMonoBehaviour<ChallengeController>.Instance.GoalsToBeAddedToChallenge > 0)
		{
			int lOldProgress = SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoals - SingletonMonoBehaviour<ChallengeController>.Instance.GoalsToBeAddedToChallenge;
			m_BarTweenFill.from = (float)lOldProgress * NORMALISED_NOTCH;
			m_GoalCountLabel.text = string.Format("{0}/{1}", lOldProgress, SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoalsToScore);
			m_BallSprite.SetActive(true);
			m_TweenGroupController.Reset(2);
			m_TweenGroupController.PlayTweenGroupForward(2, false, true);
			// Consumes the pending goal on the controller itself, so repeated calls stop once it
			// reaches 0.
			SingletonMonoBehaviour<ChallengeController>.Instance.GoalsToBeAddedToChallenge--;
			m_GoalCounter++;
		}
		else
		{
			m_GoalCountLabel.text = string.Format("{0}/{1}", SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoals, SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoalsToScore);
			m_BarTweenFill.from = (float)SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoals * NORMALISED_NOTCH;
		}
		m_BarTweenFill.to = (float)SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoals * NORMALISED_NOTCH;
		m_BarTweenFill.PlayForward();
	}

	public void UpdateNotches()
	{
		m_ParticleObject.Play();
		m_GoalCountLabel.text = string.Format("{0}/{1}", m_GoalCounter, SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoalsToScore);
		// The bar runs from counter plus pending to goals minus pending, each clamped to 0..10;
		// for example, 7 goals, 0 pending and a counter of 3 give from 0.3 to 0.7.
		int lValue = Mathf.Clamp(SingletonMonoBehaviour<ChallengeController>.Instance.GoalsToBeAddedToChallenge + m_GoalCounter, 0, 10);
		int lValue2 = Mathf.Clamp(SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoals - SingletonMonoBehaviour<ChallengeController>.Instance.GoalsToBeAddedToChallenge, 0, 10);
		m_BarTweenFill.to = (float)lValue2 * NORMALISED_NOTCH;
		m_BarTweenFill.from = (float)lValue * NORMALISED_NOTCH;
		m_BarTweenFill.PlayForward();
		// If goals are still pending, FireBallTween overrides the from and to just set and replays
		// the bar.
		if (SingletonMonoBehaviour<ChallengeController>.Instance.GoalsToBeAddedToChallenge > 0)
		{
			FireBallTween();
		}
		else
		{
			// With nothing left pending, the counter is cleared and the label shows the
			// controller's real total.
			m_GoalCounter = 0;
			m_GoalCountLabel.text = string.Format("{0}/{1}", SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoals, SingletonMonoBehaviour<ChallengeController>.Instance.ChallengeGoalsToScore);
		}
		m_FirstUpdate = false;
	}

	public void RestartTweenGroup()
	{
	}

	public void OnSuspend(bool lFullSuspend)
	{
		// A partial suspend (false) clears the freeze.
		m_SuspendFrozen = lFullSuspend;
	}

	public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart)
	{
		// Only a frozen display re-syncs on resume, since state changes while frozen were not
		// applied by Update.
		if (m_SuspendFrozen)
		{
			m_SuspendFrozen = false;
			OnChallengeUpdated();
		}
	}
}
