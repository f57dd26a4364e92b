namespace ZenveVio.Validation
{
    /// <summary>
    /// Defines a validation attribute that specifies a minimum string length.
    /// </summary>
    public class StringMinLength : ValidationAttributeIEnumerable
    {
        private int m_MinLength;

        /// <summary>
        /// Sets the minimum string length in characters.
        /// </summary>
        /// <param name="lMinLength">Minimum length of string in characters.</param>
        public StringMinLength(int lMinLength)
        {
            m_MinLength = lMinLength;
        }

        public override void ValidateElement(object lInstance, ValidationResultBuilder lResult)
        {
            if (lInstance == null)
            {
                // Null passes; an empty string has length 0 and fails any minimum above 0.
                return;
            }

            if (!(lInstance is string instanceString))
            {
                lResult.LogError("Cannot apply StrMinLength attribute to non string type.");
                return;
            }

            var strLength = instanceString.Length;
            if (strLength < m_MinLength)
            {
                // For example StringMinLength(3) on "ab" logs "Requires minimum of 3 characters,
                // has 2".
                lResult.LogError($"Requires minimum of {m_MinLength} characters, has {strLength}");
            }
        }
    }
}
