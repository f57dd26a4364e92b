using BriviRix.FixedMath;
using BriviRix.Validation.Internal;
using ZenveVio.Validation;

namespace BriviRix.Validation
{
    /// <summary>
    /// The FpValue must be less than or equal to the given limit.
    /// </summary>
    public class LteFpValue : FpValueBase
    {
        public LteFpValue(string lValue) : base(lValue)
        {
        }

        protected override void Compare(FpValue lValue, ValidationResultBuilder lResult)
        {
            if (lValue > ComparisonValue)
            {
                lResult.LogError("Value " + lValue + " must be less than or equal to " + ComparisonValue);
            }
        }
    }
}
