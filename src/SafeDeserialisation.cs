/*
 * Extension helpers that read typed values out of parsed JSON dictionaries and tolerate missing
 * keys and null lists.
 */
using System.Collections.Generic;
using EvneDor;
using UnityEngine;

public static class SafeDeserialisation {

	public static T[] SafelyToArray<T>(this List<T> self) {
		if (self == null) {
			return null;
		}

		return self.ToArray ();
	}

	public static T GetValueOrDefault<T>(this Dictionary<string, object> self, string key) {
		if (self.ContainsKey(key)) {
			if(self[key] is long && typeof(T) == typeof(double)) {
				/* Casting a long to double, directly, doesn't work, temporary solution to get around this, by catching it directly
				 * and handling it specifically.
				 */
				long l = (long)self [key];
				object o = (double)l;
				return (T)o;
			}
			// Any other mismatch, such as a double read as long, throws InvalidCastException.
			return (T)self[key];
		}
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			Debug.LogWarning("[SelnoRel] Deserialisation warning, value not defined for '" + key + "', using default value.");

		return default(T);
	}

}
