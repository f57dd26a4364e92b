using BriviRix.FixedMath;
using BriviRix.Validation.Internal;
using ZenveVio.Validation;

namespace BriviRix.Validation
{
    /// <summary>
    /// Attribute to indicate a fixed-point value must be less than or equal to the given limit.
    /// </summary>
    public class LteFpValue : FpValueBase
    {
        public LteFpValue(string lValue) : base(lValue) { }

        protected override void Compare(FpValue lValue, ValidationResultBuilder lResult)
        {
            if (lValue > ComparisonValue)
                lResult.LogError($"Value must be less than or equal to {ComparisonValue}, is {lValue}");
        }
    }
}
