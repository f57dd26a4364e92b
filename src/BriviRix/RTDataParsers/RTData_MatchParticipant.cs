/*
 * Describes one match participant in an RTData packet: identity and display strings, club, trophy
 * and event numbers, a nested player profile and an array of puck parsers. Scalar properties read
 * and write the data directly. The Pucks array is unpacked in the RTData constructor and packed
 * back on ToRTData. ToMatchSocketType turns the whole participant, pucks and profile included,
 * into the match-data socket type.
 */
using GameSparks.RT;
using BriviRix.FixedMath;
using BrivaRo;
using System.Linq;

namespace BriviRix.RTDataParsers
{
	public class RTData_MatchParticipant : BrivaRo.GSRTParser
	{
			public RTData_MatchPuck[] Pucks;

			private enum eParameters
			{
				PlayerId			= 1,
				Formation			= 2,
				ClubId				= 3,
				Pucks				= 4,
				FacebookUrl			= 5,
				UserName			= 6,
				TrophyCount			= 7,
				KitSelection		= 8,
				EventLevel			= 9,
				PlayerProfile		= 10
			}
	

		public string PlayerId { get { return m_Data.GetString( (uint)eParameters.PlayerId ); } set { m_Data.SetString( (uint)eParameters.PlayerId, value ); } }
		public string Formation { get { return m_Data.GetString( (uint)eParameters.Formation ); } set { m_Data.SetString( (uint)eParameters.Formation, value ); } }
		public int ClubId { get { return m_Data.GetInt( (uint)eParameters.ClubId )	?? 0; } set { m_Data.SetInt( (uint)eParameters.ClubId, value ); } }
		public string FacebookUrl { get { return m_Data.GetString( (uint)eParameters.FacebookUrl ); } set { m_Data.SetString( (uint)eParameters.FacebookUrl, value ); } }
		public string UserName { get { return m_Data.GetString( (uint)eParameters.UserName ); } set { m_Data.SetString( (uint)eParameters.UserName, value ); } }
		public int TrophyCount { get { return m_Data.GetInt( (uint)eParameters.TrophyCount )	?? 0; } set { m_Data.SetInt( (uint)eParameters.TrophyCount, value ); } }
		public string KitSelection { get { return m_Data.GetString( (uint)eParameters.KitSelection ); } set { m_Data.SetString( (uint)eParameters.KitSelection, value ); } }
		public int EventLevel { get { return m_Data.GetInt( (uint)eParameters.EventLevel )	?? 0; } set { m_Data.SetInt( (uint)eParameters.EventLevel, value ); } }
		/// <summary>
		/// Each get builds a new profile wrapper over the nested data, or returns null when key 10
		/// is absent. A set stores the profile's own ToRTData output.
		/// </summary>
		public RTData_PlayerProfile PlayerProfile { get { var data = m_Data.GetData( (uint)eParameters.PlayerProfile ); if( null == data ) return null; return new RTData_PlayerProfile( data ); } set { m_Data.SetData( (uint)eParameters.PlayerProfile, value.ToRTData() ); } }
			

		public RTData_MatchParticipant() : base()
		{

		}


		public RTData_MatchParticipant( RTData lData ) : base( lData )
		{
              // Only this constructor fills Pucks; an instance made with the default constructor
              // has Pucks null until it is assigned.
              this.Pucks = BrivaRo.GSRTParser.UnpackArrayOfObjects< RTData_MatchPuck >( lData.GetData( (uint)eParameters.Pucks ), (RTData lObjectData) => {return new RTData_MatchPuck( lObjectData ); } );
		}


		public override RTData ToRTData()
		{
			 m_Data.SetData( (uint)eParameters.Pucks, BrivaRo.GSRTParser.PackArrayOfObjects( this.Pucks ) );
			return m_Data;
		}


		public OP_MATCH_DATA_DATA.MatchParticipant ToMatchSocketType()
		{
			// The arguments run in key order 1 to 10. Select is lazy, so each puck is converted
			// only when the sequence is enumerated.
			OP_MATCH_DATA_DATA.MatchParticipant player = new OP_MATCH_DATA_DATA.MatchParticipant(
				PlayerId,
				Formation,
				ClubId,
				Pucks.Select(p => p.ToMatchSocketType()),
				FacebookUrl,
				UserName,
				TrophyCount,
				KitSelection,
				EventLevel,
				PlayerProfile.ToMatchSocketType()
			);

			return player;
		}
	}
}
