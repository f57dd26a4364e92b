/*
 * Receipt-verification request that gets a fresh 64-character nonce at construction and sends it
 * with the base request members. Once a VerifyReceiptResponse is in fuzznetResponse, three
 * properties judge it: HasSigningError compares a hash of the response text, the nonce and a fixed
 * string; IsConfirmed checks for an IAPVALID prefix; IsConfirmedAndProperlySigned requires both.
 * Each property returns null while no response exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

namespace EvneDor.SimpleIAP.SimpleVerification
{
	public class VerifyGenericReceipt : FuzzNetRequest
	{
		public string Nonce;
		
		/// <summary>
		/// One generator is shared by all instances; being static readonly, it is created only
		/// once.
		/// </summary>
		private static readonly RNGCryptoServiceProvider nonceRandom = new RNGCryptoServiceProvider();
		
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			
			json["$classname"] = "EvneDor.SimpleIAP.SimpleVerification.VerifyGenericReceipt";
			
			json["Nonce"] = Nonce;
			
		}
		
		public override void Deserialise(Dictionary<string,object> json)
		{
			Nonce = SafeDeserialisation.GetValueOrDefault<string>(json, "Nonce");
			base.Deserialise(json);
		}
		
		public VerifyGenericReceipt()
		{
			Nonce = GenerateNonce();
		}
		
		/// <summary>
		/// Maps four random bytes into [min, max) by taking the unsigned value modulo the range
		/// width. For example, RandomRange(48, 58) with value 1000003 returns 48 + 3 = 51, the
		/// character '3'.
		/// </summary>
		private static int RandomRange(int min, int max)
		{
			byte[] bytes = new byte[4];
			nonceRandom.GetBytes(bytes);
			uint value = BitConverter.ToUInt32(bytes, 0);
			return min + (int)(value % (uint)(max - min));
		}
		
		private string GenerateNonce()
		{
			string sourceString = "";
			for (int i = 0; i < 64; i++)
			{
				// Each of the 64 characters first picks a class (0 digit, 1 upper case, 2 lower
				// case) and then a code inside that class, so the nonce is always alphanumeric.
				int charMode = RandomRange(0, 3);
				if (charMode == 0)
				{
					sourceString = sourceString + (char)RandomRange(48, 58); // 0-9
				}
				else if (charMode == 1)
				{
					sourceString = sourceString + (char)RandomRange(65, 91); // A-Z
				}
				else if (charMode == 2)
				{
					sourceString = sourceString + (char)RandomRange(97, 123); // a-z
				}
			}
			return sourceString;
		}
		
		public bool? HasSigningError
		{
			get
			{
				if(fuzznetResponse == null) { return null; }
				
				// The cast throws if fuzznetResponse holds some other response type.
				VerifyReceiptResponse vrp = (VerifyReceiptResponse)fuzznetResponse;
				SHA1 sha = new SHA1CryptoServiceProvider();
				string hash = System.Text.Encoding.UTF8.GetString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(vrp.ResponseData + Nonce + "RECEIPT_SIGNING_SECRET_PLACEHOLDER")));
				string signature = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(vrp.Signature));
				
				return signature != hash;
			}
		}
		public bool? IsConfirmed
		{
			get
			{
				if(fuzznetResponse == null) { return null; }
				
				VerifyReceiptResponse vrp = (VerifyReceiptResponse)fuzznetResponse;
				return vrp.ResponseData.Trim().StartsWith("IAPVALID");
			}
		}
		public bool? IsConfirmedAndProperlySigned
		{
			get
			{
				if(fuzznetResponse == null) { return null; }
				return (IsConfirmed == true && HasSigningError == false);
			}
		}
	
	}
}
