/*
 * Abstract base for connection checks: subclasses implement Init, may override Update and
 * PreDestroy, and call Disconnected to raise OnDisconnected, which does nothing when there are no
 * subscribers.
 */
using System;

public abstract class OnlineCheckerBase
{

    #region Interface
    public virtual void PreDestroy()
    {

    }

    public event Action OnDisconnected;

    #endregion

    #region Abstract
    public abstract void Init();
    #endregion

    #region Update
    public virtual void Update()
    {

    }

    protected void Disconnected()
    {
        if (OnDisconnected != null)
            OnDisconnected();
    }
    #endregion

}
