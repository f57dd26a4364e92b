/*
 * Response listing server entries as a string array, plus a long dateTime. Unlike most types here,
 * its keys are lower camel case, matching its field names.
 */
using System.Collections.Generic;

namespace EvneDor.Ribbit.LoadBalancing
{
	public class GetServerListResponse : FuzzNetResponse
	{
		public string[] serverList;
		public long dateTime;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.Ribbit.LoadBalancing.GetServerListResponse";
			
			json["serverList"] = serverList;
			
			json["dateTime"] = dateTime;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			// The list comes in as a List<object>, is turned into object[] and is then converted
			// element by element into string[].
			serverList = EvneDorTools.ConvertArray<string>(SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "serverList")));
			dateTime = SafeDeserialisation.GetValueOrDefault<long>(json, "dateTime");
			base.Deserialise(json);
		}
		
		public GetServerListResponse()
		{
		}

	}
}
