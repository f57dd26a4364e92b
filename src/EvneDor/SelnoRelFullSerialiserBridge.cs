/*
 * Bridges FullSerializer and the MiniJSON dictionaries used elsewhere. FullSerializer tags types
 * with "$type" while this code uses "$classname", so the JSON text is rewritten in each direction.
 * Dictionary and list inputs are first serialised back to JSON text and then parsed, so every
 * deserialising path ends in the string overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using EvneDor.MiniJSON;

namespace EvneDor {
	/// <summary>
	/// This class is used to serialise (convert): C# Classes & primitive types -> JSON strings
	/// and deserialise (convert): JSON strings -> C# Classes & primitive types.
	/// </summary>
	public static class SelnoRelFullSerialiserBridge {
		
		/* Serialisation */

		/// <summary>
		/// Serialises the provided value as JSON.
		/// </summary>
		public static string Serialise(object value) {
			// value must be non-null, because its runtime type is read.
			return Serialise(value.GetType(), value);
		}
		/// <summary>
		/// Serialises the provided value as JSON.
		/// </summary>
		public static string Serialise(Type type, object value) {
			string result = null;
			fsData data = null;
			// AssertSuccessWithoutWarnings throws on any failure or warning, so serialisation
			// problems surface as exceptions rather than as a null result.
			_serializer.TrySerialize(type, value, out data).AssertSuccessWithoutWarnings();
			result = fsJsonPrinter.CompressedJson(data);
			if (result != null) {
				// The replacement runs over the whole text, so a "$type" inside a string value is
				// renamed too.
				result = result.Replace("$type", "$classname");
			}

			return result;
		}

		/* Deserialisation */

		/// <summary>
		/// Converts the provided JSON-object[] to the provided type array.
		/// </summary>
		public static object[] Deserialise(Type type, List<object> input) {
			List<object> objs = new List<object>();
			if (input == null)
				return null;

			for (int i = 0; i < input.Count; i++) {
				Dictionary<string, object> jsonObject = input[i] as Dictionary<string,object>;
				// Elements that are not dictionaries, or that fail to deserialise, become null
				// entries, so the result always has input.Count items.
				objs.Add(Deserialise(type,jsonObject));
			}

			return objs.ToArray ();
		}
		/// <summary>
		/// Converts the provided JSON-Object into a C# Object of the type specified.
		/// </summary>
		public static object Deserialise(Type type, Dictionary<string,object> miniJSONObject) {
			if (miniJSONObject == null)
				return null;

			string serializedState = Json.Serialize(miniJSONObject);

			return Deserialise(type, serializedState);
		}
		/// <summary>
		/// Converts the provided JSON-String into a C# Object of the type specified.
		/// </summary>
		public static object Deserialise(Type type, string serializedState) {
			object deserialized = null;

			serializedState = serializedState.Replace ("$classname", "$type");

			fsData data = fsJsonParser.Parse(serializedState);
			try {
				_serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();
			} catch (Exception error) {
				// Deserialisation failures are caught and returned as null; the warning appears
				// only in the editor.
				deserialized = null;
				if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor) {
					UnityEngine.Debug.LogWarning("SelnoRel Server Error: " + error.Message);
				}
			}

			return deserialized;
		}

		/// <summary>
		/// A single shared serializer instance serves every call.
		/// </summary>
		private static readonly fsSerializer _serializer = new fsSerializer();
    }
}
