using BriviRix.Visual;
using UnityEngine;

namespace BriviRix
{
    public abstract class CameraCondition : MonoBehaviour
    {
        public abstract bool ConditionValid(Puck lActivePuck, IBall m_Ball, Match.PlayerID lTeamScored);
        public enum ThresholdRule {
        LessThan,
        GreaterThan
        }

        protected void DrawLabel(Vector3 lPosition, string lLabel)
        {
#if UNITY_EDITOR && UNITY_PUT_NAMES_ON_CAMERA_ANCHORS

            UnityEditor.Handles.color = Color.black;
            UnityEditor.Handles.Label(lPosition, lLabel);
#endif
        }

        public float ReturnFloatValue(int lRawValue)
        {
            long one = 1L << 16;
            return (float)((double)lRawValue * ((double)1 / one));
        }
    }
}
