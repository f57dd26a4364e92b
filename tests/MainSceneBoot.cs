using GameSparks.Core;
using GameStates;
using UnityEngine;
using Xunit;

/// <summary>
/// A returning player started through the host's scene (host/Scene.cs) up to the main menu.
/// </summary>
static class MainSceneBoot
{
	/// <summary>lSceneBuilt runs once the main scene is built and awake, before its first frame, to give
	/// its objects what a test's scene holds.</summary>
	public static void ToMainMenu(System.Action lSceneBuilt = null, System.Action<GSPlayer> lPlayerSetUp = null)
	{
		Engine.Reset();
		GSServer.Reset();
		DropInventoryHandlers();
		DropConfigHandlers();
		DropQueuedSaves();
		// The debug console's entries an earlier scene's objects registered.
		((System.Collections.IList)typeof(MoonBug).GetField("s_Entries", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
		GSPlayer lPlayer = new GSPlayer { Id = "returning", DisplayName = "Player" };
		lPlayer.Logins.Add("device:" + GSServer.LocalDeviceId);
		lPlayer.ServerData["PlayerDataV2"] = "{\"FTUXProgress\":{\"FirstRun\":\"COMPLETE\"}}";
		if (lPlayerSetUp != null)
		{
			lPlayerSetUp(lPlayer);
		}
		GSServer.Players.Add(lPlayer);
		Scene.Start();
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> lOnLoaded = null;
		lOnLoaded = (lScene, lMode) =>
		{
			if (lScene.buildIndex == 1)
			{
				UnityEngine.SceneManagement.SceneManager.sceneLoaded -= lOnLoaded;
				if (lSceneBuilt != null)
				{
					lSceneBuilt();
				}
			}
		};
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += lOnLoaded;
		Assert.True(Engine.RunUntil(() => Top is FrontEndState && UI.Instance.GetScreen<MainMenu>().IsScreenActive, 3000));
	}

	/// <summary>The game's top state; none before the game controller and its stack are up.</summary>
	public static FFStates.State Top
	{
		get { return GameController.Instance == null || GameController.Instance.StateStack == null ? null : GameController.Instance.StateStack.Peek(); }
	}

	/// <summary>The save requests an earlier scene left queued, waiting for an answer the reset server will never give.</summary>
	public static void DropQueuedSaves()
	{
		typeof(GameSparksUserData).GetField("m_RequestList", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
	}

	/// <summary>The handlers a scene put on the game-wide inventory events (not reset with the engine).</summary>
	public static void DropInventoryHandlers()
	{
		foreach (System.Reflection.FieldInfo lField in typeof(InventoryEvents).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
		{
			if (typeof(System.Delegate).IsAssignableFrom(lField.FieldType))
			{
				lField.SetValue(InventoryEvents.Instance, null);
			}
		}
	}

	/// <summary>The handlers an earlier scene's objects put on the game config's static update event.</summary>
	public static void DropConfigHandlers()
	{
		typeof(GenericConfig).GetField("m_OnConfigUpdated", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(null, null);
	}

	/// <summary>Gives the player the starter pack's deck and makes its club the active one, without
	/// the menu panels' refreshes (the scene lacks their card art).</summary>
	public static void GiveDeck()
	{
		DropInventoryHandlers();
		RewardPackUtility.GetPackOpeningResults(new StarterPack());
		BigDataController.Instance.PlayerData.SetActiveClub(1, string.Empty);
	}

	/// <summary>Sets a serialized field as the scene would hold it.</summary>
	public static void Set(object lTarget, string lField, object lValue)
	{
		Field(lTarget, lField).SetValue(lTarget, lValue);
	}

	/// <summary>Reads a field the game keeps to itself.</summary>
	public static object Get(object lTarget, string lField)
	{
		return Field(lTarget, lField).GetValue(lTarget);
	}

	static System.Reflection.FieldInfo Field(object lTarget, string lField)
	{
		for (System.Type t = lTarget.GetType(); t != null; t = t.BaseType)
		{
			System.Reflection.FieldInfo lInfo = t.GetField(lField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
			if (lInfo != null)
			{
				return lInfo;
			}
		}
		throw new System.MissingFieldException(lTarget.GetType().Name, lField);
	}
}
