using Newtonsoft.Json;

// Token: 0x020001E2 RID: 482
[JsonObject]
public class KingTwoPack : BoosterPack
{
	// Token: 0x06000E10 RID: 3600 RVA: 0x0005EB34 File Offset: 0x0005CD34
	[JsonConstructor]
	public KingTwoPack()
	{
		// The pack is resolved from the current league when constructed, including during JSON
		// deserialization.
		base.SetupFromDatabase((int)LeagueConfigUtility.GetCurrentLeague().King2ChestReward);
	}
}
