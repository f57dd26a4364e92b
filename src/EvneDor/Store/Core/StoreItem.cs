using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Store.Core
{
    public class StoreItem : ClientStoreItem
    {
        /// <summary>
        /// controls whether the item is available to be bought, needed for creating a whole store of items but not being able to buy them
        /// </summary>
        public bool ItemEnabled;

        /// <summary>
        /// determines whether a item is a 'one time only purchase' or can be bought multiple times just like a fizzcoin purchase
        /// </summary>
        public bool Consumable;

        /// <summary>
        /// list of the different costs required to complete the purchase, item/fizzcoin/softcurrency
        /// </summary>
        public StoreCostPackage[] Costs;

        /// <summary>
        /// list of the different alt costs required to complete the purchase, item/fizzcoin/softcurrency
        /// </summary>
        public StoreCostPackage[] CostsAlt;

        /// <summary>
        /// list of all the rewards granted upon successful purchase, item/fizzcoin/softcurrency
        /// </summary>
        public StoreRewardPackage[] Rewards;

        /// <summary>
        /// metatag the client uses to determine what 'group' the store item belongs to, e.g TheBestHerosAndVillans for grouping similar items
        /// </summary>
        public string MetaTag;

        /// <summary>
        /// controls whether the item alt costs are discounted
        /// </summary>
        public bool IsDiscounted;

        /// <summary>
        /// determines what the discount cost percentage is
        /// </summary>
        public float DiscountValue;

        /// <summary>
        /// Writes this item's fields on top of what the base class writes, then sets the class name
        /// so the reader can rebuild a StoreItem and not a ClientStoreItem. The base call comes
        /// first, so any key written here replaces a base value with the same name.
        /// </summary>
        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            // This string must match the StoreItem case in FuzzNetObjectCreator.CreateObject
            // exactly, or the item cannot be rebuilt from JSON by class name.
            json["$classname"] = "EvneDor.Store.Core.StoreItem";

            json["ItemEnabled"] = ItemEnabled;
            json["Consumable"] = Consumable;
            json["Costs"] = Costs;
            json["CostsAlt"] = CostsAlt;
            json["Rewards"] = Rewards;
            json["MetaTag"] = MetaTag;
            json["IsDiscounted"] = IsDiscounted;
            json["DiscountValue"] = DiscountValue;
            // ItemId and Name are fields of the base class, but they are written here as well, so
            // this item's values are the ones that end up under these keys.
            json["ItemId"] = ItemId;
            json["Name"] = Name;
        }

        /// <summary>
        /// Fills this item's fields first and calls the base last. If the base also reads ItemId or
        /// Name, its values are the ones that remain.
        /// </summary>
        public override void Deserialise(Dictionary<string, object> json)
        {

            ItemEnabled = json.GetValueOrDefault<bool>("ItemEnabled");
            Consumable = json.GetValueOrDefault<bool>("Consumable");
            // The cost, alt cost and reward arrays are rebuilt through the bridge with a fixed
            // element type, so each element is created as that declared type.
            object[] Costs_Temporary = SelnoRelFullSerialiserBridge.Deserialise(typeof(StoreCostPackage), json.GetValueOrDefault<List<object>>("Costs"));
            this.Costs = Costs_Temporary.ConvertArray<StoreCostPackage>();
            object[] CostsAlt_Temporary = SelnoRelFullSerialiserBridge.Deserialise(typeof(StoreCostPackage), json.GetValueOrDefault<List<object>>("CostsAlt"));
            this.CostsAlt = CostsAlt_Temporary.ConvertArray<StoreCostPackage>();
            object[] Rewards_Temporary = SelnoRelFullSerialiserBridge.Deserialise(typeof(StoreRewardPackage), json.GetValueOrDefault<List<object>>("Rewards"));
            this.Rewards = Rewards_Temporary.ConvertArray<StoreRewardPackage>();
            MetaTag = json.GetValueOrDefault<string>("MetaTag");
            IsDiscounted = json.GetValueOrDefault<bool>("IsDiscounted");
            DiscountValue = json.GetValueOrDefault<float>("DiscountValue");
            // JSON numbers arrive as long. The cast to int keeps only the low 32 bits, so a value
            // above int.MaxValue wraps and does not throw.
            ItemId = (int)json.GetValueOrDefault<long>("ItemId");
            Name = json.GetValueOrDefault<string>("Name");

            base.Deserialise(json);
        }

        /// <summary>
        /// Encrypts every cost, alt cost and reward package in place. A null array, an empty array
        /// or a null entry is skipped rather than treated as an error.
        /// </summary>
        public void Encrypt()
        {

            if (Costs != null && Costs.Length > 0)
            {
                foreach (StoreCostPackage item in Costs)
                {
                    if (item != null)
                    {
                        item.Encrypt();
                    }
                }
            }

            if (CostsAlt != null && CostsAlt.Length > 0)
            {
                foreach (StoreCostPackage item in CostsAlt)
                {
                    if (item != null)
                    {
                        item.Encrypt();
                    }
                }
            }

            if (Rewards != null && Rewards.Length > 0)
            {
                foreach (StoreRewardPackage item in Rewards)
                {
                    if (item != null)
                    {
                        item.Encrypt();
                    }
                }
            }
        }
    }
}
