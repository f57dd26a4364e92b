/*
 * Ping has no fields of its own. Its overrides only stamp its $classname and pass through to the
 * base, so its serialised form is the base members plus that name.
 */
using System.Collections.Generic;

namespace EvneDor.RealtimeChannel.Server.Channel
{
	public class Ping : FuzzNetObject
	{
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.RealtimeChannel.Server.Channel.Ping";
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			base.Deserialise(json);
		}
		
		public Ping()
		{
		}

	}
}
