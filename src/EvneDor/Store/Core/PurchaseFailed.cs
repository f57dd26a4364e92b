/*
 * Error type for a failed purchase that saves and restores only its inherited message, tagged with
 * its own class name.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Store.Core
{
    public class PurchaseFailed : FuzzNetError
    {
        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            json["$classname"] = "EvneDor.Store.Core.PurchaseFailed";
            // The message field is not declared here, so it comes from FuzzNetError.
            json["message"] = message;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {

            message = json.GetValueOrDefault<string>("message");

            base.Deserialise(json);
        }
    }
}
