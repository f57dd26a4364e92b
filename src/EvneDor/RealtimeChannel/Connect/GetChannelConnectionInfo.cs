/*
 * Request naming the realtime channel whose connection details are wanted. It has no parameterless
 * constructor, so callers must supply the identifier.
 */
using System.Collections.Generic;

namespace EvneDor.RealtimeChannel.Connect
{
	public class GetChannelConnectionInfo : FuzzNetRequest
	{
		public string ChannelIdentifier;
		
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			// Set after the base call so that this class's name replaces any $classname the base
			// wrote.
			json["$classname"] = "EvneDor.RealtimeChannel.Connect.GetChannelConnectionInfo";
			
			json["ChannelIdentifier"] = ChannelIdentifier;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			ChannelIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "ChannelIdentifier");
			base.Deserialise(json);
		}
		
		public GetChannelConnectionInfo(string channelIdentifier)
		{
			ChannelIdentifier = channelIdentifier;
		}

	}
}
