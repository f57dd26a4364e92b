/*
 * Wraps a GameSparks RTData payload for a nudge. Typed properties read and write keyed fields in
 * the base's m_Data, and ToMatchSocketType builds a NudgeData from the values read back.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_OpNudgeData : BrivaRo.GSRTParser {
		/// <summary>
		/// These numbers are the RTData keys, so changing one changes which field the other end
		/// reads.
		/// </summary>
		private enum eParameters {
			PuckId = 1,
			NormalisedDirection = 2,
			IsBotInput = 3
		}
		public RTData_OpNudgeData() { }
		public RTData_OpNudgeData(global::GameSparks.RT.RTData lData) : base(lData) { }
		public int PuckId {
			get {
				return m_Data.GetInt((uint)eParameters.PuckId).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.PuckId, value);
			}
		}

		public RTData_FpVector2 NormalisedDirection {
			get {
				var lData = m_Data.GetData((uint)eParameters.NormalisedDirection);
				return (null == lData) ? null : new RTData_FpVector2(lData);
			}
			set {
				m_Data.SetData((uint)eParameters.NormalisedDirection, value.ToRTData());
			}
		}

		public bool IsBotInput {
			get {
				// A missing key reads as 0, so only a stored 1 is true; a stored 2, for example,
				// reads false.
				return m_Data.GetInt((uint)eParameters.IsBotInput).GetValueOrDefault() == 1;
			}
			set {
				m_Data.SetInt((uint)eParameters.IsBotInput, (value) ? 1 : 0);
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

		public NudgeData ToMatchSocketType() {
			return new NudgeData(
			    PuckId,
			    NormalisedDirection.ToFpVector2()
			);
		}

	}

}
