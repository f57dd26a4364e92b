/*
 * Contract for types that supply an enumerable of Notification objects to schedule locally.
 */
#pragma warning disable 0114

using System.Collections.Generic;
using UnityEngine;

public interface ILocalNotificationPublishable
{
    IEnumerable<Notification> ScheduleLocalNotifications();
}
