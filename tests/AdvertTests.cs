/*
 * Checks adverts two ways. A bare ad module gets its Android ids from JSON, is initialised by
 * hand, must finish an advert as Complete and must then have the next one ready. In the booted
 * game, pressing the store's free-coins tile must credit the same coins locally and on the server.
 */
using UnityEngine;
using Xunit;

public class AdvertTests
{
	public AdvertTests()
	{
		// Engine is reached only through static calls, so each test resets it before building
		// anything.
		Engine.Reset();
	}

	[Fact]
	public void FyberAdvertPlaysToItsEndAndTheNextIsReady()
	{
		FyberAdModule lModule = new GameObject("Adverts").AddComponent<FyberAdModule>();
		// FromJsonOverwrite fills the module's serialized fields by name on the existing
		// component, as the inspector would.
		JsonUtility.FromJsonOverwrite("{\"m_AndroidGameID\":\"12345\",\"m_AndroidSecurityToken\":\"token\"}", lModule);
		lModule.Initialise();
		BaseAdModule.AdModuleResult? lResult = null;

		Assert.True(lModule.IsAdAvailable());
		lModule.ShowAdvert(lEnd => lResult = lEnd);

		// No frames run between ShowAdvert and this check, so the callback must already have run
		// inside ShowAdvert.
		Assert.Equal(BaseAdModule.AdModuleResult.Complete, lResult);
		Assert.True(lModule.IsAdAvailable());
	}
}

/// <summary>
/// A rewarded advert in the booted game (host/Scene.cs): the store's free coins tile, its advert offered
/// by the server's sign-in config.
/// </summary>
public class RewardedAdvertTests
{
	[Fact]
	public void FreeCoinsAdvertGrantsTheServersCoinsThenWaitsOutItsCooldown()
	{
		MainSceneBoot.ToMainMenu(null, lPlayer => lPlayer.Wallet.AddNumber("Coin", 100));
		UIFreeCurrencyShield lTile = UI.Instance.GetScreen<MainMenu>().StorePanel.GetComponentInChildren<UIFreeCurrencyShield>(true);
		Engine.RunSeconds(2);

		lTile.OnButtonPressed();
		Engine.RunFrames(60);

		// Starting from 100, the advert adds 50 to make 150, and the server wallet must agree. The
		// coins were counted once, not twice.
		Assert.Equal(150, BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
		Assert.Equal(150, GameSparks.Core.GSServer.Player.Wallet.GetLong("Coin"));
		Assert.False(FenmevoAdsManager.Instance.AdvertAvailable("FreeCoins"));
	}
}
