/*
 * Runs one player puck in a match: its fixed-point physics body, character model, highlight
 * visuals, trails, sounds and stamina. Two static properties track SelectedPuck and ActivePuck.
 * SelectedPuck's setter moves the highlight and the shot selector between pucks; ActivePuck is the
 * only puck that turns to face the ball and ray-casts for a kick each frame. A shot enters through
 * ApplyForce, which sets velocity and a kick reach. Physics callbacks then handle collisions, goal
 * and duck triggers, jump timing and stamina loss. All turning animations share one coroutine
 * handle, so starting a new turn first cancels the one already running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Utils;
using BrivaRo.Physics2D;
using GamePackageIdentifiers;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

// 'team based' object
//  (character/model: mesh, renderers, animations, trail, etc;
//  physics: rigidbody, collider, etc;
//  shared references: puck/online game/game/match/team/coach controllers, etc)
[SelectionBase]
public class Puck : PhysicsCircle
{
	/// <summary>
	/// Visual selection states. FullHighlight shows the active model with the ring played. The
	/// three HalfHighlight variants differ only in how they treat the top ring. NoHighlight shows
	/// the inactive model.
	/// </summary>
	public enum ePuckState
	{
		FullHighlight,
		HalfHighlightWithSpin,
		HalfHighlightNoSpin,
		HalfHighlightNoSelectionRing,
		NoHighlight
	}

	/// <summary>
	/// Default turning rate in degrees per second. TrackBall converts it to radians before
	/// multiplying by its speed factor.
	/// </summary>
	private static float DefaultTurnPerSecond = 135f;
	/// <summary>
	/// Extra reach in world units. It is added to the kick reach in ApplyForce, to the forward ray
	/// in CheckForIncomingBallCollision, and to the intercept radius in CheckForBallJumpIntercept.
	/// SetTriggerReaction also uses it as a distance threshold.
	/// </summary>
	private const float RAYCAST_RADIUS = 4f;
	/// <summary>
	/// Seconds a non-active puck spends turning toward the ball after the moving ball touches it.
	/// </summary>
	private const float SHORT_BALL_LOOK_TIME = 0.2f;

	/// <summary>
	/// Backing store for SelectedPuck. It is shared by every puck and changed only through that
	/// property's setter.
	/// </summary>
	private static Puck m_SelectedPuck;
	private static bool m_AllOfTheScuffs;
	private static float m_NudgeColliderFactor = 1.5f;
	/// <summary>
	/// When true, a puck prepared by PrepareToJumpNudge jumps on its next physics step. When false,
	/// it waits until CheckForBallJumpIntercept reports the ball is close enough.
	/// </summary>
	private static bool m_JumpImmediate = true;

	/// <summary>
	/// Backing store for ActivePuck, shared by every puck.
	/// </summary>
	private static Puck m_ActivePuck;
	/// <summary>
	/// Handle of the single running turn, track or look coroutine. Each starter calls ClearLerp
	/// first, and every coroutine nulls this handle when it finishes, so PuckLerping reflects
	/// whether one is still running.
	/// </summary>
	private Coroutine m_LerpingCoroutine;

	[Header("-= Puck Specific =-")]

	[SerializeField]
	private Transform m_CharacterRoot;

	[SerializeField]
	private TweenRotation m_TopRingHighlight;

	[SerializeField]
	private GameObject m_ActivePuckModel;

	[SerializeField]
	private GameObject m_InactivePuckModel;

	[SerializeField]
	private GameObject m_EyesObject;

	[SerializeField]
	private GameObject m_PowerCharge;

	[SerializeField]
	private MeshRenderer[] m_PuckOpaqueRenderers;

	[SerializeField]
	private MeshRenderer[] m_PuckAlphaRenderers;

	[SerializeField]
	private Transform m_PogObject;

	/// <summary>
	/// The three collision thresholds are compared against relative speed in descending order, high
	/// first. They should satisfy low &lt;= medium &lt;= high, or a lower tier can never be
	/// reached.
	/// </summary>
	[SerializeField]
	private FpValue m_LowCollisionThreshold;

	[SerializeField]
	private FpValue m_MediumCollisionThreshold;

	[SerializeField]
	private FpValue m_HighCollisionThreshold;

	/// <summary>
	/// Seconds of travel counted toward kick reach. Reach is speed times this value plus the extra
	/// radius terms.
	/// </summary>
	[SerializeField]
	private float m_KickTime;

	[SerializeField]
	private FpValue m_JumpDuration;

	[SerializeField]
	private FpValue m_StandFastFactor;

	[SerializeField]
	private GameObject m_ForwardTrigger;

	[SerializeField]
	private GameObject m_PlayerReactionTriggers;

	[SerializeField]
	private GameObject m_GoalKeeperReactionTriggers;

	[SerializeField]
	private GameObject m_NudgeRing;

	[SerializeField]
	private GameObject m_NudgeIndicator;

	[SerializeField]
	private GameObject m_JumpIndicator;

	[SerializeField]
	private GameObject m_StatsDepletionSprite;

	[SerializeField]
	private SpriteRenderer m_ExclaimationSprite;

	[SerializeField]
	private TweenGroupController m_TweenGroupController;

	/// <summary>
	/// Indexed by PuckLevel / 3, clamped to 0..4, so at least five entries are needed.
	/// </summary>
	[SerializeField]
	private GameObject[] m_NudgeEffectsTiers;


	[Header("-= Puck Sounds =-")]

	//--General sound made when puck has a shot force applied to it.
	[SerializeField][Tooltip("General sound made when puck has a shot force applied to it.")]
	private IxmeZa.FFSoundMarker m_NormalShotSound;

	// %speed required to trigger FastShotSound
	[SerializeField][Tooltip("% of the maximum force that a shot must be to trigger to the FastShotSound")]
	private float m_FastSoundSpeedPercent = 0.8f;

	//--Sound used when a shot is taken with it that is at full power.
	[SerializeField][Tooltip("Sound used when a shot is taken with it that is at full power.")]
	private IxmeZa.FFSoundMarker m_FastShotSound;

	// speed required to trigger CollisionSound
	[SerializeField][Tooltip("Speed threshold required for CollisionSound to trigger.")]
	private float m_CollisionSoundSpeed = 1.5f;

	// speed required to trigger HeavyCollisionSound
	[SerializeField][Tooltip("Speed threshold required for HeavyCollisionSound to trigger.")]
	private float m_HeavyCollisionSpeed = 4.5f;

	//--Sound played when two pucks collide with enough strength to trigger player reactions.
	[SerializeField][Tooltip("Sound played when two pucks collide with enough strength to trigger player reactions.")]
	private IxmeZa.FFSoundMarker m_CollisionSound;

	//--Sound played when two pucks collide at significant speed.
	[SerializeField][Tooltip("Sound played when two pucks collide at significant speed.")]
	private IxmeZa.FFSoundMarker m_HeavyCollisionSound;

	//--Sound played when active puck kicks the ball with a full charge shot. 
	[SerializeField][Tooltip("Sound played when active puck kicks the ball with a full charge shot.")]
	private IxmeZa.FFSoundMarker m_HeavyKickSound;

	//--Generic sound when two pucks hit.
	[SerializeField][Tooltip("General sound when two pucks hit.")]
	private IxmeZa.FFSoundMarker m_GenericPuckHit;

	//--Speed threshold required for GenericPuckHit to trigger.
	[SerializeField][Tooltip("Speed threshold required for GenericPuckHit to trigger.")]
	private float m_SpeedThreshold = 0.05f;

	//--Player movement trail
	private TrailController m_PlayerTrail;

	/// <summary>
	/// Last non-zero horizontal facing. A snap turn with a zero direction reuses it instead of
	/// passing a zero vector to LookRotation.
	/// </summary>
	private Vector3 m_LastLook;

	private bool m_LookingAtBall;
	private bool m_BallKicked;
	private bool m_BallHit;
	private FpValue m_Attack;
	private FpValue m_Defence;
	private FpValue m_Strength;

	private FpValue m_MaxStamina;
	private FpValue m_CurrentStamina;

	/// <summary>
	/// Current kick reach in world units, recomputed by ApplyForce and
	/// CheckForIncomingBallCollision. It is set to zero once a kick animation starts.
	/// </summary>
	private FpValue m_RayCastDistance;

	private AnimationController m_AnimationController;

	private TrailRenderer_Base[] m_TrailRenderers;

	private bool m_AbleToPickUpBall;
	private bool m_ReverseVelocity;
	private FpVector2 m_GoalKeeperOriginalPosition;
	private FpVector2 m_GoalKeeperForce;

	private FpValue m_ATeamAlpha;
	private FpValue m_BTeamAlpha;

	private FpValue lXValue;

	/// <summary>
	/// Set by PrepareToJumpNudge and consumed by the physics step when the jump fires.
	/// PostShotResets also clears it.
	/// </summary>
	private bool m_ReadyToJump;
	/// <summary>
	/// Remaining jump time in physics seconds. While it is positive, the puck stays on the jump
	/// layer.
	/// </summary>
	private FpValue m_JumpTimer;
	/// <summary>
	/// Used only to choose the nudge effect tier: level / 3 with integer division, clamped to 0..4.
	/// </summary>
	private int m_PuckLevel;

	[Header("-= Ball Control =-")]

	[SerializeField][Tooltip("Ball Control Stats which controls the shot type")]
	private BallControl m_BallControl = new BallControl();

	private BallControlShotSelector m_ShotSelector = new BallControlShotSelector();

	private SphereCollider m_InputCollider;
	private MeshRenderer m_ActivePuckModelRenderer;
	private MeshRenderer[] m_CharacterMeshRenderers;
	private LevelStats m_Stats;

	private static event Action<Puck> m_OnSelectedPuckChanged;

	/// <summary>
	/// Only one puck is active at a time. The setter calls ForeTriggerEnabled(true) on the previous
	/// puck before switching, then ForeTriggerEnabled(false) on the new one. Assigning null skips
	/// the second call.
	/// </summary>
	public static Puck ActivePuck
	{
		get { return m_ActivePuck; }
		set
		{
			if (m_ActivePuck != null && value != m_ActivePuck)
			{
				m_ActivePuck.ForeTriggerEnabled(true);
			}

			m_ActivePuck = value;

			if (m_ActivePuck != null)
			{
				m_ActivePuck.ForeTriggerEnabled(false);
			}
		}
	}

	/// <summary>
	/// Assigning the same puck does nothing. Otherwise the old puck's shot selector stops first,
	/// which stores its current shot type into its BallControl. The old puck then drops to a half
	/// highlight if it belongs to the current user's team, or to none otherwise. The new puck gets
	/// a full highlight only if it is on the user's team, and its shot selector starts. Listeners
	/// receive the new value, which may be null.
	/// </summary>
	public static Puck SelectedPuck
	{
		get { return m_SelectedPuck; }
		set
		{
			if (value != m_SelectedPuck)
			{
				// Using != on Gameobject for faster comparison of gameobjects
				if (MatchController.Instance.ActiveGame != null && m_SelectedPuck != null)
				{
					// Stop shot selector runner from the previous selected puck
					m_SelectedPuck.StopShotSelector();

					// Checks the old puck's team before m_SelectedPuck is overwritten, because the
					// value is needed before the swap.
					if (MatchController.Instance.ActiveGame.CurrentPlayer.UserTeam == m_SelectedPuck.Team)
						m_SelectedPuck.SetPuckState(ePuckState.HalfHighlightWithSpin);
					else
						m_SelectedPuck.SetPuckState(ePuckState.NoHighlight);
				}

				m_SelectedPuck = value;

				if (MatchController.Instance.ActiveGame != null && m_SelectedPuck != null)
				{
					if (MatchController.Instance.ActiveGame.CurrentPlayer.UserTeam == m_SelectedPuck.Team)
						m_SelectedPuck.SetPuckState(ePuckState.FullHighlight);
				}

				if (MatchController.Instance.ActiveGame != null && m_SelectedPuck != null)
				{
					// Run shot selector runner for the newly selected puck
					m_SelectedPuck.RunShotSelector();
				}

				// invoke the event and pass the puck value
				if (m_OnSelectedPuckChanged != null)
				{
					m_OnSelectedPuckChanged.Invoke(m_SelectedPuck);
				}
			}
		}
	}

	/// <summary>
	/// Adding removes the same handler first, so a handler subscribed twice is still invoked only
	/// once per change, and one remove fully unsubscribes it.
	/// </summary>
	public static event Action<Puck> OnSelectedPuckChanged
	{
		add
		{
			m_OnSelectedPuckChanged -= value;
			m_OnSelectedPuckChanged += value;
		}

		remove
		{
			m_OnSelectedPuckChanged -= value;
		}
	}

	public static bool JumpImmediate
	{
		get { return m_JumpImmediate; }
		set{ m_JumpImmediate = value; }
	}

	public LevelStats Stats
	{
		get { return m_Stats; }
	}

	public bool PuckEnabled { get; private set; }

	public bool IsInjuryRisk { get; set; }

	public bool IsInjured { get; set; }

	public bool IsNudgeMovement { get; private set; }

	public PhysicsBody GoalZoneTrigger { get; private set; }

	public TeamController Team { get; private set; }

	public bool BallKicked
	{
		get { return m_BallKicked; }
		set { m_BallKicked = value; }
	}

	public bool BallMissed { get; set; }

	public Vector3 StaticPosition { get; set; }

	/// <summary>
	/// Lazily found on first access, including on inactive children. Several methods read
	/// m_AnimationController directly, so they see null until this getter has run at least once.
	/// </summary>
	public AnimationController PlayerAnimator
	{
		get
		{
			if (m_AnimationController == null)
				m_AnimationController = GetComponentInChildren<AnimationController>(true);

			return m_AnimationController;
		}
	}

	public GameObject PlayerCharacter
	{
		get { return m_CharacterRoot.gameObject; }
	}

	public FpValue Attack
	{
		get { return m_Stats.Attack; }
	}

	public FpValue Defence
	{
		get { return m_Stats.Defence; }
	}

	public FpValue Fitness
	{
		get { return m_Stats.Fitness; }
	}

	public FpValue MaxStamina
	{
		get { return m_MaxStamina; }
		set { m_MaxStamina = value; }
	}

	public FpValue CurrentStamina
	{
		get { return m_CurrentStamina; }
		set { m_CurrentStamina = value; }
	}

	public GameObject PowerCharge
	{
		get { return m_PowerCharge; }
	}

	/// <summary>
	/// True while a turn, track or look coroutine holds the shared handle. The goalkeeper collision
	/// code reads this on the other puck.
	/// </summary>
	public bool PuckLerping
	{
		get { return m_LerpingCoroutine != null; }

	}

	public Formation.ePositionsType PositionType { get; private set; }

	public bool AbleToPickUpBall
	{
		get { return m_AbleToPickUpBall; }
	}

	public int PuckLevel
	{
		get { return m_PuckLevel; }
		set { m_PuckLevel = value; }
	}

	public bool IsPlayingReaction { get; set; }

	public string AssignedHead { get; set; }

	public bool IsGoalKeeper { get; set; }

	public bool IsGoalKeeperNudgeActive { get; set; }

	public bool GoalKeeperRadiusCollision { get; set; }

	public Puck LastPuckHitBy { get; private set; }

	public FpVector2 PrevVelocity { get; private set; }

	public BallControl BallController { get { return m_BallControl; } }

	public BallControlShotSelector ShotSelector { get { return m_ShotSelector; } }

	/// <summary>
	/// Pucks that are neither the active puck nor nudging get the base drag multiplied by the stats
	/// friction factor. The shooting puck and a nudged puck keep the unmodified base drag.
	/// </summary>
	public override FpValue LinearDrag
	{
		get
		{
			FpValue tDrag = base.LinearDrag;

			if (ActivePuck != this && !IsNudgeMovement)
				tDrag *= m_Stats.LinearDragFriction;

			return tDrag;
		}
	}

	//--------------------------------------------------------
	private void Awake()
	{
		// Wires this puck's ball control to its shot selector and subscribes to the shot-taken
		// event, which OnDestroy unsubscribes. The trail controller must exist as a child whenever
		// the renderer array is not already filled.
		m_BallControl.SetPuck(this);
		MatchEventManager.Instance.OnPuckTakenShot += OnPuckTakenShotEvent;
		m_ShotSelector.SetBallControl(m_BallControl);

		m_LastLook = m_CharacterRoot.forward;

		m_PlayerTrail = GetComponentInChildren<TrailController>();
		m_InputCollider = GetComponent<SphereCollider>();

		// Keeps a renderer array that was already assigned and only looks up the trail
		// controller's components when the array is empty.
		if(m_TrailRenderers == null || m_TrailRenderers.Length == 0)
			m_TrailRenderers = m_PlayerTrail.GetComponents<TrailRenderer_Base>();
	}

	//--------------------------------------------------------
	protected override void OnDestroy()
	{
		base.OnDestroy();

		MatchEventManager.Instance.OnPuckTakenShot -= OnPuckTakenShotEvent;
	}

	//--------------------------------------------------------
	private void Update()
	{
		// Continuously update shot selector runner
		m_ShotSelector.OnUpdate(Time.unscaledDeltaTime);
	}

	//--------------------------------------------------------
	protected override void LateUpdate()
	{
		base.LateUpdate();

		// facing ball if its an active puck and the ball exists and no goal has been scored
		if(this == ActivePuck && MatchController.Instance.MatchBall != null && !MatchController.Instance.HasGoalBeenScored)
		{
			Vector3 tToBall = MatchController.Instance.MatchBall.transform.position - transform.position;
			tToBall.y = 0;
			TurnToDirection(tToBall, true);
		}

		if(this == Puck.ActivePuck)
		{
			// Once a kick has started, the forward ray check stops, except during highlight
			// playback where it keeps running.
			if (m_BallKicked == false || MatchController.Instance.IsHighlight)
				CheckForIncomingBallCollision();
		}

		// Stored last so the collision callbacks compare pre-impact velocities from the previous
		// frame, not the velocities the collision response has just changed.
		PrevVelocity = Velocity;
	}

	//--------------------------------------------------------
	public void TurnToTarget(Vector3 lTarget, bool lSnap = true)
	{
		TurnToDirection(lTarget - transform.position, lSnap);
	}

	//--------------------------------------------------------
	public void TurnToTarget(Transform lTarget, bool lSnap = true)
	{
		TurnToDirection(lTarget.position - transform.position, lSnap);
	}

	//--------------------------------------------------------
	public void TurnToDirection(Vector3 lDirection, bool lSnap = true)
	{
		// Snap mode flattens the direction to the ground plane and rotates at once. Lerp mode
		// starts a one-second coroutine toward the unflattened direction, cancelling any turn
		// already in progress.
		if (lSnap)
		{
			lDirection.y = 0;

			if (lDirection.sqrMagnitude > 0)
			{
				m_LastLook = lDirection;
			}

			m_CharacterRoot.rotation = Quaternion.LookRotation(m_LastLook, Vector3.up);
		}
		else
		{
			ClearLerp();
			m_LerpingCoroutine = StartCoroutine(TurnTowardsDirection(1, Quaternion.LookRotation(lDirection, Vector3.up)));
		}

		// Any explicit turn ends the reaction flag set by a ball collision.
		IsPlayingReaction = false;
	}

	//--------------------------------------------------------
	public void TrackBall(float lDuration)
	{
		// Tracks at the default 135 degrees per second.
		TrackBall(lDuration, 1);
	}

	//--------------------------------------------------------
	public void TrackBall(float lDuration, float lTurnSpeedMultiplier)
	{
		ClearLerp();
		// Example: a multiplier of 2 gives 135 * 2 = 270 degrees, about 4.71 radians, per second.
		// The ball transform is read each frame, so the puck follows a moving ball.
		m_LerpingCoroutine = StartCoroutine(TrackTarget(MatchController.Instance.MatchBall.transform, lDuration, (DefaultTurnPerSecond * Mathf.Deg2Rad * lTurnSpeedMultiplier)));
	}

	//--------------------------------------------------------
	private void ClearLerp()
	{
		// Stops the shared turning coroutine and clears its handle so PuckLerping becomes false at
		// once.
		if (m_LerpingCoroutine != null)
		{
			StopCoroutine(m_LerpingCoroutine);
			m_LerpingCoroutine = null;
		}
	}

	//--------------------------------------------------------
	private IEnumerator TurnTowardsDirection(float lDuration, Quaternion lDirection)
	{
		float tT = 0;
		while (tT < lDuration)
		{
			tT += Time.deltaTime / lDuration;
			m_CharacterRoot.rotation = Quaternion.Lerp(m_CharacterRoot.rotation, lDirection, tT);

			// Pushes the rotated character transform through RefreshTransform on every frame of
			// the turn.
			RefreshTransform();

			yield return null;
		}

		m_LerpingCoroutine = null;
	}

	//--------------------------------------------------------
	private IEnumerator TrackTarget(Transform lTarget, float lDuration, float lTurnSpeed)
	{
		float lElapsed = 0.0f;
		while (lElapsed < lDuration)
		{
			lElapsed += Time.deltaTime;

			// Caps the rotation per frame at turn speed times frame time. The magnitude delta of 0
			// keeps the forward vector unit length, so the puck turns gradually and never
			// overshoots the target.
			float lStep = lTurnSpeed * Time.deltaTime;
			Vector3 lTargetDir = lTarget.position - transform.position;
			m_CharacterRoot.rotation = Quaternion.LookRotation(Vector3.RotateTowards(m_CharacterRoot.forward, lTargetDir, lStep, 0.0f), Vector3.up);

			yield return null;
		}

		m_LerpingCoroutine = null;
	}


	//--------------------------------------------------------
	private IEnumerator TempLookAtBall(float lOverTime)
	{
		m_LookingAtBall = true;
		Vector3 lToBall = MatchController.Instance.MatchBall.transform.position - transform.position;
		lToBall.y = 0;
		// Only turns when the ball is more than one unit away horizontally, since squared length
		// above 1 means length above 1. Nearer balls just clear the flags.
		if (lToBall.sqrMagnitude > 1)
		{
			m_LastLook = lToBall;
			Quaternion lInitRot = m_CharacterRoot.rotation;
			Quaternion lTarget = Quaternion.LookRotation(m_LastLook, Vector3.up);
			float lElapsed = 0;
			while (lElapsed < lOverTime)
			{
				lElapsed += Time.deltaTime;

				// Interpolates from the captured start rotation, so the turn is linear over
				// lOverTime seconds and ends on the target.
				m_CharacterRoot.rotation = Quaternion.Lerp(lInitRot, lTarget, lElapsed / lOverTime);

				yield return null;
			}
		}
		m_LookingAtBall = false;
		m_LerpingCoroutine = null;
	}

	//--------------------------------------------------------
	public void PrepareToJumpNudge()
	{
		m_ReadyToJump = true;
	}

	//--------------------------------------------------------
	public void ApplyForce(FpVector2 lForce, bool lIsNudge = false)
	{
		// A goalkeeper records its position at the moment the force is applied.
		if (IsGoalKeeper)
		{
			m_GoalKeeperOriginalPosition = Position;
		}

		if (MatchController.Instance.GoalKeeperPuckStatOn)
			m_GoalKeeperForce = lForce;

		// Trails are hidden for nudges and shown for full shots.
		IsNudgeMovement = lIsNudge;
		SetTrailActive(!lIsNudge);

		Velocity = lForce;

		// kick reach: distance moved over the kick time + puck radius + raycast radius
		m_RayCastDistance = (Speed * m_KickTime) + Radius.FloatValue + RAYCAST_RADIUS;

		Vector3 lCheckRayCast = PlayerCharacter.transform.forward;
		Debug.DrawRay(transform.position, lCheckRayCast * m_RayCastDistance.FloatValue);

		if (!lIsNudge)
		{
			PlayerAnimator.SetDash(true);
			PlayerAnimator.SetDashAnticipation(2);

			// NOTE: Normal shot sound always plays.
			m_NormalShotSound.Play();

			// Additional audio cue when puck does a shot close to max force.
			IxmeZa.FFSoundMarker tSoundToPlay = null;
			// Force magnitude as a fraction of the span of the match velocity range. Example: a
			// range of 0..20 and a force of magnitude 16 give 0.8, which meets the default 0.8
			// threshold and selects the fast shot sound. The same fraction then scales that
			// sound's volume.
			float tSpeedPercent = (lForce.magnitude / (MatchController.Instance.VelocityRange.y - MatchController.Instance.VelocityRange.x)).FloatValue;
			if (tSpeedPercent >= m_FastSoundSpeedPercent)
			{
				tSoundToPlay = m_FastShotSound;
			}
			else
			{
				tSoundToPlay = m_NormalShotSound;
			}

			AudioSource tSource = tSoundToPlay.Play();
			if (tSource != null)
			{
				tSource.volume *= tSpeedPercent;
			}
		}

		// If the ball is already within kick reach when the shot starts, the kick animation begins
		// at once. Otherwise CheckForIncomingBallCollision can start it later in LateUpdate.
		if ((PhysicsUtils.ToWorldVector(Position) - PhysicsUtils.ToWorldVector(MatchController.Instance.MatchBall.Position)).magnitude < m_RayCastDistance && PlayerAnimator != null)
		{
			if (!m_BallKicked)
			{
				PlayerAnimator.SetDash(false);

				m_BallKicked = true;
				// A full-charge shot faster than 7.5 uses the kicking overload with extra
				// arguments (1 and 2). All other shots use the default kick.
				if (Team.ForceDisplay.LastShotPercentage == 1)
				{
					if (Speed.FloatValue > 7.5f)
						PlayerAnimator.SetKicking(true, 1f, 2f);
					else
						PlayerAnimator.SetKicking(true);
				}
				else
					PlayerAnimator.SetKicking(true);

				// Zeroing the reach stops the proximity check from firing again for this shot.
				m_RayCastDistance = FpValue.zero;
			}
		}
	}

	//--------------------------------------------------------
	public void AdjustPhysicStats()
	{
		CalculatePuckRadius(m_Stats);
	}

	//--------------------------------------------------------
	private void CalculatePuckRadius(LevelStats lStats)
	{
		// The pog model is scaled to radius on x and z and twice the radius on y. Example: a
		// radius of 0.5 gives a scale of (0.5, 1, 0.5). The input sphere collider is the physics
		// radius plus a fixed margin.
		Radius = lStats.Radius;

		if (m_PogObject != null && m_PogObject.transform != null)
			m_PogObject.transform.localScale = new Vector3(lStats.Radius.FloatValue, lStats.Radius.FloatValue * 2.0f, lStats.Radius.FloatValue);

		if (m_InputCollider != null)
			m_InputCollider.radius = lStats.Radius.FloatValue + 0.460889f;
	}

	//--------------------------------------------------------
	protected override void OnFuzzyPhysicsFixedUpdate(PhysicsManager lPhysicsManager, FpValue lDt)
	{
		base.OnFuzzyPhysicsFixedUpdate(lPhysicsManager, lDt);

		// The jump fires either immediately or once the ball is within intercept range. It moves
		// the object to the jump layer and starts the timer.
		if (m_ReadyToJump && (m_JumpImmediate || CheckForBallJumpIntercept()))
		{
			PlayerAnimator.Jump();

			m_ReadyToJump = false;
			gameObject.layer = 17;
			m_JumpTimer = m_JumpDuration;
		}
		else if (m_JumpTimer > 0)
		{
			m_JumpTimer -= lDt;
			if (m_JumpTimer <= 0)
			{
				gameObject.layer = 12;
			}
		}

	}

	//--------------------------------------------------------
	protected virtual void OnFuzzyPhysicsCollision(PhysicsBody lOther)
	{
		// With no active game, collisions are ignored whenever another body is present.
		if (MatchController.Instance.ActiveGame == null && lOther != null)
		{
			return;
		}

		if (lOther is Football)
		{
			if (ActivePuck == this)
			{
				// The heavy kick sound plays only on the first ball contact of a shot with a full
				// charge. m_BallHit keeps the sound from repeating on that shot.
				if (m_BallHit == false)
				{
					m_BallHit = true;

					if (Mathf.Approximately(Team.ForceDisplay.LastShotPercentage, 1f))
					{
						m_HeavyKickSound.Play();
					}
				}
			}
			else if (MatchController.Instance.MatchBall.Velocity.magnitude > 0)
			{
				m_AnimationController.PlayBallCollision();
				IsPlayingReaction = true;
				ClearLerp();
				m_LerpingCoroutine = StartCoroutine(TempLookAtBall(SHORT_BALL_LOOK_TIME));
			}
		}
		else if (lOther is Puck)
		{
            var tPuck = lOther as Puck;

			if (m_GenericPuckHit != null)
			{
				if (Speed.FloatValue > m_SpeedThreshold)
					m_GenericPuckHit.Play();
			}

			// A stationary goalkeeper struck by a puck that is not mid-turn gets a velocity
			// pointing at the other puck. The vector is not normalised, so its size equals the
			// distance between centres.
			if (IsGoalKeeper && this.Velocity == FpVector2.zero && !tPuck.PuckLerping)
			{
				// turn goalkeeper toward other object by default.
				Velocity = new FpVector2(lOther.Position.x - Position.x, lOther.Position.y - Position.y);
			}

			// Uses velocities from the end of the previous frame, so the speed reflects the
			// approach rather than the bounce.
			FpVector2 tRelativeVel = PrevVelocity - tPuck.PrevVelocity;
			FpValue tRelativeSpeed = tRelativeVel.magnitude;

			// A non-active puck loses stamina when the other body is moving. When the other body
			// is still, the puck only cancels its dash and plays a light collision.
			if (ActivePuck != this && lOther.Velocity.magnitude > FpValue.zero)
			{
				DepleteStamina();
			}
			// puck has been hit by another puck or hit another puck
			else if (ActivePuck != this)
			{
				PlayerAnimator.SetDash(false);
				PlayerAnimator.PlayLightCollision();
			}

			// This puck counts as the one being hit when the other puck was moving faster in the
			// previous frame. If both had equal speed, neither counts as hit.
			bool IsHittingPuck = (PrevVelocity.sqrMagnitude < tPuck.PrevVelocity.sqrMagnitude);
			if(IsHittingPuck)
			{
				// cache the puck which hit this one
				LastPuckHitBy = tPuck;

				if(MatchController.Instance.IsHighlight)
				{
					SingletonMonoBehaviour<ReplayController>.Instance.PlayerHit(this);
				}
			}

			// Reaction tiers are checked from high to low, so only the strongest tier the relative
			// speed reaches plays. Example: with thresholds 1, 3 and 6, a relative speed of 4
			// plays the medium reaction and the normal collision sound.
			if (ActivePuck != this && !PlayerAnimator.CelebrationActive)
			{
				if(IsHittingPuck)
				{
					if (tRelativeSpeed >= m_HighCollisionThreshold)
					{
						PlayerAnimator.PlayHeavyCollision();
						m_HeavyCollisionSound.Play();
					}
					else if (tRelativeSpeed >= m_MediumCollisionThreshold)
					{
						PlayerAnimator.PlayMediumCollision();
						m_CollisionSound.Play();
					}
					else if (tRelativeSpeed >= m_LowCollisionThreshold)
					{
						PlayerAnimator.PlayLightCollision();
						m_CollisionSound.Play();
					}
				}
			}

			// A decal is painted halfway between the two pucks only for hits at or above the high
			// threshold, and never during highlight playback.
			if(tRelativeSpeed > m_SpeedThreshold)
			{
				if(IsHittingPuck)
				{
					if(!MatchController.Instance.IsHighlight)
					{
						if(tRelativeSpeed >= m_HighCollisionThreshold)
						{
							Vector3 tPos = Vector3.Lerp(transform.position, lOther.transform.position, 0.5f);
							SingletonMonoBehaviour<DecalPainter>.Instance.Paint(tPos, lOther.transform.position - transform.position);
						}
					}
				}
			}
		}
		else if(m_GenericPuckHit != null)	// hit by a different type of physics body, used for ball and pitch body sounds
		{
			if(Speed.FloatValue > m_SpeedThreshold)
				m_GenericPuckHit.Play();
		}
	}

	//--------------------------------------------------------
	protected virtual void OnFuzzyPhysicsTriggerEnter(PhysicsBody lTrigger)
	{
		// dismiss all activities if there's no active match
		if (MatchController.Instance.ActiveGame == null)
		{
			return;
		}

		if (lTrigger.gameObject.CompareTag(TagsEnum.Goal.ToString()))
		{
			GoalZoneTrigger = lTrigger;
		}
		else if (lTrigger.gameObject.CompareTag(TagsEnum.DuckTrigger.ToString()))
		{
			m_AnimationController.PlayDuckingDown();
		}
	}

	//--------------------------------------------------------
	protected virtual void OnFuzzyPhysicsTriggerExit(PhysicsBody lTrigger)
	{
		// dismiss all activities if there's no active match
		if (MatchController.Instance.ActiveGame == null)
		{
			return;
		}

		if (lTrigger.gameObject.CompareTag(TagsEnum.Goal.ToString()))
		{
			GoalZoneTrigger = null;
		}
		else if (lTrigger.gameObject.CompareTag(TagsEnum.DuckTrigger.ToString()))
		{
			m_AnimationController.PlayGettingUp();
		}
	}

	//--------------------------------------------------------
	public void SetPuckStats(LevelStats lStats)
	{
		// Stores the stats and immediately resizes the physics radius, the model and the input
		// collider to match.
		m_Stats = lStats;
		CalculatePuckRadius(m_Stats);
	}

	//--------------------------------------------------------
	public void OnPrepareForMatch()
	{
		InitialiseStamina();
	}

	//--------------------------------------------------------
	public void InitialiseStamina()
	{
		m_StatsDepletionSprite.SetActive(false);
	}

	//--------------------------------------------------------
	public void PostShotResets()
	{
		LastPuckHitBy = null;
		SetTrailActive(false);

		if (m_AnimationController != null)
		{
			m_AnimationController.ResetAllKicking();
			m_AnimationController.SetDash(false);
		}

		SetNudgeIndicator(FpVector2.zero, false);

		// Returns the puck to the non-jump layer and clears nudge and jump state, undoing what
		// ApplyForce and the jump step set.
		gameObject.layer = 12;
		m_ReadyToJump = false;
		IsNudgeMovement = false;
	}

	//--------------------------------------------------------
	public void SetTeam(TeamController lTeam)
	{
		// Materials are applied at once, so the team must already own both puck materials.
		Team = lTeam;
		SetPuckMaterials();
	}

	//--------------------------------------------------------
	public void SetPuckMaterials()
	{
		for(int i= 0 ; i < m_PuckOpaqueRenderers.Length; i++)
		{
			m_PuckOpaqueRenderers[i].material = Team.PuckMaterial;
		}

		for(int i= 0 ; i < m_PuckAlphaRenderers.Length; i++)
		{
			m_PuckAlphaRenderers[i].material = Team.PuckAlphaMaterial;
		}
	}

	//--------------------------------------------------------
	public void BuildCharacter(CardData lCardData)
	{
		string tKitName = Team.KitName;
		// A kit name on the card overrides the team's kit. The puck builds as a goalkeeper when
		// the card's position matches the first entry of TestData.POSITIONS.
		if (!string.IsNullOrEmpty(lCardData.KitName))
		{
			tKitName = lCardData.KitName;
		}

		bool tIsGoalkeeper = lCardData.Position.Equals(TestData.POSITIONS[0]);
		SingletonMonoBehaviour<CharacterManager>.Instance.BuildCharacterForPuck(this, lCardData.HeadMeshAssetName, tKitName, lCardData.KitMeshAssetName, lCardData.TattooTextureAssetName, tIsGoalkeeper);
	}

    public Card GetPlayerCard()
    {
        // Assumes the user's active card list is ordered like the team's pucks. The puck's index
        // in the team selects its card.
        int tPuckIndex = Team.GetPuckIndex(this);
        List<Card> tActiveCards = new List<Card>();
        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.GetActiveCards(ref tActiveCards);

        return tActiveCards[tPuckIndex];
    }

	public int GetPuckNumber()
	{
		// Returns this puck's index within the first team whose Players contain it. A puck in no
		// team also returns 0, which looks the same as the first player.
		for (int i = 0; i < MatchController.Instance.MatchTeams.Length; ++i)
		{
			for (int j = 0; j < MatchController.Instance.MatchTeams[i].Players.Length; ++j)
			{
				if (MatchController.Instance.MatchTeams[i].Players[j] == this)
				{
					return j;
				}
			}
		}

		return 0;
	}

	//--------------------------------------------------------
	public void DepleteStamina(bool lEmpty = false)
	{
		// The full depletion path runs only for the local player's team, outside highlight
		// playback, with stamina above zero. Other cases only clamp and flag injury once stamina
		// is exhausted.
		if (m_StatsDepletionSprite != null && m_CurrentStamina > 0 && Team == LobbyController.Instance.LocalPlayer.UserTeam && !MatchController.Instance.IsHighlight)
		{
			m_StatsDepletionSprite.SetActive(true);
			m_TweenGroupController.Reset((int)ePlayerAnimGroups.Stamina);

			//only allow tweening as the puck is manipulated
			m_TweenGroupController.PlayTweenGroupForward((int)ePlayerAnimGroups.Stamina);

			// Each call removes 1% of max stamina. Example: with max 100 and current 30, stamina
			// drops to 29, a ratio of 0.29, which falls in the at-or-below-half band and sets
			// stamina level 0 with the flag on.
			m_CurrentStamina -= m_MaxStamina * 0.01f;

			// Bands are checked from lowest to highest: at or below 0.1 gives level 2, below 0.25
			// gives level 1, at or below 0.5 gives level 0, and above half turns the stamina flag
			// off.
			if (m_CurrentStamina.FloatValue / m_MaxStamina.FloatValue <= 0.1f)
			{
				m_AnimationController.SetStamina(2f, true);
			}
			else if (m_CurrentStamina.FloatValue / m_MaxStamina.FloatValue < 0.25f)
			{
				m_AnimationController.SetStamina(1f, true);
			}
			else if (m_CurrentStamina.FloatValue / m_MaxStamina.FloatValue <= 0.5f)
			{
				m_AnimationController.SetStamina(0f, true);
			}
			else 
			{
				m_AnimationController.SetStamina(0f, false);
			}

			// Compares absolute stamina, not the ratio, against 0.1. While an uninjured puck stays
			// below that level, each call marks it as an injury risk and has an even chance of
			// injuring it.
			if (m_CurrentStamina < 0.1f && !IsInjured)
			{
				IsInjuryRisk = true;
				bool tInjured = UnityEngine.Random.value < 0.5f;
				if (tInjured)
				{
					IsInjured = true;
				}
			}

			// Exhausted stamina clamps to zero, forces the injury and shows the exclamation sprite
			// solid white with its alpha tween stopped.
			if (m_CurrentStamina <= 0)
			{
				IsInjured = true;
				m_CurrentStamina = new FpValue(0);
				m_StatsDepletionSprite.SetActive(true);
				m_ExclaimationSprite.GetComponent<TweenAlpha>().enabled = false;
				m_ExclaimationSprite.color = Color.white;
			}
		}
		else if (m_CurrentStamina <= 0)
		{
			m_CurrentStamina = FpValue.zero;
			IsInjured = true;
			m_StatsDepletionSprite.SetActive(true);
			m_ExclaimationSprite.GetComponent<TweenAlpha>().enabled = false;
			m_ExclaimationSprite.color = Color.white;
		}
	}

	//--------------------------------------------------------
	public void ResetStaminaDepletion()
	{
		// Jumps the stamina tween group to its end before checking whether a local-team puck is
		// exhausted.
		m_TweenGroupController.SetToEnd((int)ePlayerAnimGroups.Stamina);

		if (m_CurrentStamina <= 0 && Team == LobbyController.Instance.LocalPlayer.UserTeam)
		{
			IsInjured = true;
			m_CurrentStamina = new FpValue(0);
			m_StatsDepletionSprite.SetActive(true);
			m_ExclaimationSprite.GetComponent<TweenAlpha>().enabled = false;
			m_ExclaimationSprite.color = Color.white;
		}
	}

	//--------------------------------------------------------
	public void ActivateTrail()
	{
		// Passes attack as a float plus whether attack is above one half.
		m_PlayerTrail.Activate(Attack.FloatValue, (Attack > FpValue.half));

		for (int i = 0; i < m_TrailRenderers.Length; ++i)
		{
			m_TrailRenderers[i].ClearSystem(true);
		}
	}

	//--------------------------------------------------------
	public void SetPuckState(ePuckState lState)
	{
		// Stops every coroutine on this puck, including delayed actions, then clears the shared
		// handle so PuckLerping reads false.
		StopAllCoroutines();
		ClearLerp();
		m_LookingAtBall = false;

		switch (lState)
		{
		case ePuckState.FullHighlight:
			m_ActivePuckModel.gameObject.SetActive(true);

			// trigger our selection ring (already know this is selected since it's highlighted)
			m_TopRingHighlight.gameObject.SetActive(true);
			m_TopRingHighlight.PlayForward();

			// inactive model visibility
			m_InactivePuckModel.gameObject.SetActive(false);
			break;

		case ePuckState.HalfHighlightWithSpin:
		case ePuckState.HalfHighlightNoSpin:
		case ePuckState.HalfHighlightNoSelectionRing:
			m_ActivePuckModel.gameObject.SetActive(true);
			m_InactivePuckModel.gameObject.SetActive(false);

			// NoSpin disables the ring's tween component, NoSelectionRing hides the ring object,
			// and WithSpin plays the ring forward.
			if (lState == ePuckState.HalfHighlightNoSpin)
			{
				m_TopRingHighlight.enabled = false;
			}
			else if(lState == ePuckState.HalfHighlightNoSelectionRing)
			{
				m_TopRingHighlight.gameObject.SetActive(false);
			}
			else
			{
				m_TopRingHighlight.PlayForward();
			}
			break;

		case ePuckState.NoHighlight:
			m_TopRingHighlight.enabled = false;		// immediate disable that stops any lerping or spinning process from continuing in prior states

			m_ActivePuckModel.gameObject.SetActive(false);
			m_InactivePuckModel.gameObject.SetActive(true);
			break;
		}

		// In nudge-play or goalkeeper matches, every puck stays enabled. Otherwise only a
		// highlighted puck is enabled.
		if(MatchController.Instance.NudgePlay || MatchController.Instance.GoalKeepersOn)
		{
			PuckEnabled = true;
		}
		else
		{
			PuckEnabled = (lState != ePuckState.NoHighlight);
		}

	}

	//--------------------------------------------------------
	public void SetTriggerReaction()
	{
		// Acts only when the ball is within 4 units. The puck snaps to face the ball, then starts
		// the forward trigger's ready animation.
		if ((MatchController.Instance.MatchBall.transform.position - transform.position).magnitude < RAYCAST_RADIUS)
		{
			// was passed by closest player and, nudge play, so react with trigger animation and look at new ball target(s)
			TurnToTarget(MatchController.Instance.MatchBall.transform.position);
			m_ForwardTrigger.GetComponent<BallPassingTrigger>().TriggerReadyAnimation();
		}
	}

	//--------------------------------------------------------
	public void ToggleTriggerBoxes(bool lToggleGKTriggers)
	{
		// Exactly one of the two reaction trigger groups is active after this call.
		m_PlayerReactionTriggers.SetActive(false == lToggleGKTriggers);
		m_GoalKeeperReactionTriggers.SetActive(lToggleGKTriggers);
	}

	//--------------------------------------------------------
	public void SetStaminaVisible(bool lVisible)
	{
	}

	//--------------------------------------------------------
	public void ResetGoalZoneTrigger()
	{
		GoalZoneTrigger = null;
	}

	//--------------------------------------------------------
	protected void CheckForIncomingBallCollision()
	{
		// Runs only while the puck is moving. The ray starts 0.175 units above the puck centre and
		// follows the character's forward direction. Its length is speed times kick time plus 4,
		// without the radius term that ApplyForce adds.
		if (Velocity.sqrMagnitude > 0)
		{
			Vector3 lCheckRayCastManual = PlayerCharacter.transform.forward;
			m_RayCastDistance = Speed * m_KickTime + RAYCAST_RADIUS;
			Vector3 lStartRayCast = transform.position + Vector3.up * 0.175f;

			RaycastHit[] tHits = Physics.RaycastAll(lStartRayCast, lCheckRayCastManual, m_RayCastDistance.FloatValue, 8192);
			for (int i = 0; i < tHits.Length; ++i)
			{
				// A hit counts as the ball when the hit collider's parent is the match ball's
				// transform.
				if (tHits[i].transform.parent != null && tHits[i].transform.parent == MatchController.Instance.MatchBall.transform)
				{
					if (PlayerAnimator != null)
					{
						PlayerAnimator.SetDash(false);

						m_BallKicked = true;
						// Like ApplyForce, but here a full-charge shot needs speed of at least 10
						// to use the overload, and it passes 1 and 1.
						if (Team.ForceDisplay.LastShotPercentage == 1)
						{
							if (Speed.FloatValue >= 10.0f)
								PlayerAnimator.SetKicking(true, 1f, 1f);
							else
								PlayerAnimator.SetKicking(true);
						}
						else
							PlayerAnimator.SetKicking(true);

						m_RayCastDistance = FpValue.zero;
					}
				}
			}
		}
	}

	//--------------------------------------------------------
	protected bool CheckForBallJumpIntercept()
	{
		if (MatchController.Instance.MatchBall.Velocity != FpVector2.zero)
		{
			// Intercept radius is ball speed times the current jump timer times one half, plus 4.
			// Example: ball speed 6 and a timer of 0.5 give 1.5 + 4 = 5.5 units. A stationary ball
			// never counts as an intercept.
			FpValue tDistanceTravelled = MatchController.Instance.MatchBall.Speed * m_JumpTimer * FpValue.half;
			tDistanceTravelled += RAYCAST_RADIUS;

			FpVector2 tDist = Position - MatchController.Instance.MatchBall.Position;
			PhysicsUtils.DrawCircle(Position, tDistanceTravelled, Color.blue, 16);

			if (tDist.magnitude <= tDistanceTravelled)
			{
				return true;
			}
		}

		return false;
	}

	//--------------------------------------------------------
	IEnumerator _DelayAction(float lDelay, Action lAction)
	{
		// Waits in scaled game time only when the delay is positive, then runs the action if one
		// was given.
		if (lDelay > 0)
		{
			yield return new WaitForSeconds(lDelay);
		}

		if (lAction != null)
		{
			lAction();
		}
	}

	//--------------------------------------------------------
	public void SetPositionType(Formation.ePositionsType lType)
	{
		PositionType = lType;
	}

	//--------------------------------------------------------
	public static GameObject GetChildGameObject(GameObject lRootGameObject, string lWithName)
	{
		// Transform.Find searches only by name or path beneath the root, returning null when
		// nothing matches.
		Transform tT = lRootGameObject.transform.Find(lWithName);
		return (tT == null) ? null : tT.gameObject;
	}

	//--------------------------------------------------------
	private void ForeTriggerEnabled(bool lEnabled)
	{
	}

	//--------------------------------------------------------
	public bool IsGKInsideBox()
	{
		// Tests the puck's physics position against its own team's penalty box bounds.
		if (Team.TeamPenaltyBox.Bounds.Contains(Position))
		{
			return true;
		}

		return false;
	}

	//--------------------------------------------------------
	public void SetNudgeIndicator(FpVector2 lDirection, bool lJump)
	{
		ClearLerp();
		if(lJump || lDirection.sqrMagnitude == FpValue.zero)
        {
			// Example: level 7 gives tier 7 / 3 = 2, and level 15 or above gives tier 4. Only that
			// tier's effect is toggled, and the others keep their current state. A jump or a zero
			// direction hides the effect; otherwise it is shown and the indicator is rotated
			// toward the nudge.
			int tTier = Mathf.Clamp(m_PuckLevel / 3, 0, 4);
			m_NudgeEffectsTiers[tTier].SetActive(false);
		}
		else
		{
			int tTier = Mathf.Clamp(m_PuckLevel / 3, 0, 4);
			m_NudgeEffectsTiers[tTier].SetActive(true);
			m_NudgeIndicator.transform.rotation = Quaternion.LookRotation(PhysicsUtils.ToWorldVector(lDirection), Vector3.up);
		}

		// The jump indicator simply mirrors the jump flag.
		m_JumpIndicator.SetActive(lJump);
	}

	//--------------------------------------------------------
	public void SetNudgeRingVisible(bool lVisible)
	{
		m_NudgeRing.SetActive(lVisible);
	}

	//--------------------------------------------------------
	public void SetTrailActive(bool lActive)
	{
		// Trail systems are cleared on every call so no old segments remain. The trail object is
		// toggled only when its active state differs.
		if (m_TrailRenderers != null)
		{
			for (int i = 0; i < m_TrailRenderers.Length; ++i)
			{
				m_TrailRenderers[i].ClearSystem(true);
			}
		}

		if (m_PlayerTrail != null && m_PlayerTrail.gameObject.activeInHierarchy != lActive)
		{
			m_PlayerTrail.gameObject.SetActive(lActive);
		}
	}

	//--------------------------------------------------------
	private void RunShotSelector()
	{
		// If our player has power shot up, run the shot selector runner
		if(MatchController.Instance.ActiveGame.CurrentPlayer.CanUseChipMechanics)
        {
			m_ShotSelector.Run();
		}
	}

	//--------------------------------------------------------
	private void StopShotSelector()
	{
		// Always stop the shot selector runner and capture current shot type
		m_ShotSelector.Stop();
		// Stopping first fixes the selector's current type, which is then written into the ball
		// control for the shot.
		m_BallControl.SetShotType(m_ShotSelector.CurrentType);
	}

	//------------------------------- TEST CODE --------------------------------
	//--------------------------------------------------------
	[ContextMenu("Test Stamina")]
	private void KillStamina()
	{
		// Editor context-menu helper. It sets the stamina of this puck's active card to zero and
		// writes the card list back.
		int lPuckIndex = Team.GetPuckIndex(this);

		List<Card> tActiveCards = new List<Card>();
		SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.GetActiveCards(ref tActiveCards);

		tActiveCards[lPuckIndex].CurrentStamina = 0;
		SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.SetActiveCards(tActiveCards);
	}

	//--------------------------------------------------------
	public bool DoesRayIntersect(Ray lRay)
	{
		// Tests against the collider's axis-aligned bounding box rather than the sphere itself, so
		// rays through the box corners also count.
		bool tCollides = m_InputCollider.bounds.IntersectRay(lRay);
		return tCollides;
	}

	//--------------------------------------------------------
	private void OnPuckTakenShotEvent(Puck lSelectedPuck)
	{
		// Always stop the shot selector runner if the shot selector runner puck taken a shot
		if(lSelectedPuck == this)
		{
			StopShotSelector();
		}
	}

    /// <summary>
    /// In the editor, draws a small marker at the puck and the input collider's bounding box when
    /// the puck is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.1f);

        if (m_InputCollider != null)
            Gizmos.DrawWireCube(m_InputCollider.bounds.center, m_InputCollider.bounds.size);
    }
}
