using Newtonsoft.Json;

// Token: 0x020001DE RID: 478
[JsonObject]
public class RareCardPack : BoosterPack
{
	// Token: 0x06000E04 RID: 3588 RVA: 0x0005E9E6 File Offset: 0x0005CBE6
	[JsonConstructor]
	public RareCardPack()
	{
		// This uses the same league reward as GreatCardPack, so both construct identically.
		base.SetupFromDatabase((int)LeagueConfigUtility.GetCurrentLeague().SilverChestReward);
	}
}
