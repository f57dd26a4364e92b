/*
 * Turns a class-name string into a new, empty object of the matching FuzzNetObject subclass, using
 * one static switch and keeping no state between calls. The strings it accepts are the ones the
 * classes write under "$classname" in SerialiseMembers. In this document, StoreFront, StoreItem,
 * FlashSale and RedeemRewardCodeResponse each write one of them, and each matching case below
 * builds that same type. Adding a new serialisable class therefore needs a case here that is
 * spelled exactly like the string in its SerialiseMembers.
 */
namespace EvneDor
{
    /// <summary>
    /// Maps the "$classname" strings that each class writes in SerialiseMembers to new, empty
    /// instances. A class that is missing here cannot be rebuilt when JSON is read.
    /// </summary>
    public class FuzzNetObjectCreator
    {
        /// <summary>
        /// The match is exact and case-sensitive, and it uses the full namespace-qualified name.
        /// The returned object is empty; the caller must fill it, for example by calling
        /// Deserialise.
        /// </summary>
        public static FuzzNetObject CreateObject(string classname)
        {
            // Every case string must equal the string that the class writes under "$classname". If
            // a class is renamed or moved to another namespace and only one of the two places is
            // changed, reading that class quietly yields null.
            switch (classname)
            {
                //EvneDor

                case "EvneDor.SelnoRelSession":
                    // Each call builds a fresh object with the parameterless constructor, so two
                    // lookups of the same name never share an instance and no field is carried
                    // over from an earlier object.
                    return new SelnoRelSession();
                case "EvneDor.FuzzNetError":
                    // Error classes are looked up in the same way as responses and data objects,
                    // so the switch makes no distinction between an error and a normal result.
                    return new FuzzNetError();
                case "EvneDor.SessionAuthenticationError":
                    return new SessionAuthenticationError();

                // C# does not allow two identical case labels in one switch, so each name maps to
                // exactly one type, and the order of the cases has no effect on the result.
                case "EvneDor.MaintenanceModeActiveError":
                    return new MaintenanceModeActiveError();

                case "EvneDor.VoidResponse":
                    return new VoidResponse();

                // namespace AdPriority
                case "EvneDor.AdPriority.AdPriority.AdSectorMetaData":
                    // The type name repeats AdPriority as two namespace segments, and the case
                    // string must keep both of them. The comment above names only the last
                    // segment, as the other section comments do.
                    return new EvneDor.AdPriority.AdPriority.AdSectorMetaData();
                case "EvneDor.AdPriority.AdPriority.AdSector":
                    return new EvneDor.AdPriority.AdPriority.AdSector();
                case "EvneDor.AdPriority.AdPriority.ProviderTier":
                    return new EvneDor.AdPriority.AdPriority.ProviderTier();
                case "EvneDor.AdPriority.AdPriority.GetAdPriorityResponse":
                    return new EvneDor.AdPriority.AdPriority.GetAdPriorityResponse();
                // namespace CloudDocument
                case "EvneDor.CloudDocument.Core.CloudDocument":
                    return new EvneDor.CloudDocument.Core.CloudDocument();
                case "EvneDor.CloudDocument.Core.GetDocumentResponse":
                    return new EvneDor.CloudDocument.Core.GetDocumentResponse();
                case "EvneDor.CloudDocument.Core.TimestampResponse":
                    return new EvneDor.CloudDocument.Core.TimestampResponse();
                case "EvneDor.CloudDocument.Core.IncompatibleClientError":
                    return new EvneDor.CloudDocument.Core.IncompatibleClientError();
                case "EvneDor.CloudDocument.Core.DocumentConflictError":
                    return new EvneDor.CloudDocument.Core.DocumentConflictError();
                case "EvneDor.CloudDocument.Core.TimestampMismatchConflictError":
                    return new EvneDor.CloudDocument.Core.TimestampMismatchConflictError();
                case "EvneDor.CloudDocument.Core.CASMismatchConflictError":
                    return new EvneDor.CloudDocument.Core.CASMismatchConflictError();
                case "EvneDor.CloudDocument.Core.NoSuchDocumentError":
                    return new EvneDor.CloudDocument.Core.NoSuchDocumentError();
                // namespace Facebook
                case "EvneDor.Facebook.Friends.GetFacebookFriendsResponse":
                    return new EvneDor.Facebook.Friends.GetFacebookFriendsResponse();
                case "EvneDor.Facebook.SignIn.ConnectFacebookResponse":
                    return new EvneDor.Facebook.SignIn.ConnectFacebookResponse();
                case "EvneDor.Facebook.SignIn.FacebookRequiresLogin":
                    return new EvneDor.Facebook.SignIn.FacebookRequiresLogin();
                // namespace GamingNetworks
                case "EvneDor.GamingNetworks.Core.ConnectGameNetworkAccountResponse":
                    return new EvneDor.GamingNetworks.Core.ConnectGameNetworkAccountResponse();
                // namespace GenericConfiguration
                case "EvneDor.GenericConfiguration.Core.GetGenericConfigurationResponse":
                    return new EvneDor.GenericConfiguration.Core.GetGenericConfigurationResponse();
                // namespace GeoIP
                case "EvneDor.GeoIP.GeoLocation.GetRegionInformationResponse":
                    return new EvneDor.GeoIP.GeoLocation.GetRegionInformationResponse();
                // namespace Localisation
                case "EvneDor.Localisation.Core.GetLocalisedStringsResponse":
                    return new EvneDor.Localisation.Core.GetLocalisedStringsResponse();
                // namespace Tournament
                case "EvneDor.MatchmakingV2.Tournament.TournamentConfig":
                    // The Tournament section lives under MatchmakingV2, so its strings begin with
                    // "EvneDor.MatchmakingV2.Tournament" even though the heading above says only
                    // Tournament.
                    return new EvneDor.MatchmakingV2.Tournament.TournamentConfig();
                case "EvneDor.MatchmakingV2.Tournament.MatchDef":
                    return new EvneDor.MatchmakingV2.Tournament.MatchDef();
                case "EvneDor.MatchmakingV2.Tournament.BracketDef":
                    return new EvneDor.MatchmakingV2.Tournament.BracketDef();
                case "EvneDor.MatchmakingV2.Tournament.TournamentData":
                    return new EvneDor.MatchmakingV2.Tournament.TournamentData();
                case "EvneDor.MatchmakingV2.Tournament.TournamentConfigsResponse":
                    return new EvneDor.MatchmakingV2.Tournament.TournamentConfigsResponse();
                case "EvneDor.MatchmakingV2.Tournament.TournamentAccessResponse":
                    return new EvneDor.MatchmakingV2.Tournament.TournamentAccessResponse();
                case "EvneDor.MatchmakingV2.Tournament.MaintenanceError":
                    // This MaintenanceError is a different class from MaintenanceModeActiveError
                    // in the root namespace, and only the full string decides which one is built.
                    return new EvneDor.MatchmakingV2.Tournament.MaintenanceError();
                // namespace NonSocialNetwork
                case "EvneDor.NonSocialNetwork.SignIn.ConnectNonSocialResponse":
                    return new EvneDor.NonSocialNetwork.SignIn.ConnectNonSocialResponse();
                case "EvneDor.NonSocialNetwork.SignIn.UserNameAlreadyExists":
                    return new EvneDor.NonSocialNetwork.SignIn.UserNameAlreadyExists();
                // namespace Fenmevo
                case "EvneDor.Fenmevo.StoreItems.SoftCurrencyPackage":
                    // The Fenmevo types sit one level deeper, in StoreItems. A name written as
                    // "EvneDor.Fenmevo.SoftCurrencyPackage" would match nothing and fall through
                    // to default.
                    return new EvneDor.Fenmevo.StoreItems.SoftCurrencyPackage();
                case "EvneDor.Fenmevo.StoreItems.HardCurrencyPackage":
                    return new EvneDor.Fenmevo.StoreItems.HardCurrencyPackage();
                case "EvneDor.Fenmevo.StoreItems.FenmevoRewardPackage":
                    return new EvneDor.Fenmevo.StoreItems.FenmevoRewardPackage();
                case "EvneDor.Fenmevo.StoreItems.SoftCurrencyRewardPackage":
                    return new EvneDor.Fenmevo.StoreItems.SoftCurrencyRewardPackage();
                case "EvneDor.Fenmevo.StoreItems.HardCurrencyRewardPackage":
                    return new EvneDor.Fenmevo.StoreItems.HardCurrencyRewardPackage();
                case "EvneDor.Fenmevo.StoreItems.CardPackRewardPackage":
                    return new EvneDor.Fenmevo.StoreItems.CardPackRewardPackage();
                // namespace Connect
                case "EvneDor.RealtimeChannel.Connect.ChannelConnectionInfo":
                    return new EvneDor.RealtimeChannel.Connect.ChannelConnectionInfo();
                case "EvneDor.RealtimeChannel.Connect.SimpleMessage":
                    return new EvneDor.RealtimeChannel.Connect.SimpleMessage();
                // namespace Channel
                case "EvneDor.RealtimeChannel.Server.Channel.JoinChannel":
                    // The Channel section's full namespace is RealtimeChannel.Server.Channel,
                    // which is not the same as the RealtimeChannel.Connect section above.
                    return new EvneDor.RealtimeChannel.Server.Channel.JoinChannel();
                case "EvneDor.RealtimeChannel.Server.Channel.ClientList":
                    return new EvneDor.RealtimeChannel.Server.Channel.ClientList();
                case "EvneDor.RealtimeChannel.Server.Channel.ClientListChange":
                    return new EvneDor.RealtimeChannel.Server.Channel.ClientListChange();
                case "EvneDor.RealtimeChannel.Server.Channel.ClientListJoin":
                    return new EvneDor.RealtimeChannel.Server.Channel.ClientListJoin();
                case "EvneDor.RealtimeChannel.Server.Channel.ClientListLeave":
                    return new EvneDor.RealtimeChannel.Server.Channel.ClientListLeave();
                case "EvneDor.RealtimeChannel.Server.Channel.ClientMessageContainer":
                    return new EvneDor.RealtimeChannel.Server.Channel.ClientMessageContainer();
                case "EvneDor.RealtimeChannel.Server.Channel.Ping":
                    return new EvneDor.RealtimeChannel.Server.Channel.Ping();
                // namespace LoadBalancing
                case "EvneDor.Ribbit.LoadBalancing.GetServerListResponse":
                    return new EvneDor.Ribbit.LoadBalancing.GetServerListResponse();
                // namespace Simple
                case "EvneDor.Session.Simple.SimpleSignInResponse":
                    return new EvneDor.Session.Simple.SimpleSignInResponse();
                // namespace SimpleVerification
                case "EvneDor.SimpleIAP.SimpleVerification.VerifyReceiptResponse":
                    return new EvneDor.SimpleIAP.SimpleVerification.VerifyReceiptResponse();
                // namespace Core
                case "EvneDor.StaticDataAPI.Core.GetStaticDocumentResponse":
                    // Two sections are headed "namespace Core", here for StaticDataAPI and below
                    // for Store. The headings do not tell them apart, but the full strings do.
                    return new EvneDor.StaticDataAPI.Core.GetStaticDocumentResponse();
                case "EvneDor.StaticDataAPI.Core.GetStaticDataVariationListResponse":
                    return new EvneDor.StaticDataAPI.Core.GetStaticDataVariationListResponse();
                case "EvneDor.StaticDataAPI.Core.GetStaticDataResponse":
                    return new EvneDor.StaticDataAPI.Core.GetStaticDataResponse();
                case "EvneDor.StaticDataAPI.Core.GetStaticDataTimeStampResponse":
                    return new EvneDor.StaticDataAPI.Core.GetStaticDataTimeStampResponse();
                // namespace StaticDataCache
                case "EvneDor.StaticDataAPI.StaticDataCache.CacheState":
                    // Besides responses and errors, plain data objects such as this cache state
                    // can also be rebuilt by name.
                    return new EvneDor.StaticDataAPI.StaticDataCache.CacheState();
                // namespace Cache
                case "EvneDor.Store.Cache.GetStoreDataVersionResponse":
                    return new EvneDor.Store.Cache.GetStoreDataVersionResponse();
                // namespace Client
                case "EvneDor.Store.Client.ClientStoreContainer":
                    return new EvneDor.Store.Client.ClientStoreContainer();
                // namespace Core
                case "EvneDor.Store.Core.StoreCostPackage":
                    // StoreCostPackage and StoreRewardPackage are the element types that StoreItem
                    // and FlashSale pass to the bridge for their Costs and Rewards arrays.
                    return new EvneDor.Store.Core.StoreCostPackage();
                case "EvneDor.Store.Core.StoreRewardPackage":
                    return new EvneDor.Store.Core.StoreRewardPackage();
                case "EvneDor.Store.Core.InAppPurchaseCost":
                    return new EvneDor.Store.Core.InAppPurchaseCost();
                case "EvneDor.Store.Core.ItemReferenceReward":
                    return new EvneDor.Store.Core.ItemReferenceReward();
                case "EvneDor.Store.Core.ObjectTagRewardPackage":
                    return new EvneDor.Store.Core.ObjectTagRewardPackage();
                // ClientStoreItem and StoreItem both have cases. The exact class name decides
                // whether a store item is rebuilt as the base type or with the full costs, rewards
                // and discount fields.
                case "EvneDor.Store.Core.ClientStoreItem":
                    return new EvneDor.Store.Core.ClientStoreItem();
                case "EvneDor.Store.Core.StoreItem":
                    // StoreItem writes exactly this string, after its base has written its own
                    // name, so an item saved as a full StoreItem is built here and not as
                    // ClientStoreItem.
                    return new EvneDor.Store.Core.StoreItem();
                case "EvneDor.Store.Core.StoreFront":
                    // StoreFront.SerialiseMembers writes this string, and StoreFront's Deserialise
                    // then rebuilds its Items array as StoreItem objects.
                    return new EvneDor.Store.Core.StoreFront();
                case "EvneDor.Store.Core.GetStoreFrontsResponse":
                    return new EvneDor.Store.Core.GetStoreFrontsResponse();
                case "EvneDor.Store.Core.PurchaseFailed":
                    return new EvneDor.Store.Core.PurchaseFailed();
                // namespace FlashSales
                case "EvneDor.Store.FlashSales.GetFlashSalesResponse":
                    return new EvneDor.Store.FlashSales.GetFlashSalesResponse();
                case "EvneDor.Store.FlashSales.FlashSaleGroup":
                    return new EvneDor.Store.FlashSales.FlashSaleGroup();
                case "EvneDor.Store.FlashSales.FlashSalesRestriction":
                    // FlashSale reads its Restrictions with SafelyToArray and ConvertArray, not
                    // through the bridge with a fixed type like its Costs and Rewards.
                    return new EvneDor.Store.FlashSales.FlashSalesRestriction();
                case "EvneDor.Store.FlashSales.FlashSale":
                    // FlashSale writes this name and carries a NotificationInformation and a
                    // BannerInformation. Its Deserialise casts the rebuilt objects to those two
                    // types.
                    return new EvneDor.Store.FlashSales.FlashSale();
                case "EvneDor.Store.FlashSales.NotificationInformation":
                    // The dialog and banner classes have cases of their own. FlashSale's
                    // Deserialise passes their nested dictionaries to ConvertObject and casts the
                    // result, and that cast throws if the object is some other type.
                    return new EvneDor.Store.FlashSales.NotificationInformation();
                case "EvneDor.Store.FlashSales.BannerInformation":
                    return new EvneDor.Store.FlashSales.BannerInformation();
                // namespace RewardCode
                case "EvneDor.Store.RewardCode.RedeemRewardCodeResponse":
                    // RedeemRewardCodeResponse writes this string. Its RewardItems are rebuilt as
                    // StoreItem, so a redeemed reward includes costs and rewards as well.
                    return new EvneDor.Store.RewardCode.RedeemRewardCodeResponse();
                case "EvneDor.Store.RewardCode.NoSuchRewardCode":
                    return new EvneDor.Store.RewardCode.NoSuchRewardCode();
                // namespace Common
                case "EvneDor.UserAccount.Common.BasicSocialUserInformation":
                    return new EvneDor.UserAccount.Common.BasicSocialUserInformation();
                // An unknown or null class name gives null and does not throw, so every caller
                // must check the result before using it.
                default:
                    // The match is exact, so a name with extra spaces or a shortened namespace
                    // also ends here.
                    return null;
            }
        }
    }
}
