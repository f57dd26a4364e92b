/*
 * Wraps a GameSparks RTData payload for a taunt message, holding a type and an index as integers
 * under keys 1 and 2 of m_Data.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_OpTauntData : BrivaRo.GSRTParser {
		private enum eParameters {
			TauntType = 1,
			TauntIndex = 2
		}
		public RTData_OpTauntData() { }
		public RTData_OpTauntData(global::GameSparks.RT.RTData lData) : base(lData) { }
		public int TauntType {
			get {
				// A missing key reads as 0, the same as type 0.
				return m_Data.GetInt((uint)eParameters.TauntType).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.TauntType, value);
			}
		}

		public int TauntIndex {
			get {
				// A missing key reads as 0.
				return m_Data.GetInt((uint)eParameters.TauntIndex).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.TauntIndex, value);
			}
		}

		/// <summary>
		/// Returns m_Data itself, not a copy, so later setter calls also change the returned
		/// object.
		/// </summary>
		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

	}

}
