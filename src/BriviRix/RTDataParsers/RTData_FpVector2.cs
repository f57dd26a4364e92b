/*
 * Carries a fixed-point 2D vector in an RTData packet as two integers. Building from an FpVector2
 * stores each component's rawValue. ToFpVector2 passes the stored integers back through FpValue's
 * constructor to rebuild the vector. Missing keys read as 0.
 */
using GameSparks.RT;
using BriviRix.FixedMath;

namespace BriviRix.RTDataParsers
{
	
	public class RTData_FpVector2 : BrivaRo.GSRTParser
	{
			private enum eParameters
			{
				x					= 1,
				y					= 2,
			}
	

		public int x { get { return m_Data.GetInt( (uint)eParameters.x )	?? 0; } set { m_Data.SetInt( (uint)eParameters.x, value ); } }
		public int y { get { return m_Data.GetInt( (uint)eParameters.y )	?? 0; } set { m_Data.SetInt( (uint)eParameters.y, value ); } }
			

		public RTData_FpVector2() : base()
		{

		}


		public RTData_FpVector2( RTData lData ) : base( lData )
		{

		}


		public RTData_FpVector2( FpVector2 lInput ) : base( )
		{
			this.x = lInput.x.rawValue;
			this.y = lInput.y.rawValue;
		}


		public override RTData ToRTData()
		{
			return m_Data;
		}


		public FpVector2 ToFpVector2()
		{
			return FpVector2.Create( new FpValue( x ), new FpValue( y ) );
		}
	}
}
