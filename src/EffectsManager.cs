/*
 * Spawns a spark prefab where two pucks collide, when their relative speed reaches
 * m_VelocityThreshold. It subscribes to the physics collision event in Start and unsubscribes in
 * OnDestroy.
 */
using UnityEngine;
using BrivaRo.Physics;
using BrivaRo.Physics2D;

/// <summary>
/// Script that controls manager for all effects
/// </summary>
public sealed class EffectsManager : MonoBehaviour
{	
	[SerializeField]
	private SmallSparksEffectVars m_SmallSparksVars;

	[System.Serializable] private sealed class SmallSparksEffectVars {
		[Tooltip("Small sparks prefab for collisions")]			public GameObject	m_Prefab;
		[Tooltip("Velocity threshold to spawn small sparks")]	public float		m_VelocityThreshold = 5;	

		[Tooltip("The height (Y-axis, in world space) which the sparks spawn since collision info is in 2D (on the X & Z world axis). ")]
		public float m_SpawnHeight = 0.5f;
	}

	void Start()
	{
		PhysicsManager.Instance.Events.OnCollision += PhysicsEvent_OnCollision;
	}

	void OnDestroy()
	{
		PhysicsManager.Instance.Events.OnCollision -= PhysicsEvent_OnCollision;
	}

	private void PhysicsEvent_OnCollision(Intersection collisionInfo)
	{
		// Spawns small sparks on collision between pucks. 
		bool lCollisionBeteenPucks = collisionInfo.BodyA.body.gameObject.CompareTag(Tags.PUCKS) && collisionInfo.BodyB.body.gameObject.CompareTag(Tags.PUCKS);
		if (lCollisionBeteenPucks)
		{
			// Relative velocity is used, so a head-on hit at 3 + 3 gives 6 and passes the default
			// threshold of 5.
			FpVector2 lVelocityDiff = collisionInfo.BodyA.body.Velocity - collisionInfo.BodyB.body.Velocity;
			float lVelocityMagnitude = lVelocityDiff.magnitude.FloatValue;

			if (lVelocityMagnitude >= m_SmallSparksVars.m_VelocityThreshold) {
				float lX = collisionInfo.Point.x.FloatValue;
				// The 2D physics y axis maps to world Z, and the world height comes from
				// m_SpawnHeight.
				float lZ = collisionInfo.Point.y.FloatValue;

				Instantiate(m_SmallSparksVars.m_Prefab, new Vector3(lX, m_SmallSparksVars.m_SpawnHeight, lZ), Quaternion.identity);
			}
		}
	}
}
