using UnityEngine;
using Xunit;

public class AdvertTests
{
	public AdvertTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void FyberAdvertPlaysToItsEndAndTheNextIsReady()
	{
		FyberAdModule lModule = new GameObject("Adverts").AddComponent<FyberAdModule>();
		JsonUtility.FromJsonOverwrite("{\"m_AndroidGameID\":\"12345\",\"m_AndroidSecurityToken\":\"token\"}", lModule);
		lModule.Initialise();
		BaseAdModule.AdModuleResult? lResult = null;

		Assert.True(lModule.IsAdAvailable());
		lModule.ShowAdvert(lEnd => lResult = lEnd);

		Assert.Equal(BaseAdModule.AdModuleResult.Complete, lResult);
		Assert.True(lModule.IsAdAvailable());
	}
}

/// <summary>
/// A rewarded advert in the booted game (host/Scene.cs), as an advert shield asks for it.
/// </summary>
public class RewardedAdvertTests
{
	[Fact]
	public void RewardedAdvertGrantsItsCoinsThroughTheAdsManager()
	{
		MainSceneBoot.ToMainMenu(() => GameSparks.Core.GSServer.AuthScriptData.AddJSONStringAsObject("configData", "{ \"ActiveConfig\": true, \"MinimumClientVersion\": \"1.0.0\", "
			+ "\"Android_MinimumClientVersion\": \"1.0.0\", \"AdvertData\": { \"FreeCoins\": { \"RefreshMinutes\": 60 } }, \"FacebookReward\": {}, \"StoreFlags\": { \"StartDay\": 0, \"Days\": [] } }"),
			lPlayer =>
			{
				lPlayer.Wallet.AddNumber("Coin", 100);
				GameSparks.Core.GSServer.On("AdvertStart", lRequest => new GameSparks.Core.GSRequestData().AddString("AdvertKey", "advert-1"));
				GameSparks.Core.GSServer.On("AdvertCompleteNext", lRequest => lRequest.GetString("AdvertKey") != "advert-1" ? null : new GameSparks.Core.GSRequestData()
					.AddNumber("CurrencyRewardSoft", 50).AddObject("CurrencyNEW", new GameSparks.Core.GSRequestData().AddNumber("Coin", 150)));
			});
		bool? lSuccess = null;
		int lCoins = 0;

		Assert.True(FenmevoAdsManager.Instance.AdvertAvailable("FreeCoins"));
		Assert.True(FenmevoAdsManager.Instance.ShowAd("FreeCoins", (lOk, lPack, lSoft, lHard, lData) => { lSuccess = lOk; lCoins = lSoft; }));
		Assert.True(Engine.RunUntil(() => lSuccess != null, 300));

		Assert.True(lSuccess);
		Assert.Equal(50, lCoins);
		Assert.Equal(150, BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
	}
}
