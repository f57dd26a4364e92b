/*
 * Keeps an estimate of the GameSparks server clock as a millisecond offset from the device's UTC
 * clock. The offset and Ping come from a TimeSync log event round trip in TrySync, which runs on
 * enable, on resume or refocus when those flags are set, and on a repeating interval. Once
 * SetSyncChannel supplies a realtime channel, the values come from that channel instead and
 * interval syncing stops. Callers read ServerTimestamp or ServerTime, and static helpers convert
 * between DateTime and epoch milliseconds.
 */
using System;
using UnityEngine;

public class GSTime : MonoBehaviour
{
    public static event Action<GSTime> OnServerTimeUpdated;

    [SerializeField, Tooltip("Interval in seconds to perform sync opperations, if 0, sync will only occur when explicitly called, or triggered from focuus/pause events.")]
    private float m_SyncInterval;

    [SerializeField, Tooltip("If set to true, additional logs will occur to on sync events for debugging purposes.")]
    private bool m_VerboseLogs;

    [SerializeField, Tooltip("If set to true, Interval timer will reset and immediate sycn will be attempted when OnApplicationPause calls on app resume.")]
    private bool m_ResyncOnResume;

    [SerializeField, Tooltip("If set to true, Interval timer will reset and immediate sycn will be attempted when OnApplicationFocus calls on app refocus.")]
    private bool m_ResyncOnRefocus;

    [SerializeField, Tooltip("If set to true, ill immediately sycn if the system datetime changes.")]
    private bool m_DetectDateChange;

    /// <summary>
    /// Milliseconds added to LocalTimestamp to get server time; it stays 0 until a sync or a
    /// channel update sets it.
    /// </summary>
    private long m_ServerTimeDelta;
    /// <summary>
    /// Seconds left until the next interval sync; TrySync resets it only when it sends a request,
    /// so while GameSparks is unavailable a sync is retried every frame once this reaches 0.
    /// </summary>
    private float m_IntervalTimer;
    /// <summary>
    /// Device time at the last sync request or response, compared with the clock in Update to catch
    /// elapsed or changed wall-clock time.
    /// </summary>
    private long m_LastRecordedLocalTimestamp;

    private GSRealtimeChannel m_TimeChannel;

    private static DateTime m_EpochReference = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Estimated one-way delay in milliseconds, taken as half the measured round trip.
    /// </summary>
    public long Ping { get; private set; }

    public long ServerTimestamp 
    {
        get
        {
            // When a channel is set and its doUpdateTimer flag is false, the channel's values are
            // also copied in on each read, not only in Update.
            if (m_TimeChannel != null && !m_TimeChannel.doUpdateTimer)
            {
                UpdateFromTimeChannel();
            }
            return LocalTimestamp + m_ServerTimeDelta;
        }
    }

    public DateTime ServerTime
    {
        get
        {
            return Convert(ServerTimestamp);
        }
    }

    private long LocalTimestamp
    {
        get
        {
            // Device UTC time in whole milliseconds since the Unix epoch.
            return (long) (DateTime.UtcNow - m_EpochReference).TotalMilliseconds;
        }
    }

    private int LocalTimestampDifferenceSeconds
    {
        get
        {
            // The millisecond gap is divided by 1000 as a long, so fractions are dropped before
            // the float floor; 31,999 ms gives 31. Abs makes a clock set backwards count the same
            // as one set forwards.
            return Mathf.Abs(Mathf.FloorToInt((float) ((LocalTimestamp - m_LastRecordedLocalTimestamp) / 1000)));
        }
    }

    private void OnEnable()
    {
        // Recording the clock first gives the drift check in Update a starting point even if
        // TrySync cannot run yet.
        m_LastRecordedLocalTimestamp = LocalTimestamp;
        TrySync();
    }

    private void OnApplicationPause(bool lPaused)
    {
        if (m_ResyncOnResume)
        {
            if (m_VerboseLogs)
            {
                Debug.LogWarning("GSTime.OnApplicationPause called with pause flag: " + lPaused);
            }

            // Only the resume call, with lPaused false, syncs; the pause call just logs.
            if (!lPaused)
            {
                TrySync();
            }
        }
    }

    private void OnApplicationFocus(bool lFocussed)
    {
        if (m_ResyncOnRefocus)
        {
            if (m_VerboseLogs)
            {
                Debug.LogWarning("GSTime.OnApplicationFocus called with focus flag: " + lFocussed);
            }

            if (lFocussed)
            {
                TrySync();
            }
        }
    }

    private void Update()
    {
        // A realtime channel takes over, so interval syncing is skipped while one is set.
        if (m_TimeChannel != null)
        {
            UpdateFromTimeChannel();
        }
        else if (m_SyncInterval > 0)
        {
            m_IntervalTimer -= Time.deltaTime;

            // Syncs when the interval runs out or when the device clock has moved more than the
            // interval since the last recorded time; with a 30 s interval, moving the device clock
            // forward an hour triggers a sync on the next frame.
            if (m_IntervalTimer <= 0 || LocalTimestampDifferenceSeconds > m_SyncInterval)
            {
                TrySync();
            }
        }
    }

    private void UpdateFromTimeChannel()
    {
        if (m_TimeChannel.hasRecievedTimeSync)
        {
            m_ServerTimeDelta = m_TimeChannel.serverTimestampDelta;
            Ping = m_TimeChannel.ping;
        }
    }

    public void SetSyncInterval(float lSeconds)
    {
        m_SyncInterval = lSeconds;
    }

    public void SetSyncChannel(GSRealtimeChannel lChannel)
    {
        m_TimeChannel = lChannel;
    }

    public bool TrySync()
    {        
        // Returns false without sending unless GameSparks is both available and authenticated;
        // true means only that the request was sent, not that it succeeded.
        if (GameSparks.Core.GS.Instance.Available && GameSparks.Core.GS.Instance.Authenticated)
        {
            if (m_VerboseLogs)
            {
                Debug.Log("[GSTime] Performing time sync event.");
            }

            new GameSparks.Api.Requests.LogEventRequest()
                .SetEventKey("TimeSync")
                .SetEventAttribute("clientTimestamp", LocalTimestamp)
                .Send(lResponse => {
                    if (lResponse.HasErrors)
                    {
                        Debug.LogError("Error with server TimeSync event: " + lResponse.Errors.JSON);
                    }
                    else
                    {
                        // The response's script data must carry both clientTimestamp and
                        // serverTimestamp, since reading Value on a missing one throws.
                        long clientReferenceTimestamp = lResponse.ScriptData.GetLong("clientTimestamp").Value;
                        long clientReceivedTimestamp = LocalTimestamp;

                        Ping = (clientReceivedTimestamp - clientReferenceTimestamp) / 2;

                        // Subtracting Ping estimates the server time at the moment the request
                        // left. For example, a request sent at 1,000 and answered at 1,200 gives
                        // Ping 100, so a serverTimestamp of 5,000 becomes 4,900 and the delta is
                        // 3,900 ms.
                        long actualServerTimestamp = lResponse.ScriptData.GetLong("serverTimestamp").Value - Ping;
                        m_ServerTimeDelta = actualServerTimestamp - clientReferenceTimestamp;

                        m_LastRecordedLocalTimestamp = LocalTimestamp;

                        if (m_VerboseLogs)
                        {
                            Debug.Log(string.Format("[GSTime] Sync complete, Ping(ms) = {0},  ServerTimeDelta(ms) = {1}", Ping, m_ServerTimeDelta));
                        }

                        // Only this round-trip path raises the event; channel updates change the
                        // delta without raising it.
                        if (OnServerTimeUpdated != null)
                        {
                            OnServerTimeUpdated(this);
                        }
                    }
                });

            // The timer and drift reference are reset as soon as the request is sent, so Update
            // does not send again while the reply is pending.
            m_IntervalTimer = m_SyncInterval;
            m_LastRecordedLocalTimestamp = LocalTimestamp;
            return true;
        }
        else
        {
            if (m_VerboseLogs)
            {
                Debug.LogWarning("[GSTime] Unable to perform time sync event, GameSparks is unavailable or unauthorised.");
            }
            return false;
        }
    }

    public static DateTime Convert(long lEpochMilliseconds)
    {
        // Adds to the UTC epoch, so the result is a UTC DateTime.
        return m_EpochReference.AddMilliseconds(lEpochMilliseconds);
    }

    public static long Convert(DateTime lTime)
    {
        // Subtract ignores DateTimeKind, so a local DateTime's fields are measured from the UTC
        // epoch as they stand.
        return (long) lTime.Subtract(m_EpochReference).TotalMilliseconds;
    }

    public static long GetStartOfDay(DateTime lTime)
    {
        // Midnight of lTime's calendar date, built without a Kind, then converted the same way.
        return Convert(new DateTime(lTime.Year, lTime.Month, lTime.Day, 0, 0, 0));
    }

    public static long GetEndOfDay(DateTime lTime)
    {
        // The last whole second of the day, 86,399,000 ms after GetStartOfDay for the same date.
        return Convert(new DateTime(lTime.Year, lTime.Month, lTime.Day, 23, 59, 59));
    }
}
