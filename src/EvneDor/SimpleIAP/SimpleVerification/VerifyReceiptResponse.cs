/*
 * Server reply to a receipt check. VerifyGenericReceipt uses both fields: it looks for an IAPVALID
 * prefix in the trimmed ResponseData, and it Base64-decodes Signature to compare with a hash it
 * computes itself.
 */
using System.Collections.Generic;

namespace EvneDor.SimpleIAP.SimpleVerification
{
	public class VerifyReceiptResponse : FuzzNetResponse
	{
		public string ResponseData;
		public string Signature;
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.SimpleIAP.SimpleVerification.VerifyReceiptResponse";
			
			json["ResponseData"] = ResponseData;
			
			json["Signature"] = Signature;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			ResponseData = SafeDeserialisation.GetValueOrDefault<string>(json, "ResponseData");
			Signature = SafeDeserialisation.GetValueOrDefault<string>(json, "Signature");
			base.Deserialise(json);
		}
		
		public VerifyReceiptResponse()
		{
		}

	}
}
