/*
 * Carries the match setup: an array of participants, a random seed, the current turn count and a
 * friend instance id. Participants is unpacked in the RTData constructor and packed into key 1 on
 * ToRTData. PlayerA and PlayerB index into that array, and ToMatchSocketType converts both into
 * the match-data socket type.
 */
using GameSparks.RT;

namespace BriviRix.RTDataParsers
{
	public class RTData_OpMatchData : BrivaRo.GSRTParser
	{
			public RTData_MatchParticipant[] Participants;

			private enum eParameters
			{
				Participants		= 1,
				RandomSeed			= 2,
				ResyncIncomming		= 3,
				CurrentTurnCount	= 4,
				FriendInstanceId	= 5,
			}
	

		public int RandomSeed { get { return m_Data.GetInt( (uint)eParameters.RandomSeed )	?? 0; } set { m_Data.SetInt( (uint)eParameters.RandomSeed, value ); } }
		public int CurrentTurnCount { get { return m_Data.GetInt( (uint)eParameters.CurrentTurnCount )	?? 0; } set { m_Data.SetInt( (uint)eParameters.CurrentTurnCount, value ); } }
		public string FriendInstanceId { get { return m_Data.GetString( (uint)eParameters.FriendInstanceId ); } set { m_Data.SetString( (uint)eParameters.FriendInstanceId, value ); } }
		/// <summary>
		/// PlayerA is entry 0 and PlayerB is entry 1, so both need Participants to exist and to
		/// hold at least two entries. A shorter array throws IndexOutOfRangeException.
		/// </summary>
		public RTData_MatchParticipant PlayerA { get { return Participants[ 0 ]; } set { Participants[ 0 ] = value; } }
		public RTData_MatchParticipant PlayerB { get { return Participants[ 1 ]; } set { Participants[ 1 ] = value; } }
			

		public RTData_OpMatchData() : base()
		{

		}


		public RTData_OpMatchData( RTData lData ) : base( lData )
		{
              this.Participants = BrivaRo.GSRTParser.UnpackArrayOfObjects< RTData_MatchParticipant >( lData.GetData( (uint)eParameters.Participants ), (RTData lObjectData) => {return new RTData_MatchParticipant( lObjectData ); } );
		}


		public override RTData ToRTData()
		{
			 m_Data.SetData( (uint)eParameters.Participants, BrivaRo.GSRTParser.PackArrayOfObjects( this.Participants ) );
			return m_Data;
		}


		public OP_MATCH_DATA_DATA ToMatchSocketType()
		{
			// A null participant entry passes through as null instead of being converted.
			return new OP_MATCH_DATA_DATA(
				PlayerA == null ? null : PlayerA.ToMatchSocketType(),
				PlayerB == null ? null : PlayerB.ToMatchSocketType(),
				RandomSeed,
				CurrentTurnCount,
				FriendInstanceId
			);
		}
	}
}
