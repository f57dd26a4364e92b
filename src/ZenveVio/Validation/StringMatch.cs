/*
 * Checks a string, or each string element of a collection, against a regular expression compiled
 * once when the attribute is built. Null elements pass. A pattern that fails to compile is kept as
 * null, so every later validation logs an error instead of the attribute constructor throwing.
 */
using System;
using System.Text.RegularExpressions;

namespace ZenveVio.Validation
{
    /// <summary>
    /// Defines a ValidationAttribute that checks that a string matches a regular expression.
    /// </summary>
    public class StringMatch : ValidationAttributeIEnumerable
    {
        private Regex m_Pattern;
        private string m_Expression;

        public StringMatch( string lPattern )
        {
            try
            {
                // Stored before compiling so the error messages can still show the pattern text
                // when the Regex constructor throws.
                m_Expression = lPattern;
                m_Pattern = new Regex(lPattern);
            }
            catch ( Exception )
            {
                m_Pattern = null;
            }
        }

        public override void ValidateElement(object lElement, ValidationResultBuilder lResult)
        {
            if (lElement == null)
            {
                return;
            }
            
            // Check for invalid expression.
            if (m_Pattern == null)
            {
                lResult.LogError($"Cannot match string as regular expression '{m_Expression ?? "_null_"}' is invalid.");
                return;
            }

            // Cast to string and see if it matches.
            if (!(lElement is string lElementString))
            {
                lResult.LogError("Cannot apply StringMatch attribute to non string type.");
                return;
            }

            // IsMatch is unanchored, so pattern "\d" accepts "ab1"; wrap the pattern in ^ and $ to
            // require a whole-string match.
            if ( !m_Pattern.IsMatch( lElementString ) )
            {
                lResult.LogError($"string '{lElementString}' does not match expression '{m_Expression ?? "_null_"}'.");
            }
        }
    }
}
