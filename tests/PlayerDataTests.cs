/*
 * Before each test, builds a minimal game root with the controllers that player data depends on,
 * seeds the server player's wallet and loads configuration from server data. It then loads and
 * post-processes all player data. Load runs the wallet, inventory, data and free-pack loads,
 * folding their success flags together, and then runs the post-load steps in a fixed order. The
 * save test calls Load a second time to read back what was saved. The tests open packs, upgrade
 * and injure cards, move leagues and change formations against that loaded state.
 */
using System.Collections.Generic;
using EvneDor.StaticDataAPI.Caches;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
	BigDataController m_Data;

	public PlayerDataTests()
	{
		Engine.Reset();
		GSServer.Reset();
		GSServer.Synchronous = true;
		// Handlers and saves an earlier test's scene left go with that scene.
		MainSceneBoot.DropInventoryHandlers();
		MainSceneBoot.DropConfigHandlers();
		MainSceneBoot.DropQueuedSaves();
		GameObject lRoot = new GameObject("GameController");
		GameController lGame = lRoot.AddComponent<GameController>();
		// Disabled straight after being added, the GameController receives no Update calls while
		// the tests run.
		lGame.enabled = false;
		lRoot.AddComponent<User>();
		lRoot.AddComponent<GSTime>();
		GameSparksManager lSparks = lRoot.AddComponent<GameSparksManager>();
		new DeviceAuthenticationRequest().Send(r => lSparks.authenticationData = r);
		// The server wallet starts at 500 Coin and 0 Trophy; the league test expects index 0 from
		// those zero trophies.
		GSServer.Player.Wallet.AddNumber("Coin", 500).AddNumber("Trophy", 0);
		lRoot.AddComponent<LocalNotificationManager>();
		lRoot.AddComponent<TeamManagementController>();
		lRoot.AddComponent<BrivaRo.Metrics.FenmevoMetrics>();
		lRoot.AddComponent<GSInventoryManager>();
		lRoot.AddComponent<FenmevoAdsManager>();
		lRoot.AddComponent<BigDataStorage>();
		m_Data = lRoot.AddComponent<BigDataController>();
		// GenericConfiguration is assigned by reflection and initialised here, ahead of the league
		// configs, m_Data.Init and Load.
		typeof(GameController).GetProperty("GenericConfiguration").SetValue(lGame, new ServerDataControllerRuntime<GenericConfigDataCache, GenericConfig>().GetData());
		lGame.GenericConfiguration.Initialize();
		LeagueConfigUtility.SetConfigs(new ServerDataControllerRuntime<TournamentConfigsDataCache, LeagueConfigServer>().GetData().Configs);
		m_Data.Init();
		Load();
	}

	void Load()
	{
		bool lOk = true;
		m_Data.LoadGameSparksWallet(b => lOk &= b);
		m_Data.LoadGameSparksInventory(b => lOk &= b);
		m_Data.LoadGameSparksData(b => lOk &= b);
		m_Data.LoadGameSparksFreePacks(b => lOk &= b);
		// Each callback ANDs its flag into lOk, so a single false from any of the four loads fails
		// the assertion.
		Assert.True(lOk);
		// The post-load steps run after all four loads: player data first, then the inventory,
		// then the controller's own PostLoadInit.
		m_Data.PlayerData.PostLoadSetup();
		m_Data.PlayerInventory.PostLoadSetup();
		m_Data.PostLoadInit();
	}

	Currency Coins { get { return m_Data.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT); } }

	[Fact]
	public void StarterPackFillsTheDeckAndTheTeam()
	{
		Assert.True(m_Data.IsStorageInitialised);
		RewardPackUtility.PackOpeningResults lResults = RewardPackUtility.GetPackOpeningResults(new StarterPack());
		// The starter pack yields five loot cards, all of which land in club 1's deck. Once club 1
		// is active the same five make the team, with the goalkeeper first.
		Assert.Equal(5, lResults.lootCards.Count);
		Deck lDeck = m_Data.PlayerInventory.CardInventory.RetrieveDeck(1);
		Assert.Equal(5, lDeck.Count);
		m_Data.PlayerData.SetActiveClub(1, string.Empty);
		List<Card> lTeam = SingletonMonoBehaviour<TeamManagementController>.Instance.ActiveCards;
		Assert.Equal(5, lTeam.Count);
		Assert.Equal("GK", lTeam[0].Position);
		Assert.True(lTeam[0].MaxStamina > 0);
	}

	[Fact]
	public void PackAddsCards()
	{
		RewardPackUtility.PackOpeningResults lResults = RewardPackUtility.GetPackOpeningResults(new StandardCardPack());
		// Loot entries carry a count in Value. Their total of 6 must equal the sum of
		// DuplicateCount over club 1's deck, so every card from the pack went into that deck.
		int lTotal = 0;
		foreach (var lCard in lResults.lootCards)
		{
			lTotal += lCard.Value;
		}
		Assert.Equal(6, lTotal);
		int lOwned = 0;
		foreach (Card lCard in m_Data.PlayerInventory.CardInventory.RetrieveDeck(1))
		{
			lOwned += lCard.DuplicateCount;
		}
		Assert.Equal(6, lOwned);
		Assert.Equal("Rookie_Two".Length > 0, lResults.localizedLeagueName.Length > 0);
		// Saving and then loading the results must keep the same number of loot entries.
		RewardPackUtility.SavePackOpeningResults(lResults);
		Assert.Equal(lResults.lootCards.Count, RewardPackUtility.LoadPackOpeningResults().lootCards.Count);
	}

	[Fact]
	public void CardUpgradeNeedsTheCurvesDuplicatesNotPastMax()
	{
		CardData lData = BigDataUtils.FindCardDataStoreFromClubID(1).Retrieve(2);
		Card lCard = m_Data.PlayerInventory.CardInventory.AddItem(lData, new CardInventoryItemExtraData { duplicateCount = 1 });
		Card.UpgradeStatus lStatus = new Card.UpgradeStatus();
		// CanUpgrade fills the status passed by ref. The same instance is reused below, so the
		// second call overwrites these values.
		lCard.CanUpgrade(ref lStatus);
		Assert.Equal(Card.eUpgradeStatusType.NOT_ENOUGH_DUPLICATES, lStatus.type);
		Assert.Equal(2, lStatus.duplicatesNeeded);
		Assert.Equal(20, lStatus.softCurrencyNeeded);
		// At level 5 the max-level result is reported even though the card still has only one
		// duplicate.
		lCard.Level = 5;
		lCard.CanUpgrade(ref lStatus);
		Assert.Equal(Card.eUpgradeStatusType.MAX_LEVEL, lStatus.type);
	}

	[Fact]
	public void InjuredCardHeals()
	{
		int lHealed = 0;
		System.Action lOnHealed = () => lHealed++;
		// The heal event is static, so the handler is removed at the end of the test.
		Injury.OnInjuryHealed += lOnHealed;
		CardData lData = BigDataUtils.FindCardDataStoreFromClubID(1).Retrieve(2);
		Card lCard = m_Data.PlayerInventory.CardInventory.AddItem(lData, new CardInventoryItemExtraData());
		lCard.ApplyInjury(new Injury(Card.eTier.COMMON));
		Assert.True(lCard.HasInjury);
		// A frame at the current server time leaves the injury in place.
		Engine.Frame();
		Assert.True(lCard.HasInjury);
		GSTime lTime = GameController.Instance.GameSparksTime;
		// Adds 2 × 3600 × 1000 = 7,200,000 ms, two hours, to GSTime's server time offset. The next
		// frame then runs with the server clock that much later, and a common-tier injury is
		// healed by then.
		MainSceneBoot.Set(lTime, "m_ServerTimeDelta", (long)MainSceneBoot.Get(lTime, "m_ServerTimeDelta") + 2 * 3600 * 1000);
		Engine.Frame();
		Assert.False(lCard.HasInjury);
		Assert.Equal(1, lHealed);
		Injury.OnInjuryHealed -= lOnHealed;
	}

	[Fact]
	public void TrophiesMoveLeagues()
	{
		Assert.Equal(0, LeagueConfigUtility.GetCurrentLeagueIndex());
		Assert.Equal(2, LeagueConfigUtility.GetNewLeagueIndexForTrophyDelta(90, 260));
		Assert.Equal(1, LeagueConfigUtility.GetNewLeagueIndexForTrophyDelta(260, 230));
		Assert.Equal(2, LeagueConfigUtility.GetNewLeagueIndexForTrophyDelta(260, 240));
		Coins.UpdateCurrency(0, true);
		m_Data.PlayerWallet.GetCurrency(CurrencyData.eType.TROPHY).UpdateCurrency(460, false);
		Assert.Equal("League_SemiPro_One", LeagueConfigUtility.GetCurrentLeague().LocalisedName);
	}

	[Fact]
	public void PlayerDataSurvivesSaveAndLoad()
	{
		RewardPackUtility.GetPackOpeningResults(new StarterPack());
		m_Data.PlayerData.SetActiveClub(1, "Away");
		m_Data.PlayerData.TryAddPackToInventory(new StandardCardPack());
		m_Data.SaveAllData();
		// The queued save is processed and the server pumped, so the data document is stored on
		// the server before the cache is cleared.
		GameSparksUserData.ProcessQueue();
		GSServer.Pump();
		Card lFirst = m_Data.PlayerInventory.CardInventory.RetrieveDeck(1).RetrieveByIndex(0);
		// With the user-data cache cleared, the second Load has to take its data from what the
		// server stored.
		GameSparksUserDataCache.ClearUserDataCache();
		Load();
		// The server document and the reloaded player data must both show the "Away" kit; the pack
		// and the first card's data ID must also survive.
		Assert.Contains("Away", GSServer.Player.Docs["Data"]);
		Assert.Equal("Away", m_Data.PlayerData.CurrentTeamKit);
		Assert.NotNull(m_Data.PlayerData.PackInventory[0]);
		Assert.Equal(lFirst.CardDataID, m_Data.PlayerInventory.CardInventory.RetrieveDeck(1).RetrieveByIndex(0).CardDataID);
	}

	static BriviRix.Formation MakeFormation(string lName, params BriviRix.Formation.ePositionsType[] lTypes)
	{
		BriviRix.Formation lFormation = ScriptableObject.CreateInstance<BriviRix.Formation>();
		lFormation.name = lName;
		lFormation.m_FormationId = lName;
		lFormation.m_FormationName = lName;
		for (int i = 0; i < lTypes.Length; i++)
		{
			// Only the first lTypes.Length slots are written, so the asset's m_Positions must
			// already hold at least that many entries. The one name serves as the asset name, the
			// id and the display name.
			lFormation.m_Positions[i].type = lTypes[i];
		}
		return lFormation;
	}

	[Fact]
	public void FormationChangeAndLineupSwapKeepTheTeamValid()
	{
		var G = BriviRix.Formation.ePositionsType.Goalkeeper; var D = BriviRix.Formation.ePositionsType.Defender;
		var M = BriviRix.Formation.ePositionsType.Midfielder; var S = BriviRix.Formation.ePositionsType.Striker;
		FormationController lFormations = new GameObject("Formations").AddComponent<FormationController>();
		// Classic is G D D M S and Spearhead is G D M M S, so the two differ only at slot 2.
		MainSceneBoot.Set(lFormations, "m_FormationList", new List<BriviRix.Formation> { MakeFormation("Classic", G, D, D, M, S), MakeFormation("Spearhead", G, D, M, M, S) });
		RewardPackUtility.GetPackOpeningResults(new StarterPack());
		m_Data.PlayerData.SetActiveClub(1, string.Empty);
		TeamManagementController lTeam = SingletonMonoBehaviour<TeamManagementController>.Instance;

		m_Data.PlayerData.UserFormation = lFormations.GetFormation("Classic");
		// All five starter cards fit Classic, so slot 2 holds a defender. Under Spearhead that
		// slot wants a midfielder, which puts a player out of position.
		Assert.Equal(new[] { true, true, true, true, true }, lTeam.ValidForFormationDetailed(m_Data.PlayerData.UserFormation));
		m_Data.PlayerData.UserFormation = lFormations.GetFormation("Spearhead");
		Assert.True(lTeam.IsAPlayerOutOfPosition());

		List<Card> lCards = new List<Card>(lTeam.ActiveCards);
		// Under Classic, slots 1 and 2 both hold defenders, so swapping them keeps every slot
		// valid. lSwap is the card from slot 1, now expected at slot 2.
		Card lSwap = lCards[1]; lCards[1] = lCards[2]; lCards[2] = lSwap;
		// The formation is set back to Classic before the new lineup, so SetActiveCards sees the
		// formation the lineup fits.
		m_Data.PlayerData.UserFormation = lFormations.GetFormation("Classic");
		m_Data.PlayerData.SetActiveCards(lCards);
		Assert.Same(lSwap, lTeam.ActiveCards[2]);
		Assert.False(lTeam.IsAPlayerOutOfPosition());
		Assert.Equal("Classic", m_Data.PlayerData.ActiveFormationId);
	}
}
