using System.Linq;
using GameSparks.Core;
using Xunit;

/// <summary>
/// The team in the booted game (host/Scene.cs): a card upgraded from its info screen, charged on the server.
/// </summary>
public class TeamTests
{
	[Fact]
	public void UpgradeIsChargedOnTheServer()
	{
		// A returning player's starter deck in the line-up, the keeper (card 1) held three times.
		int[] lIds = { 1, 6, 3, 7, 8 };
		MainSceneBoot.ToMainMenu(null, lPlayer =>
		{
			lPlayer.Wallet.AddNumber("Coin", 500);
			lPlayer.Docs["Inventory"] = "{\"m_CardInventory\":{\"m_Decks\":{\"1\":{\"m_ClubID\":1,\"m_Cards\":[" + string.Join(",", lIds.Select(i => "{\"m_CardDataID\":" + i
				+ ",\"m_ClubDataID\":1,\"m_Tier\":\"COMMON\",\"m_Level\":1,\"m_DuplicateCount\":" + (i == 1 ? 3 : 1) + ",\"m_IsNew\":false}")) + "]}}},\"m_ConsumableInventory\":{\"m_Consumables\":{}}}";
			lPlayer.Docs["Data"] = "{\"m_PackInventory\":[null,null,null,null],\"m_ActiveTeamLookup\":[{\"m_ClubDataID\":1,\"m_ActiveCards\":[" + string.Join(",", lIds.Select(i => "{\"cardID\":" + i
				+ ",\"cardTier\":\"COMMON\",\"isPremium\":false}")) + "],\"m_CurrentKitSelection\":\"\",\"ClubDataID\":1}],\"m_CurrentClubSelection\":1}";
			lPlayer.DocTimestamps["Inventory"] = lPlayer.DocTimestamps["Data"] = GSServer.Now;
		});
		CardInfoScreen lInfo = UI.Instance.GetScreen<CardInfoScreen>();
		UIPlayerCardClean lKeeper = UI.Instance.GetScreen<MainMenu>().TeamPanel.GetComponentsInChildren<UIPlayerCardClean>(true).First(lCard => lCard.GetCard != null && lCard.GetCard.ID == 1);

		lInfo.ShowMenu(lKeeper);
		UnityEngine.Engine.RunFrames(30);
		lInfo.ButtonEvent_UpgradePressed();
		UnityEngine.Engine.RunFrames(60);

		Assert.Equal(2, lKeeper.GetCard.Level);
		Assert.Equal(480, BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
		Assert.Equal(480, GSServer.Player.Wallet.GetLong("Coin"));
	}
}
