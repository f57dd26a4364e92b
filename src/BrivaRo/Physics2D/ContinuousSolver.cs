/*
 * Moves circles through a time step with swept tests, so fast circles stop at boxes instead of
 * passing through them, and hands other cases to PhysicsManager.DiscreteCollisions. A moving
 * circle is advanced in passes: each pass queries the QuadTree around its path, sweeps against
 * boxes, moves to the earliest solid contact, lets the discrete solver resolve velocity, and
 * repeats for the remaining fraction of the step. Trigger hits reached before that contact notify
 * both bodies, and Position and Velocity are written to the circle directly.
 */
using System.Collections;
using System.Collections.Generic;
using BrivaRo.Fixed;
using UnityEngine;

namespace BrivaRo.Physics2D
{
    public partial class ContinuousSolver : CollisionSolver
    {
        public ContinuousSolver() : base() { }

        internal override IEnumerable<Intersection> ProcessCollision(PhysicsBody lBody, QuadTree lSystem)
        {
            // Only circles with non-zero velocity take the swept path; still circles and every
            // other body type go to the discrete solver. Results are written to the bodies, and
            // null is returned.
            if (lBody.Velocity.sqrMagnitude > FpValue.zero && lBody is PhysicsCircle)
            {
                ProcessContinuousCircle(lBody as PhysicsCircle, lSystem);
            }
            else
            {
                PhysicsManager.DiscreteCollisions.ProcessCollision(lBody, lSystem);
            }

            return null;
        }

        internal void ProcessContinuousCircle(PhysicsCircle lCircle, QuadTree lTree)
        {
            // Caps the passes; a solid hit at sweep time zero leaves collisionTime unchanged, so
            // the loop can repeat until this runs out, leaving any remaining movement unapplied.
            int Iterations = 64;

            // Fraction of the step still to travel, going from one down to zero.
            FpValue collisionTime = FpValue.one;
            FpVector2 VelocityThisFrame = lCircle.Velocity * PhysicsManager.Instance.TimeStep;

            while (collisionTime > FpValue.zero && Iterations > 0)
            {
                Iterations--;

                AABB Bounds = AABB.CircleBounds(lCircle.Position, lCircle.Radius);

                // Stretches the box over the full step's displacement, not just the remaining
                // fraction, so the query covers at least the rest of the path.
                if (VelocityThisFrame.sqrMagnitude > FpValue.zero) Bounds.ExtendAlongDirection(VelocityThisFrame);

                List<PhysicsBody> Neighbours = new List<PhysicsBody>();
                lTree.GetItems(Bounds, delegate (PhysicsBody lBody)
                {
                    Neighbours.Add(lBody);
                });

                if (Neighbours.Count == 0)
                {
                    lCircle.Position += lCircle.Velocity * PhysicsManager.Instance.TimeStep * collisionTime;
                    collisionTime = FpValue.zero;
                }
                else
                {
                    FuzzyPhysics.SweepResult FirstCollision = new FuzzyPhysics.SweepResult();
                    FirstCollision.collision = false;

                    List<FuzzyPhysics.SweepResult> TriggerCollisions = new List<FuzzyPhysics.SweepResult>();

                    for (int i = 0; i < Neighbours.Count; i++)
                    {
                        // The tree query can return the circle itself.
                        if (Neighbours[i] == lCircle) continue;

                        FuzzyPhysics.SweepResult SweepTest;

                        if (Neighbours[i] is PhysicsBox)
                        {
                            SweepTest = FuzzyPhysics.CircleBoxSweepTest(lCircle.PhysicsCollider, VelocityThisFrame * collisionTime, (Neighbours[i] as PhysicsBox).PhysicsCollider);
                        }
                        else
                        {
                            // Only boxes are swept; neighbours of any other type are skipped.
                            continue;
                        }

                        // Trigger hits are collected for later; among solid hits, the one with the
                        // smallest sweep time is kept.
                        if (SweepTest.collision)
                        {
                            if (Neighbours[i].IsTrigger)
                            {
                                SweepTest.hitBody = Neighbours[i];
                                TriggerCollisions.Add(SweepTest);
                            }
                            else if (!FirstCollision.collision || SweepTest.time < FirstCollision.time)
                            {
                                FirstCollision = SweepTest;
                                FirstCollision.hitBody = Neighbours[i];
                            }
                        }
                    }

                    if (FirstCollision.collision)
                    {
                        lCircle.Position = FirstCollision.position;

                        Intersection mIntersection = new Intersection();
                        mIntersection.BodyA = new CollisionBodyInfo(lCircle);
                        mIntersection.BodyB = new CollisionBodyInfo(FirstCollision.hitBody);
                        mIntersection.Point = FirstCollision.position;
                        mIntersection.Normal = FirstCollision.collisionNormal;
                        mIntersection.UnitNormal = FirstCollision.collisionNormal;
                        mIntersection.Penetration = FpValue.zero;
                        // Penetration is zero because the sweep already placed the circle at
                        // contact; ResolveVelocity changes lCircle.Velocity, which is why the step
                        // displacement is read again next.
                        PhysicsManager.DiscreteCollisions.ResolveVelocity(mIntersection);

                        VelocityThisFrame = lCircle.Velocity * PhysicsManager.Instance.TimeStep;
                        // Shrinks the remaining fraction by the part this hit used: with 1 left
                        // and a hit at 0.25, 0.75 remains; a next hit at 0.5 leaves 0.375.
                        collisionTime -= collisionTime * FirstCollision.time;
                    }
                    else
                    {
                        lCircle.Position += lCircle.Velocity * PhysicsManager.Instance.TimeStep * collisionTime;
                        collisionTime = FpValue.zero;
                    }

                    if (TriggerCollisions.Count > 0)
                    {
                        for (int i = 0; i < TriggerCollisions.Count; i++)
                        {
                            // With a solid hit, only triggers reached strictly earlier fire;
                            // without one, every trigger in the sweep fires.
                            if (FirstCollision.collision && !(TriggerCollisions[i].time < FirstCollision.time)) continue;

                            TriggerCollisions[i].hitBody.NotifyOfTrigger(lCircle);
                            lCircle.NotifyOfTrigger(TriggerCollisions[i].hitBody);
                        }
                    }
                }
            }

            // Turns the last per-step displacement back into a velocity, which carries the outcome
            // of any ResolveVelocity call.
            lCircle.Velocity = VelocityThisFrame / PhysicsManager.Instance.TimeStep;
        }

        #region Collisions
        #region Polygon

        /// <summary>
        /// The polygon and box overloads that take the circle second only swap the arguments.
        /// </summary>
        internal void ProcessCollision(PhysicsPolygon lPolygon, PhysicsCircle lCircle)
        {
            ProcessCollision(lCircle, lPolygon);
        }

        #endregion

        #region Box
        internal void ProcessCollision(PhysicsBox lBox, PhysicsCircle lCircle)
        {
            ProcessCollision(lCircle, lBox);
        }

        /// <summary>
        /// Treats the circle as already moved this step: a copy of its collider is set back by one
        /// step's displacement and swept forward; on a hit the circle goes to the contact, velocity
        /// is resolved, and the unused fraction (1 - time) is travelled with the new velocity.
        /// </summary>
        internal void ProcessCollision(PhysicsCircle lCircle, PhysicsBox lBox)
        {
            Circle Collider = lCircle.PhysicsCollider;

            // and see if the object would intersect if we put it where it 'should' be
            FpVector2 VelocityThisFrame = lCircle.Velocity * PhysicsManager.Instance.TimeStep;
            Collider.Position -= VelocityThisFrame;

            FuzzyPhysics.SweepResult SweepTest = FuzzyPhysics.CircleBoxSweepTest(Collider, VelocityThisFrame, lBox.PhysicsCollider);

            if (SweepTest.collision)
            {
                lCircle.Position = SweepTest.position;

                Intersection mIntersection = new Intersection();
                mIntersection.BodyA = new CollisionBodyInfo(lCircle);
                mIntersection.BodyB = new CollisionBodyInfo(lBox);
                mIntersection.Point = SweepTest.position;
                mIntersection.Normal = mIntersection.UnitNormal = SweepTest.collisionNormal;
                mIntersection.Penetration = FpValue.zero;
                PhysicsManager.DiscreteCollisions.ResolveVelocity(mIntersection);

                lCircle.Position += lCircle.Velocity * PhysicsManager.Instance.TimeStep * (FpValue.one - SweepTest.time);
            }
        }

        internal void ProcessCollision(PhysicsPolygon lPolygon, PhysicsBox lBox)
        {
            ProcessCollision(lBox, lPolygon);
        }
        #endregion

        #region Circle
        /// <summary>
        /// Circle pairs use discrete resolution only.
        /// </summary>
        internal void ProcessCollision(PhysicsCircle lCircleA, PhysicsCircle lCircleB)
        {
            PhysicsManager.DiscreteCollisions.ProcessCollision(lCircleA, lCircleB);
        }
        #endregion
        #endregion
    }
}
