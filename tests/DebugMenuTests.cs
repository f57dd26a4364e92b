using GameStates;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug console's entries the game registers: the suspend and resume entries go through the
/// same path as the device's pause (a short pause goes on where it was; after the app had lost
/// and regained focus it restarts through the loading), and the delta checksum toggle is kept.
/// </summary>
public class DebugMenuTests : System.IDisposable
{
	int m_Restarts;

	public DebugMenuTests()
	{
		MainSceneBoot.ToMainMenu();
		GameController.OnPreRestart += OnRestart;
	}

	public void Dispose() { GameController.OnPreRestart -= OnRestart; }

	void OnRestart() { m_Restarts++; }

	void SuspendAndResume()
	{
		Assert.True(MoonBug.Run("App Suspend"));
		Engine.RunSeconds(30);
		Assert.True(MoonBug.Run("App Resume"));
	}

	[Fact]
	public void AShortSuspendGoesOnWhereItWas()
	{
		SuspendAndResume();
		Engine.RunSeconds(5);

		Assert.Equal(0, m_Restarts);
		Assert.True(UI.Instance.GetScreen<MainMenu>().IsScreenActive);
	}

	[Fact]
	public void AFullSuspendRestartsThroughTheLoading()
	{
		Engine.Focus(true);

		SuspendAndResume();

		Assert.True(Engine.RunUntil(() => m_Restarts == 1, 300));
		Assert.True(Engine.RunUntil(() => MainSceneBoot.Top is FrontEndState && UI.Instance.GetScreen<MainMenu>().IsScreenActive, 3000));
	}

	[Fact]
	public void TheDeltaChecksumToggleFlipsTheTestAndIsKept()
	{
		bool lBefore = GameSparksUserData.PerformDeltaChecksumTest;

		Assert.True(MoonBug.Run("Delta checksum testing"));

		Assert.Equal(!lBefore, GameSparksUserData.PerformDeltaChecksumTest);
		Assert.Equal((!lBefore).ToString().ToLowerInvariant(), PlayerPrefs.GetString("PerformDeltaChecksumTest"));
	}
}
