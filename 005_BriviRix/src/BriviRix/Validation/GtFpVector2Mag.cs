using BriviRix.FixedMath;
using ZenveVio.Validation;

namespace BriviRix.Validation
{
    /// <summary>
    /// The FpVector2's magnitude must be greater than the given limit.
    /// </summary>
    public class GtFpVector2Mag : ValidationAttributeIEnumerable
    {
        private readonly bool m_Parsed = true;
        private readonly FpValue m_ComparisonValue;

        public GtFpVector2Mag(string lValue)
        {
            try
            {
                m_ComparisonValue = new FpValue(lValue);
            }
            catch
            {
                m_Parsed = false;
            }
        }

        public override void ValidateElement(object lElement, ValidationResultBuilder lResult)
        {
            if (!m_Parsed)
            {
                lResult.LogError("Cannot parse validation check value.");
                return;
            }

            if (lElement == null)
                return;

            if (!(lElement is FpVector2))
            {
                lResult.LogError("Value cannot be casted into a FpVector2");
                return;
            }

            FpValue lMagnitude = ((FpVector2)lElement).magnitude;
            if (lMagnitude <= m_ComparisonValue)
            {
                lResult.LogError("Magnitude " + lMagnitude + " must be greater than " + m_ComparisonValue);
            }
        }
    }
}
