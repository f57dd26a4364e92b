/*
 * Defines no fields of its own; ToRTData hands back the wrapped or freshly created data unchanged.
 */
using GameSparks.RT;

namespace BriviRix.RTDataParsers
{
    public class RTData_Empty : BrivaRo.GSRTParser
    {
        public RTData_Empty() : base()
        {

        }


        public RTData_Empty( RTData lData ) : base( lData )
        {

        }


        public override RTData ToRTData()
        {
            return m_Data;
        }
    }
}
