/*
 * Drives the match camera from a set of child CameraBehaviour components, looked up by name plus
 * an optional variant suffix. BeginUse swaps the current behaviour, and LateUpdate copies that
 * behaviour's position, rotation and field of view onto the camera each frame, blending from the
 * previous behaviour along a curve while a transition runs. Puck-on-puck hits reported by the
 * simulation start a short shake coroutine, which sets m_Shaking so LateUpdate stops writing
 * position. The class also picks replay anchors whose conditions all pass for the last goal. Awake
 * must run before any name lookup, because it builds the behaviour table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BriviRix.FixedMath;
using BriviRix.FixedMath.UnityExtension;
using BriviRix.Visual;

namespace BriviRix
{
    /// <summary>
    /// Controls the behaviours by which the match camera interacts.
    /// Handles transitions between camera behaviours.
    /// </summary>
    public class CameraController : SingletonMonoBehaviour<CameraController>
    {
        #region Serializable Vars

        /// <summary>
        /// Shake settings for collisions: PuckHitPuck compares the velocity threshold with the
        /// contact velocity, and CameraShake uses the intensity and duration.
        /// </summary>
        [Serializable]
        sealed class OnCollisionShakyCamVars
        {
            [Tooltip("Intensity of the shake.")]
            public float m_Intensity = 0.2f;
            [Tooltip("Velocity at which shaky cam is enabled.")]
            public float m_VelocityThreshold = 12.5f;
            /// <summary>
            /// The offset stays at full strength for the first three quarters of this time, then
            /// fades linearly to zero.
            /// </summary>
            [Tooltip("Duration (in seconds)")]
            public float m_Duration = 0.75f;
        }

        #endregion

        #region Editor Variable Fields

        // Camera behaviour to use by default.
        [SerializeField]
        private CameraBehaviour m_DefaultBehaviour;
        // The camera component.
        [SerializeField]
        private Camera m_MainCamera;
        // The camera transform component.
        [SerializeField]
        private Transform m_MainCameraTransform;
        // The currently used behaviour.
        [SerializeField]
        private CameraBehaviour m_CurrentBehaviour;
        // Animation curve for transitions.
        [SerializeField]
        private AnimationCurve m_TransitionCurve;
        // Duration of transitions.
        [SerializeField]
        private float m_TransitionDuration;
        /// <summary>
        /// Suffix used as name_variant in _GetBehaviour; lookups fall back to the plain name when
        /// no behaviour with the suffix exists.
        /// </summary>
        [SerializeField]
        string m_CurrentBehaviourVariant = string.Empty;

        #region Camera Behaviours Variable Fields

        [SerializeField]
        [Tooltip("Shaky cam variables for collisions between Puck/Puck and Puck/Ball")]
        OnCollisionShakyCamVars m_OnCollisionShakyCamVars;

        #endregion

        [SerializeField]
        Transform m_PlayerInfoAnchor;

        #endregion
        #region Variables

        // Time until transition is done.
        private float m_TransitionTimer;
        // Inverse of the current transition time.
        private float m_TransitionWeight = 1f;
        /// <summary>
        /// Length of the running transition in seconds, copied from BeginUse; m_TransitionWeight is
        /// the progress timer/time, held in 0..1 and left at 1 when no transition runs.
        /// </summary>
        private float m_TransitionTime = 1f;
        /// <summary>
        /// Fixed at 9/6 = 1.5 in Awake; nothing shown changes it afterwards.
        /// </summary>
        private float m_AspectScale;
        /// <summary>
        /// True while CameraShake runs; LateUpdate then stops writing position outside a blend.
        /// </summary>
        private bool m_Shaking;

        /// <summary>
        /// Outgoing behaviour used as the start of a blend; it stays set after the blend ends,
        /// until ClearCameraBehaviour.
        /// </summary>
        private CameraBehaviour m_LastBehaviour;

        /// <summary>
        /// Keyed by GameObject name after its first underscore, or by the full name when there is
        /// none.
        /// </summary>
        private Dictionary<string, CameraBehaviour> m_CameraBehaviours;
        /// <summary>
        /// Collected once in Awake, inactive anchors included.
        /// </summary>
        private ReplayCameraAnchor[] m_ReplayAnchors;

        #endregion

        #region Properties

        /// <summary>
        /// Is there an active transition?
        /// </summary>
        public bool InTransition { get; private set; }

        public float AspectScale
        {
            get 
            {
                return m_AspectScale;
            }
        }

        public CameraBehaviour CurrentBehaviour { get { return m_CurrentBehaviour; } }

        public CameraBehaviour DefaultBehaviour { get { return m_DefaultBehaviour; } }

        /// <summary>
        /// While true, LateUpdate snaps straight to the current behaviour and does not advance a
        /// pending transition, which resumes when this goes back to false.
        /// </summary>
        public bool SkipTransition { get; set; }

        /// <summary>
        /// LateUpdate and BeginUse move this transform, while CameraShake moves
        /// m_MainCamera.transform.
        /// </summary>
        public Transform MainCameraTransform { get { return m_MainCameraTransform; } set { m_MainCameraTransform = value; } }

        public Camera Camera { get { return m_MainCamera; } }

        #endregion

        #region MonoBehaviour Methods

        public override void Awake()
        {
            base.Awake();

            // Inactive children are included so every behaviour is registered; each is reset and
            // then deactivated until BeginUse picks it.
            var behaviours = GetComponentsInChildren<CameraBehaviour>(true);
            m_CameraBehaviours = new Dictionary<string, CameraBehaviour>();
            for (var i = 0; i < behaviours.Length; i++)
            {
                var behaviour = behaviours[i];
                // Example: 'Cam_Goal' is keyed 'Goal'; a name without '_' gives IndexOf -1, so the
                // whole name becomes the key. Two behaviours with the same key make Add throw.
                m_CameraBehaviours.Add(behaviour.name.Substring(behaviour.name.IndexOf('_') + 1), behaviour);
                behaviour.Controller = this;
                behaviour.Reset();
                behaviour.gameObject.SetActive(false);
            }
            m_ReplayAnchors = GetComponentsInChildren<ReplayCameraAnchor>(true);

            // Zero transition time, and with no previous behaviour there is nothing to blend from.
            BeginUse(m_DefaultBehaviour, false);

            m_AspectScale = 9.0f / 6.0f;
        }

        private void Start()
        {
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Late update manages transition logic.
        /// </summary>
        private void LateUpdate()
        {
            // With no current behaviour, for example after ClearCameraBehaviour, the camera is
            // left where it is.
            if (m_CurrentBehaviour != null)
            {
                m_CurrentBehaviour.InternalUpdate();

                if (InTransition && !SkipTransition)
                {
                    // The outgoing behaviour keeps updating so the blend starts from a live pose.
                    m_LastBehaviour.InternalUpdate();

                    m_TransitionTimer += Time.deltaTime;
                    // Example: a timer of 0.3 in a 0.5 s transition gives a weight of 0.6 before
                    // the curve is applied.
                    m_TransitionWeight = m_TransitionTimer / m_TransitionTime;

                    // The final frame still runs the blend below with the weight set to 1, so the
                    // camera lands on the current behaviour's pose.
                    if (m_TransitionWeight >= 1f)
                    {
                        InTransition = false;
                        m_TransitionWeight = 1f;
                        _EndUse(m_LastBehaviour);
                    }

                    float weight = m_TransitionCurve.Evaluate(m_TransitionWeight);

                    m_MainCameraTransform.position = Vector3.Lerp(
                            m_LastBehaviour.Position,
                            m_CurrentBehaviour.Position,
                            weight);
                    m_MainCameraTransform.rotation = Quaternion.Lerp(
                            m_LastBehaviour.Rotation,
                            m_CurrentBehaviour.Rotation,
                            weight);
                    // Field of view is blended linearly; a curve value of 0.25 going from 60 to 40
                    // gives 55.
                    m_MainCamera.fieldOfView = m_LastBehaviour.FOV * (1f - weight) +
                                               m_CurrentBehaviour.FOV * weight;
                }
                else
                {
                    // Skipped while shaking so the offset written by CameraShake is kept; rotation
                    // and FOV still follow the behaviour.
                    if (!m_Shaking)
                        m_MainCameraTransform.position = m_CurrentBehaviour.Position;
                    
                    m_MainCameraTransform.rotation = m_CurrentBehaviour.Rotation;
                    m_MainCamera.fieldOfView = m_CurrentBehaviour.FOV;
                    
                    // Orthographic mode itself is set in BeginUse; only the size is copied here.
                    if (m_CurrentBehaviour.Orthographic)
                        m_MainCamera.orthographicSize = m_CurrentBehaviour.OrthographicSize;
                }
            }
        }

        public void SetSimulation(ISimulation lSimulation)
        {
            // Each call adds another handler, so subscribing the same simulation twice handles
            // every hit twice.
            lSimulation.Ev_PuckHitPuck += PuckHitPuck;
        }

        public void TrySetStartingFlipOnMatchCamera(bool lIsTrueLocalPlayer = true)
        {
            // Inactive match cameras are included; StartFlipped is true when lIsTrueLocalPlayer is
            // false.
            var matchCams = GetComponentsInChildren<CameraBehaviour_MatchCam>(true);
            foreach (var camera in matchCams)
                camera.StartFlipped = !lIsTrueLocalPlayer;
        }

        /// <summary>
        /// Set the current camera behaviour variant.
        /// Causes use of behaviour lName_lVariation instead of just lName
        /// </summary>
        public void SetBehvaiourVariant(string lVariation)
        {
            // Affects only later name lookups; the behaviour already in use is not switched.
            m_CurrentBehaviourVariant = lVariation;
        }

        /// <summary>
        /// Get the current camera behaviour variant.
        /// </summary>
        public string GetBehaviourVariant()
        {
            return m_CurrentBehaviourVariant;
        }

        /// <summary>
        /// Begin using named behaviour.
        /// </summary>
        public CameraBehaviour BeginUse(string lName, bool lUseTransition = true)
        {
            // True uses the inspector's m_TransitionDuration, false cuts instantly.
            return BeginUse(lName, lUseTransition ? m_TransitionDuration : 0f);
        }

        /// <summary>
        /// Begin using named behaviour.
        /// </summary>
        /// <param name="lName">Behaviour name.</param>
        /// <param name="lTransitionTime">Transition time in seconds. Zero or less is no transition.</param>
        public CameraBehaviour BeginUse(string lName, float lTransitionTime)
        {
            // An unknown name resolves to null, which leaves the camera unchanged and returns
            // null.
            return BeginUse(_GetBehaviour(lName), lTransitionTime);
        }

        /// <summary>
        /// Begin using named behaviour.
        /// </summary>
        public CameraBehaviour BeginUse(CameraBehaviour lBehaviour, bool lUseTransition = true)
        {
            return BeginUse(lBehaviour, lUseTransition ? m_TransitionDuration : 0f);
        }

        /// <summary>
        /// Begin using named behaviour.
        /// </summary>
        /// <param name="lBehaviour">Behaviour to use.</param>
        /// <param name="lTransitionTime">Transition time. Zero or less is no transition.</param>
        public CameraBehaviour BeginUse(CameraBehaviour lBehaviour, float lTransitionTime)
        {
            // Null, or the behaviour already in use, does nothing and still returns the argument.
            if (lBehaviour != null && lBehaviour != m_CurrentBehaviour)
            {
                // Projection mode switches at once, even when a blend follows.
                m_MainCamera.orthographic = lBehaviour.Orthographic;
                m_MainCamera.orthographicSize = lBehaviour.OrthographicSize;

                m_LastBehaviour = m_CurrentBehaviour;
                m_CurrentBehaviour = lBehaviour;

                // EndUse runs on the outgoing behaviour now; LateUpdate still calls its
                // InternalUpdate during the blend and calls EndUse on it again when the blend
                // finishes.
                if (m_LastBehaviour != null)
                    m_LastBehaviour.EndUse();

                lBehaviour.BeginUse();
                // Updating once here makes Position, Rotation and FOV current before anything
                // reads them.
                lBehaviour.InternalUpdate();

                InTransition = lTransitionTime > 0f && m_LastBehaviour != null;

                m_TransitionTime = lTransitionTime;
                // A completed transition leaves the weight at 1, so the new blend starts at 0.
                // Interrupting one at 0.3 gives 0.7, so the new blend begins 70% through and runs
                // only the last 30% of its time.
                m_TransitionWeight = 1f - m_TransitionWeight;

                if (lTransitionTime <= 0f || m_LastBehaviour == null)
                    m_TransitionWeight = 1f;

                if (InTransition)
                {
                    // The timer matches the starting weight so LateUpdate's timer/time division
                    // continues from it.
                    m_TransitionTimer = m_TransitionTime * m_TransitionWeight;
                    // The camera sits on the new behaviour's pose until the next LateUpdate writes
                    // the blended pose.
                    m_MainCameraTransform.position = m_CurrentBehaviour.Position;
                    m_MainCameraTransform.rotation = m_CurrentBehaviour.Rotation;
                    m_MainCamera.fieldOfView = m_CurrentBehaviour.FOV;
                }
            }

            return lBehaviour;
        }

        public void ClearCameraBehaviour()
        {
            // Both behaviours are ended and cleared, after which LateUpdate does nothing until
            // BeginUse is called again.
            if (m_LastBehaviour != null)
                _EndUse(m_LastBehaviour);
            if (m_CurrentBehaviour != null)
                _EndUse(m_CurrentBehaviour);

            m_CurrentBehaviour = null;
            m_LastBehaviour = null;
        }

        public CameraBehaviour FindBehaviour(string lBehaviour)
        {
            return _GetBehaviour(lBehaviour);
        }

        private void _EndUse(CameraBehaviour lBehaviour)
        {
            lBehaviour.EndUse();
        }

        private CameraBehaviour _GetBehaviour(string lName, string lVariation = null)
        {
            if (m_CameraBehaviours != null)
            {
                // Example: variant 'Night' with name 'Goal' tries 'Goal_Night' first, then 'Goal'.
                // An empty variant first searches 'Goal_'.
                if (string.IsNullOrEmpty(lVariation))
                    lVariation = m_CurrentBehaviourVariant;

                string searchName = string.Format("{0}_{1}", lName, lVariation);
                CameraBehaviour cameraBehaviourValue;
                if (m_CameraBehaviours.TryGetValue(searchName, out cameraBehaviourValue))
                    return cameraBehaviourValue;
                else if (m_CameraBehaviours.TryGetValue(lName, out cameraBehaviourValue))
                {
                    return cameraBehaviourValue;
                }
            }

            // Also reached before Awake has built the table.
            return null;
        }

        private void OnPreRestart()
        {
            // Only TweenGroupController components on active objects are found, since inactive
            // ones are not included.
            var customs = GetComponentsInChildren<TweenGroupController>();
            for (int i = 0; i < customs.Length; i++)
            {
                customs[i].Reset();
            }
        }

        #region Camera Behaviours

        private void PuckHitPuck(int lPuckAId, int lPuckBId, FpVector2 lContactPoint, FpVector2 lVelocity)
        {
            // Magnitude of the contact velocity in floating point; the default threshold is 12.5.
            float
                lPuckImpactMagnitude = Mathf.Abs(lVelocity.Vector2().magnitude);

            // Each qualifying hit starts its own coroutine, so hits during a shake run several
            // shakes side by side.
            if (lPuckImpactMagnitude >= m_OnCollisionShakyCamVars.m_VelocityThreshold)
                StartCoroutine(CameraShake(m_OnCollisionShakyCamVars.m_Duration));
        }

        #endregion

        /// <summary>
        /// Returns a random camera anchor to use;
        /// </summary>
        public ReplayCameraAnchor GetRandomReplayAnchor()
        {
            // Integer Range excludes the upper bound, so every index is a valid anchor; with no
            // anchors it returns 0 and the indexing throws.
            int
                lRandom = UnityEngine.Random.Range(0, m_ReplayAnchors.Length);

            return m_ReplayAnchors[lRandom];
        }

        /// <summary>
        /// Compiles an array of valid camera anchors for the replay based on the last shot in the match
        /// </summary>
        /// <param name="lActivePuck">Puck used to trigger last goal</param>
        /// <param name="lBall">Ball used to trigger last goal (Can be null)</param>
        /// <param name="lTeamID">ID of team that scored last goal</param>
        public ReplayCameraAnchor[] GetValidReplayCameras(Puck lActivePuck, IBall lBall, Match.PlayerID lTeamID)
        {
            List<ReplayCameraAnchor>
                lResults = new List<ReplayCameraAnchor>();

            for (int i = 0; i < m_ReplayAnchors.Length; i++)
            {
                // Conditions are collected again on every call, so the condition objects active at
                // call time are used.
                m_ReplayAnchors[i].RefreshConditions();

                // An anchor is kept only when all its conditions pass, and one with no conditions
                // always passes; the result may be empty.
                if (m_ReplayAnchors[i].IsCameraValidForShot(lActivePuck, lBall, lTeamID))
                    lResults.Add(m_ReplayAnchors[i]);
            }
            return lResults.ToArray();
        }

        private IEnumerator CameraShake(float duration)
        {
            // Waits for the end of the current frame before applying the first offset.
            yield return new WaitForEndOfFrame();
            // Without a camera the shake is skipped and only the flag is reset.
            if (m_MainCamera != null)
            {
                float t = 0f;
                m_Shaking = true;

                // Ends early if the behaviour is cleared; a duration of 0 or less skips the loop.
                while (t < duration && m_CurrentBehaviour != null)
                {
                    // The base position is read each frame so the shake follows a moving
                    // behaviour.
                    var lOriginalCamPos = m_CurrentBehaviour.Position;

                    t += Time.deltaTime;

                    // The damper stays at 1 until 75% of the duration, then falls to 0: at 80% it
                    // is 1 - (3.2 - 3) = 0.8. x and y are uniform in -1..1 before scaling by
                    // intensity.
                    float
                        lPercentComplete = t / duration,
                        lDamper = 1.0f - Mathf.Clamp(4.0f * lPercentComplete - 3.0f, 0.0f, 1.0f),
                        x = UnityEngine.Random.value * 2.0f - 1.0f,
                        y = UnityEngine.Random.value * 2.0f - 1.0f;

                    //Appy damper.
                    x *= m_OnCollisionShakyCamVars.m_Intensity * lDamper;
                    y *= m_OnCollisionShakyCamVars.m_Intensity * lDamper;

                    // Only world x and y are offset; z keeps the behaviour's value.
                    m_MainCamera.transform.position = new Vector3(lOriginalCamPos.x + x, lOriginalCamPos.y + y, lOriginalCamPos.z);

                    yield return null;
                }

                // Returns to the unshaken pose when the loop ends.
                if (m_CurrentBehaviour != null)
                    m_MainCamera.transform.position = m_CurrentBehaviour.Position;
            }
            m_Shaking = false;
        }

        #endregion
    }
}
