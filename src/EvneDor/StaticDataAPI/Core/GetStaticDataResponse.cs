/*
 * Response holding a static data document as a nested dictionary, together with its TimeStamp and
 * VariationName. CacheState stores one of these.
 */
using System.Collections.Generic;

namespace EvneDor.StaticDataAPI.Core
{
	public class GetStaticDataResponse : FuzzNetResponse
	{
		public Dictionary<string, object> StaticData;
		public long TimeStamp;
		public string VariationName;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDataResponse";
			
			json["StaticData"] = StaticData;
			
			json["TimeStamp"] = TimeStamp;
			
			json["VariationName"] = VariationName;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			// StaticData is fetched as a nested Dictionary<string, object> and passed through
			// EvneDorTools.ConvertDictionary, so the field holds whatever that helper returns.
			StaticData = EvneDorTools.ConvertDictionary(SafeDeserialisation.GetValueOrDefault<Dictionary<string, object>>(json, "StaticData"));
			TimeStamp = SafeDeserialisation.GetValueOrDefault<long>(json, "TimeStamp");
			VariationName = SafeDeserialisation.GetValueOrDefault<string>(json, "VariationName");
			base.Deserialise(json);
		}
		
		public GetStaticDataResponse()
		{
		}

	}
}
