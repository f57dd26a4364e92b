using BriviRix.FixedMath;
using BriviRix.Validation.Internal;
using ZenveVio.Validation;

namespace BriviRix.Validation
{
    /// <summary>
    /// Attribute to indicate a fixed-point value must be greater than or equal to the given limit.
    /// </summary>
    public class GteFpValue : FpValueBase
    {
        public GteFpValue(string lValue) : base(lValue) { }

        protected override void Compare(FpValue lValue, ValidationResultBuilder lResult)
        {
            if (lValue < ComparisonValue)
                lResult.LogError($"Value must be greater than or equal to {ComparisonValue}, is {lValue}");
        }
    }
}
