/*
 * Drives a looping sweep on a UITexture or UISprite by writing a _TransitionAmount value into its
 * material each time the widget renders. A two-state machine alternates between waiting for a
 * random time and ramping an amount from 0 to 1 over a random duration. The material receives that
 * amount plus a fixed offset. The render callback only reads the last stored value, which is the
 * one field the state machine and the widget's rendering share.
 */
using UnityEngine;

public class UIGleanSwipe : MonoBehaviour
{
	[SerializeField]
	[Tooltip("The minimum time for a swipe start (in seconds).")]
	private float m_MinSwipeStartTime = 1f;
	[SerializeField]
	[Tooltip("The maximum time for a swipe start (in seconds).")]
	private float m_MaxSwipeStartTime = 5f;
	[SerializeField]
	[Tooltip("The minimum transition (a swipe from left to right) time (in seconds).")]
	private float m_MinSwipeTransitionTime = 0.5f;
	[SerializeField]
	[Tooltip("The maximum transition (a swipe from left to right) time (in seconds).")]
	private float m_MaxSwipeTransitionTime = 1f;
    [SerializeField]
    [Tooltip("Offsets the starting point of the transition.")]
    private float m_Offset = 0.5f;

	private int m_TransitionAmountShaderVar;
    private readonly string SHADER_VAR_NAME = "_TransitionAmount";

	private float m_CurrentTransition = 0f;
	private StateMachine<UIGleanSwipe> m_StateMachine = null;

	private enum StateEnum
	{
		WAITING,
		TRANSITIONING,
		/// <summary>
		/// Count of states, used to size the state machine.
		/// </summary>
		NUM_OF
	}

	private class UIGleanSwipeStateWaiting : State<UIGleanSwipe>
	{
		private float m_CurrentTime;
		private float m_MaxTime = 1f;

		public override void Enter(UIGleanSwipe owner)
		{
			owner.ApplyTransitionAmount(0f);
			// Each wait picks a new duration, between 1 and 5 seconds with the defaults.
			m_MaxTime = Random.Range(owner.m_MinSwipeStartTime, owner.m_MaxSwipeStartTime);
			m_CurrentTime = 0f;
		}

		public override void Update(UIGleanSwipe owner)
		{
			m_CurrentTime += Time.deltaTime;

			if (m_CurrentTime > m_MaxTime)
			{
				owner.SetState(StateEnum.TRANSITIONING);
			}
		}
	}

	private class UIGleanSwipeStateTransitioning : State<UIGleanSwipe>
	{
		private float m_CurrentTime;
		private float m_MaxTime = 1f;

		public override void Enter(UIGleanSwipe owner)
		{
			m_MaxTime = Random.Range(owner.m_MinSwipeTransitionTime, owner.m_MaxSwipeTransitionTime);
			m_CurrentTime = 0f;
		}

		public override void Update(UIGleanSwipe owner)
		{
			m_CurrentTime += Time.deltaTime;
			// Progress as a fraction of the chosen duration, clamped so that overshoot ends at
			// exactly 1: 0.9 s into a 0.75 s sweep gives 1.
			var transitionAmount = Mathf.Clamp01(m_CurrentTime / m_MaxTime);
			owner.ApplyTransitionAmount(transitionAmount);

			// Because the clamp returns exactly 1, the sweep ends on the first frame at or past
			// its duration.
			if (Mathf.Approximately(transitionAmount, 1f))
			{
				owner.SetState(StateEnum.WAITING);
			}
		}

		public override void Exit(UIGleanSwipe owner)
		{
			// Resets the amount so that only the offset shows after a sweep.
			owner.ApplyTransitionAmount(0f);
		}
	}

	void Awake()
	{
		// Both components are tried; if both exist, both render through the same callback.
		TrySetupOnUITextureComponent();
		TrySetupOnUISpriteComponent();

		m_TransitionAmountShaderVar = Shader.PropertyToID(SHADER_VAR_NAME);
		ApplyTransitionAmount(0f);

		InitialiseStates();
	}

	void Update()
	{
		m_StateMachine.Update();
	}

	private void TrySetupOnUITextureComponent()
	{
		var uiTextureComponent = GetComponent<UITexture>();

		if (uiTextureComponent != null)
		{
			// Assignment replaces any render callback the widget already had.
			uiTextureComponent.mOnRender = OnUITextureComponentRender;
		}
	}

	private void TrySetupOnUISpriteComponent()
	{
		var uiSpriteComponent = GetComponent<UISprite>();

		if (uiSpriteComponent != null)
		{
			uiSpriteComponent.mOnRender = OnUITextureComponentRender;
		}
	}

	private void ApplyTransitionAmount(float transitionAmount)
	{
        m_CurrentTransition = transitionAmount + m_Offset;
	}

	private void OnUITextureComponentRender(Material mat)
	{
		mat.SetFloat(m_TransitionAmountShaderVar, m_CurrentTransition);
	}

	private void InitialiseStates()
	{
        // The guard stops a second call from rebuilding the machine and restarting it in the
        // waiting state.
        if(m_StateMachine == null)
        {
	        m_StateMachine = new StateMachine<UIGleanSwipe>(this, (int)StateEnum.NUM_OF);
	        // States are added in StateEnum order; SetState passes the enum values as state
	        // indices.
	        m_StateMachine.AddState(new UIGleanSwipeStateWaiting());
	        m_StateMachine.AddState(new UIGleanSwipeStateTransitioning());

	        SetState(StateEnum.WAITING);
        }
	}

	private void SetState(StateEnum newState)
	{
		m_StateMachine.ChangeState((int)newState);
	}
}
