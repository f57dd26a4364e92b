/*
 * Describes one local notification and schedules it through UTNotifications. Schedule logs the
 * adjusted time and makes sure UserData carries the key under METRIC_USER_DATA_KEY, so the
 * manager's received and clicked handlers can report it. It then hands over the adjusted date, the
 * texts, a hash of the key as the id, and the lower-cased profile name as the channel.
 * AdjustedFireDate is recomputed on every read from FireDate, the adjustment direction and the
 * manager's acceptable hours.
 */
using System;
using System.Collections.Generic;

public class Notification
{
    public const string METRIC_USER_DATA_KEY = "NotificationKey";

    #region Types
    public enum DateAdjustmentType
    {
        Immediate,
        AdjustForward,
        AdjustBackward
    }

    public enum NotificationProfiles
    {
        CardPacks,
        Default,
        Events,
        Friendlies,
    }

    #endregion

    #region Lifetime
    public Notification(string lNotificationKey, string lAlert, string lMessage, DateTime lFireDate, DateAdjustmentType lAdjustDirection, NotificationProfiles lProfile, IDictionary<string, string> lUserData = null)
    {
        this.NotificationKey = lNotificationKey;
        this.Alert = lAlert;
        this.Message = lMessage;
        this.FireDate = lFireDate;
        this.AdjustDirection = lAdjustDirection;
        this.Profile = lProfile;
        this.UserData = lUserData;
    }

    #endregion
    #region Data
    public string NotificationKey { get; set; }
    public string Alert { get; set; }
    public string Message { get; set; }
    public DateTime FireDate { get; set; }
    public DateAdjustmentType AdjustDirection { get; set; }
    public NotificationProfiles Profile { get; set; }
    public IDictionary<string, string> UserData { get; set; }

    public DateTime AdjustedFireDate
    {
        get { return MakeDateAcceptable(FireDate, AdjustDirection); }
    }
    #endregion

    #region Public
    public void Schedule()
    {
        UnityEngine.Debug.Log(string.Format("[LocalNotifications] Manager: Publishing Notification Id '{0}' at {1:g} on channel {2}", NotificationKey, AdjustedFireDate, Profile.ToString().ToLower()));

        if (UserData == null)
        {
            UserData = new Dictionary<string, string>();
        }

        // An entry already under the key is kept, so a caller can supply its own metric name.
        if(!UserData.ContainsKey(METRIC_USER_DATA_KEY))
        {
            UserData.Add(METRIC_USER_DATA_KEY, NotificationKey);
        }

        // The id is the key's hash, so two notifications with the same key are given the same id.
        UTNotifications.Manager.Instance.ScheduleNotification(
            AdjustedFireDate,
            Alert,
            Message,
            NotificationKey.GetHashCode(),
            UserData,
            Profile.ToString().ToLower(),
            -1,
            null);
    }
    #endregion
    #region Internal
    private DateTime MakeDateAcceptable(DateTime lDate, DateAdjustmentType lAdjustmentType)
    {
        // Immediate skips the hour window, so such a notification can fire at any time of day.
        if (lAdjustmentType == DateAdjustmentType.Immediate)
        {
            return lDate;
        }

        int lAcceptableStartHour = LocalNotificationManager.Instance.AcceptableStartHour;
        int lAcceptableEndHour = LocalNotificationManager.Instance.AcceptableEndHour;
        DateTime lNewDate = lDate;
        // Out of range means before the start hour, after the end hour, or past the top of the end
        // hour; with hours 9 and 21, 21:00 stays but 21:05 is moved.
        if (lNewDate.Hour < lAcceptableStartHour || lNewDate.Hour > lAcceptableEndHour
            || (lNewDate.Hour == lAcceptableEndHour && lNewDate.Minute > 0))
        {
            int lHoursAdjustment = 0;
            int lMinutesAdjustment = 0;
            if (lAdjustmentType == DateAdjustmentType.AdjustForward)
            {
                // Forward lands on the next start hour at minute zero: with start 9, 23:40 gives
                // (9-23+24)%24 = 10 hours, less 1 because 20 minutes are added, which reaches
                // 09:00 the next day.
                lHoursAdjustment = (lAcceptableStartHour - lNewDate.Hour + 24) % 24;
                lMinutesAdjustment = (60 - lNewDate.Minute) % 60;
                if (lMinutesAdjustment > 0)
                {
                    --lHoursAdjustment;
                }
            }
            else
            {
                // Backward lands on the end hour at minute zero: with end 21, 06:15 gives
                // -((6-21+24)%24) = -9 hours and -15 minutes, which reaches 21:00 the previous
                // day.
                lHoursAdjustment = ((lNewDate.Hour - lAcceptableEndHour + 24) % 24) * -1;
                if (lNewDate.Minute > 0)
                {
                    lMinutesAdjustment = lNewDate.Minute * -1;
                }
            }

            lNewDate = lNewDate.AddHours(lHoursAdjustment).AddMinutes(lMinutesAdjustment);
        }

        return lNewDate;
    }
    #endregion
}
