/*
 * Holds one player's end-of-game result. PlayerId and Score live directly in the RTData, while
 * PuckStats is kept as a separate array of nested parsers. The array is unpacked from key 3 only
 * in the RTData constructor and packed back into key 3 on each ToRTData call, so changes to the
 * array reach the data only when ToRTData runs.
 */
using GameSparks.RT;

namespace BriviRix.RTDataParsers
{
	public class RTData_GameEndPlayerData : BrivaRo.GSRTParser
	{
			public RTData_PuckStat[] PuckStats;

			private enum eParameters
			{
				PlayerId			= 1,
				Score				= 2,
				PuckStats			= 3,
			}
	

		public string PlayerId { get { return m_Data.GetString( (uint)eParameters.PlayerId ); } set { m_Data.SetString( (uint)eParameters.PlayerId, value ); } }
		public int Score { get { return m_Data.GetInt( (uint)eParameters.Score )	?? 0; } set { m_Data.SetInt( (uint)eParameters.Score, value ); } }
			

		public RTData_GameEndPlayerData() : base()
		{

		}


		public RTData_GameEndPlayerData( RTData lData ) : base( lData )
		{
              this.PuckStats = BrivaRo.GSRTParser.UnpackArrayOfObjects< RTData_PuckStat >( lData.GetData( (uint)eParameters.PuckStats ), (RTData lObjectData) => {return new RTData_PuckStat( lObjectData ); } );
		}


        public RTData_GameEndPlayerData(GameEndPlayerData lData) : base()
        {
            this.PlayerId = lData.PlayerId;
            this.Score = lData.Score;


            // The array is sized to the source, and each puck stat is converted one by one into
            // its own parser, in the same order.
            this.PuckStats = new RTData_PuckStat[lData.PuckStats.Length];
            for (int i=0; i<lData.PuckStats.Length; i++)
            {
                this.PuckStats[i] = new RTData_PuckStat(lData.PuckStats[i]);
            }
        }


        public override RTData ToRTData()
		{
			 m_Data.SetData( (uint)eParameters.PuckStats, BrivaRo.GSRTParser.PackArrayOfObjects( this.PuckStats ) );
			return m_Data;
		}
	}
}
