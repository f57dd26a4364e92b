// Stand-in for UTNotifications (local notifications): the Manager keeps what is scheduled (readable through
// ScheduledNotifications) until it is cancelled; Settings holds the notification profiles; JSONNode is the SimpleJSON
// node the tree's UTNotifications/JSON.cs parses into.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UTNotifications
{
	public class ReceivedNotification
	{
		public ReceivedNotification(string title, string text, int id, IDictionary<string, string> userData, string notificationProfile, int badgeNumber)
		{
			this.title = title;
			this.text = text;
			this.id = id;
			this.userData = userData;
			this.notificationProfile = notificationProfile;
			this.badgeNumber = badgeNumber;
		}

		public readonly string title;
		public readonly string text;
		public readonly int id;
		public readonly IDictionary<string, string> userData;
		public readonly string notificationProfile;
		public readonly int badgeNumber;
	}

	/// <summary>A notification waiting for its time.</summary>
	public class ScheduledNotification : ReceivedNotification
	{
		public ScheduledNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile, int badgeNumber, ICollection<Button> buttons)
			: base(title, text, id, userData, notificationProfile, badgeNumber)
		{
			this.triggerDateTime = triggerDateTime;
			this.buttons = buttons;
		}

		public readonly DateTime triggerDateTime;
		public readonly ICollection<Button> buttons;
	}

	public class Button
	{
		public string title;
		public IDictionary<string, string> userData;
	}

	public class Manager
	{
		private static Manager s_Instance;
		private readonly List<ScheduledNotification> m_Scheduled = new List<ScheduledNotification>();

		public static Manager Instance
		{
			get { return s_Instance ?? (s_Instance = new Manager()); }
		}

		/// <summary>
		/// Nothing in this stub raises these two events, unlike UTNotifications, which raises them
		/// when notifications are clicked or received.
		/// </summary>
		public event Action<ReceivedNotification> OnNotificationClicked;
		public event Action<IList<ReceivedNotification>> OnNotificationsReceived;

		/// <summary>What is scheduled, in the order it was scheduled.</summary>
		public IList<ScheduledNotification> ScheduledNotifications
		{
			get { return m_Scheduled.AsReadOnly(); }
		}

		/// <summary>
		/// This stub ignores every argument and always returns true; UTNotifications does its
		/// platform set-up here and reports whether it succeeded.
		/// </summary>
		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
		{
			return true;
		}

		/// <summary>Schedules a notification; one with the same id is replaced.</summary>
		public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1, ICollection<Button> buttons = null)
		{
			CancelNotification(id);
			m_Scheduled.Add(new ScheduledNotification(triggerDateTime, title, text, id,
				userData == null ? null : new Dictionary<string, string>(userData), notificationProfile, badgeNumber, buttons));
		}

		public void CancelNotification(int id)
		{
			m_Scheduled.RemoveAll(n => n.id == id);
		}
	}

	public class Settings
	{
		private static Settings s_Instance;

		public static Settings Instance
		{
			get { return s_Instance ?? (s_Instance = new Settings()); }
		}

		public List<NotificationProfile> NotificationProfiles = new List<NotificationProfile>();

		public class NotificationProfile
		{
			public string profileName;
			public string androidChannelName;
		}
	}

	/// <summary>A parsed JSON value (SimpleJSON's node), read by key or index.</summary>
	public class JSONNode
	{
		private readonly JToken m_Token;

		private JSONNode(JToken token) { m_Token = token; }

		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JToken.Parse(aJSON));
		}

		public JSONNode this[string aKey]
		{
			get { JToken lToken = m_Token is JObject ? m_Token[aKey] : null; return lToken == null ? null : new JSONNode(lToken); }
		}

		public string Value { get { return m_Token is JValue ? Convert.ToString(((JValue)m_Token).Value, System.Globalization.CultureInfo.InvariantCulture) : m_Token.ToString(); } }

		public override string ToString() { return m_Token.ToString(Newtonsoft.Json.Formatting.None); }
	}
}
