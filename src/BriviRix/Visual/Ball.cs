/*
 * Visual counterpart of a simulation ball: each frame it copies the simulated 2D position onto the
 * ground plane and rolls a pivot to match the distance travelled. It also plays sounds for
 * simulation events once its callbacks are registered, limits bounce sounds with a short timeout
 * coroutine, and drives the replay goal effects.
 */
using BriviRix.FixedMath.UnityExtension;
using System.Collections;
using UnityEngine;
using ZenveVio;
using IxmeZa;

namespace BriviRix.Visual
{
    public class Ball : MonoBehaviour
    {
        [SerializeField]
        private ShotPreviewLineRenderer m_ShotPreviewLineRendererPrefab;
        private ShotPreviewLineRenderer m_ShotPreviewLineRenderer;

        [SerializeField]
        private Gradient m_PreviewGradient;
        [SerializeField]
        private Transform m_BallPivot;

        [SerializeField]
        private float m_Circumference;
        private Vector2 m_PreviousPos = Vector2.zero;
        private Vector2 m_CurrentPos = Vector2.zero;
        private bool m_FollowSimulation = true;

        [SerializeField]
        private FFSoundMarker m_BallHitWall;
        [SerializeField]
        private FFSoundMarker m_BallHitFloor;
        [SerializeField]
        private FFSoundMarker m_Goal;
        [SerializeField]
        private FFSoundMarker m_Pass;
        [SerializeField]
        private FFSoundMarker m_Intercept;


        [Header("- Replay -")]

        [SerializeField]
        private FFSoundMarker m_ReplayGoal;
        [SerializeField]
        private ParticleSystem m_ReplayParticleBurst;

        private IBall m_SimulationBall;

        private bool m_allowBounceSound = true;

        public static Ball Create(IBall lSimulationBall)
        {

            // The simulation ball is set right after instantiation, before Unity calls Start or
            // Update on the new object.
            Ball lNew = Instantiate(VisualizationController.Instance.Ball);
            lNew.m_SimulationBall = lSimulationBall;
            return lNew;
        }

        public ShotPreviewLineRenderer ShotPreviewLineRenderer
        {
            get { return m_ShotPreviewLineRenderer; }
        }

        public Vector2 Velocity
        {
            get
            {
                return m_SimulationBall.Velocity.Vector2();
            }
        }

        public IBall SimulationBall
        {
            get
            {
                return m_SimulationBall;
            }
        }

        private void Start()
        {
            m_ShotPreviewLineRenderer = Instantiate<ShotPreviewLineRenderer>(m_ShotPreviewLineRendererPrefab, transform);
            // Dividing by the ball's x scale cancels the parent's scale for the preview line, e.g.
            // a ball scaled 0.5 gives the child a scale of 2. This assumes the ball is scaled
            // uniformly.
            m_ShotPreviewLineRenderer.transform.localScale = Vector3.one / transform.localScale.x;
            m_ShotPreviewLineRenderer.SetColor(m_PreviewGradient);
        }

        private void Update()
        {

            UpdatePositionFromSimulation();
            m_PreviousPos = m_CurrentPos;

        }

        public void UpdatePositionFromSimulation()
        {

            // Position stops following the simulation after UnRegisterISimulationCallbacks clears
            // m_FollowSimulation, and it resumes when the callbacks are registered again.
            if (m_SimulationBall == null || transform == null || !m_FollowSimulation)
            {
                return;
            }
            m_CurrentPos = m_SimulationBall.Position.Vector2();
            // Simulation x and y map to world x and z, with height fixed at 0.
            transform.localPosition = new Vector3(m_CurrentPos.x, 0f, m_CurrentPos.y);

            Vector3 lVelocity = new Vector3(Velocity.x, 0f, Velocity.y);
            // With no motion, the cross product below would give a zero axis, so rotation is
            // skipped.
            if (lVelocity == Vector3.zero)
            {
                return;
            }
            float lDistancePerFrame = lVelocity.magnitude * Time.deltaTime;
            // The axis lies flat and at right angles to the motion, so the ball rolls forward
            // along its path.
            Vector3 lTwistDirection = Vector3.Cross(lVelocity, -Vector3.up);
            // The angle is the distance covered in this frame as a share of one full turn. For
            // example, speed 2 at a frame time of 0.02 covers 0.04; with a circumference of 0.4
            // that gives 36 degrees.
            m_BallPivot.Rotate(lTwistDirection, ((lDistancePerFrame / m_Circumference) * 360f), Space.World);
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            // The stopped timeout coroutine can no longer clear the block, so the flag is reset
            // here so bounce sounds work when the object is enabled again.
            m_allowBounceSound = true;
        }

        /// <summary>
        /// Registration must be paired with UnRegisterISimulationCallbacks, otherwise handlers are
        /// added twice or left attached to the simulation ball.
        /// </summary>
        public void RegisterISimulationCallbacks()
        {
            m_FollowSimulation = true;
            m_SimulationBall.Ev_OnHitPuck += OnHitPuck;
            m_SimulationBall.Ev_OnHitBounds += OnHitBounds;
            m_SimulationBall.Ev_OnTriggerGoal += OnTriggerGoal;
            m_SimulationBall.Ev_OnPass += OnPass;
            m_SimulationBall.Ev_OnIntercept += OnIntercept;
        }

        public void UnRegisterISimulationCallbacks()
        {
            m_FollowSimulation = false;
            m_SimulationBall.Ev_OnHitPuck -= OnHitPuck;
            m_SimulationBall.Ev_OnHitBounds -= OnHitBounds;
            m_SimulationBall.Ev_OnTriggerGoal -= OnTriggerGoal;
            m_SimulationBall.Ev_OnPass -= OnPass;
            m_SimulationBall.Ev_OnIntercept -= OnIntercept;
        }

        /// <summary>
        /// Every bounce restarts a 0.1 second quiet window, so a sound plays only if no bounce came
        /// in the previous 0.1 seconds. For hits at 0, 0.05 and 0.12 seconds, only the first plays,
        /// because the second pushes the window to 0.15.
        /// </summary>
        void PlayBounceSound(FFSoundMarker sound)
        {
            // This stops every coroutine on this component, not only the timeout.
            StopAllCoroutines();
            if (m_allowBounceSound)
            {
                sound.Play(null);
            }
            StartCoroutine(TimeOutBounceSound());
        }

        IEnumerator TimeOutBounceSound()
        {
            m_allowBounceSound = false;
            // WaitForSeconds runs on scaled time, so the window lasts longer in slow motion.
            yield return new WaitForSeconds(0.1f);
            m_allowBounceSound = true;
            yield break;
        }

        public void OnHitPuck()
        {
            // Puck hits reuse the wall bounce sound and share its timeout.
            PlayBounceSound(m_BallHitWall);
        }

        public void OnHitBounds()
        {
            PlayBounceSound(m_BallHitWall);
        }

        public void OnTriggerGoal()
        {
            m_Goal.Play(null);
        }


        public void OnPass()
        {
            m_Pass.Play(null);
        }

        public void OnIntercept()
        {
            m_Intercept.Play(null);
        }

        public void ReplayGoal(bool lActive)
        {
            if (lActive)
            {
                m_ReplayGoal.Play(null);
                // The burst is only started when it isn't already playing, so repeated calls don't
                // restart it.
                if (!m_ReplayParticleBurst.isPlaying)
                    m_ReplayParticleBurst.Play();
            }
            else if (m_ReplayParticleBurst.isPlaying)
                m_ReplayParticleBurst.Stop();
        }
    }
}
