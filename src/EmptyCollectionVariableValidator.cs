/*
 * Throws EmptyCollectionException naming the variable when the collection has no items; otherwise
 * returns true, so false is never returned.
 */
using System.Collections;

public class EmptyCollectionVariableValidator : StaticDataVariableValidator<ICollection>
{
    public override bool Validate(ICollection lVariableToValidate, string lVariableName)
    {
        if (lVariableToValidate.Count == 0)
        {
            throw new EmptyCollectionException(lVariableName);
        }
        return true;
    }
}
