/*
 * Contact record plus the geometric tests that fill it. Records come from a static GenericPool
 * shared by all callers and guarded by one lock. PreparePool must run before Get or Return,
 * because m_Pool stays null until then. Each CheckIntersection overload returns whether the shapes
 * touch and writes the contact point, normal, unit normal and penetration into the given record,
 * except the box-box test, which writes nothing.
 */
using BriviRix.FixedMath;
using BriviRix.Physics2D.Pooling;
using System;
using System.Linq;
using UnityEngine;

namespace BriviRix.Physics2D
{
    public sealed class Intersection
    {
        static object locker = new object();
        private static GenericPool<Intersection> m_Pool;
        public CollisionBodyInfo BodyA = new CollisionBodyInfo();
        public CollisionBodyInfo BodyB = new CollisionBodyInfo();
        public FpVector2 Point;
        public FpVector2 Normal;
        public FpVector2 UnitNormal;
        public int PolygonIndex;
        public FpValue Penetration;

        public Intersection() { }

        public static void PreparePool(int lSize)
        {
            lock (locker)
            {
                if (m_Pool == null)
                {
                    // The reset action only nulls the two body references. Point, normals and
                    // penetration are not cleared.
                    m_Pool = new GenericPool<Intersection>(lSize, lObject =>
                    {
                        lObject.BodyA.body = null;
                        lObject.BodyB.body = null;
                    });
                }
            }
        }

        public static Intersection Get()
        {
            lock (locker)
            {
                return m_Pool.Get();
            }
        }

        public static void Return(Intersection lObject)
        {
            lock (locker)
            {
                m_Pool.Return(lObject);
            }
        }

        public static bool CheckIntersection(Circle lCircleA, Circle lCircleB, Intersection lData)
        {
            // Penetration is the sum of the radii minus the centre distance. The normal runs from
            // A to B and falls back to up when the centres coincide. For unit circles at (0,0) and
            // (1.5,0), penetration is 0.5, the point is (1,0) on A's surface, and the result is
            // true since 2.25 <= 4. Touching circles also count.
            FpVector2 lHypotenuse = lCircleA.Position - lCircleB.Position;
            FpValue lMinimalDirect = lCircleA.Radius + lCircleB.Radius;
            lData.Penetration = lMinimalDirect - lHypotenuse.magnitude;
            lData.Normal = lCircleB.Position - lCircleA.Position;
            if (lData.Normal.magnitude == FpValue.zero)
            {
                lData.Normal = FpVector2.up;
            }
            lData.Point = lCircleA.Position + lData.Normal.normalized * lCircleA.Radius;

            lData.UnitNormal = lData.Normal.normalized;

            return lHypotenuse.sqrMagnitude <= (lMinimalDirect * lMinimalDirect);
        }

        public static bool CheckIntersection(AABB lBoxA, AABB lBoxB, Intersection lData)
        {
            // Exit with no intersection if found separated along an axis
            if (lBoxA.Max.x < lBoxB.Min.x || lBoxA.Min.x > lBoxB.Max.x)
            {
                return false;
            }

            if (lBoxA.Max.y < lBoxB.Min.y || lBoxA.Min.y > lBoxB.Max.y)
            {
                return false;
            }

            // Edges that exactly touch count as overlap.
            return true;
        }

        public static bool CheckIntersection(Circle lCircle, AABB lBox, Intersection lData)
        {
            return CheckIntersection(lBox, lCircle, lData);
        }

        public static bool CheckIntersection(AABB lBox, Circle lCircle, Intersection lData)
        {
            // The normal runs from the circle centre to the nearest box point, so with the circle
            // as A it points towards the box.
            lData.Point = lBox.NearestPointOnBounds(lCircle.Position);
            lData.Normal = lData.Point - lCircle.Position;
            if (lData.Normal.magnitude == FpValue.zero)
            {
                lData.Normal = FpVector2.up;
            }
            lData.Penetration = lCircle.Radius - lData.Normal.magnitude;
            // When the centre is inside the box, two radii are subtracted: radius 1 with the
            // nearest edge 0.3 away gives 0.7 - 2 = -1.3.
            if (lBox.Contains(lCircle.Position)) lData.Penetration -= (lCircle.Radius + lCircle.Radius);

            lData.UnitNormal = lData.Normal.normalized;

            // A hit means the nearest point lies strictly inside the radius or the centre is
            // inside the box.
            return lData.Normal.sqrMagnitude < lCircle.RadiusSquared || lBox.Contains(lCircle.Position);
        }

        public static bool CheckIntersection(Circle lCircle, Line lLine, Intersection lData)
        {
            // The normal is the reverse of the line's own normal. Penetration is set only on a hit
            // and is zeroed otherwise.
            lData.Point = lLine.GetClosestPointOnLine(lCircle.Position);
            lData.Normal = -lLine.Normal;
            lData.UnitNormal = -lLine.UnitNormal;

            FpVector2 lDir = lData.Point - lCircle.Position;
            bool lResult = lDir.sqrMagnitude < lCircle.RadiusSquared;
            if (lResult)
            {
                lData.Penetration = lCircle.Radius - lDir.magnitude;
                return true;
            }
            lData.Penetration = FpValue.zero;
            return false;
        }

        public static bool CheckIntersection(Circle lCircle, Polygon lPolygon, Intersection lData)
        {
            // Tests the edges in order, offset by the polygon's position, and stops at the first
            // hit, recording its index. A polygon with null Lines never intersects.
            if (lPolygon.Lines != null)
            {
                for (int i = 0; i < lPolygon.Lines.Length; i++)
                {
                    Line lLine = lPolygon.Lines[i];

                    lLine.Position += lPolygon.Position;

                    if (CheckIntersection(lCircle, lLine, lData))
                    {
                        lData.PolygonIndex = i;
                        return true;
                    }
                }
            }

            return false;
        }

        public override string ToString()
        {
            // Dereferences both body references, so the record's bodies must be set.
            return
                String.Format("Collision: BodyA - {0} , BodyB {1}", BodyA.body.DebugName, BodyB.body.DebugName)
                + String.Format("\nBodyA: Pos {0} , Lin.Vel {1} , Ang.Vel {2}", BodyA.position.ToString(), BodyA.linearVelocity.ToString(), BodyA.angularVelocity.ToString())
                + String.Format("\nBodyB: Pos {0} , Lin.Vel {1} , Ang.Vel {2}", BodyB.position.ToString(), BodyB.linearVelocity.ToString(), BodyB.angularVelocity.ToString())
                + String.Format("\nPoint: {0}  ,  Penetration {1}", Point.ToString(), Penetration.ToString());
        }
    }

}
