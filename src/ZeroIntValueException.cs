/*
 * Signals an int that must not be zero, naming the variable and optionally chaining an inner
 * exception.
 */
using System;

public class ZeroIntValueException : Exception
{
	public ZeroIntValueException()
	{
	}

	public ZeroIntValueException(string lIntVariableName)
		: base("Int value is zero: " + lIntVariableName)
	{
	}

	public ZeroIntValueException(string lIntVariableName, Exception inner)
		: base("Int value is zero: " + lIntVariableName, inner)
	{
	}

}
