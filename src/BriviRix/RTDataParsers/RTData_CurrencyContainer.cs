/*
 * Wraps an RTData packet holding eight integer currency and event counters under numeric keys.
 * Each property reads and writes its counter directly in the underlying data. An instance can wrap
 * received data or start empty, hands its data back unchanged for sending, and converts to the
 * game-end confirm socket type.
 */
using GameSparks.RT;

namespace BriviRix.RTDataParsers
{
    public class RTData_CurrencyContainer : BrivaRo.GSRTParser
    {
        /// <summary>
        /// The enum values are the wire keys, so renumbering one makes this side read or write a
        /// different field from the other end.
        /// </summary>
        private enum eParameters
        {
            Coin			= 1,
            Trophy			= 2,
            Goal			= 3,
            XP				= 4,
            Cash			= 5,
            EventLife    	= 6,
            EventProgress	= 7,
            EventLevel		= 8
        }

        /// <summary>
        /// Every getter falls back to 0 when its key is missing, so an absent counter and a real
        /// zero look the same.
        /// </summary>
        public int Coin { get { return m_Data.GetInt( (uint)eParameters.Coin ) ?? 0; } set { m_Data.SetInt( (uint)eParameters.Coin, value ); } }
        public int Trophy { get { return m_Data.GetInt( (uint)eParameters.Trophy ) ?? 0; } set { m_Data.SetInt( (uint)eParameters.Trophy, value ); } }
        public int Goal { get { return m_Data.GetInt( (uint)eParameters.Goal ) ?? 0; } set { m_Data.SetInt( (uint)eParameters.Goal, value ); } }
        public int XP { get { return m_Data.GetInt( (uint)eParameters.XP ) ?? 0; } set { m_Data.SetInt( (uint)eParameters.XP, value ); } }
        public int Cash { get { return m_Data.GetInt( (uint)eParameters.Cash ) ?? 0; } set { m_Data.SetInt( (uint)eParameters.Cash, value ); } }
        public int EventLife { get { return m_Data.GetInt( (uint)eParameters.EventLife ) ?? 0; } set { m_Data.SetInt( (uint)eParameters.EventLife, value ); } }
        public int EventProgress { get { return m_Data.GetInt( (uint)eParameters.EventProgress ) ?? 0; } set { m_Data.SetInt( (uint)eParameters.EventProgress, value ); } }
        public int EventLevel { get { return m_Data.GetInt( (uint)eParameters.EventLevel ) ?? 0; } set { m_Data.SetInt( (uint)eParameters.EventLevel, value ); } }

        public RTData_CurrencyContainer() : base()
        {

        }
        

        public RTData_CurrencyContainer( RTData lData ) : base( lData )
        {

        }


        public override RTData ToRTData()
        {
            return m_Data;
        }


        public OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER ToMatchSocketType()
        {
            // The arguments follow the constructor's positional order, which here matches key
            // order 1 through 8.
            return new OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER( Coin, Trophy, Goal, XP, Cash, EventLife, EventProgress, EventLevel );
        }
    }
}
