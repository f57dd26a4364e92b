using GameSparks.Core;
using GameStates;
using UnityEngine;
using Xunit;

/// <summary>
/// The start as the host runs it (host/Scene.cs): the landing scene, the main scene, the eleven
/// loading tasks, then the front end, against the in-process GameSparks stand-in.
/// </summary>
public class BootStartTests : System.IDisposable
{
	public BootStartTests()
	{
		Engine.Reset();
		GSServer.Reset();
	}

	/// <summary>
	/// The game's save queue is static: the saves a boot started are answered before the next test. The UI's
	/// click and tooltip events are static too: they drop the scene's tooltip controllers (one the menu has
	/// just shown is not yet set up).
	/// </summary>
	public void Dispose()
	{
		Engine.RunUntil(() => !GameSparksUserData.HasActiveRequests() && !GameSparksUserData.HasQueuedRequests(), 300);
		UICamera.onClick = null;
		UICamera.onDragStart = null;
		foreach (string lEvent in new[] { "OnShowEvent", "OnHideEvent" })
		{
			typeof(Tooltip).GetField(lEvent, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		}
	}

	[Fact]
	public void AReturningPlayerBootsThroughTheLoadingTasksToTheMainMenu()
	{
		MainSceneBoot.ToMainMenu();

		Assert.False(GameController.Instance.IsInMatch);
	}

	/// <summary>
	/// The app quit at the menu (a save's answer still out) and started twice more: the game's cached documents
	/// the server finds current come back "no update", and each start reaches the menu.
	/// </summary>
	[Fact]
	public void AReturningPlayerStartsAgainFromItsCachedDocuments()
	{
		string lFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "boot-prefs-" + System.Guid.NewGuid().ToString("N") + ".json");
		System.Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_FILE", lFile);
		try
		{
			MainSceneBoot.ToMainMenu();
			bool lNoUpdate = false;
			Application.LogCallback lOnLog = (lText, lTrace, lType) => lNoUpdate |= lText.Contains("No updates from server for: Inventory");
			Application.logMessageReceived += lOnLog;
			for (int i = 0; i < 2; i++)
			{
				Engine.Shutdown();
				Engine.Reset();
				MainSceneBoot.DropQueuedSaves();
				Scene.Start();
				Assert.True(Engine.RunUntil(() => MainSceneBoot.Top is FrontEndState && UI.Instance.GetScreen<MainMenu>().IsScreenActive, 3000));
			}
			Application.logMessageReceived -= lOnLog;
			Assert.True(lNoUpdate);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_FILE", null);
			System.IO.File.Delete(lFile);
		}
	}

	/// <summary>
	/// A fresh player goes into the tutorial match and plays its stages by drags on the puck each stage's guide
	/// finger is on (a shot on the player's turn, a nudge on the opponent's); its end is saved and the end
	/// screen's exit returns to the menu.
	/// </summary>
	[Fact]
	public void AFreshPlayerPlaysTheTutorialMatchThroughToTheMenu()
	{
		Scene.Start();

		Assert.True(Engine.RunUntil(() => GameController.Instance != null && GameController.Instance.IsInMatch && MatchFlowTests.CurrentMatch != null, 3000));
		for (int i = 0; i < 10 && Engine.RunUntil(() => MatchFlowTests.CurrentMatch == null || MatchFlowTests.State == "MatchState_FtuxReadInput", 3000) && MatchFlowTests.CurrentMatch != null; i++)
		{
			Engine.RunFrames(10);
			MatchFlowTests.Shoot(ZenveVio.Singleton<BriviRix.FtuxController>.Instance[(int)MainSceneBoot.Get(MatchFlowTests.CurrentMatch, "m_TurnIndex")].FingerAttachmentIndex);
			Engine.RunUntil(() => MatchFlowTests.State != "MatchState_FtuxReadInput", 600);
		}
		EndFlowScreen lEnd = UI.Instance.GetScreen<EndFlowScreen>();
		Assert.True(Engine.RunUntil(() => lEnd.IsScreenActive, 600));
		MatchFlowTests.Exit(lEnd);

		Assert.True(Engine.RunUntil(() => MainSceneBoot.Top is FrontEndState && UI.Instance.GetScreen<MainMenu>().IsScreenActive, 600));
		Assert.True(Engine.RunUntil(() => GSServer.Players[0].ServerData["PlayerDataV2"].Contains("\"FirstRun\":\"AddStarterPack\""), 600));
	}

	[Theory]
	[InlineData("maintenance")]
	[InlineData("update")]
	public void AServerThatTurnsSignInAwayShowsItsScreenAndTheLoadingStops(string lAnswer)
	{
		Scene.ServerAnswer(lAnswer);
		Scene.Start();

		Assert.True(Engine.RunUntil(() => UI.Instance != null && (lAnswer == "maintenance" ? UI.Instance.GetScreen<MaintenaceMode>().IsScreenActive : UI.Instance.GetScreen<UpdateRequired>().IsScreenActive), 600));
		Engine.RunSeconds(30);
		Assert.IsType<LoadingState>(MainSceneBoot.Top);
	}
}
