using Newtonsoft.Json;

// Token: 0x020001E0 RID: 480
[JsonObject]
public class LargeCardPack : BoosterPack
{
	// Token: 0x06000E07 RID: 3591 RVA: 0x0005EA2E File Offset: 0x0005CC2E
	[JsonConstructor]
	public LargeCardPack()
	{
		// Built from the current league's gold reward at construction time.
		base.SetupFromDatabase((int)LeagueConfigUtility.GetCurrentLeague().GoldChestReward);
	}
}
