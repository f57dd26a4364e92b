/// <summary>
/// Throws ZeroIntValueException only for exactly 0; any other int returns true.
/// </summary>
public class ZeroIntValueVariableValidator : StaticDataVariableValidator<int>
{
	public override bool Validate(int lVariableToValidate, string lVariableName)
	{
		if (lVariableToValidate == 0)
		{
			throw new ZeroIntValueException(lVariableName);
		}
		return true;
	}

}
