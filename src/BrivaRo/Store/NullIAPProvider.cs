/*
 * Provider that contacts no store: Prepare only sets the initialised flag, every purchase and
 * restore succeeds immediately, and every item costs the same fixed price string.
 */
using System;
using System.Collections.Generic;
using EvneDor.Store.Core;
using UnityEngine;

namespace BrivaRo.Store
{
	public class NullIAPProvider : IAPProvider
	{
		private bool m_Initialised = false;

		public override void Prepare(IList<StoreFront> lStoreFronts, bool lVerifyReceipts)
		{
			m_Initialised = true;
		}

		public override bool IsInitialized ()
		{
			return m_Initialised;
		}

		public override void Purchase (StoreItem lItem)
		{
			Debug.Log("NullIAPProvider purchased: "+lItem);
			// The result is raised synchronously inside Purchase, so callers must enqueue their
			// pending purchase before calling it.
			_OnPurchaseComplete(new IAPPurchaseResult {
				Success = true,
				CurrencyCode = "en",
				LocalPrice = 1,
				PlatformSpecificId = "dummy.iap",
				StoreItemId = lItem.ItemId
			});
		}

		/// <summary>
		/// Takes a Callback which returns True if the restore is successful.
		/// </summary>
		/// <param name="completeCallback">Complete callback.</param>
		public override void RestorePurchases (Action<bool> completeCallback)
		{
			Debug.Log("NullIAPProvider RestorePurchase ");
			// A null callback throws here.
			completeCallback.Invoke( true );
		}

		public override string GetCostOfItem (InAppPurchaseCost lCost)
		{
			return "$0.01";
		}
	}
}
