using UnityEngine;

/// <summary>
/// Casts input rays onto the pitch floor, so drags and taps can be turned into world positions.
/// </summary>
public class RaycastingUtils : SingletonMonoBehaviour<RaycastingUtils>
{
	/// <summary>
	/// A hit on the target the ray was cast against.
	/// </summary>
	public class HitResult
	{
		public RaycastHit Hit;
	}

	[SerializeField]
	private Collider m_FloorCollider;

	public Collider FloorCollider
	{
		get { return m_FloorCollider; }
	}

	/// <summary>
	/// Casts the ray against the colliders on lTarget and its children whose layer is in
	/// lLayerMask, and returns the nearest hit, or null when the ray misses them all.
	/// </summary>
	public HitResult GetHitOnTarget(Transform lTarget, Ray lRay, int lLayerMask)
	{
		HitResult lResult = null;

		foreach (Collider lCollider in lTarget.GetComponentsInChildren<Collider>())
		{
			RaycastHit lHit;
			if ((lLayerMask & (1 << lCollider.gameObject.layer)) != 0 && lCollider.Raycast(lRay, out lHit, Mathf.Infinity)
				&& (lResult == null || lHit.distance < lResult.Hit.distance))
			{
				lResult = new HitResult { Hit = lHit };
			}
		}

		return lResult;
	}
}
