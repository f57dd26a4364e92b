using System.Collections.Generic;
using BriviRix.Multiplayer;
using UnityEngine;

/// <summary>
/// The user's active team: its stats by position and tier, how it fits the chosen formation, and
/// what a finished match does to it.
/// </summary>
public class TeamManagementController : SingletonMonoBehaviour<TeamManagementController>
{
	public enum eTeamValidationReason
	{
		VALID,
		HAS_DUMMY_CARDS,
		HAS_INJURED_CARDS
	}

	private readonly List<Card> m_ActiveCards = new List<Card>();

	/// <summary>
	/// The active team as it is now; the same list is refilled on every read.
	/// </summary>
	public List<Card> ActiveCards
	{
		get
		{
			List<Card> lCards = m_ActiveCards;
			SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.GetActiveCards(ref lCards);
			return m_ActiveCards;
		}
	}

	/// <summary>
	/// The stats of a card position ("GK", "DF", "MF", "ST") at a tier.
	/// </summary>
	public StatsManager GetPositionalStatsManager(string lPosition, Card.eTier lTier)
	{
		return GetPositionStats(lPosition).GetStatsManager(lTier);
	}

	public void CalculateLevelStatsForCard(Card lCard, ref LevelStats lStats, bool lIsOutOfPosition)
	{
		lStats = GetPositionStats(lCard.Position).RetrievePuckStats(lCard.Level, lCard.Tier, lIsOutOfPosition);
	}

	/// <summary>
	/// For each formation slot, whether the active card in it plays that position. Empty (dummy)
	/// slots never fit.
	/// </summary>
	public bool[] ValidForFormationDetailed(BriviRix.Formation lFormation)
	{
		List<Card> lCards = ActiveCards;
		bool[] lValid = new bool[lFormation.Positions.Length];
		for (int i = 0; i < lValid.Length && i < lCards.Count; i++)
		{
			lValid[i] = !lCards[i].IsDummy && FootballPositionUtils.GetPosition(lCards[i].Position).positionType == lFormation.Positions[i].type;
		}

		return lValid;
	}

	public bool IsAPlayerOutOfPosition()
	{
		List<Card> lOutOfPosition = new List<Card>();
		RetrieveOutOfPositionCardsFromActiveTeam(ref lOutOfPosition);
		return lOutOfPosition.Count > 0;
	}

	public void RetrieveOutOfPositionCardsFromActiveTeam(ref List<Card> lOutOfPosition)
	{
		bool[] lValid = ValidForFormationDetailed(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.UserFormation);
		List<Card> lCards = ActiveCards;
		for (int i = 0; i < lValid.Length && i < lCards.Count; i++)
		{
			if (!lValid[i] && !lCards[i].IsDummy)
			{
				lOutOfPosition.Add(lCards[i]);
			}
		}
	}

	/// <summary>
	/// The team's level: the mean of its cards' levels counted across tiers (1 to 25).
	/// </summary>
	public int CalculateTeamValue()
	{
		int lTotal = 0;
		int lCount = 0;
		foreach (Card lCard in ActiveCards)
		{
			if (!lCard.IsDummy)
			{
				lTotal += GetPositionalStatsManager(lCard.Position, lCard.Tier).CalculateScaledLevel(lCard.Level, lCard.Tier);
				lCount++;
			}
		}

		return lCount > 0 ? Mathf.RoundToInt((float)lTotal / lCount) : 0;
	}

	/// <summary>
	/// The mean tier of the team's cards.
	/// </summary>
	public Card.eTier CalculateCardTierValue()
	{
		int lTotal = 0;
		int lCount = 0;
		foreach (Card lCard in ActiveCards)
		{
			if (!lCard.IsDummy)
			{
				lTotal += (int)lCard.Tier;
				lCount++;
			}
		}

		return lCount > 0 ? (Card.eTier)Mathf.RoundToInt((float)lTotal / lCount) : Card.eTier.COMMON;
	}

	/// <summary>
	/// Takes the stamina the team ended the match with; a card left without stamina is injured.
	/// </summary>
	public void BriviRix_MatchEndProcessorTeamManagement(LobbyMatchResults lResults)
	{
		if (lResults.MyCurrentTeamStaminaValues == null)
		{
			return;
		}

		List<Card> lCards = ActiveCards;
		for (int i = 0; i < lCards.Count && i < lResults.MyCurrentTeamStaminaValues.Count; i++)
		{
			Card lCard = lCards[i];
			if (lCard.IsDummy)
			{
				continue;
			}

			lCard.CurrentStamina = (float)lResults.MyCurrentTeamStaminaValues[i];
			if (lCard.CurrentStamina <= 0f && !lCard.HasInjury)
			{
				lCard.ApplyInjury(new Injury(lCard.Tier));
			}
		}

		InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_MISC_PLAYER_INVENTORY_DATA_CHANGE);
	}

	/// <summary>
	/// After a match, reports the injured players of the active team.
	/// </summary>
	public void CheckForPostGameUITriggers(bool lIsFtux)
	{
		List<Card> lInjured = ActiveCards.FindAll((lCard) => lCard.HasInjury);
		if (lInjured.Count > 0 && !lIsFtux)
		{
			SingletonMonoBehaviour<UI>.Instance.GetScreen<InjuryReportPopup>().ShowMenu(lInjured);
		}
	}

	private PositionStats GetPositionStats(string lPosition)
	{
		BigDataStorage lStorage = SingletonMonoBehaviour<BigDataController>.Instance.DataStorage;
		switch (FootballPositionUtils.GetPosition(lPosition).positionType)
		{
			case BriviRix.Formation.ePositionsType.Goalkeeper: return lStorage.GoalkeeperPositionStats;
			case BriviRix.Formation.ePositionsType.Defender: return lStorage.DefenderPositionStats;
			case BriviRix.Formation.ePositionsType.Midfielder: return lStorage.MidfielderPositionStats;
			default: return lStorage.StrikerPositionStats;
		}
	}

}
