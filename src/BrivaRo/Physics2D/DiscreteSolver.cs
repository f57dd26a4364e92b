using UnityEngine;
using System;
using System.Collections.Generic;

namespace BrivaRo.Physics2D
{
    // Resolves collisions assuming movement happens after this frame

	public class DiscreteSolver : CollisionSolver
	{
		private Func<PhysicsBody,PhysicsBody,Intersection>[,] m_IntersectionJumpTable;
		private List<Intersection> m_Intersections = new List<Intersection>();
		private List<PhysicsBody> m_Neighbours = new List<PhysicsBody>();


		/// <summary>
		/// Collects every pair the given body overlaps, skipping pairs already resolved either way
		/// round and pairs where both bodies are static. The returned list is a reused field and is
		/// cleared on the next call, so callers must consume it before calling again.
		/// </summary>
		internal override IEnumerable<Intersection> ProcessCollision(PhysicsBody lBody,QuadTree lSystem)
		{
			// Neighbours are gathered into a list first because the quad tree reports them through
			// a callback. The query box is the body's Bounds, so only bodies whose bounds overlap
			// are tested.
			m_Neighbours.Clear();
			lSystem.GetItems(lBody.Bounds, (lNeighbour) =>
			{
				m_Neighbours.Add(lNeighbour);
			});

			m_Intersections.Clear();

			if(m_Neighbours != null && m_Neighbours.Count > 0)
			{
				for(int i = 0 ; i < m_Neighbours.Count ; i++)
				{
                    // The quad tree returns the querying body too, and a body must never be tested
                    // against itself.
                    if (lBody == m_Neighbours[i])
                        continue;

                    // Checking both directions keeps a pair from being resolved twice when each
                    // body is processed in turn.
                    if (lBody.HasResolvedAgainstBody(m_Neighbours[i]) || m_Neighbours[i].HasResolvedAgainstBody(lBody))
                        continue;

					// Two static bodies have zero inverse mass between them, so resolving them
					// would divide by zero in the impulse step.
					if (lBody.IsStatic && m_Neighbours[i].IsStatic)
						continue;


					Intersection intersection = null;


					// Polygons meet circles here too; a polygon with a box or another polygon has
					// no test and produces no intersection.
					if(lBody is PhysicsCircle)
					{
						if(m_Neighbours[i] is PhysicsCircle)
						{
							intersection = ProcessCollision(lBody as PhysicsCircle,m_Neighbours[i] as PhysicsCircle);
						}
						else if(m_Neighbours[i] is PhysicsBox)
						{
							intersection = ProcessCollision(lBody as PhysicsCircle,m_Neighbours[i] as PhysicsBox);
						}
						else if(m_Neighbours[i] is PhysicsPolygon)
						{
							intersection = ProcessCollision(lBody as PhysicsCircle,m_Neighbours[i] as PhysicsPolygon);
						}
					}
					else if(lBody is PhysicsPolygon && m_Neighbours[i] is PhysicsCircle)
					{
						intersection = ProcessCollision(lBody as PhysicsPolygon,m_Neighbours[i] as PhysicsCircle);
					}
					else if(lBody is PhysicsBox)
					{
						if(m_Neighbours[i] is PhysicsCircle)
						{
							intersection = ProcessCollision(lBody as PhysicsBox,m_Neighbours[i] as PhysicsCircle);
						}
						else if(m_Neighbours[i] is PhysicsBox)
						{
							intersection = ProcessCollision(lBody as PhysicsBox,m_Neighbours[i] as PhysicsBox);
						}
					}

					if(intersection != null)
					{
						if(m_Intersections == null)
							m_Intersections = new List<Intersection>();

						m_Intersections.Add(intersection);
					}
				}
			}

			return m_Intersections;
		}

        /// <summary>
        /// Init must run before ProcessContactPair, because the jump table stays null until then.
        /// The size 3 is the table's width per side and must exceed the largest BodyShape value
        /// cast to int.
        /// </summary>
        public void Init()
        {
            InitIntersectionJumpTable(3);
        }

        void InitIntersectionJumpTable(int size)
        {
            // The null check makes repeated Init calls harmless; the table is built only once.
            if(m_IntersectionJumpTable == null)
            {
                m_IntersectionJumpTable = new Func<PhysicsBody,PhysicsBody,Intersection>[size,size];

                //Circle Vs Circle
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Circle, PhysicsBody.BodyShape.Circle, (bodyA, bodyB)=>{
                    return ProcessCollision((PhysicsCircle)bodyA, (PhysicsCircle)bodyB);
                });

                //Circle Vs Box
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Circle, PhysicsBody.BodyShape.Box, (bodyA, bodyB)=>{
                    return ProcessCollision((PhysicsCircle)bodyA, (PhysicsBox)bodyB);
                });

                //Box Vs Circle
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Box, PhysicsBody.BodyShape.Circle, (bodyA, bodyB)=>{
                    return ProcessCollision((PhysicsBox)bodyA, (PhysicsCircle)bodyB);
                });

                //Box Vs Box
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Box, PhysicsBody.BodyShape.Box, (bodyA, bodyB)=>{
                    return ProcessCollision((PhysicsBox)bodyA, (PhysicsBox)bodyB);
                });

                //Polygon Vs Circle
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Polygon, PhysicsBody.BodyShape.Circle, (bodyA, bodyB)=>{
                    return ProcessCollision((PhysicsPolygon)bodyA, (PhysicsCircle)bodyB);
                });

                //Circle Vs Polygon
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Circle, PhysicsBody.BodyShape.Polygon, (bodyA, bodyB)=>{
                    return ProcessCollision((PhysicsCircle)bodyA, (PhysicsPolygon)bodyB);
                });

                //Polygon Vs Box
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Polygon, PhysicsBody.BodyShape.Box, (bodyA, bodyB)=>{
                    return ProcessCollision((PhysicsPolygon)bodyA, (PhysicsBox)bodyB);
                });

                //Box Vs Polygon
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Box, PhysicsBody.BodyShape.Polygon, (bodyA, bodyB)=>{
                    return ProcessCollision((PhysicsBox)bodyA, (PhysicsPolygon)bodyB);
                });

                //Polygon Vs Polygon
                AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape.Polygon, PhysicsBody.BodyShape.Polygon, (bodyA, bodyB)=>{
                    return ProcessCollision((PhysicsPolygon)bodyA, (PhysicsPolygon)bodyB);
                });
            }
        }

        private void AddFunctionToInitIntersectionJumpTable(PhysicsBody.BodyShape shapeA, PhysicsBody.BodyShape shapeB, Func<PhysicsBody, PhysicsBody, Intersection> function)
        {
            m_IntersectionJumpTable[(int)shapeA, (int)shapeB] = function;
        }

        /// <summary>
        /// Throws if no function is registered for the shape pair, so every combination of a 3x3
        /// table must be filled.
        /// </summary>
        private Intersection RunFunctionAtInitIntersectionJumpTable(PhysicsBody.BodyShape shapeA, PhysicsBody.BodyShape shapeB, PhysicsBody bodyA, PhysicsBody bodyB)
        {
            return m_IntersectionJumpTable[(int)shapeA, (int)shapeB].Invoke(bodyA, bodyB);
        }

        public Intersection ProcessContactPair(ContactPair lContactPair)
        {
            // The shapes are read from the pair itself, so a's shape picks the row and b's shape
            // picks the column.
            return RunFunctionAtInitIntersectionJumpTable(lContactPair.a.Shape, lContactPair.b.Shape, lContactPair.a, lContactPair.b);
        }

        // ************************************************************
        // Resolves collisions and triggers based on motion before processing 
        // ************************************************************

        #region Processors 

        internal Intersection ProcessCollision(PhysicsBox lBox, PhysicsCircle lCircle)
        {
            // Swaps the arguments so the circle is always BodyA. The normal then always points
            // from the circle toward the box.
            return ProcessCollision(lCircle,lBox);
        }

        internal Intersection ProcessCollision(PhysicsCircle lCircle, PhysicsBox lBox)
        {
            // The intersection is taken from the pool and handed back on a miss. On a hit the
            // caller owns it and must return it.
            Intersection intersection = Intersection.Get();

            intersection.BodyA.SetBody(lCircle);
            intersection.BodyB.SetBody(lBox);

            if(Intersection.CheckIntersection(lCircle.PhysicsCollider, lBox.PhysicsCollider, intersection))
            {
                return intersection;
            }

            Intersection.Return(intersection);

            return null;
        }

		internal Intersection ProcessCollision(PhysicsCircle lCircleA, PhysicsCircle lCircleB)
		{
			Intersection intersection = Intersection.Get();

			intersection.BodyA.SetBody(lCircleA);
			intersection.BodyB.SetBody(lCircleB);

			if(Intersection.CheckIntersection(lCircleA.PhysicsCollider, lCircleB.PhysicsCollider, intersection))
			{
				return intersection;
			}

			Intersection.Return(intersection);

			return null;
		}

        internal Intersection ProcessCollision(PhysicsBox lBoxA, PhysicsBox lBoxB)
        {
            Intersection intersection = Intersection.Get();

            intersection.BodyA.SetBody(lBoxA);
            intersection.BodyB.SetBody(lBoxB);

            if(Intersection.CheckIntersection(lBoxA.PhysicsCollider, lBoxB.PhysicsCollider, intersection))
            {
                return intersection;
            }

            Intersection.Return(intersection);

            return null;
        }

        internal Intersection ProcessCollision(PhysicsPolygon lPolygon, PhysicsCircle lCircle)
        {
            return ProcessCollision(lCircle, lPolygon);
        }

        internal Intersection ProcessCollision(PhysicsCircle lCircle, PhysicsPolygon lPolygon)
        {
            // This object is created with new instead of taken from the pool, yet a miss still
            // passes it to Intersection.Return.
            Intersection intersection = new Intersection();

            intersection.BodyA.SetBody(lCircle);
            intersection.BodyB.SetBody(lPolygon);

            if(Intersection.CheckIntersection(lCircle.PhysicsCollider, lPolygon.PhysicsCollider, intersection))
            {
                return intersection;
            }

            Intersection.Return(intersection);

            return null;
        }

        internal Intersection ProcessCollision(PhysicsPolygon lPolygon, PhysicsBox lBox)
        {
            // Pairs involving a polygon and a box, or two polygons, always report no intersection.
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

        #endregion


        internal void ResolveDiscreteIntersection(Intersection lIntersection)
        {
            // Trigger bodies only report overlap. They receive no impulse and no push-out.
            if(!lIntersection.BodyA.body.IsTrigger && !lIntersection.BodyB.body.IsTrigger)
            {
                // Velocity is resolved before positions are changed, so the impulse uses the
                // contact state as it was detected.
                ResolveVelocity(lIntersection);

                ResolveInterpenetration(lIntersection);
            }
        }


        /// <summary>
        /// Applies a normal impulse and a Coulomb friction impulse at the contact point, using the
        /// velocities captured when the intersection was built.
        /// </summary>
        internal void ResolveVelocity(Intersection lIntersection)
        {
            //1 get angular velocities
            FpValue angularVelocityA = lIntersection.BodyA.angularVelocity;
            FpValue angularVelocityB = lIntersection.BodyB.angularVelocity;

            //2 define vector that will be used for calculation of contact point intersection velocity
            FpVector2 relativeSeparationA = lIntersection.Point - lIntersection.BodyA.position;
            FpVector2 relativeSeparationB = lIntersection.Point - lIntersection.BodyB.position;

            //3 get relative velocity between a-border-b
            // * For a theoretical explanation: normal = vectorBetweenAAndBCenter, penetration = overlappingArea and collisionPoint is in the middle of their midpoint
            FpVector2 relativeVelocity = 
                lIntersection.BodyB.linearVelocity + FpVector2.Cross(angularVelocityB, relativeSeparationB)
                - ( lIntersection.BodyA.linearVelocity + FpVector2.Cross(angularVelocityA, relativeSeparationA) );


            //4 get cos(O) between velocity and normal - if 0 then ignore - we need the angle between these two vectors
            FpVector2 velocityVector = relativeVelocity.normalized;

            // * Dot Product = CosO of their angle
            FpValue normalCosO = FpVector2.Dot(velocityVector, lIntersection.UnitNormal);

            // if bodies are receiding...apply impulse else ignore
            if(normalCosO <= FpValue.zero)
            {
                // These two-dimensional cross products give each body's lever arm about the
                // normal. They feed the rotational part of the effective mass.
                FpValue relativeSeparationANormalCross = FpVector2.Cross(relativeSeparationA, lIntersection.UnitNormal);
                FpValue relativeSeparationBNormalCross = FpVector2.Cross(relativeSeparationB, lIntersection.UnitNormal);

                FpValue massSum = lIntersection.BodyA.body.InverseMass + lIntersection.BodyB.body.InverseMass;

                // If sum of mass is 0 - that means there are 2 infinitely heavy objects colliding - cannot occur
                if (massSum != FpValue.zero)
                {
                    // The effective mass scales each body's terms by its collisionCount. SetBody
                    // resets that count to one, so by default this is the usual inverse-mass sum
                    // plus the rotational terms.
                    massSum = 
                        (lIntersection.BodyA.body.InverseMass * lIntersection.BodyA.collisionCount) + 
                        (lIntersection.BodyB.body.InverseMass * lIntersection.BodyB.collisionCount) + 
                        (lIntersection.BodyA.body.InverseInertia * relativeSeparationANormalCross * relativeSeparationANormalCross * lIntersection.BodyA.collisionCount) + 
                        (lIntersection.BodyB.body.InverseInertia * relativeSeparationBNormalCross * relativeSeparationBNormalCross * lIntersection.BodyB.collisionCount) ;
                    
                    // * If a normal != 0, then inverseMass != 0
                    // * collisionCount is the amount of times this colider has collided this frame

                    //5 get coefficient of restitution
                    FpValue minRestitution = FpMath.Min(lIntersection.BodyA.body.Restitution, lIntersection.BodyB.body.Restitution);

                    //6 get relative velocity in the direction of normal
                    FpValue relativeVelocityNormalDirCos = FpVector2.Dot(relativeVelocity, lIntersection.UnitNormal);

                    //7 get normal impulse (impulse that is perpendicular to contact point/normal)
                    // PARAMS
                            // if e = 0 then perfectly inelastic collision (velocity after collision is 0) else perfectly elastic (velocity after collision is different and body will bounce away)
                            // Relative velocity of bodies relative to surface normal
                            // Mass 0 = infinite mass and not incorrectly evaluating infinity

                    FpValue normalImpulse = 
                        (FpValue.one + minRestitution) * -FpValue.one * relativeVelocityNormalDirCos / massSum;


                    //8 impulse vector
                    FpVector2 impulse = normalImpulse * lIntersection.UnitNormal;


                    // Set new velocity and introduce collisionCount to count the amount of times this deltatime a collider has collided
                    lIntersection.BodyA.body.Velocity += (-lIntersection.BodyA.body.InverseMass * impulse);
                    // BodyA takes the impulse with a negative sign because the normal points from
                    // A toward B.
                    lIntersection.BodyA.body.AngularVelocity += (-lIntersection.BodyA.body.InverseInertia * FpVector2.Cross(relativeSeparationA, impulse));

                    lIntersection.BodyB.body.Velocity += (lIntersection.BodyB.body.InverseMass * impulse);
                    lIntersection.BodyB.body.AngularVelocity += (lIntersection.BodyB.body.InverseInertia * FpVector2.Cross(relativeSeparationB, impulse));



                    //NOTE: Tangent direction is perpendicular to normal direction and will be used for friction calculations
                        // Use relativeVelocity as read-only after first calculation and simply decompose it into 2 axises (normal and tangent)

                    //9 get static and dynamic friction values geometric average
                    FpValue staticFriction = FpMath.Sqrt(lIntersection.BodyA.body.StaticFriction * lIntersection.BodyA.body.StaticFriction + 
                        lIntersection.BodyB.body.StaticFriction * lIntersection.BodyB.body.StaticFriction);

                    // Despite the step comment, both coefficients are combined as the square root
                    // of the sum of squares. For example, 0.5 and 0.5 give about 0.707, not a
                    // geometric mean.
                    FpValue dynamicFriction = FpMath.Sqrt(lIntersection.BodyA.body.DynamicFriction * lIntersection.BodyA.body.DynamicFriction + 
                        lIntersection.BodyB.body.DynamicFriction * lIntersection.BodyB.body.DynamicFriction);


                    //10 find the tangent velocity by subtracting the normal direction from the total relative velocity
                    FpVector2 tangentVelocityVector = relativeVelocity - lIntersection.UnitNormal * relativeVelocityNormalDirCos;

                    //11 get unit vector of tangent velocity
                    FpVector2 tangentUnitVec = tangentVelocityVector.normalized;

                    //12 get force needed to stop objects from sliding
                        // Tangent direction velocity / cos(0/-1)-angle direction velocity
                        // something at 90* has a tangent velocity = normalVelocityCos * tangentUnitVec

                    FpValue tangentForce = - FpVector2.Dot(relativeVelocity, tangentUnitVec) / massSum;

                    //13 define frictional impulse vec
                    FpVector2 frictionalImpulse = FpVector2.zero;

                    //14 use friction coefficients to simulate Columb's Law - note that the else statement would mean we are already sliding
                    if(FpMath.Abs(tangentForce) < normalImpulse * staticFriction)
                    {
                        frictionalImpulse = tangentUnitVec * tangentForce;
                    }
                    else
                    {
                        frictionalImpulse = tangentUnitVec * -normalImpulse * dynamicFriction;
                    }

                    //15 apply impulse to the body with separation factored
                    lIntersection.BodyA.body.Velocity += -lIntersection.BodyA.body.InverseMass * frictionalImpulse;
                    lIntersection.BodyA.body.AngularVelocity += -lIntersection.BodyA.body.InverseInertia * FpVector2.Cross(relativeSeparationA, frictionalImpulse);

                    lIntersection.BodyB.body.Velocity += lIntersection.BodyB.body.InverseMass * frictionalImpulse;
                    lIntersection.BodyB.body.AngularVelocity += lIntersection.BodyB.body.InverseInertia * FpVector2.Cross(relativeSeparationB, frictionalImpulse);
                }
            }
        }

        /// <summary>
        /// Pushes the bodies apart along the normal in proportion to their inverse masses, then
        /// applies a second percentage correction for penetration deeper than the slop.
        /// </summary>
        internal void ResolveInterpenetration(Intersection lIntersection)
        {
            FpValue inverseMassSum = lIntersection.BodyA.body.InverseMass + lIntersection.BodyB.body.InverseMass;

            // When both inverse masses are zero, both bodies are immovable and the division below
            // would fail.
            if(inverseMassSum <= FpValue.zero)
                return;

            // correctional impulse (to correct overlap)
            FpVector2 solveVector = lIntersection.UnitNormal * lIntersection.Penetration / inverseMassSum;

            //Add to center point respectively
            if(lIntersection.BodyA.body.IsStatic)
            {
                lIntersection.BodyB.body.Position += lIntersection.BodyB.body.InverseMass * solveVector;
            }
            else if(lIntersection.BodyB.body.IsStatic)
            {
                lIntersection.BodyA.body.Position -= lIntersection.BodyA.body.InverseMass * solveVector;
            }
            else
            {
                // When both bodies can move, each is pushed only half of its inverse-mass share.
                lIntersection.BodyA.body.Position -= lIntersection.BodyA.body.InverseMass * solveVector * FpValue.half;
                lIntersection.BodyB.body.Position += lIntersection.BodyB.body.InverseMass * solveVector * FpValue.half;
            }


            // ********************************
            // 2.0 Positional correction - Remove sinking slop (correctional penetration)

            // Value has to be greater than or equal to 0 and not less for positional correction calculation
            FpVector2 correctionalImpulse = FpMath.Max(lIntersection.Penetration - CollisionSolver.CORRECTIONAL_SLOP, FpValue.zero) / inverseMassSum * 
                                                CollisionSolver.CORRECTIONAL_PERCENT * lIntersection.UnitNormal;

            lIntersection.BodyA.body.Position -= lIntersection.BodyA.body.InverseMass * correctionalImpulse;
            lIntersection.BodyB.body.Position += lIntersection.BodyB.body.InverseMass * correctionalImpulse;
        }
    }
}
