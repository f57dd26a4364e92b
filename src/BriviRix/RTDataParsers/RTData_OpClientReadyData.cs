/*
 * Carries the client's chosen shot mode as an integer under key 1. A missing key reads as
 * (eShotMode)0, and any stored integer is cast to the enum without a range check.
 */
using GameSparks.RT;
using BriviRix.FixedMath;

namespace BriviRix.RTDataParsers
{
	
	public class RTData_OpClientReadyData : BrivaRo.GSRTParser
	{
			private enum eParameters
			{
				ShotMode			= 1,
			}
	

		public eShotMode ShotMode { get { return (eShotMode)(m_Data.GetInt( (uint)eParameters.ShotMode )	?? 0); } set { m_Data.SetInt( (uint)eParameters.ShotMode, (int)value ); } }
			

		public RTData_OpClientReadyData() : base()
		{

		}


		public RTData_OpClientReadyData( RTData lData ) : base( lData )
		{

		}


		public override RTData ToRTData()
		{
			return m_Data;
		}
	}
}
