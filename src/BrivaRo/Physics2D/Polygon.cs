/*
 * Holds a polygon as local-space points, the line segments between consecutive points, and a
 * bounding box offset by a world position; an optional flag closes the outline by repeating the
 * first point.
 */
using BrivaRo.Fixed;
using UnityEngine;

namespace BrivaRo.Physics2D
{
    public struct Polygon
    {
        private FpVector2 m_Position;
        private FpVector2[] m_Points;
        private Line[] m_Lines;
        private AABB m_Bounds;

        public Polygon(FpVector2 lPosition, FpVector2[] lPoints, bool lClose)
        {
            m_Position = lPosition;

            // With no points, m_Points and m_Lines stay null and the bounds are a default AABB.
            if (lPoints.Length == 0)
            {
                m_Points = null;
                m_Lines = null;
                m_Bounds = new AABB();
            }
            else
            {
                // Closing copies the points and appends the first one, so three points become four
                // and give three lines; an outline already closed, or left open, keeps the
                // caller's array itself.
                if (lClose && lPoints[0] != lPoints[lPoints.Length - 1])
                {
                    m_Points = new FpVector2[lPoints.Length + 1];
                    for (int i = 0; i < lPoints.Length; i++)
                    {
                        m_Points[i] = lPoints[i];
                    }
                    m_Points[m_Points.Length - 1] = m_Points[0];
                }
                else
                {
                    m_Points = lPoints;
                }

                FpValue minX = lPoints[0].x, minY = lPoints[0].y;
                FpValue maxX = minX, maxY = minY;
                for (int i = 0; i < lPoints.Length; i++)
                {
                    if (lPoints[i].x < minX)
                        minX = lPoints[i].x;
                    if (lPoints[i].x > maxX)
                        maxX = lPoints[i].x;
                    if (lPoints[i].y < minY)
                        minY = lPoints[i].y;
                    if (lPoints[i].y > maxY)
                        maxY = lPoints[i].y;
                }

                // The bounds are shifted by Position, but the points and lines stay in local
                // coordinates.
                m_Bounds = new AABB(new FpVector2(minX, minY) + m_Position, new FpVector2(maxX, maxY) + m_Position);

                // n points give n - 1 segments, so a single point gives none.
                m_Lines = new Line[m_Points.Length - 1];
                for (int i = 1; i < m_Points.Length; i++)
                {
                    m_Lines[i - 1] = new Line(m_Points[i - 1], m_Points[i]);
                }
            }
        }

        public FpVector2 Position
        {
            get { return m_Position; }
            // Only m_Position changes here; Bounds keeps the offset computed in the constructor.
            set { m_Position = value; }
        }

        public AABB Bounds
        {
            get { return m_Bounds; }
        }

        public Line[] Lines
        {
            get { return m_Lines; }
        }
    }
}
