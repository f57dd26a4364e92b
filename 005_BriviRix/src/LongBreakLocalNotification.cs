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

    public LocalNotificationID OnPublish(LocalNotificationPublisher lPublisher)
    {
        // The fire time counts from the game's UTC clock, m_DaysToNotify days ahead.
        System.DateTime time = SingletonMonoBehaviour<GameController>.Instance.UtcNow.AddDays(m_DaysToNotify);

        // A fixed id means publishing again reuses the same notification id.
        LocalNotificationID notificationID  = new LocalNotificationID("The Long Break");
        string message                      = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_LongBreak);
        lPublisher.Publish(notificationID, "Come back!", message, time);

        return notificationID;
    }

    #endregion

    #region Members

    [SerializeField]
    [Tooltip("How many days to notify the player to come back to the game")]
    private int m_DaysToNotify = 3;

    #endregion
}
