/*
 * Marks a replay camera position with its rotation-follow and field-of-view override settings, and
 * decides from the CameraCondition components on it and its children whether it suits a shot.
 * RefreshConditions must run before IsCameraValidForShot, since the conditions array stays null
 * until then.
 */
using UnityEngine;
using BriviRix.Visual;
namespace BriviRix
{
    public class ReplayCameraAnchor : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Should camera allow rotation follow when this anchor is targeted.")]
        bool m_AllowRotation = false;

        [SerializeField]
        [Tooltip("Should this anchor override the default fov of the camera behaviour.")]
        bool m_OverrideFov = false;

        /// <summary>
        /// Read only when OverrideFov is true.
        /// </summary>
        [SerializeField]
        [Tooltip("If fov override active, what fov should be used.")]
        float m_Fov = 0.0f;

        public bool AllowRotation
        {
            get
            {
                return m_AllowRotation;
            }
        }
        public bool OverrideFov
        {
            get
            {
                return m_OverrideFov;
            }
        }
        public float Fov
        {
            get
            { return m_Fov; }
        }

        private CameraCondition[]
            m_Conditions;

        /// <summary>
        /// Refresh the tick box conditions required to activate this camera.
        /// </summary>
        public void RefreshConditions()
        {
            // Only active conditions are found, including ones on this object.
            m_Conditions = GetComponentsInChildren<CameraCondition>();
        }

        /// <summary>
        /// Check whether this camera is valid to be used given the parameters of the last successful shot.
        /// </summary>
        public bool IsCameraValidForShot(Puck lActivePuck, IBall m_Ball, Match.PlayerID lScoringTeam)
        {
            bool
                lResult = true;

            // Stops at the first failing condition; with no conditions the anchor is valid.
            for (int i = 0; i < m_Conditions.Length; i++)
            {
                if (!m_Conditions[i].ConditionValid(lActivePuck,m_Ball, lScoringTeam))
                {
                    lResult = false;
                    break;
                }
            }
            return lResult;
        }

    }
}
