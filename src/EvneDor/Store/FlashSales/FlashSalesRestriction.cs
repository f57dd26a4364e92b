/*
 * Marks a flash sale restriction that has no fields of its own. It only tags the dictionary with
 * its class name.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Store.FlashSales
{
    public class FlashSalesRestriction : FuzzNetObject
    {
        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.FlashSales.FlashSalesRestriction";
        }

        public override void Deserialise(Dictionary<string, object> json)
        {
            // All reading is left to the base class, since this type adds no members.
            base.Deserialise(json);
        }

    }
}
