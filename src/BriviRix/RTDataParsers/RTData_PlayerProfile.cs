/*
 * Maps a player's profile between a GameSparks RTData payload and the match socket's
 * ParticipantProfile. Each of the five string properties reads and writes its own numbered key in
 * m_Data. ToRTData hands back that same m_Data for sending, and ToMatchSocketType copies the five
 * strings into a new ParticipantProfile.
 */
namespace BriviRix.RTDataParsers {
	public class RTData_PlayerProfile : BrivaRo.GSRTParser {
		/// <summary>
		/// Each enum value is the RTData key its property uses, so two properties given the same
		/// number would overwrite each other.
		/// </summary>
		private enum eParameters {
			ManagerName = 1,
			TeamName = 2,
			BadgeType = 3,
			BadgeColour = 4,
			BadgeSymbol = 5
		}
		public RTData_PlayerProfile() { }
		public RTData_PlayerProfile(global::GameSparks.RT.RTData lData) : base(lData) { }
		public string ManagerName {
			get {
				// The five strings are read straight from keys 1 to 5 with no fallback.
				return m_Data.GetString((uint)eParameters.ManagerName);
			}
			set {
				m_Data.SetString((uint)eParameters.ManagerName, value);
			}
		}

		public string TeamName {
			get {
				return m_Data.GetString((uint)eParameters.TeamName);
			}
			set {
				m_Data.SetString((uint)eParameters.TeamName, value);
			}
		}

		public string BadgeType {
			get {
				return m_Data.GetString((uint)eParameters.BadgeType);
			}
			set {
				m_Data.SetString((uint)eParameters.BadgeType, value);
			}
		}

		public string BadgeColour {
			get {
				return m_Data.GetString((uint)eParameters.BadgeColour);
			}
			set {
				m_Data.SetString((uint)eParameters.BadgeColour, value);
			}
		}

		/// <summary>
		/// The three badge fields are plain strings, and no check is made on their values.
		/// </summary>
		public string BadgeSymbol {
			get {
				return m_Data.GetString((uint)eParameters.BadgeSymbol);
			}
			set {
				m_Data.SetString((uint)eParameters.BadgeSymbol, value);
			}
		}

		public override global::GameSparks.RT.RTData ToRTData() {
			return m_Data;
		}

		public OP_MATCH_DATA_DATA.ParticipantProfile ToMatchSocketType() {
			// The argument order must match the ParticipantProfile constructor; all five are
			// strings, so a swap still compiles.
			return new OP_MATCH_DATA_DATA.ParticipantProfile(
			    ManagerName,
			    TeamName,
			    BadgeType,
			    BadgeColour,
			    BadgeSymbol
			);
		}

	}

}
