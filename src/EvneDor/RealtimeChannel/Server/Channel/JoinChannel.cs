/*
 * Record naming a channel, a client and a heartbeat. It writes the three values after the base
 * members and reads them back before the base pass.
 */
using System.Collections.Generic;

namespace EvneDor.RealtimeChannel.Server.Channel
{
	public class JoinChannel : FuzzNetObject
	{
		public string ChannelIdentifier;
		public string ClientIdentifier;
		public int Heartbeat;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.RealtimeChannel.Server.Channel.JoinChannel";
			
			json["ChannelIdentifier"] = ChannelIdentifier;
			
			json["ClientIdentifier"] = ClientIdentifier;
			
			json["Heartbeat"] = Heartbeat;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			ChannelIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "ChannelIdentifier");
			ClientIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "ClientIdentifier");
			// Heartbeat is read as long and narrowed to int, the same way ChannelConnectionInfo
			// reads its own Heartbeat, so values within int range keep their value.
			Heartbeat = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Heartbeat");
			base.Deserialise(json);
		}
		
		public JoinChannel()
		{
		}

	}
}
