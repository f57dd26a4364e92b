using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The build's settings (AppVersion, BuildNumber, ClientBuildType, FuzzNetUseDevServer,
/// FuzzNetUseEncryption), read once from the Resources text file "BuildConfig", a JSON object of
/// strings. A key the file lacks (or the whole file) falls back to the defaults here.
/// </summary>
public static class BuildConfig
{
	public const string RESOURCE_PATH = "BuildConfig";

	private static readonly Dictionary<string, string> DEFAULTS = new Dictionary<string, string>
	{
		{ "AppVersion", "1.0.0" },
		{ "BuildNumber", "1" },
		{ "ClientBuildType", "Default" },
		{ "FuzzNetUseDevServer", "true" },
		{ "FuzzNetUseEncryption", "false" }
	};

	private static Dictionary<string, string> m_Data;

	/// <summary>
	/// The setting's value, or null if there is none.
	/// </summary>
	public static string GetData(string lKey)
	{
		if (m_Data == null)
		{
			m_Data = new Dictionary<string, string>(DEFAULTS);
			TextAsset lFile = Resources.Load<TextAsset>(RESOURCE_PATH);
			if (lFile != null && !string.IsNullOrEmpty(lFile.text))
			{
				foreach (KeyValuePair<string, string> lEntry in JsonConvert.DeserializeObject<Dictionary<string, string>>(lFile.text))
				{
					m_Data[lEntry.Key] = lEntry.Value;
				}
			}
		}
		string lValue;
		return m_Data.TryGetValue(lKey, out lValue) ? lValue : null;
	}
}
