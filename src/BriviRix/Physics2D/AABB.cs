/*
 * Axis-aligned rectangle in fixed-point coordinates that stores its two corners plus a cached
 * center and size. Each constructor and setter recomputes the center and size from Min and Max, so
 * the four fields stay in step. The corner names put Max.y at the top. The queries (clamping,
 * nearest boundary point, overlap and containment) all treat the edges as inclusive.
 * ExtendAlongDirection grows one side per axis in place.
 */
using System;

using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    [Serializable]
    public struct AABB
    {
        private FpVector2 m_Min;
        private FpVector2 m_Max;
        /// <summary>
        /// Cached center, kept at the midpoint of m_Min and m_Max by every writer.
        /// </summary>
        private FpVector2 m_Position;
        /// <summary>
        /// Cached width and height, equal to m_Max minus m_Min.
        /// </summary>
        private FpVector2 m_Size;

        public AABB(FpVector2 lMin, FpVector2 lMax)
        {
            m_Min = lMin;
            m_Max = lMax;
            m_Size = m_Max - m_Min;
            // Lerp at one half yields the midpoint, so corners (0,0) and (4,2) give a center of
            // (2,1) and a size of (4,2).
            m_Position = FpVector2.Lerp(lMin, lMax, FpValue.half);
        }

        public AABB(FpValue lMinX, FpValue lMinY, FpValue lMaxX, FpValue lMaxY) 
            : this(new FpVector2(lMinX, lMinY), new FpVector2(lMaxX, lMaxY))
        { }

        public FpVector2 Min
        {
            get
            {
                return m_Min;
            }

            set
            {
                m_Min = value;
                m_Position = m_Min + (m_Max - m_Min) * FpValue.half;
                m_Size = m_Max - m_Min;
            }
        }

        public FpVector2 Max
        {
            get
            {
                return m_Max;
            }

            set
            {
                m_Max = value;
                m_Position = m_Min + (m_Max - m_Min) * FpValue.half;
                m_Size = m_Max - m_Min;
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
                // The half-size is captured before moving so the box keeps its size: (0,0)-(4,2)
                // moved to (10,10) becomes (8,9)-(12,11).
                FpVector2 extents = (Max - Min) * FpValue.half;
                m_Position = value;
                // Each of these setters recomputes m_Position from the current pair, so after both
                // run it equals value again.
                Min = value - extents;
                Max = value + extents;
            }
        }

        public FpVector2 TopLeft
        {
            get
            {
                return new FpVector2(m_Min.x, m_Max.y);
            }
        }

        public FpVector2 TopRight
        {
            get
            {
                return m_Max;
            }
        }

        public FpVector2 BottomLeft
        {
            get
            {
                return m_Min;
            }
        }

        public FpVector2 BottomRight
        {
            get
            {
                return new FpVector2(m_Max.x, m_Min.y);
            }
        }

        public FpVector2 Size
        {
            get
            {
                return m_Size;
            }
        }

        /// <summary>
        /// Clamp a position to be within this AABB.
        /// </summary>
        /// <param name="lPoint"></param>
        /// <returns></returns>
        public FpVector2 ClampWithinBounds(FpVector2 lPoint)
        {
            return new FpVector2(
                FpMath.Clamp(lPoint.x, Min.x, Max.x),
                FpMath.Clamp(lPoint.y, Min.y, Max.y));
        }

        /// <summary>
        /// Find the nearest point on this box to the given position.
        /// Inspired by: http://www.gamedev.net/topic/538874-collision-diagonal-aabb-and-point/page__whichpage__1#entry4419728
        /// </summary>
        /// <param name="lPoint"></param>
        /// <returns></returns>
        public FpVector2 NearestPointOnBounds(FpVector2 lPoint)
        {
            // If the point isn't within the box, return point clamped within this box.
            // This check should be done in the computation below, but saves time.
            if (Contains(lPoint))
            {
                FpVector2 delta = lPoint - this.Position;
                FpVector2 extents = Size * FpValue.half;
                // Overlap per axis is how far the point sits from the nearer edge on that axis;
                // the smaller component names the closest edge.
                FpVector2 overlap = extents - new FpVector2(FpMath.Abs(delta.x), FpMath.Abs(delta.y));

                // For the box (0,0)-(4,2) and the point (1,1.5), delta is (-1,0.5), extents are
                // (2,1) and overlap is (1,0.5), so y snaps to 1+1 and the result is (1,2).
                if (overlap.x > overlap.y)
                {
                    lPoint.y = Position.y + extents.y * FpMath.Sign(delta.y);
                }
                else
                {
                    lPoint.x = Position.x + extents.x * FpMath.Sign(delta.x);
                }

                return lPoint;
            }

            // For a point outside the box, clamping each axis gives the nearest boundary point
            // directly.
            return new FpVector2(FpMath.Clamp(lPoint.x, this.m_Min.x, this.m_Max.x),
                                 FpMath.Clamp(lPoint.y, this.m_Min.y, this.m_Max.y));
        }

        /// <summary>
        /// Determine whether or not this AABB intersects with another one.
        /// </summary>
        /// <param name="lOther"></param>
        /// <returns></returns>
        public bool Overlaps(AABB lOther)
        {
            // The boxes are separated if they are disjoint on either axis; the strict comparisons
            // mean boxes that only share an edge count as overlapping.
            if (Max.x < lOther.Min.x || Min.x > lOther.Max.x)
            {
                return false;
            }

            if (Max.y < lOther.Min.y || Min.y > lOther.Max.y)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determine whether or not this AABB contains the specified point.
        /// </summary>
        /// <param name="lPoint"></param>
        /// <returns></returns>
        public bool Contains(FpVector2 lPoint)
        {
            return (lPoint.x >= Min.x &&
                lPoint.x <= Max.x &&
                lPoint.y >= Min.y &&
                lPoint.y <= Max.y);
        }

        /// <summary>
        /// A positive component pushes Max outward and a negative one pushes Min outward, while
        /// zero leaves that axis alone: (0,0)-(2,2) extended by (3,-1) becomes (0,-1)-(5,2).
        /// </summary>
        public void ExtendAlongDirection(FpVector2 lExtension)
        {
            if (lExtension.x > FpValue.zero)
            {
                m_Max.x += lExtension.x;
            }
            else if (lExtension.x < FpValue.zero)
            {
                m_Min.x += lExtension.x;
            }

            if (lExtension.y > FpValue.zero)
            {
                m_Max.y += lExtension.y;
            }
            else if (lExtension.y < FpValue.zero)
            {
                m_Min.y += lExtension.y;
            }

            // The fields were changed directly, bypassing the setters, so they are reassigned here
            // to refresh Position and Size.
            Max = m_Max;
            Min = m_Min;
        }

        /// <summary>
        /// Create an AABB given a position and scalar.
        /// </summary>
        /// <param name="lPosition"></param>
        /// <param name="lRadius"></param>
        /// <returns></returns>
        public static AABB CircleBounds(FpVector2 lPosition, FpValue lRadius)
        {
            // Yields the square that encloses the circle: a center of (3,3) with radius 1 gives
            // (2,2)-(4,4).
            return new AABB(lPosition - FpVector2.one * lRadius, lPosition + FpVector2.one * lRadius);
        }
    }
}
