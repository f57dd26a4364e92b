/*
 * Ping payload wrapper. PingId is an int at key 1 and DebugStatusData is a nested RTData object at
 * key 2, and each property reads and writes the base's m_Data directly.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_OpPing : BrivaRo.GSRTParser {
		private enum eParameters {
			PingId = 1,
			DebugStatusData = 2
		}
		public RTData_OpPing() { }
		public RTData_OpPing(global::GameSparks.RT.RTData lData) : base(lData) { }
		public int PingId {
			get {
				return m_Data.GetInt((uint)eParameters.PingId).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.PingId, value);
			}
		}

		public RTData_DebugStatusData DebugStatusData {
			get {
				// An absent nested object yields null rather than an empty wrapper.
				var lData = m_Data.GetData((uint)eParameters.DebugStatusData);
				return (null == lData) ? null : new RTData_DebugStatusData(lData);
			}
			set {
				m_Data.SetData((uint)eParameters.DebugStatusData, value.ToRTData());
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

	}

}
