/*
 * Sign-in request carrying an identifier and a flag telling whether this is the identifier's first
 * use.
 */
using System.Collections.Generic;

namespace EvneDor.Session.Simple
{
	public class SimpleSignIn : FuzzNetRequest
	{
		public string Identifier;
		public bool IsFirstUseOfIdentifier;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.Session.Simple.SimpleSignIn";
			
			json["Identifier"] = Identifier;
			
			json["IsFirstUseOfIdentifier"] = IsFirstUseOfIdentifier;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			Identifier = SafeDeserialisation.GetValueOrDefault<string>(json, "Identifier");
			IsFirstUseOfIdentifier = SafeDeserialisation.GetValueOrDefault<bool>(json, "IsFirstUseOfIdentifier");
			base.Deserialise(json);
		}
		
		/// <summary>
		/// The constructor always sets IsFirstUseOfIdentifier to false, so a caller needing true
		/// must set the field after construction. The parameter shares the field's name, hence the
		/// this. qualifier.
		/// </summary>
		public SimpleSignIn(string Identifier)
		{
			this.Identifier = Identifier;
			IsFirstUseOfIdentifier = false;
		}

	}
}
