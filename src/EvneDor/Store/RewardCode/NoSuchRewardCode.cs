/*
 * Error type for a reward code lookup that fails. It round-trips only its inherited message and
 * tags the dictionary with its own class name.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Store.RewardCode
{
    public class NoSuchRewardCode : FuzzNetError
    {
        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            json["$classname"] = "EvneDor.Store.RewardCode.NoSuchRewardCode";
            json["message"] = message;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {

            // Own members are read first, and only then does the base class read its keys.
            message = json.GetValueOrDefault<string>("message");

            base.Deserialise(json);
        }
    }
}
