namespace ZenveVio.Validation
{
    /// <summary>
    /// Defines immutable class that contains the output from a validation step.
    /// </summary>
    public class ValidationResult
    {
        /// <summary>
        /// Set only by the internal constructor, so callers cannot alter a result after validation.
        /// </summary>
        private bool m_Valid;
        private string m_Log;

        /// <summary>
        /// Result constructor. Internal to prevent construction from user code.
        /// </summary>
        /// <param name="lValid">Valid property.</param>
        /// <param name="lLog">Log property.</param>
        internal ValidationResult(bool lValid, string lLog)
        {
            m_Valid = lValid;
            // Each log line has the form "path: message", one per error.
            m_Log = lLog;
        }

        /// <summary>
        /// Gets whether result is valid.
        /// </summary>
        public bool Valid => m_Valid;

        /// <summary>
        /// Gets log from validation step.  If Valid is true, this will be empty.
        /// </summary>
        public string Log => m_Log;
    }
}
