/*
 * Follow camera for replays: it attaches itself to a replay anchor, may take its field of view
 * from that anchor, and swaps culling layers 21 and 22 between BeginUse and EndUse. The puck
 * overload picks a random anchor from those CameraController returns as valid and places the
 * camera there before the base start-up.
 */
using System;
using UnityEngine;

namespace BriviRix
{
    public class CameraBehaviour_Replay : CameraBehaviour_FollowCam
    {
        TweenPosition m_PositionTween;
        private float m_CurrentFovOverride;

        /// <summary>
        /// A zero override, set when the anchor does not ask for one, falls back to the serialized
        /// value.
        /// </summary>
        public override float FOV { get { return m_CurrentFovOverride > 0.0f ? m_CurrentFovOverride : base.FOV; } }

        public override void BeginUse()
        {
            m_PositionTween = GetComponent<TweenPosition>();
            SwapLayers(true);
            base.BeginUse();
        }

        public void BeginUse(Visual.Puck lActivePuck, IBall lBall, Match.PlayerID lPlayerID)
        {
            m_PositionTween = GetComponent<TweenPosition>();

            ReplayCameraAnchor[] lCameras = CameraController.Instance.GetValidReplayCameras(lActivePuck, lBall, lPlayerID);
            // Integer Random.Range excludes the upper bound, so any index into the array can come
            // out.
            int lRand = UnityEngine.Random.Range(0, lCameras.Length);
            SetReplayPosition(lCameras[lRand]);
            SwapLayers(true);
            base.BeginUse();
        }

        private void SwapLayers(bool lReplay)
        {
            if (lReplay)
            {
                // Replay mode hides layer 21 and shows layer 22; leaving replay does the reverse.
                Controller.Camera.cullingMask = Controller.Camera.cullingMask &~ (1 << 21);
                Controller.Camera.cullingMask |= (1 << 22);
            }
            else
            {
                Controller.Camera.cullingMask = Controller.Camera.cullingMask &~ (1 << 22);
                Controller.Camera.cullingMask |= (1 << 21);
            }
        }

        public override void EndUse()
        {
            SwapLayers(false);
            base.EndUse();
        }

        public void SetReplayTarget(Transform lTarget)
        {
            SetTarget(lTarget, lImmediate: false);
        }

        public void SetReplayPosition(ReplayCameraAnchor lAnchor, Transform lInitialTarget = null)
        {
            if (m_PositionTween != null)
            {
                // Stopped so the tween does not move the camera off the anchor.
                m_PositionTween.enabled = false;
            }

            transform.parent = lAnchor.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            m_CurrentFovOverride = lAnchor.OverrideFov ? lAnchor.Fov : 0.0f;
            m_FollowRotation = lAnchor.AllowRotation;

            if (lInitialTarget != null)
            {
                SetTarget(lInitialTarget, lImmediate: true);
            }
        }
    }
}
