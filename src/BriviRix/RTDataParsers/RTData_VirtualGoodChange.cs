/*
 * Carries one virtual good change in a GameSparks RTData payload, with a string short code under
 * key 1 and integer delta and quantity under keys 2 and 3. It converts to the game-end confirm
 * message's VIRTUAL_GOOD_CHANGE type.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_VirtualGoodChange : BrivaRo.GSRTParser {
		private enum eParameters {
			ShortCode = 1,
			Delta = 2,
			Quantity = 3
		}
		public RTData_VirtualGoodChange() { }
		public RTData_VirtualGoodChange(global::GameSparks.RT.RTData lData) : base(lData) { }
		public string ShortCode {
			get {
				return m_Data.GetString((uint)eParameters.ShortCode);
			}
			set {
				m_Data.SetString((uint)eParameters.ShortCode, value);
			}
		}

		public int Delta {
			get {
				// A missing key reads as 0.
				return m_Data.GetInt((uint)eParameters.Delta).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.Delta, value);
			}
		}

		/// <summary>
		/// Quantity is stored apart from Delta, and nothing here checks that they agree. A missing
		/// key reads as 0.
		/// </summary>
		public int Quantity {
			get {
				return m_Data.GetInt((uint)eParameters.Quantity).GetValueOrDefault();
			}
			set {
				m_Data.SetInt((uint)eParameters.Quantity, value);
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

		public OP_GAME_END_CONFIRM_DATA.VIRTUAL_GOOD_CHANGE ToMatchSocketType() {
			// ShortCode may be null if key 1 is missing.
			return new OP_GAME_END_CONFIRM_DATA.VIRTUAL_GOOD_CHANGE(
			    ShortCode,
			    Delta,
			    Quantity
			);
		}

	}

}
