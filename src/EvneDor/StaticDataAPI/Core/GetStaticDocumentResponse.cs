/*
 * Response returning a static document as plain text in DocumentText, along with its
 * VariationName. GetStaticDataResponse, by contrast, carries the content as a nested dictionary
 * plus a TimeStamp.
 */
using System.Collections.Generic;

namespace EvneDor.StaticDataAPI.Core
{
	public class GetStaticDocumentResponse : FuzzNetResponse
	{
		public string DocumentText;
		public string VariationName;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDocumentResponse";
			
			json["DocumentText"] = DocumentText;
			
			json["VariationName"] = VariationName;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			DocumentText = SafeDeserialisation.GetValueOrDefault<string>(json, "DocumentText");
			VariationName = SafeDeserialisation.GetValueOrDefault<string>(json, "VariationName");
			base.Deserialise(json);
		}
		
		public GetStaticDocumentResponse()
		{
		}

	}
}
