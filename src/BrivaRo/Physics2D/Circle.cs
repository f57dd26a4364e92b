/*
 * Stores a fixed-point circle as a centre and a radius, with the squared radius cached so overlap
 * tests need no square root; it answers support-point and circle-circle overlap queries and can
 * build its own bounding box.
 */
using BrivaRo.Fixed;

namespace BrivaRo.Physics2D
{
    public struct Circle
    {
        private FpVector2 m_Position;
        private FpValue m_Radius;

        /// <summary>
        /// Kept equal to m_Radius squared by both the constructor and the Radius setter; writing
        /// Position leaves it alone.
        /// </summary>
        private FpValue m_RadiusSquared;

        public Circle(FpVector2 lPosition, FpValue lRadius)
        {
            m_Position = lPosition;
            m_Radius = lRadius;
            m_RadiusSquared = m_Radius * m_Radius;
        }

        public FpVector2 Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        public FpValue Radius
        {
            get { return m_Radius; }
            set
            {
                m_Radius = value;
                m_RadiusSquared = m_Radius * m_Radius;
            }
        }

        public FpValue RadiusSquared
        {
            get { return m_RadiusSquared; }
        }

        /// <summary>
        /// Returns the point on the circle furthest in this direction
        /// </summary>
        /// <param name="lVector">The direction to project towards</param>
        public FpVector2 GetSupportPoint(FpVector2 lVector)
        {
            return m_Position + lVector.normalized * Radius;
        }

        /// <summary>
        /// Returns whether this circle is overlapping with the Other one.
        /// </summary>
        /// <param name="lOther">The other circle</param>
        public bool Overlaps(Circle lOther)
        {
            FpVector2 lDis = Position - lOther.Position;
            FpValue lRadius = Radius + lOther.Radius;

            // Compares squared distance with the squared sum of radii, so touching counts as
            // overlap: centres 3 and 4 apart give 25, radii 2 and 3 give 5 * 5 = 25, and 25 <= 25
            // is true.
            return lDis.sqrMagnitude <= lRadius * lRadius;
        }

        private AABB CalculateBounds()
        {
            FpValue r = Radius;
            FpVector2 min = new FpVector2(Position.x - r, Position.y - r);
            FpVector2 max = new FpVector2(Position.x + r, Position.y + r);
            // The Min setter runs first against a default Max, but the Max setter then recomputes
            // Position and Size, so the result matches the two-argument constructor.
            return new AABB { Min = min, Max = max };
        }
    }
}
