/*
 * Base for a command whose Execute returns false for the first lFrameToExecute calls, then runs
 * OnExecute on every later call. With 2, the third call runs it, and its result tells CommandQueue
 * whether to drop the command.
 */
using UnityEngine;

public abstract class FrameDelayCommand<T> : ICommand
{
    int m_CurrentFrameCount;
    int m_FrameToExecute;
    T   m_ObjectRef;

    public FrameDelayCommand(T lObjectRef, int lFrameToExecute)
    {
        m_FrameToExecute = lFrameToExecute;
        m_ObjectRef = lObjectRef;
    }

    public bool Execute()
    {
        if( m_CurrentFrameCount >= m_FrameToExecute ) return OnExecute();

        m_CurrentFrameCount++;
        return false;
    }

    protected T ObjectRef { get{ return m_ObjectRef; } }

    public abstract bool OnExecute();
    public abstract void Cancel();
}
