/*
 * Drives purchases for a game store. SetStoreFrontCollection must run first, after IAPManager has
 * made its provider, to subscribe to provider results and prepare the provider. Purchase wraps the
 * caller's callbacks, then routes the item by its costs: free items succeed at once, a lone in-app
 * cost goes to the platform provider through a pending-purchase list, and anything else goes to
 * the subclass's ProcessCosts. Success runs ProcessPurchasedItem, which grants rewards and follows
 * item-reference rewards recursively. Provider results that match no pending purchase are handled
 * as restored purchases.
 */
using System.Collections.Generic;
using EvneDor.Store.Core;
using UnityEngine;

namespace BrivaRo.Store
{
	public abstract class StoreManagerBase : MonoBehaviour
	{
		private StoreFrontCollection m_StoreFrontCollection;

		public StoreFrontCollection StoreFrontCollection	{ get { return m_StoreFrontCollection; } }
		public bool IsInitialized { get; protected set; }

		/// <summary>
		/// Called when the Store is first set up, and when a patch is downloaded
		/// Validates StoreFront Data
		/// Prepares IAP Provider for new items
		/// </summary>
		/// <param name="lStoreFrontCollection">L store front collection.</param>
		/// <param name="lVerifyReceipts">If set to <c>true</c> l verify receipts.</param>
		public virtual void SetStoreFrontCollection(StoreFrontCollection lStoreFrontCollection, bool lVerifyReceipts)
		{
			Debug.Log("[Store] Initialising with StoreFronts", gameObject);

			// Recreating the list drops any purchases still waiting on the provider, so their
			// callbacks never run after a re-setup such as a patch.
			m_PendingIAPPurchases = new List<PendingPurchase>();

			if(IAPManager.Instance.Provider != null)
			{
				// Unsubscribing first keeps the handler attached only once when this runs again,
				// so a single result is not processed twice.
				IAPManager.Instance.Provider.OnPurchaseComplete -= IAPPurchaseComplete;
				IAPManager.Instance.Provider.OnPurchaseComplete += IAPPurchaseComplete;
				m_StoreFrontCollection = lStoreFrontCollection;

				IAPManager.Instance.Provider.Prepare(lStoreFrontCollection.StoreFronts, lVerifyReceipts);
				// IsInitialized is only set when a provider exists; otherwise Purchase refuses
				// every item.
				IsInitialized = true;
			}
			else
			{
				Debug.LogError("Unable to Initialize StoreManager, IAPManager must be initialized first.");
			}
		}

		public abstract bool IsItemPurchased(int lStoreItemId);

		/// <summary>
		/// Called only for non-consumables not yet owned, before their rewards are processed.
		/// </summary>
		protected abstract void SetItemPurchased(int lStoreItemId, bool lWasRestoredPurchase);

		public virtual void Purchase(StoreItem lStoreItem, SuccessHandler lOnPurchaseSuccess, FailureHandler lOnPurchaseFailure = null)
		{
			// In this case only the caller's failure callback runs; the subclass
			// OnPurchaseComplete hook is not called.
			if(!IsInitialized)
			{
				Debug.LogError("Cannot perform purchase as StoreManagerBase has not been intialised with a StoreFrontCollection");
				if(lOnPurchaseFailure != null)
				{
					lOnPurchaseFailure(lStoreItem);
				}
				return;
			}

			// Success first records and rewards the item, then tells the subclass, then the
			// caller, so both see the item already granted.
			SuccessHandler onPurchaseSuccess = delegate(StoreItem lWrappedItem) {

				ProcessPurchasedItem(lWrappedItem, false);
				OnPurchaseComplete( lStoreItem, true, false );
				if(lOnPurchaseSuccess != null)
				{
					lOnPurchaseSuccess(lWrappedItem);
				}
			};

			FailureHandler onPurchaseFailure = delegate(StoreItem lWrappedItem) {
				OnPurchaseComplete( lStoreItem, false, false );
				if(lOnPurchaseFailure != null)
				{
					lOnPurchaseFailure(lWrappedItem);
				}
			};

			ProcessCostsInternal(lStoreItem, onPurchaseSuccess, onPurchaseFailure);
		}

		private void ProcessCostsInternal(StoreItem lStoreItem, SuccessHandler lOnPurchaseSuccess, FailureHandler lOnPurchaseFailure)
		{
			// An item with a null or empty cost array succeeds immediately, without any payment
			// step.
			if(lStoreItem.Costs == null ||  lStoreItem.Costs.Length == 0)
			{
				if(lOnPurchaseSuccess != null)
				{
					lOnPurchaseSuccess(lStoreItem);
				}
				return;
			}

			// Only a single cost that is an InAppPurchaseCost goes to the platform; for example,
			// one in-app cost plus one currency cost, or one non-IAP cost, falls through to
			// ProcessCosts.
			if(lStoreItem.Costs.Length == 1)
			{
				InAppPurchaseCost cost = lStoreItem.Costs[0] as InAppPurchaseCost;
				if(cost != null)
				{
					ProcessCostsIAP( lStoreItem, cost, lOnPurchaseSuccess, lOnPurchaseFailure );
					return;
				}
			}

			ProcessCosts(lStoreItem, lOnPurchaseSuccess, lOnPurchaseFailure);
		}

		protected abstract void ProcessCosts(StoreItem lItem, SuccessHandler lOnPurchaseSuccess, FailureHandler lOnPurchaseFailure);

		/// <summary>
		/// Expects that all costs have been paid for. This could be an in-app purchase, or taking a game currency
		/// </summary>
		/// <param name="lItem">Item.</param>
		/// <param name="lWasRestoredPurchase">Whether the purchase was restored.</param>
		public void ProcessPurchasedItem(StoreItem lItem, bool lWasRestoredPurchase)
		{
			Debug.Log("[Store] Processing purchased item: "+lItem.Name+" (ItemId:"+lItem.ItemId+")", gameObject);

			bool processReward = false;

			// Consumables grant rewards on every call; non-consumables only on the first, so a
			// restore of an owned item grants nothing again.
			if(lItem.Consumable)
			{
				processReward = true;
			}
			else
			{
				if(!IsItemPurchased(lItem.ItemId))
				{
					SetItemPurchased(lItem.ItemId, lWasRestoredPurchase);
					processReward = true;
				}
				else
				{
					Debug.Log("[Store] Detected Restore Purchase. Ignoring process purchase for non-consumable item already purchased: "+lItem.Name+" (ItemId:"+lItem.ItemId+")", gameObject);
				}
			}

			if(processReward)
			{
				// Each reward is dispatched in order; item-reference rewards re-enter this method
				// for the referenced item.
				for(int i = 0; i < lItem.Rewards.Length; i++)
				{
					ProcessRewardInternal(lItem, lItem.Rewards[i], lWasRestoredPurchase);
				}
			}
		}

		protected virtual void ProcessCostsIAP(StoreItem lItem, InAppPurchaseCost lCost, SuccessHandler lOnPurchaseSuccess, FailureHandler lOnPurchaseFailure)
		{
			// A null item reports failure through the callback, whereas a missing initialisation
			// or a missing cost throws; on the Purchase path both of those are already guaranteed.
			if(lItem == null)
			{
				Debug.LogError("Unable to purchase item. Provided item was null.");
				if(lOnPurchaseFailure != null)
				{
					lOnPurchaseFailure(lItem);
				}
				return;
			}

			if(!IsInitialized)
			{
				throw new System.Exception("Unable to purchase item. StoreManager not initialized. This should have been checked for earlier in the purchase procces.");
			}

			if(lCost == null)
			{
				throw new System.Exception("Expected InAppPurchaseCost in item: "+lItem.Name);
			}

			// The pending entry is added before calling the provider because a provider may raise
			// its result synchronously inside Purchase, as NullIAPProvider does.
			EnqueueIAPPurchase( lItem, delegate(IAPPurchaseResult lResult) {
				if(lResult.Success)
				{
					if(lOnPurchaseSuccess != null)
					{
						lOnPurchaseSuccess( lItem );
					}
				}
				else
				{
					if(lOnPurchaseFailure != null)
					{
						lOnPurchaseFailure( lItem );
					}
				}
			});
			
			IAPManager.Instance.Provider.Purchase(lItem);
		}

		private void ProcessRewardInternal(StoreItem lItem, StoreRewardPackage lReward, bool lWasRestoredPurchase)
		{
			ItemReferenceReward referenceReward = lReward as ItemReferenceReward;
			if(referenceReward != null)
			{
				// The referenced item is looked up by its decrypted front and item names; its own
				// consumable and ownership rules then apply.
				StoreItem refItem = StoreFrontCollection.GetStoreItem(referenceReward.decryptedStoreRef, referenceReward.decryptedItemRef);
				if(refItem != null)
				{
					ProcessPurchasedItem(refItem, lWasRestoredPurchase);
				}
				else
				{
					Debug.LogError("Unknown ItemReferenceReward: "+referenceReward.StoreRef+"."+referenceReward.ItemRef+" in Item:"+lItem.Name);
				}
			}
			else
			{
				ProcessReward(lItem, lReward, lWasRestoredPurchase);
			}
		}

		public abstract void ProcessReward(StoreItem lParentStoreItem, StoreRewardPackage lReward, bool lWasRestoredPurchase);

		private void IAPPurchaseComplete(IAPPurchaseResult lPurchase)
		{
			// A result with no matching pending purchase is assumed to be a restore and is granted
			// with the restored flag.
			if(! _DequeueIAPPurchase(lPurchase) ) 		//Assume restore purchase request
			{
				StoreItem item = StoreFrontCollection.GetStoreItem(lPurchase.StoreItemId);
				if(item != null)
				{
					Debug.Log ("[Store] Detected Restored Purchase for Item: "+item.Name+" with IAP ID:"+lPurchase.PlatformSpecificId);
					ProcessPurchasedItem( item, true );
					OnPurchaseComplete( item, true, true );//Treated as a regular purchase at the moment
				}
				else
				{
					Debug.LogError("[Store] Unknown IAP: "+lPurchase.StoreItemId+" during possible restore purchases.");
				}
			}
		}

		/// <summary>
		/// Subclass hook called after each purchase attempt and each detected restore, after
		/// rewards have been granted for successes.
		/// </summary>
		public abstract void OnPurchaseComplete(StoreItem lItem, bool lWasSuccess, bool lWasRestoredPurchase);

		public delegate void FailureHandler(StoreItem lItem);

		public delegate void SuccessHandler(StoreItem lItem);

		//Simple FIFO queue
		private List<PendingPurchase> m_PendingIAPPurchases;


		/// <summary>
		/// Pairs an item awaiting a provider result with the callback that resolves it.
		/// </summary>
		private class PendingPurchase
		{
			public StoreItem Item;
			public IAPProvider.PurchaseCompleteHandler OnComplete;
		}

		private void EnqueueIAPPurchase(StoreItem lItem, IAPProvider.PurchaseCompleteHandler lOnComplete = null)
		{
			PendingPurchase purchase = new PendingPurchase();
			purchase.Item = lItem;
			purchase.OnComplete = lOnComplete;
			if(m_PendingIAPPurchases == null)
			{
				m_PendingIAPPurchases = new List<PendingPurchase>();
			}
			m_PendingIAPPurchases.Add(purchase);
		}

		/// <summary>
		/// Matches on item id only and takes the earliest entry, so two pending buys of the same
		/// item resolve in the order they were enqueued; the callback runs before the entry is
		/// removed.
		/// </summary>
		private bool _DequeueIAPPurchase(IAPPurchaseResult lPurchase)
		{
			bool foundPurchase = false;

			if(m_PendingIAPPurchases != null)
			{
				for(int i = 0; i < m_PendingIAPPurchases.Count; i++)
				{
					if(m_PendingIAPPurchases[i].Item.ItemId == lPurchase.StoreItemId)
					{
						m_PendingIAPPurchases[i].OnComplete(lPurchase);
						m_PendingIAPPurchases.RemoveAt(i);
						foundPurchase = true;
						break;
					}
				}
			}
			return foundPurchase;
		}
	}
}
