/*
 * Carries the end-of-game message: a turn index and a state string directly in the RTData, plus an
 * array of per-player results kept as nested parsers. The array is unpacked from key 3 in the
 * RTData constructor and written back to key 3 on ToRTData. The OP_GAME_END_DATA constructor
 * copies the turn index and state, then converts each player entry.
 */
using GameSparks.RT;

namespace BriviRix.RTDataParsers
{
	public class RTData_OpGameEndData : BrivaRo.GSRTParser
	{
			public RTData_GameEndPlayerData[] GameEndPlayerData;

			private enum eParameters
			{
				TurnIndex			= 1,
				StateData			= 2,
				GameEndPlayerData	= 3,
			}
	

		public int TurnIndex { get { return m_Data.GetInt( (uint)eParameters.TurnIndex )	?? 0; } set { m_Data.SetInt( (uint)eParameters.TurnIndex, value ); } }
		public string StateData { get { return m_Data.GetString( (uint)eParameters.StateData ); } set { m_Data.SetString( (uint)eParameters.StateData, value ); } }
			

		public RTData_OpGameEndData() : base()
		{

		}


		public RTData_OpGameEndData( RTData lData ) : base( lData )
		{
              this.GameEndPlayerData = BrivaRo.GSRTParser.UnpackArrayOfObjects< RTData_GameEndPlayerData >( lData.GetData( (uint)eParameters.GameEndPlayerData ), (RTData lObjectData) => {return new RTData_GameEndPlayerData( lObjectData ); } );
		}


        public RTData_OpGameEndData(OP_GAME_END_DATA lData) : base()
        {
            this.TurnIndex = lData.TurnIndex;
            this.StateData = lData.StateData;


            // The new array matches the source length, so one parser is made per player entry, in
            // the same order.
            this.GameEndPlayerData = new RTData_GameEndPlayerData[lData.GameEndPlayerData.Length];
            for (int i = 0; i < lData.GameEndPlayerData.Length; i++)
            {
                this.GameEndPlayerData[i] = new RTData_GameEndPlayerData(lData.GameEndPlayerData[i]);
            }
        }



        public override RTData ToRTData()
		{
			 m_Data.SetData( (uint)eParameters.GameEndPlayerData, BrivaRo.GSRTParser.PackArrayOfObjects( this.GameEndPlayerData ) );
			return m_Data;
		}
	}
}
