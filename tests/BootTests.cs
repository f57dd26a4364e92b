/*
 * Tests three boot-time pieces. The first is the state stack's order of push, focus, update and
 * pop calls. The second is the asset bundle manager's loaded states. The third is how GameConfig
 * picks the minimum client version. RecordingState logs every callback into one static list, so
 * each expected array reads as a trace of the stack's calls in order.
 */
using System.Collections.Generic;
using BrivaRo.FFBundleManager;
using UnityEngine;
using Xunit;

public class BootTests
{
	public BootTests()
	{
		Engine.Reset();
	}

	class RecordingState : FFStates.State
	{
		/// <summary>
		/// Static, so every state writes to one trace; the test clears it before each group of
		/// calls it checks.
		/// </summary>
		public static List<string> s_Calls = new List<string>();

		public override void OnPush() { s_Calls.Add(name + ".Push"); }
		public override void OnPop() { s_Calls.Add(name + ".Pop"); }
		public override void OnGainFocus(bool lWasPushed) { s_Calls.Add(name + ".Gain " + lWasPushed); }
		public override void OnLostFocus(bool lWillBePopped) { s_Calls.Add(name + ".Lost " + lWillBePopped); }
		public override void UpdateState(bool lIsTopState) { s_Calls.Add(name + ".Update " + lIsTopState); }
	}

	[Fact]
	public void StateStackGivesFocusToTheTopStateOnly()
	{
		RecordingState.s_Calls.Clear();
		FFStates.StateStack lStack = new FFStates.StateStack(new GameObject("Stack").transform);
		RecordingState lLoading = FFStates.State.CreateState<RecordingState>(lStack, null);
		lLoading.name = "A";
		lStack.PushState(lLoading);
		RecordingState lFrontEnd = FFStates.State.CreateState<RecordingState>(lStack, null);
		lFrontEnd.name = "B";
		lStack.PushState(lFrontEnd);
		// Both states are updated, but only B, the top, gets true.
		lStack.UpdateStates();
		lStack.PopState();
		// B is destroyed by the end of the frame, so the lFrontEnd == null check below holds under
		// Unity's overloaded equality.
		Engine.Frame();

		// Pushing B first takes focus from A with Lost False, since A stays on the stack. B then
		// gets Push and Gain True. Popping B gives A focus back with Gain False, because A was not
		// just pushed.
		Assert.Equal(new[] { "A.Push", "A.Gain True", "A.Lost False", "B.Push", "B.Gain True", "A.Update False", "B.Update True",
			"B.Lost True", "B.Pop", "A.Gain False" }, RecordingState.s_Calls);
		Assert.Same(lLoading, lStack.Peek());
		Assert.True(lFrontEnd == null);

		// A restart clears the stack from the top down, and no state regains focus on the way.
		RecordingState.s_Calls.Clear();
		RecordingState lMatch = FFStates.State.CreateState<RecordingState>(lStack, null);
		lMatch.name = "C";
		lStack.PushState(lMatch);
		// Cleared again so the trace holds only ClearStates' calls and not C's push.
		RecordingState.s_Calls.Clear();
		lStack.ClearStates();
		Assert.Equal(new[] { "C.Lost True", "C.Pop", "A.Lost True", "A.Pop" }, RecordingState.s_Calls);
		Assert.Null(lStack.Peek());
	}

	[Fact]
	public void BundlesLoadFromTheDeviceAndNotLoadedOnesComeBackEmpty()
	{
		AssetBundleManager lManager = new GameObject("Bundles").AddComponent<AssetBundleManager>();
		List<AssetBundleLoadedArgs> lLoaded = new List<AssetBundleLoadedArgs>();

		// Neither callback runs before a frame. arsenal_players, asked for with the BOOT cache
		// version, comes back with a null bundle, while generic_players with version 0 loads.
		lManager.LoadAssetBundle("arsenal_players", AssetBundleManager.E_ASSET_CACHE_VERSION.BOOT, lLoaded.Add);
		lManager.LoadAssetBundle("generic_players", 0, lLoaded.Add);
		Assert.Empty(lLoaded);
		Engine.Frame();

		Assert.Equal(2, lLoaded.Count);
		Assert.Null(lLoaded[0].loadedBundle);
		Assert.Equal("generic_players", lLoaded[1].loadedBundle.m_AssetBundle.name);
		Assert.Equal(AssetBundleManager.LoadedState.NotLoaded, lManager.GetLoadedState("arsenal_players"));
		Assert.Equal(AssetBundleManager.LoadedState.Memory, lManager.GetLoadedState("generic_players"));
		// Unloading moves the state from Memory to FilePath, not back to NotLoaded.
		lManager.UnloadAssetBundle("generic_players");
		Assert.Equal(AssetBundleManager.LoadedState.FilePath, lManager.GetLoadedState("generic_players"));
	}

	[Fact]
	public void MinimumClientVersionComparesVersionsByNumber()
	{
		// Parts compare as numbers, so 1.10.0 beats 1.9.0 because 10 > 9, though as text it would
		// sort first. Next, 1.2 loses to 1.9.0. In both cases the higher of the general and
		// Android minimums is returned.
		GameConfig lConfig = new GameConfig { MinimumClientVersion = "1.9.0", Android_MinimumClientVersion = "1.10.0" };
		Assert.Equal("1.10.0", lConfig.GetMinimumClientVersion);

		lConfig.Android_MinimumClientVersion = "1.2";
		Assert.Equal("1.9.0", lConfig.GetMinimumClientVersion);
	}
}
