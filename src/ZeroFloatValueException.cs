/*
 * Signals a float that must not be zero; named constructors prefix "Float value is zero: " and can
 * chain an inner exception.
 */
using System;

public class ZeroFloatValueException : Exception
{
    public ZeroFloatValueException()
    {
    }

    public ZeroFloatValueException(string lFloatVariableName)
        : base("Float value is zero: " + lFloatVariableName)
    {
    }

    public ZeroFloatValueException(string lFloatVariableName, Exception inner)
        : base("Float value is zero: " + lFloatVariableName, inner)
    {
    }

}
