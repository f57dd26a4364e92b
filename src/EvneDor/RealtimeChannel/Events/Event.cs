using System.Collections.Generic;

namespace EvneDor.RealtimeChannel.Events
{
	/// <summary>
	/// A notice the channel server sends on its own account (not a relayed client message);
	/// RealtimeChannel hands it to its event subscriber.
	/// </summary>
	public class Event : FuzzNetObject
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);

			json["$classname"] = "EvneDor.RealtimeChannel.Events.Event";
		}
	}
}
