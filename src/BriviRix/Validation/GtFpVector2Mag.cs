/*
 * Validates that each element given to ValidateElement is an FpVector2 whose magnitude exceeds a
 * limit parsed once from the constructor's string. Null elements pass; other types and magnitudes
 * at or below the limit add an error to the result builder.
 */
using BriviRix.FixedMath;
using ZenveVio.Validation;

namespace BriviRix.Validation
{
    /// <summary>
    /// Attribute to indicate a fixed-point vector's magnitude must be greater than the given limit.
    /// </summary>
    public class GtFpVector2Mag : ValidationAttributeIEnumerable
    {
        private readonly FpValue m_GtValue;

        public GtFpVector2Mag(string lValue)
        {
            m_GtValue = new FpValue(lValue);
        }

        public override void ValidateElement(object lElement, ValidationResultBuilder lResult)
        {
            if (lElement == null)
                return;

            if (!(lElement is FpVector2))
            {
                lResult.LogError("Value cannot be casted into a FpVector2");
                return;
            }

            FpValue lMagnitude = ((FpVector2)lElement).magnitude;

            // Equality fails: with a limit of 1, a magnitude of exactly 1 is rejected.
            if (lMagnitude <= m_GtValue)
                lResult.LogError($"Magnitude must be greater than {m_GtValue}, is {lMagnitude}");
        }
    }
}
