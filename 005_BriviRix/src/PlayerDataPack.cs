using System;
using System.Collections.Generic;

/// <summary>
/// What one side of a match tells the other about itself: the manager, the five cards of the team
/// and the formation they line up in.
/// </summary>
[Serializable]
public class PlayerDataPack
{
	/// <summary>
	/// One card of the team.
	/// </summary>
	[Serializable]
	public class CardDataPack
	{
		public int CardID;
		public int ClubID;
	}

	public string userID;
	public string userName;
	public string FacebookURL;
	public string teamFormation;
	public bool expectResponse;
	public int ManagerLevel;
	public int TrophiesCount;
	public int TeamValue;
	public LevelStats TeamStats;
	public List<CardDataPack> CardDataPackList = new List<CardDataPack>();
}
