using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    public struct Polygon
    {
        // Private member fields.
        private FpVector2 m_Position;
        // What we build our polygon out of.
        private FpVector2[] m_Points;

        private Line[] m_Lines;

        private AABB m_Bounds;

        public Polygon(FpVector2 lPosition, FpVector2[] lPoints, bool lClose)
        {
            m_Position = lPosition;

            // An empty point array leaves the points and lines null and the box at default;
            // callers must handle null Lines.
            if (lPoints.Length == 0)
            {
                m_Points = null;
                m_Lines = null;
                m_Bounds = new AABB();
                return;
            }

            // Closing repeats the first point at the end so that the last edge leads back to the
            // start. An already closed array is kept as it is, with no copy.
            if (lClose && lPoints[0] != lPoints[lPoints.Length - 1])
            {
                // The user wants to close this poly, but the starting and ending points are not the same.
                // If we need to close, then append a duplicate point to the array.
                m_Points = new FpVector2[lPoints.Length + 1];
                for (int i = 0; i < lPoints.Length; i++)
                {
                    m_Points[i] = lPoints[i];
                }

                m_Points[m_Points.Length - 1] = m_Points[0];
            }
            else
            {
                // The caller's array is kept directly, so later changes to it also change this
                // polygon's points.
                m_Points = lPoints;
            }

            FpValue minX = lPoints[0].x;
            FpValue minY = lPoints[0].y;
            FpValue maxX = minX;
            FpValue maxY = minY;

            // Calculate the bounds based on the polygon.
            for (int i = 0; i < lPoints.Length; i++)
            {
                if (lPoints[i].x < minX)
                {
                    minX = lPoints[i].x;
                }

                if (lPoints[i].x > maxX)
                {
                    maxX = lPoints[i].x;
                }

                if (lPoints[i].y < minY)
                {
                    minY = lPoints[i].y;
                }

                if (lPoints[i].y > maxY)
                {
                    maxY = lPoints[i].y;
                }
            }

            // The points are offsets from m_Position, and the box is shifted by it here. Changing
            // Position later does not move the box or the lines.
            m_Bounds = new AABB(new FpVector2(minX, minY) + m_Position, new FpVector2(maxX, maxY) + m_Position);

            // Build all the lines out of the points.
            m_Lines = new Line[m_Points.Length - 1];
            // N points give N - 1 edges, built in local coordinates without the position offset.
            for (int i = 1; i < m_Points.Length; i++)
            {
                m_Lines[i - 1] = new Line(m_Points[i - 1], m_Points[i]);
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
                m_Position = value;
            }
        }

        public AABB Bounds
        {
            get
            {
                return m_Bounds;
            }
        }

        public Line[] Lines
        {
            get
            {
                return m_Lines;
            }
        }

    }
}
