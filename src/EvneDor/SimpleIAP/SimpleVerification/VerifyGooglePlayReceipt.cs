/*
 * Google Play variant that adds the raw ReceiptData to the generic verification request. The base
 * constructor runs first, so every instance already has its nonce before ReceiptData is stored.
 */
using System.Collections.Generic;

namespace EvneDor.SimpleIAP.SimpleVerification
{
	public class VerifyGooglePlayReceipt : VerifyGenericReceipt
	{
		public string ReceiptData;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.SimpleIAP.SimpleVerification.VerifyGooglePlayReceipt";
			
			json["ReceiptData"] = ReceiptData;
			
			json["Nonce"] = Nonce;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			ReceiptData = SafeDeserialisation.GetValueOrDefault<string>(json, "ReceiptData");
			// Reading Nonce here replaces the value generated at construction with the one held in
			// the dictionary.
			Nonce = SafeDeserialisation.GetValueOrDefault<string>(json, "Nonce");
			base.Deserialise(json);
		}
		
		public VerifyGooglePlayReceipt(string ReceiptData)
		{
			this.ReceiptData = ReceiptData;
		}

	}
}
