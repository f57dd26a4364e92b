/*
 * Every frame, including in the editor, a circle and a movable box are each tested against a
 * static box. When a test finds an overlap, it draws the contact point and the penetration vector.
 * The two tests share one Intersection object, and each resets BodyA and BodyB before its check,
 * so results from the circle test never carry into the box test. On overlap, the circle's velocity
 * is zeroed, and the box gets a green outline showing where it would sit once pushed out.
 */
using BrivaRo.Physics2D;
using UnityEngine;

[ExecuteInEditMode]
public class CircleBoxTest : MonoBehaviour 
{
    [SerializeField] private PhysicsCircle m_Circle;
    [SerializeField] private PhysicsBox m_Box;

    [SerializeField] private PhysicsBox m_StaticBox;


    private Intersection m_Intersection = new Intersection();

    private DiscreteSolver m_Solver = new DiscreteSolver();

    private void Update()
    {
        if (m_Circle != null && m_StaticBox != null)
        {
            m_Intersection.BodyA = new CollisionBodyInfo(m_Circle);
            m_Intersection.BodyB = new CollisionBodyInfo(m_StaticBox);

            bool intersects = Intersection.CheckIntersection(m_Circle.PhysicsCollider, m_StaticBox.PhysicsCollider, m_Intersection);

            if (intersects)
            {
                PhysicsUtils.DrawCircle(m_Intersection.Point, FpValue.one * 3, Color.cyan, 4);

                // The line runs from the contact point along the unit normal, scaled by the
                // penetration depth; it is yellow for positive penetration and magenta for zero or
                // negative.
                PhysicsUtils.DrawLine(new Line(m_Intersection.Point, m_Intersection.Point + m_Intersection.UnitNormal * m_Intersection.Penetration),
                    m_Intersection.Penetration > FpValue.zero ? Color.yellow : Color.magenta);

                FpVector2 prevPos = m_Circle.Position;
                PhysicsUtils.DrawCircle(m_Circle.Position, m_Circle.Radius, Color.green, 32);
                m_Circle.Position = prevPos;
                // The velocity is cleared on every frame the circle overlaps the static box, so it
                // stops moving while in contact.
                m_Circle.Velocity = FpVector2.zero;
            }
        }

        if (m_Box != null && m_StaticBox != null)
        {
            m_Intersection.BodyA = new CollisionBodyInfo(m_Box);
            m_Intersection.BodyB = new CollisionBodyInfo(m_StaticBox);

            bool intersects = Intersection.CheckIntersection(m_Box.PhysicsCollider, m_StaticBox.PhysicsCollider, m_Intersection);

            if (intersects)
            {
                PhysicsUtils.DrawCircle(m_Intersection.Point, FpValue.one * 3, Color.cyan, 4);

                PhysicsUtils.DrawLine(new Line(m_Intersection.Point, m_Intersection.Point + m_Intersection.UnitNormal * m_Intersection.Penetration),
                    m_Intersection.Penetration > FpValue.zero ? Color.yellow : Color.magenta);

                AABB previous = m_Box.Bounds;

                // Moves the outline back along the normal by the penetration depth; for example, a
                // position of (5,3), a normal of (0,1) and a penetration of 2 give (5,1).
                previous.Position = m_Intersection.BodyA.body.Position - m_Intersection.UnitNormal * m_Intersection.Penetration;

                PhysicsUtils.DrawAABB(previous, Color.green);
            }
        }
    }
}
