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
			int num = 0;
			for (int i = 0; i < lActiveCards.Count; i++)
			{
				num += lActiveCards[i].Level;
			}
			float num2 = (float)num / lActiveCards.Count;
			return Mathf.CeilToInt(num2);
		}
		return 0;
	}

	public static Card.eTier CalculateCardTierValue<T>(List<T> lActiveCards) where T : ITeamValueCalculable
	{
		if (lActiveCards.Count > 0)
		{
			int num = 0;
			for (int i = 0; i < lActiveCards.Count; i++)
			{
				num += (int)lActiveCards[i].Tier;
			}
			float num2 = (float)num / lActiveCards.Count;
			// Average tier is rounded up, then clamped to 0 to 4; an empty list gives COMMON.
			num2 = Mathf.CeilToInt(num2);
			num2 = Mathf.Clamp(num2, 0f, 4f);
			return (Card.eTier)(int)num2;
		}
		return Card.eTier.COMMON;
	}

	public static int CalculateTeamValue<T>(T[] lActiveCards) where T : ITeamValueCalculable
	{
		if (lActiveCards.Length > 0)
		{
			int num = 0;
			for (int i = 0; i < lActiveCards.Length; i++)
			{
				num += lActiveCards[i].Level;
			}
			float num2 = (float)num / lActiveCards.Length;
			return Mathf.CeilToInt(num2);
		}
		return 0;
	}

	public static Card.eTier CalculateCardTierValue<T>(T[] lActiveCards) where T : ITeamValueCalculable
	{
		if (lActiveCards.Length > 0)
		{
			int num = 0;
			for (int i = 0; i < lActiveCards.Length; i++)
			{
				num += (int)lActiveCards[i].Tier;
			}
			float num2 = (float)num / lActiveCards.Length;
			num2 = Mathf.CeilToInt(num2);
			num2 = Mathf.Clamp(num2, 0f, 4f);
			return (Card.eTier)(int)num2;
		}
		return Card.eTier.COMMON;
	}
}
