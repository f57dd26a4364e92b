/*
 * Runs an intro camera from tweened anchors: BeginUse resets the "TunnelExit" group and each
 * consecutive "Intro_N" group, subscribes to group completion and plays "TunnelExit". When that
 * finishes, tutorial mode skips on at once; otherwise the "Intro_N" groups play in turn and wrap
 * to "Intro_0", looping until SkipIntro. The first SkipIntro while playing hides per-match UI,
 * unsubscribes and, if a completion callback is set, runs a transition that switches behaviour
 * once the screen is covered, then raises OnSkipIntro and the callback. PlayIntro and
 * PlayTutorialIntro set mode and callbacks before asking the controller for this behaviour by
 * name.
 */
using UnityEngine;
using System;

namespace BriviRix
{
	public class CameraBehaviour_Intro : CameraBehaviour
    {
        [SerializeField]
        [Tooltip("Tweened transform that will represent the position/orientation for this behaviour.")]
        private Transform m_Anchor;
        [SerializeField]
        [Tooltip("Controller for the tweens that power the introduction camera.")]
        private TweenGroupController m_TweenController;
        [SerializeField]
        private CameraBehaviour m_OnCompleteBehaviour;
        [SerializeField]
        private GameHUDController m_GameHUD;
        [SerializeField]
        private Transitions m_Transitions;

        /// <summary>
        /// The camera pose is read from the tweened anchor, so the tween groups are what move the
        /// camera.
        /// </summary>
        public override Vector3 Position {
			get { return m_Anchor.position; }
		}
		public override Quaternion Rotation {
			get { return m_Anchor.rotation; }
		}
		public override float FOV {
			get { return m_FieldOfView; }
		}

        private Action m_OnComplete;
        public Action OnComplete
        {
            get { return m_OnComplete; }
            set { m_OnComplete = value; }
        }

        private Action m_OnCovered;

        public Action OnBegin
        {
            get;
            set;
        }

        public CameraBehaviour OnCompleteBehaviour
        {
            get { return m_OnCompleteBehaviour; }
            set { m_OnCompleteBehaviour = value; }
        }

        private static event Action m_OnSkipIntro;
        public static event Action OnSkipIntro
        {
            add
            {
                // Removing before adding means a handler subscribed twice is still called once per
                // raise.
                m_OnSkipIntro -= value;
                m_OnSkipIntro += value;
            }
            remove
            {
                m_OnSkipIntro -= value;
            }
        }

        private bool m_IntroPlaying;
        private bool m_IsFTUV;
        public bool IsFTUV
        {
            get { return m_IsFTUV; }
        }

        /// <summary>
        /// -1 means the "TunnelExit" group is still playing; 0 and up name the current "Intro_N"
        /// group.
        /// </summary>
        private int m_TweenGroupIndex = -1;
        public override void BeginUse()
        {
            base.BeginUse();
            // Looked up on each use, replacing any value set in the inspector.
            m_GameHUD = SingletonMonoBehaviour<UI>.Instance.GetScreen<GameHUDController>();

            int _Tweens = 0;
            // Stops at the first missing index, so with Intro_0, Intro_1 and Intro_3 only the
            // first two are reset.
            while (m_TweenController.DoesGroupExist("Intro_" + _Tweens))
            {
                m_TweenController.Reset("Intro_" + _Tweens);
                _Tweens++;
            }

            m_TweenController.Reset("TunnelExit");
            m_TweenController.OnTweenGroupFinished += TweenGroupComplete;
            m_TweenController.PlayTweenGroupForward("TunnelExit", false, true);

            if (m_GameHUD != null)
            {
                // Per-match UI is shown for the normal intro and hidden for the tutorial one.
                m_GameHUD.TogglePerMatchUI(!m_IsFTUV);
            }

            m_TweenGroupIndex = -1;
            m_IntroPlaying = true;
        }

        private void TweenGroupComplete(int lGroup, string lGroupName, TweenGroupController.Direction lDirection)
        {
            if (lGroupName.Equals("TunnelExit") && m_TweenGroupIndex == -1)
            {
                if (m_IsFTUV)
                {
                    SkipIntro();
                }
                else
                {
                    if (m_TweenController.DoesGroupExist("Intro_0"))
                    {
                        m_GameHUD.TogglePerMatchUI(false);
                        m_TweenController.PlayTweenGroupForward("Intro_0", false, true);
                        m_TweenGroupIndex = 0;
                    }
                    else
                    {
                        SkipIntro();
                    }
                }
            }
            else
            {
                // With groups Intro_0 to Intro_2, finishing Intro_2 gives index 3, which does not
                // exist, so Intro_0 plays again.
                ++m_TweenGroupIndex;
                if (!m_TweenController.DoesGroupExist("Intro_" + m_TweenGroupIndex))
                {
                    m_TweenGroupIndex = 0;
                }
                m_TweenController.PlayTweenGroupForward("Intro_" + m_TweenGroupIndex, false, true);
            }
        }

        public void PlayIntro(Action lOnCovered, Action lOnComplete)
        {
            m_IsFTUV = false;
            m_OnComplete = lOnComplete;
            m_OnCovered = lOnCovered;
            SingletonMonoBehaviour<CameraController>.Instance.BeginUse(name, false);
        }

        public void PlayTutorialIntro(Action lOnCovered, Action lOnComplete)
        {
            m_IsFTUV = true;
            m_OnComplete = lOnComplete;
            m_OnCovered = lOnCovered;
            SingletonMonoBehaviour<CameraController>.Instance.BeginUse(name, false);
        }

        /// <summary>
        /// Called while the intro plays, it starts the exit; called afterwards, it clears the
        /// camera behaviour and raises OnSkipIntro.
        /// </summary>
        public void SkipIntro()
        {
            if (m_IntroPlaying)
            {
                m_GameHUD.TogglePerMatchUI(false);
                m_IntroPlaying = false;
                m_TweenController.OnTweenGroupFinished -= TweenGroupComplete;
                if (m_OnComplete != null)
                {
                    // With no completion callback no transition runs, so neither the behaviour
                    // switch nor OnSkipIntro follows from this branch.
                    m_Transitions.PlayTransition(Transitions.eTransitionTypes.HexSheet, OnTransitionCovered, SkipIntroComplete);
                }
            }
            else
            {
                SingletonMonoBehaviour<CameraController>.Instance.ClearCameraBehaviour();
                if (m_OnSkipIntro != null)
                {
                    m_OnSkipIntro();
                }
            }
        }

        private void OnTransitionCovered()
        {
            // Swaps to the follow-on behaviour at the point the transition reports the screen
            // covered.
            SingletonMonoBehaviour<CameraController>.Instance.BeginUse(m_OnCompleteBehaviour, true);

            if (m_OnCovered != null)
            {
                m_OnCovered();
            }
        }

        private void SkipIntroComplete()
        {
            if (m_OnSkipIntro != null)
            {
                m_OnSkipIntro();
            }
            // Reached only through the transition, which starts only when m_OnComplete was
            // non-null.
            m_OnComplete();
        }

    }
}
