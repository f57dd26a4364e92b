/*
 * Cached static data record pairing a GetStaticDataResponse with client version and build type
 * strings. On write the response object goes into the dictionary as is. On read its nested
 * dictionary goes through EvneDorTools.ConvertObject and is cast back.
 */
using System.Collections.Generic;

namespace EvneDor.StaticDataAPI.StaticDataCache
{
	public class CacheState : FuzzNetObject
	{
		public EvneDor.StaticDataAPI.Core.GetStaticDataResponse StaticDataResponse;
		public string ClientVersion;
		public string ClientBuildType;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.StaticDataAPI.StaticDataCache.CacheState";
			
			json["StaticDataResponse"] = StaticDataResponse;
			
			json["ClientVersion"] = ClientVersion;
			
			json["ClientBuildType"] = ClientBuildType;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			// The cast throws if ConvertObject returns an object that is not a
			// GetStaticDataResponse.
			StaticDataResponse = (EvneDor.StaticDataAPI.Core.GetStaticDataResponse)EvneDorTools.ConvertObject(SafeDeserialisation.GetValueOrDefault<Dictionary<string, object>>(json, "StaticDataResponse"));
			ClientVersion = SafeDeserialisation.GetValueOrDefault<string>(json, "ClientVersion");
			ClientBuildType = SafeDeserialisation.GetValueOrDefault<string>(json, "ClientBuildType");
			base.Deserialise(json);
		}
		
		public CacheState()
		{
		}

	}
}
