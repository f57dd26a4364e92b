/*
 * Store cost holding per-platform product strings for iOS, Google Play and Amazon, plus a
 * non-consumable flag. After Encrypt, the three public fields hold text encrypted with a
 * per-instance random key, and the decrypted* properties are how plain values are read or changed.
 * Serialising writes the fields as they stand, and pKey is never written.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvneDor.Store.Core
{
	public class InAppPurchaseCost : StoreCostPackage
	{
		public string iOS;
		public string GooglePlay;
		public string Amazon;
		public bool IsNonConsumable;
		
		private string pKey;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.Store.Core.InAppPurchaseCost";
			
			json["iOS"] = iOS;
			
			json["GooglePlay"] = GooglePlay;
			
			json["Amazon"] = Amazon;
			
			json["IsNonConsumable"] = IsNonConsumable;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			iOS = SafeDeserialisation.GetValueOrDefault<string>(json, "iOS");
			GooglePlay = SafeDeserialisation.GetValueOrDefault<string>(json, "GooglePlay");
			Amazon = SafeDeserialisation.GetValueOrDefault<string>(json, "Amazon");
			IsNonConsumable = SafeDeserialisation.GetValueOrDefault<bool>(json, "IsNonConsumable");
			base.Deserialise(json);
		}
		
		/// <summary>
		/// Encrypt treats the current field values as plain text: it draws a new 16-character key,
		/// then sets each value through its property, which encrypts it. Calling it again would
		/// encrypt already encrypted text under a fresh key.
		/// </summary>
		public override void Encrypt()
		{
			pKey = StoreDataEncrypter.RandomKey_String(16);
			
			decryptediOS = iOS;
			decryptedGooglePlay = GooglePlay;
			decryptedAmazon = Amazon;
		}
		
		public string decryptediOS
		{
			get
			{
				return StoreDataEncrypter.Decrypt(iOS, pKey);
			}
			set
			{
				iOS = StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
		
		public string decryptedGooglePlay
		{
			get
			{
				return StoreDataEncrypter.Decrypt(GooglePlay, pKey);
			}
			set
			{
				GooglePlay = StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
		
		public string decryptedAmazon
		{
			get
			{
				return StoreDataEncrypter.Decrypt(Amazon, pKey);
			}
			set
			{
				Amazon = StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
		
		public InAppPurchaseCost()
		{
		}

	}
}
