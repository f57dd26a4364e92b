/*
 * Request naming one static data document by DocumentName. It adds only that field to the base
 * request members on write and reads it back before the base pass on read.
 */
using System.Collections.Generic;

namespace EvneDor.StaticDataAPI.Core
{
	public class GetStaticDataRequest : FuzzNetRequest
	{
		public string DocumentName;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.StaticDataAPI.Core.GetStaticDataRequest";
			
			json["DocumentName"] = DocumentName;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			DocumentName = SafeDeserialisation.GetValueOrDefault<string>(json, "DocumentName");
			base.Deserialise(json);
		}
		
		public GetStaticDataRequest()
		{
		}

	}
}
