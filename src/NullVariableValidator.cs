/*
 * Throws NullReferenceException naming the variable when the value is null; otherwise returns
 * true.
 */
using System;

public class NullVariableValidator : StaticDataVariableValidator
{
	public override bool Validate(object lVariableToValidate, string lVariableName)
	{
		if(lVariableToValidate == null)
		{
			throw new NullReferenceException("Variable is null: " + lVariableName);
		}
		return true;
	}
	
}
