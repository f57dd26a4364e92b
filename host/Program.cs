// The host: plays the engine's part and no more. It starts the player at the landing scene, building what the
// game's scenes hold (Scene), runs the engine's frame loop (at the frame rate, in real time) until the game
// quits or the frame limit (the first argument) is reached, and keeps the player prefs and the GameSparks
// stand-in's players in files under persistent/ between starts.
// GS_AUTH=maintenance or GS_AUTH=update makes the server answer sign-in as in maintenance or asking for an update.
using System;
using System.IO;
using GameSparks.Core;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int lFrames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
		if (Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_FILE") == null)
		{
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_FILE", Path.Combine(Application.persistentDataPath, "playerprefs.json"));
		}
		string lServerFile = Path.Combine(Application.persistentDataPath, "gameserver.json");
		GSServer.LoadFrom(lServerFile);
		Scene.ServerAnswer(Environment.GetEnvironmentVariable("GS_AUTH"));
		Console.CancelKeyPress += (lSender, lArgs) =>
		{
			lArgs.Cancel = true;
			Application.Quit();
		};

		Scene.Start();
		System.Diagnostics.Stopwatch lClock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < lFrames && !Engine.QuitRequested; i++)
		{
			Engine.Frame();
			int lAhead = (int)((i + 1) * Engine.FrameDelta * 1000 - lClock.ElapsedMilliseconds);
			if (lAhead > 0)
			{
				System.Threading.Thread.Sleep(lAhead);
			}
		}
		Engine.Shutdown();
		GSServer.SaveTo(lServerFile);
		return 0;
	}
}
