/// <summary>
/// Throws ZeroFloatValueException when MathUtil.FloatEqual judges the value equal to zero;
/// otherwise returns true.
/// </summary>
public class ZeroFloatValueVariableValidator : StaticDataVariableValidator<float>
{
    public override bool Validate(float lVariableToValidate, string lVariableName)
    {
        if (MathUtil.FloatEqual(lVariableToValidate, 0))
        {
            throw new ZeroFloatValueException(lVariableName);
        }
        return true;
    }
}
