/*
 * Response that returns flash sales as an array of FlashSaleGroup objects, each holding its own
 * FlashSale entries.
 */
using EvneDor;
using System.Collections.Generic;

namespace EvneDor.Store.FlashSales
{
    public class GetFlashSalesResponse : FuzzNetResponse
    {
        public FlashSaleGroup[] FlashSaleGroups;

        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            json["$classname"] = "EvneDor.Store.FlashSales.GetFlashSalesResponse";
            json["FlashSaleGroups"] = FlashSaleGroups;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {
            // Each group read here deserialises its Sales in turn, so the whole group and sale
            // tree is rebuilt from this one list.
            FlashSaleGroups = json.GetValueOrDefault<List<object>>("FlashSaleGroups").SafelyToArray<object>().ConvertArray<FlashSaleGroup>();

            base.Deserialise(json);
        }
    }
}
