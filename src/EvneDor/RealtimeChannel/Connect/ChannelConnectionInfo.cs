/*
 * Response describing how to reach a realtime channel: its identifier, host name, port and
 * heartbeat. SerialiseMembers adds these after the base members, and Deserialise reads them before
 * passing the same dictionary to the base.
 */
using System.Collections.Generic;

namespace EvneDor.RealtimeChannel.Connect
{
	public class ChannelConnectionInfo : FuzzNetResponse
	{
		public string ChannelIdentifier;
		public string Hostname;
		public int Port;
		public int Heartbeat;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.RealtimeChannel.Connect.ChannelConnectionInfo";
			
			json["ChannelIdentifier"] = ChannelIdentifier;
			
			json["Hostname"] = Hostname;
			
			json["Port"] = Port;
			
			json["Heartbeat"] = Heartbeat;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			ChannelIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "ChannelIdentifier");
			Hostname = SafeDeserialisation.GetValueOrDefault<string>(json, "Hostname");
			// Port and Heartbeat are stored as int but read as long, so the cast narrows them to
			// 32 bits.
			Port = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Port");
			Heartbeat = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Heartbeat");
			base.Deserialise(json);
		}
		
		public ChannelConnectionInfo()
		{
		}

	}
}
