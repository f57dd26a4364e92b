/*
 * Store item with an integer ItemId and a Name, deriving straight from EvneDorSerialisable. ItemId
 * is read as long and narrowed to int.
 */
using System.Collections.Generic;

namespace EvneDor.Store.Core
{
	public class ClientStoreItem : EvneDorSerialisable
	{
		public int ItemId;
		public string Name;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.Store.Core.ClientStoreItem";
			
			json["ItemId"] = ItemId;
			
			json["Name"] = Name;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			ItemId = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "ItemId");
			Name = SafeDeserialisation.GetValueOrDefault<string>(json, "Name");
			base.Deserialise(json);
		}
		
		public ClientStoreItem()
		{
		}

	}
}
