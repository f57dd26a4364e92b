/*
 * Base class for platform notification publishers: Register runs the OnRegister hook, CancelAll
 * does nothing by default, and subclasses implement Publish and Cancel.
 */
using System;
using UnityEngine;

public abstract class LocalNotificationPublisher
{
    #region Methods

    public void Register()
    {
        OnRegister();
    }

    public virtual void CancelAll()
    {

    }
    
    #endregion

    #region Virutal

    protected virtual void OnRegister()
    {

    }

    #endregion

    #region Abstract

    public abstract bool Publish(LocalNotificationID lNotificationID, string lAlert, string lMessage, DateTime lFireDate);

    public abstract void Cancel(LocalNotificationID lNotificationID);

    #endregion
}
