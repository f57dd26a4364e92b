using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The game's own store (FenmevoGSStoreManager, with the UnityIAP component beside it) in the booted game
/// (host/Scene.cs): an in-app product and a coin-priced kit on the GameSparks stand-in.
/// </summary>
public class StoreTests
{
	private readonly List<GSStore.eStoreStatus> m_Results = new List<GSStore.eStoreStatus>();

	public StoreTests()
	{
		UnityPurchasing.TestFailureReason = PurchaseFailureReason.PaymentDeclined;
		MainSceneBoot.ToMainMenu(null, lPlayer =>
		{
			lPlayer.Wallet.AddNumber("Coin", 500);
			GSServer.VirtualGoods.Add(new GSRequestData().AddString("shortCode", "GEMS_100").AddString("tags", "Gems").AddString("googlePlayProductId", "com.game.gems100"));
			GSServer.VirtualGoods.Add(new GSRequestData().AddString("shortCode", "KIT_RED").AddString("tags", "Kits").AddObject("currencyCosts", new GSRequestData().AddNumber("Coin", 120)));
			GSServer.VirtualGoods.Add(new GSRequestData().AddString("shortCode", "bronze_pack").AddString("tags", "CardPacks").AddObject("currencyCosts", new GSRequestData().AddNumber("Coin", 100)));
		});
	}

	private void Buy(string lShortCode)
	{
		FenmevoGSStoreManager.Instance.Purchase(lShortCode, 1, (lItemID, lStatus, lData) => m_Results.Add(lStatus), "store");
		Assert.True(Engine.RunUntil(() => m_Results.Count > 0, 300));
	}

	private static int Requests(string lClass)
	{
		return GSServer.Received.FindAll(lRequest => lRequest.GetString("@class") == lClass).Count;
	}

	[Fact]
	public void InAppPurchaseEndsUnpaidAndRestoreFindsNothing()
	{
		Buy("GEMS_100");
		bool? lRestored = null;
		FenmevoGSStoreManager.Instance.RestorePurchases(lSuccess => lRestored = lSuccess);

		Assert.Equal(new[] { GSStore.eStoreStatus.Failed }, m_Results);
		Assert.True(lRestored);
		Assert.Equal(0, Requests(".GooglePlayBuyGoodsRequest"));
	}

	[Fact]
	public void PaidPurchaseIsStillValidatedByTheServer()
	{
		UnityPurchasing.TestPayNextPurchase("{\"Store\":\"GooglePlay\",\"TransactionID\":\"GPA.1\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"orderId\\\\\\\":\\\\\\\"GPA.1\\\\\\\"}\\\",\\\"signature\\\":\\\"c2ln\\\"}\"}");

		Buy("GEMS_100");

		Assert.Equal(new[] { GSStore.eStoreStatus.ValidationFailed }, m_Results);
		GSData lCheck = GSServer.Received.Find(lRequest => lRequest.GetString("@class") == ".GooglePlayBuyGoodsRequest");
		Assert.Equal("c2ln", lCheck.GetString("signature"));
		Assert.Equal("{\"orderId\":\"GPA.1\"}", lCheck.GetString("signedData"));
	}

	[Fact]
	public void ReceiptWithoutSignatureIsRefusedUnsent()
	{
		UnityPurchasing.TestPayNextPurchase("not a receipt");

		Buy("GEMS_100");

		Assert.Equal(new[] { GSStore.eStoreStatus.BadReceipt }, m_Results);
		Assert.Equal(0, Requests(".GooglePlayBuyGoodsRequest"));
	}

	[Fact]
	public void CoinPurchaseSpendsTheWalletsCoins()
	{
		GSServer.OnRequest(".BuyVirtualGoodsRequest", lRequest =>
		{
			string lCurrency = lRequest.GetString("currencyShortCode");
			GSServer.Player.Wallet.AddNumber(lCurrency, (long)GSServer.Player.Wallet.GetLong(lCurrency) - 120 * (long)lRequest.GetLong("quantity"));
			return new GSRequestData().AddObject("scriptData", new GSRequestData().AddObject("CurrencyNEW", GSServer.Player.Wallet));
		});

		Buy("KIT_RED");

		Assert.Equal(new[] { GSStore.eStoreStatus.Success }, m_Results);
		Assert.Equal(380, BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
	}

	[Fact]
	public void CoinPurchaseWithoutEnoughCoinsReportsInsufficientFunds()
	{
		GSServer.OnRequest(".BuyVirtualGoodsRequest", lRequest => { throw new GSServerException("currencyShortCode", "INSUFFICIENT_FUNDS"); });

		Buy("KIT_RED");

		Assert.Equal(new[] { GSStore.eStoreStatus.InsufficentFunds }, m_Results);
	}

	[Fact]
	public void CardPackBoughtWithCoinsSpendsThemAndIsRefusedWhenTooFew()
	{
		GSServer.On("BuyCardPackFromShop", lRequest =>
		{
			long lCoins = (long)GSServer.Player.Wallet.GetLong("Coin");
			bool lAfford = lCoins >= 100;
			GSServer.Player.Wallet.AddNumber("Coin", lAfford ? lCoins - 100 : lCoins);
			return new GSRequestData().AddBoolean("CanAffordToOpen", lAfford).AddObject("CurrencyNEW", GSServer.Player.Wallet);
		});
		// The team panel's card refreshes need card art the scene lacks.
		MainSceneBoot.DropInventoryHandlers();
		PackContentsPopup lPopup = UI.Instance.GetScreen<PackContentsPopup>();
		PackOpeningScreen lOpening = UI.Instance.GetScreen<PackOpeningScreen>();
		System.Action lBuy = () =>
		{
			lPopup.ShowForStoreItem(FenmevoGSStoreManager.Instance.FindItem("bronze_pack"));
			lPopup.ButtonEvent_PurchasePressed();
			Engine.RunFrames(30);
		};

		lBuy();
		Assert.True(lOpening.IsScreenActive);
		Assert.Equal(400, BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);

		lOpening.HideMenuImmediate();
		GSServer.Player.Wallet.AddNumber("Coin", 60);
		lBuy();
		Assert.False(lOpening.IsScreenActive);
		Assert.Equal(60, BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
	}
}
