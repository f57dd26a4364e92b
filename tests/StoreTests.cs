/*
 * Tests the store in the booted game. Each test starts at the main menu with 500 Coin and 20 Cash,
 * and UnityPurchasing declines every payment unless a test pays the next purchase. Buy starts a
 * purchase through the store manager and waits until a status reaches m_Results. Requests counts
 * the server's received requests of a given class, which shows whether a receipt was sent for
 * validation.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The store in the booted game (host/Scene.cs): the goods of the server stand-in's list, a coin pack
/// bought with cash on the store panel, one the cash cannot pay refused, real-money items unpaid.
/// </summary>
public class StoreTests
{
	private readonly List<GSStore.eStoreStatus> m_Results = new List<GSStore.eStoreStatus>();

	public StoreTests()
	{
		// Declining by default makes real-money purchases fail unless a test calls
		// TestPayNextPurchase.
		UnityPurchasing.TestFailureReason = PurchaseFailureReason.PaymentDeclined;
		MainSceneBoot.ToMainMenu(null, lPlayer => lPlayer.Wallet.AddNumber("Coin", 500).AddNumber("Cash", 20));
	}

	private void Buy(string lShortCode)
	{
		// Only the status is recorded, so each Buy adds one entry to m_Results.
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
		Buy("HardCurrency1");
		bool? lRestored = null;
		FenmevoGSStoreManager.Instance.RestorePurchases(lSuccess => lRestored = lSuccess);

		// A declined payment yields a single Failed status and no validation request, yet restore
		// still reports success.
		Assert.Equal(new[] { GSStore.eStoreStatus.Failed }, m_Results);
		Assert.True(lRestored);
		Assert.Equal(0, Requests(".GooglePlayBuyGoodsRequest"));
	}

	[Fact]
	public void PaidPurchaseIsStillValidatedByTheServer()
	{
		// The receipt's Payload holds a json field and a signature field. The assertions below
		// expect the server request to carry these as signedData and signature.
		UnityPurchasing.TestPayNextPurchase("{\"Store\":\"GooglePlay\",\"TransactionID\":\"GPA.1\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"orderId\\\\\\\":\\\\\\\"GPA.1\\\\\\\"}\\\",\\\"signature\\\":\\\"c2ln\\\"}\"}");

		Buy("HardCurrency1");

		// The server turns the receipt down, yet the request was sent with the fields pulled from
		// the payload.
		Assert.Equal(new[] { GSStore.eStoreStatus.ValidationFailed }, m_Results);
		GSData lCheck = GSServer.Received.Find(lRequest => lRequest.GetString("@class") == ".GooglePlayBuyGoodsRequest");
		Assert.Equal("c2ln", lCheck.GetString("signature"));
		Assert.Equal("{\"orderId\":\"GPA.1\"}", lCheck.GetString("signedData"));
	}

	[Fact]
	public void ReceiptWithoutSignatureIsRefusedUnsent()
	{
		// A receipt that is not JSON ends as BadReceipt before anything is sent to the server.
		UnityPurchasing.TestPayNextPurchase("not a receipt");

		Buy("HardCurrency1");

		Assert.Equal(new[] { GSStore.eStoreStatus.BadReceipt }, m_Results);
		Assert.Equal(0, Requests(".GooglePlayBuyGoodsRequest"));
	}

	[Fact]
	public void CoinPackBoughtWithCashOnTheStorePanel()
	{
		MainMenu lMenu = UI.Instance.GetScreen<MainMenu>();
		lMenu.SwipeMenu.CenterOnPanel(lMenu.StorePanel.GetComponent<UISwipeMenuPanel>());
		Engine.RunFrames(60);
		// The search includes inactive children, so a tile not yet shown can still be found.
		UIStoreShield lTile = System.Array.Find(lMenu.StorePanel.GetComponentsInChildren<UIStoreShield>(true), lShield => lShield.Item != null && lShield.Item.ShortCode == "SoftCurrency1");

		lTile.Purchase();
		Engine.RunFrames(30);
		UI.Instance.GetScreen<CoinConfirmationPopup>().ButtonEvent_Buy();
		Engine.RunFrames(60);

		// Soft currency goes from 500 to 1000 and cash from 20 to 15. Client and server agree on
		// the cash.
		Assert.Equal(1000, BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
		Assert.Equal(15, BigDataController.Instance.GetCurrency(CurrencyData.eType.PREMIUM).CurrentAmount);
		Assert.Equal(15, GSServer.Player.Wallet.GetLong("Cash"));
	}

	[Fact]
	public void PurchaseTheWalletCannotPayIsRefused()
	{
		Buy("SoftCurrency3");

		// The wallet's 20 Cash cannot cover this item, so it is refused and the cash is left at
		// 20.
		Assert.Equal(new[] { GSStore.eStoreStatus.InsufficentFunds }, m_Results);
		Assert.Equal(20, GSServer.Player.Wallet.GetLong("Cash"));
	}

	[Fact]
	public void StoredCardOffersShowTheDeckCardsTheyWereMadeFrom()
	{
		MainSceneBoot.GiveDeck();
		Card lCard = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveDeck(BigDataController.Instance.PlayerData.ActiveClub).RetrieveByIndex(2);
		// Changing the level marks this exact object; Assert.Same then checks that the offer
		// points at it rather than at a copy.
		lCard.Level = 3;
		BigDataController.Instance.PlayerData.SetCardOffers(new CardOfferGroup(lCard.ClubDataID, long.MaxValue, new List<CardOffer> { new CardOffer(lCard.ID, 0, 1) }));

		// An offer group is already stored, so the utility is expected to return it and resolve
		// its card from the deck.
		CardOfferGroup lOffers = new CardOfferUtility().GetOrGenerateCurrentOffers();

		Assert.Same(lCard, lOffers.Cards[0].Card);
	}
}
