/*
 * Carries an end-of-game confirmation: old and new currency snapshots as nested containers,
 * challenge details, a friend instance id, the match duration and an array of virtual good
 * changes. Scalar and nested values are read from the RTData on demand. VirtualGoodsChanges is
 * unpacked into an array in the RTData constructor and packed back on ToRTData. ToMatchSocketType
 * converts everything, nested items included, into the game-end confirm socket type.
 */
using GameSparks.RT;
using System.Linq;

namespace BriviRix.RTDataParsers
{
	public class RTData_OpGameEndConfirm : BrivaRo.GSRTParser
	{
			public RTData_VirtualGoodChange[] VirtualGoodsChanges;

			private enum eParameters
			{
				CurrencyOLD			= 1,
				CurrencyNEW			= 2,
				ChallengeEventId	= 3,
				ChallengeComplete	= 4,
				VirtualGoodsChanges = 5,
				ChallengeShortCode	= 6,
				FriendInstanceId	= 7,
				MatchDurationSeconds = 8,
            }
	

		/// <summary>
		/// Each get wraps the nested data in a new container, or returns null when the key is
		/// absent. A set stores value.ToRTData().
		/// </summary>
		public RTData_CurrencyContainer CurrencyOLD { get { var data = m_Data.GetData( (uint)eParameters.CurrencyOLD ); if( null == data ) return null; return new RTData_CurrencyContainer( data ); } set { m_Data.SetData( (uint)eParameters.CurrencyOLD, value.ToRTData() ); } }
		public RTData_CurrencyContainer CurrencyNEW { get { var data = m_Data.GetData( (uint)eParameters.CurrencyNEW ); if( null == data ) return null; return new RTData_CurrencyContainer( data ); } set { m_Data.SetData( (uint)eParameters.CurrencyNEW, value.ToRTData() ); } }
		public string ChallengeEventId { get { return m_Data.GetString( (uint)eParameters.ChallengeEventId ); } set { m_Data.SetString( (uint)eParameters.ChallengeEventId, value ); } }
		/// <summary>
		/// Stored as 1 or 0; only an exact 1 reads as true.
		/// </summary>
		public bool ChallengeComplete { get { return (m_Data.GetInt( (uint)eParameters.ChallengeComplete ) ?? 0) == 1; } set { m_Data.SetInt( (uint)eParameters.ChallengeComplete, (value) ? 1 : 0 ); } }
		public string ChallengeShortCode { get { return m_Data.GetString( (uint)eParameters.ChallengeShortCode ); } set { m_Data.SetString( (uint)eParameters.ChallengeShortCode, value ); } }
		public string FriendInstanceId { get { return m_Data.GetString( (uint)eParameters.FriendInstanceId ); } set { m_Data.SetString( (uint)eParameters.FriendInstanceId, value ); } }
        public int MatchDurationSeconds { get { return m_Data.GetInt((uint)eParameters.MatchDurationSeconds) ?? 0; } set { m_Data.SetInt((uint)eParameters.MatchDurationSeconds, value); } }


        public RTData_OpGameEndConfirm() : base()
		{

		}


		public RTData_OpGameEndConfirm( RTData lData ) : base( lData )
		{
              this.VirtualGoodsChanges = BrivaRo.GSRTParser.UnpackArrayOfObjects< RTData_VirtualGoodChange >( lData.GetData( (uint)eParameters.VirtualGoodsChanges ), (RTData lObjectData) => {return new RTData_VirtualGoodChange( lObjectData ); } );
		}


		public override RTData ToRTData()
		{
			 m_Data.SetData( (uint)eParameters.VirtualGoodsChanges, BrivaRo.GSRTParser.PackArrayOfObjects( this.VirtualGoodsChanges ) );
			return m_Data;
		}


		public OP_GAME_END_CONFIRM_DATA ToMatchSocketType()
		{
			// Each currency getter runs twice here, building two wrappers over the same nested
			// data. A missing snapshot passes through as null.
			OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER currencyOLD = CurrencyOLD != null ? CurrencyOLD.ToMatchSocketType() : null;
			OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER currencyNEW = CurrencyNEW != null ? CurrencyNEW.ToMatchSocketType() : null;

            // ToArray converts every virtual good change right away, rather than when the sequence
            // is later enumerated.
            return new OP_GAME_END_CONFIRM_DATA(
                currencyOLD, 
                currencyNEW, 
                ChallengeEventId, 
                ChallengeComplete, 
                VirtualGoodsChanges.Select(p => p.ToMatchSocketType()).ToArray(),
                ChallengeShortCode,
				FriendInstanceId,
                MatchDurationSeconds
            );
		}
	}
}
