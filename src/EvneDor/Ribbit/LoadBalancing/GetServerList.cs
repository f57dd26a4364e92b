/*
 * Request with no fields of its own. Serialising adds only its $classname to the base request
 * members, and Deserialise leaves all the work to the base.
 */
using System.Collections.Generic;

namespace EvneDor.Ribbit.LoadBalancing
{
	public class GetServerList : FuzzNetRequest
	{
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.Ribbit.LoadBalancing.GetServerList";
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			base.Deserialise(json);
		}
		
		public GetServerList()
		{
		}

	}
}
