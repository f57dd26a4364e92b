/*
 * Response carrying two store version numbers, RevisionNumber and CriticalVersion, both held as
 * int.
 */
using System.Collections.Generic;

namespace EvneDor.Store.Cache
{
	public class GetStoreDataVersionResponse : FuzzNetResponse
	{
		public int RevisionNumber;
		public int CriticalVersion;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.Store.Cache.GetStoreDataVersionResponse";
			
			json["RevisionNumber"] = RevisionNumber;
			
			json["CriticalVersion"] = CriticalVersion;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			// Both values are read as long and narrowed by the int cast, so the fields hold only
			// what fits in 32 bits.
			RevisionNumber = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "RevisionNumber");
			CriticalVersion = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "CriticalVersion");
			base.Deserialise(json);
		}
		
		public GetStoreDataVersionResponse()
		{
		}

	}
}
