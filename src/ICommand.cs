/*
 * Command contract whose Execute returns a bool result and which can be cancelled.
 */
using UnityEngine;

public interface ICommand
{
    bool Execute();
    void Cancel();
}
