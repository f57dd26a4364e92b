/*
 * Finds overlapping body pairs and resolves them with impulses. ProcessCollision queries the quad
 * tree with a body's bounds, skips the body itself and static-static pairs, and dispatches each
 * neighbour by runtime type to a shape-pair test. It collects the Intersection records that report
 * contact. ProcessContactPair reaches the same tests through a shape-indexed table that Init must
 * build first. ResolveDiscreteIntersection applies ResolveVelocity, which computes normal and
 * friction impulses from the snapshot state and adds them to the live bodies, and then
 * ResolveInterpenetration, which pushes the bodies apart along the normal.
 */
using BriviRix.FixedMath;
using System;
using System.Collections.Generic;

namespace BriviRix.Physics2D
{
    public class DiscreteSolver : CollisionSolver
    {
        /// <summary>
        /// Indexed as [shapeA, shapeB] by the integer value of PhysicsBody.BodyShape. It stays null
        /// until Init runs, so ProcessContactPair throws before then.
        /// </summary>
        private Func<PhysicsBody, PhysicsBody, Intersection>[,] m_IntersectionJumpTable;

        #region UPDATE HELPERS

        /// <summary>
        /// Reused on every call, so the list that ProcessCollision returns is cleared and refilled
        /// by the next call. Consume it before calling again.
        /// </summary>
        private List<Intersection> m_Intersections = new List<Intersection>();
        private List<PhysicsBody> m_Neighbours = new List<PhysicsBody>();
        #endregion

        #region CONS / DESS

        public DiscreteSolver() { }

        #endregion

        internal override IEnumerable<Intersection> ProcessCollision(PhysicsBody lBody, QuadTree lSystem)
        {
            m_Neighbours.Clear();
            lSystem.GetItems(lBody.Bounds,
                lNeighbour => m_Neighbours.Add(lNeighbour));

            m_Intersections.Clear();
            if (m_Neighbours != null && m_Neighbours.Count > 0)
            {
                for (int i = 0; i < m_Neighbours.Count; i++)
                {
                    if (lBody == m_Neighbours[i]) continue;
                    if (lBody.IsStatic && m_Neighbours[i].IsStatic) continue;

                    Intersection lData = null;

                    // Polygon-box, box-polygon and polygon-polygon combinations are not dispatched
                    // here and yield no intersection.
                    if (lBody is PhysicsCircle)
                    {
                        if (m_Neighbours[i] is PhysicsCircle)
                        {
                            lData = ProcessCollision(lBody as PhysicsCircle, m_Neighbours[i] as PhysicsCircle);
                        }
                        else if (m_Neighbours[i] is PhysicsBox)
                        {
                            lData = ProcessCollision(lBody as PhysicsCircle, m_Neighbours[i] as PhysicsBox);
                        }
                        else if (m_Neighbours[i] is PhysicsPolygon)
                        {
                            lData = ProcessCollision(lBody as PhysicsCircle, m_Neighbours[i] as PhysicsPolygon);
                        }
                    }
                    else if (lBody is PhysicsPolygon && m_Neighbours[i] is PhysicsCircle)
                    {
                        lData = ProcessCollision(lBody as PhysicsPolygon, m_Neighbours[i] as PhysicsCircle);
                    }
                    else if (lBody is PhysicsBox)
                    {
                        if (m_Neighbours[i] is PhysicsCircle)
                        {
                            lData = ProcessCollision(lBody as PhysicsBox, m_Neighbours[i] as PhysicsCircle);
                        }
                        else if (m_Neighbours[i] is PhysicsBox)
                        {
                            lData = ProcessCollision(lBody as PhysicsBox, m_Neighbours[i] as PhysicsBox);
                        }
                    }

                    // Every non-null result comes from a successful test. For the pooled tests,
                    // misses have already gone back to the pool.
                    if (lData != null)
                    {
                        if (m_Intersections == null) m_Intersections = new List<Intersection>();
                        m_Intersections.Add(lData);
                    }
                }
            }
            return m_Intersections;
        }

        public void Init()
        {
            // A size of 3 means each BodyShape used must cast to 0, 1 or 2. The null check keeps
            // the first table on repeated calls.
            InitIntersectionJumpTable(3);
        }

        private void InitIntersectionJumpTable(int size)
        {
            if (m_IntersectionJumpTable == null)
            {
                m_IntersectionJumpTable = new Func<PhysicsBody, PhysicsBody, Intersection>[size, size];

                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Circle, PhysicsBody.BodyShape.Circle,
                    (PhysicsBody bodyA, PhysicsBody bodyB) => { return ProcessCollision(bodyA as PhysicsCircle, bodyB as PhysicsCircle); });
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Circle, PhysicsBody.BodyShape.Box,
                    (PhysicsBody bodyA, PhysicsBody bodyB) => { return ProcessCollision(bodyA as PhysicsCircle, bodyB as PhysicsBox); });
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Box, PhysicsBody.BodyShape.Circle,
                    (PhysicsBody bodyA, PhysicsBody bodyB) => { return ProcessCollision(bodyA as PhysicsBox, bodyB as PhysicsCircle); });
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Box, PhysicsBody.BodyShape.Box,
                    (PhysicsBody bodyA, PhysicsBody bodyB) => { return ProcessCollision(bodyA as PhysicsBox, bodyB as PhysicsBox); });

                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Polygon, PhysicsBody.BodyShape.Circle,
                    (PhysicsBody bodyA, PhysicsBody bodyB) => { return ProcessCollision(bodyA as PhysicsPolygon, bodyB as PhysicsCircle); });
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Circle, PhysicsBody.BodyShape.Polygon,
                    (PhysicsBody bodyA, PhysicsBody bodyB) => { return ProcessCollision(bodyA as PhysicsCircle, bodyB as PhysicsPolygon); });
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Polygon, PhysicsBody.BodyShape.Box,
                    (PhysicsBody bodyA, PhysicsBody bodyB) => { return ProcessCollision(bodyA as PhysicsPolygon, bodyB as PhysicsBox); });
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Box, PhysicsBody.BodyShape.Polygon,
                    (PhysicsBody bodyA, PhysicsBody bodyB) => { return ProcessCollision(bodyA as PhysicsBox, bodyB as PhysicsPolygon); });
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Polygon, PhysicsBody.BodyShape.Polygon,
                    (PhysicsBody bodyA, PhysicsBody bodyB) => { return ProcessCollision(bodyA as PhysicsPolygon, bodyB as PhysicsPolygon); });
            }
        }

        private void AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape shapeA, PhysicsBody.BodyShape shapeB,
            Func<PhysicsBody, PhysicsBody, Intersection> function)
        {
            m_IntersectionJumpTable[(int)shapeA, (int)shapeB] = function;
        }

        private Intersection RunFunctionAtInitIntersectionJumpTable(PhysicsBody.BodyShape shapeA, PhysicsBody.BodyShape shapeB,
            PhysicsBody bodyA, PhysicsBody bodyB)
        {
            // Init fills all nine ordered combinations of Circle, Box and Polygon, but the
            // polygon-box and polygon-polygon entries always return null.
            return m_IntersectionJumpTable[(int)shapeA, (int)shapeB](bodyA, bodyB);
        }

        public Intersection ProcessContactPair(ContactPair lContactPair)
        {
            return RunFunctionAtInitIntersectionJumpTable(lContactPair.a.Shape, lContactPair.b.Shape,
                lContactPair.a, lContactPair.b);
        }

        /// <summary>
        /// Swaps the arguments so the circle is always BodyA and the normal runs from the circle
        /// towards the box.
        /// </summary>
        internal Intersection ProcessCollision(PhysicsBox lBox, PhysicsCircle lCircle)
        {
            return ProcessCollision(lCircle, lBox);
        }

        /// <summary>
        /// Takes an Intersection from the pool and snapshots both bodies into it. On a hit, the
        /// caller owns the record. On a miss, the record goes back to the pool and null is
        /// returned.
        /// </summary>
        internal Intersection ProcessCollision(PhysicsCircle lCircle, PhysicsBox lBox)
        {
            Intersection lData = Intersection.Get();

            lData.BodyA.SetBody(lCircle);
            lData.BodyB.SetBody(lBox);

            if (Intersection.CheckIntersection(lCircle.PhysicsCollider, lBox.PhysicsCollider, lData))
            {
                return lData;
            }

            Intersection.Return(lData);

            return null;
        }

        internal Intersection ProcessCollision(PhysicsCircle lCircleA, PhysicsCircle lCircleB)
        {
            Intersection lData = Intersection.Get();

            lData.BodyA.SetBody(lCircleA);
            lData.BodyB.SetBody(lCircleB);

            if (Intersection.CheckIntersection(lCircleA.PhysicsCollider, lCircleB.PhysicsCollider, lData))
            {
                return lData;
            }
            Intersection.Return(lData);

            return null;
        }

        /// <summary>
        /// The AABB test only reports overlap. It leaves Point, Normal, UnitNormal and Penetration
        /// as they were from the record's previous use.
        /// </summary>
        internal Intersection ProcessCollision(PhysicsBox lBoxA, PhysicsBox lBoxB)
        {
            Intersection lData = Intersection.Get();

            lData.BodyA.SetBody(lBoxA);
            lData.BodyB.SetBody(lBoxB);

            if (Intersection.CheckIntersection(lBoxA.PhysicsCollider, lBoxB.PhysicsCollider, lData))
            {
                return lData;
            }
            Intersection.Return(lData);

            return null;
        }

        internal Intersection ProcessCollision(PhysicsPolygon lPolygon, PhysicsCircle lCircle)
        {
            return ProcessCollision(lCircle, lPolygon);
        }

        internal Intersection ProcessCollision(PhysicsCircle lCircle, PhysicsPolygon lPolygon)
        {
            // Allocates a new record instead of taking one from the pool, although a miss still
            // hands it to the pool.
            Intersection lData = new Intersection();

            lData.BodyA.SetBody(lCircle);
            lData.BodyB.SetBody(lPolygon);

            if (Intersection.CheckIntersection(lCircle.PhysicsCollider, lPolygon.PhysicsCollider, lData))
            {
                return lData;
            }
            Intersection.Return(lData);

            return null;
        }

        /// <summary>
        /// This overload and the two below always return null, so polygon-box and polygon-polygon
        /// pairs never report contact.
        /// </summary>
        internal Intersection ProcessCollision(PhysicsPolygon lPolygon, PhysicsBox lBox)
        {
            return null;
        }

        internal Intersection ProcessCollision(PhysicsBox lBox, PhysicsPolygon lPolygon)
        {
            return null;
        }

        internal Intersection ProcessCollision(PhysicsPolygon lPolygonA, PhysicsPolygon lPolygonB)
        {
            return null;
        }

        internal void ResolveDiscreteIntersection(Intersection lIntersection)
        {
            // Trigger pairs are detected but get no physical response. Velocity is resolved before
            // positions are corrected.
            if (!lIntersection.BodyA.body.IsTrigger && !lIntersection.BodyB.body.IsTrigger)
            {
                ResolveVelocity(lIntersection);
                ResolveInterpenetration(lIntersection);
            }
        }

        internal void ResolveVelocity(Intersection lIntersection)
        {
            // Velocities and positions come from the snapshots taken when the intersection was
            // built, while the impulses below go to the live bodies.
            FpValue lRotationA = lIntersection.BodyA.angularVelocity;
            FpValue lRotationB = lIntersection.BodyB.angularVelocity;

            FpVector2 lRa = lIntersection.Point - lIntersection.BodyA.position;
            FpVector2 lRb = lIntersection.Point - lIntersection.BodyB.position;

            // Velocity of B relative to A at the contact point. Each side is its linear velocity
            // plus its angular velocity crossed with its lever arm.
            FpVector2 lRelativeVelocity = lIntersection.BodyB.linearVelocity + FpVector2.Cross(lRotationB, lRb)
                    - (lIntersection.BodyA.linearVelocity + FpVector2.Cross(lRotationA, lRa));

            FpVector2 lVelocityDir = lRelativeVelocity.normalized;
            FpValue lDot = FpVector2.Dot(lVelocityDir, lIntersection.UnitNormal);

            // In the circle tests the normal points from A towards B, so a positive projection
            // means the bodies are already separating and no impulse is applied.
            if (lDot > FpValue.zero)
            {
                return;
            }

            FpValue raCrossN = FpVector2.Cross(lRa, lIntersection.UnitNormal);
            FpValue rbCrossN = FpVector2.Cross(lRb, lIntersection.UnitNormal);

            FpValue invMassSum = lIntersection.BodyA.body.InverseMass + lIntersection.BodyB.body.InverseMass;

            // Two bodies that both have zero inverse mass cannot be moved by an impulse.
            if (invMassSum == FpValue.zero)
            {
                return;
            }

            // Effective-mass denominator with linear and rotational terms, each scaled by that
            // body's collisionCount, which SetBody sets to one.
            invMassSum = lIntersection.BodyA.body.InverseMass * lIntersection.BodyA.collisionCount
                       + lIntersection.BodyB.body.InverseMass * lIntersection.BodyB.collisionCount
                       + lIntersection.BodyA.body.InverseInertia * raCrossN * raCrossN * lIntersection.BodyA.collisionCount
                       + lIntersection.BodyB.body.InverseInertia * rbCrossN * rbCrossN * lIntersection.BodyB.collisionCount;


            FpValue e = FpMath.Min(lIntersection.BodyA.body.Restitution, lIntersection.BodyB.body.Restitution);

            FpValue contactVelocity = FpVector2.Dot(lRelativeVelocity, lIntersection.UnitNormal);
            // Normal impulse magnitude. For example, contact velocity -2, restitution 0.5 and
            // denominator 1 give j = 3. A receives the negative of the impulse and B the positive.
            FpValue j = -(FpValue.one + e) * contactVelocity / invMassSum;
            FpVector2 impulse = j * lIntersection.UnitNormal;

            lIntersection.BodyA.body.Velocity += -lIntersection.BodyA.body.InverseMass * impulse;
            lIntersection.BodyA.body.AngularVelocity += -lIntersection.BodyA.body.InverseInertia * FpVector2.Cross(lRa, impulse);

            lIntersection.BodyB.body.Velocity += lIntersection.BodyB.body.InverseMass * impulse;
            lIntersection.BodyB.body.AngularVelocity += lIntersection.BodyB.body.InverseInertia * FpVector2.Cross(lRb, impulse);

            // Combines the two bodies' coefficients as the square root of the sum of their
            // squares, so 0.3 and 0.4 give 0.5.
            FpValue staticFriction = FpMath.Sqrt(lIntersection.BodyA.body.StaticFriction * lIntersection.BodyA.body.StaticFriction + lIntersection.BodyB.body.StaticFriction * lIntersection.BodyB.body.StaticFriction);
            FpValue dynamicFriction = FpMath.Sqrt(lIntersection.BodyA.body.DynamicFriction * lIntersection.BodyA.body.DynamicFriction + lIntersection.BodyB.body.DynamicFriction * lIntersection.BodyB.body.DynamicFriction);

            // The tangent comes from the relative velocity before the normal impulse, and jt
            // reuses the normal denominator.
            FpVector2 tangent = lRelativeVelocity - lIntersection.UnitNormal *
                (FpVector2.Dot(lRelativeVelocity, lIntersection.UnitNormal));
            FpVector2 tangentDir = tangent.normalized;
            FpValue jt = -FpVector2.Dot(lRelativeVelocity, tangentDir) / invMassSum;

            FpVector2 frictionImpulse = FpVector2.zero;
            // If the impulse needed to stop sliding is below j times static friction (1.5 for j =
            // 3 and 0.5), it is applied in full. Otherwise dynamic friction gives an impulse of
            // magnitude j times the dynamic coefficient against the tangent.
            if (FpMath.Abs(jt) < j * staticFriction)
            {
                frictionImpulse = tangentDir * jt;
            }
            else
            {
                frictionImpulse = tangentDir * -j * dynamicFriction;
            }

            // Friction follows the same sign convention: A receives the negative impulse and B the
            // positive.
            lIntersection.BodyA.body.Velocity += -lIntersection.BodyA.body.InverseMass * frictionImpulse;
            lIntersection.BodyA.body.AngularVelocity += -lIntersection.BodyA.body.InverseInertia * FpVector2.Cross(lRa, frictionImpulse);

            lIntersection.BodyB.body.Velocity += lIntersection.BodyB.body.InverseMass * frictionImpulse;
            lIntersection.BodyB.body.AngularVelocity += lIntersection.BodyB.body.InverseInertia * FpVector2.Cross(lRb, frictionImpulse);
        }

        internal void ResolveInterpenetration(Intersection lIntersection)
        {
            // A zero inverse-mass sum, as for two immovable bodies, leaves positions unchanged.
            FpValue lInvMassSum = lIntersection.BodyA.body.InverseMass + lIntersection.BodyB.body.InverseMass;

            if (lInvMassSum <= FpValue.zero) return;

            // The first pass removes the full penetration. A static side stays put and the other
            // side moves by its inverse-mass share, while two dynamic bodies each take half their
            // share. With inverse masses 1 and 1 and penetration 0.2, the correction is 0.1 along
            // the normal, moving A by -0.05 and B by +0.05.
            FpVector2 lCorrectionValue = (lIntersection.UnitNormal * lIntersection.Penetration / lInvMassSum);

            if (lIntersection.BodyA.body.IsStatic)
            {
                lIntersection.BodyB.body.Position += (lIntersection.BodyB.body.InverseMass * lCorrectionValue);
            }
            else if (lIntersection.BodyB.body.IsStatic)
            {
                lIntersection.BodyA.body.Position -= (lIntersection.BodyA.body.InverseMass * lCorrectionValue);
            }
            else
            {
                lIntersection.BodyA.body.Position -= (lIntersection.BodyA.body.InverseMass * lCorrectionValue) * FpValue.half;
                lIntersection.BodyB.body.Position += (lIntersection.BodyB.body.InverseMass * lCorrectionValue) * FpValue.half;
            }

            // The second pass adds a percentage of the penetration beyond the slop, split by
            // inverse mass and applied to both bodies without a static check. A body with zero
            // inverse mass still does not move.
            FpVector2 lPercentCorrectionValue = (
                    FpMath.Max(lIntersection.Penetration - CORRECTIONAL_SLOP, FpValue.zero)
                    / lInvMassSum)
                    * CORRECTIONAL_PERCENT * lIntersection.UnitNormal;

            lIntersection.BodyA.body.Position -= lIntersection.BodyA.body.InverseMass * lPercentCorrectionValue;
            lIntersection.BodyB.body.Position += lIntersection.BodyB.body.InverseMass * lPercentCorrectionValue;
        }

    }
}
