/*
 * Holds the text and media link for a flash sale banner. A FlashSale keeps one as BannerInfo and
 * rebuilds it from a nested dictionary when it deserialises.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Store.FlashSales
{
    public class BannerInformation : FuzzNetObject
    {

        public string Message;

        public string MediaURL;

        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            // This key is set after the base members, so it overrides any class name the base
            // wrote.
            json["$classname"] = "EvneDor.Store.FlashSales.BannerInformation";

            json["Message"] = Message;
            json["MediaURL"] = MediaURL;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {

            Message = json.GetValueOrDefault<string>("Message");
            // Missing keys leave these fields at whatever GetValueOrDefault returns for a string.
            MediaURL = json.GetValueOrDefault<string>("MediaURL");

            base.Deserialise(json);
        }

    }
}
