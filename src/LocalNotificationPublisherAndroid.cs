/*
 * Schedules and cancels Android local notifications, keyed by the ID's integer form, through one
 * static system shared by all instances. It does nothing unless the user is registered for local
 * notifications.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public sealed class LocalNotificationPublisherAndroid : LocalNotificationPublisher
{
    #region Methods

    public override void Cancel(LocalNotificationID lNotificationID)
    {
        if (!SingletonMonoBehaviour<User>.Instance.IsRegisteredForLocalNotifications)
        {
            return;
        }

        m_NotificationSystem.CancelNotification(lNotificationID.IntegerID);
    }

    public override bool Publish(LocalNotificationID lNotifcationID, string lAlert, string lMessage, DateTime lFireDate)
    {
        if (!SingletonMonoBehaviour<User>.Instance.IsRegisteredForLocalNotifications)
        {
            return false;
        }

        // lFireDate from LongBreakLocalNotification is UTC while other callers may pass local time, so
        // both sides are compared in universal time.
        TimeSpan timeTillFire = lFireDate.ToUniversalTime().Subtract(DateTime.UtcNow);
        
        // The delay is passed in whole minutes, and the cast truncates: 90.9 minutes becomes 90. A
        // fire date in the past gives a negative delay.
        m_NotificationSystem.ScheduleNotification(lNotifcationID.IntegerID, (int)timeTillFire.TotalMinutes, lMessage);

        return true;
    }

	#endregion

	#region Members

	private static LocalNotificationSystemAndroid m_NotificationSystem = new LocalNotificationSystemAndroid();
	
	#endregion
}
