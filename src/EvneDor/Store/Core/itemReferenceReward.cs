/*
 * Holds a reward's item and store references and copies them to and from a JSON-style dictionary
 * along with the base package's members. It can also switch both values to encrypted form under a
 * random key held by this instance, after which the plain values are read through the decrypted
 * properties.
 */
using System.Collections.Generic;
using FullSerializer;

namespace EvneDor.Store.Core
{
    public class ItemReferenceReward : StoreRewardPackage
    {
        public string ItemRef;
        public string StoreRef;

        protected override void SerialiseMembers(Dictionary<string, object> json)
        {
            base.SerialiseMembers(json);
            // Set after the base call, so it replaces any class name the base put in the
            // dictionary.
            json["$classname"] = "EvneDor.Store.Core.ItemReferenceReward";
            json["ItemRef"] = ItemRef;
            json["StoreRef"] = StoreRef;
        }

        public override void Deserialise(Dictionary<string, object> json)
        {
            // A missing key gives the helper's default value.
            ItemRef = SafeDeserialisation.GetValueOrDefault<string>(json, "ItemRef");
            StoreRef = SafeDeserialisation.GetValueOrDefault<string>(json, "StoreRef");
            base.Deserialise(json);
        }

        string pKey;
        public override void Encrypt()
        {
            pKey = StoreDataEncrypter.RandomKey_String(16);
            // Passing the current plain values through the setters leaves ItemRef and StoreRef
            // holding ciphertext under the new key.
            decryptedItemRef = ItemRef;
            decryptedStoreRef = StoreRef;
        }

        public string decryptedItemRef
        {
            get { return StoreDataEncrypter.Decrypt(ItemRef, pKey); }
            set
            {
                ItemRef = StoreDataEncrypter.Encrypt(value, pKey);
            }
        }

        public string decryptedStoreRef
        {
            get { return StoreDataEncrypter.Decrypt(StoreRef, pKey); }
            set
            {
                StoreRef = StoreDataEncrypter.Encrypt(value, pKey);
            }
        }
    }
}
