/*
 * Signals an empty collection; the named constructors put the variable name after "Collection is
 * empty: " and can chain an inner exception.
 */
using System;

public class EmptyCollectionException : Exception
{
    public EmptyCollectionException()
    {
    }

    public EmptyCollectionException(string lCollectionVariableName)
        : base("Collection is empty: " + lCollectionVariableName)
    {
    }

    public EmptyCollectionException(string lCollectionVariableName, Exception inner)
        : base("Collection is empty: " + lCollectionVariableName, inner)
    {
    }
}
