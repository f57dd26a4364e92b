/*
 * Wraps any EvneDorSerialisable payload with sent and received timestamps. On write the payload
 * object goes into the dictionary as is. On read its nested dictionary goes to
 * SelnoRelFullSerialiserBridge.
 */
using System.Collections.Generic;

namespace EvneDor.RealtimeChannel.Server.Channel
{
	public class ClientMessageContainer : FuzzNetObject
	{
		public EvneDorSerialisable Message;
		public long SentTimestamp;
		public long ReceivedTimestamp;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.RealtimeChannel.Server.Channel.ClientMessageContainer";
			
			json["Message"] = Message;
			
			json["SentTimestamp"] = SentTimestamp;
			
			json["ReceivedTimestamp"] = ReceivedTimestamp;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			// The bridge is told only the base type EvneDorSerialisable, so it decides which
			// concrete type comes back. The cast throws at run time if the result is not an
			// EvneDorSerialisable.
			Message = (EvneDorSerialisable)SelnoRelFullSerialiserBridge.Deserialise(typeof(EvneDorSerialisable), SafeDeserialisation.GetValueOrDefault<Dictionary<string, object>>(json, "Message"));
			SentTimestamp = SafeDeserialisation.GetValueOrDefault<long>(json, "SentTimestamp");
			ReceivedTimestamp = SafeDeserialisation.GetValueOrDefault<long>(json, "ReceivedTimestamp");
			base.Deserialise(json);
		}
		
		public ClientMessageContainer()
		{
		}

	}
}
