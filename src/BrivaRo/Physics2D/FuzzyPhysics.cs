using UnityEngine;
using System.Collections.Generic;

using UnityUtils = UnityEngine.Vector3;

namespace BrivaRo.Physics2D
{
	/// <summary>
	/// Fuzzy physics. A grab bag of useful physics functions, for some reason.
	/// </summary>
	public static class FuzzyPhysics
	{
        /// <summary>
        /// A ray hit: the body struck, the contact position and the distance travelled.
        /// </summary>
        public struct RayHit
		{
			public PhysicsBody bodyHit { get; internal set; }
			public FpVector2 position { get; internal set; }
			public FpValue distance { get; internal set; }
		}

        /// <summary>
        /// The outcome of a sweep test: whether a hit occurred, the time as a fraction from 0 to 1
        /// of the movement, the contact point, the reflection and the hit body.
        /// </summary>
        public struct SweepResult
		{
			public bool collision { get; internal set; }
			public FpValue time { get; internal set; }
			public FpVector2 position { get; internal set; }
			public FpVector2 reflectionVector { get; internal set; }
			public FpVector2 collisionNormal { get; internal set; }
			public PhysicsBody hitBody { get; internal set;}
		}

		/// <summary>
		/// Casts a movement sweep test agains a line.
		/// </summary>
		/// <param name="lCircle">Circle to cast.</param>
		/// <param name="lMovementVector">Direction/distance the circle is trying to move this frame.</param>
		/// <param name="lLine">Line to test agains.</param>
		public static SweepResult CircleLineSweepTest(Circle lCircle, FpVector2 lMovementVector, Line lLine)
		{
			SweepResult result = new SweepResult();
			result.collision = false;

			// no movement = no collision test
			if(lMovementVector.sqrMagnitude > FpValue.zero)
			{
				// Create versions of our circle and linest that extend along our movement direction
				FpVector2 movementPoint = lCircle.Position + lMovementVector;
				Line movementPath = new Line(lCircle.Position, movementPoint);

				// Move the line "forward" hit the circle radisu, because the each plane of the line actually represents 
				// 1 side of the cylinder

				// Determine which side we are on using the dot product of our movement and the normal of the line for direction
				FpValue dot = FpVector2.Dot(lMovementVector, lLine.Normal);
				// The sign picks which face of the line the circle approaches. Moving parallel to
				// the line gives a dot of zero, which uses -1.
				FpValue normalFacingFactor = dot > FpValue.zero ? FpValue.one : -FpValue.one;

				// Calcuate the vector in the middle of the cylinder that extends out along our movement path
				FpVector2 normal = lLine.UnitNormal * lCircle.Radius * normalFacingFactor;

				// Calculate our cylinder based off the wall plane (one side of our resulting rectangle)
				Line cylinder = new Line(lLine.A - normal, lLine.B - normal);
				result.collisionNormal = lLine.UnitNormal * normalFacingFactor;

				// Find the intersection between our movement path and our cyllinder measured from our circle
				FpVector2 n = lLine.UnitNormal;
				FpVector2 minIntersection = FpVector2.zero;

				if(CheckLineIntersection(cylinder, movementPath, true, out minIntersection))
				{
					result.collision = true;
					result.position = minIntersection;

					// Reflect the movement direction across the line normal
					result.reflectionVector = 
						lMovementVector - (2 * FpVector2.Dot(lMovementVector, lLine.UnitNormal) * lLine.UnitNormal).normalized;
				}
				else
				{
					// Determine if we hit either of the lines endpoint circles - find the closest circle intercept, then
					// subsequently find the closest circle to that intercept
					FpVector2[] linePoints = new FpVector2[2] { lLine.A, lLine.B };

					// Our closest intersection and it's distance
					FpVector2 closestCircleIntersection = FpVector2.zero;
					// MaxValue marks that no endpoint hit has been found yet.
					FpValue closestDist = FpValue.MaxValue;

					// Check for intersection based on our circle and our endpoints
					for(int i = 0 ; i < 2 ; i ++)
					{
						FpVector2[] points;

						if(GetIntersectionPoints(new Circle(linePoints[i], lCircle.Radius), movementPath, out points))
						{
							for(int j = 0 ; j < points.Length ; j++)
							{
								FpVector2 diff = points[j] - lCircle.Position;

								if(diff.sqrMagnitude < closestDist)
								{
									closestDist = diff.sqrMagnitude;
									closestCircleIntersection = points[j];
									// At an endpoint, the normal points from the corner to the
									// contact point, not along the line normal.
									n = (closestCircleIntersection - linePoints[i]).normalized;
								}
							}
						}
					}

					if(closestDist < FpValue.MaxValue)
					{
						result.position = closestCircleIntersection;
						result.collision = true;
					}
				}

				if(result.collision)
				{
					// The time is the distance to contact over the movement length. For example,
					// contact 2 along a movement of 8 gives 0.25.
					result.time = FpVector2.Dot(result.position - lCircle.Position, lMovementVector) / lMovementVector.sqrMagnitude;

					// Hits outside the range 0 to 1 lie behind the start or beyond this frame's
					// movement.
					if(result.time < FpValue.zero || result.time > FpValue.one)
						result.collision = false;
					else
						// Reflect the movement direction across the line normal
						result.reflectionVector = 
							(lMovementVector - 2 * FpVector2.Dot(lMovementVector, n) * n).normalized;
				}
			}

			return result;
		}

		/// <summary>
		/// Tests circle movement against a stationary circle.
		/// </summary>
		/// <param name="lCircleA">Circle attempting to move.</param>
		/// <param name="lMovementA">Vector direction/distance they are trying to move.</param>
		/// <param name="lCircleB">Stationary circle.</param>
		/// <param name="lMovementB">Vector direction/distance they are trying to move.</param>
		public static SweepResult CircleCircleSweepTest(Circle lCircleA, FpVector2 lMovementA, Circle lCircleB, FpVector2 lMovementB)
		{
			SweepResult result = new SweepResult();

			result.collision = false;

			// Calculate the relative velocity
			FpVector2 dir = lMovementB - lMovementA;

			// Increases circle radius by other circle's radius and converts the swept test into a ray cast test
			Circle a = lCircleA;
			Line line = new Line(lCircleB.Position, lCircleB.Position + dir);
			// Adding B's radius to A turns the test into a point on B's path against one enlarged
			// circle. For example, radii 1 and 2 become radius 3.
			a.Radius += lCircleB.Radius;

			FpVector2 intersectPoint;
			if(GetNearestIntersectionPoint(a, line, out intersectPoint))
			{
				// Determine the timestamp of the collsion (%percent of movement path before collision)
				result.time = FpVector2.Dot(intersectPoint - lCircleB.Position, dir) / dir.sqrMagnitude;
				result.collision = result.time >= FpValue.zero && result.time <= FpValue.one;
			}

			return result;
		}

		/// <summary>
		/// Casts a movement sweep test against a box.
		/// </summary>
		/// <param name="lCircle">Circle to test movement against.</param>
		/// <param name="lMovementVector">Direction/distance circle is attempting to move.</param>
		/// <param name="lBox">Box to test movement against.</param>
		public static SweepResult CircleBoxSweepTest(Circle lCircle,FpVector2 lMovementVector,AABB lBox)
		{
			SweepResult result = new SweepResult();
			result.collision = false;

			// Reduces # of collision checks
			if(lMovementVector.sqrMagnitude > FpValue.zero)
			{
				// Create once - these are the sides of our AABB used for sweep calcs
				Line[] boxSideLines = new Line[4] 
				{
					new Line(lBox.TopLeft, lBox.TopRight),
					new Line(lBox.TopRight, lBox.BottomRight),
					new Line(lBox.BottomRight, lBox.BottomLeft),
					new Line(lBox.BottomLeft, lBox.TopLeft)
				};

				FpVector2 negMovementVector = lMovementVector * -FpValue.one;

				// Check for any collisions against any box sides
				for(int j = 0 ; j < boxSideLines.Length ; j++)
				{
					// This is measured from each side's Position.
					FpVector2 toCircle = lCircle.Position - boxSideLines[j].Position;

					// Checking for valid collisions only - two asumptions: 
					// 1) Is our velocity heading to the plane. Cos(x) = 1 (opposite directions) to 90* (parallel)
					// 2) Is our center of mass in front of the line? 
					if(FpVector2.Dot(negMovementVector, boxSideLines[j].Normal) > 0 && 
						FpVector2.Dot(toCircle, boxSideLines[j].Normal) > 0)
					{
						// Our resulting collision data for that side
						SweepResult collisionData = CircleLineSweepTest(lCircle, lMovementVector, boxSideLines[j]);

						if(collisionData.collision)
						{
							// Select the first resulting side for our finaly result (ensure it's the closest time)
							if(!result.collision || collisionData.time < result.time)
							{
								result = collisionData;
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Checks if two lines intersect.
		/// </summary>
		/// <returns><c>true</c>, if the lines intersect, <c>false</c> otherwise.</returns>
		/// <param name="lLineA">Line A.</param>
		/// <param name="lLineB">Line B.</param>
		/// <param name="lLimitToSegment">If set to <c>true</c> then the intersection point is limited to the line segments.</param>
		/// <param name="lIntersectionPoint">Point of intersection.</param>
		public static bool CheckLineIntersection(Line lLineA, Line lLineB,
			bool lLimitToSegment, out FpVector2 lIntersectionPoint)
		{
			return CheckLineIntersection(lLineA.A, lLineA.B, lLineB.A, lLineB.B, lLimitToSegment, out lIntersectionPoint);
		}

		public static bool CheckLineIntersection(FpVector2 lStartA, FpVector2 lEndA, FpVector2 lStartB, FpVector2 lEndB,
			bool lLimitToSegment, out FpVector2 lIntersectionPoint)
		{
			// Each line is written as Ax + By = C; delta is the determinant of the pair.
			FpValue Al1 = lEndA.y - lStartA.y;
			FpValue Bl1 = lStartA.x - lEndA.x;
			FpValue Cl1 = Al1 * lStartA.x + Bl1 * lStartA.y;

			// ldL2 represents the second line.
			FpValue Al2 = lEndB.y - lStartB.y;
			FpValue Bl2 = lStartB.x - lEndB.x;
			FpValue Cl2 = Al2 * lStartB.x + Bl2 * lStartB.y;

			FpValue delta = Al1 * Bl2 - Al2 * Bl1;
			// Parallel or coincident lines give delta zero, and no point is returned.
			if (delta == FpValue.zero)
			{
				lIntersectionPoint = FpVector2.zero;
				return false;
			}
			else
			{
				lIntersectionPoint = new FpVector2(
					(Bl2 * Cl1 - Bl1 * Cl2) / delta,
					(Al1 * Cl2 - Al2 * Cl1) / delta
				);
				
				// Without this limit the infinite lines are intersected; with it, both segments
				// must contain the point.
				if(lLimitToSegment)
				{
					return Line.IsPointWithinLine(lIntersectionPoint, lStartA, lEndA) && 
						Line.IsPointWithinLine(lIntersectionPoint, lStartB, lEndB); 
				}
				else
					return true;
			}
		}
		
		/// <summary>
		/// Gets the intersection points of a circle and a Line.
		/// </summary>
		/// <returns><c>true</c> if intersection occurred, otherwise <c>false</c>.</returns>
		/// <param name="lCircle">Circle to check collision against referenced line</param>
		/// <param name="lLine">Line to check collision against.</param>
		/// <param name="lIntersectionPoints">Array of Vector2 points of intersection attempting to fill.</param>
		public static bool GetIntersectionPoints(Circle lCircle,Line lLine,out FpVector2[] lIntersectionPoints)
		{
			//http://stackoverflow.com/questions/1073336/circle-line-segment-collision-detection-algorithm

			lIntersectionPoints = null;
			
			// Const operations
			FpValue a,b;

			// Square our raius
			FpValue r = lCircle.Radius * lCircle.Radius;

			// Square our line distance
			FpValue dSqr = lLine.AB.sqrMagnitude;
			
			FpVector2 f =  lLine.A - lCircle.Position;

			// a = 2 d dot (P1-c) = 2 d dot f
			a = 2 * FpVector2.Dot(lLine.AB, f);

			// b = (P1-c) (P1-c) -r^2 = f dot f - r^2
			b = f.sqrMagnitude - r;
			
			// d = a^2 - 4ab

			FpValue discriminant = a * a - 4 * dSqr * b;

			// A near-zero-length segment is rejected so the division by dSqr below stays finite.
			if( dSqr <= FpMath.Epsilon || discriminant < FpValue.zero)
			{
				// No real solutions, line and circle don't intersect.
			}
			else
			{
				// Changed behaviour to allow singular results (sharing same vector for both intersection points)
				if(discriminant == FpValue.zero)
				{
					FpValue t1 = -a / (2 * dSqr);
					lIntersectionPoints = new FpVector2[1] {lLine.A + lLine.AB * t1};
					return true;
				}
				else
				{
					// t = -b +- sqrt(d) / 2a
					FpValue sqrtDisc = FpMath.Sqrt(discriminant);

					FpValue k = 2 * dSqr;

					// The roots are not limited to the range 0 to 1, so the points can lie on the
					// infinite line beyond the segment.
					lIntersectionPoints = new FpVector2[2] {lLine.A + lLine.AB * (-a + sqrtDisc) / k, lLine.A + lLine.AB * (-a - sqrtDisc) / k};
					
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the nearest intersection point between a circle and a line.
		/// </summary>
		/// <returns><c>true</c> if an intersection occurred, <c>false</c> otherwise.</returns>
		/// <param name="lCircle">Circle to check collision against.</param>
		/// <param name="lLine">Line to check collision against.</param>
		/// <param name="lIntersectionPoint">Point of intersection.</param>
		public static bool GetNearestIntersectionPoint(Circle lCircle,Line lLine,out FpVector2 lIntersectionPoint)
		{
			lIntersectionPoint = FpVector2.zero;

			FpVector2[] intersects;
			
			if(GetIntersectionPoints(lCircle,lLine,out intersects))
			{
				// Line is coincident with circle
				if(intersects.Length == 1)
				{
					lIntersectionPoint = intersects[0];
					return true;
				}

				FpVector2 intersectionPoint;

				// The root closer to the line's start A is chosen, which is the first contact
				// along the direction of motion.
				if((lLine.A - intersects[0]).sqrMagnitude < (lLine.A - intersects[1]).sqrMagnitude)
					intersectionPoint = intersects[0];		
				else
					intersectionPoint = intersects[1];

				lIntersectionPoint = intersectionPoint;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Cast a circle at a position looking for walls/physics objects.
		/// </summary>
		/// <returns>The list of physics objects found whose colliders are inside the cast circle.</returns>
		/// <param name="lPosition">Position of the cast circle.</param>
		/// <param name="lRadius">Radius of the cast circle.</param>
		public static PhysicsBody[] CircleCast(UnityUtils lPosition,FpValue lRadius)
		{
			// The 3D position's x and z become the 2D x and y; the y value is dropped.
			return CircleCast(new FpVector2(lPosition.x,lPosition.z),lRadius);
		}

		/// <summary>
		/// Cast a circle at a position looking for walls/physics objects.
		/// </summary>
		/// <returns>The list of physics objects found whose colliders are inside the cast circle.</returns>
		/// <param name="lCircle">Circle to test for physics objects.</param>
		public static PhysicsBody[] CircleCast(Circle lCircle)
		{
			return CircleCast(lCircle.Position,lCircle.Radius);
		}

		/// <summary>
		/// Cast a circle at a position looking for walls/physics objects.
		/// </summary>
		/// <returns>The list of physics objects found whose colliders are inside the cast circle.</returns>
		/// <param name="lPosition">Position of the cast circle.</param>
		/// <param name="lRadius">Radius of the cast circle.</param>
		public static PhysicsBody[] CircleCast(FpVector2 lPosition,FpValue lRadius)
		{
			List<PhysicsBody> foundBodies = new List<PhysicsBody> ();

			if(PhysicsManager.Instance != null)
			{
				Circle circle = new Circle(lPosition,lRadius);
				Intersection intersection = new Intersection();

				// Only circle bodies are tested; all other body shapes are never returned.
				for (int bodyIndex = 0; bodyIndex < PhysicsManager.Instance.Bodies.Count; bodyIndex++)
				{
					if(PhysicsManager.Instance.Bodies[bodyIndex] is PhysicsCircle)
					{
						if (Intersection.CheckIntersection(circle, (PhysicsManager.Instance.Bodies[bodyIndex] as PhysicsCircle).PhysicsCollider, intersection))
						{
							foundBodies.Add (PhysicsManager.Instance.Bodies [bodyIndex]);
						}
					}
				}
			}
			else
			{
				// Without a PhysicsManager the cast logs a warning and returns an empty array, not
				// null.
				Debug.LogWarning("No active PhysicsManager instance. CircleCast requires a PhysicsManager to be active.");
			}

			return foundBodies.ToArray ();
		}
	}
}
