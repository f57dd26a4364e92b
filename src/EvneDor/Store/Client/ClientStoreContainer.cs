/*
 * Store contents as an Items dictionary plus an array of EvneDorSerialisable prices.
 */
using System.Collections.Generic;

namespace EvneDor.Store.Client
{
	public class ClientStoreContainer : FuzzNetObject
	{
		public Dictionary<string, object> Items;
		public EvneDorSerialisable[] Prices;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.Store.Client.ClientStoreContainer";
			
			json["Items"] = Items;
			
			json["Prices"] = Prices;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			Items = EvneDorTools.ConvertDictionary(SafeDeserialisation.GetValueOrDefault<Dictionary<string, object>>(json, "Items"));
			// Prices arrives as a List<object>, and the bridge is asked to rebuild its elements as
			// EvneDorSerialisable. It returns object[], which ConvertArray then turns into
			// EvneDorSerialisable[].
			object[] objectPrices = SelnoRelFullSerialiserBridge.Deserialise(typeof(EvneDorSerialisable), SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Prices"));
			Prices = EvneDorTools.ConvertArray<EvneDorSerialisable>(objectPrices);
			
			base.Deserialise(json);
		}
		
		public ClientStoreContainer()
		{
		}

	}
}
