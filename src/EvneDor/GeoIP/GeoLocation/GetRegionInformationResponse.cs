/*
 * Serialises an empty response body and tags it with its full class name after the base members
 * are written.
 */
using System.Collections.Generic;

namespace EvneDor.GeoIP.GeoLocation
{
	public class GetRegionInformationResponse : FuzzNetResponse
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.GeoIP.GeoLocation.GetRegionInformationResponse";
		}
	}
}
