using GameSparks.Core;
using GameStates;
using UnityEngine;
using Xunit;

/// <summary>
/// A returning player started through the host's scene (host/Scene.cs) up to the main menu.
/// </summary>
static class MainSceneBoot
{
	public static void ToMainMenu()
	{
		Engine.Reset();
		GSServer.Reset();
		GSPlayer lPlayer = new GSPlayer { Id = "returning", DisplayName = "Player" };
		lPlayer.Logins.Add("device:" + GSServer.LocalDeviceId);
		lPlayer.ServerData["PlayerDataV2"] = "{\"FTUXProgress\":{\"FirstRun\":\"COMPLETE\"}}";
		GSServer.Players.Add(lPlayer);
		Scene.Start();
		Assert.True(Engine.RunUntil(() => GameController.Instance != null && GameController.Instance.StateStack.Peek() is FrontEndState
			&& UI.Instance.GetScreen<MainMenu>().IsScreenActive, 3000));
	}

	/// <summary>Sets a serialized field as the scene would hold it.</summary>
	public static void Set(object lTarget, string lField, object lValue)
	{
		for (System.Type t = lTarget.GetType(); t != null; t = t.BaseType)
		{
			System.Reflection.FieldInfo lInfo = t.GetField(lField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
			if (lInfo != null)
			{
				lInfo.SetValue(lTarget, lValue);
				return;
			}
		}
		throw new System.MissingFieldException(lTarget.GetType().Name, lField);
	}
}
