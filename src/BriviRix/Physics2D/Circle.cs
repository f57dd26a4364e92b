/*
 * Fixed-point circle that caches its squared radius next to the radius, updating it in the
 * constructor and in the Radius setter, so the overlap test can compare squared lengths without a
 * square root.
 */
using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    public struct Circle
    {
        private FpVector2 m_Position;
        private FpValue m_Radius;
        /// <summary>
        /// Only writable through the constructor and the Radius setter, which keeps it equal to
        /// m_Radius squared.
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
            get
            {
                return m_Position;
            }

            set
            {
                m_Position = value;
            }
        }

        public FpValue Radius
        {
            get
            {
                return m_Radius;
            }

            set
            {
                m_Radius = value;
                m_RadiusSquared = m_Radius * m_Radius;
            }
        }

        public FpValue RadiusSquared
        {
            get
            {
                return m_RadiusSquared;
            }
        }

        /// <summary>
        /// Get the point on the circle furthest along the specified normal.
        /// </summary>
        /// <param name="lVector"></param>
        /// <returns></returns>
        public FpVector2 GetSupportPoint(FpVector2 lVector)
        {
            // The direction is normalized first, so only its direction matters and the point lies
            // exactly one radius from the center.
            return m_Position + lVector.normalized * Radius;
        }

        /// <summary>
        /// Check if this circle overlaps another.
        /// </summary>
        /// <param name="lOther"></param>
        /// <returns></returns>
        public bool Overlaps(Circle lOther)
        {
            FpVector2 distance = Position - lOther.Position;
            FpValue radiusSum = Radius + lOther.Radius;

            // Squared distance is compared with the squared radius sum, and touching counts as
            // overlap: centers (0,0) and (3,4) with radii 2 and 3 give 25 <= 25, which is true.
            return distance.sqrMagnitude <= radiusSum * radiusSum;
        }

        /// <summary>
        /// Create an AABB out of this circle's bounds.
        /// </summary>
        /// <returns></returns>
        private AABB CalculateBounds()
        {
            FpValue radius = Radius;

            FpVector2 min = new FpVector2(Position.x - radius, Position.y - radius);
            FpVector2 max = new FpVector2(Position.x + radius, Position.y + radius);

            // The initializer runs the Min setter and then the Max setter, so the cached Position
            // and Size are final once Max is set.
            return new AABB() { Min = min, Max = max };
        }
    }
}
