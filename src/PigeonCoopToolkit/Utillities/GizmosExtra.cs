/*
 * Editor gizmo helpers that draw a circle as a polygon and a line ending in an arrowhead.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Utillities
{
    public static class GizmosExtra
    {
        public static void GizmosDrawCircle(Vector3 position, Vector3 up, float size, int divisions)
        {
            // Turns up 90 degrees about X to get a radius vector of length size.
            Vector3 _perpendicularVector = (Quaternion.Euler(90, 0, 0) * up) * size;
            for (int i = 0; i < divisions; i++)
            {
                // Each step rotates the radius by 360/divisions around up; four divisions draw a
                // square in 90-degree steps.
                Vector3 _newVector = Quaternion.AngleAxis(360f / divisions, up) * _perpendicularVector;
                Gizmos.DrawLine(position + _perpendicularVector, position + _newVector);
                _perpendicularVector = _newVector;
            }
        }

        public static void GizmosDrawArrow(Vector3 from, Vector3 to, float arrowSize)
        {
            Gizmos.DrawLine(from, to);
            Vector3 _lastLine = to - from;
            _lastLine = _lastLine.normalized * arrowSize;
            // Head strokes are the reversed direction rotated plus and minus 45 degrees about Z,
            // so the head lies in the XY plane.
            Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, 45) * _lastLine));
            Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, -45) * _lastLine));
        }
    }
}
