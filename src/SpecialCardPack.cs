using Newtonsoft.Json;

// Token: 0x020001DB RID: 475
[JsonObject]
public class SpecialCardPack : BoosterPack
{
	// Token: 0x06000E03 RID: 3587 RVA: 0x0005E9C2 File Offset: 0x0005CBC2
	[JsonConstructor]
	public SpecialCardPack()
	{
		// Built from the current league's champion reward at construction time, including during
		// deserialization.
		base.SetupFromDatabase((int)LeagueConfigUtility.GetCurrentLeague().ChampionChestReward);
	}
}
