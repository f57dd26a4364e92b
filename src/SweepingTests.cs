/*
 * Four debug behaviours exercise swept-circle collision from the physics library and draw the
 * results with PhysicsUtils. Test A sweeps one circle against each edge of a polygon. Test B puts
 * boxes in a quad tree and lets the circle slide along reflections, up to 16 times within one unit
 * of time. Tests C and D freeze the time scale and step PhysicsManager on the A key, and D also
 * draws a circle-circle sweep worked out against a summed-radius circle. In every test a body's
 * velocity comes from its offset to a target circle, so dragging the target steers the sweep.
 */
using UnityEngine;
using System.Collections.Generic;

using BrivaRo.Commons;
using BrivaRo.Input;
using BrivaRo.Animations;
using BrivaRo.Pooling;
using BrivaRo.Physics2D;
using BrivaRo.StateManagement;

using FullInspector;

/// <summary>
/// ExecuteInEditMode makes Update run while editing too, so the debug lines redraw as objects are
/// moved in the scene.
/// </summary>
[ExecuteInEditMode]
public class SweepingTestA : MonoBehaviour
{
	[SerializeField] private PhysicsCircle m_Ball;
	[SerializeField] private PhysicsCircle m_BallTarget;

	[SerializeField] private PhysicsPolygon m_Poly;

	private void Update ()
	{
		// Without all three references the test draws nothing.
		if (m_Ball != null && m_Poly != null && m_BallTarget != null)
		{
			// Velocity is the full offset to the target, so one unit of sweep time carries the
			// ball exactly onto it.
			m_Ball.Velocity = m_BallTarget.Position - m_Ball.Position;

			Line lBallRay = new Line (m_Ball.Position, m_Ball.Position + m_Ball.Velocity);
			PhysicsUtils.DrawLine (lBallRay, Color.yellow);


			for (int lIndex = 0; lIndex < m_Poly.PhysicsCollider.Lines.Length; lIndex ++)
			{
				Line lLine = m_Poly.PhysicsCollider.Lines [lIndex];

				// Each edge is swept on its own, and every hit is drawn, not only the nearest.
				FuzzyPhysics.SweepResult lResult = FuzzyPhysics.CircleLineSweepTest (m_Ball.PhysicsCollider, m_Ball.Velocity, lLine);

				if (lResult.collision)
				{
					PhysicsUtils.DrawCircle (lResult.position, m_Ball.Radius, Color.cyan);

					FpVector2 lReflectLine = m_Ball.Velocity.normalized + lLine.UnitNormal;
					// The green line shows the reflection vector returned by the sweep, starting
					// at the contact position.
					PhysicsUtils.DrawLine (new Line(lResult.position, lResult.position + lResult.reflectionVector), Color.green);
				}
			}
		}
	}
}
[ExecuteInEditMode]
public class SweepingTestB : MonoBehaviour
{
	[SerializeField] private PhysicsCircle m_Ball;
	[SerializeField] private PhysicsCircle m_BallTarget;

	[SerializeField] private PhysicsBox[] m_Boxes;

	[SerializeField] private QuadTree.Settings m_TreeSettings;
	[SerializeField] private FpVector2 m_TreeSize;

	private QuadTree m_Tree;

	private void Update ()
	{
		if (m_Ball != null && m_Boxes != null && m_BallTarget != null)
		{
			// The tree is rebuilt every frame, so boxes moved in the editor are picked up at once.
			m_Tree = new QuadTree (m_TreeSettings, FpVector2.zero, m_TreeSize, 0, null);
			m_Tree.Add (m_Ball);
			for (int lIndex = 0; lIndex < m_Boxes.Length; lIndex++)
				m_Tree.Add (m_Boxes[lIndex]);

			m_Ball.Velocity = m_BallTarget.Position - m_Ball.Position;

			Circle lBallCollider = m_Ball.PhysicsCollider;
			FpVector2 lBallVelocity = m_Ball.Velocity;
			// lTimeSlice is the share of this frame's motion still to spend; lMaxSlides caps the
			// loop at 16 bounces so a ball wedged between boxes cannot loop forever.
			int lMaxSlides = 16;
			FpValue lTimeSlice = FpValue.one;

			while (lTimeSlice > FpValue.zero && lMaxSlides > 0)
			{
				--lMaxSlides;
				// The broad bounds cover the circle and, when it moves, its swept path, so the
				// tree query reaches bodies it could touch during this slide.
				AABB lBallBroadBounds = AABB.CircleBounds (lBallCollider.Position, lBallCollider.Radius);
				if (lBallVelocity.sqrMagnitude > FpValue.zero)
				{
					lBallBroadBounds.ExtendAlongDirection (lBallVelocity);
				}

				List<PhysicsBody> lNeighbours = new List<PhysicsBody>();
				m_Tree.GetItems (lBallBroadBounds, (PhysicsBody lBody) => { lNeighbours.Add (lBody); });
				// With no nearby bodies there is nothing to hit, so the remaining time is dropped
				// and the loop ends.
				if (lNeighbours.Count == 0)
				{
					lTimeSlice = FpValue.zero;
					break;
				}

				FuzzyPhysics.SweepResult lClosestResult = new FuzzyPhysics.SweepResult ();
				lClosestResult.collision = false;
				for (int lNeighbourIndex = 0; lNeighbourIndex < lNeighbours.Count; lNeighbourIndex++)
				{
					// Skips the ball itself, which is also in the tree, and any body that is not a
					// box.
					if (lNeighbours[lNeighbourIndex] == m_Ball || !(lNeighbours [lNeighbourIndex] is PhysicsBox))
						continue;

					PhysicsBox lNeighbour = lNeighbours [lNeighbourIndex] as PhysicsBox;
					Line lVelocityLine = new Line (lBallCollider.Position, lBallCollider.Position + lBallVelocity);
					PhysicsUtils.DrawLine (lVelocityLine, new Color(1f, 1f, 0f, 0.1f));
					FuzzyPhysics.SweepResult lSmallestResult = FuzzyPhysics.CircleBoxSweepTest (lBallCollider, lBallVelocity,  lNeighbour.PhysicsCollider);
					if (lSmallestResult.collision)
					{
						// Keeps the hit with the smallest time of impact, the first contact along
						// the path.
						if (!lClosestResult.collision || lSmallestResult.time < lClosestResult.time)
						{
							lClosestResult = lSmallestResult;
						}
					}
				}

				if (lClosestResult.collision)
				{
					// The ball jumps to the contact position before the next slide starts.
					lBallCollider.Position = lClosestResult.position;
					PhysicsUtils.DrawCircle (lBallCollider, Color.cyan);

					if (lBallVelocity.sqrMagnitude > FpValue.zero && lClosestResult.time > FpValue.zero)
					{
						PhysicsUtils.DrawLine (new Line(lBallCollider.Position, lBallCollider.Position+lBallVelocity*lClosestResult.time), Color.yellow);
					}

					// The new velocity points along the reflection with the old speed, scaled by
					// the unused part of this sweep times the remaining slice; speed 10, hit at
					// time 0.25 and slice 1 give a length of 10 × 0.75 × 1 = 7.5.
					lBallVelocity =
						lClosestResult.reflectionVector.normalized *
						lBallVelocity.magnitude *
						((1-lClosestResult.time) * lTimeSlice);

					// The slice shrinks by the part consumed, so 1 becomes 1 − 1 × 0.25 = 0.75; a
					// zero velocity ends the loop instead.
					if (lBallVelocity.sqrMagnitude > FpValue.zero)
						lTimeSlice -= lTimeSlice * lClosestResult.time;
					else
						lTimeSlice = FpValue.zero;
				}
				else
				{
					// Nothing was hit, so the rest of the path is drawn and the loop ends.
					if (lBallVelocity.sqrMagnitude > FpValue.zero)
						PhysicsUtils.DrawLine (new Line(lBallCollider.Position, lBallCollider.Position+lBallVelocity), Color.yellow);
					lTimeSlice = FpValue.zero;
				}
				
			}
		}
	}
}

[ExecuteInEditMode]
public class SweepingTestC : MonoBehaviour
{
	[SerializeField] private PhysicsCircle m_Ball;
	[SerializeField] private PhysicsCircle m_BallTarget;

	[SerializeField] private PhysicsBox[] m_Boxes;

	[SerializeField] private QuadTree.Settings m_TreeSettings;
	[SerializeField] private FpVector2 m_TreeSize;

	private QuadTree m_Tree;
	
	/// <summary>
	/// Pauses Unity time and advances the physics by one step per press of A, so collisions can be
	/// inspected step by step.
	/// </summary>
	private void LateUpdate ()
	{
		Time.timeScale = 0;

		if (Input.GetKeyDown (KeyCode.A))
		{
			PhysicsManager.Instance.SimulateStep (true);
		}

		// Velocity is sixty times the offset to the target; a target 2 units away gives a speed of
		// 120.
		m_Ball.Velocity = (m_BallTarget.Position - m_Ball.Position) * 60;
	}
}

[ExecuteInEditMode]
public class SweepingTestD : MonoBehaviour
{
	[SerializeField] private PhysicsCircle m_CircleA;
	[SerializeField] private PhysicsCircle m_TargetA;

	[SerializeField] private PhysicsCircle m_CircleB;
	[SerializeField] private PhysicsCircle m_TargetB;

	[SerializeField] private QuadTree.Settings m_TreeSettings;
	[SerializeField] private FpVector2 m_TreeSize;

	private QuadTree m_Tree;
	
	private void LateUpdate ()
	{
		// Each circle's velocity is its offset to its own target.
		m_CircleA.Velocity = m_TargetA.Position - m_CircleA.Position;
		m_CircleB.Velocity = m_TargetB.Position - m_CircleB.Position;

		// Time is frozen and A steps the physics only when a PhysicsManager exists; the drawing
		// below runs either way.
		if (PhysicsManager.Instance != null)
		{
			Time.timeScale = 0;
			
			if (Input.GetKeyDown (KeyCode.A))
			{
				PhysicsManager.Instance.SimulateStep (true);
			}
		}

		PhysicsUtils.DrawLine (new Line(m_CircleA.Position, m_CircleA.Position + m_CircleA.Velocity), Color.cyan);
		PhysicsUtils.DrawLine (new Line(m_CircleB.Position, m_CircleB.Position + m_CircleB.Velocity), Color.cyan);

		//pretend that we're staying still
		FpVector2 lRelativeVelocity = m_CircleB.Velocity - m_CircleA.Velocity;

		Circle lMinkowskiCircle = m_CircleA.PhysicsCollider;
		Line lRelativeVelocityLine = new Line (m_CircleB.Position, m_CircleB.Position + lRelativeVelocity);
		// Adding B's radius to A's turns the two-circle test into a ray from B's centre against
		// one circle; radii 3 and 2 give a test radius of 5.
		lMinkowskiCircle.Radius += m_CircleB.Radius;

		FpVector2 lIntersectionPoint;

		// Finds the nearest point where B's relative path meets that circle and marks it in
		// magenta.
		if (FuzzyPhysics.GetNearestIntersectionPoint (lMinkowskiCircle, lRelativeVelocityLine, out lIntersectionPoint))
		{
			PhysicsUtils.DrawCircle (new Circle(lIntersectionPoint, FpValue.one * 5), Color.magenta, 4);

			//check if the point is within our line bounds
			if ((lIntersectionPoint - m_CircleB.Position).sqrMagnitude <= lRelativeVelocity.sqrMagnitude)
			{
				//calculate the time it takes to get from B to the point of intersection
				FpValue lRelativeVelocityFactorAtPointOfCollision = (lIntersectionPoint - m_CircleB.Position).magnitude / lRelativeVelocity.magnitude;
				
				//check if we actually cross the sweep line we want
				if (lRelativeVelocityFactorAtPointOfCollision > FpValue.zero || lRelativeVelocityFactorAtPointOfCollision < FpValue.one)
				{
					//Advance the sweep line ^ times
					Circle lCircleAAtPointOfCollision = m_CircleA.PhysicsCollider;
					// Both circles advance by their own velocity times the same fraction, giving
					// where each sits at contact; an intersection 4 units from B along a relative
					// velocity of length 8 gives a fraction of 0.5, so each moves half its
					// velocity.
					lCircleAAtPointOfCollision.Position += m_CircleA.Velocity * lRelativeVelocityFactorAtPointOfCollision;
					PhysicsUtils.DrawCircle (lCircleAAtPointOfCollision, Color.blue, 32);

					Circle lCircleBAtPointOfCollision = m_CircleB.PhysicsCollider;
					lCircleBAtPointOfCollision.Position += m_CircleB.Velocity * lRelativeVelocityFactorAtPointOfCollision;
					PhysicsUtils.DrawCircle (lCircleBAtPointOfCollision, Color.blue, 32);

					//grab the vector between their positions at the collision time
					FpVector2 lCollisionNormal = (m_CircleA.Position + m_CircleA.Velocity * lRelativeVelocityFactorAtPointOfCollision) - (m_CircleB.Position + m_CircleB.Velocity * lRelativeVelocityFactorAtPointOfCollision);
					// The magenta line starts at B's contact position and reaches A's, so its
					// length is the distance between the centres at contact.
					FpVector2 lSegmentStart = m_CircleB.Position + m_CircleB.Velocity * lRelativeVelocityFactorAtPointOfCollision;
					PhysicsUtils.DrawLine (new Line(lSegmentStart, lSegmentStart + lCollisionNormal), Color.magenta);
				}
			}
		}

		// Drawn last and translucent, so the summed circle and the relative path show whether or
		// not a hit was found.
		PhysicsUtils.DrawCircle (lMinkowskiCircle, new Color(1, 1, 0, 0.25f), 32);
		PhysicsUtils.DrawLine (lRelativeVelocityLine, new Color(0, 1, 0, 0.25f));
	}
}
