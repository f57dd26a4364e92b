/*
 * Maps a stamina fraction to a configured output through buckets for red, yellow and green. Each
 * bucket covers the half-open range from MinValue up to but not including MaxValue. Before
 * serialization, every bucket is replaced by a copy whose numbers have been round-tripped through
 * FpValue from their string form. NormaliseStamina puts the input fraction through the same
 * conversion before comparing it.
 */
using System;
using System.Runtime.Serialization;
using BriviRix.FixedMath;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
[JsonObject]
public sealed class StaminaCalculator
{
	[Serializable]
	[JsonObject]
	public sealed class Bucket
	{
		[Range(0f, 1f)]
		public float MinValue;

		[Range(0f, 1f)]
		public float MaxValue;

		[Range(0f, 1f)]
		public float Value;
	}

	public enum eBucketType
	{
		RED,
		YELLOW,
		GREEN
	}

	[SerializeField]
	[JsonProperty]
	private Bucket[] m_Buckets;

	[JsonIgnore]
	public readonly int BUCKET_TYPE_COUNT = Enum.GetNames(typeof(eBucketType)).Length;

	[JsonConstructor]
	public StaminaCalculator()
	{
		// One slot per enum member, and each slot stays null until the inspector or the JSON fills
		// it.
		m_Buckets = new Bucket[BUCKET_TYPE_COUNT];
	}

	public float NormaliseStamina(float lCurrentStamina, float lMaxStamina)
	{
		// InverseLerp returns 0 when max is zero, so a max of zero gives a fraction of 0.
		float lStaminaFraction = Mathf.Clamp01(Mathf.InverseLerp(0f, lMaxStamina, lCurrentStamina));
		FpValue lRoundedFraction = new FpValue(lStaminaFraction.ToString());
		// The first matching bucket wins. With buckets 0–0.3→0.2, 0.3–0.7→0.5 and 0.7–1→1, stamina
		// 50/100 returns 0.5. Full stamina gives 1.0, which matches no bucket because MaxValue is
		// exclusive, so it falls through to the raw fraction.
		for (int i = 0; i < m_Buckets.Length; i++)
		{
			Bucket bucket = m_Buckets[i];
			if ((float)lRoundedFraction >= bucket.MinValue && (float)lRoundedFraction < bucket.MaxValue)
			{
				return Mathf.Clamp01(bucket.Value);
			}
		}
		return Mathf.Clamp01(lStaminaFraction);
	}

	private void PrepareBucketsForSerialization()
	{
		for (int i = 0; i < m_Buckets.Length; i++)
		{
			Bucket bucket = m_Buckets[i];
			FpValue lRoundedMin = new FpValue(bucket.MinValue.ToString());
			FpValue lRoundedMax = new FpValue(bucket.MaxValue.ToString());
			FpValue lRoundedValue = new FpValue(bucket.Value.ToString());
			Bucket lRoundedBucket = new Bucket
			{
				MinValue = (float)lRoundedMin,
				MaxValue = (float)lRoundedMax,
				Value = (float)lRoundedValue
			};
			// Each slot gets a new Bucket holding the converted values instead of an edited copy
			// of the old one.
			m_Buckets[i] = lRoundedBucket;
		}
	}

	[OnSerializing]
	internal void OnSerializingMethod(StreamingContext context)
	{
		PrepareBucketsForSerialization();
	}
}
