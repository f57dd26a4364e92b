/*
 * Snapshot of client identifiers held as one string array, written straight into the dictionary
 * and rebuilt on read.
 */
using System.Collections.Generic;

namespace EvneDor.RealtimeChannel.Server.Channel
{
	public class ClientList : FuzzNetObject
	{
		public string[] ClientIdentifiers;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.RealtimeChannel.Server.Channel.ClientList";
			
			json["ClientIdentifiers"] = ClientIdentifiers;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			// The value arrives as a List<object>, becomes an object[] and is then converted
			// element by element into string[], because ConvertArray takes the array form.
			ClientIdentifiers = EvneDorTools.ConvertArray<string>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "ClientIdentifiers")));
			base.Deserialise(json);
		}
		
		public ClientList()
		{
		}

	}
}
