/*
 * Pong payload wrapper that holds only PingId, at key 1 as in RTData_OpPing; a missing value reads
 * as 0, and ToRTData returns m_Data unchanged.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_OpPong : BrivaRo.GSRTParser {
		private enum eParameters {
			PingId = 1
		}
		public RTData_OpPong() { }
		public RTData_OpPong(global::GameSparks.RT.RTData lData) : base(lData) { }
		public int PingId {
			get {
				return m_Data.GetInt((uint)eParameters.PingId).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.PingId, value);
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

	}

}
