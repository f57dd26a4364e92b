using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Store.FlashSales
{
    /// <summary>
    /// One time-limited offer for a single item. It carries its own costs, rewards, timing,
    /// purchase limits and the content for a dialog and a banner.
    /// </summary>
    public class FlashSale : FuzzNetObject
    {

        /// <summary>
        /// This flash sales ID.
        /// </summary>
        public int FlashSaleId;

        /// <summary>
        /// Controls if this flash sale is enabled. e.g. If the sale has been removed, we want disabled so it doesn't appear on the client.
        /// </summary>
        public bool SaleEnabled;

        /// <summary>
        /// The front-end name of the flash sale. e.g. Epic Deal #42
        /// </summary>
        public string Name;

        /// <summary>
        /// The ID of the one item that can be bought in this sale. The one itme for sale.
        /// </summary>
        public int OriginalItemId;

        /// <summary>
        /// The original item's display (name). e.g. Brutal Blacksmith Booster Pack
        /// </summary>
        public string OriginalItemDisplayName;

        /// <summary>
        /// The priority used to sort the flash sales. Lower priority means this will be placed higher in the list of sales. e.g priority 1 is the first sale in the array, priority 2 is the second, 3 is the third, etc.
        /// </summary>
        public int Priority;

        /// <summary>
        /// Any restrictions for providing the flash sale. e.g class or lord point restrictions.
        /// </summary>
        public FlashSalesRestriction[] Restrictions;
        /// <summary>
        /// The costs for this flash sale.
        /// </summary>
        public EvneDor.Store.Core.StoreCostPackage[] Costs;

        /// <summary>
        /// The rewards for buying this flash sale.
        /// </summary>
        public EvneDor.Store.Core.StoreRewardPackage[] Rewards;

        /// <summary>
        /// The unix start time for this flash sale. When is the flash sale active?
        /// </summary>
        public long StartTime;

        /// <summary>
        /// The unix end time for this flash sales. When is the flash sale inactive?
        /// </summary>
        public long EndTime;

        /// <summary>
        /// Grace time for the flash sale. e.g if you have restrictions on how long you can purchase this flash sale you can provide a grace time below where the restrictions are ignored. This value is in seconds.
        /// </summary>
        public int GraceTime;

        /// <summary>
        /// The recurrence time is how long to wait until the flash sale can be used again after finished used. This value is in seconds.
        /// </summary>
        public int RecurrenceTime;

        /// <summary>
        /// This controls how many times the flash sale can be used by this client. e.g the client gets 5 uses of this flash sale which can occur in the recurrence time. This makes more sense when you think of the use case for why we have recurrence. We can provide the player with multiple 'daily deals' / flash sales that can be spread out across the hours of the day.
        /// </summary>
        public int RecurrenceTotal;

        /// <summary>
        /// If the client forgets that it's used this flash sale then the server will know the true count and provide fewer later.
        /// </summary>
        public int PurchaseTotal;

        /// <summary>
        /// If this flash sale started while the user was offline this value determines whether to display a special dialog showing the sale was missed.
        /// </summary>
        public bool MissedNotification;

        /// <summary>
        /// Normally the client will display the normal 'flash sale has begun' message. However, in the case a user opens the game on device A and device B doesn't realise and then the user reopens the game on device B the server needs to tell the client how many times to show the 'flash sale has begun' message. We never want to remind the player they missed the flash sale.
        /// </summary>
        public int DisplayNotificationDialogMaxTimes;
        /// <summary>
        /// The amount of time to wait before showing the flash sale to the player after they complete the 'seen' request e.g server says in 5s they can see this flash sale.
        /// </summary>
        public int ClientDelay;

        /// <summary>
        /// A nice information container for the customisable fields for the flash sale message. e.g the titled flash sale image and message.
        /// </summary>
        public NotificationInformation DialogInfo;

        /// <summary>
        /// A nice information container for showing a banner for this flash sale.
        /// </summary>
        public BannerInformation BannerInfo;

        /// <summary>
        /// Field order here does not matter, because the values are placed in a dictionary by key.
        /// The class name must match the FlashSale case in FuzzNetObjectCreator.
        /// </summary>
        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            json["$classname"] = "EvneDor.Store.FlashSales.FlashSale";

            json["FlashSaleId"] = FlashSaleId;
            json["SaleEnabled"] = SaleEnabled;
            json["Name"] = Name;
            json["OriginalItemId"] = OriginalItemId;
            json["OriginalItemDisplayName"] = OriginalItemDisplayName;
            json["Priority"] = Priority;
            json["Restrictions"] = Restrictions;
            json["Costs"] = Costs;
            json["Rewards"] = Rewards;
            // StartTime and EndTime are written as long, so unix times beyond the int range are
            // kept.
            json["StartTime"] = StartTime;
            json["EndTime"] = EndTime;
            json["GraceTime"] = GraceTime;
            json["RecurrenceTime"] = RecurrenceTime;
            json["RecurrenceTotal"] = RecurrenceTotal;
            json["PurchaseTotal"] = PurchaseTotal;
            json["MissedNotification"] = MissedNotification;
            json["DisplayNotificationDialogMaxTimes"] = DisplayNotificationDialogMaxTimes;
            json["ClientDelay"] = ClientDelay;
            json["DialogInfo"] = DialogInfo;
            json["BannerInfo"] = BannerInfo;

        }

        /// <summary>
        /// Reads each field by key, and the base is read last. If a key is missing,
        /// GetValueOrDefault gives the default instead of failing.
        /// </summary>
        public override void Deserialise(Dictionary<string, object> json)
        {

            FlashSaleId = (int)json.GetValueOrDefault<long>("FlashSaleId");
            SaleEnabled = json.GetValueOrDefault<bool>("SaleEnabled");
            Name = json.GetValueOrDefault<string>("Name");
            OriginalItemId = (int)json.GetValueOrDefault<long>("OriginalItemId");
            OriginalItemDisplayName = json.GetValueOrDefault<string>("OriginalItemDisplayName");
            Priority = (int)json.GetValueOrDefault<long>("Priority");
            // Restrictions are converted directly from the list. Costs and Rewards instead go
            // through the bridge with an explicit type, as they do in StoreItem.
            Restrictions = json.GetValueOrDefault<List<object>>("Restrictions").SafelyToArray<object>().ConvertArray<FlashSalesRestriction>();
            object[] Costs_Temporary = SelnoRelFullSerialiserBridge.Deserialise(typeof(EvneDor.Store.Core.StoreCostPackage), json.GetValueOrDefault<List<object>>("Costs"));
            this.Costs = Costs_Temporary.ConvertArray<EvneDor.Store.Core.StoreCostPackage>();
            object[] Rewards_Temporary = SelnoRelFullSerialiserBridge.Deserialise(typeof(EvneDor.Store.Core.StoreRewardPackage), json.GetValueOrDefault<List<object>>("Rewards"));
            this.Rewards = Rewards_Temporary.ConvertArray<EvneDor.Store.Core.StoreRewardPackage>();
            // The times are kept as long with no cast, unlike the second-based durations that
            // follow. Those durations are cast to int and wrap if they are above int.MaxValue.
            StartTime = json.GetValueOrDefault<long>("StartTime");
            EndTime = json.GetValueOrDefault<long>("EndTime");
            GraceTime = (int)json.GetValueOrDefault<long>("GraceTime");
            RecurrenceTime = (int)json.GetValueOrDefault<long>("RecurrenceTime");
            RecurrenceTotal = (int)json.GetValueOrDefault<long>("RecurrenceTotal");
            PurchaseTotal = (int)json.GetValueOrDefault<long>("PurchaseTotal");
            MissedNotification = json.GetValueOrDefault<bool>("MissedNotification");
            DisplayNotificationDialogMaxTimes = (int)json.GetValueOrDefault<long>("DisplayNotificationDialogMaxTimes");
            ClientDelay = (int)json.GetValueOrDefault<long>("ClientDelay");
            // The nested dialog and banner objects are rebuilt from their dictionaries by
            // ConvertObject and then cast. If the embedded class name gives an object of another
            // type, this cast throws.
            DialogInfo = (EvneDor.Store.FlashSales.NotificationInformation)EvneDor.EvneDorTools.ConvertObject(json.GetValueOrDefault<Dictionary<string, object>>("DialogInfo"));
            BannerInfo = (EvneDor.Store.FlashSales.BannerInformation)EvneDor.EvneDorTools.ConvertObject(json.GetValueOrDefault<Dictionary<string, object>>("BannerInfo"));

            base.Deserialise(json);
        }

    }
}
