// Stand-in for UnityEngine (engine): AssetBundle (its assets come from the shipped Resources under the bundle's name),
// UnityEngine.Analytics (events logged, answered Ok), UnityEngine.Assertions and UnityEngine.Profiling (for the game's using directives)
// and AOT.MonoPInvokeCallbackAttribute (a marker).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

		/// <summary>A bundle named after the file (without extension).</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			AssetBundle lBundle = new AssetBundle { name = System.IO.Path.GetFileNameWithoutExtension(path) };
			s_Loaded.Add(lBundle);
			return lBundle;
		}

		public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return s_Loaded.ToArray(); }

		/// <summary>The asset at Resources path "&lt;bundle name&gt;/&lt;asset name&gt;".</summary>
		public Object LoadAsset(string name, Type type) { return Resources.Load(this.name + "/" + name, type); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public void Unload(bool unloadAllLoadedObjects) { s_Loaded.Remove(this); }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	/// <summary>No service behind it: each call is logged and answered Ok.</summary>
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string lData = "";
			if (eventData != null)
				foreach (KeyValuePair<string, object> kv in eventData)
					lData += (lData.Length > 0 ? ", " : "") + kv.Key + "=" + kv.Value;
			Debug.Log("Analytics.CustomEvent: " + customEventName + " {" + lData + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Debug.Log("Analytics.Transaction: " + productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage) : base(userMessage != null ? userMessage + "\n" + message : message)
		{
		}
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
	}
}

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}
}
