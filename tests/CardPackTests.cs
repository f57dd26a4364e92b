/*
 * Drives the booted main menu to open card packs. It checks coins on both sides: the local soft
 * currency read through Coins and the server wallet. Each test seeds the server player through
 * ToMainMenu's callback before the boot. TapThrough taps the opening screen until it closes, and
 * it is internal, so other test classes in the assembly can call it.
 */
using GameSparks.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// Card packs in the booted game (host/Scene.cs): a ready pack in a match panel slot opened through the
/// server stand-in, a pack bought with coins from the store; the pack's coins are the server's, counted once.
/// </summary>
public class CardPackTests
{
	/// <summary>
	/// A pack with zero time to open and no unlock in progress. Its TYPE_NAME makes it read back as
	/// a StandardCardPack.
	/// </summary>
	private const string READY_BRONZE_PACK = "{\"TYPE_NAME\":\"StandardCardPack, Game\",\"m_TimeToOpen\":\"00:00:00\",\"m_TimeOpened\":\"0001-01-01T00:00:00Z\",\"m_UnlockInProgress\":false,\"m_DatabasePackID\":1,\"m_FirstAppearance\":false}";

	private static int Coins
	{
		get { return BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount; }
	}

	internal static void TapThrough(PackOpeningScreen lOpening)
	{
		// At most 40 taps with 30 frames between them, so a screen that never closes fails the
		// assert below instead of looping forever.
		for (int i = 0; i < 40 && lOpening.IsScreenActive; i++)
		{
			lOpening.ButtonEvent_ScreenPressed();
			Engine.RunFrames(30);
		}
		Assert.False(lOpening.IsScreenActive);
	}

	[Fact]
	public void ReadySlotPackOpensWithTheServersCoinsCountedOnce()
	{
		MainSceneBoot.ToMainMenu(null, lPlayer =>
		{
			lPlayer.Wallet.AddNumber("Coin", 150);
			// The first of four inventory slots holds the ready pack, and the other three are
			// null.
			lPlayer.Docs["Data"] = "{\"m_PackInventory\":[" + READY_BRONZE_PACK + ",null,null,null]}";
			lPlayer.DocTimestamps["Data"] = GSServer.Now;
		});
		PackOpeningScreen lOpening = UI.Instance.GetScreen<PackOpeningScreen>();
		Engine.RunFrames(60);

		UI.Instance.GetScreen<MainMenu>().MatchPanel.GetComponentInChildren<UILootItem>(true).ClickToOpen();
		Assert.True(Engine.RunUntil(() => lOpening.IsScreenActive, 120));
		TapThrough(lOpening);

		// Starting from 150, the pack adds 20 to 40 coins. An equal local total shows they were
		// not added twice.
		Assert.InRange(GSServer.Player.Wallet.GetLong("Coin").Value, 170, 190);
		Assert.Equal(GSServer.Player.Wallet.GetLong("Coin"), Coins);
		Assert.Null(BigDataController.Instance.PlayerData.PackInventory[0]);
	}

	[Fact]
	public void OpeningTheOneHeldFreePackKeepsTheNextPacksCountdown()
	{
		long lNext = 0;
		MainSceneBoot.ToMainMenu(null, lPlayer =>
		{
			// The next free pack is due one hour (3,600,000 ms) after the server's current time.
			lNext = GSServer.Now + 3600000;
			lPlayer.Docs["FreePackData"] = "{\"m_NextChestRewardTime\":" + lNext + ",\"m_FreeChestsAvailable\":1}";
			lPlayer.DocTimestamps["FreePackData"] = GSServer.Now;
		});
		PackOpeningScreen lOpening = UI.Instance.GetScreen<PackOpeningScreen>();
		UIFreePackShield lTile = UI.Instance.GetScreen<MainMenu>().GetComponentInChildren<UIFreePackShield>(true);
		Engine.RunFrames(60);

		lTile.OnButtonPressed();
		Assert.True(Engine.RunUntil(() => lOpening.IsScreenActive, 120));

		Assert.Equal(0, BigDataController.Instance.FreePackData.FreeChestsAvailable);
		// Opening the held pack must not restart the countdown, so the next time stays exactly the
		// seeded one.
		Assert.Equal(lNext, BigDataController.Instance.FreePackData.NextChestRewardTime);
	}

	[Fact]
	public void PackBoughtWithCoinsIsRefusedWhenTooFew()
	{
		MainSceneBoot.ToMainMenu(null, lPlayer => lPlayer.Wallet.AddNumber("Coin", 150));
		PackContentsPopup lPopup = UI.Instance.GetScreen<PackContentsPopup>();
		PackOpeningScreen lOpening = UI.Instance.GetScreen<PackOpeningScreen>();
		System.Action lBuy = () =>
		{
			lPopup.ShowForStoreItem(FenmevoGSStoreManager.Instance.FindItem("bronze_pack"));
			lPopup.ButtonEvent_PurchasePressed();
			Engine.RunFrames(30);
		};

		// The first buy leaves 70 to 90 of the 150 coins, so it cost 60 to 80, and what is left
		// must be too little for a second pack.
		lBuy();
		Assert.True(lOpening.IsScreenActive);
		TapThrough(lOpening);
		int lLeft = Coins;
		Assert.InRange(lLeft, 70, 90);
		lBuy();

		// The refused buy opens no screen and leaves both the local and server totals unchanged.
		Assert.False(lOpening.IsScreenActive);
		Assert.Equal(lLeft, Coins);
		Assert.Equal(lLeft, GSServer.Player.Wallet.GetLong("Coin"));
	}

	/// <summary>A pack sold for coins shows its price beside the coin icon, not the cash one.</summary>
	[Fact]
	public void PackSoldForCoinsShowsItsPriceInCoins()
	{
		MainSceneBoot.ToMainMenu();
		PackContentsPopup lPopup = UI.Instance.GetScreen<PackContentsPopup>();

		lPopup.ShowForStoreItem(FenmevoGSStoreManager.Instance.FindItem("bronze_pack"));

		// The private cost display and its two sprites are read by reflection.
		object lCost = MainSceneBoot.Get(lPopup, "m_CostDisplay");
		Assert.True(((GameObject)MainSceneBoot.Get(lCost, "m_SoftCurrencySprite")).activeSelf);
		Assert.False(((GameObject)MainSceneBoot.Get(lCost, "m_HardCurrencySprite")).activeSelf);
	}
}
