/*
 * Per-position tuning asset that can be edited in Unity or loaded from JSON. It holds a position
 * name, an out-of-position penalty percentage, a stamina calculator and one StatsManager per card
 * tier. Stat lookups pick the manager for the card's tier and can scale the result by the penalty.
 * After JSON deserialization, each manager receives the tier 0, level 1 stats as its floor and a
 * back-reference to this asset, which lets its drag friction use the stamina calculator.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

[Serializable]
[JsonObject]
public class PositionStats : ScriptableObject
{
	[SerializeField]
	[JsonProperty(Required = Required.AllowNull)]
	private string m_Position;

	[SerializeField]
	[JsonProperty(Required = Required.AllowNull)]
	[Range(0f, 100f)]
	private float m_OutOfPositionPenalty = 10f;

	[SerializeField]
	[JsonProperty(Required = Required.AllowNull)]
	private StaminaCalculator m_StaminaCalculator = new StaminaCalculator();

	[SerializeField]
	[JsonProperty(Required = Required.AllowNull)]
	private StatsManager[] m_CardTierStatsManagers = new StatsManager[5];

	[JsonIgnore]
	public string Position
	{
		get
		{
			return m_Position;
		}
		set
		{
			m_Position = value;
		}
	}

	[JsonIgnore]
	public float OutOfPositionPenalty
	{
		get
		{
			return m_OutOfPositionPenalty;
		}
	}

	[JsonIgnore]
	public StaminaCalculator StaminaCalculator
	{
		get
		{
			return m_StaminaCalculator;
		}
	}

	[JsonIgnore]
	public float OutOfPositionPenalty01
	{
		get
		{
			// Converts the percentage to a fraction; the default 10 gives 0.1.
			return OutOfPositionPenalty / 100f;
		}
	}

	public LevelStats RetrievePuckStats(int lCardLevel, Card.eTier lCardTier, bool lApplyOutOfPositionPenalty = false)
	{
		if (lApplyOutOfPositionPenalty)
		{
			// The penalty becomes a multiplier on the stats, so a penalty of 10 scales each stat
			// by 0.9.
			return GetStatsManager(lCardTier).RetrievePuckStats(lCardLevel, 1f - OutOfPositionPenalty01);
		}
		return GetStatsManager(lCardTier).RetrievePuckStats(lCardLevel);
	}

	public StatsManager GetStatsManager(Card.eTier lCardTier)
	{
		// The tier index is clamped to 0..4 to fit the five managers, so any tier value above 4
		// uses the last manager.
		return m_CardTierStatsManagers[Mathf.Clamp((int)lCardTier, 0, 4)];
	}

	private void SetLowestStatsOnStatManagers()
	{
		foreach (StatsManager statsManager in m_CardTierStatsManagers)
		{
			// Every manager, including tier 0 itself, takes its floor from tier 0 at level 1, so
			// all tiers share one minimum.
			statsManager.LowestLevelPuckStats = m_CardTierStatsManagers[0].GetPuckStats(1);
			statsManager.LowestLevelCardStats = m_CardTierStatsManagers[0].GetCardStats(1);
		}
	}

	private void NotifyStatsManagersOnPositionStatsDeserialized()
	{
		foreach (StatsManager statsManager in m_CardTierStatsManagers)
		{
			statsManager.OnPositionStatsDeserialized(this);
		}
	}

	[OnDeserialized]
	internal void OnDeserializedMethod(StreamingContext context)
	{
		// Runs after Json.NET has filled the manager array, so the managers exist when the floors
		// and the back-reference are set.
		SetLowestStatsOnStatManagers();
		NotifyStatsManagersOnPositionStatsDeserialized();
	}
}
