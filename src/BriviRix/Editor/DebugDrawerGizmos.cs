/*
 * Draws physics debug shapes, given as fixed-point 2D coordinates, as Unity gizmo lines on the
 * ground plane, where 2D x becomes world x, 2D y becomes world z and height is 0. Begin saves the
 * gizmo matrix and colour and switches to the identity matrix, so points land at their world
 * positions. End restores both, so drawing calls belong between the two, and each Begin needs a
 * matching End.
 */
using BriviRix.FixedMath;
using BriviRix.Physics2D;
using UnityEngine;

namespace BriviRix.Editor
{
    public class DebugDrawerGizmos : DebugDrawer
    {
        private Matrix4x4 m_PrevMatrix;
        private Color m_PrevColor;

        public override void Begin()
        {
            m_PrevMatrix = Gizmos.matrix;
            m_PrevColor = Gizmos.color;
            Gizmos.matrix = Matrix4x4.identity;
        }

        public override void End()
        {
            Gizmos.matrix = m_PrevMatrix;
            Gizmos.color = m_PrevColor;
        }

        public override void SetColour(float r, float g, float b)
        {
            Gizmos.color = new Color(r, g, b);
        }

        public override void DrawLine(FpVector2 p0, FpVector2 p1)
        {
            Vector3 p0_ = new Vector3((float)p0.x, 0, (float)p0.y);
            Vector3 p1_ = new Vector3((float)p1.x, 0, (float)p1.y);
            Gizmos.DrawLine(p0_, p1_);
        }

        public override void DrawCircle(FpVector2 lPosition, FpValue lRadius, FpValue lRotation, int lSegments)
        {
            // Rotation comes in degrees. It is converted to radians and negated, so a positive
            // value turns the start point the other way from the cos/sin sense on the x–z plane.
            float angle = (float)lRotation * Mathf.Deg2Rad * -1;

            // Holds one vertex per segment, so lSegments must be at least 1: with 0 the array is
            // empty and the closing line below reads index -1.
            Vector3[] vertices = new Vector3[lSegments];
            Vector3 position = new Vector3((float)lPosition.x, 0, (float)lPosition.y);
            float _2pi = Mathf.PI * 2f;
            float deltaAngle = _2pi / lSegments;

            float startAngle = angle;
            float lradius = (float)lRadius;

            for (int i = 0; i < lSegments; i++)
            {
                float radians = startAngle + deltaAngle * i;
                vertices[i] = position + Quaternion.identity
                    * new Vector3(Mathf.Cos(radians), 0, Mathf.Sin(radians)) * lradius;
            }

            for (int i = 1; i < vertices.Length; i++)
            {
                Gizmos.DrawLine(vertices[i - 1], vertices[i]);
            }

            Gizmos.DrawLine(vertices[vertices.Length - 1], vertices[0]);
            // Draws a spoke from the centre to the first vertex so the rotation can be seen. For
            // example, 4 segments at rotation 90 put the vertices at -90°, 0°, 90° and 180°, and
            // the spoke points along -z.
            Gizmos.DrawLine(position, position + new Vector3(Mathf.Cos(startAngle), 0, Mathf.Sin(startAngle)) * lradius);
        }
    }
}
