/*
 * Drives the match ball. The physics body moves it across the plane, while a separate simulated
 * bounce height lifts the inner ball mesh. That height is integrated on each fixed physics tick
 * and interpolated onto the transform on each render. Puck collisions boost the first kick, record
 * who hit the ball and pass chip shots to a two-state machine that launches the bounce, and the
 * bounce height in turn switches Unity layer collisions with pucks and goals on or off. Trigger
 * callbacks detect goals and penalty-area entries and raise OnGoalScored, and PostShotReset clears
 * per-shot state and picks the miss reaction. LateUpdate rolls the mesh after animation and stores
 * the velocity later used to credit hits.
 */
using BrivaRo.Physics2D;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;
using IxmeZa;

public class Football : PhysicsCircle {
	#region Inspector Variables
	[Header("- Football Specific -")]
	[SerializeField]
	private Transform			m_Ball					= null;
	[SerializeField]
	private TrailRenderer_Base	m_Trail					= null;
	[SerializeField]
	private FpValue				m_BounceStrength		= FpValue.zero;
	[SerializeField]
	private FpValue				m_BounceRestitution		= FpValue.zero;
	[SerializeField]
	private GameObject			m_BallMissTrigger		= null;
	[SerializeField]
	private float				m_DelayedGoalTime		= 0f;
	[SerializeField]
	private FFSoundMarker		m_BallHitWall			= null;
	[SerializeField]
	private FFSoundMarker		m_BallHitFloor			= null;
	[SerializeField]
	private FFSoundMarker		m_ReplayGoal			= null;
	[SerializeField]
	private FpValue				m_PuckBoostFactor		= FpValue.zero;
	[SerializeField]
	private ParticleSystem		m_ReplayParticleBurst	= null;

    [Header("- Effects -")]
    [SerializeField, Tooltip("Particle System that plays when the kicking puck hits the ball.")]
    private ParticleSystem      m_KickingPuckHitEffect  = null;
	#endregion
	#region Private Variables
	private List<PhysicsBody>	m_Magnets					= new List<PhysicsBody>();
	private float				m_Circumference				= 0f;
	private bool				m_BallKicked				= false;
	private bool				m_BallRelocating			= false;
	private NearMissTrigger		m_NearMissObject			= null;
	private Coroutine			m_FoulRoutine				= null;
	/// <summary>
	/// Rest position of the inner ball mesh; its y is the floor height that bounces start from and
	/// land on.
	/// </summary>
	private FpVector3			m_InnerBallReset;
	private FpValue				m_BounceVelocity			= FpValue.zero;
	private FpValue				m_PreviousBounceHeight		= FpValue.zero;
	private FpValue				m_BounceHeight				= FpValue.zero;
	private FpValue				m_Gravity					= FpValue.zero;
	private StateMachine<Football> m_StateMachine			= null;
	/// <summary>
	/// Pair of bounds passed with the rebound velocity to scale the landing sound's volume.
	/// </summary>
	private FpVector2			m_BounceSoundPlayThreshold	= new FpVector2(FpValue.half, FpValue.Create(1.5));
	#endregion
	#region Other Inspector Variables
	[Header("- Other -")]
    [SerializeField, Tooltip("The height at which we disable collision detection with pucks.")]
    private FpValue				m_PuckCollisionHeightThreshold = FpValue.Create(1.75);
    [SerializeField, Tooltip("The height at which we disable collision detection with goals.")]
    private FpValue				m_GoalCollisionHeightThreshold = FpValue.Create(0.75);
    [SerializeField, Tooltip("The max chipping power when the ball is being chipped.")]
    private FpValue             m_MaxBallChippingPower = FpValue.Create(6.5);
	#endregion
	#region Types
	[Serializable]
	private struct BallChipVariables {
        [Tooltip("Minimum chipping power.")]
        public float minPower;
        [Tooltip("Maximum chipping power.")]
        public float maxPower;
	}

	public delegate void GoalScoredDelegate(PhysicsBody lGoalZone);
	private enum StateEnum {
		NORMAL,
		BEING_CHIPPED,
		NUM_OF
	}
	#endregion
	#region Public Events
	private event GoalScoredDelegate		m_OnGoalScored = null;
	/// <summary>
	/// Removing before adding means a handler subscribed twice is still called only once per goal.
	/// </summary>
	public event GoalScoredDelegate			OnGoalScored {
		add {
			m_OnGoalScored -= value;
			m_OnGoalScored += value;
		}
		remove {
			m_OnGoalScored -= value;
		}
	}
	public enum eFoulType {
		KickOff,
		OutOfBounds
	}
	private event Action<eFoulType>			m_OnFoulShot = null;
	/// <summary>
	/// Uses the same remove-then-add pattern as OnGoalScored, so each handler is registered at most
	/// once.
	/// </summary>
	public event Action<eFoulType>			OnFoulShot {
		add {
			m_OnFoulShot -= value;
			m_OnFoulShot += value;
		}
		remove {
			m_OnFoulShot -= value;
		}
	}
	#endregion
	#region Public Properties
	public Puck					LastPlayerTouched		{ get; private set; }
	public bool					RunningDelayedCelebration { get; private set; }
	public ShotStatistics		LastShotStatistics		{ get; private set; }
	public FpVector2			PrevVelocity			{ get; private set; }
	public bool					CurrentlyInGoalTrigger	{ get; private set; }
	public bool					BallRelocating			{ get { return m_BallRelocating; } }
	public ParticleSystem		ReplayParticleBurst		{ get { return m_ReplayParticleBurst; } }
	#endregion
	#region MonoBehaviour Methods
	protected override void Start() {
		base.Start();
		InitialiseStates();

		// Bounce gravity comes from the magnitude of Unity's global gravity setting, converted to
		// the fixed-point type.
		m_Gravity = (FpValue)UnityEngine.Physics.gravity.magnitude;
		m_InnerBallReset = (FpVector3)m_Ball.localPosition;
		m_PreviousBounceHeight = m_InnerBallReset.y;
		m_BounceHeight = m_InnerBallReset.y;
		// Used by TryKeepBallRotating to turn travelled distance into degrees; for example, a
		// radius of 0.5 gives about 3.14.
		m_Circumference = 2f * Mathf.PI * (float)Radius;

		LastShotStatistics = new ShotStatistics();
		CurrentlyInGoalTrigger = false;
		GameObject[] lTempList = GameObject.FindGameObjectsWithTag("BallMagnet");
		for (int i = 0; i < lTempList.Length; i++) {
			PhysicsBody tempBody = lTempList[i].GetComponent<PhysicsBody>();
			if (tempBody != null)
				m_Magnets.Add(tempBody);
		}
		// Collision intersections from the physics manager drive the kicking hit effect via
		// Event_OnPhysicsCollision.
		PhysicsManager.Instance.Events.OnCollision += Event_OnPhysicsCollision;
	}

	private void Update() {
		m_StateMachine.Update();
	}

	//Used to guarantee that the ball rotations are updated *after* the AnimatorController changes their Transforms.
	protected override void LateUpdate() {
		base.LateUpdate();

		TryKeepBallRotating();

		PrevVelocity = Velocity;
	}

	protected override void OnFuzzyPhysicsFixedUpdate(PhysicsManager lPhysicsManager, FpValue lDt) {
		base.OnFuzzyPhysicsFixedUpdate(lPhysicsManager, lDt);

		// The height from before this tick is kept so OnUpdateUnityTransforms can blend between
		// the two tick results.
		m_PreviousBounceHeight = m_BounceHeight;
		// A false result means the bounce has died out, so the mesh snaps to rest height and the
		// state machine returns to NORMAL.
		if (IntegrateBounce(lDt) == false) {
			m_BounceHeight = m_InnerBallReset.y;
			m_BounceVelocity = FpValue.zero;
			SetState(StateEnum.NORMAL);
		}

		if (LastShotStatistics != null) {
			LastShotStatistics.SetSpeed(Speed);
			// Distance grows by speed times the fixed time step on each tick, so the total
			// approximates path length over the shot.
			LastShotStatistics.AddDistance(Velocity.magnitude * PhysicsManager.Instance.TimeStep);
		}
	}

	protected override void OnUpdateUnityTransforms(PhysicsManager lPhysicsManager, FpValue lInterpolationStep) {
		base.OnUpdateUnityTransforms(lPhysicsManager, lInterpolationStep);

		// Blends the previous and current tick heights by the interpolation step; for example,
		// with 0.4 and 0.8 at step 0.25, 0.8*0.25 + 0.4*0.75 = 0.5.
		FpValue lFpBounceHeight = m_BounceHeight * lInterpolationStep + m_PreviousBounceHeight * (FpValue.one - lInterpolationStep);
		TestForPucksCollisionLayer(lFpBounceHeight);

		Vector3 lLocalPos = m_Ball.localPosition;
		lLocalPos.y = lFpBounceHeight.FloatValue;
		m_Ball.localPosition = lLocalPos;
	}

	private void OnFuzzyPhysicsCollision(PhysicsBody lOther) {
		if (lOther.CompareTag("SlowZone"))
			StartCoroutine(SlowBallDown());
		else if ((Velocity.sqrMagnitude + lOther.Velocity.sqrMagnitude) > 0) {
			m_BallHitFloor.Play();

			if (lOther.Layer == 12) {
				if (!m_BallKicked) {
					// The boost applies only on the first puck contact after PostShotReset, which
					// clears m_BallKicked.
					Velocity *= m_PuckBoostFactor;
					m_BallKicked = true;
				}
				Puck tempPuck = lOther as Puck;
				if (tempPuck == Puck.ActivePuck) {
					Puck.ActivePuck.BallMissed = false;
					ApplyBallControlShot(tempPuck.BallController.ShotType);
				}

				// The hit is credited only when the puck was moving faster than the ball on the
				// previous frame; PrevVelocity is stored in LateUpdate.
				if (tempPuck.PrevVelocity.sqrMagnitude > PrevVelocity.sqrMagnitude) LastShotStatistics.lastPlayerHitBy = tempPuck;

				m_BallMissTrigger.SetActive(false);
				LastPlayerTouched = tempPuck;

			}
			else
				m_BallHitWall.Play();

			if (MatchController.Instance.IsHighlight) ReplayController.Instance.SwitchToFollowBall();

			// The trail is cleared as it reappears, so it does not draw a streak from where it was
			// last hidden.
			if (m_Trail.gameObject.activeInHierarchy == false) {
				m_Trail.gameObject.SetActive(true);
				m_Trail.ClearSystem(true);
			}
		}

		LastShotStatistics.AddBounce(lOther);
	}

	private void OnFuzzyPhysicsTriggerEnter(PhysicsBody lOther) {
		// Blocks repeat goal handling until OnFuzzyPhysicsTriggerExit sees the ball leave a Goal
		// body.
		if (CurrentlyInGoalTrigger) return;

		if (lOther.name == "PenaltyAreaLeft" || lOther.name == "PenaltyAreaRight") {
			// The penalty area last entered is remembered so PostShotReset can check for a near
			// miss.
			m_NearMissObject = lOther.gameObject.GetComponent<NearMissTrigger>();
		}
		
		// Goals are ignored while LerpBackToZero is moving the ball back to the centre.
		if (lOther.gameObject.CompareTag("Goal") && !m_BallRelocating) {
			if (MatchController.Instance.IsHighlight) {
				m_ReplayGoal.Play();
				if (!m_ReplayParticleBurst.isPlaying) m_ReplayParticleBurst.Play();
			}

			// in game
			if (!MatchController.Instance.ActiveGame.IsNull()) {
				if (!MatchController.Instance.IsKickOff) {
					if (!MatchController.Instance.IsKickOff || !MatchController.Instance.ActiveGame.FoulOnKickoffGoal) {
						LastShotStatistics.SetGoalData(Speed, Position);
					}
				}
				if (m_OnGoalScored != null) m_OnGoalScored(lOther);
				CurrentlyInGoalTrigger = true;
			}
			else if (ScenarioController.Instance.ActiveScenario != null && m_OnGoalScored != null) {
				m_OnGoalScored(lOther);
			}
		}
	}

	private void OnFuzzyPhysicsTriggerExit(PhysicsBody lOther) {
		if (lOther.CompareTag("Goal")) CurrentlyInGoalTrigger = false;
	}
	#endregion
	#region Public Methods
	public void PostShotReset() {
		ResetTrails();

		if (LastShotStatistics == null) LastShotStatistics = new ShotStatistics();
		else LastShotStatistics.Reset();

		// The miss trigger is re-armed at the ball's current position; a puck contact disables it
		// again in OnFuzzyPhysicsCollision.
		m_BallMissTrigger.GetComponent<BallMissTrigger>().ResetTrigger(Position);
		m_BallMissTrigger.SetActive(true);
		// The near-miss check runs only when no puck kicked the ball during the shot, and it must
		// read m_BallKicked before the flag is cleared on the next line.
		if (Puck.ActivePuck != null && !m_BallKicked) m_BallMissTrigger.GetComponent<BallMissTrigger>().CheckForNearMiss();
		m_BallKicked = false;
		// IsInBox reads live overlap with the ball, so the reaction needs the ball to still be
		// inside the remembered area and the area's team to differ from the shooter's.
		if (m_NearMissObject != null && m_NearMissObject.IsInBox) {
			if (Puck.ActivePuck != null && Puck.ActivePuck.Team.Team != m_NearMissObject.Team) {
				Puck.ActivePuck.PlayerAnimator.PlayReaction("MissGoal", false, true);
				AudioSource lAudio = m_NearMissObject.NearMissAudio.Play();
				if (lAudio != null) {
					lAudio.volume = 1.0f;
				}

				m_NearMissObject.IsInBox = false;
				// Fades the area's build-up audio over 3 seconds after a 1 second delay.
				m_NearMissObject.StartCoroutine(m_NearMissObject.FadeVolume(3.0f, 1.0f));
			}
		}
		else if (Puck.ActivePuck != null && Puck.ActivePuck.BallMissed) {
			Puck.ActivePuck.PlayerAnimator.PlayReaction("MissBall", false, true);
			Puck.ActivePuck.BallMissed = false;
		}
	}

	public void ResetBounce() {
		m_BounceHeight = m_InnerBallReset.y;
		m_Ball.localPosition = new Vector3(m_InnerBallReset.x.FloatValue, m_InnerBallReset.y.FloatValue, m_InnerBallReset.z.FloatValue);
	}

	public void ResetBall(bool snapPosition = true) {
		// When not snapping, the ball glides to the centre over one second and goals are ignored
		// meanwhile.
		if(snapPosition) Position = FpVector2.zero;
		else StartCoroutine(LerpBackToZero(FpValue.one));
		Rotation = FpValue.zero;
		Velocity = FpVector2.zero;
		AngularVelocity = FpValue.zero;

		ResetBounce();
		m_ReplayParticleBurst.Stop(true);
		if (m_FoulRoutine != null) {
			StopCoroutine(m_FoulRoutine);
			m_FoulRoutine = null;
		}

		// Finishes with the full per-shot reset, so trails, statistics and miss reactions are
		// handled here too.
		PostShotReset();
	}

	public void ResetTrails() {
		m_Trail.gameObject.SetActive(false);
	}

	public void ScoreGoal(PhysicsBody lOther, int BlendValue) {
		DebugHUDMenu.Instance.HideMenu();

		MatchController.Instance.GoalZoneScored = lOther;
		// The scoring goal is credited to the first player of the first match team, who also
		// becomes the active puck.
		Puck.ActivePuck = MatchController.Instance.MatchTeams[0].Players[0];
		LastPlayerTouched = Puck.ActivePuck;

		m_OnGoalScored(lOther);
		MatchController.Instance.SetState(MatchController.eMatchState.Replay, true);

		// After the celebration time plus 1.25 seconds, play returns to shot simulation with all
		// idles reset and the replay buttons shown.
		StartCoroutine(_DelayAction(MatchController.Instance.CelebrationTimer + 1.25f, () => {
			MatchController.Instance.SetState(MatchController.eMatchState.ShotSimulation, true);

			for (int i = 0; i < MatchController.Instance.MatchTeams.Length; ++i) {
				for (int j = 0; j < MatchController.Instance.MatchTeams[i].Players.Length; ++j) {
					MatchController.Instance.MatchTeams[i].Players[j].PlayerAnimator.ResetAllIdles();
				}
			}

			MatchController.Instance.DebugAnimations = false;
			GameHUD.Instance.SetReplayButtonsVisible(true);
		}));
	}
	#endregion
	#region Movement
	private void TryKeepBallRotating() {
		Vector3 tempVelocity = new Vector3((float)Velocity.x, 0, (float)Velocity.y);
		// Spins by distance over circumference times 360 degrees, around the horizontal axis at
		// right angles to travel; for example, speed 3.14 with circumference 3.14 gives 360
		// degrees per second.
		m_Ball.Rotate(Vector3.Cross(tempVelocity.normalized, Vector3.up), -((tempVelocity.magnitude * 360 / m_Circumference) * Time.deltaTime));
	}
	#endregion
	#region Bounces
	private void ApplyBallControlShot(BallControlShotType lShotType) {
		switch (lShotType.ShotType) {
		case BallControlShotType.TypeEnum.CHIP:
			// Entering BEING_CHIPPED launches the bounce at the maximum chipping power.
			SetState(StateEnum.BEING_CHIPPED);
			break;
		default:
			TryBounce();
			break;
		}
	}

	private IEnumerator SlowBallDown() {
		float t = 1f;
		while (t > 0f) {
			// The factor drops by 3 per second and multiplies velocity on each frame, so the
			// slowdown compounds over about a third of a second.
			t -= Time.deltaTime * 3f;
			Velocity *= (t);
			yield return 0;
		}
	}

	private IEnumerator _DelayAction(float lDelay, Action lAction) {
		if (lDelay > 0f) yield return new WaitForSeconds(lDelay);
		if (lAction != null) lAction();
	}

	private void TryBounce() { }
	private void TryBounce(FpValue lStrengthScale) {
		// The scale is clamped to 0..1; for example, 1.4 gives the full m_BounceStrength.
		SetBounceVelocity(m_BounceStrength * FpMath.Clamp(lStrengthScale, FpValue.zero, FpValue.one));
	}

	private void SetBounceVelocity(FpValue lBounceVelocity) {
		m_BounceVelocity = lBounceVelocity;
	}

	/// <summary>
	/// Semi-implicit Euler step for the vertical bounce. Velocity is updated first, then height,
	/// then linear drag divides velocity by (1 + dt*drag). Returns false once a landing would not
	/// rebound upward.
	/// </summary>
	private bool IntegrateBounce(FpValue lDt) {
		m_BounceVelocity -= m_Gravity * lDt;
		m_BounceHeight += m_BounceVelocity * lDt;

		m_BounceVelocity *= (FpValue.one / (FpValue.one + lDt * LinearDrag));

		if (m_BounceHeight < m_InnerBallReset.y) {
			// Height is below rest while velocity is negative, so this time is negative: how far
			// past the moment of contact the step went.
			FpValue lAnticipatedLandingTime = (m_InnerBallReset.y - m_BounceHeight) / m_BounceVelocity;
			// Rewinds velocity to the moment of contact, reflects it with restitution, then
			// advances it again by the overshoot. For example, with g 10, overshoot -0.02 s and v
			// -2: contact v is -1.8, the reflection with 0.5 gives 0.9, and re-advancing gives
			// 0.7.
			m_BounceVelocity -= m_Gravity * lAnticipatedLandingTime;
			m_BounceVelocity *= -m_BounceRestitution;

			FpValue lOldBounceVelocity = m_BounceVelocity;
			m_BounceVelocity += m_Gravity * lAnticipatedLandingTime;

			// If re-advancing flips or zeroes the rebound sign, gravity outweighs the rebound
			// within the step, so the bounce ends.
			if ((m_BounceVelocity * lOldBounceVelocity) <= FpValue.zero) {
				m_BounceVelocity = FpValue.zero;
				return false;
			}

			//NOTE: Play ball bounce sound.
			FpValue lSoundScale = FpMath.InverseLerp(m_BounceVelocity, m_BounceSoundPlayThreshold.x, m_BounceSoundPlayThreshold.y);
			if (lSoundScale > FpValue.zero) {
				AudioSource lAudio = m_BallHitFloor.Play();
                if (lAudio != null) {
                    lAudio.volume *= lSoundScale.FloatValue;
                }
			}
		}

		return true;
	}
	#endregion

    private void TestForPucksCollisionLayer(FpValue lBounceHeight) {
		int lBallLayer = 13;
		int lGoalLayer = 16;
		int lPuckLayer = 12;

		// IgnoreLayerCollision changes Unity's global layer matrix. Goal collisions are enabled
		// only at or above the goal threshold (default 0.75), and puck collisions are dropped at
		// or above 1.75, so a high chip passes over pucks.
		if (lBounceHeight >= m_GoalCollisionHeightThreshold) {
			UnityEngine.Physics.IgnoreLayerCollision(lBallLayer, lGoalLayer, false);
        }
		else {
			UnityEngine.Physics.IgnoreLayerCollision(lBallLayer, lGoalLayer, true);
		}

		if (lBounceHeight >= m_PuckCollisionHeightThreshold) {
			UnityEngine.Physics.IgnoreLayerCollision(lBallLayer, lPuckLayer, true);
		}
		else {
			UnityEngine.Physics.IgnoreLayerCollision(lBallLayer, lPuckLayer, false);
		}
    }

	public List<Puck> GetFocusList() {
		List<Puck> tempList = new List<Puck>();
		Puck tempPuck = LastShotStatistics.lastPlayerHitBy;

		// Walks back through who hit each puck, and stops at a repeat so a cycle cannot loop
		// forever. For example, C hit by B hit by A gives [C,B,A], reversed to [A,B,C], and after
		// the drop [B,C].
		while (tempPuck != null) {
			if (tempList.Contains(tempPuck))
				break;
			tempList.Add(tempPuck);

			tempPuck = tempPuck.LastPuckHitBy;
		}

		tempList.Reverse();
		// After reversing, the first puck in the chain is dropped; an empty chain stays empty.
		if (tempList.Count > 0) tempList.RemoveAt(0);
		return tempList;
	}

	private IEnumerator LerpBackToZero(FpValue duration) {
		m_BallRelocating = true;

		float t = 0f;
		while (t < duration.FloatValue) {
			t += (Time.deltaTime / duration.FloatValue);
			// Lerps from the current position by a growing fraction, so the move speeds up towards
			// the end. The transform is refreshed on each frame because this runs outside the
			// fixed physics step.
			Position = FpVector2.Lerp(Position, FpVector2.zero, (FpValue)t);
			RefreshTransform();
			yield return null;
		}
		Position = FpVector2.zero;
		m_BallRelocating = false;
	}

    private void TryPlayKickingEffect(Intersection lIntersection) {
        if (m_KickingPuckHitEffect != null) {
            PhysicsBody tempBody = GetOtherBody(lIntersection);

            // The effect plays only for a moving contact with the active puck, at the contact
            // point's x and z (the plane's y), keeping the effect's own height.
            if (IsOtherBodyInPucksLayer(tempBody) && IsActuallyColliding(tempBody)) {
                Puck tempPuck = (tempBody as Puck);
                if (tempPuck == Puck.ActivePuck) {
                    Vector3 tempPos = m_KickingPuckHitEffect.transform.position;
                    tempPos.x = lIntersection.Point.x.FloatValue;
                    tempPos.z = lIntersection.Point.y.FloatValue;
                    m_KickingPuckHitEffect.transform.position = tempPos;

                    m_KickingPuckHitEffect.Play(true);
                }
            }
        }
    }

	private bool IsOtherBodyInPucksLayer(PhysicsBody lOtherBody) {
		return lOtherBody.Layer == 12;
	}

	private bool IsActuallyColliding(PhysicsBody lOtherBody) {
		return (Velocity.sqrMagnitude + lOtherBody.Velocity.sqrMagnitude) > FpValue.zero;
	}

	private PhysicsBody GetOtherBody(Intersection lIntersection) {
		return (lIntersection.BodyA.body == this) ? lIntersection.BodyB.body : lIntersection.BodyA.body;
	}

	private void Event_OnPhysicsCollision(Intersection lIntersection) {
		TryPlayKickingEffect(lIntersection);
	}

	private void InitialiseStates() {
		if (m_StateMachine.IsNull()) {
			// States are added in StateEnum order, NORMAL then BEING_CHIPPED, and SetState selects
			// them by that enum's integer value.
			m_StateMachine = new StateMachine<Football>(this, (int)StateEnum.NUM_OF);
			m_StateMachine.AddState(new FootballNormalState());
			m_StateMachine.AddState(new FootballBeingChippedState());
			SetState(StateEnum.NORMAL);
		}
	}

	private void SetState(StateEnum newState) {
		m_StateMachine.ChangeState((int)newState, false);
	}
	#region State Machine
	private class FootballBeingChippedState : State<Football> {
		public override void Enter(Football owner) {
			CalculateBounceVelocity(owner);
		}

		public override void Exit(Football owner) {
			// Leaving the chip state turns ball (13) to puck (12) collisions back on, which
			// TestForPucksCollisionLayer may have switched off while the ball was high.
			UnityEngine.Physics.IgnoreLayerCollision(13, 12, false);
		}

		private void CalculateBounceVelocity(Football owner) {
			owner.SetBounceVelocity(owner.m_MaxBallChippingPower);
		}
	}

	private class FootballNormalState : State<Football> { }
	#endregion
}
