/*
 * Two sign-in messages, a response and a name-taken error, each with no fields, that serialise
 * only their full class names after the base members.
 */
using System.Collections.Generic;

namespace EvneDor.NonSocialNetwork.SignIn
{
	public class ConnectNonSocialResponse : FuzzNetResponse
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.NonSocialNetwork.SignIn.ConnectNonSocialResponse";
		}
	}

	public class UserNameAlreadyExists : FuzzNetError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.NonSocialNetwork.SignIn.UserNameAlreadyExists";
		}
	}
}
