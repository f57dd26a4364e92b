/*
 * Signals a value that failed a greater-than check; the message embeds the variable name, the
 * checked value and the compare value through their ToString results, and can chain an inner
 * exception.
 */
using System;

    public class GreaterThanValueException<T> : Exception where T : IComparable
    {
        public GreaterThanValueException()
        {
        }

        public GreaterThanValueException(string lVariableName, T lValue, T lCompareValue)
            : base(lVariableName + " is lower than compare value. Expected " + lValue.ToString() + " > " + lCompareValue.ToString())
        {
        }

        public GreaterThanValueException(string lVariableName, T lValue, T lCompareValue, Exception inner)
            : base(lVariableName + " is lower than compare value. Expected " + lValue.ToString() + " > " + lCompareValue.ToString(), inner)
        {
        }
    }
