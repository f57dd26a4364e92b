#pragma warning disable 0114

using UnityEngine;

public interface IDataStore
{
    /// <summary>
    /// Number of items the store currently holds.
    /// </summary>
    int ItemCount { get; }
}

/// <summary>
/// A data store holding items of type I.
/// </summary>
public interface IDataStore<I> : IDataStore
{
}
