/*
 * Declares the Facebook sign-in messages. ConnectFacebook sends a user id and access token, and
 * ConnectFacebookResponse returns a display name, an existing identifier and a new access token.
 * DisconnectFacebook sends only the user id, and FacebookRequiresLogin is an error with no fields.
 * Each serialiser writes the base members first, then its $classname and fields under keys
 * matching the field names, and each deserialiser reads its own fields before handing the JSON to
 * the base.
 */
using System.Collections.Generic;

namespace EvneDor.Facebook.SignIn
{
	/// <summary>
	/// Links the player's Facebook account (id and access token) to the session.
	/// </summary>
	public class ConnectFacebook : FuzzNetRequest
	{
		public string UserId;
		public string AccessToken;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Facebook.SignIn.ConnectFacebook";
			json["UserId"] = UserId;
			json["AccessToken"] = AccessToken;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			UserId = json.GetValueOrDefault<string>("UserId");
			AccessToken = json.GetValueOrDefault<string>("AccessToken");
			base.Deserialise(json);
		}

		/// <summary>
		/// The parameters shadow the fields, hence the this. qualifiers; without them the
		/// assignments would set the parameters to themselves. Declaring this constructor also
		/// removes the implicit parameterless one, so a ConnectFacebook is always built with both
		/// values.
		/// </summary>
		public ConnectFacebook(string UserId, string AccessToken)
		{
			this.UserId = UserId;
			this.AccessToken = AccessToken;
		}
	}

	public class ConnectFacebookResponse : FuzzNetResponse
	{
		public string DisplayName;
		public string ExistingIdentifier;
		public string NewAccessToken;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Facebook.SignIn.ConnectFacebookResponse";
			json["DisplayName"] = DisplayName;
			json["ExistingIdentifier"] = ExistingIdentifier;
			json["NewAccessToken"] = NewAccessToken;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			DisplayName = json.GetValueOrDefault<string>("DisplayName");
			ExistingIdentifier = json.GetValueOrDefault<string>("ExistingIdentifier");
			NewAccessToken = json.GetValueOrDefault<string>("NewAccessToken");
			base.Deserialise(json);
		}
	}

	public class DisconnectFacebook : FuzzNetRequest
	{
		public string UserId;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Facebook.SignIn.DisconnectFacebook";
			json["UserId"] = UserId;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			UserId = json.GetValueOrDefault<string>("UserId");
			base.Deserialise(json);
		}
	}

	public class FacebookRequiresLogin : FuzzNetError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Facebook.SignIn.FacebookRequiresLogin";
		}
	}
}
