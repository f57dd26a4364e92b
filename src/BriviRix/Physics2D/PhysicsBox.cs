/*
 * Axis-aligned box body whose bounds and collider are built from the centre position and the size
 * alone. Create sets the size before the mass, so the inertia is computed with the real
 * dimensions, and registers the body with the manager last. The inertia uses the solid-rectangle
 * formula.
 */
using BriviRix.FixedMath;
using UnityEngine;

namespace BriviRix.Physics2D
{
    public class PhysicsBox : PhysicsBody
    {
        private FpVector2 m_Size;
        private static readonly FpValue TWELVE = (FpValue)12;

        public PhysicsBox()
        {
            SetBodyShape(BodyShape.Box);
        }

        public static PhysicsBox Create(PhysicsManager lPhysicsManager, FpVector2 lPosition, FpVector2 lSize, FpValue lMass, bool lIsStatic)
        {
            PhysicsBox lNewBox = new PhysicsBox();

            // Size must come before Mass, because the Mass setter calls CalculateInertia, which
            // reads Size.
            lNewBox.Size = lSize;
            lNewBox.Position = lPosition;
            lNewBox.IsStatic = lIsStatic;
            lNewBox.Mass = lMass;

            lNewBox.RegisterPhysicsBody(lPhysicsManager);

            return lNewBox;
        }

        public FpVector2 Size
        {
            get { return m_Size; }
            set
            {
                m_Size = value;
                m_BoundsValid = false;
            }
        }

        public AABB PhysicsCollider
        {
            get
            {
                // For a size of (2, 4) at the origin, the extents are (1, 2), giving min (-1, -2)
                // and max (1, 2). Rotation is not used.
                FpVector2 lExtents = m_Size * FpValue.half;

                FpVector2 lMin = new FpVector2(Position.x - lExtents.x, Position.y - lExtents.y);
                FpVector2 lMax = new FpVector2(Position.x + lExtents.x, Position.y + lExtents.y);

                return new AABB(lMin, lMax);
            }
        }

        protected override FpValue CalculateInertia(FpValue lMass)
        {
            // For mass 12 and size (3, 4): 12 × (9 + 16) / 12 = 25.
            var lInertia = (lMass * (Size.x * Size.x + Size.y * Size.y)) / TWELVE;

            return lInertia;
        }

        protected override AABB CalculateBounds()
        {
            return PhysicsCollider;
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

            AABB lAABB = PhysicsCollider;

            lDebugDrawer.DrawLine(lAABB.TopLeft, lAABB.TopRight);      //Up 
            lDebugDrawer.DrawLine(lAABB.TopRight, lAABB.BottomRight);    //Right
            lDebugDrawer.DrawLine(lAABB.BottomRight, lAABB.BottomLeft);  //Down 
            lDebugDrawer.DrawLine(lAABB.BottomLeft, lAABB.TopLeft);    //Left
        }
    }
}
