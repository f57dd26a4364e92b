/*
 * Parses two JSON strings and walks both trees together. Each changed leaf is recorded under a
 * dotted path that starts at "jsonString" and uses object keys and list indices as segments.
 * Compare branches on nulls, runtime type and kind, and recurses through CompareDictionary and
 * CompareList. AddDelta keeps the new value for each path and the first old value seen for it.
 * ToString serializes only the changes, while ToFullSetString serializes the whole after document
 * under the same root key.
 */
using System.Collections.Generic;
using UnityEngine;
using BrivaRo.MiniJSON;

namespace BigData.Utils {
	public class JsonDelta {
		/// <summary>
		/// Maps each changed path to its after value, and a removed key maps to null. For
		/// {"a":[1,2]} changing to {"a":[1,3]}, it holds "jsonString.a.1" mapped to 3.
		/// </summary>
		private Dictionary<string, object> m_Delta;
		private Dictionary<string, object> m_OldValues;
		private object m_AfterParsed;

		public JsonDelta(string lBefore, string lAfter) {
			object lParsedBefore = Json.Deserialize(lBefore);

			object lParsedAfter = Json.Deserialize(lAfter);
			m_AfterParsed = lParsedAfter;


			m_Delta = new Dictionary<string, object>();
			m_OldValues = new Dictionary<string, object>();

			Compare("jsonString", lParsedBefore, lParsedAfter);
		}

		/// <summary>
		/// A path can be reached twice, because CompareDictionary visits shared keys from both
		/// sides. This guard keeps the first recorded before value, and the after value is simply
		/// written again.
		/// </summary>
		private void AddDelta(string lPath, object lBefore, object lAfter) {
			if (!m_Delta.ContainsKey(lPath)) {
				m_OldValues[lPath] = lBefore;
			}
			m_Delta[lPath] = lAfter;
		}

		private void Compare(string lPath, object lBefore, object lAfter) {
			if ((lBefore == null) && (lAfter == null)) {
				return;
			}

			if ((lBefore == null && lAfter != null) ||
				(lBefore != null && lAfter == null)) {
				AddDelta(lPath, lBefore, lAfter);
				return;
			}

			// When a value changes kind, such as a string becoming an object, it is replaced whole
			// at this path rather than recursed into.
			if (lBefore.GetType() != lAfter.GetType()) {
				AddDelta(lPath, lBefore, lAfter);
				return;
			}

			if (lAfter.GetType().IsValueType ||
				lAfter is string) {
				// We are either a value type, a primative, or a string, just compare them and if they are different replace them
				if (!lBefore.Equals(lAfter)) {
					AddDelta(lPath, lBefore, lAfter);
				}
				return;
			}

			if (lBefore is Dictionary<string, object>) {
				CompareDictionary(lPath, (Dictionary<string, object>)lBefore, (Dictionary<string, object>)lAfter);
				return;
			}

			if (lBefore is List<object>) {
				CompareList(lPath, (List<object>)lBefore, (List<object>)lAfter);
				return;
			}

			Debug.LogWarning("[JsonDelta] None of the conditions for comparison were met.  This should never happen: " + lPath);
		}

		private void CompareDictionary(string lPath, Dictionary<string, object> lBefore, Dictionary<string, object> lAfter) {
			foreach (string lKey in lBefore.Keys) {
				object lAfterValue = null;

				if (lAfter.ContainsKey(lKey)) {
					lAfterValue = lAfter[lKey];
				}

				Compare(lPath + "." + lKey, lBefore[lKey], lAfterValue);
			}

			// This loop catches keys that exist only in after and gives them a null before value.
			// Shared keys are compared a second time here, which AddDelta tolerates.
			foreach (string lKey in lAfter.Keys) {
				object lBeforeValue = null;

				if (lBefore.ContainsKey(lKey)) {
					lBeforeValue = lBefore[lKey];
				}

				Compare(lPath + "." + lKey, lBeforeValue, lAfter[lKey]);
			}
		}

		private void CompareList(string lPath, List<object> lBefore, List<object> lAfter) {
			// A length change records the whole new list at the list's path. Only lists of equal
			// length are compared element by element, using index segments.
			if (lBefore.Count != lAfter.Count) {
				AddDelta(lPath, lBefore, lAfter);
				return;
			}

			for (int i = 0; i < lBefore.Count; i++) {
				Compare(lPath + "." + i, lBefore[i], lAfter[i]);
			}
		}

		public override string ToString() {
			// The replacement runs over the whole serialized text, so "$type" becomes TYPE_NAME
			// inside values as well as in keys.
			return Json.Serialize(m_Delta).Replace("$type", "TYPE_NAME");
		}

		public string ToFullSetString() {
			Dictionary<string, object> lDict = new Dictionary<string, object>();
			lDict["jsonString"] = m_AfterParsed;
			return Json.Serialize(lDict).Replace("$type", "TYPE_NAME");
		}
	}
}
