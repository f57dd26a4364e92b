using Newtonsoft.Json;

// Token: 0x020001E5 RID: 485
[JsonObject]
public class ChallengeGoalPack : BoosterPack
{
	// Token: 0x06000E13 RID: 3603 RVA: 0x0005EB95 File Offset: 0x0005CD95
	[JsonConstructor]
	public ChallengeGoalPack()
	{
		// The reward comes from the league current at construction time, so the same pack type
		// yields different contents in different leagues.
		base.SetupFromDatabase((int)LeagueConfigUtility.GetCurrentLeague().DailyChallengeChestReward);
	}
}
