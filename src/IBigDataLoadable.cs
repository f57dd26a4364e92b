/*
 * Loading contract of Load plus a HasLoaded flag; the generic variant adds typed GetData.
 */
using UnityEngine;

public interface IBigDataLoadable
{
    bool HasLoaded { get; }
    void Load();
}

public interface IBigDataLoadable<T> : IBigDataLoadable
{
    T GetData();
}
