using System;

namespace ZenveVio.Validation
{
    /// <summary>
    /// Attribute to indicate a value must be 
    /// less than or equal to.
    /// </summary>
    public class LteInt : ValidationAttributeIEnumerable
    {
        private readonly int m_LteValue;

        /// <summary>
        /// Sets the lte value for this attribute.
        /// </summary>
        /// <param name="lLteValue">The value that lElement must be less than or equalt to.</param>
        public LteInt(int lLteValue)
        {
            m_LteValue = lLteValue;
        }

        public override void ValidateElement(object lElement, ValidationResultBuilder lResult)
        {
            if (lElement == null)
            {
                return;
            }

            // Only boxed int is accepted; other numeric types are reported rather than converted.
            if (!(lElement is int))
            {
                lResult.LogError($"Value cannot be casted into a int");
                return;
            }

            var valueCast = (int) lElement;

            // The bound is inclusive: LteInt(10) accepts 10 and rejects 11.
            if (valueCast > m_LteValue)
            {
                lResult.LogError($"Value must be less than or equal to {m_LteValue}, is {valueCast}");
            }
        }
    }
}
