/*
 * Shot-outcome payload wrapper that pairs an int TurnIndex at key 1 with a StateData string at key
 * 2. Both properties go straight to and from the base's m_Data, and ToRTData returns it unchanged.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_OpShotOutcomeData : BrivaRo.GSRTParser {
		private enum eParameters {
			TurnIndex = 1,
			StateData = 2
		}
		public RTData_OpShotOutcomeData() { }
		public RTData_OpShotOutcomeData(global::GameSparks.RT.RTData lData) : base(lData) { }
		public int TurnIndex {
			get {
				return m_Data.GetInt((uint)eParameters.TurnIndex).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.TurnIndex, value);
			}
		}

		public string StateData {
			get {
				return m_Data.GetString((uint)eParameters.StateData);
			}
			set {
				m_Data.SetString((uint)eParameters.StateData, value);
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

	}

}
