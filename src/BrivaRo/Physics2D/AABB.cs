using BrivaRo.Fixed;

namespace BrivaRo.Physics2D
{
    /// <summary>
    /// Axis-aligned box that caches its centre and size; every setter recomputes them so Min, Max,
    /// Position and Size stay consistent.
    /// </summary>
    public struct AABB
    {
        private FpVector2 m_Min;
        private FpVector2 m_Max;

        private FpVector2 m_Position;
        private FpVector2 m_Size;

        public AABB(FpVector2 lMin, FpVector2 lMax)
        {
            m_Min = lMin;
            m_Max = lMax;
            m_Size = m_Max - m_Min;
            // Lerp at one half puts the centre midway, e.g. Min (0,0) and Max (4,2) give Position
            // (2,1) and Size (4,2).
            m_Position = FpVector2.Lerp(lMin, lMax, FpValue.half);
        }

        public AABB(FpValue lMinX, FpValue lMinY, FpValue lMaxX, FpValue lMaxY)
           : this(new FpVector2(lMinX, lMinY), new FpVector2(lMaxX, lMaxY)) { }

        public FpVector2 Min
        {
            get { return m_Min; }
            set
            {
                m_Min = value;
                m_Position = m_Min + (m_Max - m_Min) * 0.5f;
                m_Size = m_Max - m_Min;
            }
        }

        public FpVector2 Max
        {
            get { return m_Max; }
            set
            {
                m_Max = value;
                m_Position = m_Min + (m_Max - m_Min) * 0.5f;
                m_Size = m_Max - m_Min;
            }
        }

        public FpVector2 Position
        {
            get { return m_Position; }
            set
            {
                // Extents are taken before moving so the box keeps its size: a 4 by 2 box moved to
                // (10,10) spans (8,9) to (12,11).
                FpVector2 Extents = (Max - Min) * 0.5f;
                m_Position = value;
                // Each of these setters also recomputes Position and Size, so the assignment to
                // m_Position above is replaced with the same value.
                Min = value - Extents;
                Max = value + Extents;
            }
        }

        //Top Left corner
        public FpVector2 TopLeft
        {
            get { return new FpVector2(m_Min.x, m_Max.y); }
        }

        //Top Right corner
        public FpVector2 TopRight
        {
            get { return m_Max; }
        }

        //Bottom Left corner
        public FpVector2 BottomLeft
        {
            get { return m_Min; }
        }

        //Bottom Right corner
        public FpVector2 BottomRight
        {
            get { return new FpVector2(m_Max.x, m_Min.y); }
        }

        public FpVector2 Size
        {
            get { return m_Size; }
        }

        /// <summary>
        /// Returns the closest point on the bounds
        /// </summary>
        /// <param name="lPoint">The point to clamp</param>
        public FpVector2 ClampWithinBounds(FpVector2 lPoint)
        {
            return new FpVector2(FpMath.Clamp(lPoint.x, Min.x, Max.x), FpMath.Clamp(lPoint.y, Min.y, Max.y));
        }

        ///<summary>
        /// Nearest Point on the bounds boundary
        /// Guaranteed to still be within the bounds
        ///</summary>
        /// <param name="lPoint">The point</param>
        public FpVector2 NearestPointOnBounds(FpVector2 lPoint)
        {
            // A point inside would clamp to itself, so it is pushed out to the nearer edge
            // instead.
            if (Contains(lPoint)) //Inside the bounds and is the nearest point on the edge
            {
                //http://answers.unity3d.com/questions/861719/a-to-clamp-a-sprite-inside-screen-with-borders.html

                FpVector2 Center = lPoint - Position;
                FpVector2 HalfSize = Size * FpValue.half;
                // DeltaExtents is the gap to the x and y edges; the axis with the smaller gap is
                // the one snapped to the boundary.
                FpVector2 DeltaExtents = HalfSize - new FpVector2(FpMath.Abs(Center.x), FpMath.Abs(Center.y));

                if (DeltaExtents.x > DeltaExtents.y)
                {
                    // When Center.y is zero, Sign may return zero and leave the point on the
                    // centre line rather than on an edge.
                    lPoint.y = Position.y + (HalfSize.y * FpMath.Sign(Center.y));
                }
                else
                {
                    lPoint.x = Position.x + (HalfSize.x * FpMath.Sign(Center.x));
                }
                return lPoint;
            }

            //outside of the bounds
            return new FpVector2(FpMath.Clamp(lPoint.x, m_Min.x, m_Max.x), FpMath.Clamp(lPoint.y, m_Min.y, m_Max.y));
        }

        /// <summary>
        /// Returns whether this overlaps with another AABB
        /// </summary>
        /// <param name="lOther">The other AABB</param>
        public bool Overlaps(AABB lOther)
        {
            //https://developer.mozilla.org/en-US/docs/Games/Techniques/3D_collision_detection
            if (Max.x < lOther.Min.x || Min.x > lOther.Max.x) return false;
            // Comparisons are strict, so boxes that only touch at an edge count as overlapping.
            if (Max.y < lOther.Min.y || Min.y > lOther.Max.y) return false;
            return true;
        }

        /// <summary>
        /// Returns whether the Vector is contained in this space
        /// </summary>
        /// <param name="lPoint">The point to check</param>
        public bool Contains(FpVector2 lPoint)
        {
            return lPoint.x >= Min.x && lPoint.x <= Max.x && lPoint.y >= Min.y && lPoint.y <= Max.y;
        }


        ///<summary>
        /// Expands the AABB limits based in the given direction
        ///</summary>
        /// <param name="lExtension">The direction</param>
        public void ExtendAlongDirection(FpVector2 lExtension)
        {
            // Only the side facing the motion grows, so the box covers the start and the end of a
            // move without growing backwards.
            if (lExtension.x > 0)
                m_Max.x += lExtension.x;
            else if (lExtension.x < 0)
                m_Min.x += lExtension.x;

            if (lExtension.y > 0)
                m_Max.y += lExtension.y;
            else if (lExtension.y < 0)
                m_Min.y += lExtension.y;

            // Reassigning through the setters refreshes the cached Position and Size after the raw
            // field edits.
            Max = m_Max;
            Min = m_Min;
        }

        /// <summary>
        /// Square box that tightly encloses a circle of the given radius.
        /// </summary>
        public static AABB CircleBounds(FpVector2 lPosition, FpValue lRadius)
        {
            return new AABB(lPosition - (FpVector2.one * lRadius), lPosition + (FpVector2.one * lRadius));
        }
    }
}
