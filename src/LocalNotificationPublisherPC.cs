/*
 * Does no scheduling or cancelling. Publish returns false when the user is not registered for
 * local notifications and true otherwise.
 */
using Newtonsoft.Json;
using System;

public sealed class LocalNotificationPublisherPC : LocalNotificationPublisher
{
    #region Methods

    public override void Cancel(LocalNotificationID lNotificationID)
    {
        if (!SingletonMonoBehaviour<User>.Instance.IsRegisteredForLocalNotifications)
        {
            return;
        }        
    }

    public override bool Publish(LocalNotificationID lNotificationID, string lAlert, string lMessage, DateTime lFireDate)
    {
        if (!SingletonMonoBehaviour<User>.Instance.IsRegisteredForLocalNotifications)
        {
            return false;
        }

        return true;
    }

    #endregion
}
