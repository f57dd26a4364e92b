/*
 * Names the Facebook friends response for serialisation: after the base members are written,
 * $classname is set to this type's full name, and no fields are added.
 */
using System.Collections.Generic;

namespace EvneDor.Facebook.Friends
{
	public class GetFacebookFriendsResponse : FuzzNetResponse
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Facebook.Friends.GetFacebookFriendsResponse";
		}
	}
}
