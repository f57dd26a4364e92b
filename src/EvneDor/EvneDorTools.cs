/*
 * Turns parsed JSON dictionaries and lists into typed FuzzNet objects and arrays. ConvertObject
 * builds one object from the $classname entry and lets that object deserialise itself.
 * ConvertArray applies ConvertObject to each element and falls back to numeric coercion.
 * ConvertDictionary walks a dictionary in place, swapping nested typed objects for their converted
 * forms and recursing into untyped ones.
 */
using System;
using System.Collections.Generic;
using EvneDor.MiniJSON;

namespace EvneDor {

	public static class EvneDorTools {

		public static Dictionary<string, object> ConvertDictionary(Dictionary<string, object> inputDictionary) {
			if (inputDictionary == null)
				return null;

			// Keys and values are copied first because entries are reassigned inside the loop,
			// which would break a live enumeration of the dictionary; Dictionary enumerates Keys
			// and Values in matching order, so index i pairs them.
			List<string> keys = new List<string>(inputDictionary.Keys);
			List<object> values = new List<object>(inputDictionary.Values);
			
			for (int i = 0; i < keys.Count; i++) {
				object converted = ConvertObject(values[i]);
				if (converted != null) {
					inputDictionary[keys[i]] = converted;
				} else {
					if (values[i] is Dictionary<string, object>) {
						Dictionary<string, object> mini = values[i] as Dictionary<string, object>;

						if (mini.ContainsKey ("$classname")) {
							// A $classname that the creator does not know is retried as a generic
							// EvneDorSerialisable through a JSON round trip; if that also fails,
							// the nested dictionary is still walked.
							converted = SelnoRelFullSerialiserBridge.Deserialise(typeof(EvneDorSerialisable), Json.Serialize(values[i]));
							if (converted != null) {
								inputDictionary[keys[i]] = converted;
							} else {
								ConvertDictionary(mini);
							}
						} else {
							ConvertDictionary(mini);
						}
					}
				}
			}
			
			return inputDictionary;
		}

		/// <summary>
		/// Converting an object into an SelnoRelObject, if possible.
		/// </summary>
		public static object ConvertObject(object inputDictionary) {
			if (inputDictionary is Dictionary<string, object>) {
				FuzzNetObject converted = null;
				Dictionary<string,object> dict = (Dictionary<string,object>)inputDictionary;

				if (dict.ContainsKey ("$classname")) {
					converted = FuzzNetObjectCreator.CreateObject((string)dict["$classname"]);
				}

				if (converted == null) {
					if (dict.ContainsKey ("$classname") && (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor))
						UnityEngine.Debug.LogWarning ("SelnoRel Server Error: " + (string)dict ["$classname"] + " is not a valid return type.");

					return null;
				}

				// The method returns null for non-dictionaries, for dictionaries without
				// $classname and for unknown class names, and callers read that null as "not a
				// typed object".
				converted.Deserialise(dict);

				return converted;
			}

			return null;
		}

		/// <summary>
		/// Converting dynamic array into a structured array of a specified type.
		/// </summary>
		public static TYPE[] ConvertArray<TYPE>(this object[] array) {
			if (array == null) {
				return null;
			}

			TYPE[] converted = new TYPE[array.Length];

			for (int i = 0; i < array.Length; i++) {
				object o = ConvertObject(array[i]);
				if (o == null) {
					/* Casting a long to double, directly, doesn't work, temporary solution to get around this, by catching it
					 * and specifically handling elements of type TYPE non primitively.
					 */

					if(array[i] is long) {
						if(typeof(TYPE) == typeof(int)) {
							// A boxed long cannot be unboxed straight to int, float or double, so
							// it is unboxed as long and then converted; for example [3L, 2.5]
							// requested as int[] gives [3, 2], with the double truncated.
							converted[i] = (TYPE)(object)(int)(long)array[i];
						} else if(typeof(TYPE) == typeof(float)) {
							converted[i] = (TYPE)(object)(float)(long)array[i];
						} else if(typeof(TYPE) == typeof(double)) {
							converted[i] = (TYPE)(object)(double)(long)array[i];
						} else if(typeof(TYPE) == typeof(long)) {
							converted[i] = (TYPE)(object)(long)array[i];
						} else {
							throw new Exception("[SelnoRel] Casting from long to anything other than int, float, double or long is not allowed.");
						}
						continue;
					}
					
					if(array[i] is double) {
						if(typeof(TYPE) == typeof(float)) {
							converted[i] = (TYPE)(object)(float)(double)array[i];
							continue;
						} else if(typeof(TYPE) == typeof(int)) {
							converted[i] = (TYPE)(object)(int)(double)array[i];
							continue;
						}
					}

					try {
						// Any other value is unboxed or cast directly; a mismatch such as a string
						// requested as int gives default(TYPE) instead of throwing.
						converted[i] = (TYPE)array[i];
					} catch (InvalidCastException) {
						converted[i] = default(TYPE);
					}
				} else {
					converted[i] = (TYPE)o;
				}
			}

			return converted;
		}

    }

}
