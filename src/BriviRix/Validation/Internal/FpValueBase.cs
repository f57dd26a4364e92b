/*
 * Serves as the base for validation attributes that check an FpValue element against a value given
 * as decimal text. The constructor parses that text once. ValidateElement logs an error when
 * parsing failed or the element is not an FpValue, ignores null elements, and otherwise passes the
 * value to the subclass's Compare.
 */
using BriviRix.FixedMath;
using ZenveVio.Validation;

namespace BriviRix.Validation.Internal
{
    public abstract class FpValueBase : ValidationAttributeIEnumerable
    {
        #region Construction
        protected FpValueBase(string lValue)
        {
            try
            {
                m_ComparisonValue = new FpValue(lValue);
            }
            catch
            {
                // Any parse exception is swallowed here. m_Parsed starts true from its
                // initializer, and ComparisonValue keeps its default of zero.
                m_Parsed = false;
            }
        }
        #endregion

        #region Properties
        public FpValue ComparisonValue { get { return m_ComparisonValue; } }
        public bool Parsed { get { return m_Parsed; } }
        #endregion

        #region Implementation methods
        protected abstract void Compare(FpValue lValue, ValidationResultBuilder lResult);
        #endregion
        #region Overrides
        public override void ValidateElement(object lElement, ValidationResultBuilder lResult)
        {
            if (!m_Parsed)
            {
                lResult.LogError("Cannot parse validation check value.");
                return;
            }

            if (lElement == null)
                return;

            if (!(lElement is FpValue))
            {
                lResult.LogError("Value cannot be casted into a FpValue");
                return;
            }

            FpValue lValue = (FpValue) lElement;

            Compare(lValue, lResult);
        } 
        #endregion

        #region Privates
        private readonly bool m_Parsed = true;
        private readonly FpValue m_ComparisonValue;
        #endregion
    }
}
