/*
 * Writes the base response members, then sets $classname to this type's full name; the response
 * holds no data of its own.
 */
using System.Collections.Generic;

namespace EvneDor.Localisation.Core
{
	public class GetLocalisedStringsResponse : FuzzNetResponse
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Localisation.Core.GetLocalisedStringsResponse";
		}
	}
}
