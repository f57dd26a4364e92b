/*
 * Camera whose reported transition pose comes from m_Anchor when set, otherwise from its own
 * transform, and which calls a stored completion callback once the tween group it waits on
 * finishes.
 */
using System;
using UnityEngine;

namespace BriviRix
{
    public class CameraBehaviour_TweenedCam : CameraBehaviour
    {
        #region Variables

        [SerializeField]
        private TweenGroupController m_TweenController;

        [SerializeField]
        private float m_MaxTime;

        [SerializeField]
        private Transform m_TeamAScored;

        [SerializeField]
        private Transform m_TeamBScored;

        private string m_TweenGroup;

        private Action m_OnComplete;

        private Vector3 m_NormalTo;
        private Vector3 m_NormalFrom;

        private Transform m_Anchor;

        #endregion
        #region Properties

        public override Vector3 Position { get { return m_Anchor != null ? m_Anchor.position : base.Position; } }

        public override Quaternion Rotation { get { return m_Anchor != null ? m_Anchor.rotation : base.Rotation; } }

        #endregion
        #region Functions

        /// <summary>
        /// Ignores finished groups with another name; after the matching one it clears the callback
        /// and unsubscribes, so the callback runs at most once per subscription.
        /// </summary>
        private void _TweenComplete(int lGroupIndex, string lGroupName, TweenGroupController.Direction lDirection)
        {
            //Check for correct duration event.
            if (m_OnComplete != null && lGroupName.Equals(m_TweenGroup))
            {
                m_OnComplete();
                m_OnComplete = null;
                m_TweenController.OnTweenGroupFinished -= _TweenComplete;
            }
        }

        #endregion
    }
}
