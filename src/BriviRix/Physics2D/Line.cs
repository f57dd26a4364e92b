using BriviRix.Physics2D.Logging;

using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    public struct Line
    {
        // Private member fields.
        private FpVector2 m_PointA;
        private FpVector2 m_PointB;
        private FpVector2 m_Position;

        /// <summary>
        /// The rotation is in degrees and the segment is centred on lPosition. A is half the length
        /// one way, and B is reached by turning a further PI.
        /// </summary>
        public Line(FpVector2 lPosition, FpValue lLength, FpValue lRotation)
        {
            // A struct constructor must assign every field before calling a method, so the whole
            // value is first reset to default.
            this = new Line();
            m_Position = lPosition;

            FpValue radRotation = FpMath.DegreesToRadians(lRotation);
            radRotation -= FpMath.HalfPI;

            FpValue cosR = FpMath.Cos(radRotation);
            FpValue sinR = FpMath.Sin(radRotation);

            // Components are laid out as (sin, cos) of the angle minus a quarter turn. For
            // example, a rotation of 0 puts A at position plus (-L/2, 0).
            m_PointA = lPosition + new FpVector2(sinR, cosR) * (lLength * FpValue.half);

            radRotation += FpMath.PI;
            cosR = FpMath.Cos(radRotation);
            sinR = FpMath.Sin(radRotation);

            m_PointB = lPosition + new FpVector2(sinR, cosR) * (lLength * FpValue.half);

            AB = FpVector2.zero;
            Normal = FpVector2.zero;
            UnitNormal = FpVector2.zero;
            UnitAB = FpVector2.zero;

            _Refresh();
        }

        public Line(FpVector2 lPointA, FpVector2 lPointB)
        {
            this = new Line();
            m_PointA = lPointA;
            m_PointB = lPointB;
            m_Position = m_PointA + (m_PointB - m_PointA) * FpValue.half;

            AB = FpVector2.zero;
            Normal = FpVector2.zero;
            UnitNormal = FpVector2.zero;
            UnitAB = FpVector2.zero;

            _Refresh();
        }

        // Public properties.
        public FpVector2 A
        {
            get
            {
                return m_PointA;
            }

            set
            {
                m_PointA = value;
                m_Position = m_PointA + (m_PointB - m_PointA) * FpValue.half;
                _Refresh();
            }
        }
        public FpVector2 B
        {
            get
            {
                return m_PointB;
            }

            set
            {
                m_PointB = value;
                m_Position = m_PointA + (m_PointB - m_PointA) * FpValue.half;
                _Refresh();
            }
        }

        public FpVector2 Position
        {
            get
            {
                return m_Position;
            }

            set
            {
                // Both ends move by the same offset. The derived vectors depend only on B - A, so
                // no refresh is needed.
                FpVector2 delta = value - m_Position;
                m_Position = value;
                m_PointA += delta;
                m_PointB += delta;
            }
        }

        public FpVector2 AB
        {
            get;
            private set;
        }

        public FpVector2 UnitAB
        {
            get;
            private set;
        }

        public FpVector2 Normal
        {
            get;
            private set;
        }

        public FpVector2 UnitNormal
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the closest point on the line to the given point.
        /// </summary>
        /// <param name="lPoint"></param>
        /// <returns></returns>
        public FpVector2 GetClosestPointOnLine(FpVector2 lPoint)
        {
            // Calculate project of point onto line, clamp result to keep within same extents as line segment.
            FpValue dot = FpVector2.Dot(lPoint - A, AB) / (AB.sqrMagnitude);
            if (dot < FpValue.zero)
            {
                return A;
            }
            else if (dot > FpValue.one)
            {
                return B;
            }

            return A + AB * dot;
        }

        /// <summary>
        /// Calculate the distance from a point to the closest point on the line.
        /// </summary>
        /// <param name="lPoint"></param>
        /// <returns></returns>
        public FpValue DistanceToLine(FpVector2 lPoint)
        {
            FpVector2 closest = GetClosestPointOnLine(lPoint);
            return (lPoint - closest).magnitude;
        }

        /// <summary>
        /// Calculates all the secondary variables of the line based on the primary variables.
        /// </summary>
        private void _Refresh()
        {
            FpVector2 line = B - A;
            // The normal is AB turned a quarter turn counter-clockwise, with the same length as
            // AB.
            Normal = new FpVector2(-line.y, line.x);
            UnitNormal = Normal.normalized;
            AB = m_PointB - m_PointA;
            UnitAB = AB.normalized;
        }

        /// <summary>
        /// Check if the provided point lies within the provided line.
        /// </summary>
        /// <param name="lPoint"></param>
        /// <param name="lLine"></param>
        /// <returns></returns>
        public static bool IsPointWithinLine(FpVector2 lPoint, Line lLine)
        {
            return IsPointWithinLine(lPoint, lLine.A, lLine.B);
        }

        /// <summary>
        /// Check if the point `p` lies within the line formed by `p1` and `p2`.
        /// To do so, check to see if the distance from `p` to `p1` plus the distance of `p` to `p2` is equal to the distance from `p1` to `p2`.
        /// </summary>
        /// <param name="lPoint"></param>
        /// <param name="lLineStart"></param>
        /// <param name="lLineEnd"></param>
        /// <returns></returns>
        public static bool IsPointWithinLine(FpVector2 lPoint, FpVector2 lLineStart, FpVector2 lLineEnd)
        {
            FpValue dist1 = (lPoint - lLineStart).magnitude;
            FpValue dist2 = (lPoint - lLineEnd).magnitude;
            FpValue lineDist = (lLineEnd - lLineStart).magnitude;

            // The point lies on the segment when the two distances add up to the segment length,
            // within FpMath tolerance. For example, the midpoint of a segment of length 4 gives 2
            // + 2.
            return FpMath.Approximately(dist1 + dist2, lineDist);
        }
    }
}
