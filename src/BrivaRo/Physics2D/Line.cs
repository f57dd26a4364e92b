using BrivaRo.Fixed;

namespace BrivaRo.Physics2D
{
    /// <summary>
    /// Line segment from A to B with its direction and normal cached by _Refresh whenever an
    /// endpoint changes.
    /// </summary>
    public struct Line
    {
        private FpVector2 m_PointA;
        private FpVector2 m_PointB;
        private FpVector2 m_Position;

        public Line(FpVector2 lPosition, FpValue lLength, FpValue lRotation)
        {
            m_Position = lPosition;

            FpValue Angle = FpMath.DegreesToRadians(lRotation);
            // A quarter turn is removed so that a rotation of zero lays the segment along the x
            // axis.
            Angle -= FpMath.HalfPI;

            FpValue CosAngle = FpMath.Cos(Angle);
            FpValue SinAngle = FpMath.Sin(Angle);

            // Each endpoint sits half the length from the centre, e.g. length 4 puts A and B 2
            // units either side of lPosition.
            m_PointA = lPosition + new FpVector2(SinAngle, CosAngle) * (lLength * FpValue.half);

            // Adding PI points the opposite way, so B mirrors A across the centre.
            Angle = Angle + FpMath.PI;

            CosAngle = FpMath.Cos(Angle);
            SinAngle = FpMath.Sin(Angle);

            m_PointB = lPosition + new FpVector2(SinAngle, CosAngle) * (lLength * FpValue.half);

            // A struct constructor must assign every auto-property before an instance method such
            // as _Refresh can be called.
            AB = FpVector2.zero;
            Normal = FpVector2.zero;
            UnitNormal = FpVector2.zero;
            UnitAB = FpVector2.zero;

            _Refresh();
        }

        public Line(FpVector2 lPointA, FpVector2 lPointB)
        {
            m_PointA = lPointA;
            m_PointB = lPointB;
            // The centre is the midpoint of A and B.
            m_Position = m_PointA + (m_PointB - m_PointA) * FpValue.half;

            AB = FpVector2.zero;
            Normal = FpVector2.zero;
            UnitNormal = FpVector2.zero;
            UnitAB = FpVector2.zero;

            _Refresh();
        }

        public FpVector2 A
        {
            get { return m_PointA; }
            set
            {
                // The A and B setters move m_Position to the new midpoint of A and B.
                m_PointA = value;
                m_Position = m_PointA + (m_PointB - m_PointA) * FpValue.half;
                _Refresh();
            }
        }

        public FpVector2 B
        {
            get { return m_PointB; }
            set
            {
                m_PointB = value;
                m_Position = m_PointA + (m_PointB - m_PointA) * FpValue.half;
                _Refresh();
            }
        }

        public FpVector2 Position
        {
            get { return m_Position; }
            set
            {
                // Moving the centre shifts both endpoints by the same delta, so AB and the normals
                // keep their values.
                FpVector2 PositionDelta = value - m_Position;
                m_Position = value;
                m_PointA += PositionDelta;
                m_PointB += PositionDelta;
            }
        }






        /// <summary>
        /// The Point B - Point A (the direction/magnitude of the Line)
        /// </summary>
        public FpVector2 AB { get; private set; }

        /// <summary>
        /// The unit direction/magnitude of the Line
        /// </summary>
        public FpVector2 UnitAB { get; private set; }

        /// <summary>
        /// The line normal vector. Points towards positive y
        /// </summary>
        public FpVector2 Normal { get; private set; }

        /// <summary>
        /// The line unit normal vector. Points towards positive y
        /// </summary>
        public FpVector2 UnitNormal { get; private set; }

        /// <summary>
        /// Calculates the closest point on the line to the target point
        /// </summary>
        ///<param name="lPoint">The target point to find the closest point on the line </param> 
        public FpVector2 GetClosestPointOnLine(FpVector2 lPoint)
        {
            // The projection is divided by the squared length, giving 0 at A and 1 at B; a
            // zero-length segment makes this a division by zero.
            FpValue LineDot = FpVector2.Dot(lPoint - A, AB) / AB.sqrMagnitude;
            if (LineDot < FpValue.zero)
                return A;
            if (LineDot > FpValue.one)
                return B;
            return A + AB * LineDot;
        }

        /// <summary>
        /// Calculates the total distance to the line
        /// </summary>
        ///<param name="lPoint">The point from which we are checking</param> 
        public FpValue DistanceToLine(FpVector2 lPoint)
        {
            // This is the Euclidean distance to the closest point on the segment.
            return (lPoint - GetClosestPointOnLine(lPoint)).magnitude;
        }

        /// <summary>
        /// Recalculates the normal and AB
        /// </summary>
        private void _Refresh()
        {
            FpVector2 dif = B - A;
            // Rotating AB a quarter turn counter-clockwise gives the normal, e.g. AB (1,0) gives
            // (0,1).
            Normal = new FpVector2(-dif.y, dif.x);
            UnitNormal = Normal.normalized;
            AB = m_PointB - m_PointA;
            UnitAB = AB.normalized;
        }






        /// <summary>
        /// Returns whether this point id within a Line using it's collinearity as detection
        /// </summary>
        /// <param name="lPoint">The point to check</param>
        /// <param name="lLine">The line the check</param>
        public static bool IsPointWithinLine(FpVector2 lPoint, Line lLine)
        {
            return IsPointWithinLine(lPoint, lLine.A, lLine.B);
        }

        /// <summary>
        /// Returns whether this point id within a Line using it's collinearity as detection
        /// </summary>
        /// <param name="lPoint">The point to check</param>
        /// <param name="lLineStart">The start of the line to check</param>
        /// <param name="lLineEnd">The end of the line to check</param>
        public static bool IsPointWithinLine(FpVector2 lPoint, FpVector2 lLineStart, FpVector2 lLineEnd)
        {
            FpValue DistanceToStart = (lPoint - lLineStart).magnitude;
            FpValue DistanceToEnd = (lPoint - lLineEnd).magnitude;
            FpValue Length = (lLineEnd - lLineStart).magnitude;

            // On the segment the two distances add up to its length; points off the segment or
            // beyond either end give a larger sum.
            return FpMath.Approximately(DistanceToStart + DistanceToEnd, Length);
        }
    }
}
