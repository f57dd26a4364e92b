/*
 * Base for camera conditions that accept a world position when it lies on one side of m_Threshold
 * along X, Z or both. Subclasses choose the position, pass it to _PositionValid and may override
 * Colour. When the object is selected in the editor, the threshold is drawn as a line with arrows
 * pointing toward the accepted side, once per axis tested.
 */
using UnityEngine;

public abstract class ConditionPositional : CameraCondition 
{
    public enum ThresholdAxis
    {
        X,
        Z,
        Both,
    }

    const int ARROW_COUNT = 16;
    const float ARROW_SIZE = 3f;
    const int LINE_HALF = 20;

    [SerializeField]
    ThresholdRule m_Rule;

    [SerializeField]
    float m_Threshold;

    [SerializeField]
    ThresholdAxis m_Axis;

    protected virtual Color Colour
    {
        get { return Color.white; }
    }

    /// <summary>
    /// Y is never compared. Both requires the two components to agree: with threshold 5 and
    /// GreaterThan, (6, 0, 7) passes but (6, 0, 4) fails; with the other rule both must be below 5.
    /// An axis value outside the enum returns false.
    /// </summary>
    protected bool _PositionValid(Vector3 lPosition)
    {
        switch(m_Axis)
        {
            case ThresholdAxis.X:
                return (m_Rule == ThresholdRule.GreaterThan) ? lPosition.x >= m_Threshold : lPosition.x < m_Threshold; 
            case ThresholdAxis.Z:
                return (m_Rule == ThresholdRule.GreaterThan) ? lPosition.z >= m_Threshold : lPosition.z < m_Threshold;
            case ThresholdAxis.Both:
                return (m_Rule == ThresholdRule.GreaterThan) ? (lPosition.x >= m_Threshold) && (lPosition.z >= m_Threshold) : (lPosition.x < m_Threshold) && (lPosition.z < m_Threshold);
        }
        
        return false;
    }

    void OnDrawGizmosSelected()
    {
        switch(m_Axis)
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
        // The caller's gizmo colour is saved and restored at the end, so the Colour override does
        // not leak into other gizmo drawing.
        Color oldColour = Gizmos.color;

        Gizmos.color = Colour;
        // The line spans LINE_HALF either side of the origin, 40 units in all, at x = m_Threshold.
        Vector3 start = new Vector3(m_Threshold, 0, -LINE_HALF);
        Vector3 end = new Vector3(m_Threshold, 0, LINE_HALF);
        Gizmos.DrawLine(start, end);
        // Arrows sit at i/16 of the way along the line, so the first is at the start and the last
        // at 15/16, one step short of the end; they point +X for GreaterThan and -X otherwise.
        for(int i = 0; i < ARROW_COUNT; ++i)
        {
            DrawArrow.Gizmo(Vector3.Lerp(start, end, (float)i/ARROW_COUNT), (m_Rule == ThresholdRule.GreaterThan) ? Vector3.right : Vector3.left, ARROW_SIZE);
        }

        Gizmos.color = oldColour;
    }

    protected void _DrawThresholdZ()
    {
        Color oldColour = Gizmos.color;

        Gizmos.color = Colour;
        Vector3 start = new Vector3(-LINE_HALF, 0, m_Threshold);
        Vector3 end = new Vector3(LINE_HALF, 0, m_Threshold);
        Gizmos.DrawLine(start, end);
        for(int i = 0; i < ARROW_COUNT; ++i)
        {
            DrawArrow.Gizmo(Vector3.Lerp(start, end, (float)i/ARROW_COUNT), (m_Rule == ThresholdRule.GreaterThan) ? Vector3.forward : Vector3.back, ARROW_SIZE);
        }

        Gizmos.color = oldColour;
    }
}
