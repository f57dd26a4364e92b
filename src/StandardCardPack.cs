using Newtonsoft.Json;

// Token: 0x020001DD RID: 477
[JsonObject]
public class StandardCardPack : BoosterPack
{
	// Token: 0x06000E02 RID: 3586 RVA: 0x0005E9A2 File Offset: 0x0005CBA2
	[JsonConstructor]
	public StandardCardPack()
	{
		// Built from the current league's bronze reward at construction time, including during
		// deserialization.
		base.SetupFromDatabase((int)LeagueConfigUtility.GetCurrentLeague().BronzeChestReward);
	}
}
