/*
 * Drives a puck's Trail component and the lightning that goes with it. Activate maps a 0–1 attack
 * value through a curve to the trail lifetime and turns the lightning flag on or off. Each frame,
 * Update spawns a lightning prefab at a fixed interval while the flag is set and the puck is fast
 * enough.
 */
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

[RequireComponent(typeof(Trail))]
public sealed class TrailController : MonoBehaviour
{
	[SerializeField][Tooltip("Trail effect parameters")]
	private TrailEffectParameters m_TrailEffectParameters;

	[SerializeField][Tooltip("The puck that is the parent of this trail controller.")]
	private Puck m_Puck;

	[SerializeField][Tooltip("Parameters for the lightning effect")]
	private LightningEffectParameters m_LightingEffectParameters;

	private float m_CurrentLightningSpawnTime;
	private bool m_ApplyLightning;

	[System.Serializable] private sealed class TrailEffectParameters
	{
		[Tooltip("How the interpolation is done between minimum & maximum lengths above. Both x/y axis must be in the range 0-1")]
		public AnimationCurve m_InterpolationCurve;

		[Tooltip("Minimum Length of the trail")]
		public float m_MinimumLength = 0.1f;

		[Tooltip("Maximum Length of the trail")]
		public float m_MaximumLength = 0.7f;

		/// <summary>
		/// Interpolate given a certain step in the range 0-1 and according to the animation curve and the min/max length above.
		/// </summary>
		public float Interpolate(float step)
		{
			// The curve output is clamped to 0–1 and then mapped to the length range. With a
			// linear curve, step 0.5 gives 0.1 + 0.6 * 0.5 = 0.4.
			float lClampedStep 		= Mathf.Clamp01(m_InterpolationCurve.Evaluate(step));
			return Mathf.Lerp (m_MinimumLength, m_MaximumLength, lClampedStep);
		}
	}

	[System.Serializable] private sealed class LightningEffectParameters
	{
		[Tooltip("Trail lightning prefab to instantiate")]
		public GameObject m_Prefab;

		[Tooltip("Spawn time for the trail lightning prefab")]
		public float m_SpawnTime = 0.15f;

		[Tooltip("Will spawn lightning if the speed is above this value.")]
		public float m_SpeedThreshold = 5.0f;
	}

	private Trail m_TrailEffect;

	void Awake()
	{
		m_TrailEffect = GetComponent<Trail>();
	}

	/// <summary>
	/// The spawn timer restarts whenever the object is toggled, so a reactivated trail waits a full
	/// interval before its first bolt.
	/// </summary>
	void OnEnable()
	{
		m_CurrentLightningSpawnTime = 0.0f;
	}

	void OnDisable()
	{
		m_CurrentLightningSpawnTime = 0.0f;
	}

	void Update()
	{
		TryUpdateLightning();
	}

	/// <summary>
	/// Activates the trail.
	/// </summary>
	/// <param name="attackValue">Attack value of the puck in the range 0-1 (percent)</param>
	/// <param name="applyLightning">Applies lightning shortly after (or during) trail activation.</param>
	public void Activate(float attackValue, bool applyLightning)
	{
		gameObject.SetActive (true);
		float lPercentage = Mathf.Clamp01 (attackValue);
		float lLength = m_TrailEffectParameters.Interpolate (lPercentage);

		// The interpolated length is used as the trail's lifetime, so higher attack values give
		// longer-lived trails.
		m_TrailEffect.TrailData.Lifetime = lLength;
		// The flag stays as set until the next Activate call. Deactivating the object pauses
		// Update but does not clear it.
		m_ApplyLightning = applyLightning;
	}

	private void TryUpdateLightning()
	{
		if (m_ApplyLightning)
		{
			m_CurrentLightningSpawnTime += Time.deltaTime;

			float lVelocityMagnitude = m_Puck.Velocity.magnitude.FloatValue;

			// The timer keeps growing while the puck is slow. After a slow stretch, the first
			// frame above the speed threshold spawns a bolt at once, and then the timer resets to
			// 0.
			if (m_CurrentLightningSpawnTime > m_LightingEffectParameters.m_SpawnTime && lVelocityMagnitude > m_LightingEffectParameters.m_SpeedThreshold)
			{
				Instantiate (m_LightingEffectParameters.m_Prefab, transform.position, Quaternion.identity);
				m_CurrentLightningSpawnTime = 0.0f;
			}
		}
	}
}
