/*
 * Displays one simulated puck in the Unity scene and turns player input into visual and audio
 * feedback. Each frame it copies the simulation position into the transform. It also drives the
 * nudge arrow, the shot power meter, the glow, particle counts and the charge sounds, and forwards
 * input and simulation events to child components found by interface. CreatePuck instantiates a
 * prefab and binds the simulation puck, then Init attaches the avatar, trims the tier objects to
 * the card level and wires up animation. Shot state is shared between InputShot, Update and
 * HideShotIndicator: m_ShotPulse makes Update re-feed a cycling force, and m_Preview makes Update
 * re-feed m_OldForce so the smoothed direction keeps converging.
 */
using BriviRix.FixedMath.UnityExtension;
using static BriviRix.Match;
using BriviRix.Teams;
using IxmeZa;
using PigeonCoopToolkit.Effects.Trails;
using System;
using UnityEngine;

namespace BriviRix.Visual
{
    public class Puck : MonoBehaviour
    {
        [Header("Shared Data")]
        [SerializeField]
        PuckSharedInfo m_PuckSharedInfo;

        [SerializeField]
        RuntimeAnimatorController m_RuntimeAnimatorController;

        [Header("Pog")]
        [SerializeField]
        Transform m_Pog;

        [SerializeField]
        Transform m_FootballerPivot;

        [SerializeField]
        ParticleSystem m_InertiaFlash;

        [SerializeField]
        ParticleSystem m_NudgeWarningFlash;

        [Header("Tweens")]
        [SerializeField]
        TweenGroupController m_TweenGroupController;

        [Header("Puck State")]
        [SerializeField]
        GameObject m_PogRegular;
        [SerializeField]
        GameObject m_PogActive;

        [Header("Nudge")]
        [SerializeField]
        GameObject m_NudgeRing;
        [SerializeField]
        GameObject m_NudgeIndicator;
        [SerializeField]
        GameObject[] m_NudgeIndicationTiers;

        [SerializeField]
        FFSoundMarker m_NudgeIndicatorSound;

        [Header("Shot")]
        [SerializeField]
        GameObject m_PowerMeter;

        [SerializeField]
        GameObject[] m_PowerMeterArrows;

		[SerializeField]
		[Tooltip("Parameters for the orb particle effect")]
		EffectParameters m_OrbEffectParameters;

		[SerializeField]
		[Tooltip("Parameters for the lightning particle effect")]
		EffectParameters m_LightningParameters;

        [SerializeField]
        Material m_GlowMaterial;

        [Header("Trail")]
        [SerializeField]
        Trail m_Trail;

        [Header("Tackle")]
        [SerializeField]
        FFSoundMarker m_LightCollisionSound;

        [SerializeField]
        FFSoundMarker m_MediumCollisionSound;

        [SerializeField]
        FFSoundMarker m_HeavyCollisionSound;

        [Header("Audio")]
        [SerializeField]
        FFSoundMarker m_PassSound;

        [SerializeField]
        FFSoundMarker m_InterceptSound;

        [SerializeField]
        FFSoundMarker m_PowerCharge;

        /// <summary>
        /// Loop sources returned by FFSoundMarker.Play. A non-null value means the loop is running;
        /// the Stop* methods stop it and null the field.
        /// </summary>
        AudioSource Charging_Controls_Idle_Loop_AudioSource;
        AudioSource Charging_LatencyMasking_Loop_AudioSource;

        /// <summary>
        /// SetChargeAudio computes pitch as start plus volume times m_PowerCharge_PitchMultiply.
        /// For example, start 0.8, multiply 0.5 and volume 0.6 give 1.1.
        /// </summary>
        [SerializeField]
        float m_PowerCharge_PitchStart;

        [SerializeField]
        float m_PowerCharge_PitchMultiply;

        [SerializeField]
        FFSoundMarker Charging_Controls_Start_Stng;
        [SerializeField]
        FFSoundMarker Charging_Controls_Stop_Stng;
        [SerializeField]
        FFSoundMarker Charging_Controls_Idle_Loop;
        [SerializeField]
        FFSoundMarker Charging_Power_Indicator;

        [SerializeField]
        FFSoundMarker Charging_LatencyMasking_Start_Sting;
        [SerializeField]
        FFSoundMarker Charging_LatencyMasking_Loop;
        [SerializeField]
        FFSoundMarker Charging_Strike_Sting;

        [SerializeField]
        ShotPreviewLineRenderer m_ShotPreviewLineRendererPrefab;

        /// <summary>
        /// Created in Start, so ShotPreviewLineRenderer returns null until Start has run.
        /// </summary>
        ShotPreviewLineRenderer m_ShotPreviewLineRenderer;

        [SerializeField]
        Gradient m_PreviewGradient;

        TeamData.PlayerData m_PlayerData;
        IPuck m_SimulationPuck;
        ISimulation m_ISimulation;

        /// <summary>
        /// Filled once in Awake from this object and its active children. Components added later
        /// are not seen by the forwarding loops.
        /// </summary>
        IPuckSimulationRegistrable[] m_PuckSimulationRegistrableObjects;
        IPuckNudgeProcessable[] m_PuckNudgeProcessableObjects;
        IPuckShotProcessable[] m_PuckShotProcessableObjects;
        IPuckVisualizationRegistrable[] m_PuckVisualizationRegistrableObjects;

		/// <summary>
		/// Cycles through 0..1 while m_ShotPulse is set; Update scales m_ShotForce by it.
		/// </summary>
		float m_ShotPulseTimer;
        bool m_ShotPulse;
		AudioSource m_ChargeSource;

        /// <summary>
        /// These flags make each start sting play once per charge or pulse, not on every InputShot
        /// call.
        /// </summary>
        bool m_LatencyActive;
        bool m_ChargeActive;

        PuckAnimation m_PuckAnimation;
        AnimationController m_AnimationController;

        Vector3 m_Position;

        /// <summary>
        /// The full force captured when pulsing begins. Update multiplies it by the pulse timer on
        /// each frame.
        /// </summary>
        FixedMath.FpVector2 m_ShotForce;
		/// <summary>
		/// The last preview force, re-fed by Update. m_Velocity holds the SmoothDamp velocity for
		/// m_CurrentDirection.
		/// </summary>
		FixedMath.FpVector2 m_OldForce;
        Vector3 m_Velocity;
        /// <summary>
        /// Shot direction in world space. Its magnitude, clamped to 0..1, is the force percentage
        /// that drives the meter, glow, particles and animation.
        /// </summary>
        Vector3 m_CurrentDirection;
        bool m_Preview;

        /// <summary>
        /// UnRegisterISimulationCallbacks clears this, which freezes the transform at its last
        /// position.
        /// </summary>
        bool m_FollowSimulation = true;

        [Serializable]
        sealed class EffectParameters
        {
            [Tooltip("The particle system that creates sphere power-up effect.")]
            public ParticleSystem m_ParticleSystem;

            [Tooltip("The minimum orbs to spawn (when force percentage is low).")]
            public float m_MinimumValue;

            [Tooltip("The maximum orbs to spawn (when force percentage is high).")]
            public float m_MaximumValue;

            [Tooltip("How the interpolation is done between minimum & maximum value above. Both x/y axis must be in the range 0-1")]
            public AnimationCurve m_InterpolationCurve;

            /// <summary>
            /// Evaluates the curve at step, clamps the result to 0..1, and lerps between the two
            /// values. With min 2 and max 10, a curve value of 0.5 gives 6, and a curve value of
            /// 1.3 is clamped to 1 and gives 10.
            /// </summary>
            public float Interpolate(float step)
            {
				float clampedValue = Mathf.Clamp01(m_InterpolationCurve.Evaluate(step));
				return Mathf.Lerp(m_MinimumValue, m_MaximumValue, clampedValue);
            }
        }

        /// <summary>
        /// Picks the prefab by team colour and event level and binds the simulation puck. Init is
        /// not called here. The pog is scaled on x and z by the puck radius while y stays 1, so a
        /// radius of 0.5 gives (0.5, 1, 0.5).
        /// </summary>
        public static Puck CreatePuck(IPuck lSimulationPuck, bool lBlue, int lEventLevel)
        {
            var lPuck = Instantiate(VisualizationController.Instance.GetPuck(lBlue, lEventLevel));
            lPuck.m_SimulationPuck = lSimulationPuck;

            float lPuckSize = (float)lSimulationPuck.PuckStats.Radius;
            lPuck.m_Pog.localScale = new Vector3(lPuckSize, 1f, lPuckSize);

			return lPuck;
        }

        public void Init(IPuck lSimulationPuck, ISimulation lSimulation, TeamData lTeamData, int lPlayerID, string lKitName, Visualization_Unity lVisualisation, Ball lBall, bool lIsControlledLocally, int lEventLevel)
        {
            // The avatar's parent is treated as its pivot and is moved under m_FootballerPivot at
            // the local origin. FootballerRotation reads this child later.
            var lAvatar = lTeamData.LoadPlayer(lPlayerID, lKitName, lEventLevel, null);

            var lPivot = lAvatar.transform.parent;
            lPivot.parent = m_FootballerPivot;
            lPivot.localPosition = Vector3.zero;

            var lPlayerData = lTeamData[lPlayerID];
            m_PlayerData = lPlayerData;

            // m_PuckVisualizationRegistrableObjects was filled in Awake, which Unity runs during
            // Instantiate when the prefab is active.
            RegisterVisualisationCallbacks(lVisualisation);

            m_ISimulation = lSimulation;

            // Keeps only the tier at index CardLevel - 1 and destroys the rest. CardLevel 2 keeps
            // index 1. A CardLevel of 0 or above the array length destroys all tiers.
            for (int i = 0; i < m_NudgeIndicationTiers.Length; i++)
            {
                if (i == lSimulationPuck.CardLevel - 1)
                {
                    continue;
                }

                var lTier = m_NudgeIndicationTiers[i];
                Destroy(lTier);
            }

            // The same trimming applied to the power meter arrows.
            for (int i = 0; i < m_PowerMeterArrows.Length; i++)
            {
                if (i == lSimulationPuck.CardLevel - 1)
                {
                    continue;
                }

                var lTier = m_PowerMeterArrows[i];
                Destroy(lTier);
            }

            var lAnimationController = lAvatar.AnimationController;

            // m_AnimationController is assigned only inside this branch. NudgeFlash, InputShot and
            // HideShotIndicator therefore need a PuckAnimation on this GameObject.
            m_PuckAnimation = GetComponent<PuckAnimation>();
            if (m_PuckAnimation != null)
            {
                lAnimationController.PuckAnimation = m_PuckAnimation;
                // Goalkeeper status is an exact match of the position string against "GK".
                lAnimationController.SetGoalKeeper(lPlayerData.Position.Equals("GK"));

                if (m_RuntimeAnimatorController != null)
                {
                    lAnimationController.SetRuntimeAnimatorController = m_RuntimeAnimatorController;
                }

                m_AnimationController = lAnimationController;

                m_PuckAnimation.SetISimulation = lSimulation;
                m_PuckAnimation.SetSimulationPuck = lSimulationPuck;
                m_PuckAnimation.IsControlledLocally = lIsControlledLocally;
                m_PuckAnimation.Ball = lBall;
                m_PuckAnimation.PlayerAnimator = lAnimationController;
                m_PuckAnimation.IsGoalKeeper = lPlayerData.Position.Equals("GK");
                m_PuckAnimation.CharacterRoot = lPivot;
            }
        }

        public int PuckId => m_SimulationPuck.PuckId;
        public TeamData.PlayerData TeamData => m_PlayerData;
        public FixedMath.FpValue Stamina => m_SimulationPuck.Stamina;
        public FixedMath.FpValue NormalizedStamina => m_SimulationPuck.NormalizedStamina;
        public int CardTier => m_SimulationPuck.CardTier;
        public int CardLevel => m_SimulationPuck.CardLevel;
        public PlayerID PlayerId => m_SimulationPuck.PlayerId;

        /// <summary>
        /// Rotation of the first child under the footballer pivot, which is the avatar pivot placed
        /// by Init. Returns identity before Init has run.
        /// </summary>
        public Quaternion FootballerRotation
        {
            get
            {
                if (m_FootballerPivot.childCount > 0)
                {
                    return m_FootballerPivot.GetChild(0).rotation;
                }
                return Quaternion.identity;
            }
        }

        public ShotPreviewLineRenderer ShotPreviewLineRenderer => m_ShotPreviewLineRenderer;

        /// <summary>
        /// Collects the child handlers before Init and registration use them.
        /// </summary>
        void Awake()
        {
            m_PuckSimulationRegistrableObjects = GetComponentsInChildren<IPuckSimulationRegistrable>();
            m_PuckNudgeProcessableObjects = GetComponentsInChildren<IPuckNudgeProcessable>();
            m_PuckShotProcessableObjects = GetComponentsInChildren<IPuckShotProcessable>();
            m_PuckVisualizationRegistrableObjects = GetComponentsInChildren<IPuckVisualizationRegistrable>();
        }

        void Start()
        {
            // Parented to this transform, so the preview line moves with the puck.
            m_ShotPreviewLineRenderer = Instantiate(m_ShotPreviewLineRendererPrefab, transform);
            m_ShotPreviewLineRenderer.SetColor(m_PreviewGradient);
		}

        void Update()
        {
            // Runs before the shot indicator update, so the power meter is oriented from this
            // frame's position.
            UpdatePositionFromSimulation(false);

            if (m_ShotPulse)
            {
                // The timer advances 2.5 per second, so one 0→1 sweep takes 0.4 s. Subtracting the
                // integer part wraps it: 0.9 plus 0.25 gives 1.15, which becomes 0.15. Because the
                // timer starts at 1, the first frame wraps to a small value.
                m_ShotPulseTimer += Time.deltaTime * 2.5f;
                if (m_ShotPulseTimer > 1f)
                {
                    m_ShotPulseTimer -= (int)m_ShotPulseTimer;
                }

                m_ShotPulseTimer = Mathf.Clamp01(m_ShotPulseTimer);
                // lIsPulsing is true and lSetPulse is false, so the captured force is not
                // overwritten. If the scaled force is zero, InputShot hides the indicator, which
                // also ends the pulse.
                InputShot(m_ShotForce * (FixedMath.FpValue)m_ShotPulseTimer, false, true, false);
            }

            if (m_Preview)
            {
                // Re-sending the same preview force keeps SmoothDamp moving m_CurrentDirection
                // toward it even when no new input arrives.
                InputShot(m_OldForce, false, false, true);
            }
        }

        /// <summary>
        /// Subscribed in RegisterISimulationCallbacks.
        /// </summary>
        void OnPass()
        {
            Flash();
            m_PassSound.Play(null);
        }

        void OnIntercept()
        {
            Flash();
            m_InterceptSound.Play(null);
        }

		public void FlashNudgeWarning()
		{
            if (m_NudgeWarningFlash != null)
            {
                // Stopping before Play restarts the effect, including child systems, from the
                // beginning even while it is still playing.
                m_NudgeWarningFlash.Stop();
                m_NudgeWarningFlash.Play(true);
            }
		}

		public void NudgeFlash()
        {
            m_AnimationController.Nudge(true);
            m_NudgeIndicatorSound.Play(null);
            Flash();
		}

        public void Flash()
        {
			m_InertiaFlash.Stop();
			m_InertiaFlash.Play(true);
        }

        /// <summary>
        /// Pucks that are not premium also play the tackle tween. The speed thresholds are tested
        /// from highest to lowest, so at most one sound plays. With thresholds 2, 5 and 8, a speed
        /// of 6 plays the medium sound, and a speed below 2 plays nothing.
        /// </summary>
        void OnTackled(FixedMath.FpValue lSpeed)
        {
            if (!m_SimulationPuck.IsPremium)
            {
                m_TweenGroupController.PlayTweenGroupForward("Tackle", false, true);
            }

            if ((float)lSpeed >= m_PuckSharedInfo.CollisionThresholdData.HighCollisionSpeedThreshold)
            {
                m_HeavyCollisionSound.Play(null);
            }
            else if ((float)lSpeed >= m_PuckSharedInfo.CollisionThresholdData.MediumCollisionSpeedThreshold)
            {
                m_MediumCollisionSound.Play(null);
            }
            else if ((float)lSpeed >= m_PuckSharedInfo.CollisionThresholdData.LowCollisionSpeedThreshold)
            {
                m_LightCollisionSound.Play(null);
            }
        }

        public void UpdatePositionFromSimulation(bool lOverride)
        {
            if (m_FollowSimulation)
            {
                // The simulation's 2D x and y map onto world x and z, with height fixed at 0.
                Vector2 lPuckPosition = m_SimulationPuck.Position.Vector2();

                m_Position.x = lPuckPosition.x;
                m_Position.y = 0;
                m_Position.z = lPuckPosition.y;

                transform.localPosition = m_Position;
            }
        }

        /// <summary>
        /// Each reference is null-checked, so this works on prefabs that lack some of these parts.
        /// The pulse timer is reset to 1, matching the value a new pulse starts from.
        /// </summary>
        public void ClearEffects()
        {
            if (m_PogActive != null)
            {
                m_PogActive.SetActive(false);
            }

            if (m_PogRegular != null)
            {
                m_PogRegular.SetActive(true);
            }

            if (m_NudgeRing != null)
            {
                m_NudgeRing.SetActive(false);
            }

            if (m_NudgeIndicator != null)
            {
                m_NudgeIndicator.SetActive(false);
            }

            if (m_PowerMeter != null)
            {
                m_PowerMeter.SetActive(false);
            }

            if (m_Trail != null)
            {
                m_Trail.gameObject.SetActive(false);
            }

            SetChargeAudio(0);
            m_ShotPulse = false;
            m_ShotPulseTimer = 1f;

            if (m_TweenGroupController != null)
            {
                // Jumps the tackle tween to its end so it does not play on after the reset.
                m_TweenGroupController.SetToEnd("Tackle");
            }

            StopChargeSounds();
            StopLatencyMaskingSounds();
        }

        public void DisplayNudge()
        {
            m_NudgeRing.SetActive(true);
        }

        /// <summary>
        /// ClearEffects reverses this swap.
        /// </summary>
        public void DisplayActive()
        {
            m_PogRegular.SetActive(false);
            m_PogActive.SetActive(true);
        }

        /// <summary>
        /// The processables receive the direction as passed, before it is normalized below. A zero
        /// vector hides the arrow. Any other vector rotates it to face the direction, and the sound
        /// plays only when lReleased is set.
        /// </summary>
        public void InputNudge(FixedMath.FpVector2 lNormalizedDirection, bool lReleased)
        {
            foreach (var lProcessable in m_PuckNudgeProcessableObjects)
            {
                lProcessable.InputNudge(lNormalizedDirection);
            }

            if (lNormalizedDirection == FixedMath.FpVector2.zero)
            {
                m_NudgeIndicator.SetActive(false);
            }
            else
            {
                lNormalizedDirection = lNormalizedDirection.normalized;
                m_NudgeIndicator.SetActive(true);

                var lNudgeDirection = lNormalizedDirection.ToWorldSpaceVector3();
                m_NudgeIndicator.transform.LookAt(m_NudgeIndicator.transform.position + lNudgeDirection, Vector3.up);

                if (lReleased)
                {
                    m_NudgeIndicatorSound.Play(null);
                }
            }
        }

		/// <summary>
		/// Leaves m_Preview unchanged. If it is still set, the next Update feeds the zero force to
		/// InputShot, which hides the indicator.
		/// </summary>
		public void InputClear()
		{
			m_OldForce = FixedMath.FpVector2.zero;
			m_Velocity = Vector3.zero;
		}

        /// <summary>
        /// A zero force hides everything. Starting a pulse turns preview off. Preview input eases
        /// the direction in over about 0.3 s, while other input snaps to it. The shot processables
        /// always get the raw converted force, not the smoothed direction.
        /// </summary>
        public void InputShot(FixedMath.FpVector2 lForce, bool lSetPulse, bool lIsPulsing, bool lPreview)
        {
            if (lForce == FixedMath.FpVector2.zero)
            {
                HideShotIndicator();
                return;
            }

            if (lSetPulse)
            {
                lPreview = false;
            }

            m_Preview = lPreview;

            var lConverted = FpUnityExtensions.ToWorldSpaceVector3(lForce);

            if (lPreview)
            {
				m_OldForce = lForce;
                m_CurrentDirection = Vector3.SmoothDamp(m_CurrentDirection, lConverted, ref m_Velocity, 0.3f);
            }
            else
            {
				m_CurrentDirection = lConverted;
            }

			var lUserShot = FpUnityExtensions.ToWorldSpaceVector3(lForce);
			foreach (var lProcessable in m_PuckShotProcessableObjects)
			{
				lProcessable.InputShot(lUserShot, lIsPulsing);
			}

			// Any force whose length is 1 or more reads as 100%.
			float lForcePercentage = Mathf.Clamp01(m_CurrentDirection.magnitude);

            // Only the first call with lSetPulse captures the force. Later pulse requests are
            // ignored until HideShotIndicator clears m_ShotPulse.
            if (lSetPulse == true && m_ShotPulse == false)
            {
                m_ShotPulse = true;
                m_ShotForce = lForce;
                m_ShotPulseTimer = 1f;
            }

            // While not pulsing, the charge sounds and the kick animation follow the force. While
            // pulsing, the latency-masking sounds start instead, and the animation strength is
            // left where it was.
            if (m_ShotPulse == false)
            {
                if (lForcePercentage > 0f && m_ChargeActive == false)
                {
                    m_ChargeActive = true;
                    Charging_Controls_Start_Stng.Play(null);
                    Charging_Controls_Idle_Loop_AudioSource = Charging_Controls_Idle_Loop.Play(null);
                }

                m_AnimationController.SetPowerKickingStrength(lForcePercentage);
                m_AnimationController.SetPowerKicking(true);
            }
            else if (lForcePercentage > 0f && m_LatencyActive == false)
            {
                m_LatencyActive = true;
                Charging_LatencyMasking_Start_Sting.Play(null);
                Charging_LatencyMasking_Loop_AudioSource = Charging_LatencyMasking_Loop.Play(null);
            }

            Shader.SetGlobalFloat("_FillValue", lForcePercentage);
            // Glow alpha is 35% of the force percentage, so 0.6 gives 0.21.
            m_GlowMaterial.SetColor("_Color", new Color(0, 1, 0.1f, lForcePercentage * 0.35f));

            // The meter is aimed from the nudge indicator's position, not its own.
            m_PowerMeter.transform.LookAt(m_NudgeIndicator.transform.position + m_CurrentDirection, Vector3.up);

            m_PowerMeter.SetActive(true);
			// Particle caps scale with force. The orb count is truncated to an int when applied.
			float lOrbCount = m_OrbEffectParameters.Interpolate(lForcePercentage);
			int lLightningCount = (int)m_LightningParameters.Interpolate(lForcePercentage);

			var lMainModule = m_OrbEffectParameters.m_ParticleSystem.main;
			lMainModule.maxParticles = (int)lOrbCount;
			var lLightningModule = m_LightningParameters.m_ParticleSystem.main;
			lLightningModule.maxParticles = lLightningCount;
        }

        /// <summary>
        /// Resets all shot state. m_ShotPulseTimer is not reset here, but a new pulse sets it to 1.
        /// </summary>
        public void HideShotIndicator()
        {
			m_ShotPulse = false;

			m_PowerMeter.SetActive(false);

			m_Preview = false;
			m_OldForce = FixedMath.FpVector2.zero;
            m_CurrentDirection = Vector3.zero;
            m_Velocity = Vector3.zero;

            StopChargeSounds();
            StopLatencyMaskingSounds();

            m_AnimationController.ResetPowerKicking();
        }

        /// <summary>
        /// The stop sting plays only when a charge was active and its loop source is still held.
        /// The loop is stopped whenever a source is held, whatever the flag says.
        /// </summary>
        void StopChargeSounds()
        {
            if (m_ChargeActive == true)
            {
                m_ChargeActive = false;

                if (Charging_Controls_Idle_Loop_AudioSource != null)
                {
                    Charging_Controls_Stop_Stng.Play(null);
                }
            }

            if (Charging_Controls_Idle_Loop_AudioSource != null)
            {
                Charging_Controls_Idle_Loop_AudioSource.Stop();
                Charging_Controls_Idle_Loop_AudioSource = null;
            }
        }

        /// <summary>
        /// Ending the latency masking plays the strike sting, on the same conditions as the charge
        /// stop sting.
        /// </summary>
        void StopLatencyMaskingSounds()
        {
            if (m_LatencyActive == true)
            {
                m_LatencyActive = false;

                if (Charging_LatencyMasking_Loop_AudioSource != null)
                {
                    Charging_Strike_Sting.Play(null);
                }
            }

            if (Charging_LatencyMasking_Loop_AudioSource != null)
            {
                Charging_LatencyMasking_Loop_AudioSource.Stop();
                Charging_LatencyMasking_Loop_AudioSource = null;
            }
        }

        /// <summary>
        /// A volume near zero stops and releases the source. Any other volume starts the loop
        /// lazily and sets its volume and pitch. ClearEffects calls this with 0, which takes the
        /// stop branch.
        /// </summary>
        void SetChargeAudio(float lVolume)
        {
			if (Mathf.Approximately(lVolume, 0f))
			{
				if (m_ChargeSource != null)
				{
					m_ChargeSource.Stop();
					m_ChargeSource = null;
				}

				return;
			}

			if (m_ChargeSource == null)
			{
				m_ChargeSource = m_PowerCharge.Play(null);
			}

			if (m_ChargeSource != null)
			{
				m_ChargeSource.loop = true;
				m_ChargeSource.volume = lVolume;
				m_ChargeSource.pitch = m_PowerCharge_PitchStart + (lVolume * m_PowerCharge_PitchMultiply);
			}
        }

        /// <summary>
        /// Forwards the shot to each child shot processable.
        /// </summary>
        public void BeginAnimShot(FixedMath.FpVector2 lForce)
        {
            foreach (var lProcessable in m_PuckShotProcessableObjects)
            {
                lProcessable.ProcessShot(lForce);
            }
        }

        /// <summary>
        /// Forwards the nudge to each child nudge processable.
        /// </summary>
        public void BeginAnimNudge(FixedMath.FpVector2 lDirection)
        {
            foreach (var lProcessable in m_PuckNudgeProcessableObjects)
            {
                lProcessable.ProcessNudge(lDirection);
            }
        }

        /// <summary>
        /// Also resumes position following. C# events allow duplicate subscriptions, so registering
        /// twice without unregistering runs each handler twice.
        /// </summary>
        public void RegisterISimulationCallbacks(ISimulation lSimulation)
        {
            m_FollowSimulation = true;

            m_SimulationPuck.Ev_OnPass += OnPass;
            m_SimulationPuck.Ev_OnIntercept += OnIntercept;
            m_SimulationPuck.Ev_OnTackled += OnTackled;

            foreach (var lRegistrable in m_PuckSimulationRegistrableObjects)
            {
                lRegistrable.RegisterISimulationCallbacks(lSimulation, m_SimulationPuck);
            }
        }

        /// <summary>
        /// Stops position following and removes the handlers added above, both here and in every
        /// child.
        /// </summary>
        public void UnRegisterISimulationCallbacks(ISimulation lSimulation)
        {
            m_FollowSimulation = false;

            m_SimulationPuck.Ev_OnPass -= OnPass;
            m_SimulationPuck.Ev_OnIntercept -= OnIntercept;
            m_SimulationPuck.Ev_OnTackled -= OnTackled;

            foreach (var lRegistrable in m_PuckSimulationRegistrableObjects)
            {
                lRegistrable.UnRegisterISimulationCallbacks(lSimulation, m_SimulationPuck);
            }
        }

        /// <summary>
        /// Init calls this. Nothing in this class calls UnRegisterVisualisationCallbacks.
        /// </summary>
        public void RegisterVisualisationCallbacks(Visualization_Unity lVisualisation)
        {
			foreach (var lRegistrable in m_PuckVisualizationRegistrableObjects)
			{
				lRegistrable.RegisterVisualisationCallbacks(lVisualisation);
			}
        }

        public void UnRegisterVisualisationCallbacks(Visualization_Unity lVisualisation)
        {
			foreach (var lRegistrable in m_PuckVisualizationRegistrableObjects)
			{
				lRegistrable.UnRegisterVisualisationCallbacks(lVisualisation);
			}
        }

        /// <summary>
        /// Passes the new selection to m_PuckSharedInfo unchanged, even when the selected puck is a
        /// different puck.
        /// </summary>
        public void VisualisationEvent_OnSelectedPuckChanged(Puck lActivePuck)
        {
            m_PuckSharedInfo.SetActivePuck(lActivePuck);
        }
    }
}
