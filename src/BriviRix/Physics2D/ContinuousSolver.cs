/*
 * Moves circles through a step by sweeping them against boxes, so a circle stops at the first box
 * along its path and all other cases go to PhysicsManager.DiscreteCollisions.
 * ProcessContinuousCircle splits the step into passes. Each pass finds candidates in the quad
 * tree, takes the earliest solid hit, places the circle there, applies the discrete solver's
 * impulse response, and continues with the new velocity for the time that is left. The circle-box
 * overload sweeps a circle that has already been moved by rewinding it one step first.
 */
using BriviRix.FixedMath;
using System.Collections.Generic;

namespace BriviRix.Physics2D
{
    public class ContinuousSolver : CollisionSolver
    {
        #region CONS / DESS

        public ContinuousSolver() { }

        #endregion

        /// <summary>
        /// Only a moving circle is swept. Stationary circles and every other shape go through the
        /// discrete solver, and its returned intersections are not passed on, so callers always get
        /// null.
        /// </summary>
        internal override IEnumerable<Intersection> ProcessCollision(PhysicsBody lBody, QuadTree lSystem)
        {
            if(lBody.Velocity.sqrMagnitude > FpValue.zero && lBody is PhysicsCircle)
            {
                ProcessContinuousCircle(lBody as PhysicsCircle, lSystem);
            }
            else
            {
                PhysicsManager.DiscreteCollisions.ProcessCollision(lBody, lSystem);
            }
            return null; //we don`t collect data in this mode
        }

        internal void ProcessContinuousCircle(PhysicsCircle lCircle, QuadTree lTree)
        {
            // Caps the loop at 64 passes. If the passes run out while lTimeLeft is still above
            // zero, that remaining fraction of the step is not travelled.
            int lSanityCounter = 64;

            // Fraction of the time step still to travel, running from one down to zero.
            // lDisplacement is the full-step movement at the current velocity.
            FpValue lTimeLeft = FpValue.one;
            FpVector2 lDisplacement = lCircle.Velocity * lCircle.ParentManager.TimeStep;

            while (lTimeLeft > FpValue.zero && lSanityCounter > 0)
            {
                lSanityCounter--;

                AABB lDisplaceBounds = AABB.CircleBounds(lCircle.Position, lCircle.Radius);
                if (lDisplacement.sqrMagnitude > FpValue.zero) lDisplaceBounds.ExtendAlongDirection(lDisplacement);

                List<PhysicsBody> lNeighbours = new List<PhysicsBody>();
                lTree.GetItems(lDisplaceBounds, (PhysicsBody lBody) => {

                    lNeighbours.Add(lBody);
                });

                if (lNeighbours.Count == 0)
                {
                    lCircle.Position += lCircle.Velocity * lCircle.ParentManager.TimeStep * lTimeLeft;
                    lTimeLeft = FpValue.zero;
                }
                else
                {
                    FuzzyPhysics.SweepResult lFirstHit = new FuzzyPhysics.SweepResult();
                    lFirstHit.collision = false;

                    List<FuzzyPhysics.SweepResult> lTriggerResults = new List<FuzzyPhysics.SweepResult>(); //additional test on trigger volume


                    for (int i = 0; i < lNeighbours.Count; i++)
                    {
                        if (lNeighbours[i] == lCircle) continue;

                        FuzzyPhysics.SweepResult lResult;

                        if (lNeighbours[i] is PhysicsBox)
                        {
                            // Sweeps only the part of the displacement still left, so lResult.time
                            // is a fraction of that remainder, not of the whole step.
                            lResult = FuzzyPhysics.CircleBoxSweepTest(lCircle.PhysicsCollider, lDisplacement * lTimeLeft, (lNeighbours[i] as PhysicsBox).PhysicsCollider);
                        }
                        else continue; //only boxes are swept here, other shapes are ignored



                        if (lResult.collision)
                        {
                            // Trigger hits are recorded but never stop the circle. Among solid
                            // boxes, the smallest time wins.
                            if (lNeighbours[i].IsTrigger)
                            {
                                lResult.hitBody = lNeighbours[i];
                                lTriggerResults.Add(lResult);
                            }
                            else
                            {
                                if (!lFirstHit.collision || lResult.time < lFirstHit.time)
                                {
                                    lFirstHit = lResult;
                                    lFirstHit.hitBody = lNeighbours[i];
                                }
                            }
                        }
                    }



                    if (lFirstHit.collision)
                    {
                        // The circle sits exactly at the sweep's touching position, so penetration
                        // is zero and only the velocity response is applied.
                        lCircle.Position = lFirstHit.position;

                        Intersection lData = new Intersection();
                        lData.BodyA = new CollisionBodyInfo(lCircle);
                        lData.BodyB = new CollisionBodyInfo(lFirstHit.hitBody);

                        lData.Point = lFirstHit.position;
                        lData.Normal = lFirstHit.collisionNormal;
                        lData.UnitNormal = lFirstHit.collisionNormal;
                        lData.Penetration = FpValue.zero;
                        PhysicsManager.DiscreteCollisions.ResolveVelocity(lData);

                        // ResolveVelocity changed the velocity, so the displacement is recomputed.
                        // lTimeLeft shrinks by the used share of the remainder: 1 with a hit at
                        // 0.25 leaves 0.75, and a later hit at 0.5 leaves 0.375.
                        lDisplacement = lCircle.Velocity * lCircle.ParentManager.TimeStep;
                        lTimeLeft -= lTimeLeft * lFirstHit.time;
                    }
                    else
                    {
                        lCircle.Position += lCircle.Velocity * lCircle.ParentManager.TimeStep * lTimeLeft;
                        lTimeLeft = FpValue.zero;
                    }
                }
            }

            // Writes the velocity back from the last displacement. After any hit, that
            // displacement was derived from the post-impulse velocity.
            lCircle.Velocity = lDisplacement / lCircle.ParentManager.TimeStep;
        }



        internal void ProcessCollision(PhysicsBox lBox, PhysicsCircle lCircle)
        {
            ProcessCollision(lCircle, lBox);
        }

        /// <summary>
        /// Expects the circle to have already moved by this step's displacement. A copy of its
        /// collider is pushed back by that amount and swept forward to the box. On a hit, the
        /// circle is placed at the contact, bounced, and moved on for the unused part: a hit at
        /// time 0.4 moves it 0.6 of a step with the new velocity.
        /// </summary>
        internal void ProcessCollision(PhysicsCircle lCircle, PhysicsBox lBox)
        {
            Circle lInitialCircle = lCircle.PhysicsCollider;
            FpVector2 lDisplacement = lCircle.Velocity * lCircle.ParentManager.TimeStep;

            lInitialCircle.Position = lInitialCircle.Position - lDisplacement;

            FuzzyPhysics.SweepResult lResult = FuzzyPhysics.CircleBoxSweepTest(lInitialCircle, lDisplacement, lBox.PhysicsCollider);

            if (lResult.collision)
            {
                lCircle.Position = lResult.position;

                Intersection lData = new Intersection();
                lData.BodyA = new CollisionBodyInfo(lCircle);
                lData.BodyB = new CollisionBodyInfo(lBox);
                lData.Point = lResult.position;
                lData.Normal = lData.UnitNormal = lResult.collisionNormal;
                lData.Penetration = FpValue.zero;
                PhysicsManager.DiscreteCollisions.ResolveVelocity(lData);

                lCircle.Position += lCircle.Velocity*lCircle.ParentManager.TimeStep * (FpValue.one - lResult.time);
            }
        }

        internal void ProcessCollision(PhysicsCircle lCircleA, PhysicsCircle lCircleB)
        {
            PhysicsManager.DiscreteCollisions.ProcessCollision(lCircleA, lCircleB);
        }
    }
}
