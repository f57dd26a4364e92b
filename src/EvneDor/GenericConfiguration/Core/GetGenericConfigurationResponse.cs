/*
 * A response with no fields, whose serialised form differs from its base only by the $classname it
 * writes after the base members.
 */
using System.Collections.Generic;

namespace EvneDor.GenericConfiguration.Core
{
	public class GetGenericConfigurationResponse : FuzzNetResponse
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.GenericConfiguration.Core.GetGenericConfigurationResponse";
		}
	}
}
