// Stand-in for UnityEngine (engine): AssetBundle (its assets come from the shipped Resources under the bundle's name),
// UnityEngine.Analytics (events logged, answered Ok), UnityEngine.Assertions (throwing), UnityEngine.Profiling (no-op)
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

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle lBundle = new AssetBundle { name = "memory" };
			s_Loaded.Add(lBundle);
			return lBundle;
		}

		public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return s_Loaded.ToArray(); }

		/// <summary>The asset at Resources path "&lt;bundle name&gt;/&lt;asset name&gt;".</summary>
		public Object LoadAsset(string name, Type type) { return Resources.Load(this.name + "/" + name, type); }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object[] LoadAllAssets() { return Resources.LoadAll(name); }
		public T[] LoadAllAssets<T>() where T : Object { return Resources.LoadAll<T>(name); }
		public bool Contains(string name) { return LoadAsset(name) != null; }
		public void Unload(bool unloadAllLoadedObjects) { s_Loaded.Remove(this); }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	/// <summary>No service behind it: each call is logged and answered Ok.</summary>
	public static class Analytics
	{
		public static bool enabled { get; set; } = true;

		public static AnalyticsResult CustomEvent(string customEventName)
		{
			Debug.Log("Analytics.CustomEvent: " + customEventName);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string lData = "";
			if (eventData != null)
				foreach (KeyValuePair<string, object> kv in eventData)
					lData += (lData.Length > 0 ? ", " : "") + kv.Key + "=" + kv.Value;
			Debug.Log("Analytics.CustomEvent: " + customEventName + " {" + lData + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency) { return Transaction(productId, amount, currency, null, null); }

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

	public static class Assert
	{
		static void Fail(string message, string userMessage) { throw new AssertionException(message, userMessage); }

		public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
		public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
		public static void IsNull(object value, string message = null) { if (!IsNullValue(value)) Fail("Value was not Null", message); }
		public static void IsNotNull(object value, string message = null) { if (IsNullValue(value)) Fail("Value was Null", message); }

		public static void AreEqual<T>(T expected, T actual, string message = null)
		{
			if (!EqualityComparer<T>.Default.Equals(expected, actual))
				Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
		}

		public static void AreNotEqual<T>(T expected, T actual, string message = null)
		{
			if (EqualityComparer<T>.Default.Equals(expected, actual))
				Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
		}

		public static void AreApproximatelyEqual(float expected, float actual, string message = null)
		{
			if (Math.Abs(expected - actual) > 1E-05f)
				Fail("Values are not approximately equal.\nExpected: " + expected + " == " + actual, message);
		}

		static bool IsNullValue(object value) { return value == null || (value is Object o && o == null); }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static void BeginSample(string name) { }
		public static void BeginSample(string name, Object targetObject) { }
		public static void EndSample() { }
		public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
		public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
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
