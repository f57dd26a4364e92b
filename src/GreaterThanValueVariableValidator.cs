    /*
     * Checks a value against a stored CompareValue, throwing GreaterThanValueException when it is
     * smaller and returning true otherwise.
     */
    using System;

    public class GreaterThanValueVariableValidator<T> : StaticDataVariableValidator<T> where T : IComparable
    {
        public T CompareValue { get; set; }

        public GreaterThanValueVariableValidator(T lCompareValue)
        {
            CompareValue = lCompareValue;
        }

        public override bool Validate(T lVariableToValidate, string lVariableName)
        {
            // Only a negative CompareTo throws, so with CompareValue 5 a value of 5 passes and 4
            // throws.
            if (lVariableToValidate.CompareTo(CompareValue) < 0)
            {
                throw new GreaterThanValueException<T>(lVariableName, lVariableToValidate, CompareValue);
            }
            return true;
        }
    }
