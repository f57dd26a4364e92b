/*
 * Shot payload wrapper that stores puck id, force vector and bot flag as keyed fields in m_Data;
 * ToMatchSocketType builds a ShotData from PuckId and Force only.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_OpShotData : BrivaRo.GSRTParser {
		private enum eParameters {
			PuckId = 1,
			Force = 2,
			IsBotInput = 3
		}
		public RTData_OpShotData() { }
		public RTData_OpShotData(global::GameSparks.RT.RTData lData) : base(lData) { }
		public int PuckId {
			get {
				return m_Data.GetInt((uint)eParameters.PuckId).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.PuckId, value);
			}
		}

		public RTData_FpVector2 Force {
			get {
				var lData = m_Data.GetData((uint)eParameters.Force);
				// A missing Force key reads as null.
				return (null == lData) ? null : new RTData_FpVector2(lData);
			}
			set {
				m_Data.SetData((uint)eParameters.Force, value.ToRTData());
			}
		}

		public bool IsBotInput {
			get {
				return m_Data.GetInt((uint)eParameters.IsBotInput).GetValueOrDefault() == 1;
			}
			set {
				// Stored as 1 or 0; the getter treats anything but 1, including a missing key, as
				// false, and the flag is not carried into ShotData.
				m_Data.SetInt((uint)eParameters.IsBotInput, (value) ? 1 : 0);
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

		public ShotData ToMatchSocketType() {
			return new ShotData(
			    PuckId,
			    Force.ToFpVector2()
			);
		}

	}

}
