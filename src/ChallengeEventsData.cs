/*
 * Holds one challenge event deserialised from JSON and exposes its settings and countdowns against
 * the game controller's UTC clock. Init must run after deserialisation to turn the millisecond
 * timestamps into DateTime values and parse the rule; before that StartTime and EndTime are
 * default values.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class ChallengeEventsData
{
    [SerializeField, JsonProperty] private string EventType;
    [SerializeField, JsonProperty] private string ChallengeEventId;
    /// <summary>
    /// Milliseconds since the Unix epoch, converted by Init.
    /// </summary>
    [SerializeField, JsonProperty] private double Start;
    [SerializeField, JsonProperty] private double End;

    [SerializeField, JsonProperty]private int MaxLives;
    [SerializeField, JsonProperty]private int PointGoal;
    [SerializeField, JsonProperty]private string InitialShortCode;
    [SerializeField, JsonProperty]private string RestartShortCode;
    [SerializeField, JsonProperty]private string CompleteShortCode;
    [SerializeField, JsonProperty]private string Rule;

    #region public api

    public string GetChallengeEventId { get { return ChallengeEventId; }}

    public DateTime StartTime { get { return m_Start; } }
    public DateTime EndTime { get { return m_End; } }

    /// <summary>
    /// Negative once the start has passed.
    /// </summary>
    public TimeSpan StartTimeCountdown { get { return m_Start.Subtract(SingletonMonoBehaviour<GameController>.Instance.UtcNow); } }
   
    public TimeSpan EndTimeCountdown { get { return m_End.Subtract(SingletonMonoBehaviour<GameController>.Instance.UtcNow); } }

    public string StartTimeCountDownString { get { return TimeString(StartTimeCountdown); } }

    public string EndTimeCountDownString { get { return TimeString(EndTimeCountdown); } }

    public string RuleName
    {
        get
        {
            return Rule;
        }
    }

    public eChallengeEventsType RuleType
    {
        get
        {
            return m_RuleType;
        }
    }

    public int GetMaxLives { get { return MaxLives; } }
    public int GetPointGoal { get { return PointGoal; } }
    public string GetBuyInShortCode { get { return RestartShortCode; } }
    public string GetInitialShortCode { get { return InitialShortCode; } }

    public string RewarddShortCode
    {
        get
        {
            return CompleteShortCode;
        }
    }

    public string EventName
    {
        get
        {
            return EventType;
        }
    }

    #endregion


    #region private

    private DateTime m_Start;
    private DateTime m_End;

    private eChallengeEventsType m_RuleType;

    public void Init()
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0); 
		m_Start = epoch.AddMilliseconds(Start);
        m_End = epoch.AddMilliseconds(End);

        if (!String.IsNullOrEmpty(Rule))
        {
            // Case-insensitive parse; Enum.Parse throws if the text names no eChallengeEventsType
            // member, and an empty rule leaves m_RuleType unchanged.
            m_RuleType =  (eChallengeEventsType)System.Enum.Parse(typeof(eChallengeEventsType), Rule, true);
        }
    }

    public bool InRange()
    {
        DateTime now = SingletonMonoBehaviour<GameController>.Instance.UtcNow;

        // Both ends are exclusive, so the exact start or end instant counts as out of range.
        if (now > StartTime && now < EndTime)
        {
            return true;
        }

        return false;
    }


    private string TimeString(TimeSpan lTimeSpan)
    {
        // Two digits per part: 1 day 2 h 3 min 4 s gives "01:02:03:04".
        return string.Format("{0}:{1}:{2}:{3}", lTimeSpan.Days.ToString("d2"), lTimeSpan.Hours.ToString("d2"), lTimeSpan.Minutes.ToString("d2"), lTimeSpan.Seconds.ToString("d2"));
    }

    #endregion
}
