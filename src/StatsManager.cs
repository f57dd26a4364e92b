/*
 * Holds per-level puck and card stats for one card tier and turns them into a LevelStats for a
 * given card level. Each stat is multiplied by an out-of-position factor, floored at the shared
 * lowest-level stats that PositionStats assigns after deserialization, and converted to fixed
 * point through its string form. Drag friction is interpolated across the level's friction range
 * by a stamina fraction. Once the owning PositionStats back-reference is set, its stamina
 * calculator reshapes that fraction.
 */
using System;
using System.Linq;
using BriviRix.FixedMath;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
[JsonObject]
public class StatsManager
{
	[JsonIgnore]
	public const int MAX_LEVEL = 5;

	[JsonIgnore]
	public const int MAX_SCALED_LEVEL = 25;

	[SerializeField]
	[JsonProperty]
	private PuckStats[] m_PuckStats = new PuckStats[MAX_LEVEL];

	[SerializeField]
	[JsonProperty]
	private CardStats[] m_CardStats = new CardStats[MAX_LEVEL];

	[JsonIgnore]
	private PositionStats m_PositionStats;

	[JsonIgnore]
	public PuckStats LowestLevelPuckStats { get; set; }

	[JsonIgnore]
	public CardStats LowestLevelCardStats { get; set; }

	/// <summary>
	/// Tiers advance the level in steps of 5. Level 3 at tier index 2 gives 3 + 2*5 = 13, and
	/// NUM_OF is treated as tier 0, so the level comes back unchanged.
	/// </summary>
	public int CalculateScaledLevel(int lCardLevel, Card.eTier lCardTier)
	{
		int lTierIndex = (int)lCardTier;
		if (lCardTier == Card.eTier.NUM_OF)
		{
			lTierIndex = 0;
		}
		return lCardLevel + lTierIndex * 5;
	}

	public LevelStats RetrievePuckStats(int lCardLevel, float lOutOfPositionPenaltyValue = 1f)
	{
		// LowestLevelPuckStats and LowestLevelCardStats must already be assigned, which
		// PositionStats does on deserialization, because every stat below reads them.
		LevelStats levelStats = new LevelStats();
		PuckStats puckStats = GetPuckStats(lCardLevel);
		CardStats cardStats = GetCardStats(lCardLevel);
		levelStats.ShotPower = new FpValue(CalculateStatValue(LowestLevelPuckStats.ShotPower, puckStats.ShotPower, lOutOfPositionPenaltyValue).ToString());
		levelStats.Radius = new FpValue(CalculateStatValue(LowestLevelPuckStats.Radius, puckStats.Radius, lOutOfPositionPenaltyValue).ToString());
		levelStats.ChipValueSpeed = new FpValue(CalculateStatValue(LowestLevelPuckStats.ChipValueSpeed, puckStats.ChipValueSpeed, lOutOfPositionPenaltyValue).ToString());
		levelStats.ChipBarSize = new FpValue(CalculateStatValue(LowestLevelPuckStats.ChipBarSize, puckStats.ChipBarSize, lOutOfPositionPenaltyValue).ToString());
		levelStats.NudgePower = new FpValue(CalculateStatValue(LowestLevelPuckStats.NudgePower, puckStats.NudgePower, lOutOfPositionPenaltyValue).ToString());
		float lStamina = CalculateStatValue(LowestLevelPuckStats.Stamina, puckStats.Stamina, lOutOfPositionPenaltyValue);
		levelStats.Stamina = new FpValue(lStamina.ToString());
		// Stamina is passed as both current and max, so the fraction is 1 (or 0 when stamina is
		// 0). The friction is therefore the range's y end unless a stamina bucket covers 1.0.
		levelStats.LinearDragFriction = new FpValue(CalculateLinearDragFrictionValue(lCardLevel, lStamina, lStamina).ToString());
		levelStats.Attack = new FpValue(CalculateStatValue(LowestLevelCardStats.Attack, cardStats.Attack, lOutOfPositionPenaltyValue).ToString());
		levelStats.Defence = new FpValue(CalculateStatValue(LowestLevelCardStats.Defence, cardStats.Defence, lOutOfPositionPenaltyValue).ToString());
		levelStats.Fitness = new FpValue(CalculateStatValue(LowestLevelCardStats.Fitness, cardStats.Fitness, lOutOfPositionPenaltyValue).ToString());
		levelStats.Skill = new FpValue(CalculateStatValue(LowestLevelCardStats.Skill, cardStats.Skill, lOutOfPositionPenaltyValue).ToString());
		return levelStats;
	}

	private float CalculateStatValue(float lLowestLevelStatValue, float lCurrentLevelStatValue, float lOutOfPositionPenaltyValue)
	{
		// For example, lowest 10, current 20 and factor 0.9 give max(10, 18) = 18. A current value
		// of 10 gives 9, which is raised to the floor of 10.
		return Mathf.Max(lLowestLevelStatValue, lCurrentLevelStatValue * lOutOfPositionPenaltyValue);
	}

	public float CalculateLinearDragFrictionValue(int lCardLevel, float lCurrentStamina, float lMaxStamina)
	{
		// This raw fraction is only used when no PositionStats has been attached yet; otherwise
		// the calculator's bucket value replaces it.
		float lStaminaFraction = Mathf.Clamp01(Mathf.InverseLerp(0f, lMaxStamina, lCurrentStamina));
		if (m_PositionStats != null)
		{
			lStaminaFraction = m_PositionStats.StaminaCalculator.NormaliseStamina(lCurrentStamina, lMaxStamina);
		}
		FpValue lRoundedFraction = new FpValue(lStaminaFraction.ToString());
		PuckStats puckStats = GetPuckStats(lCardLevel);
		// Lerp clamps t to 0..1, so a fraction of 0 yields the range's x and 1 yields its y.
		return Mathf.Lerp(puckStats.LinearDragFrictionRange.x, puckStats.LinearDragFrictionRange.y, (float)lRoundedFraction);
	}

	public PuckStats GetPuckStats(int lCardLevel)
	{
		// The check only logs an error. The clamp below still returns an entry, so level 0 reads
		// index 0 and level 7 reads index 4.
		if (lCardLevel <= 0 || m_PuckStats.Length <= 0 || lCardLevel - 1 > m_PuckStats.Length)
		{
			UnityEngine.Debug.LogError(string.Format("GetPuckStats out of Range lCardLevel={0} m_PuckStats.Length={1}", lCardLevel, m_PuckStats.Length));
		}
		// The 0..4 range matches the MAX_LEVEL-sized arrays.
		int lIndex = Mathf.Clamp(lCardLevel - 1, 0, 4);
		return m_PuckStats[lIndex];
	}

	public CardStats GetCardStats(int lCardLevel)
	{
		if (lCardLevel <= 0 || m_CardStats.Length <= 0 || lCardLevel - 1 > m_CardStats.Length)
		{
			UnityEngine.Debug.LogError(string.Format("GetCardStats out of Range lCardLevel={0} m_CardStats.Length={1}", lCardLevel, m_CardStats.Length));
		}
		int lIndex = Mathf.Clamp(lCardLevel - 1, 0, 4);
		return m_CardStats[lIndex];
	}

	public void OnPositionStatsDeserialized(PositionStats lPositionStats)
	{
		// Until this runs, CalculateLinearDragFrictionValue uses the plain stamina fraction.
		m_PositionStats = lPositionStats;
	}
}
