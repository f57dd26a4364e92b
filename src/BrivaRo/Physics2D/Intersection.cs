using System;
using UnityEngine;

namespace BrivaRo.Physics2D
{
	/// <summary>
	/// This is a snapshot of a body's state at the moment the intersection was built. The resolver
	/// reads velocities from here but writes its results to the live body.
	/// </summary>
	public sealed class CollisionBodyInfo
	{
			//Could be the collision after position/rotation of this frame was calculated.

		public PhysicsBody body;
			
		/// <summary>
		/// Position of the body. 
		/// If not colliding, just get the %body's position.
		/// </summary>
		public FpVector2 position;

			/// <summary>
			/// Rotation of the body. 
			/// If not colliding, just get the %body's rotation.
			/// </summary>
		public FpValue rotation;

		/// <summary>
		/// Linear velocity of the body. 
		/// If not colliding, just get the %body's velocity.
		/// </summary>
		public FpVector2 linearVelocity;

		/// <summary>
		/// Angular velocity of the body. 
		/// If not colliding, just get the %body's angular velocity.
		/// </summary>
		public FpValue angularVelocity;

		/// <summary>
		/// How many times this body has collided with another body. 
		/// </summary>
		public FpValue collisionCount;
		public CollisionBodyInfo(){}

		public CollisionBodyInfo(PhysicsBody lBody)
		{
			SetBody(lBody);
		}

		public void SetBody(PhysicsBody lBody)
		{
			// collisionCount is reset to one on every SetBody, so a pooled Intersection never
			// carries over an old count.
			collisionCount = FpValue.one;

			body = lBody;
			position = body.Position;
			rotation = body.Rotation;
			linearVelocity = body.Velocity;
			angularVelocity = body.AngularVelocity;
		}
	}

	public sealed class Intersection
	{
		private static GenericPool<Intersection> m_Pool;
		public CollisionBodyInfo BodyA = new CollisionBodyInfo();
		public CollisionBodyInfo BodyB = new CollisionBodyInfo();
		public FpVector2 Point;
		public FpVector2 Normal;
		public FpVector2 UnitNormal;
		public int PolygonIndex;
		public FpValue Penetration;

		public static void PreparePool(int lSize)
		{
			// On return to the pool only the body references are cleared. Point, normal and
			// penetration keep stale values until the next test overwrites them.
			m_Pool = new GenericPool<Intersection>(lSize,(lObject)=>{
				lObject.BodyA.body = null;
				lObject.BodyB.body = null;
			});
		}

		/// <summary>
		/// PreparePool must be called first; until then the pool is null.
		/// </summary>
		public static Intersection Get()
		{
			return m_Pool.Get();
		}

		public static void Return(Intersection lObject)
		{
			m_Pool.Return(lObject);
		}

		#region Circle To Circle

		// Reference(for pure math - used SAT and other methods): https://rosettacode.org/wiki/Circles_of_given_radius_through_two_points
		/// <summary>
		/// Check the intersection between a circle and another circle. 
		/// </summary>
		/// <returns><c>true</c>, if the circles intersect, <c>false</c> otherwise.</returns>
		/// <param name="lCircleA">First circle.</param>
		/// <param name="lCircleB">Second circle.</param>
		/// <param name="lData">Intersection data to fill.</param>
		public static bool CheckIntersection(Circle lCircleA, Circle lCircleB, Intersection lData)
		{
			FpVector2 vectorBetweenPoints = lCircleA.Position - lCircleB.Position;
			FpValue radiusSum = lCircleA.Radius + lCircleB.Radius;
			
            // The penetration is positive when the circles overlap. For example, radii 1 and 1
            // with centres 1.5 apart give a penetration of 0.5.
            lData.Penetration = radiusSum - vectorBetweenPoints.magnitude;

            lData.Normal = lCircleB.Position - lCircleA.Position;

            // When the centres coincide the direction is undefined, so up is used to keep the
            // normal non-zero.
            if (lData.Normal.magnitude == FpValue.zero)
                lData.Normal = FpVector2.up;

            // This uses the unit normal, so the point lands on A's rim.
            lData.UnitNormal = lData.Normal.normalized;
            lData.Point = lCircleA.Position + lData.UnitNormal * lCircleA.Radius;

           // The test compares squared values to avoid a square root. Circles that exactly touch
           // count as intersecting.
           return (vectorBetweenPoints.sqrMagnitude <= (radiusSum) * (radiusSum));
		}

		#endregion


		#region Box To Box

		/// <summary>
		/// Check the intersection between a 2D axis aligned bounding box and another box. 
		/// </summary>
		/// <returns><c>true</c>, if the boxes intersect, <c>false</c> otherwise.</returns>
		/// <param name="lBoxA">First box.</param>
		/// <param name="lBoxB">Second box.</param>
		/// <param name="lData">Intersection data.</param>
		public static bool CheckIntersection(AABB lBoxA, AABB lBoxB,Intersection lData)
		{
			// Only an overlap test. Normal, point and penetration are left unset on the
			// intersection data.
			if (lBoxA.Max.x < lBoxB.Min.x || lBoxA.Min.x > lBoxB.Max.x)
				return false;

			if (lBoxA.Max.y < lBoxB.Min.y || lBoxA.Min.y > lBoxB.Max.y)
				return false;

			return true;
		}

		#endregion

		#region AABB <> Circle

		/// <summary>
		/// Check the intersection between a circle and a box (wrier order does not matter for this function - organization purposes only). 
		/// </summary>
		/// <returns><c>true</c>, if they intersect, <c>false</c> otherwise.</returns>
		/// <param name="lCircle">Circle to test.</param>
		/// <param name="lBox">Box to test.</param>
		/// <param name="lData">Intersection data to fill.</param>
		public static bool CheckIntersection(Circle lCircle,AABB lBox,Intersection lData)
		{
			return CheckIntersection(lBox,lCircle,lData);
		}

		// https://www.gamedev.net/articles/programming/general-and-gameplay-programming/swept-aabb-collision-detection-and-response-r3084/
		/// <summary>
		/// Check the intersection between a box and a circle. 
		/// </summary>
		/// <returns><c>true</c>, if they intersect, <c>false</c> otherwise.</returns>
		/// <param name="lBox">Box to test.</param>
		/// <param name="lCircle">Circle to test.</param>
		/// <param name="lData">Intersection data to fill.</param>
		public static bool CheckIntersection(AABB lBox,Circle lCircle,Intersection lData)
		{
			// Get the nearest point on the bounding box from circle position
			lData.Point = lBox.NearestPointOnBounds(lCircle.Position);
			lData.Normal = lData.Point - lCircle.Position;

			if(lData.Normal.magnitude == FpValue.zero)
				lData.Normal = FpVector2.up;

			// The penetration is the radius minus the distance to the nearest box point. For
			// example, radius 1 at distance 0.3 gives 0.7.
			lData.Penetration = lCircle.Radius - lData.Normal.magnitude;

			// Inside the box, increment penetration value for collision response (pushes collider to the nearest edge on bounding box)
			if(lBox.Contains(lCircle.Position))
			{
				// When the centre lies inside the box, two radii are subtracted from the
				// penetration.
				lData.Penetration += (-lCircle.Radius - lCircle.Radius);
			}

			lData.UnitNormal = lData.Normal.normalized;

			// A centre inside the box always counts as a hit, even if the nearest boundary point
			// is beyond the radius.
			return lData.Normal.sqrMagnitude < lCircle.RadiusSquared || lBox.Contains(lCircle.Position);
		}
		#endregion


		#region Circle To Line

		// http://stackoverflow.com/questions/24677268/whats-the-fastest-way-to-check-circle-line-segment-collision
		/// <summary>
		/// Check the intersection between a circle and a line segment. 
		/// </summary>
		/// <returns><c>true</c>, if they intersect, <c>false</c> otherwise.</returns>
		/// <param name="lCircle">Circle to test.</param>
		/// <param name="lLine">Line segment to test.</param>
		/// <param name="lData">Intersection data to fill.</param>
		public static bool CheckIntersection(Circle lCircle,Line lLine, Intersection lData)
		{
			lData.Point = lLine.GetClosestPointOnLine(lCircle.Position);
			lData.Normal = -lLine.Normal;
			// The line normal is negated so the reported normal faces back toward the circle side.
			lData.UnitNormal = -lLine.UnitNormal;

			FpVector2 circleToPoint = lData.Point - lCircle.Position;
			bool hit = circleToPoint.sqrMagnitude < lCircle.RadiusSquared;

			if(hit)
			{
				lData.Penetration = lCircle.Radius - circleToPoint.magnitude;

				return true;
			}
			
			// On a miss the penetration is zeroed, but the point and normal from this test stay
			// written.
			lData.Penetration = FpValue.zero;
			
			return false;
		}

		#endregion

		#region Circle To Polygon

		public static bool CheckIntersection(Circle lCircle,Polygon lPolygon, Intersection lData)
		{
			if(lPolygon.Lines != null)
			{
				for(int i = 0 ; i < lPolygon.Lines.Length ; i++)
				{
					Line line = lPolygon.Lines[i];
					// Polygon lines are stored relative to the polygon, so each one is offset into
					// world space. Line is assumed to be a copy, so the stored line is left
					// unchanged.
					line.Position += lPolygon.Position;

					// The first edge that hits wins; the remaining edges are not checked for a
					// deeper contact.
					if(CheckIntersection(lCircle,line,lData))
					{
						lData.PolygonIndex = i;

						return true;
					}
				}
			}

			return false;
		}
		#endregion

		public override string ToString ()
		{
			return string.Format ("Collision: BodyA - {0} , BodyB {1}", BodyA.body.name, BodyB.body.name) + 
				string.Format("\nBodyA: Pos {0} , Lin.Vel {1} , Ang.Vel {2}", BodyA.position.ToString(), 
					BodyA.linearVelocity.ToString(), BodyA.angularVelocity.ToString()) +
				string.Format("\nBodyB: Pos {0} , Lin.Vel {1} , Ang.Vel {2}", BodyB.position.ToString(), 
					BodyB.linearVelocity.ToString(), BodyB.angularVelocity.ToString()) + 
				string.Format("\nPoint: {0}  ,  Penetration {1}",Point.ToString(),Penetration.ToString());
		}
	}
}
