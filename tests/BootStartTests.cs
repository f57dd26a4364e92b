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
	/// The game's save queue is static: the saves a boot started are answered before the next test.
	/// </summary>
	public void Dispose()
	{
		Engine.RunUntil(() => !GameSparksUserData.HasActiveRequests() && !GameSparksUserData.HasQueuedRequests(), 300);
	}

	static FFStates.State Top
	{
		get { return GameController.Instance == null || GameController.Instance.StateStack == null ? null : GameController.Instance.StateStack.Peek(); }
	}

	[Fact]
	public void AReturningPlayerBootsThroughTheLoadingTasksToTheMainMenu()
	{
		GSPlayer lPlayer = new GSPlayer { Id = "returning", DisplayName = "Player" };
		lPlayer.Logins.Add("device:" + GSServer.LocalDeviceId);
		lPlayer.ServerData["PlayerDataV2"] = "{\"FTUXProgress\":{\"FirstRun\":\"COMPLETE\"}}";
		GSServer.Players.Add(lPlayer);

		Scene.Start();

		Assert.True(Engine.RunUntil(() => Top is FrontEndState && UI.Instance.GetScreen<MainMenu>().IsScreenActive, 3000));
		Assert.False(GameController.Instance.IsInMatch);
	}

	[Fact]
	public void AFreshPlayerGoesIntoTheTutorialMatch()
	{
		Scene.Start();

		Assert.True(Engine.RunUntil(() => GameController.Instance != null && GameController.Instance.IsInMatch, 3000));
		Assert.False(UI.Instance.GetScreen<MainMenu>().IsScreenActive);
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
		Assert.IsType<LoadingState>(Top);
	}
}
