/*
 * Plain data carrier for a user's basic social profile: an identifier, a display name, an image
 * link, and the user's id on a named network. Every field is a string, written out and read back
 * under a key of the same name.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.UserAccount.Common
{
    public class BasicSocialUserInformation : FuzzNetObject
    {
        /// <summary>
        /// Identifier is stored separately from NetworkUserId, so the two can hold different
        /// values.
        /// </summary>
        public string Identifier;

        public string DisplayName;

        public string ImageUrl;

        public string NetworkUserId;

        /// <summary>
        /// Network names the network that NetworkUserId belongs to.
        /// </summary>
        public string Network;

        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);

            json["$classname"] = "EvneDor.UserAccount.Common.BasicSocialUserInformation";

            json["Identifier"] = Identifier;
            json["DisplayName"] = DisplayName;
            json["ImageUrl"] = ImageUrl;
            json["NetworkUserId"] = NetworkUserId;
            json["Network"] = Network;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {

            Identifier = json.GetValueOrDefault<string>("Identifier");
            DisplayName = json.GetValueOrDefault<string>("DisplayName");
            ImageUrl = json.GetValueOrDefault<string>("ImageUrl");
            NetworkUserId = json.GetValueOrDefault<string>("NetworkUserId");
            Network = json.GetValueOrDefault<string>("Network");

            // The base class is called last, so it reads its keys after these fields are set.
            base.Deserialise(json);
        }
    }
}
