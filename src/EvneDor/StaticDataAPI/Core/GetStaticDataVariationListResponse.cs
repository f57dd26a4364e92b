/*
 * Response listing variation names as a string array.
 */
using System.Collections.Generic;

namespace EvneDor.StaticDataAPI.Core
{
	public class GetStaticDataVariationListResponse : FuzzNetResponse
	{
		public string[] Variations;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDataVariationListResponse";
			
			json["Variations"] = Variations;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			// This uses the same three-step conversion as the other string-array fields: a
			// List<object> from the dictionary, then object[], then string[].
			Variations = EvneDorTools.ConvertArray<string>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Variations")));
			base.Deserialise(json);
		}
		
		public GetStaticDataVariationListResponse()
		{
		}

	}
}
