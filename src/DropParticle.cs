/*
 * Animates a dropped piece by hand: Drop sets its velocity and spin, and each frame moves, rotates
 * and accelerates it downward.
 */
using UnityEngine;

public class DropParticle : MonoBehaviour {

    private const float FLOOR = -500.0f;

    private Vector2 m_Velocity;
    private float m_Angular;

    public void Drop( Vector2 lInitialForce, float lAngular ) {
        m_Velocity = lInitialForce;
        m_Angular = lAngular;
    }

    void Update() {
        transform.eulerAngles += (Vector3.forward * Time.deltaTime * m_Angular);

        transform.position += new Vector3( m_Velocity.x, m_Velocity.y, 0.0f ) * Time.deltaTime;

        m_Velocity.y += Physics.gravity.y * Time.deltaTime;

        // The floor is tested in local space, while the movement above is applied in world space.
        if( transform.localPosition.y < FLOOR ) {
            GameObject.Destroy( gameObject );
        }
    }

}
