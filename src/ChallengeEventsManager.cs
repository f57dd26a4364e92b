/*
 * Keeps a queue of timed challenge events received as GSData and selects one of them: the first
 * event whose time range is running now, or else the first upcoming one. It also reports to
 * subscribers whether the player has already seen the selected event. UpdateChallengeEventsData
 * rebuilds the queue, and Update polls every frame so that the choice is redone when the selected
 * event starts or ends. Subscribers receive a completion callback, which stores the current event
 * id in user settings so the event is not flagged as new again. The class also schedules local
 * notifications for each queued event and passes event-level currency changes on to the profile
 * icon widgets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using ZenveVio;
using AdvancedInspector;

[System.Serializable]
[AdvancedInspector.AdvancedInspector(true, true)]
public class ChallengeEventsManager : SingletonMonoBehaviour<ChallengeEventsManager>, ILocalNotificationPublishable
{

    /// <summary>
    /// Settings key that holds the id of the last current event the player acknowledged.
    /// UpdateChallengeEvents compares this stored id with the selected event's id.
    /// </summary>
    private const string CHALLENGE_EVENTS = "ChallengeEvents";

    /// <summary>
    /// Each entry whose EventName equals the selected event's EventName is sent to the event UI, so
    /// duplicate names produce more than one call.
    /// </summary>
    [SerializeField]
    [Expandable(true)]
    private EventCustomisation[] m_Customisation;

    /// <summary>
    /// Indexed by event level minus one, clamped to the array bounds, in UpdateEventUI.
    /// </summary>
    [SerializeField]
    private GameObject[] m_EventProfileIconPrefabs;

    /// <summary>
    /// Null until UpdateChallengeEventsData first runs. While it is null or empty,
    /// UpdateChallengeEvents does nothing.
    /// </summary>
    private List<ChallengeEventsData> m_EventQueue;

    /// <summary>
    /// Set when the current event's id differs from the stored setting, and cleared by
    /// ChangeCompleteCallback.
    /// </summary>
    private bool m_IsNewEvent = false;

    private string m_LastChallengeEventId = null;

    /// <summary>
    /// The selected event. m_State says whether it is running or upcoming, and CurrentEvent and
    /// NextEvent expose it only under the matching state.
    /// </summary>
    private ChallengeEventsData m_EventData;
    private eChallengeEventsState m_State;


    private static event Action<bool, Action> m_OnChallengeEventsChanged;
    public static event Action<bool, Action> OnChallengeEventsChanged
    {
        add
        {
            // Removing the handler before adding it keeps any handler subscribed at most once.
            // Removing a delegate that is not present has no effect.
            m_OnChallengeEventsChanged -= value;
            m_OnChallengeEventsChanged += value;
        }
        remove
        {
            m_OnChallengeEventsChanged -= value;
        }
    }
    public ChallengeEventsData CurrentEvent
    {
        get { return (m_State == eChallengeEventsState.Current) ? m_EventData : null; }
    }

    public ChallengeEventsData NextEvent
    {
        get { return (m_State == eChallengeEventsState.Next) ? m_EventData : null; }
    }

    public string LastEventID
    {
        get { return m_LastChallengeEventId; }
    }

    /// <summary>
    /// Pushes the current event level at once, with overwrite false, so the icons show it before
    /// any currency change arrives.
    /// </summary>
    public void Init()
    {
        Currency lCurrencyData = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.EVENTLEVEL);
        lCurrencyData.OnCurrencyUpdate += OnEventLevelUpdate;
        OnEventLevelUpdate(lCurrencyData.CurrentAmount, false);

        LocalNotificationManager.Instance.Register(this);
    }

    /// <summary>
    /// A Current event that has left its range, or a Next event that has entered it, triggers a new
    /// selection. With no event selected, for example when every queued event is over, nothing
    /// happens.
    /// </summary>
    public void Update()
    {
        if (m_EventData != null)
        {
            switch (m_State)
            {
                case eChallengeEventsState.Current:
                    if (!m_EventData.InRange())
                    {
                        UpdateChallengeEvents();
                    }
                    break;
                case eChallengeEventsState.Next:
                    if (m_EventData.InRange())
                    {
                        UpdateChallengeEvents();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces the queue rather than merging into it. When lData is null the queue stays empty and
    /// no selection runs, so the previously selected event remains.
    /// </summary>
    public void UpdateChallengeEventsData(string lLastChallengeEventId, List<GSData> lData)
    {
        m_EventQueue = new List<ChallengeEventsData>();
        m_IsNewEvent = false;

        m_LastChallengeEventId = lLastChallengeEventId;
        if (lData != null)
        {
            for (int i = 0; i < lData.Count; i++)
            {
                ChallengeEventsData lEvent = BigDataUtils.DeSerialiseObject<ChallengeEventsData>(lData[i].JSON);
                // Each event is initialised before InRange or StartTime is read from it.
                lEvent.Init();
                m_EventQueue.Add(lEvent);
            }

            UpdateChallengeEvents();
        }
    }

    public void ChallengeStarted(string lChallengeName)
    {
        m_LastChallengeEventId = lChallengeName;
    }

    /// <summary>
    /// Queue order decides the choice, not time order. For a queue [A ended, B running, C future],
    /// B becomes Current. With [A ended, C future], C becomes Next. If nothing matches, m_EventData
    /// stays null and the UI call does nothing, but subscribers are still notified with false.
    /// </summary>
    public void UpdateChallengeEvents()
    {
        if (m_EventQueue != null && m_EventQueue.Count > 0)
        {
            m_EventData = null;
            m_IsNewEvent = false;

            for (int i = 0; i < m_EventQueue.Count; i++)
            {
                if (m_EventQueue[i].InRange())
                {
                    m_State = eChallengeEventsState.Current;
                    m_EventData = m_EventQueue[i];
                    break;
                }
            }

            if (m_EventData != null)
            {
                string lSettingsData = string.Empty;

                // An event counts as new whenever its id differs from the stored setting. An
                // upcoming event is never flagged as new.
                User.Instance.GetSetting(CHALLENGE_EVENTS, out lSettingsData);

                if (m_EventData.GetChallengeEventId != lSettingsData)
                {
                    m_IsNewEvent = true;
                }
            }
            else
            {
                DateTime lNow = GameController.Instance.UtcNow;
                for (int i = 0; i < m_EventQueue.Count; i++)
                {
                    if (lNow < m_EventQueue[i].StartTime)
                    {
                        m_State = eChallengeEventsState.Next;
                        m_EventData = m_EventQueue[i];
                        break;
                    }
                }
            }

            // The UI is refreshed before subscribers are notified.
            UpdateChallengeEventUI(m_EventData);

            if (m_OnChallengeEventsChanged != null)
            {
                // Subscribers get the new-event flag and a callback to invoke once they have
                // handled the change. The callback marks the event as seen.
                m_OnChallengeEventsChanged(m_IsNewEvent, ChangeCompleteCallback);
            }
        }
    }

    /// <summary>
    /// Stores only a running event's id, so the next reselection does not flag it as new. When the
    /// selected event is upcoming, nothing is stored.
    /// </summary>
    private void ChangeCompleteCallback()
    {
        if (CurrentEvent != null)
        {
            User.Instance.SetSetting(CHALLENGE_EVENTS, CurrentEvent.GetChallengeEventId);
        }

        m_IsNewEvent = false;
    }

    enum eChallengeEventsState
    {
        Current,
        Next
    }



    #region Local Notification Functionality

    /// <summary>
    /// The offset of the device clock from the game's UTC clock converts each event time to device
    /// local time. For example, if the device is two hours ahead, a 10:00 start fires at 12:00
    /// local. Notifications are yielded lazily, so the queue is read during enumeration, and only
    /// times still in the future produce one.
    /// </summary>
    public IEnumerable<Notification> ScheduleLocalNotifications()
    {
        DateTime lNow = GameController.Instance.UtcNow;

        TimeSpan lTimeDifference = DateTime.Now - lNow;

        ChallengeEventsData lChallengeEventsData = null;
        for (int i = 0; i < m_EventQueue.Count; ++i)
        {
            lChallengeEventsData = m_EventQueue[i];

            //Event Start
            if (lNow < lChallengeEventsData.StartTime)
            {
                yield return NewNotification(
                    lChallengeEventsData.GetChallengeEventId + "S",
                    LocalisationManager.Instance.GetLocalisation(LocalisationEnum.NotificationTitle_Event_Started),
                    LocalisationManager.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_Event_Started),
                    lChallengeEventsData.StartTime + lTimeDifference
                    );
            }

            //Event Reminders
            System.DateTime lRunningDate = lChallengeEventsData.StartTime.AddDays(1.0f);
            // Reminder numbering counts only the reminders actually yielded, so R1 is the first
            // future reminder and not the first day.
            int lIdIndex = 1;
            // Reminders fall every 24 hours from one day after the start, strictly before the
            // day-before-end time. For a start on day 0 and an end on day 5, reminders fire on
            // days 1, 2 and 3, and day 4 gets the "M" notification instead.
            while (lRunningDate < lChallengeEventsData.EndTime.AddDays(-1.0f))
            {
                if (lNow < lRunningDate)
                {
                    yield return NewNotification(
                        lChallengeEventsData.GetChallengeEventId + "R" + lIdIndex,
                        LocalisationManager.Instance.GetLocalisation(LocalisationEnum.NotificationTitle_Event_Reminder),
                        LocalisationManager.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_Event_Reminder),
                        lRunningDate + lTimeDifference
                        );
                    ++lIdIndex;
                }

                lRunningDate = lRunningDate.AddDays(1.0f);
            }

            //Event Ending
            if (lNow < lChallengeEventsData.EndTime.AddDays(-1.0f))
            {
                yield return NewNotification(
                    lChallengeEventsData.GetChallengeEventId + "M",
                    LocalisationManager.Instance.GetLocalisation(LocalisationEnum.NotificationTitle_Event_Ending),
                    LocalisationManager.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_Event_Ending),
                    lChallengeEventsData.EndTime.AddDays(-1.0f) + lTimeDifference
                    );
            }

            if (lNow < lChallengeEventsData.EndTime)
            {
                yield return NewNotification(
                lChallengeEventsData.GetChallengeEventId + "E",
                    LocalisationManager.Instance.GetLocalisation(LocalisationEnum.NotificationTitle_Event_Finished),
                    LocalisationManager.Instance.GetLocalisation(LocalisationEnum.NotificationMsg_Event_Finished),
                    lChallengeEventsData.EndTime + lTimeDifference);
            }
        }

    }

    private Notification NewNotification(string lID, string lAlert, string lMessage, DateTime lFireDate)
    {
        return new Notification(lID, lAlert, lMessage, lFireDate, Notification.DateAdjustmentType.AdjustForward, Notification.NotificationProfiles.Events);
    }
    #endregion

    #region Callback Functions

    /// <summary>
    /// Updates the current challenge event user interface.
    /// </summary>
    /// <param name="lChallengeEventsData">L challenge events data.</param>
    private void UpdateChallengeEventUI(ChallengeEventsData lChallengeEventsData)
    {
        if (lChallengeEventsData != null)
        {
            GameObject lUIGameObject = NGUITools.GetRoot(UI.Instance.gameObject);
            lUIGameObject
                .UnknownReceiver<ChallengeEventsUI>((ChallengeEventsUI lReciver) =>
                {
                    if (lReciver != null)
                    {
                        for (int i = 0; i < m_Customisation.Length; ++i)
                        {
                            if (m_Customisation[i].EventName == lChallengeEventsData.EventName)
                            {
                                lReciver.OnChallengeEventsUpdateUI(m_Customisation[i], lChallengeEventsData.EventName);
                            }
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Updates with overwrite set are ignored.
    /// </summary>
    void OnEventLevelUpdate(int lAmount, bool lOverwrite)
    {
        if (!lOverwrite)
            UpdateEventUI(lAmount, false);
    }

    /// <summary>
    /// Level 0 clears the icon. Any other level maps to index level minus one, clamped to the
    /// array. With three prefabs, level 1 gives index 0 and level 5 gives index 2. lOpponent picks
    /// which icons respond.
    /// </summary>
    public void UpdateEventUI(int lAmount, bool lOpponent)
    {
        GameObject lUIGameObject = NGUITools.GetRoot(UI.Instance.gameObject);
        if (lAmount == 0)
        {
            lUIGameObject.UnknownReceiver<ChallengeEventsProfileIcon>((ChallengeEventsProfileIcon lReciver) =>
            {
                if (lReciver != null)
                {
                    lReciver.OnChallengeEventsUpdateUI(null, lOpponent);
                }
            });
        }
        else
        {
            lAmount = Mathf.Clamp(lAmount - 1, 0, m_EventProfileIconPrefabs.Length - 1);
            lUIGameObject.UnknownReceiver<ChallengeEventsProfileIcon>((ChallengeEventsProfileIcon lReciver) =>
            {
                if (lReciver != null)
                {
                    lReciver.OnChallengeEventsUpdateUI(m_EventProfileIconPrefabs[lAmount], lOpponent);
                }
            });
        }
    }

    #endregion
}
