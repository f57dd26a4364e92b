/*
 * Drives a puck's character visuals from simulation and visualization events: facing, nudge and
 * shot poses, collision reactions, stamina blending and goal celebrations. The owner must assign
 * the simulation, puck, character root and animator before the first Update, because Update reads
 * the simulation state and puck velocity every frame. Event handlers registered through the two
 * Register methods mostly set flags or call EndVisulisation, which stops any turn coroutine and
 * resets the animator. Update then uses the flags: it re-faces the ball while the puck is slow and
 * plays the stored goal result once. Rotation always goes through ApplyRotation so both reaction
 * trigger parents turn with the character.
 */
using BriviRix.FixedMath;
using BriviRix.FixedMath.UnityExtension;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BriviRix.Visual
{
    /// <summary>
    /// Turns the puck and calls corresponding animations on the attached character root's AnimationController
    /// </summary>
    public class PuckAnimation : MonoBehaviour, IPuckSimulationRegistrable, IPuckNudgeProcessable, IPuckShotProcessable, IPuckVisualizationRegistrable
    {
        #region Inspector fields

        [Header("Shared Data")]
        [SerializeField, Tooltip("Shared puck info for this script.")]
        private PuckSharedInfo m_PuckSharedInfo;

        [Header("-= Puck Specific =-")]
        [SerializeField, Tooltip("Puck parent.")]
        private Puck m_PuckParent;

        /// <summary>
        /// Rotated with the character root and active only while the puck is outside its own goal
        /// area (see ToggleTriggerBoxes).
        /// </summary>
        [SerializeField, Tooltip("Game object thats holds the player reaction triggers (BallPassingTrigger scripts).")]
        private GameObject m_PlayerReactionTriggerParent;

        /// <summary>
        /// Counterpart of the player trigger parent; active only while the puck is inside its own
        /// goal area.
        /// </summary>
        [SerializeField, Tooltip("Game object thats holds the goalkeeper reaction triggers (BallPassingTrigger scripts).")]
        private GameObject m_GoalKeeperReactionTriggerParent;

        #endregion Inspector fields

        #region Private and Protected Fields

        private const int INVALID_ID = -1;
        /// <summary>
        /// Handle of the running facing turn; PuckLerping reports whether it is non-null, and
        /// ClearLerp stops it before a new smooth turn starts.
        /// </summary>
        private Coroutine m_LerpingCoroutine;
        /// <summary>
        /// Handle of the running stamina blend started by the PlayStaminaAnimation overloads.
        /// </summary>
        private Coroutine m_LerpingParameter;

        /// <summary>
        /// Static, so one value is shared by every PuckAnimation: a shot processed on any puck
        /// makes HasTakenShot true on all of them until any instance runs EndVisulisation.
        /// </summary>
        private static bool m_HasTakenShot = false;
        private bool m_HasKickedTheBall = false;
        /// <summary>
        /// Stored by OnCelebrationStart and consumed with m_GoalScored in
        /// ProcessReplayGoalScoredAnimation.
        /// </summary>
        private Match.PlayerID m_ScoringPlayer = default;
        private bool m_GoalScored = false;
        private IPuck m_SimulationPuck;
        private ISimulation m_ISimulation;
        private bool m_TweenTurnToBall;
        /// <summary>
        /// Last non-zero, flattened facing direction from a snapped turn; reused when a snap is
        /// asked with a zero direction and by the replay-start path.
        /// </summary>
        private Vector3 m_LastLook = Vector3.zero;
        private static float DefaultTurnPerSecond = 135f;
        [SerializeField]
        private float m_MinVelocityForTracking = 0.02f;
        [SerializeField]
        private float m_MinVelocityForGoalScoredAnimation = 0.02f;

        [Header("-= Kicking =- ")]
        [SerializeField, Tooltip("The animation time of the kick when a shot taking player gets closer to the ball.")]
        private float m_KickTime = 0.3f;
        [SerializeField, Range(0f, 1f), Tooltip("Values < 1 means that previous values have more influence when calculating the current kick time.")]
        private float m_KickTimeSmoothValue = 0.75f;
        [SerializeField, Range(0f, 1f), Tooltip("The angle at which the kick animation will be calculated for when taking a shot.")]
        private float m_CalculateKickTimeAngle = 0.5f;

        [Header("-= Stamina Animation Thresholds =-")]
        [SerializeField, Range(0f, 1f), Tooltip("The normalized stamina value at which the low stamina animation will play.")]
        private float m_LowStaminaThreshold = 0.1f;
        [SerializeField, Range(0f, 1f), Tooltip("The normalized stamina value at which the medium stamina animation will play.")]
        private float m_MediumStaminaThreshold = 0.25f;
        [SerializeField, Range(0f, 1f), Tooltip("The normalized stamina value at which the high stamina animation will play.")]
        private float m_HighStaminaThreshold = 0.5f;

        private int m_GoalScorerPlayerId = INVALID_ID;

        #endregion Private and Protected Fields

        #region Interface

        /// <summary>
        /// Write-only; Update dereferences this whenever the simulation state is Simulating, so it
        /// must be set before simulation starts.
        /// </summary>
        public IPuck SetSimulationPuck { set => m_SimulationPuck = value; }
        /// <summary>
        /// Write-only; Update reads its state on every frame, so it must be assigned before the
        /// first Update.
        /// </summary>
        public ISimulation SetISimulation { set => m_ISimulation = value; }
        public Transform CharacterRoot { get; set; }
        public bool IsPlayingReaction { get; set; } = false;
        public bool IsGoalKeeper { get; set; }
        public AnimationController PlayerAnimator { private get; set; }
        public bool IsControlledLocally { get; set; }
        public bool PuckLerping { get => m_LerpingCoroutine != null; }
        /// <summary>
        /// True only when the shared info's active puck is this component's parent puck; decides
        /// which celebration plays and blocks collision animations.
        /// </summary>
        public bool IsActivePuck => m_PuckSharedInfo.ActivePuck != null && m_PuckSharedInfo.ActivePuck == m_PuckParent;
        public Ball Ball { get; set; }
        public bool IsInOwnGoalArea { get; private set; }
        public bool HasTakenShot { get => m_HasTakenShot; }
        public bool HasKickedTheBall { get => m_HasKickedTheBall; }

        private void Update()
        {
            // While simulating, facing follows the ball only when the puck has slowed to the
            // tracking threshold or below. m_TweenTurnToBall records that the puck moved faster
            // than that threshold during this simulation. Until it has moved, slow frames snap to
            // face the ball. After it has moved, they turn smoothly. Leaving the Simulating state
            // clears the flag.
            if(m_ISimulation.SimulationState == SimulationState.Simulating)
            {
                if (m_SimulationPuck.Velocity.magnitude <= (FpValue)m_MinVelocityForTracking)
                {
                    TurnToBall(!m_TweenTurnToBall);
                }
                else
                {
                    m_TweenTurnToBall = true;
                }
                // A pending goal result waits here until the puck is nearly still; outside
                // simulation it is played on the next frame regardless of speed.
                if (m_SimulationPuck.Velocity.magnitude <= (FpValue)m_MinVelocityForGoalScoredAnimation)
                {
                    ProcessReplayGoalScoredAnimation();
                }
            }
            else
            {
                ProcessReplayGoalScoredAnimation();
                m_TweenTurnToBall = false;
            }
           
        }

        private void ProcessReplayGoalScoredAnimation()
        {
            // The flag is cleared before playing, so each OnCelebrationStart produces exactly one
            // celebration or failure.
            if (m_GoalScored)
            {
                m_GoalScored = false;
                ReplayGoalScoredAnimation(m_ScoringPlayer);
            }
        }


        /// <summary>
        /// Turns the Root object towards a target world position
        /// </summary>
        /// <param name="lTarget">Target to face representative vector</param>
        /// <param name="lSnap">Instantly set the rotation or do it with a smooth turn</param>
        public void TurnToTarget(Vector3 lTarget, bool lSnap = true)
        {
            TurnToDirection(lTarget - transform.position, lSnap);
        }

        /// <summary>
        /// Turns the Root object towards a target world position
        /// </summary>
        /// <param name="lTarget">Target to face representative position</param>
        /// <param name="lSnap">Instantly set the rotation or do it with a smooth turn</param>
        public void TurnToTarget(Transform lTarget, bool lSnap = true)
        {
            TurnToDirection(lTarget.position - transform.position, lSnap);
        }

        public void TurnToDirection(Vector3 lDirection, bool lSnap = true)
        {
            // The snap path flattens the direction to the ground plane and keeps the previous
            // m_LastLook when the result is zero. The smooth path uses the raw direction and
            // leaves m_LastLook unchanged. Either path ends any reaction flag set by SetGkReaction
            // or SetPassingReaction.
            if (lSnap)
            {
                lDirection.y = 0;
                if (lDirection.sqrMagnitude > 0)
                {
                    m_LastLook = lDirection;
                }

                Quaternion lRotation = Quaternion.LookRotation(m_LastLook, Vector3.up);
                ApplyRotation(lRotation);
            }
            else
            {
                ClearLerp();
                m_LerpingCoroutine = StartCoroutine(TurnTowardsDirection(0.5f, Quaternion.LookRotation(lDirection, Vector3.up)));
            }

            IsPlayingReaction = false;
        }

        private void ClearLerp()
        {
            if (m_LerpingCoroutine != null)
            {
                StopCoroutine(m_LerpingCoroutine);
                m_LerpingCoroutine = null;
            }
        }

        #region--Private Methods

        /// <summary>
        /// lT grows by deltaTime / lDuration and the loop stops once lT reaches lDuration. With
        /// lDuration 0.5 it runs for about 0.25 s: at 60 fps that is roughly 15 frames with lT
        /// rising by about 0.033 each. Each frame lerps from the current root rotation toward the
        /// target by fraction lT, so the step size grows as the turn progresses.
        /// </summary>
        private IEnumerator TurnTowardsDirection(float lDuration, Quaternion lDirection)
        {
            float lT = 0;

            while (lT < lDuration)
            {
                lT += Time.deltaTime / lDuration;

                Quaternion lRotation = Quaternion.Lerp(CharacterRoot.rotation, lDirection, lT);
                
                ApplyRotation(lRotation);

                yield return null;
            }

            // Clearing the handle here lets PuckLerping report false once the turn finishes
            // naturally.
            m_LerpingCoroutine = null;
        }

        /// <summary>
        /// The character root and both trigger parents always receive the same rotation, so passing
        /// and goalkeeper triggers keep their placement relative to the character.
        /// </summary>
        private void ApplyRotation(Quaternion lRotation)
        {
            CharacterRoot.rotation = lRotation;
            m_PlayerReactionTriggerParent.transform.rotation = lRotation;
            m_GoalKeeperReactionTriggerParent.transform.rotation = lRotation;
        }

        #endregion

        #endregion Interface

        #region Public Methods

        /// <summary>
        /// Every handler added here is removed by UnRegisterVisualisationCallbacks; call the two
        /// methods in pairs on the same instance so no handler is left attached.
        /// </summary>
        public void RegisterVisualisationCallbacks(Visualization_Unity lVisualisation)
        {
            lVisualisation.OnBeginIntro += VisualizationEvent_OnBeginIntro;
            lVisualisation.OnCelebrationStart += VisualizationEvent_OnCelebrationStart;
            lVisualisation.OnCelebrationEnd += VisualizationEvent_OnCelebrationEnd;
            lVisualisation.OnTransitionCovered += VisualizationEvent_OnTransitionCovered;
            lVisualisation.OnReplayEnd += VisualizationEvent_OnReplayEnd;
            lVisualisation.OnReadyForKickOff += VisualizationEvent_OnReadyForKickOff;
            lVisualisation.OnSimulationEnd += VisualizationEvent_OnSimulationEnd;
            lVisualisation.OnEndResync += VisualizationEvent_OnEndResync;
        }

        public void UnRegisterVisualisationCallbacks(Visualization_Unity lVisualisation)
        {
            lVisualisation.OnBeginIntro -= VisualizationEvent_OnBeginIntro;
            lVisualisation.OnCelebrationStart -= VisualizationEvent_OnCelebrationStart;
            lVisualisation.OnCelebrationEnd -= VisualizationEvent_OnCelebrationEnd;
            lVisualisation.OnTransitionCovered -= VisualizationEvent_OnTransitionCovered;
            lVisualisation.OnReplayEnd -= VisualizationEvent_OnReplayEnd;
            lVisualisation.OnReadyForKickOff -= VisualizationEvent_OnReadyForKickOff;
            lVisualisation.OnSimulationEnd -= VisualizationEvent_OnSimulationEnd;
            lVisualisation.OnEndResync -= VisualizationEvent_OnEndResync;
        }

        /// <summary>
        /// Only the puck's events are subscribed; the simulation argument is not used here or in
        /// the matching unregister.
        /// </summary>
        public void RegisterISimulationCallbacks(ISimulation lSimulation, IPuck lSimulationPuck)
        {
            lSimulationPuck.Ev_OnInOwnGoalArea += SimulationPuckEvent_OnInOwnGoalArea;
            lSimulationPuck.Ev_OnTackled += SimulationPuckEvent_OnTackled;
        }

        public void UnRegisterISimulationCallbacks(ISimulation lSimulation, IPuck lSimulationPuck)
        {
            lSimulationPuck.Ev_OnInOwnGoalArea -= SimulationPuckEvent_OnInOwnGoalArea;
            lSimulationPuck.Ev_OnTackled -= SimulationPuckEvent_OnTackled;
        }

        public void ResetKickingAndDash()
        {
            PlayerAnimator.ResetAllKicking();
        }

        public void ResetAnimator(bool lFullReset)
        {
            PlayerAnimator.Reset(lFullReset);
        }

        public void SetTriggerReaction()
        {
        }

        /// <summary>
        /// Exactly one trigger set is active at a time: true enables the goalkeeper triggers and
        /// disables the player triggers.
        /// </summary>
        public void ToggleTriggerBoxes(bool lToggleGKTriggers)
        {
            m_PlayerReactionTriggerParent.SetActive(!lToggleGKTriggers);
            m_GoalKeeperReactionTriggerParent.SetActive(lToggleGKTriggers);
        }

        /// <summary>
        /// Only non-active pucks react. The speed is checked against the thresholds from highest to
        /// lowest, so only the strongest matching animation plays. Speeds below the low threshold
        /// play nothing.
        /// </summary>
        private void TryPlayCollisionAnimation(FpValue lSpeed)
        {
            if (m_PuckSharedInfo.ActivePuck != m_PuckParent)
            {
                bool lHeavyCollision = (float)lSpeed >= m_PuckSharedInfo.CollisionThresholdData.HighCollisionSpeedThreshold;
                if (lHeavyCollision)
                {
                    PlayerAnimator.PlayHeavyCollision();
                }
                else if ((float)lSpeed >= m_PuckSharedInfo.CollisionThresholdData.MediumCollisionSpeedThreshold)
                {
                    PlayerAnimator.PlayMediumCollision();
                }
                else if ((float)lSpeed >= m_PuckSharedInfo.CollisionThresholdData.LowCollisionSpeedThreshold)
                {
                    PlayerAnimator.PlayLightCollision();
                }
            }
        }

        private void PlayStaminaAnimation()
        {
            // Rounds normalized stamina to the nearest quarter. For example, 0.6 gives 0.6 / 0.25
            // + 0.5 = 2.9, which floors to 2 and yields 0.5. A value of 0.65 gives 3.1, which
            // yields 0.75.
            float lValue = Mathf.Floor((float)m_PuckParent.NormalizedStamina / 0.25f + 0.5f) * 0.25f;
            PlayerAnimator.SetStamina(lValue);
        }

        private void PlayStaminaAnimation(float lDuration)
        {
            // Same quarter rounding, but blended from the animator's current stamina. This
            // overload does not stop an earlier stamina blend before storing the new handle.
            float lValue = Mathf.Floor((float)m_PuckParent.NormalizedStamina / 0.25f + 0.5f) * 0.25f;
            m_LerpingParameter = StartCoroutine(SetStamina(PlayerAnimator.GetStamina(), lValue, lDuration));
        }

        private void PlayStaminaAnimation(float lValue, float lDuration)
        {
            // Stops any earlier blend first so only one coroutine writes the stamina parameter.
            ClearStaminaLerp();
            m_LerpingParameter = StartCoroutine(SetStamina(PlayerAnimator.GetStamina(), lValue, lDuration));
        }

        private void ClearStaminaLerp()
        {
            if (m_LerpingParameter != null)
            {
                StopCoroutine(m_LerpingParameter);
                m_LerpingParameter = null;
            }
        }

        /// <summary>
        /// lT advances by deltaTime / lDuration, and the lerp uses lT / lDuration. With lDuration
        /// 0.5, after 0.1 s lT is 0.2 and the blend factor is 0.4. The loop ends after about 0.25 s
        /// with the factor at 1. With lDuration 1 it runs for about 1 s with the factor equal to
        /// lT.
        /// </summary>
        IEnumerator SetStamina(float lStart, float lEnd, float lDuration)
        {
            float lT = 0;
            float lV = lStart;

            while (lT < lDuration)
            {
                lT += Time.deltaTime / lDuration;
                lV = Mathf.Lerp(lStart, lEnd, lT / lDuration);

                PlayerAnimator.SetStamina(lV);

                yield return null;
            }
            m_LerpingParameter = null;
        }

        private void PlayCelebration()
        {
            // The active puck plays the goal celebration; every other puck plays the generic one.
            if (IsActivePuck)
            {
                PlayerAnimator.PlayGoalCelebration();
            }
            else
            {
                PlayerAnimator.PlayCelebration();
            }
        }

        private void PlayFailure()
        {
            PlayerAnimator.PlayRandomFailure();
        }

        private void PlayWarmup()
        {
            PlayerAnimator.PlayWarmUp(true);
        }

        private void ReplayGoalScoredAnimation(Match.PlayerID lGoalScorerPlayerID)
        {
            // Pucks belonging to the scoring player celebrate; all others play a random failure.
            if (m_PuckParent.PlayerId == lGoalScorerPlayerID)
            {
                PlayCelebration();
            }
            else
            {
                PlayFailure();
            }
        }

        public void InputNudge(FpVector2 lDirection)
        {
            // Input feedback applies only to the locally controlled puck, while ProcessNudge
            // animates any puck once the nudge is processed.
            if (IsControlledLocally)
            {
                Vector3 lLookAt = lDirection.ToWorldSpaceVector3();
                TurnToDirection(lLookAt);
                PlayerAnimator.Nudge(true);
            }
        }

        public void ProcessNudge(FpVector2 lDirection)
        {
            Vector3 lLookAt = lDirection.ToWorldSpaceVector3();
            TurnToDirection(lLookAt);
            PlayerAnimator.Nudge(false);
        }

        public void InputShot(Vector3 lForce,bool lIsPulsing = false)
        {
            // Pulsing input is ignored. A zero force cancels the power-kick pose. Any other force
            // snaps the facing to the flattened force direction.
            if (!lIsPulsing)
            {
                if (lForce.sqrMagnitude == 0)
                {
                    PlayerAnimator.ResetPowerKicking();
                }
                else
                {
                    TurnToDirection(lForce);
                }
            }
        }


        public void ProcessShot(FpVector2 lForce)
        {
            Vector3 lLookAt = lForce.ToWorldSpaceVector3();
            // Strength is the magnitude of the force in world space, clamped to 0..1, so any force
            // of length 1 or more plays at full strength.
            float lStrength = Mathf.Clamp01(lLookAt.magnitude);

            TurnToDirection(lLookAt);
            PlayerAnimator.SetPowerKickingStrength(lStrength);

            PlayerAnimator.SetPowerKicking(false);
            // Sets the static flag shared by all instances, then blends stamina toward 1 over a
            // 0.5 duration.
            m_HasTakenShot = true;
            PlayStaminaAnimation(1, 0.5f);
        }

        public void TryPlayShotKickingAnimation()
        {
            if (!m_HasKickedTheBall)
            {
                m_HasKickedTheBall = true;
            }
        }

        public void SetGkReaction (int lDirection)
        {
            PlayerAnimator.SetGkReaction(lDirection);
            // Stays true until the next TurnToDirection call clears it.
            IsPlayingReaction = true;
        }

        public void SetPassingReaction(int lDirection)
        {
            PlayerAnimator.SetPassingReaction(lDirection);
            IsPlayingReaction = true;
        }

        #endregion Interface
        #region Private Methods

        #region Visualization Event Callbacks
        private void VisualizationEvent_OnBeginIntro()
        {
            // Blends stamina to the puck's rounded value, snaps facing to the ball and starts the
            // warm-up.
            PlayStaminaAnimation(1);
            TurnToBall();
            PlayWarmup();
        }

        private void VisualizationEvent_OnCelebrationStart(Match.PlayerID lScoringPlayer)
        {
            m_GoalScored = true;
            m_ScoringPlayer = lScoringPlayer;
        }

        private void VisualizationEvent_OnCelebrationEnd()
        {
            EndVisulisation(true);
        }

        private void VisualizationEvent_OnTransitionCovered(bool lIsInFTUX)
        {
            // In the FTUX case the puck faces the ball and fully resets. Otherwise the
            // replay-start path resets and re-applies the last stored facing.
            if (lIsInFTUX)
            {
                TurnToBall();
                EndVisulisation(true);
            }
            else
            {
                MatchEvent_OnReplayStart();
            }
        }

        private void VisualizationEvent_OnEndResync()
        {
            TurnToBall();
        }

        #endregion

        #region IMatch Callbacks
        private void SimulationPuckEvent_OnInOwnGoalArea(bool lIsInOwnGoalArea)
        {
            // Stores the area state and switches trigger sets so goalkeeper triggers are used only
            // inside the puck's own goal area.
            IsInOwnGoalArea = lIsInOwnGoalArea;
            ToggleTriggerBoxes(lIsInOwnGoalArea);
        }

        private void SimulationPuckEvent_OnTackled(FpValue lSpeed)
        {
            // The collision animation depends on the active-puck check and speed thresholds; the
            // stamina blend toward 1 happens on every tackle.
            TryPlayCollisionAnimation(lSpeed);
            PlayStaminaAnimation(1, 0.5f);
        }

        private void VisualizationEvent_OnReadyForKickOff()
        {
            TurnToBall();
            EndVisulisation(true);
        }

        private void MatchEvent_OnReplayStart()
        {
            EndVisulisation(true);
            // A snapped turn to m_LastLook restores the last stored facing after the reset.
            TurnToDirection(m_LastLook);
        }

        private void VisualizationEvent_OnReplayEnd()
        {
            EndVisulisation(true);
        }

        private void VisualizationEvent_OnSimulationEnd()
        {
            // A partial reset that also clears kicking and dash, followed by a stamina blend to
            // the rounded value.
            EndVisulisation(false);
            PlayStaminaAnimation(1f);
        }
        #endregion

        #region Helper Methods

        public void TurnToBall(bool lSnap = true)
        {
            // With no ball assigned, nothing turns.
            if(Ball != null)
            {
                TurnToTarget(Ball.transform.position, lSnap);
            }
        }

        /// <summary>
        /// Stops only the turn coroutine, not the stamina blend. It clears both shot flags,
        /// including the one shared by all instances. A partial reset additionally clears kicking
        /// and dash before the animator reset.
        /// </summary>
        private void EndVisulisation(bool lFullReset)
        {
            m_GoalScorerPlayerId = INVALID_ID;
            ClearLerp();

            m_HasTakenShot = false;
            m_HasKickedTheBall = false;
            if (!lFullReset)
            {
                ResetKickingAndDash();
            }
            ResetAnimator(lFullReset);
        }

        #endregion

        #endregion
    }
}
