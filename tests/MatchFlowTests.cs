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
	int m_TrophiesBefore;

	public MatchFlowTests(ITestOutputHelper lOut)
	{
		m_Out = lOut;
		Engine.Reset();
		GSServer.Reset();
	}

	const string Bot = "{\"Accuracy\":\"0.9\",\"ShotThinkTimeMin\":\"0.5\",\"ShotThinkTimeMax\":\"1\",\"MaxPositionalNudges\":1,\"MaxShotBlockingNudges\":1}";

	/// <summary>A bot that thinks past every turn's end and never nudges: only the player's shots move the match.</summary>
	const string IdleBot = "{\"Accuracy\":\"0.9\",\"ShotThinkTimeMin\":\"99\",\"ShotThinkTimeMax\":\"99\",\"MaxPositionalNudges\":0,\"MaxShotBlockingNudges\":0}";

	static string Participant(string lId)
	{
		return "{\"PlayerId\":\"" + lId + "\",\"Formation\":\"2-2-1\",\"ClubId\":1,\"UserName\":\"" + lId + "\",\"KitSelection\":\"Home\",\"Pucks\":["
			+ "{\"CardId\":1,\"Position\":\"DF\",\"Level\":1},{\"CardId\":2,\"Position\":\"DF\",\"Level\":1},{\"CardId\":3,\"Position\":\"MF\",\"Level\":1},"
			+ "{\"CardId\":4,\"Position\":\"MF\",\"Level\":1},{\"CardId\":5,\"Position\":\"ST\",\"Level\":1}]}";
	}

	/// <summary>A returning player (90 trophies, 100 coins) at the main menu; the server answers CreateBotMatch with a bot match of this bot
	/// and EndActiveMatch with the wallet before and after.</summary>
	static void BootToMenu(string lBotConfig, int lNewTrophies = 120)
	{
		// The handlers an earlier scene left on the lobby's game-wide events (a rejoin's search, a match end processor).
		foreach (string lEvent in new[] { "OnMatchmakingMessageChanged", "OnMatchEndedWithResult" })
		{
			typeof(LobbyManager).GetField(lEvent, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		}
		MainSceneBoot.ToMainMenu(null, p => p.Wallet.AddNumber("Coin", 100).AddNumber("Trophy", 90));
		GSServer.On("CreateBotMatch", r => new GSRequestData().AddJSONStringAsObject("MatchData", "{\"MatchId\":\"m1\",\"Seed\":7,\"Type\":1,"
			+ "\"BotConfig\":" + lBotConfig + ","
			+ "\"ParticipantPlayerIds\":[\"returning\",\"bot\"],\"ParticipantDetails\":[" + Participant("returning") + "," + Participant("bot") + "]}"));
		GSServer.On("EndActiveMatch", r => new GSRequestData().AddJSONStringAsObject("CurrencyOLD", "{\"Coin\":100,\"Trophy\":90}")
			.AddJSONStringAsObject("CurrencyNEW", "{\"Coin\":150,\"Trophy\":" + lNewTrophies + "}").AddJSONStringAsObject("VirtualGoodsChanges", "[]").AddNumber("MatchDurationSeconds", 60));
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
		Transform lPuck = System.Array.Find(Object.FindObjectsOfType<BriviRix.Visual.Puck>(), p => p.PuckId == lPuckId).transform;
		Vector3 lBall = new Vector3((float)CurrentMatch.Simulation.Ball.Position.x, 0f, (float)CurrentMatch.Simulation.Ball.Position.y);
		Vector3 lBack = (lPuck.position - lBall).normalized * 3f;
		Vector3 lFrom = Camera.main.WorldToScreenPoint(lPuck.position + lBack * 0.1f);
		Vector3 lTo = Camera.main.WorldToScreenPoint(lPuck.position + lBack);
		Input.SetMousePosition(lFrom);
		Input.SetMouseButton(0, true);
		Engine.RunFrames(2);
		Input.SetMousePosition(lTo);
		Engine.RunFrames(5);
		Input.SetMouseButton(0, false);
		Engine.RunFrames(2);
	}

	/// <summary>The end screen's exit button, as its NGUI binding calls it, 60 frames after the screen came up.</summary>
	internal static void Exit(EndFlowScreen lEnd)
	{
		Engine.RunFrames(60);
		typeof(EndFlowScreen).GetMethod("ButtonEvent_Exit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(lEnd, null);
	}

	/// <summary>Starts a bot match from the match panel and plays it to its end, shooting with the drag on every
	/// local turn; the count of shots that left the turn before its time ran out.</summary>
	int PlayFromTheMatchPanel(string lBotConfig, int lNewTrophies)
	{
		BootToMenu(lBotConfig, lNewTrophies);
		m_TrophiesBefore = BigDataController.Instance.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount;
		Object.FindObjectOfType<SwipePanelMatch>().ButtonEvent_UpdateToPreMatch();
		Assert.True(Engine.RunUntil(() => CurrentMatch != null, 3000));
		int lShots = 0;
		while (Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return CurrentMatch == null || (State == "MatchState_ReadInput" && CurrentMatch.ActivePlayer == CurrentMatch.LocalPlayer); }, 3000) && CurrentMatch != null)
		{
			Engine.RunFrames(10);
			Shoot(4);
			// The shot waits only for the bot's background thinking, far less than the turn's time.
			if (Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return State != "MatchState_ReadInput"; }, 120))
			{
				lShots++;
			}
		}
		m_Out.WriteLine(lShots + " shots");
		return lShots;
	}

	[Fact]
	public void ABotMatchFromTheMatchPanelPlaysDragShotsToAResultAndBackToTheMenu()
	{
		// An answer that keeps the player in the league, so no league change popup stands before the menu.
		Assert.True(PlayFromTheMatchPanel(Bot, 95) > 0);
		EndFlowScreen lEnd = UI.Instance.GetScreen<EndFlowScreen>();
		Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return lEnd.IsScreenActive; }, 3000));
		Exit(lEnd);
		Assert.True(Engine.RunUntil(() => MainSceneBoot.Top is FrontEndState && UI.Instance.GetScreen<MainMenu>().IsScreenActive && !lEnd.IsScreenActive, 600));
	}

	/// <summary>The server's answer to the match end moves the player from 90 to 120 trophies (into the second league)
	/// and from 100 to 150 coins: a win pays out and promotes from the first league, a loss takes the trophies without
	/// a league change, a draw leaves the wallet.</summary>
	[Fact]
	public void TheMatchEndAppliesTheServersRewardsAndLeagueChangeAndTheEndScreenShowsThem()
	{
		PlayFromTheMatchPanel(IdleBot, 120);
		EndFlowScreen lEnd = UI.Instance.GetScreen<EndFlowScreen>();
		Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(1); return lEnd.IsScreenActive; }, 3000));
		MatchResults lResults = (MatchResults)MainSceneBoot.Get(lEnd, "m_Results");
		m_Out.WriteLine("result " + lResults.MyScore + "-" + lResults.OpponentScore);
		int lTrophies = BigDataController.Instance.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount;
		int lLeague = LeagueConfigUtility.GetLeagueIndexFromTrophyCount(m_TrophiesBefore);
		if (lResults.IsDraw)
		{
			Assert.Equal(m_TrophiesBefore, lTrophies);
			Assert.Equal(0, lResults.TrophyReward);
		}
		else
		{
			Assert.Equal(120, lTrophies);
			Assert.Equal(30, lResults.TrophyReward);
			Assert.Equal(lResults.IsLocalWin && lLeague == 0, lResults.IsPromotion);
			Assert.Equal(lResults.IsLocalWin ? 50 : 0, lResults.SoftCurrencyReward);
			Assert.Equal(lResults.IsLocalWin ? 1 : lLeague, ServerData.ServerDataController.Instance.PlayerData.Data.CurrentLeagueIndex);
		}
	}

	/// <summary>The game restarted while its match runs (the process ends, the player starts it again): the server
	/// reports the player's active match at sign-in, and the front end offers the rejoin (the search screen, the lobby
	/// resuming the match).</summary>
	[Fact]
	public void ARestartDuringAMatchOffersTheRejoin()
	{
		BootToMenu(Bot);
		Object.FindObjectOfType<SwipePanelMatch>().ButtonEvent_UpdateToPreMatch();
		Assert.True(Engine.RunUntil(() => State == "MatchState_ReadInput", 3000));
		GSServer.AuthScriptData.AddJSONStringAsObject("ActiveMatch", "{\"MatchId\":\"m1\",\"Type\":2,\"Host\":\"127.0.0.1\",\"Port\":5000,\"AccessToken\":\"t\"}");
		Assert.True(FrontEndState.RejoinEnabled);

		Engine.Reset();
		Scene.Start();

		Assert.True(Engine.RunUntil(() => MainSceneBoot.Top is FrontEndState && UI.Instance.GetScreen<LookingForOpponentScreen>().IsScreenActive, 3000));
		Assert.True(Object.FindObjectOfType<LobbyManager>().IsResumingMatch);
	}

	/// <summary>A player past the training camp searches online; the server finds no opponent, and the search
	/// falls back to a bot match.</summary>
	[Fact]
	public void AnOnlineSearchWithNoOpponentFallsBackToABotMatch()
	{
		BootToMenu(Bot);
		Object.FindObjectOfType<SwipePanelMatch>().ButtonEvent_UpdateToPreMatch();

		Assert.True(Engine.RunUntil(() => CurrentMatch != null, 3000));
		Assert.IsType<BotStandardLobbyMatch>(Object.FindObjectOfType<LobbyManager>().CurrentLobby.LobbyMatch);
		System.Collections.Generic.List<string> lSent = GSServer.Received.ConvertAll(r => r.GetString("@class") + " " + r.GetString("eventKey"));
		int lSearch = lSent.FindIndex(r => r.StartsWith(".MatchmakingRequest"));
		Assert.True(lSearch >= 0);
		Assert.True(lSent.FindIndex(r => r == ".LogEventRequest CreateBotMatch") > lSearch);
	}
}
