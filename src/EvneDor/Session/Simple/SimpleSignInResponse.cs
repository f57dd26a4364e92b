/*
 * Result of a simple sign-in. It adds NewIdentifier to the SessionId and SessionHandler fields it
 * inherits from SelnoRelSession.
 */
using System.Collections.Generic;

namespace EvneDor.Session.Simple
{
	public class SimpleSignInResponse : SelnoRelSession
	{
		public string NewIdentifier;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.Session.Simple.SimpleSignInResponse";
			
			json["NewIdentifier"] = NewIdentifier;
			
			// The inherited session fields are written here explicitly after the base call, so
			// these are the values the dictionary holds for those keys.
			json["SessionId"] = SessionId;
			
			json["SessionHandler"] = SessionHandler;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			NewIdentifier = SafeDeserialisation.GetValueOrDefault<string>(json, "NewIdentifier");
			SessionId = SafeDeserialisation.GetValueOrDefault<string>(json, "SessionId");
			SessionHandler = SafeDeserialisation.GetValueOrDefault<string>(json, "SessionHandler");
			base.Deserialise(json);
		}
		
		public SimpleSignInResponse()
		{
		}

	}
}
