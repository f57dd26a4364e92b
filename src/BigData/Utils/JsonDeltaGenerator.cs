/*
 * Holds a before and an after JSON string and builds a JsonDelta between them when asked. Merge
 * folds a later generator into this one by taking its after text while keeping this before text,
 * so the delta covers both edits. CompareChecksum checks a string against the current after text
 * and logs the result.
 */
using BrivaRo.MiniJSON;
using UnityEngine;

namespace BigData.Utils {
	public class JsonDeltaGenerator {
		private string m_Before;
		private string m_After;

		public JsonDeltaGenerator(string lBefore, string lAfter) {
			m_Before = lBefore;
			m_After = lAfter;
		}

		public string ResultingDocument {
			get {
				return m_After;
			}
		}

		private int CalculateChecksum(string lInput) {
			int lResult = 0;
			// XORs every UTF-16 char into the result: for "AB" that is 65 ^ 66 = 3, and an empty
			// string gives 0.
			for (int i = 0; i < lInput.Length; i++) {
				lResult = lResult ^ (lInput[i]);
			}

			return lResult;
		}

		public bool CompareChecksum(string lInput) {
			int lInputCheck = CalculateChecksum(lInput);
			int lAfterCheck = CalculateChecksum(m_After);

			if (lInputCheck != lAfterCheck) {
				Debug.LogError("[JsonDeltaGenerator] Checksum mismatch!");
				Debug.LogError("[JsonDeltaGenerator] Input: " + lInput);
				Debug.LogError("[JsonDeltaGenerator] After: " + m_After);
			}
			else {
				Debug.Log("[JsonDeltaGenerator] Checksum success!");
			}

			return lInputCheck == lAfterCheck;
		}

		public void Merge(JsonDeltaGenerator lIncoming) {
			m_After = lIncoming.m_After;
		}

		public JsonDelta ToJsonDelta() {
			return new JsonDelta(m_Before, m_After);
		}

		public override string ToString() {
			// Builds a new JsonDelta, and so parses both strings again, on every call.
			return ToJsonDelta().ToString();
		}
	}
}
