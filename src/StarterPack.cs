using Newtonsoft.Json;

// Token: 0x020001E4 RID: 484
[JsonObject]
public class StarterPack : BoosterPack
{
	// Token: 0x06000E12 RID: 3602 RVA: 0x0005EB74 File Offset: 0x0005CD74
	[JsonConstructor]
	public StarterPack()
	{
		// A fixed database ID is used, so the starter pack does not depend on the league.
		base.SetupFromDatabase(100);
	}

	// Token: 0x06000E13 RID: 3603 RVA: 0x0005EB84 File Offset: 0x0005CD84
	public StarterPack(ClubData lClubToUse)
	{
		base.SetupFromDatabase(100);
		// The card box must be replaced after SetupFromDatabase so that its cards come from the
		// given club. The tier box is rebuilt next from the same distribution.
		base.SetCardBox(new PlayerCardLootBox(this.CardPackData.PlayerCardLootBoxData.Distribution, 0, lClubToUse), this.CardPackData.PlayerCardLootBoxData.MaxRolls);
		base.SetupCardTierBox(this.CardPackData.PlayerCardLootBoxData.Distribution, this.CardPackData);
		// Currency rewards are cleared last so that values set by the setup calls do not survive.
		this.SoftCurrencyRewardValue = 0;
		this.HardCurrencyRewardValue = 0;
	}
}
