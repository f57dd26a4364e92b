/*
 * Static logging facade that forwards to one injectable ILogger. Every call does nothing until
 * SetLogger supplies a logger, and passing null silences it again. Assert reports only failed
 * conditions, as errors prefixed with "Assert Failed: ".
 */
namespace BriviRix.Physics2D.Logging
{
    public static class Debug
    {
        private static ILogger m_Logger;

        public static void SetLogger(ILogger lLogger)
        {
            m_Logger = lLogger;
        }

        public static void LogError(string lMessage, object lContext = null)
        {
            if (m_Logger != null)
            {
                m_Logger.LogError(lMessage, lContext);
            }
        }

        public static void LogWarning(string lMessage, object lContext = null)
        {
            if (m_Logger != null)
            {
                m_Logger.LogWarning(lMessage, lContext);
            }
        }

        public static void Log(string lMessage, object lContext = null)
        {
            if (m_Logger != null)
            {
                m_Logger.Log(lMessage, lContext);
            }
        }

        public static void Assert(bool lCondition, string lMessage, object lContext = null)
        {
            if (m_Logger != null && !lCondition)
            {
                m_Logger.LogError("Assert Failed: " + lMessage, lContext);
            }
        }

    }
}
