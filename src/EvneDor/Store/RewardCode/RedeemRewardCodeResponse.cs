/*
 * Response to redeeming a reward code. It carries the StoreItem objects granted, and each one
 * deserialises its own costs and rewards.
 */
using EvneDor;
using System.Collections.Generic;

namespace EvneDor.Store.RewardCode
{
    public class RedeemRewardCodeResponse : FuzzNetResponse
    {
        public EvneDor.Store.Core.StoreItem[] RewardItems;

        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            json["$classname"] = "EvneDor.Store.RewardCode.RedeemRewardCodeResponse";
            json["RewardItems"] = RewardItems;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {
            // SelnoRelFullSerialiserBridge is handed StoreItem as the target type. The resulting
            // object array is then converted to a typed StoreItem array.
            object[] RewardItems_Temporary = SelnoRelFullSerialiserBridge.Deserialise(typeof(EvneDor.Store.Core.StoreItem), json.GetValueOrDefault<List<object>>("RewardItems"));
            this.RewardItems = RewardItems_Temporary.ConvertArray<EvneDor.Store.Core.StoreItem>();

            base.Deserialise(json);
        }
    }
}
