/// <summary>
/// The object-typed base lets validators be called without knowing their type; the generic subclass
/// casts and forwards to a typed Validate.
/// </summary>
public abstract class StaticDataVariableValidator
{
    public abstract bool Validate(object lVariableToValidate, string lVariableName);

}

public abstract class StaticDataVariableValidator<T> : StaticDataVariableValidator
{
    public override bool Validate(object lVariableToValidate, string lVariableName)
    {
        // A value of the wrong type makes this cast throw InvalidCastException.
        return Validate((T)lVariableToValidate, lVariableName);
    }
    public abstract bool Validate(T lVariableToValidate, string lVariableName);
}
