/*
 * Holds the customisable title, message and media link for a flash sale dialog. FlashSale keeps it
 * as DialogInfo and converts it from a nested dictionary through EvneDorTools.ConvertObject.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Store.FlashSales
{
    public class NotificationInformation : FuzzNetObject
    {

        public string Title;

        public string Message;

        public string MediaURL;

        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            // This is written after the base members, so this class name wins over any value the
            // base set.
            json["$classname"] = "EvneDor.Store.FlashSales.NotificationInformation";

            json["Title"] = Title;
            json["Message"] = Message;
            json["MediaURL"] = MediaURL;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {

            Title = json.GetValueOrDefault<string>("Title");
            Message = json.GetValueOrDefault<string>("Message");
            MediaURL = json.GetValueOrDefault<string>("MediaURL");

            base.Deserialise(json);
        }

    }
}
