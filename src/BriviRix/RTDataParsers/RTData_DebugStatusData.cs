/*
 * Reads and writes a debug snapshot in an RTData packet: an integer state under key 1 and four
 * strings named for player groups under keys 2 to 5. ToString formats them as text.
 */
using GameSparks.RT;

namespace BriviRix.RTDataParsers
{
	public class RTData_DebugStatusData : BrivaRo.GSRTParser
	{
		private enum eParameters
		{
			CurrentState		= 1,
			ConnectedPlayers	= 2,
			DisconnectedPlayers = 3,
			ResyncingPlayers	= 4,
			ClientUnreadyPlayers = 5
		}


		public int CurrentState { get { return m_Data.GetInt( (uint)eParameters.CurrentState ) ?? 0; } set { m_Data.SetInt( (uint)eParameters.CurrentState, value ); } }
		public string ConnectedPlayers { get { return m_Data.GetString( (uint)eParameters.ConnectedPlayers ); } set { m_Data.SetString( (uint)eParameters.ConnectedPlayers, value ); } }
		public string DisconnectedPlayers { get { return m_Data.GetString( (uint)eParameters.DisconnectedPlayers ); } set { m_Data.SetString( (uint)eParameters.DisconnectedPlayers, value ); } }
		public string ResyncingPlayers { get { return m_Data.GetString( (uint)eParameters.ResyncingPlayers ); } set { m_Data.SetString( (uint)eParameters.ResyncingPlayers, value ); } }
		public string ClientUnreadyPlayers { get { return m_Data.GetString( (uint)eParameters.ClientUnreadyPlayers ); } set { m_Data.SetString( (uint)eParameters.ClientUnreadyPlayers, value ); } }

		public RTData_DebugStatusData() : base()
		{

		}
		

		public RTData_DebugStatusData( RTData lData ) : base( lData )
		{

		}


		public override RTData ToRTData()
		{
			return m_Data;
		}


		public override string ToString()
		{
			// Builds five CRLF-terminated lines; for example, state 3 gives a first line of "3". A
			// null string concatenates as empty, so its line reads only the label, such as "Conn:
			// ".
			string ret = CurrentState.ToString( ) + "\r\n";
			ret += "Conn: " + ConnectedPlayers + "\r\n";
			ret += "Disc: " + DisconnectedPlayers + "\r\n";
			ret += "Resy: " + ResyncingPlayers + "\r\n";
			ret += "Unrd: " + ClientUnreadyPlayers + "\r\n";

			return ret;
		}
	}
}
