using System.Collections.Generic;
using BriviRix.Physics2D;
using BriviRix.Physics2D.Logging;
using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    /// <summary>
    /// Static geometry queries: sweeps, line and circle intersection, and circle casts against a
    /// manager.
    /// </summary>
    public static class FuzzyPhysics
    {
        #region RayCasting

        public struct RayHit
        {
            public PhysicsBody bodyHit { get; internal set; }
            public FpVector2 position { get; internal set; }
            public FpValue distance { get; internal set; }
        }

        #endregion

        #region SweepTest

        public struct SweepResult
        {
            public bool collision { get; internal set; }
            public FpValue time { get; internal set; }
            public FpVector2 position { get; internal set; }
            public FpVector2 reflectionVector { get; internal set; }
            public FpVector2 collisionNormal { get; internal set; }
            public PhysicsBody hitBody { get; internal set; }
        }

        /// <summary>
        /// Sweeps a circle along a movement vector against a line segment. A hit has time in [0,1]
        /// as a fraction of the movement. Zero movement never hits.
        /// </summary>
        public static SweepResult CircleLineSweepTest(Circle lCircle, FpVector2 lMovementVector, Line lLine)
        {
            SweepResult collision = new SweepResult();
            collision.collision = false;

            if (lMovementVector.sqrMagnitude > FpValue.zero)
            {
                // Create a line from the circle's position along its movement vector
                Line movLine = new Line(lCircle.Position, lCircle.Position + lMovementVector);
                //flip the normal of the line so that if the circle crosses the line it is always in the opposite direction of movement
                FpValue normalFlip = FpVector2.Dot(lMovementVector, lLine.Normal) > FpValue.zero
                    ? FpValue.one
                    : -FpValue.one;
                // Create an offset line from the provided line, offset by the unit normal multiplied by the circles radius
                // This is like taking the center of the circle and dragging it along the line while asking "where will the circle touch the line?"
                FpVector2 dist = lLine.UnitNormal * lCircle.Radius * normalFlip;
                Line offsetLine = new Line(lLine.A - dist, lLine.B - dist);
                //return the original unit normal direction as the collision normal
                collision.collisionNormal = lLine.UnitNormal * normalFlip;

                FpVector2 lineNormal = lLine.UnitNormal;
                FpVector2 intersection = FpVector2.zero;
                // Check if we intersect
                if (CheckLineIntersection(offsetLine, movLine, true, out intersection))
                {
                    collision.collision = true;
                    collision.position = intersection;
                    collision.reflectionVector = lMovementVector - (FpValue.two * FpVector2.Dot(lMovementVector, lLine.UnitNormal) * lLine.UnitNormal).normalized;
                }
                else
                {
                    // Offset our detection so we can test intersection path even if we are not directly intersecting the line
                    // IE. We may not directly be moving at the line but we may be aiming at the end of the line, and we still want to collide
                    FpVector2[] pts = {lLine.A, lLine.B};
                    // If the flat face is missed, the segment ends are tested as circles of the
                    // same radius, to catch glancing hits on the endpoints.
                    FpVector2 closestIntersection = FpVector2.zero;
                    FpValue closestDistance = FpValue.MaxValue;
                    for (int i = 0; i < pts.Length; i++)
                    {
                        FpVector2[] intersections = null;
                        if (GetIntersectionPoints(new Circle(pts[i], lCircle.Radius),
                            movLine, out intersections))
                        {
                            for (int vec = 0; vec < intersections.Length; vec++)
                            {
                                FpVector2 intersectionPosition = intersections[vec] - lCircle.Position;
                                // we want to overwrite the collision normal with the correct start/end value
                                if (intersectionPosition.sqrMagnitude < closestDistance)
                                {
                                    closestDistance = intersectionPosition.sqrMagnitude;
                                    closestIntersection = intersections[vec];
                                    // For an endpoint hit, the normal points from the endpoint
                                    // toward the contact centre, not along the line normal.
                                    lineNormal = (closestIntersection - pts[i]).normalized;
                                }
                            }
                        }
                    }

                    if (closestDistance < FpValue.MaxValue)
                    {
                        collision.position = closestIntersection;
                        collision.collision = true;
                    }
                }

                if (collision.collision)
                {
                    // Distance travelled divided by full movement length. For example, a hit 3
                    // units along a move of length 6 gives time 0.5.
                    collision.time = FpVector2.Dot(collision.position - lCircle.Position, lMovementVector) / lMovementVector.sqrMagnitude;
                    if (collision.time < FpValue.zero || collision.time > FpValue.one)
                    {
                        collision.collision = false;
                    }else
                    {
                        collision.reflectionVector =  (lMovementVector - FpValue.two * FpVector2.Dot(lMovementVector, lineNormal) * lineNormal).normalized;
                    }
                        
                }
            }

            return collision;
        }

        /// <summary>
        /// Treats A as fixed with radius rA+rB and moves B's centre by the relative motion. For
        /// example, radii 1 and 2 sweep a point against a circle of radius 3. Relative motion of
        /// zero gives no hit, because the intersection needs a non-degenerate line.
        /// </summary>
        public static SweepResult CircleCircleSweepTest(Circle lCircleA, FpVector2 lMovementA, Circle lCircleB,
            FpVector2 lMovementB)
        {
            SweepResult collision = new SweepResult();
            collision.collision = false;

            FpVector2 relativeMovement = lMovementB - lMovementA;
            Circle intrCircle = lCircleA;
            Line movLine = new Line(lCircleB.Position, lCircleB.Position + relativeMovement);
            intrCircle.Radius += lCircleB.Radius;

            FpVector2 intersection;
            if (GetNearestIntersectionPoint(intrCircle, movLine, out intersection))
            {
                FpValue time = FpVector2.Dot(intersection - lCircleB.Position, relativeMovement) / relativeMovement.sqrMagnitude;
                if (time >= FpValue.zero && time <= FpValue.one)
                {
                    collision.collision = true;
                    collision.time = time;
                }
            }

            return collision;
        }

        /// <summary>
        /// Tests only box edges the circle lies in front of and is moving toward, and keeps the hit
        /// with the smallest time.
        /// </summary>
        public static SweepResult CircleBoxSweepTest(Circle lCircle, FpVector2 lMovementVector, AABB lBox)
        {
            SweepResult collision = new SweepResult();
            collision.collision = false;

            if (lMovementVector.sqrMagnitude > FpValue.zero)
            {
                // Bypass the overhead of converting a box into lines and doing a line circle cast by doing a ray-aabb cast
                Line[] lines =
                {
                    new Line(lBox.TopLeft, lBox.TopRight),
                    new Line(lBox.TopRight, lBox.BottomRight),
                    new Line(lBox.BottomRight, lBox.BottomLeft),
                    new Line(lBox.BottomLeft, lBox.TopLeft)
                };

                FpVector2 inverseMovement = lMovementVector * -FpValue.one;
                for (int i = 0; i < lines.Length; i++)
                {
                     
                    FpVector2 circleCollisionDirection = lCircle.Position - lines[i].Position;
                    if (FpVector2.Dot(inverseMovement, lines[i].Normal) > FpValue.zero &&
                        FpVector2.Dot(circleCollisionDirection, lines[i].Normal) > FpValue.zero)
                    {
                        // Only do the linesweep test if we could possibly be intersecting this line's normal
                        SweepResult intr = CircleLineSweepTest(lCircle, lMovementVector, lines[i]);
                        if (intr.collision)
                        {
                            // only keep the nearest collision intersection
                            if (!collision.collision || intr.time < collision.time)
                            {
                                collision = intr;
                            }
                        }
                    }
                }
            }

            return collision;
        }

        #endregion

        #region Intersection-Tests

        public static bool CheckLineIntersection(Line lLineA, Line lLineB, bool lLimitToSegment,
            out FpVector2 lIntersectionPoint)
        {
            return CheckLineIntersection(
                lLineA.A, lLineA.B,
                lLineB.A, lLineB.B,
                lLimitToSegment, out lIntersectionPoint);
        }

        /// <summary>
        /// Solves the two line equations by Cramer's rule. A zero determinant means parallel or
        /// degenerate lines and returns false. When limited to segments, the point must lie within
        /// both segments.
        /// </summary>
        public static bool CheckLineIntersection(FpVector2 lStartA, FpVector2 lEndA, FpVector2 lStartB, FpVector2 lEndB,
            bool lLimitToSegment, out FpVector2 lIntersectionPoint)
        {
            // For each line, find the normal vector to the line. When solving the linear equation,
            // we want to multiply every variable in the equation with these values
            FpValue xNormA = lEndA.y - lStartA.y;
            FpValue yNormA = lStartA.x - lEndA.x;
            FpValue convA = xNormA * lStartA.x + yNormA * lStartA.y;

            FpValue xNormB = lEndB.y - lStartB.y;
            FpValue yNormB = lStartB.x - lEndB.x;
            FpValue convB = xNormB * lStartB.x + yNormB * lStartB.y;

            FpValue div = xNormA * yNormB - xNormB * yNormA;
            if (div != FpValue.zero)
            {
                lIntersectionPoint = new FpVector2(
                    (yNormB * convA - yNormA * convB) / div,
                    (xNormA * convB - xNormB * convA) / div
                );
                if (lLimitToSegment)
                {
                    return Line.IsPointWithinLine(lIntersectionPoint, lStartA, lEndA) &&
                           Line.IsPointWithinLine(lIntersectionPoint, lStartB, lEndB);
                }
                else
                {
                    return true;
                }
            }

            lIntersectionPoint = FpVector2.zero;
            return false;
        }

        /// <summary>
        /// Solves the quadratic for t in A + t·AB on the infinite line. Results can lie outside the
        /// segment. Lines of near-zero length return false.
        /// </summary>
        public static bool GetIntersectionPoints(Circle lCircle, Line lLine, out FpVector2[] lIntersectionPoints)
        {
            lIntersectionPoints = null;

            FpValue a, b, c, d, e;

            // Based on Rosetta code:
            c = lCircle.Radius * lCircle.Radius;

            FpVector2 lineDir = lLine.AB;
            d = lineDir.sqrMagnitude;
            FpVector2 lineToCircle = lLine.A - lCircle.Position;

            a = FpValue.two * FpVector2.Dot(lineDir, lineToCircle);
            b = lineToCircle.sqrMagnitude - c;

            // The discriminant decides the count: negative gives a miss, zero gives a tangent with
            // one point, positive gives two points.
            e = a * a - (FpValue)4 * d * b;
            if (d > FpMath.Epsilon && e >= FpValue.zero)
            {
                if (e == FpValue.zero)
                {
                    // 1 solution
                    FpValue v1 = (-a) / (FpValue.two * d);
                    lIntersectionPoints = new[]
                    {
                        lLine.A + (lLine.AB * v1)
                    };
                    return true;
                }
                else
                {
                    FpValue sqrt = FpMath.Sqrt(e);
                    FpValue denom = FpValue.two * d;
                    // 2 solutions
                    lIntersectionPoints = new[]
                    {
                        lLine.A + lLine.AB * ((-a) + sqrt) / denom,
                        lLine.A + lLine.AB * (-a - sqrt) / denom,
                    };
                    return true;
                }
            }

            return false;
        }

        public static bool GetNearestIntersectionPoint(Circle lCircle, Line lLine, out FpVector2 lIntersectionPoint)
        {
            lIntersectionPoint = FpVector2.zero;

            FpVector2[] intersections = null;
            if (GetIntersectionPoints(lCircle, lLine, out intersections))
            {
                if (intersections.Length == 1)
                {
                    lIntersectionPoint = intersections[0];
                    return true;
                }

                // Intersections are returned from -Inf to Inf,
                // grab the closest one to the start of our line
                if ((lLine.A - intersections[0]).sqrMagnitude < (lLine.A - intersections[1]).sqrMagnitude)
                {
                    lIntersectionPoint = intersections[0];
                }
                else
                {
                    lIntersectionPoint = intersections[1];
                }

                return true;
            }

            return false;
        }

        public static PhysicsBody[] CircleCast(PhysicsManager physicsManager, Circle lCircle)
        {
            return CircleCast(physicsManager, lCircle.Position, lCircle.Radius);
        }

        /// <summary>
        /// CircleCast against all bodies in the provided physicsManager, and returns a list of all bodies it intersected
        /// </summary>
        /// <param name="physicsManager">The physics manager instance to use for the cast</param>
        /// <param name="lPosition">The center of the cast circle</param>
        /// <param name="lRadius">The radius of the cast circle</param>
        public static PhysicsBody[] CircleCast(PhysicsManager physicsManager, FpVector2 lPosition, FpValue lRadius)
        {
            List < PhysicsBody > intersectedList = new List<PhysicsBody>();

            if (physicsManager != null)
            {
                Circle circleCollider = new Circle(lPosition, lRadius);
                Intersection intersectionData = new Intersection();
                for (int i = 0; i < physicsManager.Bodies.Count; i++)
                {
                    PhysicsCircle physCircle = physicsManager.Bodies[i] as PhysicsCircle;
                    if (physCircle != null &&
                        Intersection.CheckIntersection(circleCollider, physCircle.PhysicsCollider, intersectionData))
                    {
                        intersectedList.Add(physicsManager.Bodies[i]);
                    }
                }
            }
            else
            {
                Debug.LogWarning("No active PhysicsManager instance. CircleCast requires a PhysicsManager to be active.");
            }

            return intersectedList.ToArray();
        }

        #endregion
    }
}
