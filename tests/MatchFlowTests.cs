using System.Linq;
using BriviRix.Multiplayer;
using GameSparks.Core;
using GameStates;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// Matches from the menu as the host runs them (host/Scene.cs): the match panel starts a bot match through
/// the LobbyManager, the match is played and its end pays out and returns to the menu.
/// </summary>
public class MatchFlowTests
{
	readonly ITestOutputHelper m_Out;

	public MatchFlowTests(ITestOutputHelper lOut)
	{
		m_Out = lOut;
		Engine.Reset();
		GSServer.Reset();
	}

	/// <summary>A returning player (10 trophies, 100 coins) at the main menu, whose saved club 1 holds five cards, all in the lineup.</summary>
	internal static void BootToMenu()
	{
		DropLobbyHandlers();
		MainSceneBoot.ToMainMenu(null, p =>
		{
			string lCards = string.Join(",", Enumerable.Range(1, 5).Select(i => "{\"m_CardDataID\":" + i + ",\"m_ClubDataID\":1,\"m_Tier\":\"COMMON\",\"m_Level\":1}"));
			string lLineup = string.Join(",", Enumerable.Range(1, 5).Select(i => "{\"cardID\":" + i + ",\"cardTier\":\"COMMON\",\"isPremium\":false}"));
			p.Docs["Inventory"] = "{\"m_CardInventory\":{\"m_Decks\":{\"1\":{\"m_ClubID\":1,\"m_Cards\":[" + lCards + "]}}}}";
			p.Docs["Data"] = "{\"m_ActiveTeamLookup\":[{\"m_ClubDataID\":1,\"m_ActiveCards\":[" + lLineup + "]}]}";
			p.DocTimestamps["Inventory"] = p.DocTimestamps["Data"] = GSServer.Now;
			p.Wallet.AddNumber("Coin", 100).AddNumber("Trophy", 10);
		});
	}

	/// <summary>The handlers an earlier scene left on the lobby's game-wide events (a rejoin's search, a match end processor).</summary>
	static void DropLobbyHandlers()
	{
		foreach (string lEvent in new[] { "OnMatchmakingMessageChanged", "OnMatchEndedWithResult" })
		{
			typeof(LobbyManager).GetField(lEvent, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		}
	}

	internal static BriviRix.Match CurrentMatch
	{
		get
		{
			LobbyManager lLobbyManager = Object.FindObjectOfType<LobbyManager>();
			if (lLobbyManager.CurrentLobby == null || lLobbyManager.CurrentLobby.LobbyMatch == null) return null;
			return (BriviRix.Match)MainSceneBoot.Get(lLobbyManager.CurrentLobby.LobbyMatch, "m_Match");
		}
	}

	internal static string State
	{
		get
		{
			object lState = CurrentMatch == null ? null : typeof(BriviRix.Patterns.StateMachine<BriviRix.Match, BriviRix.Match.MatchState>).GetProperty("CurrentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(CurrentMatch);
			return lState == null ? null : lState.GetType().Name;
		}
	}

	/// <summary>A drag as the player makes it with the mouse: pressed on the puck a little off its centre, pulled back
	/// away from the ball as far as a full-force shot takes, let go.</summary>
	internal static void Shoot(int lPuckId)
	{
		Pull(lPuckId, 3f);
		Input.SetMouseButton(0, false);
		Engine.RunFrames(2);
	}

	/// <summary>Presses on the puck a little off its centre and pulls back away from the ball until the pointer is the
	/// given distance from the puck, holding it there.</summary>
	static void Pull(int lPuckId, float lLength)
	{
		Transform lPuck = System.Array.Find(Object.FindObjectsOfType<BriviRix.Visual.Puck>(), p => p.PuckId == lPuckId).transform;
		Vector3 lBall = new Vector3((float)CurrentMatch.Simulation.Ball.Position.x, 0f, (float)CurrentMatch.Simulation.Ball.Position.y);
		Vector3 lBack = (lPuck.position - lBall).normalized;
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(lPuck.position + lBack * 0.3f));
		Input.SetMouseButton(0, true);
		Engine.RunFrames(2);
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(lPuck.position + lBack * lLength));
		Engine.RunFrames(5);
	}

	static string ScoreCard(string lField)
	{
		return ((UILabel)MainSceneBoot.Get(MainSceneBoot.Get(UI.Instance.GetScreen<BriviRix.GameHUDController>(), lField), "m_Label")).text;
	}

	/// <summary>The end screen's exit button, as its NGUI binding calls it, 60 frames after the screen came up.</summary>
	internal static void Exit(EndFlowScreen lEnd)
	{
		Engine.RunFrames(60);
		typeof(EndFlowScreen).GetMethod("ButtonEvent_Exit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(lEnd, null);
	}

	/// <summary>Starts a bot match from the match panel and waits for its first turn.</summary>
	static void StartFromTheMatchPanel()
	{
		BootToMenu();
		Object.FindObjectOfType<SwipePanelMatch>().ButtonEvent_UpdateToPreMatch();
		Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return State == "MatchState_ReadInput"; }, 3000));
	}

	/// <summary>The match panel's bot match played to its end with a drag shot on every local turn: the server's
	/// answer to the result moves the game's wallet, the end screen shows that change, and its exit goes back to the menu.</summary>
	[Fact]
	public void ABotMatchFromTheMatchPanelPlaysDragShotsToTheServersResultAndBackToTheMenu()
	{
		BootToMenu();
		Object.FindObjectOfType<SwipePanelMatch>().ButtonEvent_UpdateToPreMatch();
		// The intro shows the opponent's five cards on the pre-match lineup; they go with it.
		BriviRix.UILineupDisplay lLineup = UI.Instance.GetScreen<BriviRix.GameHUDController>().GetComponentInChildren<BriviRix.UILineupDisplay>(true);
		System.Func<int> lCards = () => ((System.Collections.Generic.List<Transform>)MainSceneBoot.Get(lLineup, "m_PlayerAnchors")).Sum(a => a.childCount);
		Assert.True(Engine.RunUntil(() => lLineup.gameObject.activeInHierarchy && lCards() == 5, 3000));
		Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return State == "MatchState_ReadInput"; }, 3000));
		Assert.Equal(0, lCards());
		// A shot is confirmed no sooner than the match's minimum turn time; the wait stays inside the turn's own time.
		int lConfirm = (int)((GameController.Instance.GenericConfiguration.MinimumTurnTime + 5) / Engine.FrameDelta);
		int lShots = 0;
		while (Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return CurrentMatch == null || (State == "MatchState_ReadInput" && CurrentMatch.ActivePlayer == CurrentMatch.LocalPlayer); }, 3000) && CurrentMatch != null)
		{
			Engine.RunFrames(10);
			Shoot(4);
			Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return State != "MatchState_ReadInput"; }, lConfirm));
			lShots++;
		}
		m_Out.WriteLine(lShots + " shots");
		EndFlowScreen lEnd = UI.Instance.GetScreen<EndFlowScreen>();
		Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return lEnd.IsScreenActive; }, 3000));
		MatchResults lResults = (MatchResults)MainSceneBoot.Get(lEnd, "m_Results");
		Assert.Equal(GSServer.Player.Wallet.GetLong("Trophy"), BigDataController.Instance.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount);
		Assert.Equal(GSServer.Player.Wallet.GetLong("Coin"), BigDataController.Instance.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
		Assert.Equal(GSServer.Player.Wallet.GetLong("Trophy") - 10, lResults.TrophyReward);
		Assert.Equal(GSServer.Player.Wallet.GetLong("Coin") - 100, lResults.SoftCurrencyReward);
		// The HUD's two score cards, the player's first, show each side's own goals.
		m_Out.WriteLine(lResults.MyScore + "-" + lResults.OpponentScore);
		Assert.Equal(lResults.MyScore + "-" + lResults.OpponentScore, ScoreCard("m_PlayerAScore") + "-" + ScoreCard("m_PlayerBScore"));
		Exit(lEnd);
		Assert.True(Engine.RunUntil(() => MainSceneBoot.Top is FrontEndState && UI.Instance.GetScreen<MainMenu>().IsScreenActive && !lEnd.IsScreenActive, 600));
	}

	/// <summary>A pull held half way between the drag thresholds the input data sets (0.5 to 3 units) charges the shot half
	/// way: the charge runs from the dead zone's edge to the full pull.</summary>
	[Fact]
	public void APullHalfWayBetweenTheDragThresholdsChargesHalfTheForce()
	{
		StartFromTheMatchPanel();
		Engine.RunFrames(10);
		Pull(4, 1.75f);
		Assert.InRange(CurrentMatch.Input.ForcePercentage, 0.45f, 0.55f);
		Input.SetMouseButton(0, false);
		Engine.RunFrames(2);
	}

	/// <summary>In a match from the menu (whose camera is the menu's), the taunts are hooked to the first match, and an
	/// emoji taunt button shows that emoji in the player's bubble.</summary>
	[Fact]
	public void InTheFirstMatchTheTauntsAreHookedAndAnEmojiButtonShowsItInThePlayersBubble()
	{
		BootToMenu();
		Assert.Equal("MenuCamera", BriviRix.CameraController.Instance.CurrentBehaviour.name);
		Object.FindObjectOfType<SwipePanelMatch>().ButtonEvent_UpdateToPreMatch();
		Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return State == "MatchState_ReadInput"; }, 3000));

		TauntController lTaunts = UI.Instance.GetScreen<BriviRix.GameHUDController>().GetComponentInChildren<TauntController>(true);
		System.Delegate lHooked = (System.Delegate)MainSceneBoot.Get(Object.FindObjectOfType<LobbyManager>().CurrentLobby.LobbyMatch, "Ev_OnTauntReceived");
		Assert.Contains(lHooked.GetInvocationList(), d => d.Target == lTaunts);
		UIButton.current = ((GameObject[])MainSceneBoot.Get(lTaunts, "m_EmojiTaunts"))[1].GetComponent<UIButton>();
		lTaunts.OnEmojiTauntSelected();
		UIButton.current = null;
		UITaunt lBubble = (UITaunt)MainSceneBoot.Get(lTaunts, "m_PlayerTaunt");
		Assert.True(lBubble.gameObject.activeSelf && ((GameObject[])MainSceneBoot.Get(lBubble, "m_Emojis"))[1].activeSelf);
	}

	/// <summary>A fresh player's tutorial match: the guide finger the HUD puts over the pitch lands, on the screen, on
	/// the puck the first stage points at (the UI camera maps it back as the match camera showed it).</summary>
	[Fact]
	public void TheTutorialsGuideFingerLandsOnThePuckItPointsAt()
	{
		Scene.Start();
		Assert.True(Engine.RunUntil(() => GameController.Instance != null && GameController.Instance.IsInMatch && State == "MatchState_FtuxReadInput", 3000));
		Engine.RunFrames(10);

		GameObject lFinger = (GameObject)MainSceneBoot.Get(UI.Instance.GetScreen<BriviRix.GameHUDController>().Tutorial, "m_FingerRoot");
		int lPuckId = ZenveVio.Singleton<BriviRix.FtuxController>.Instance[0].FingerAttachmentIndex;
		Vector3 lPuck = Camera.main.WorldToScreenPoint(System.Array.Find(Object.FindObjectsOfType<BriviRix.Visual.Puck>(), p => p.PuckId == lPuckId).transform.position);
		Vector3 lAt = UI.Instance.UICameraRef.WorldToScreenPoint(lFinger.transform.position);
		Assert.True(lFinger.activeInHierarchy);
		Assert.True(Mathf.Abs(lAt.x - lPuck.x) < 1f && Mathf.Abs(lAt.y - lPuck.y) < 1f, lAt + " " + lPuck);
	}

	/// <summary>The game restarted while its match runs (the process ends, the player starts it again): the server
	/// reports the player's active match at sign-in, the front end offers the rejoin on the search screen, which
	/// says so and goes once the rejoin gives up (a bot match's server ran in the ended game), back at the menu.</summary>
	[Fact]
	public void ARestartDuringAMatchOffersTheRejoinAndItsSearchScreenGoesWhenItEnds()
	{
		StartFromTheMatchPanel();

		// A new process: the engine and the game's static events start empty, the server keeps its players.
		Engine.Reset();
		MainSceneBoot.DropInventoryHandlers();
		DropLobbyHandlers();
		Scene.Start();

		LookingForOpponentScreen lSearch = null;
		Assert.True(Engine.RunUntil(() => MainSceneBoot.Top is FrontEndState && (lSearch = UI.Instance.GetScreen<LookingForOpponentScreen>()).IsScreenActive, 3000));
		Assert.Equal("Rejoining match", ((UILabel)MainSceneBoot.Get(lSearch, "m_MessageLabel")).text);
		using (LoggedErrors lErrors = new LoggedErrors())
		{
			Assert.True(Engine.RunUntil(() => !lSearch.IsScreenActive, 30 * 20));
			Engine.RunFrames(2);
			Assert.Empty(lErrors);
		}
		Assert.True(UI.Instance.GetScreen<MainMenu>().IsScreenActive);
		Assert.Null(Object.FindObjectOfType<LobbyManager>().CurrentLobby);
	}

	/// <summary>A player past the training camp searches online; the server finds no opponent, and the search
	/// falls back to a bot match.</summary>
	[Fact]
	public void AnOnlineSearchWithNoOpponentFallsBackToABotMatch()
	{
		StartFromTheMatchPanel();

		Assert.IsType<BotStandardLobbyMatch>(Object.FindObjectOfType<LobbyManager>().CurrentLobby.LobbyMatch);
		System.Collections.Generic.List<string> lSent = GSServer.Received.ConvertAll(r => r.GetString("@class") + " " + r.GetString("eventKey"));
		int lSearch = lSent.FindIndex(r => r.StartsWith(".MatchmakingRequest"));
		Assert.True(lSearch >= 0);
		Assert.True(lSent.FindIndex(r => r == ".LogEventRequest CreateBotMatch") > lSearch);
	}
}
