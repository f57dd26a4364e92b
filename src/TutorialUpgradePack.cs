using Newtonsoft.Json;

// Token: 0x020001E8 RID: 488
[JsonObject]
public class TutorialUpgradePack : BoosterPack
{
	// Token: 0x06000E16 RID: 3606 RVA: 0x0005EBF2 File Offset: 0x0005CDF2
	[JsonConstructor]
	public TutorialUpgradePack()
	{
		// A fixed database ID is used, independent of the league.
		base.SetupFromDatabase(101);
		// Both currency rewards are zeroed after setup, so this pack grants cards only.
		this.SoftCurrencyRewardValue = 0;
		this.HardCurrencyRewardValue = 0;
	}
}
