/*
 * Groups flash sales under an id, a priority and a name. GetFlashSalesResponse holds an array of
 * these groups, and each group holds its FlashSale entries in Sales.
 */
using System.Collections.Generic;

namespace EvneDor.Store.FlashSales
{
    public class FlashSaleGroup : FuzzNetObject
    {

        public int FlashSaleGroupId;

        public int Priority;

        public string Name;

        public FlashSale[] Sales;

        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.FlashSales.FlashSaleGroup";
            json["FlashSaleGroupId"] = FlashSaleGroupId;
            json["Priority"] = Priority;
            json["Name"] = Name;
            json["Sales"] = Sales;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {
            // Numbers are read as long and narrowed to int. In an unchecked context, values
            // outside the int range wrap around.
            FlashSaleGroupId = (int)json.GetValueOrDefault<long>("FlashSaleGroupId");
            Priority = (int)json.GetValueOrDefault<long>("Priority");
            Name = json.GetValueOrDefault<string>("Name");
            // Sales are built by converting a generic object list, not through
            // SelnoRelFullSerialiserBridge as FlashSale does for its costs.
            Sales = json.GetValueOrDefault<List<object>>("Sales").SafelyToArray<object>().ConvertArray<FlashSale>();

            base.Deserialise(json);
        }
    }
}
