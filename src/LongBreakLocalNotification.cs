/*
 * Registers with LocalNotificationManager at Start and, when asked, yields one notification set
 * m_DaysToNotify days after the game controller's UTC clock, carrying a localised message.
 */
using UnityEngine;

public class LongBreakLocalNotification : MonoBehaviour, ILocalNotificationPublishable
{
    #region Methods

    private void Start()
    {
        SingletonMonoBehaviour<LocalNotificationManager>.Instance.Register(this);
    }

    #endregion

    #region ILocalNotificationPublishable

    public System.Collections.Generic.IEnumerable<Notification> ScheduleLocalNotifications()
    {
        // With the default of 3, a request at noon UTC schedules the notification for noon UTC
        // three days later.
        System.DateTime time = SingletonMonoBehaviour<GameController>.Instance.UtcNow.AddDays(m_DaysToNotify);

        // A fixed key means scheduling again reuses the same notification id.
        string message                      = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_LongBreak);
        yield return new Notification("The Long Break", "Come back!", message, time, Notification.DateAdjustmentType.Immediate, Notification.NotificationProfiles.Default);
    }

    #endregion

    #region Members

    [SerializeField]
    [Tooltip("How many days to notify the player to come back to the game")]
    private int m_DaysToNotify = 3;

    #endregion
}
