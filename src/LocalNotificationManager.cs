/*
 * Singleton that collects notification publishers and schedules their notifications with
 * UTNotifications when the app suspends. Init runs from Start or PostLoadInit but does its work
 * only once. It initialises the UTNotifications manager, gives Android channels localised names,
 * and hooks the received and clicked callbacks that log metrics. Publishers join through Register,
 * and OnSuspend enumerates each of them, scheduling every notification it yields. The registration
 * flag lives on User: TryAskForPermission shows a yes/no prompt at most once per 24 hours after
 * the first-run sequence, and the prompt's callback sets that flag.
 */
using AdvancedInspector;    
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UTNotifications;
using BrivaRo.Metrics;

[AdvancedInspector]
public class LocalNotificationManager : SingletonMonoBehaviour<LocalNotificationManager>, IPostLoadInitializer, ISuspendable
{
    [SerializeField]
    private FTUXRequest m_FTUXRequest_FirstRunComplete;

    #region Data
    /// <summary>
    /// First hour at which a non-immediate notification may fire; Notification.MakeDateAcceptable
    /// reads it through the property.
    /// </summary>
    [SerializeField]
    private int m_AcceptableStartHour;
    public int AcceptableStartHour
    {
        get { return m_AcceptableStartHour; }
    }

    /// <summary>
    /// With the defaults of start 0 and end 24, no fire time is ever moved, because DateTime.Hour
    /// only runs from 0 to 23.
    /// </summary>
    [SerializeField]
    private int m_AcceptableEndHour = 24;
    public int AcceptableEndHour
    {
        get { return m_AcceptableEndHour; }
    }

    private const int NEXT_ASK_TIME_HOURS = 24; //< How often should we remind the player about this serivce when they have opted out of it

    private bool m_IsPaused = false;
    /// <summary>
    /// Set at the end of Init. It stops the UTNotifications setup and handler subscription from
    /// repeating, and suspends before setup schedule nothing.
    /// </summary>
    private bool m_IsInitiailised = false;
    #endregion
    #region Interface
    /// <summary>
    /// Publishers in registration order; Register skips duplicates, so each publisher is asked once
    /// per suspend.
    /// </summary>
    List<ILocalNotificationPublishable> m_PublishableList = new List<ILocalNotificationPublishable>();
    #endregion
    #region Components
    private UTNotifications.Manager m_Manager;
    #endregion

    #region Unity

    void Start()
    {
        // PostLoadInit also calls Init; whichever runs first does the setup, and the later call
        // returns at once.
        Init();

        SuspensionController.Instance.Register(this);
    }

    #endregion

    #region Public
    public void TryAskForPermission(LocalisationEnum lLocalisationEnum)
    {
        // All three must hold: the first-run sequence is complete, the user is not yet registered,
        // and the stored next-ask time has passed.
        if (m_FTUXRequest_FirstRunComplete.IsSequenceComplete
            && !User.Instance.IsRegisteredForLocalNotifications
            && IsItTimeToAsk())
        {
            // The next ask time is moved 24 hours ahead before the prompt shows, so a declined
            // prompt cannot come back within that day.
            SetNextAskTimeAndSave();
            GenericMessage lGeneric = UI.Instance.GetScreen<GenericMessage>();
            lGeneric.DisplayYesNoMessage(
                LocalisationManager.Instance.GetLocalisation(lLocalisationEnum),
                () => RegisterDeviceForLocalNotifications(),
                null,
                null,
                false);
        }
    }

    public void Register(ILocalNotificationPublishable lPublishable)
    {
        if (!m_PublishableList.Contains(lPublishable))
        {
            m_PublishableList.Add(lPublishable);
        }
    }

    public void UnRegister(ILocalNotificationPublishable lPublishable)
    {
        m_PublishableList.Remove(lPublishable);
    }
    #endregion
    #region Internal
    private bool IsItTimeToAsk()
    {
        long lUtcNowTimestamp = GameController.Instance.UtcNowTimestamp;
        // Strictly greater, so the ask is allowed only once the current timestamp has passed the
        // value SetNextAskTimeAndSave stored.
        return lUtcNowTimestamp > User.Instance.NextLocalNotificationAskTime;
    }

    private void SetNextAskTimeAndSave()
    {
        DateTime lNextAskTime = GameController.Instance.UtcNow.AddHours(NEXT_ASK_TIME_HOURS);
        User.Instance.NextLocalNotificationAskTime = GSTime.Convert(lNextAskTime);
    }

    public void RegisterDeviceForLocalNotifications()
    {
        User.Instance.IsRegisteredForLocalNotifications = true;
    }

    public void ToggleLocalNotifications()
    {
        // Flips the flag that TryAskForPermission checks, so switching it off makes the prompt
        // eligible again once the ask time passes.
        User.Instance.IsRegisteredForLocalNotifications = !User.Instance.IsRegisteredForLocalNotifications;
    }

    private void NotifyPublishables()
    {
        int lPublishablesCount = m_PublishableList.Count;
        // The count is read before looping, so a publisher added during this pass is not visited
        // until the next suspend.
        for (int i = 0; i < lPublishablesCount; i++)
        {
            ILocalNotificationPublishable lCurrPublishable = m_PublishableList[i];
            TryPublishSingleNotification(lCurrPublishable);
        }
    }

    private void TryPublishSingleNotification(ILocalNotificationPublishable lPublishable)
    {
        // The sequence may be lazy, as in DelayedLocalNotifications, so each notification is built
        // only as this loop pulls it.
        IEnumerable<Notification> lEnum = lPublishable.ScheduleLocalNotifications();
        foreach(Notification lCurrNotification in lEnum)
        {
            lCurrNotification.Schedule();
        }
    }
    #endregion
    #region Initialisation
    public void PostLoadInit()
    {
        Init();
    }

    private void Init()
    {
        if (!m_IsInitiailised)
        {
            m_Manager = UTNotifications.Manager.Instance;

            m_Manager.Initialize(true, 0, false);

            // Keys are lower-cased profile enum names, the same form Notification.Schedule passes
            // as its channel, so only UTNotifications profiles with those names get a localised
            // Android channel name and the others keep theirs.
            var lChannelLocalisationLookup = new Dictionary<string, LocalisationEnum>()
            {
                { Notification.NotificationProfiles.Events.ToString().ToLower(), LocalisationEnum.NotificationChannelAndroid_Events },
                { Notification.NotificationProfiles.CardPacks.ToString().ToLower(), LocalisationEnum.NotificationChannelAndroid_CardPacks },
                { Notification.NotificationProfiles.Friendlies.ToString().ToLower(), LocalisationEnum.NotificationChannelAndroid_Friendlies },
                { Notification.NotificationProfiles.Default.ToString().ToLower(), LocalisationEnum.NotificationChannelAndroid_Misc },
            };

            for (int i = 0; i < UTNotifications.Settings.Instance.NotificationProfiles.Count; i++)
            {
                UTNotifications.Settings.NotificationProfile lCurrProfile = UTNotifications.Settings.Instance.NotificationProfiles[i];
                if (lChannelLocalisationLookup.ContainsKey(lCurrProfile.profileName))
                {
                    lCurrProfile.androidChannelName = LocalisationManager.Instance.GetLocalisation(lChannelLocalisationLookup[lCurrProfile.profileName]);
                }
            }

            // Subscribed only inside the once-only block, so each handler is attached a single
            // time.
            m_Manager.OnNotificationClicked += NotificationClicked;
            m_Manager.OnNotificationsReceived += NotificationsReceived;

            m_IsInitiailised = true;
        }
    }
    #endregion
    #region Android

    private void NotificationsReceived(IList<ReceivedNotification> lReceivedNotifications)
    {
        foreach(ReceivedNotification lCurrNotification in lReceivedNotifications)
        {
            string lMetricMessage = lCurrNotification.id.ToString(); //< If we dont have a key send out a message with the notification id;
            // Uses the metric key that Notification.Schedule adds to user data; a notification
            // with no user data, or without that key, falls back to its numeric id.
            if (lCurrNotification.userData != null && lCurrNotification.userData.ContainsKey(Notification.METRIC_USER_DATA_KEY))
            {
                lMetricMessage = lCurrNotification.userData[Notification.METRIC_USER_DATA_KEY];
            }

            Debug.Log(string.Format("[LocalNotifications] Manager: Displayed Local Notification Key ({0})", lMetricMessage));

            FenmevoMetrics.Instance.LogLocalNotificationDisplayed(lMetricMessage);
        }
    }

    private void NotificationClicked(ReceivedNotification lNotification)
    {
        string lMetricMessage = lNotification.id.ToString(); //< If we dont have a key send out a message with the notification id;
        // Same key lookup as NotificationsReceived, but this logs an opened event for the single
        // notification that was clicked.
        if(lNotification.userData != null && lNotification.userData.ContainsKey(Notification.METRIC_USER_DATA_KEY))
        {
            lMetricMessage = lNotification.userData[Notification.METRIC_USER_DATA_KEY];
        }

        Debug.Log(string.Format("[LocalNotifications] Manager: User Pressed Local Notification Key ({0})", lMetricMessage));

        FenmevoMetrics.Instance.LogLocalNotificationOpened(lMetricMessage);
    }

    #endregion
    #region Suspension
    public void OnSuspend(bool lFullSuspend)
	{
        Debug.Log(string.Format("[LocalNotifications] Manager: OnSuspend m_IsInitiailised = {0} and lFullSuspend = {1} ", m_IsInitiailised, lFullSuspend));
        // Scheduling happens only here, for full and partial suspends alike, and only once Init
        // has run.
        if(m_IsInitiailised)
        {
            DoLocalNotifications();
        }
    }

    [Inspect]
    private void DoLocalNotifications()
    {
        NotifyPublishables();
    }

    public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart)
	{
		// Resume only logs; it does not touch anything scheduled on suspend.
		Debug.Log("[LocalNotifications] OnResume event recieved ");
    }

    #endregion
}
