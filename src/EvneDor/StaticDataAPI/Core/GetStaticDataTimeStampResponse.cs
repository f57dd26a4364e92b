/*
 * Response with a document's TimeStamp and VariationName but no document content. Its two fields
 * match those of GetStaticDataResponse in name and type, and TimeStamp is read as a full long.
 */
using System.Collections.Generic;

namespace EvneDor.StaticDataAPI.Core
{
	public class GetStaticDataTimeStampResponse : FuzzNetResponse
	{
		public long TimeStamp;
		public string VariationName;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDataTimeStampResponse";
			
			json["TimeStamp"] = TimeStamp;
			
			json["VariationName"] = VariationName;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			TimeStamp = SafeDeserialisation.GetValueOrDefault<long>(json, "TimeStamp");
			VariationName = SafeDeserialisation.GetValueOrDefault<string>(json, "VariationName");
			base.Deserialise(json);
		}
		
		public GetStaticDataTimeStampResponse()
		{
		}

	}
}
