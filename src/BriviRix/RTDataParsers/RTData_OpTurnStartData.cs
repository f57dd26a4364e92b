/*
 * Turn-start payload wrapper holding two flags, each written into m_Data as 1 or 0.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_OpTurnStartData : BrivaRo.GSRTParser {
		private enum eParameters {
			IsShortTimer = 1,
			AbsentOpponent = 2
		}
		public RTData_OpTurnStartData() { }
		public RTData_OpTurnStartData(global::GameSparks.RT.RTData lData) : base(lData) { }
		public bool IsShortTimer {
			get {
				var lValue = m_Data.GetInt((uint)eParameters.IsShortTimer);
				// True only when key 1 holds exactly 1; a missing key gives GetValueOrDefault 0
				// and so reads false.
				return lValue.GetValueOrDefault() == 1 && lValue != null;
			}
			set {
				m_Data.SetInt((uint)eParameters.IsShortTimer, (value) ? 1 : 0);
			}
		}

		public bool AbsentOpponent {
			get {
				// Same rule as above: only a stored 1 reads as true.
				return m_Data.GetInt((uint)eParameters.AbsentOpponent).GetValueOrDefault() == 1;
			}
			set {
				m_Data.SetInt((uint)eParameters.AbsentOpponent, (value) ? 1 : 0);
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

	}

}
