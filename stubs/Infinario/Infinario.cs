// Stand-in for the Infinario (Exponea) analytics SDK: keeps the customer, the customer properties and the tracked
// events in memory (readable through Events and Properties) instead of sending them.
using System;
using System.Collections.Generic;

namespace Infinario
{
	/// <summary>
	/// One shared instance, made by the first GetInstance, records calls: Track copies the property
	/// map and stamps UTC Unix seconds when no timestamp is given, session and payment calls go
	/// through Track, and Update overwrites matching properties.
	/// </summary>
	public class Infinario
	{
		private static Infinario s_Instance;

		public class TrackedEvent
		{
			public string Type;
			public Dictionary<string, object> Properties;
			public double Timestamp;
		}

		public string ProjectToken { get; private set; }
		public string AppVersion { get; private set; }
		public string CustomerId { get; private set; }
		public List<TrackedEvent> Events { get; private set; }
		public Dictionary<string, object> Properties { get; private set; }

		private Infinario()
		{
			Events = new List<TrackedEvent>();
			Properties = new Dictionary<string, object>();
		}

		public static Infinario GetInstance()
		{
			return s_Instance ?? (s_Instance = new Infinario());
		}

		public void Initialize(string projectToken, string appVersion = null)
		{
			ProjectToken = projectToken;
			AppVersion = appVersion;
		}

		public void Identify(string customerId)
		{
			CustomerId = customerId;
		}

		public void Track(string type, Dictionary<string, object> properties = null, double timestamp = double.NaN)
		{
			Events.Add(new TrackedEvent
			{
				Type = type,
				Properties = properties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(properties),
				Timestamp = double.IsNaN(timestamp) ? (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds : timestamp
			});
		}

		public void TrackSessionStart(Dictionary<string, object> properties = null)
		{
			Track("session_start", properties);
		}

		public void SessionStatus(bool paused, Dictionary<string, object> properties = null)
		{
			Track(paused ? "session_end" : "session_start", properties);
		}

		public void TrackVirtualPayment(string currency, long amount, string itemName, string itemType)
		{
			Track("virtual_payment", new Dictionary<string, object>
			{
				{ "currency", currency },
				{ "amount", amount },
				{ "item_name", itemName },
				{ "item_type", itemType }
			});
		}

		public void Update(Dictionary<string, object> properties)
		{
			foreach (KeyValuePair<string, object> lPair in properties)
			{
				Properties[lPair.Key] = lPair.Value;
			}
		}
	}
}
