/*
 * Resets a body's speed to a fixed magnitude after each collision with a listed target, while
 * keeping its direction. Awake falls back to the body on the same GameObject and disables the
 * component if there is none.
 */
using UnityEngine;
using BrivaRo.Physics2D;

public class FakeRestitutionModifier : MonoBehaviour
{
    [SerializeField]
    private PhysicsBody m_PhysicsBody;
    [SerializeField]
    private PhysicsBody[] m_OnHitTargets;
    [SerializeField]
    private float m_VelocityMagnitude;

    private void Awake()
    {
        if (m_PhysicsBody == null)
        {
            m_PhysicsBody = GetComponent<PhysicsBody>();
        }
        if (m_PhysicsBody == null)
        {
            enabled = false;
        }
    }

    private void OnFuzzyPhysicsCollision(PhysicsBody lOther)
    {
        for (int i = 0; i < m_OnHitTargets.Length; i++)
        {
            if (lOther == m_OnHitTargets[i])
            {
                // A body at rest has no direction to keep, so it is left alone.
                if (m_PhysicsBody.Velocity.sqrMagnitude > 0)
                {
                    m_PhysicsBody.Velocity = m_PhysicsBody.Velocity.normalized * m_VelocityMagnitude;
                }
            }
        }
    }
}
