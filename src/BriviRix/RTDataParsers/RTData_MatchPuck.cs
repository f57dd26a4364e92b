/*
 * Carries one puck's card, level, tier, stamina values, position string and premium flag in an
 * RTData packet, and converts it to the match-data puck type. Integer fields read 0 when missing.
 */
using GameSparks.RT;
using BriviRix.FixedMath;

namespace BriviRix.RTDataParsers
{
	
	public class RTData_MatchPuck : BrivaRo.GSRTParser
	{
			private enum eParameters
			{
				CardId				= 1,
				Level				= 2,
				Tier				= 3,
				MaxStamina			= 4,
				Stamina				= 5,
				Position			= 6,
				IsPremium			= 7
			}
	

		public int CardId { get { return m_Data.GetInt( (uint)eParameters.CardId )	?? 0; } set { m_Data.SetInt( (uint)eParameters.CardId, value ); } }
		public int Level { get { return m_Data.GetInt( (uint)eParameters.Level )	?? 0; } set { m_Data.SetInt( (uint)eParameters.Level, value ); } }
		public int Tier { get { return m_Data.GetInt( (uint)eParameters.Tier )	?? 0; } set { m_Data.SetInt( (uint)eParameters.Tier, value ); } }
		public int MaxStamina { get { return m_Data.GetInt( (uint)eParameters.MaxStamina )	?? 0; } set { m_Data.SetInt( (uint)eParameters.MaxStamina, value ); } }
		public int Stamina { get { return m_Data.GetInt( (uint)eParameters.Stamina )	?? 0; } set { m_Data.SetInt( (uint)eParameters.Stamina, value ); } }
		public string Position { get { return m_Data.GetString( (uint)eParameters.Position ); } set { m_Data.SetString( (uint)eParameters.Position, value ); } }
		/// <summary>
		/// Stored as 1 or 0. On read, only an exact 1 counts as true, so a stored 2 or a missing
		/// key gives false.
		/// </summary>
		public bool IsPremium { get { return (m_Data.GetInt( (uint)eParameters.IsPremium ) ?? 0) == 1; } set { m_Data.SetInt( (uint)eParameters.IsPremium, (value) ? 1 : 0 ); } }
			

		public RTData_MatchPuck() : base()
		{

		}


		public RTData_MatchPuck( RTData lData ) : base( lData )
		{

		}


		public override RTData ToRTData()
		{
			return m_Data;
		}


		public OP_MATCH_DATA_DATA.MatchPuck ToMatchSocketType()
		{
			// The socket type takes CardId, Position, Tier, Level, Stamina and IsPremium in that
			// order, which is not key order. Stamina goes through FpValue's explicit conversion.
			return new OP_MATCH_DATA_DATA.MatchPuck(CardId, Position, Tier, Level, (FpValue)Stamina, IsPremium);
		}
	}
}
