/*
 * Bundles one shot with an array of nudges. ShotData is kept in m_Data as a nested object, while
 * NudgeData sits in a public array that ToRTData packs into key 2, so array edits reach the
 * payload only on that call.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_ShotAggregate : BrivaRo.GSRTParser {
		private enum eParameters {
			ShotData = 1,
			NudgeData = 2
		}
		public RTData_OpShotData ShotData {
			get {
				var lData = m_Data.GetData((uint)eParameters.ShotData);
				return (null == lData) ? null : new RTData_OpShotData(lData);
			}
			set {
				m_Data.SetData((uint)eParameters.ShotData, value.ToRTData());
			}
		}

		/// <summary>
		/// Null after the parameterless constructor until it is assigned.
		/// </summary>
		public RTData_OpNudgeData[] NudgeData;
		public RTData_ShotAggregate() { }
		public RTData_ShotAggregate(global::GameSparks.RT.RTData lData) : base(lData) { 
				this.NudgeData = BrivaRo.GSRTParser.UnpackArrayOfObjects(lData.GetData((uint)eParameters.NudgeData), lObjectData => new RTData_OpNudgeData(lObjectData)); 
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			m_Data.SetData((uint)eParameters.NudgeData, BrivaRo.GSRTParser.PackArrayOfObjects(this.NudgeData));
			return m_Data;
		}

		/// <summary>
		/// Converts each nudge in order and passes null for a missing shot; NudgeData must be set
		/// before this call.
		/// </summary>
		public ShotAggregate ToMatchSocketType() {
			NudgeData[] converted_NudgeData = new NudgeData[this.NudgeData.Length];
			for (int i = 0; i < converted_NudgeData.Length; ++i) {
				converted_NudgeData[i] = this.NudgeData[i].ToMatchSocketType();
			}
			return new ShotAggregate(
			    ((ShotData == null) ? null : ShotData.ToMatchSocketType()),
			    converted_NudgeData
			);
		}

	}

}
