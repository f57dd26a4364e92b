// Stand-in for UnityEngine (engine): Application (an Android player), Debug (to the console) and PlayerPrefs
// (in memory; kept in the JSON file named by env UNITY_PLAYERPREFS_FILE when set).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Application
	{
		static string s_PersistentDataPath;

		/// <summary>
		/// Settable here so a host or test can pick the platform; in Unity, Application.platform is
		/// read-only and reports the running player.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Settable in this stub; in Unity, Application.version and Application.identifier are
		/// read-only.
		/// </summary>
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.game.football";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// Only stored in this stub; in Unity it sets the target frame rate. Here every frame lasts
		/// Engine.FrameDelta simulated seconds.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static bool isFocused { get; internal set; } = true;

		/// <summary>Env UNITY_PERSISTENT_DATA_PATH, else [working dir]/persistent; created.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
					Directory.CreateDirectory(s_PersistentDataPath);
				}
				return s_PersistentDataPath;
			}
		}

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

		/// <summary>
		/// Only logs the URL in this stub, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		/// <summary>
		/// Unity ends the player here. In this stub the process keeps running: Quit only sets
		/// Engine.QuitRequested and runs Engine.Shutdown.
		/// </summary>
		public static void Quit()
		{
			Engine.QuitRequested = true;
			Engine.Shutdown();
		}
	}

	public static class Debug
	{
		static void Write(LogType type, object message, string stackTrace = "")
		{
			string lText = message == null ? "Null" : message.ToString();
			string lPrefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			Console.Out.WriteLine(lPrefix + lText);
			Application.RaiseLog(lText, stackTrace, type);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context argument is ignored in this stub; Unity uses it to link the console entry to
		/// that object.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, exception?.StackTrace ?? ""); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static bool s_Loaded;

		static string FilePath { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_FILE"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (!s_Loaded)
				{
					s_Loaded = true;
					string lFile = FilePath;
					if (!string.IsNullOrEmpty(lFile) && File.Exists(lFile))
					{
						JObject lRoot = JObject.Parse(File.ReadAllText(lFile));
						foreach (var kv in (lRoot["ints"] as JObject) ?? new JObject())
							s_Values[kv.Key] = (int)kv.Value;
						foreach (var kv in (lRoot["floats"] as JObject) ?? new JObject())
							s_Values[kv.Key] = (float)kv.Value;
						foreach (var kv in (lRoot["strings"] as JObject) ?? new JObject())
							s_Values[kv.Key] = (string)kv.Value;
					}
				}
				return s_Values;
			}
		}

		static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		/// <summary>Writes the file named by UNITY_PLAYERPREFS_FILE, if set.</summary>
		public static void Save()
		{
			string lFile = FilePath;
			if (string.IsNullOrEmpty(lFile))
				return;
			var lRoot = new JObject { ["ints"] = new JObject(), ["floats"] = new JObject(), ["strings"] = new JObject() };
			foreach (var kv in Values)
				lRoot[kv.Value is int ? "ints" : kv.Value is float ? "floats" : "strings"][kv.Key] = JToken.FromObject(kv.Value);
			string lDir = Path.GetDirectoryName(Path.GetFullPath(lFile));
			Directory.CreateDirectory(lDir);
			File.WriteAllText(lFile, lRoot.ToString(Formatting.Indented));
		}

		/// <summary>Drops what is in memory; with a file, the saved values come back on the next use (as at a restart).</summary>
		internal static void Unload()
		{
			s_Values.Clear();
			s_Loaded = false;
		}
	}
}
