/*
 * Supplies a configured list of comeback reminders to the local notification manager. On Start the
 * component registers itself with LocalNotificationManager, which later enumerates
 * ScheduleLocalNotifications and schedules what it yields. The method builds one Notification per
 * configured entry, localising its subject and body. It sets the fire date the configured number
 * of days ahead, using the default profile and forward adjustment into accepted hours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DelayedLocalNotifications : MonoBehaviour, ILocalNotificationPublishable
{
    [SerializeField]
    private DelayedNotification[] m_Notifications;

    [Serializable]
    public class DelayedNotification
    {
        [SerializeField, Tooltip("Identifier for metrics")]
        public string m_NotificationId;

        [SerializeField, UILocalisation]
        public string m_MessageSubject;

        [SerializeField, UILocalisation]
        public string m_MessageBody;

        [SerializeField, Tooltip("How many days to notify the player to come back to the game")]
        public int m_DaysToNotify = 3;
    }

    private void Start()
    {
        LocalNotificationManager.Instance.Register(this);
    }

    public IEnumerable<Notification> ScheduleLocalNotifications()
    {
        foreach(var lNotification in m_Notifications)
        {
            // Computed as the loop is enumerated, so the date counts from the moment the manager
            // pulls it, not from Start.
            DateTime lFireDate = DateTime.Now.AddDays(lNotification.m_DaysToNotify);

            var lData = new Notification(
                lNotification.m_NotificationId,
                LocalisationManager.Instance.GetLocalisation(lNotification.m_MessageSubject),
                LocalisationManager.Instance.GetLocalisation(lNotification.m_MessageBody),
                lFireDate,
                Notification.DateAdjustmentType.AdjustForward,
                Notification.NotificationProfiles.Default);

            yield return lData;
        }
    }    
}
