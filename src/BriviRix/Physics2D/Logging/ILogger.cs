namespace BriviRix.Physics2D.Logging
{
    /// <summary>
    /// lContext is optional and defaults to null on all three methods.
    /// </summary>
    public interface ILogger
    {
        void Log(string lMessage, object lContext = null);
        void LogWarning(string lMessage, object lContext = null);
        void LogError(string lMessage, object lContext = null);
    }
}
