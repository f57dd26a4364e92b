/*
 * Puck stat wrapper holding Index and Stamina as ints at keys 1 and 2. It can be built from a
 * received RTData or copied from a PuckStat.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_PuckStat : BrivaRo.GSRTParser {
		private enum eParameters {
			Index = 1,
			Stamina = 2
		}
		public RTData_PuckStat() { }
		public RTData_PuckStat(global::GameSparks.RT.RTData lData) : base(lData) { }
		/// <summary>
		/// Copies through the setters, so both values are written into m_Data like received fields.
		/// </summary>
		public RTData_PuckStat(PuckStat lData) { 
			Index = lData.Index;
			Stamina = lData.Stamina;
		}
		public int Index {
			get {
				return m_Data.GetInt((uint)eParameters.Index).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.Index, value);
			}
		}

		public int Stamina {
			get {
				return m_Data.GetInt((uint)eParameters.Stamina).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.Stamina, value);
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

	}

}
