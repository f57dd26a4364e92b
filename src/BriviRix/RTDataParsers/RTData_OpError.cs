/*
 * Carries a single integer error code under key 1. A missing key reads as 0, so it cannot be told
 * apart from a real code of 0.
 */
using GameSparks.RT;

namespace BriviRix.RTDataParsers
{
	
	public class RTData_OpError : BrivaRo.GSRTParser
	{
			private enum eParameters
			{
				ErrorCode			= 1,
			}
	

		public int ErrorCode { get { return m_Data.GetInt( (uint)eParameters.ErrorCode )	?? 0; } set { m_Data.SetInt( (uint)eParameters.ErrorCode, value ); } }
			

		public RTData_OpError() : base()
		{

		}


		public RTData_OpError( RTData lData ) : base( lData )
		{

		}


		public override RTData ToRTData()
		{
			return m_Data;
		}
	}
}
