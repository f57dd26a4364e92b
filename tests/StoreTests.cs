using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
	/// <summary>The GameSparks store as the game's store manager derives from it.</summary>
	public class GameStore : GSStoreManager<GameStore>
	{
	}

	private readonly GameStore m_Store;
	private readonly List<GSStore.eStoreStatus> m_Results = new List<GSStore.eStoreStatus>();

	public StoreTests()
	{
		Engine.Reset();
		GSServer.Reset();
		GSServer.Synchronous = true;
		UnityPurchasing.TestFailureReason = PurchaseFailureReason.PaymentDeclined;
		new DeviceAuthenticationRequest().Send(lResponse => { });
		GSServer.Player.Wallet.AddNumber("COINS", 500);
		GSServer.VirtualGoods.Add(new GSRequestData().AddString("shortCode", "GEMS_100").AddString("tags", "Gems").AddString("googlePlayProductId", "com.game.gems100"));
		GSServer.VirtualGoods.Add(new GSRequestData().AddString("shortCode", "KIT_RED").AddString("tags", "Kits").AddObject("currencyCosts", new GSRequestData().AddNumber("COINS", 120)));

		GameObject lStoreObject = new GameObject("Store");
		lStoreObject.AddComponent<UnityIAP>();
		m_Store = lStoreObject.AddComponent<GameStore>();
		Engine.Frame();
		m_Store.Init();
	}

	private void Buy(string lShortCode)
	{
		m_Store.Purchase(lShortCode, 1, (lItemID, lStatus, lData) => m_Results.Add(lStatus), "store");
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
		m_Store.RestorePurchases(lSuccess => lRestored = lSuccess);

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
	public void CoinPurchaseWithoutEnoughCoinsReportsInsufficientFunds()
	{
		GSServer.OnRequest(".BuyVirtualGoodsRequest", lRequest => { throw new GSServerException("currencyShortCode", "INSUFFICIENT_FUNDS"); });

		Buy("KIT_RED");

		Assert.Equal(new[] { GSStore.eStoreStatus.InsufficentFunds }, m_Results);
	}
}

/// <summary>
/// The game's own store (FenmevoGSStoreManager) in the booted game (host/Scene.cs).
/// </summary>
public class GameStoreTests
{
	public GameStoreTests()
	{
		GameBoot.Reset();
	}

	[Fact]
	public void CoinPurchaseSpendsTheWalletsCoins()
	{
		GameBoot.ReturningPlayer().Wallet.AddNumber("Coin", 500);
		GSServer.VirtualGoods.Add(new GSRequestData().AddString("shortCode", "KIT_RED").AddString("tags", "Kits").AddObject("currencyCosts", new GSRequestData().AddNumber("Coin", 120)));
		GSServer.OnRequest(".BuyVirtualGoodsRequest", lRequest =>
		{
			string lCurrency = lRequest.GetString("currencyShortCode");
			GSServer.Player.Wallet.AddNumber(lCurrency, (long)GSServer.Player.Wallet.GetLong(lCurrency) - 120 * (long)lRequest.GetLong("quantity"));
			return new GSRequestData().AddObject("scriptData", new GSRequestData().AddObject("CurrencyNEW", GSServer.Player.Wallet));
		});
		Scene.Start();
		GameBoot.ToMainMenu();
		GSStore.eStoreStatus? lResult = null;

		FenmevoGSStoreManager.Instance.Purchase("KIT_RED", 1, (lItemID, lStatus, lData) => lResult = lStatus, "store");
		Assert.True(Engine.RunUntil(() => lResult != null, 300));

		Assert.Equal(GSStore.eStoreStatus.Success, lResult);
		Assert.Equal(380, BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
	}
}
