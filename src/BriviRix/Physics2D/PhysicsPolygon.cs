using BriviRix.FixedMath;
using UnityEngine;

namespace BriviRix.Physics2D
{
    /// <summary>
    /// Polygon body built from a vertex array and a closed flag. Continuous collision mode is not
    /// supported, and the constructor switches it to Discrete. There is no inertia override, so the
    /// base value of one is used.
    /// </summary>
    public class PhysicsPolygon : PhysicsBody
    {
        private FpVector2[] m_Vertices;
        private bool m_Closed;

        public PhysicsPolygon(FpVector2[] lVertices, bool lClosed) :
            base()
        {
            // The caller's array is kept as it is, not copied, so later edits to it change this
            // body.
            m_Vertices = lVertices;
            m_Closed = lClosed;

            SetBodyShape(BodyShape.Polygon);
            
            // This runs at construction time. Whatever mode the field holds at that point,
            // Continuous is replaced by Discrete.
            if(CollisionMode == PhysicsManager.eCollisionMode.Continuous)
            {
                Logging.Debug.LogWarning("Continuous Collision mode not supported for PhysicsPolygon type, swapping to Discrete.");
                m_CollisionMode = PhysicsManager.eCollisionMode.Discrete;
            }
        }

        public Polygon PhysicsCollider
        {
            get
            {
                // A new Polygon is built on every read. The bounds come from it when the cache is
                // invalid.
                return new Polygon(Position, m_Vertices, m_Closed);
            }
        }

        protected override AABB CalculateBounds()
        {
            return PhysicsCollider.Bounds;
        }

        public override void DrawDebug(DebugDrawer lDebugDrawer)
        {
            // Set Colour
            if (IsTrigger)
            {
                lDebugDrawer.SetColour(0f, 0f, 1f);
            }
            else
            {
                lDebugDrawer.SetColour(0f, 1f, 0f);
            }

            for (int i = 1; i < m_Vertices.Length; i++)
            {
                lDebugDrawer.DrawLine(m_Vertices[i - 1], m_Vertices[i]);
            }
            // The closing edge from the last vertex back to the first is drawn whatever m_Closed
            // holds.
            lDebugDrawer.DrawLine(m_Vertices[m_Vertices.Length - 1], m_Vertices[0]);
        }
    }
}
