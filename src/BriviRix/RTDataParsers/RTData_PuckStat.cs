namespace BriviRix.RTDataParsers {
	public class RTData_PuckStat : BrivaRo.GSRTParser {
		private enum eParameters {
			Index = 1,
			Stamina = 2
		}
		public RTData_PuckStat() { }
		public RTData_PuckStat(global::GameSparks.RT.RTData lData) : base(lData) { }
		/// <summary>
		/// The setters write into m_Data, which the base class must create in its parameterless
		/// constructor.
		/// </summary>
		public RTData_PuckStat(PuckStat lData) { 
			Index = lData.Index;
			Stamina = lData.Stamina;
		}
		public int Index {
			get {
				// A missing key reads as 0.
				return m_Data.GetInt(1).GetValueOrDefault();
			}
			set {
				m_Data.SetInt(1, value);
			}
		}

		public int Stamina {
			get {
				// A missing key reads as 0.
				return m_Data.GetInt(2).GetValueOrDefault();
			}
			set {
				m_Data.SetInt(2, value);
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

	}

}
