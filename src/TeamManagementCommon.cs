/*
 * Averages the level or tier of a team's cards, given as a list or an array, and rounds the result
 * up; the array overloads follow the list ones step for step.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TeamManagementCommon
{
	/// <summary>
	/// Team value is the mean card level rounded up, for example levels 3, 4 and 4 give 11/3 ≈
	/// 3.67, which becomes 4; an empty list gives 0.
	/// </summary>
	public static int CalculateTeamValue<T>(List<T> lActiveCards) where T : ITeamValueCalculable
	{
		if (lActiveCards.Count > 0)
		{
			int lTotalLevel = 0;
			for (int i = 0; i < lActiveCards.Count; i++)
			{
				lTotalLevel += lActiveCards[i].Level;
			}
			// The float division keeps the fraction so CeilToInt can round it up; an integer
			// division would turn 11/3 into 3.
			float lAverageLevel = (float)lTotalLevel / lActiveCards.Count;
			return Mathf.CeilToInt(lAverageLevel);
		}
		return 0;
	}

	public static Card.eTier CalculateCardTierValue<T>(List<T> lActiveCards) where T : ITeamValueCalculable
	{
		if (lActiveCards.Count > 0)
		{
			int lTotalTier = 0;
			for (int i = 0; i < lActiveCards.Count; i++)
			{
				// Tiers are summed by their enum integer values, so the result depends on the
				// enum's numeric order.
				lTotalTier += (int)lActiveCards[i].Tier;
			}
			float lAverageTier = (float)lTotalTier / lActiveCards.Count;
			// Average tier is rounded up, then clamped to 0 to 4; an empty list gives COMMON.
			lAverageTier = Mathf.CeilToInt(lAverageTier);
			// The clamp keeps the cast within tiers 0 to 4 even if a card's tier value is above 4.
			lAverageTier = Mathf.Clamp(lAverageTier, 0f, 4f);
			return (Card.eTier)(int)lAverageTier;
		}
		return Card.eTier.COMMON;
	}

	public static int CalculateTeamValue<T>(T[] lActiveCards) where T : ITeamValueCalculable
	{
		if (lActiveCards.Length > 0)
		{
			int lTotalLevel = 0;
			for (int i = 0; i < lActiveCards.Length; i++)
			{
				lTotalLevel += lActiveCards[i].Level;
			}
			// An empty array gives 0, the same as the list overload.
			float lAverageLevel = (float)lTotalLevel / lActiveCards.Length;
			return Mathf.CeilToInt(lAverageLevel);
		}
		return 0;
	}

	public static Card.eTier CalculateCardTierValue<T>(T[] lActiveCards) where T : ITeamValueCalculable
	{
		if (lActiveCards.Length > 0)
		{
			int lTotalTier = 0;
			for (int i = 0; i < lActiveCards.Length; i++)
			{
				lTotalTier += (int)lActiveCards[i].Tier;
			}
			float lAverageTier = (float)lTotalTier / lActiveCards.Length;
			// For example, tiers 1, 2 and 2 average 5/3 ≈ 1.67, which rounds up to tier 2.
			lAverageTier = Mathf.CeilToInt(lAverageTier);
			lAverageTier = Mathf.Clamp(lAverageTier, 0f, 4f);
			return (Card.eTier)(int)lAverageTier;
		}
		return Card.eTier.COMMON;
	}
}
