/*
 * Circle body defined by the centre position and a radius that is never negative. It supplies
 * solid-disc inertia, square bounds and a nearest point on its edge. The radius must be set before
 * the mass, because the inertia uses it.
 */
using BriviRix.FixedMath;
using UnityEngine;

namespace BriviRix.Physics2D
{
    public class PhysicsCircle : PhysicsBody
    {
        private FpValue m_Radius;

        public PhysicsCircle() :
            base()
        {
            SetBodyShape(BodyShape.Circle);
        }

        public Circle PhysicsCollider
        {
            get
            {
                return new Circle(Position, m_Radius);
            }
        }

        public FpValue Radius
        {
            get { return m_Radius; }
            set
            {
                // A negative radius is clamped to zero, and the cached bounds are invalidated.
                m_Radius = FpMath.Max(FpValue.zero, value);
                m_BoundsValid = false;
            }
        }

        public override FpVector2 NearestPointOnBounds(FpVector2 lPosition)
        {
            FpVector2 vec;
            // The point is projected onto the circle's edge. For centre (0, 0), radius 2 and point
            // (3, 4), the direction is (0.6, 0.8), giving (1.2, 1.6).
            vec = lPosition - Position;
            vec = vec.normalized;

            return vec * Radius + Position;
        }

        protected override FpValue CalculateInertia(FpValue mass)
        {
            // Solid-sphere inertia, 2mr²/5, as for the ball: mass 5 and radius 2 give 8.
            FpValue inertia = FpValue.two * mass * m_Radius * m_Radius / (FpValue)5;

            return inertia;
        }

        protected override AABB CalculateBounds()
        {
            // A square with side 2 × radius, centred on the position. Radius 2 at (5, 5) gives (3,
            // 3) to (7, 7).
            return new AABB(
                Position.x - Radius, Position.y - Radius,
                Position.x + Radius, Position.y + Radius);
        }

        public override void DrawDebug(DebugDrawer lDebugDrawer)
        {
            //Set Colour
            if (IsTrigger)
            {
                lDebugDrawer.SetColour(0f, 0f, 1f);
            }
            else
            {
                lDebugDrawer.SetColour(0f, 1f, 0f);
            }

            // The circle is drawn with 32 segments.
            lDebugDrawer.DrawCircle(Position, m_Radius, Rotation, 32);
        }
    }
}
