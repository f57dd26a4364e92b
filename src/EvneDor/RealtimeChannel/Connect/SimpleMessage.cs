/*
 * Plain sender-and-text payload that derives straight from EvneDorSerialisable. It writes its two
 * strings under its own $classname and reads them back before the base pass, so it can ride as the
 * Message in ClientMessageContainer.
 */
using System.Collections.Generic;

namespace EvneDor.RealtimeChannel.Connect
{
	public class SimpleMessage : EvneDorSerialisable
	{
		public string Sender;
		public string Message;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.RealtimeChannel.Connect.SimpleMessage";
			
			json["Sender"] = Sender;
			
			json["Message"] = Message;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			Sender = SafeDeserialisation.GetValueOrDefault<string>(json, "Sender");
			Message = SafeDeserialisation.GetValueOrDefault<string>(json, "Message");
			base.Deserialise(json);
		}
		
		public SimpleMessage()
		{
		}

	}
}
