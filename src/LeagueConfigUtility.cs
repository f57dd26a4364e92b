using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The leagues from the loaded config, lowest first. A league is entered at its PromotionTrophies
/// and left downwards at its DemotionTrophies or below.
/// </summary>
public static class LeagueConfigUtility
{
	private static List<LeagueConfig> m_Configs = new List<LeagueConfig>();

	/// <summary>
	/// Keeps the configs that validate, in the order given.
	/// </summary>
	public static void SetConfigs(List<LeagueConfig> lConfigs)
	{
		m_Configs = new List<LeagueConfig>();
		if (lConfigs == null)
		{
			return;
		}

		foreach (LeagueConfig lConfig in lConfigs)
		{
			if (lConfig != null && lConfig.InitializeAndValidate())
			{
				m_Configs.Add(lConfig);
			}
			else
			{
				Debug.LogError("[LeagueConfigUtility::SetConfigs] - Dropping an invalid league config.");
			}
		}
	}

	/// <summary>
	/// Null past either end.
	/// </summary>
	public static LeagueConfig GetLeagueFromIndex(int lIndex)
	{
		return lIndex >= 0 && lIndex < m_Configs.Count ? m_Configs[lIndex] : null;
	}

	/// <summary>
	/// The highest league whose promotion count the trophies reach.
	/// </summary>
	public static int GetLeagueIndexFromTrophyCount(int lTrophies)
	{
		int lIndex = 0;
		for (int i = 1; i < m_Configs.Count; i++)
		{
			if (lTrophies >= m_Configs[i].PromotionTrophies)
			{
				lIndex = i;
			}
		}

		return lIndex;
	}

	/// <summary>
	/// Moves up while the new count reaches the next league's promotion count, or down while it is
	/// at or below the league's demotion count.
	/// </summary>
	public static int GetNewLeagueIndexForTrophyDelta(int lOldTrophies, int lNewTrophies)
	{
		int lIndex = GetLeagueIndexFromTrophyCount(lOldTrophies);
		if (lNewTrophies > lOldTrophies)
		{
			while (lIndex + 1 < m_Configs.Count && lNewTrophies >= m_Configs[lIndex + 1].PromotionTrophies)
			{
				lIndex++;
			}
		}
		else if (lNewTrophies < lOldTrophies)
		{
			while (lIndex > 0 && lNewTrophies <= m_Configs[lIndex].DemotionTrophies)
			{
				lIndex--;
			}
		}

		return lIndex;
	}

	/// <summary>
	/// The league the player's trophies put them in.
	/// </summary>
	public static int GetCurrentLeagueIndex()
	{
		Currency lTrophies = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.TROPHY);
		return GetLeagueIndexFromTrophyCount(lTrophies.CurrentAmount);
	}

	public static LeagueConfig GetCurrentLeague()
	{
		return GetLeagueFromIndex(GetCurrentLeagueIndex());
	}

	public static int GetHighestReachedLeagueIndex()
	{
		return SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.HighestLeagueReached;
	}

	/// <summary>
	/// The name of the league that gives this pack as one of its chest rewards, or an empty string.
	/// </summary>
	public static string GetLeagueNameFromPackId(int lPackId)
	{
		foreach (LeagueConfig lConfig in m_Configs)
		{
			if (lConfig.AdChestReward == lPackId || lConfig.FreeChestReward == lPackId || lConfig.BronzeChestReward == lPackId
				|| lConfig.SilverChestReward == lPackId || lConfig.GoldChestReward == lPackId || lConfig.ChampionChestReward == lPackId
				|| lConfig.DailyChallengeChestReward == lPackId || lConfig.King1ChestReward == lPackId || lConfig.King2ChestReward == lPackId
				|| lConfig.King3ChestReward == lPackId)
			{
				return lConfig.LocalisedName;
			}
		}

		return string.Empty;
	}
}
