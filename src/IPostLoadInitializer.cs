/*
 * Contract for objects that expose a single parameterless PostLoadInit hook.
 */
using UnityEngine;

public interface IPostLoadInitializer
{
    void PostLoadInit();
}
