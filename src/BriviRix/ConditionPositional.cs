/*
 * Tests a position, supplied by a subclass, against one threshold on the world X axis, the Z axis
 * or both. When the object is selected in the editor, it draws the threshold as a line with arrows
 * pointing to the side that passes. Subclasses choose the gizmo colour by overriding Colour.
 */
using BriviRix.FixedMath;
using UnityEngine;

namespace BriviRix
{
    public abstract class ConditionPositional : CameraCondition
    {
        public enum ThresholdAxis { X, Z, Both }

        private const int
            ARROW_COUNT = 16;
        private const int
            LINE_HALF = 20;
        private const float
            ARROW_SIZE = 3.0f;


        [SerializeField]
        private ThresholdRule
            m_Rule;
        [SerializeField]
        private float
            m_Threshold;
        [SerializeField]
        private ThresholdAxis
            m_Axis;

        protected virtual Color Colour
        {
            get
            {
                return Color.white;
            }
        }

        /// <summary>
        /// GreaterThan is inclusive and LessThan strict, so a value exactly on the threshold passes
        /// GreaterThan. Both applies the one threshold to each axis and needs both to pass:
        /// threshold 2, GreaterThan, position (3, 0, 1) fails because z is 1.
        /// </summary>
        protected bool _PositionValid(Vector3 lPosition)
        {
            switch (m_Axis)
            {
                case ThresholdAxis.X:
                    if (m_Rule == ThresholdRule.GreaterThan)
                        return lPosition.x >= m_Threshold;
                    else
                        return lPosition.x < m_Threshold;
                case ThresholdAxis.Z:
                    if (m_Rule == ThresholdRule.GreaterThan)
                        return lPosition.z >= m_Threshold;
                    else
                        return lPosition.z < m_Threshold;
                case ThresholdAxis.Both:
                    if (m_Rule == ThresholdRule.GreaterThan)
                        return lPosition.x >= m_Threshold && lPosition.z >= m_Threshold;
                    else
                        return lPosition.x < m_Threshold && lPosition.z < m_Threshold;
            }
            return false;
        }

        private void OnDrawGizmosSelected()
        {
            switch (m_Axis)
            {
                case ThresholdAxis.X:
                    _DrawThresholdX();
                    break;
                case ThresholdAxis.Z:
                    _DrawThresholdZ();
                    break;
                case ThresholdAxis.Both:
                    _DrawThresholdX();
                    _DrawThresholdZ();
                    break;
            }
        }

        protected void _DrawThresholdX()
        {
            var tmp = Gizmos.color;
            Gizmos.color = Colour;

            // The line runs 40 units along Z at x equal to the threshold, at height 0.
            var start = new Vector3(m_Threshold, 0, -LINE_HALF);
            var end = new Vector3(m_Threshold, 0, LINE_HALF);

            Gizmos.DrawLine(start, end);

            // Sixteen arrows at i/16 along the line, from the start up to but not including the
            // end.
            for (int i = 0; i < ARROW_COUNT; i++)
            {
                // Arrows point toward larger x for GreaterThan, which is the passing side.
                DrawArrow.Gizmo(Vector3.Lerp(start, end, i / (float)ARROW_COUNT), m_Rule == ThresholdRule.GreaterThan ? Vector3.right : Vector3.left, ARROW_SIZE);
            }

            // The previous gizmo colour is restored for other drawing code.
            Gizmos.color = tmp;
        }

        protected void _DrawThresholdZ()
        {
            var tmp = Gizmos.color;
            Gizmos.color = Colour;

            var start = new Vector3(-LINE_HALF, 0, m_Threshold);
            var end = new Vector3(LINE_HALF, 0, m_Threshold);

            Gizmos.DrawLine(start, end);

            for (int i = 0; i < ARROW_COUNT; i++)
            {
                DrawArrow.Gizmo(Vector3.Lerp(start, end, i / (float)ARROW_COUNT), m_Rule == ThresholdRule.GreaterThan ? Vector3.forward : Vector3.back, ARROW_SIZE);
            }
            Gizmos.color = tmp;
        }
    }
}
