/*
 * Drives a Unity Animator by turning gameplay calls into writes to named Animator parameters.
 * Callers switch poses and reactions through these methods, and Reset puts the parameters back to
 * a neutral state. A full reset goes through ResetAllIdles, which reads PuckAnimation, so that
 * property must be assigned first. HandleAnimationMessage applies a parameter packet built
 * elsewhere straight to the Animator.
 */
using UnityEngine;
using BriviRix.Visual;
using FullInspector;

public class AnimationController : MonoBehaviour {

	/// <summary>
	/// Each string must match a parameter name in the assigned controller, or writes to it have no
	/// effect.
	/// </summary>
	private const string MAP_RANDOM = "Random";
	private const string MAP_TWITCH = "Twitch";
	private const string MAP_WARM_UP = "Warm_Up";
	private const string MAP_GOALKEEPER = "GoalKeeper";
	private const string MAP_MOVEMENT_SPEED = "Movement_Speed";
	private const string MAP_STAMINA = "Stamina";

	private const string MAP_DUCK = "Duck";
	private const string MAP_NUDGE = "Nudge";
	
	private const string MAP_KICK = "Kick";
	private const string MAP_KICK_POWER = "Kick_Power";
	
	private const string MAP_COLLISION_STRENGTH = "Collision_Strength";
	private const string MAP_COLLISION = "Collision";
	
	private const string MAP_CELEBRATE = "Celebrate";
	private const string MAP_CELEBRATEGOAL = "CelebrateGoal";

	private const string MAP_FAIL = "Fail";
	
	private const string MAP_RESET = "Reset";
	private const string MAP_RETURNTOIDLE = "ReturnToIdle";
	private const string MAP_BLOCK = "Block";
	private const string MAP_PASS = "Pass";
	private const string MAP_DIRECTION = "Direction";

	public PuckAnimation PuckAnimation { get; set; }

	[SerializeField]
	private Animator m_Animator;

	/// <summary>
	/// This is write-only. It is ignored while no Animator is known, for example before OnEnable
	/// has looked one up.
	/// </summary>
	public RuntimeAnimatorController SetRuntimeAnimatorController { 
		set { 
			if (m_Animator != null) {
				m_Animator.runtimeAnimatorController = value;
			}
		} 
	}

	/// <summary>
	/// When no Animator was serialized, the one on the same GameObject is used. Most methods below
	/// assume the result is non-null.
	/// </summary>
	private void OnEnable() {
		if (m_Animator == null) {
			m_Animator = GetComponent<Animator>();
		}
	}

	public void Reset(bool lFullReset) {

		if(m_Animator != null) {

			// Twitch and Collision are cleared too, so a trigger queued before the reset does not
			// fire after it.
			m_Animator.SetBool(MAP_RANDOM, true);

			ResetAllKicking();
			ResetAllDucking();
			ResetAllCelebration();
			ResetFailure();


			m_Animator.ResetTrigger(MAP_TWITCH);
			m_Animator.ResetTrigger(MAP_COLLISION);

			PlayWarmUp(false);
			SetDash(false);
			Nudge(false);

			// Exactly one of Reset or ReturnToIdle is left pending. The opposite trigger is
			// cleared so both can never fire together.
			if(lFullReset) {
				m_Animator.SetTrigger(MAP_RESET);
				m_Animator.ResetTrigger(MAP_RETURNTOIDLE);
				// This reads PuckAnimation, so a full reset needs that property set beforehand.
				ResetAllIdles();
			}
			else {
				m_Animator.SetTrigger(MAP_RETURNTOIDLE);
				m_Animator.ResetTrigger(MAP_RESET);
			}
		}
	}

	public void SetToIdle()
	{
		SetDucking(false);
	}

	public void PlayWarmUp(bool lWarmUp) {
		if(lWarmUp) {
			// The method is called by name after a one-second delay. Renaming PlayWarmUpInvoke
			// breaks this without a compile error. PlayWarmUp(false) does not cancel a call
			// already scheduled.
			Invoke("PlayWarmUpInvoke", 1f);
		}
		else {
			m_Animator.SetBool(MAP_WARM_UP, false);
		}
	}

	public void PlayWarmUpInvoke() {
		m_Animator.SetBool(MAP_WARM_UP, true);
	}

	public void SetGoalKeeper(bool lGoalKeeper) {
		// The flag is stored as a float of 1 or 0, not as a bool.
		m_Animator.SetFloat(MAP_GOALKEEPER, lGoalKeeper ? 1f : 0f);
	}

	public void SetGkReaction(int lReaction) {
		// Direction is shared with SetPassingReaction. It is written before the trigger so the
		// transition sees the new value.
		m_Animator.SetInteger(MAP_DIRECTION, lReaction);
		m_Animator.SetTrigger(MAP_BLOCK);
	}

	public void SetPowerKicking(bool lKicking) {
		m_Animator.SetBool(MAP_KICK, lKicking);
	}

	public void SetPowerKickingStrength(float lStrength) {
		m_Animator.SetFloat(MAP_KICK_POWER, lStrength);
	}

	public void ResetPowerKicking() {
		// The strength goes back to 0 before Kick is cleared.
		m_Animator.SetFloat(MAP_KICK_POWER, 0f);
		SetPowerKicking(false);
	}

	public void SetPassingReaction(int lReaction) {
		m_Animator.SetInteger(MAP_DIRECTION, lReaction);
		m_Animator.SetTrigger(MAP_PASS);
	}

	public void ResetAllKicking() {
		ResetPowerKicking();
	}

	public void SetDash(bool lDash) {
		SetDucking(false);
	}

	public void SetDashAnticipation(float lValue) {
	}

	public void CancelDashAnticipation() {
		SetDashAnticipation(0f);
		SetDucking(false);
	}

	public void Nudge(bool lNudge) {
		m_Animator.SetBool(MAP_NUDGE, lNudge);
	}

	public void PlayDuckingDown() {
		SetDucking(true);
	}

	public void PlayGettingUp() {

	}

	public void SetDucking(bool lDucking) {
		m_Animator.SetBool(MAP_DUCK, lDucking);
	}

	public void ResetAllDucking() {
		SetDucking(false);
	}

	public void PlayLightCollision() {
		// Light, medium and heavy map to Collision_Strength 1, 2 and 3. PlayCollision sets the
		// strength before firing the trigger.
		PlayCollision(1);
	}

	public void PlayMediumCollision() {
		PlayCollision(2);
	}

	public void PlayHeavyCollision() {
		PlayCollision(3);
	}

	private void PlayCollision(int lLevel) {
		m_Animator.SetInteger(MAP_COLLISION_STRENGTH, lLevel);
		m_Animator.SetTrigger(MAP_COLLISION);
	}

	public void PlayGoalCelebration() {
		m_Animator.SetBool(MAP_CELEBRATEGOAL, true);
	}

	public void PlayCelebration() {
		m_Animator.SetBool(MAP_CELEBRATE, true);
	}

	private void ResetAllCelebration() {
		m_Animator.SetBool(MAP_CELEBRATE, false);
		m_Animator.SetBool(MAP_CELEBRATEGOAL, false);
	}

	public void PlayRandomFailure() {
		m_Animator.SetBool(MAP_FAIL, true);
	}

	private void ResetFailure() {
		m_Animator.SetBool(MAP_FAIL, false);
	}

	public void ResetAllIdles() {
		// The goalkeeper pose needs both flags. A goalkeeper outside its own goal area gets 0.
		if(PuckAnimation.IsGoalKeeper && PuckAnimation.IsInOwnGoalArea) {
			SetGoalKeeper(true);
		}
		else {
			SetGoalKeeper(false);
		}

		// Playback speed is restored to normal as part of the idle reset.
		m_Animator.speed = 1f;
	}

	public void SetReadyIdle() {

	}

	public void SetStamina(float lStamina) {
		m_Animator.SetFloat(MAP_STAMINA, lStamina);
	}

	public float GetStamina() {
		// Returns the Animator's current value, including one written by HandleAnimationMessage.
		return m_Animator.GetFloat(MAP_STAMINA);
	}

	public void HandleAnimationMessage(AnimationDataPacketParameters lParams) {
		// A bool takes precedence over a float. If both flags are true, only SetBool runs. If
		// neither is set, the name is fired as a trigger.
		if (lParams.boolSet) {
			m_Animator.SetBool(lParams.animationString, lParams.boolParameter);
		} else if(lParams.floatSet) {
			m_Animator.SetFloat(lParams.animationString, lParams.floatParameter);
		} else {
			m_Animator.SetTrigger(lParams.animationString);
		}
	}
}
