using GameSparks.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// Boots the game (host/Scene.cs) for a returning player who has finished the first run, to the main menu.
/// </summary>
public static class GameBoot
{
	/// <summary>A fresh engine and server; saves an earlier test's game left queued go with it.</summary>
	public static void Reset()
	{
		Engine.Reset();
		GSServer.Reset();
		typeof(GameSparksUserData).GetField("m_RequestList", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
	}

	public static GSPlayer ReturningPlayer()
	{
		GSPlayer lPlayer = new GSPlayer { Id = "returning", DisplayName = "Player" };
		lPlayer.Logins.Add("device:" + GSServer.LocalDeviceId);
		lPlayer.ServerData["PlayerDataV2"] = "{\"FTUXProgress\":{\"FirstRun\":\"COMPLETE\"}}";
		GSServer.Players.Add(lPlayer);
		return lPlayer;
	}

	public static void ToMainMenu()
	{
		Assert.True(Engine.RunUntil(() => UI.Instance != null && UI.Instance.GetScreen<MainMenu>().IsScreenActive, 3000));
	}
}
