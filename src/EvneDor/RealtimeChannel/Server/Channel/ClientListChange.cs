/*
 * Base for join and leave notices, holding the ClientIdentifier of the single client concerned.
 * The shown subclasses call its overrides and then replace its $classname with their own.
 */
using System.Collections.Generic;

namespace EvneDor.RealtimeChannel.Server.Channel
{
	public class ClientListChange : FuzzNetObject
	{
		public string ClientIdentifier;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.RealtimeChannel.Server.Channel.ClientListChange";
			
			json["ClientIdentifier"] = ClientIdentifier;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			ClientIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "ClientIdentifier");
			base.Deserialise(json);
		}
		
		public ClientListChange()
		{
		}

	}
}
