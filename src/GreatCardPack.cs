using Newtonsoft.Json;

// Token: 0x020001DF RID: 479
[JsonObject]
public class GreatCardPack : BoosterPack
{
	// Token: 0x06000E06 RID: 3590 RVA: 0x0005EA0A File Offset: 0x0005CC0A
	[JsonConstructor]
	public GreatCardPack()
	{
		// This uses the same league reward as RareCardPack, so both construct identically.
		base.SetupFromDatabase((int)LeagueConfigUtility.GetCurrentLeague().SilverChestReward);
	}
}
