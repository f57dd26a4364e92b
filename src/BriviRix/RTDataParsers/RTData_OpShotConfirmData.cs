/*
 * Confirmation payload that pairs a turn index with two players' shot aggregates. TurnIndex is
 * written to m_Data at once, but the aggregates are held in m_TurnData and packed into key 2 only
 * when ToRTData runs.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_OpShotConfirmData : BrivaRo.GSRTParser {
		private enum eParameters {
			TurnIndex = 1,
			TurnData = 2
		}
		private RTData_ShotAggregate[] m_TurnData;
		/// <summary>
		/// m_TurnData starts with two empty slots with this constructor, one for each player.
		/// </summary>
		public RTData_OpShotConfirmData() { m_TurnData = new RTData_ShotAggregate[2]; }
		public RTData_OpShotConfirmData(global::GameSparks.RT.RTData lData) : base(lData) {
			// The array length comes from the payload, and PlayerBTurnData reads index 1, so it
			// expects at least two elements.
			m_TurnData = BrivaRo.GSRTParser.UnpackArrayOfObjects(lData.GetData((uint)eParameters.TurnData), lObjectData => new RTData_ShotAggregate(lObjectData)); 
		}

		public int TurnIndex {
			get {
				return m_Data.GetInt((uint)eParameters.TurnIndex).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.TurnIndex, value);
			}
		}

		public RTData_ShotAggregate PlayerATurnData {
			get {
				return m_TurnData[0];
			}
			set {
				m_TurnData[0] = value;
			}
		}

		public RTData_ShotAggregate PlayerBTurnData {
			get {
				return m_TurnData[1];
			}
			set {
				m_TurnData[1] = value;
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			// Because packing happens here, setter changes to either player reach the payload only
			// through this call.
			m_Data.SetData((uint)eParameters.TurnData, BrivaRo.GSRTParser.PackArrayOfObjects(m_TurnData));
			return m_Data;
		}

	}

}
