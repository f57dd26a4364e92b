using Newtonsoft.Json;

// Token: 0x020001E3 RID: 483
[JsonObject]
public class KingThreePack : BoosterPack
{
	// Token: 0x06000E11 RID: 3601 RVA: 0x0005EB54 File Offset: 0x0005CD54
	[JsonConstructor]
	public KingThreePack()
	{
		// The pack is resolved from the current league when constructed, including during JSON
		// deserialization.
		base.SetupFromDatabase((int)LeagueConfigUtility.GetCurrentLeague().King3ChestReward);
	}
}
