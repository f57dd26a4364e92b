// Stand-in for the Flurry analytics binding (KHD.FlurryAnalytics) the game's FlurryAnalyticsModule calls: keeps the
// session and the logged events in memory (readable through Events) and writes each event to the log.
using System.Collections.Generic;
using UnityEngine;

namespace KHD
{
	public class FlurryAnalytics
	{
		private static FlurryAnalytics s_Instance;

		public static FlurryAnalytics Instance
		{
			get { return s_Instance ?? (s_Instance = new FlurryAnalytics()); }
		}

		public string AppVersion { get; private set; }
		public bool SessionStarted { get; private set; }
		public List<KeyValuePair<string, Dictionary<string, string>>> Events { get; private set; } = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public void SetAppVersion(string appVersion)
		{
			AppVersion = appVersion;
		}

		public void StartSession(string iOSApiKey, string androidApiKey, bool sendErrorsToFlurry)
		{
			SessionStarted = true;
		}

		public void LogEvent(string eventName, bool isTimed = false)
		{
			LogEventWithParameters(eventName, new Dictionary<string, string>(), isTimed);
		}

		public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
		{
			if (!SessionStarted)
			{
				Debug.LogWarning("[Flurry] Event before StartSession: " + eventName);
			}
			Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(parameters)));
			Debug.Log("[Flurry] " + eventName + " (" + parameters.Count + " parameters)");
		}
	}
}
