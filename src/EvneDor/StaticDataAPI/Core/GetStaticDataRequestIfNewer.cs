/*
 * Request for a static data document together with a TimeStamp and a VariationName. These fields
 * match those in GetStaticDataResponse in both name and type.
 */
using System.Collections.Generic;

namespace EvneDor.StaticDataAPI.Core
{
	public class GetStaticDataRequestIfNewer : FuzzNetRequest
	{
		public string DocumentName;
		public long TimeStamp;
		public string VariationName;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDataRequestIfNewer";
			
			json["DocumentName"] = DocumentName;
			
			json["TimeStamp"] = TimeStamp;
			
			json["VariationName"] = VariationName;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			DocumentName = SafeDeserialisation.GetValueOrDefault<string>(json, "DocumentName");
			// TimeStamp is kept as a full long, unlike the int fields elsewhere that are narrowed
			// on read.
			TimeStamp = SafeDeserialisation.GetValueOrDefault<long>(json, "TimeStamp");
			VariationName = SafeDeserialisation.GetValueOrDefault<string>(json, "VariationName");
			base.Deserialise(json);
		}
		
		public GetStaticDataRequestIfNewer()
		{
		}

	}
}
