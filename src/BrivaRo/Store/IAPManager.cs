/*
 * Singleton component that builds its platform purchase provider during Awake through the subclass
 * factory and exposes it to the store code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BrivaRo.MiniJSON;
using UnityEngine;

namespace BrivaRo.Store
{
	/// <summary>
	/// Abstraction layer for IAP Providers
	/// Platform IAP Providers implement an instance of IAPProvider
	/// </summary>
	public abstract class IAPManager : SingletonMonoBehaviour<IAPManager>
	{
		public IAPProvider Provider { get; private set; }

		public override void Awake ()
		{
			base.Awake ();
			Provider = CreateIAPProvider ();
		}

		protected abstract IAPProvider CreateIAPProvider ();

		public static string GetBase64ReceiptPayload(string lReceipt)
		{
			if(string.IsNullOrEmpty(lReceipt))
			{
				return string.Empty;
			}
			Dictionary<string,object> receiptObject = Json.Deserialize(lReceipt) as Dictionary<string,object>;
			// A receipt that is not a JSON object, or that lacks a string Payload value, throws
			// here; an empty receipt already returned an empty string above.
			string payload = receiptObject["Payload"] as string;
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(payload));
		}
	}
}
