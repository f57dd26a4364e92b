/*
 * Carries one tag for a reward package and serialises and deserialises it with the base members.
 * It can also encrypt the tag in place under a random 16-character key that this instance holds.
 */
using System.Collections.Generic;
using FullSerializer;

namespace EvneDor.Store.Core
{
    public class ObjectTagRewardPackage : StoreRewardPackage
    {
        public string Tag;

        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Core.ObjectTagRewardPackage";
            json["Tag"] = Tag;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {
            Tag = SafeDeserialisation.GetValueOrDefault<string>(json, "Tag");
            base.Deserialise(json);
        }

        string pKey;
        public override void Encrypt()
        {
            pKey = StoreDataEncrypter.RandomKey_String(16);
            // Assigning through the setter replaces Tag with its ciphertext, so the plain tag is
            // then read through decryptedTag.
            decryptedTag = Tag;
        }

        public string decryptedTag
        {
            get { return StoreDataEncrypter.Decrypt(Tag, pKey); }
            set
            {
                Tag = StoreDataEncrypter.Encrypt(value, pKey);
            }
        }
    }
}
