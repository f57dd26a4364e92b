using System;

namespace ZenveVio.Validation
{
    /// <summary>
    /// Attribute to indicate a value must be 
    /// greater than or equal to.
    /// </summary>
    public class GteInt : ValidationAttributeIEnumerable
    {
        private readonly int m_GteValue;

        /// <summary>
        /// Sets the gte value for this attribute.
        /// </summary>
        /// <param name="lGteValue">The value that lElement must be greater than or equal to</param>
        public GteInt(int lGteValue)
        {
            m_GteValue = lGteValue;
        }

        public override void ValidateElement(object lElement, ValidationResultBuilder lResult)
        {
            if (lElement == null)
            {
                return;
            }

            // Only boxed int is accepted; long, short or float values fail this type test even
            // when their value is in range.
            if (!(lElement is int))
            {
                lResult.LogError($"Value cannot be casted into a int");
                return;
            }

            var valueCast = (int) lElement;

            // The bound is inclusive: GteInt(0) accepts 0 and rejects -1.
            if (valueCast < m_GteValue)
            {
                lResult.LogError($"Value must be greater than or equal to {m_GteValue}, is {valueCast}");
            }
        }
    }
}
