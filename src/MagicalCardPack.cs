using Newtonsoft.Json;

// Token: 0x020001E1 RID: 481
[JsonObject]
public class MagicalCardPack : BoosterPack
{
	// Token: 0x06000E09 RID: 3593 RVA: 0x0005EA77 File Offset: 0x0005CC77
	[JsonConstructor]
	public MagicalCardPack()
	{
		// Built from the current league's King1 reward at construction time.
		base.SetupFromDatabase((int)LeagueConfigUtility.GetCurrentLeague().King1ChestReward);
	}
}
