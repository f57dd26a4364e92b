using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Store.Core
{
    public class StoreFront : FuzzNetObject
    {
        /// <summary>
        /// the id of this store front, this is used by both the server and client to identify them
        /// </summary>
        public int StoreFrontId;

        /// <summary>
        /// the name of this store front, i.e 'storefront a to z'
        /// </summary>
        public string Name;

        /// <summary>
        /// all the items enabled within this store, corresponds to server side item id's
        /// </summary>
        public StoreItem[] Items;

        /// <summary>
        /// The meta tag for this store is currently only used on client side for providing extra information, e.g displaying the name
        /// on a banner.
        /// </summary>
        public string MetaTag;

        /// <summary>
        /// The base class writes its members first. This class then adds its own members and the
        /// class name used to rebuild it.
        /// </summary>
        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            json["$classname"] = "EvneDor.Store.Core.StoreFront";

            json["StoreFrontId"] = StoreFrontId;
            json["Name"] = Name;
            // Each StoreItem in Items writes its own class name, so the items can be rebuilt
            // individually when read.
            json["Items"] = Items;
            json["MetaTag"] = MetaTag;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {

            // The id arrives as a long, and the cast to int truncates any value that does not fit.
            StoreFrontId = (int)json.GetValueOrDefault<long>("StoreFrontId");
            Name = json.GetValueOrDefault<string>("Name");
            // Items are rebuilt through the bridge as StoreItem, which also runs each item's own
            // Deserialise.
            object[] Items_Temporary = SelnoRelFullSerialiserBridge.Deserialise(typeof(StoreItem), json.GetValueOrDefault<List<object>>("Items"));
            this.Items = Items_Temporary.ConvertArray<StoreItem>();
            MetaTag = json.GetValueOrDefault<string>("MetaTag");

            base.Deserialise(json);
        }

        /// <summary>
        /// Encrypts each item, which in turn encrypts that item's packages. Null or empty Items and
        /// null entries are skipped.
        /// </summary>
        public void Encrypt()
        {

            if (Items != null && Items.Length > 0)
            {
                foreach (StoreItem item in Items)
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
