namespace ZenveVio.Validation
{
    /// <summary>
    /// Defines a validation attribute that specifies the exact length of a string.
    /// </summary>
    public class StringLength : ValidationAttributeIEnumerable
    {
        private int m_Length;

        /// <summary>
        /// Sets the length requirement.
        /// </summary>
        /// <param name="lLength">The length of the string in characters.</param>
        public StringLength(int lLength)
        {
            m_Length = lLength;
        }

        public override void ValidateElement(object lInstance, ValidationResultBuilder lResult)
        {
            if (lInstance == null)
            {
                // Null is not an error here; combine with NotNull to require a value.
                return;
            }

            if (!(lInstance is string instanceString))
            {
                // Applies to each element of a string collection, so a non-string element is
                // reported under its index.
                lResult.LogError("Cannot apply StrLength attribute to non string type.");
                return;
            }

            var strLength = instanceString.Length;
            if (strLength != m_Length)
            {
                // Length counts UTF-16 code units, so a character outside the basic plane counts
                // as 2.
                lResult.LogError($"Requires {m_Length} characters, has {strLength}");
            }
        }
    }
}
