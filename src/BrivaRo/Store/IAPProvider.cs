/*
 * Base component for platform purchase back ends: Prepare receives the store fronts, Purchase
 * starts a buy, and each result reaches subscribers through OnPurchaseComplete, which subclasses
 * raise via _OnPurchaseComplete. StoreManagerBase subscribes to that event to resolve its pending
 * purchases.
 */
using System;
using System.Collections.Generic;
using EvneDor.Store.Core;
using UnityEngine;

namespace BrivaRo.Store
{
	public abstract class IAPProvider : MonoBehaviour
	{
		public abstract void Prepare(IList<StoreFront> lStoreFronts, bool lVerifyReceipts);
		public abstract bool IsInitialized();

		public abstract void Purchase(StoreItem lItem);

		/// <summary>
		/// Takes a Callback which returns True if the restore is successful.
		/// </summary>
		/// <param name="completeCallback">Complete callback.</param>
		public abstract void RestorePurchases(Action<bool> completeCallback);

		public abstract string GetCostOfItem(InAppPurchaseCost lCost);

		public delegate void PurchaseCompleteHandler(IAPPurchaseResult lResult);
		public event PurchaseCompleteHandler OnPurchaseComplete;

		protected virtual void _OnPurchaseComplete(IAPPurchaseResult lResult)
		{
			// Raising the event is skipped when there are no subscribers, instead of throwing.
			if(OnPurchaseComplete != null)
			{
				OnPurchaseComplete(lResult);
			}
		}

		protected void Log(string lMessage)
		{
			// The GameObject is passed as log context so the message links to this component.
			Debug.Log("[IAPProvider] "+lMessage, gameObject);
		}

		protected void LogWarning(string lMessage)
		{
			Debug.LogWarning("[IAPProvider] "+lMessage, gameObject);
		}

		protected void LogError(string lMessage)
		{
			Debug.LogError("[IAPProvider] "+lMessage, gameObject);
		}
	}
}
