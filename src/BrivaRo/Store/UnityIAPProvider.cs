/*
 * Bridges the game's store fronts to Unity IAP on Google Play. Prepare gathers every in-app cost
 * from the store fronts into a mapping keyed by its Google Play identifier, registers one product
 * per identifier and initialises Unity Purchasing once per process. Purchase looks up the product,
 * records a pending entry and starts the store purchase. The store's ProcessPurchase callback only
 * queues verification, which Update later runs, sending the receipt to the verification server
 * when VerifyReceipts is set. Success and failure both resolve the pending entry back to a
 * StoreItem id and report an IAPPurchaseResult through _OnPurchaseComplete, confirming the store
 * transaction on success or on an invalid signature.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using EvneDor;
using EvneDor.Clock;
using EvneDor.Store;
using EvneDor.Store.Core;
using EvneDor.SimpleIAP;
using EvneDor.SimpleIAP.SimpleVerification;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace BrivaRo.Store
{
	
	/// <summary>
	/// Instance state is only usable after Prepare and the OnInitialized callback; until then
	/// IsInitialized is false and Purchase and RestorePurchases only log.
	/// </summary>
	public class UnityIAPProvider : IAPProvider, IStoreListener
	{
		#region Private Members
		
		/// <summary>
		/// Real-time seconds to wait before the editor restore response fires in RestorePurchases;
		/// SetPurchaseDelay changes it.
		/// </summary>
		[SerializeField]private float 				m_EditorPurchaseDelay = 1f;
		[SerializeField]private DebugResponseMode	m_EditorResponseTest = DebugResponseMode.UserCancelled;
		
		
		/// <summary>
		/// When set, failing to reach the verification server counts as a successful purchase
		/// instead of an invalid signature.
		/// </summary>
		private bool 								m_ReceiptNoFuzznetFallback = false;
		/// <summary>
		/// When set, _VerifyPurchase sends a fixed test receipt in place of the product's real one.
		/// </summary>
		private bool								m_TestReceiptFailure = false;
		private BasicFuzzNetter 					m_FuzzNetter;
		private IStoreController 					m_StoreController;
		private IExtensionProvider 					m_StoreExtensionProvider;
		/// <summary>
		/// Maps the Google Play identifier of an in-app cost to the items sold under it; cleared
		/// and rebuilt on every Prepare.
		/// </summary>
		private Dictionary<string,ProductInfo>		m_IAPMapping;
		/// <summary>
		/// Purchases started but not yet resolved, matched back to their StoreItem by identifier in
		/// the order they were pushed.
		/// </summary>
		private List<PurchasePending>				m_PurchaseQueue;
		/// <summary>
		/// Kept from a failed Initialize call or OnInitializeFailed so that each later Purchase
		/// warns about it.
		/// </summary>
		private Exception							m_InitialisationException = null;
		/// <summary>
		/// Verification work queued by ProcessPurchase and drained by Update, so checking a receipt
		/// starts outside the store callback.
		/// </summary>
		private Queue<Action>						m_PendingActions;
		#endregion
		
		/// <summary>
		/// Apart from Success, each name is parsed by name into PurchaseFailureReason, so the names
		/// must stay identical to that enum's members.
		/// </summary>
		public enum DebugResponseMode
		{
			Success,                    // Simulate a successful purchase
			ExistingPurchasePending,    // Simulate failed purchase because existing purchase is still pending
			ProductUnavailable,         // Simulate failed purchase because productId is unavailable
			PurchasingUnavailable,      // Simulate failed purchase because IAP is unavailable to make payments
			SignatureInvalid,           // Simulate failed purchase because the receipts signature is invalid
			UserCancelled,              // Simulate failed purchase because the user cancelled the purchase request
			PaymentDeclined,            // Simulate failed purchase because the payment was declined
			Unknown                     // Simulate failed purchase for an unknown reason
		}
		
		/// <summary>
		/// Static, so it is shared by every instance: once any Prepare attempts initialisation,
		/// later Prepare calls on any instance skip it.
		/// </summary>
		public static bool UnityPurchasingInitialised { get; private set; }
		public bool ReceiptNoFuzznetFallback { get { return m_ReceiptNoFuzznetFallback; } set { m_ReceiptNoFuzznetFallback = value; } }
		public bool	TestReceiptFailure { get { return m_TestReceiptFailure; } set { m_TestReceiptFailure = value; } }
		public bool VerifyReceipts { get; private set; }

		/// <summary>
		/// Used as the store name in product IDs and in log text; identifiers themselves always
		/// come from the Google Play field of a cost.
		/// </summary>
		public static string PlatformStoreName { get { return "GooglePlay"; } }

		public UnityIAPProvider()
		{
			m_IAPMapping = new Dictionary<string,ProductInfo>();
			m_PurchaseQueue = new List<PurchasePending>();
			m_PendingActions = new Queue<Action>();
		}

		/// <summary>
		/// Only InAppPurchaseCost entries with a non-empty identifier are mapped. Items sharing an
		/// identifier are merged into one ProductInfo through AddItem, which keeps the first item's
		/// consumable flag; for example two consumable items with identifier X give one product X
		/// holding both items, while a second non-consumable item with X is rejected.
		/// </summary>
		public override void Prepare(IList<EvneDor.Store.Core.StoreFront> lStoreFronts, bool lVerifyReceipts)
		{
			VerifyReceipts = lVerifyReceipts;
			m_IAPMapping.Clear();
			
			// Fetched before the null check, so the verifier is set even when no store fronts are
			// given.
			m_FuzzNetter = FuzzNetterManager.Instance.GetFuzzNetter();
			
			if(lStoreFronts == null)
			{
				Debug.LogError("[StoreManager] Did not expect null array for lStoreFronts");
				return;
			}
			
			for(int i = 0; i < lStoreFronts.Count; i++)
			{
				for(int k = 0; k < lStoreFronts[i].Items.Length; k ++)
				{
					// Null items or items without a cost array are skipped with a warning rather
					// than stopping the scan.
					if(lStoreFronts[i].Items[k] == null || lStoreFronts[i].Items[k].Costs == null)
					{
						LogWarning("Possible invalid store data");
						continue;
					}
					
					// check id
					for(int j = 0; j < lStoreFronts[i].Items[k].Costs.Length; j ++)
					{
						StoreItem lStoreItem = lStoreFronts[i].Items[k];
						InAppPurchaseCost lIAPCost = lStoreItem.Costs[j] as InAppPurchaseCost;
						
						if(lIAPCost != null)
						{
							string lProductID = ProductInfo.GetIAPIdentifier(lIAPCost);
							if(string.IsNullOrEmpty(lProductID))
							{
								LogWarning(
									string.Format("Item {0} does not have an id for {1}, will not add product definition.",
										lStoreItem.Name, PlatformStoreName));
								continue;
							}
							
							ProductInfo lProductInfo;
							if (!m_IAPMapping.TryGetValue(lProductID, out lProductInfo))
							{
								lProductInfo = new ProductInfo(lStoreItem);
								m_IAPMapping.Add(lProductID, lProductInfo);
							}
							else
							{
								lProductInfo.AddItem(lStoreItem);
							}
						}
					}
				}
			}
			
			// One product per distinct identifier, typed consumable or non-consumable from the
			// first item mapped to it.
			ConfigurationBuilder lBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (KeyValuePair<string,ProductInfo> lKeyValString in m_IAPMapping)
			{
				lBuilder.AddProduct(
						lKeyValString.Value.IAPIdentifier,
						lKeyValString.Value.Consumable ? ProductType.Consumable : ProductType.NonConsumable, // NonConsumable for account wide
						new IDs { { lKeyValString.Value.IAPIdentifier, PlatformStoreName } }
					);
			}
			
			// With no products Initialize is never called, so IsInitialized stays false and every
			// purchase only logs an error.
			if(lBuilder.products.Count == 0)
			{
				LogWarning("No valid products to initialize UnityPurchasing with, will not initalize");
			}
			else
			{
				if(UnityPurchasingInitialised == false)
				{
					try
					{
						// Initialize completes later through OnInitialized or OnInitializeFailed;
						// an argument exception thrown here is stored instead of propagated.
						UnityPurchasing.Initialize(this, lBuilder);
						m_InitialisationException = null;
					}
					catch(System.ArgumentException e)
					{
						m_InitialisationException = e;
						LogError(string.Format("UnityPurchasing failed to initialise due to argument exception. Is it being initialised twice or twice too quickly?\n Exception:{0}\nCallStack:{1}", e.Message, e.StackTrace));
					}
				
					// Set even after an exception, so no later Prepare retries initialisation.
					UnityPurchasingInitialised = true;
					
					Log(string.Format("UnityPurchasing Initialised with {0} products", lBuilder.products.Count));
				}
				else
				{
					Log("Skipping second initialisation of UnityPurchasing");
				}
			}
		}

		public override bool IsInitialized()
		{
			// Both references arrive together in OnInitialized, so either being null means the
			// store is not ready.
			return (m_StoreController != null && m_StoreExtensionProvider != null);
		}
		
		/// <summary>
		/// Exceptions thrown while starting the purchase are logged and swallowed, so the caller
		/// receives no result for that attempt.
		/// </summary>
		public override void Purchase(StoreItem lItem)
		{
			if(m_InitialisationException != null)
			{
				LogWarning(string.Format("An exception during initialisation means this purchase may fail. \nException:{0} \nStacktrace:{1}", m_InitialisationException.Message,m_InitialisationException.StackTrace));
			}
			
			try
			{
				if (IsInitialized())
				{
					float lPurchaseDelay = 0f;
					
					if(lPurchaseDelay <= 0)
					{
						_InternalPurchaseTrigger(lItem);
					}
					else
					{
						LogWarning(string.Format("Emulating delay on purchase of item {0} for {1} seconds", lItem.Name, lPurchaseDelay));
						StartCoroutine(DelayedAction(lPurchaseDelay, () => 
						{
							_InternalPurchaseTrigger(lItem);
						}));
					}
				}
				else
				{
					LogError(string.Format("Unable to purchase item '{0}', IAPManager not initialized.", lItem.Name));
				}
			}
			catch (Exception e)
			{
				LogError("Exception occurred during purchase attempt: " + e);
			}
		}
		
		/// <summary>
		/// The callback reports whether restoring started, not what was restored; on platforms
		/// other than Android, iOS, macOS and the two editors it is never invoked.
		/// </summary>
		public override void RestorePurchases(Action<bool> completeCallback)
		{
			if (!IsInitialized())
			{
				Log("Unable to restore purchases, UnityPurchaseManager has not initialized.");
				if(completeCallback != null) completeCallback(false);
				return;
			}
			
			// Do our own, as we always want to restore purchases (even if managed)
			if(Application.platform == RuntimePlatform.Android)
			{
				// Verification for each restored product is only queued here, so the callback
				// below reports true before any restored purchase is reported.
				RestorePurchasesManually();

				if(completeCallback != null)
				{
					completeCallback(true);
				}
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				Log("RestorePurchases started ...");

				// For iOS Apple's StoreKit will ask the user for their password when restoring purchases.
				
				IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Restored transactions arrive through ProcessPurchase in the same way as new
				// purchases.
				apple.RestoreTransactions((bool lResult) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
					if(completeCallback != null)
					{
						completeCallback(lResult); 
					}
					Log ("RestorePurchases continuing: " + lResult +
						 ". If no further messages, no purchases available to restore.");
				});
			}
			else if (Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.OSXEditor)
			{
				// Waits m_EditorPurchaseDelay real-time seconds, then always reports false.
				StartCoroutine(DelayedAction(m_EditorPurchaseDelay, () => 
				{
					Log("RestorePurchases not supported on this platform.");

					if (completeCallback != null)
					{
						completeCallback(false);
					}
				}));
			}
			else
			{
				LogError("No explicit process required for restoring purchases on this platform.");
			}
		}

		#region Purchase Queue
		
		/// <summary>
		/// One started purchase: the StoreItem id and the in-app cost whose identifier is compared
		/// with the store's product id.
		/// </summary>
		private class PurchasePending
		{
			public int					ItemId = 0;
			public InAppPurchaseCost	Cost = null;
		}

		/// <summary>
		/// Only the item's first in-app cost is recorded; an item with none is logged and not
		/// queued, so its result later falls back to the mapping.
		/// </summary>
		private void PushPurchaseQueueItem(StoreItem lItem)
		{
			InAppPurchaseCost lCost = null;
			
			for(int j = 0; j < lItem.Costs.Length; j ++)
			{
				lCost = lItem.Costs[j] as InAppPurchaseCost;
				
				if(lCost != null)
				{
					break;
				}
			}
			
			if(lCost != null)
			{
				PurchasePending lPendingPurchase = new PurchasePending();
				
				lPendingPurchase.ItemId = lItem.ItemId;
				lPendingPurchase.Cost = lCost;
				
				m_PurchaseQueue.Add(lPendingPurchase);

				Log("Purchase pushed to queue:" + lItem.ItemId);
			}
			else
			{
				LogError("Expected all items in queue to have in app purchase costs. Item: " + lItem.ItemId);
			}
		}
		
		/// <summary>
		/// Removes and returns the oldest entry whose identifier equals the product id, so two
		/// purchases of one product resolve in push order; returns null when none matches.
		/// </summary>
		private PurchasePending PopPurchaseQueueItem(string lIdentifier)
		{
			for(int i = 0; i < m_PurchaseQueue.Count; i ++)
			{
				PurchasePending lItem = m_PurchaseQueue[i];
				
				if(lItem.Cost != null)
				{
					string lProductID = ProductInfo.GetIAPIdentifier(lItem.Cost);
					if (lProductID == lIdentifier)
					{
						m_PurchaseQueue.RemoveAt(i);
						Log("Purchase popped from queue:" + lItem.ItemId);
						return lItem;
					}
				}
				else
				{
					LogError("Expected all items in queue to have in app purchase costs. Item: " + lItem.ItemId);
				}
			}
			
			return null;
		}
		
		#endregion
		
		#region Interface: IStoreListener
		
		/// <summary>
		/// Called by Unity Purchasing after Initialize succeeds; from here on IsInitialized is
		/// true.
		/// </summary>
		public void OnInitialized(IStoreController lController, IExtensionProvider lExtensionProvider)
		{
			Log("Successfully initialized the purchase system.");
			m_StoreController = lController;
			m_StoreExtensionProvider = lExtensionProvider;
		}
		
		public void OnInitializeFailed(InitializationFailureReason lError)
		{	
			LogError("Error initializing purchase system: " + lError);
			
			// Keeps an earlier argument exception from Initialize rather than overwriting it.
			if(m_InitialisationException == null)
			{
				m_InitialisationException = new Exception("Error initializing purchase system: " + lError);
			}
		}
		#endregion

		/// <summary>
		/// Replays every non-consumable product that has a receipt through ProcessPurchase;
		/// consumables are never restored here.
		/// </summary>
		private void RestorePurchasesManually()
		{
			int lProductsRestored = 0;

			Product[] lProducts = m_StoreController.products.all;

			for (int i = 0; i < lProducts.Length; i++)
			{
				// Check for one time only purchases (also known as Non-Consumables)
				if (lProducts[i].definition.type == ProductType.NonConsumable && lProducts[i].hasReceipt)
				{
					Log("Manually Restoring purchase for product: " + lProducts[i].definition.id);
					ProcessPurchase(lProducts[i]);
					lProductsRestored ++;
				}
			}
			Log("Manually restored " + lProductsRestored + " purchases");
		}

		// Where we pend calls to OnPurchaseSucceeded until the purchase has been verified
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs lResultArgs)
		{
			return ProcessPurchase(lResultArgs.purchasedProduct);
		}
		
		/// <summary>
		/// Products missing from the mapping are logged and never verified. Every path returns
		/// Pending, so the store keeps the transaction open until ConfirmPendingPurchase is called
		/// from the success or invalid-signature path.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(Product lPurchasedProduct)
		{
			if(m_IAPMapping.ContainsKey(lPurchasedProduct.definition.id))
			{
				// The product is captured in the closure; verification starts the next time Update
				// drains the queue.
				m_PendingActions.Enqueue(()=>
				{
					_VerifyPurchase(lPurchasedProduct);
				});
			}
			else
			{
				LogError(string.Format("Purchase returned but could not find StoreItem with id '{0}' that the purchase began with. This shouldn't happen.", lPurchasedProduct.definition.id));
			}
			
			return PurchaseProcessingResult.Pending;
		}
		
		/// <summary>
		/// Outcomes: an unreachable server gives success only when ReceiptNoFuzznetFallback is set
		/// and SignatureInvalid otherwise; any other server error, or a receipt not confirmed and
		/// properly signed, gives SignatureInvalid; a confirmed, properly signed receipt gives
		/// success. Without VerifyReceipts every purchase succeeds at once.
		/// </summary>
		private void _VerifyPurchase(Product lPurchasedProduct)
		{
			if(VerifyReceipts)
			{
				string lSpecifiedRecieptPayload = lPurchasedProduct.receipt;
				
				if(m_TestReceiptFailure)
				{
					LogWarning("Testing receipt verification fails on server with invalid receipt!");
					lSpecifiedRecieptPayload = @"{""Store"":""GooglePlay"",""TransactionID"":""GPA.3322-8731-7728-71738"",""Payload"":""{\""json\"":\""{\\\""orderId\\\"":\\\""GPA.3322-8731-7728-71738\\\"",\\\""packageName\\\"":\\\""com.example.sampleapp\\\"",\\\""productId\\\"":\\\""sampleapp_sparksa\\\"",\\\""purchaseTime\\\"":1504618627734,\\\""purchaseState\\\"":0,\\\""purchaseToken\\\"":\\\""FAILME\\\""}\"",\""signature\"":\""ThisShouldMakeItFailForSure==\""}""}";
				}

				// https://developer.android.com/google/play/billing/billing_reference.html#billing-codes
				var lVerifyRequest = new VerifyGooglePlayReceipt(IAPManager.GetBase64ReceiptPayload(lSpecifiedRecieptPayload));
				lVerifyRequest.fuzznetRequestCompleteCallback = (FuzzNetRequest lResponse) =>
				{
					if(lResponse.fuzznetError != null)
					{
						if(lResponse.fuzznetError is FuzznetNetworkAccessError)
						{
							if(ReceiptNoFuzznetFallback)
							{
								Log("Unable to reach server for Google verification, giving benefit of the doubt.");
								_ProcessPurchaseSuccess(lPurchasedProduct);
							}
							else
							{
								Log("Google purchase failure - FuzzNet verification server unavailable");
								_ProcessPurchaseFailed(lPurchasedProduct,PurchaseFailureReason.SignatureInvalid);
								Debug.LogException(new Exception("FuzznetNetworkAccess Error on receipt validation: " + lResponse.fuzznetError.message));
							}
						}
						else
						{
							Log("Google purchase failure - receipt rejected by FuzzNet verification server.");
							_ProcessPurchaseFailed(lPurchasedProduct,PurchaseFailureReason.SignatureInvalid);
						}
					}
					else
					{
						VerifyReceiptResponse lResult = lVerifyRequest.fuzznetResponse as VerifyReceiptResponse;
						if(lVerifyRequest.IsConfirmedAndProperlySigned == true)
						{
							Log("Google Receipt verified, is valid, signing also valid.");
							_ProcessPurchaseSuccess(lPurchasedProduct);
						}
						else
						{
							Debug.Log("Google purchase failure - receipt verification check is not properly signed (or is invalid receipt).");
							_ProcessPurchaseFailed(lPurchasedProduct,PurchaseFailureReason.SignatureInvalid);
						}
					}
				};
				m_FuzzNetter.Send(lVerifyRequest, new BasicFuzzNetter.Options
				{
					networkErrorAsFuzzNetError = true
				});
			}
			else
			{
				LogError("Receipt verification disabled for this platform, will not verify purchase");
				_ProcessPurchaseSuccess(lPurchasedProduct);
			}
		}

		/// <summary>
		/// Checks run in order: mapping, store product, availability. The first two failures only
		/// log, so no result is reported; an unavailable product reports PurchasingUnavailable
		/// through the failure path.
		/// </summary>
		private void _InternalPurchaseTrigger(StoreItem lItem)
		{
			ProductInfo lInfo = GetProductInfo(lItem);
			if(lInfo == null)
			{
				LogError(
					string.Format("Expected StoreItem {0} {1} IAP cost to be in IAP store item mapping.",
						lItem.Name, lItem.ItemId));
				return;
			}

			Product lProduct = m_StoreController.products.WithID(lInfo.IAPIdentifier);
			if(lProduct == null)
			{
				LogError(
					string.Format("StoreItem {0} {1} with cost IAP Identifier:{2} was not known to UnityPurchasing",
						lItem.Name, lItem.ItemId, lInfo.IAPIdentifier));
				return;
			}

			if(lProduct.availableToPurchase == false)
			{
				LogError(
					string.Format("Product was not available to purchase for StoreItem {0} {1} with cost IAP Identifier:{2}",
						lItem.Name, lItem.ItemId, lInfo.IAPIdentifier));

				_ProcessPurchaseFailed(lProduct, PurchaseFailureReason.PurchasingUnavailable);
				return;
			}

			bool lLaunchProduction = true;
			// Pushed before the store call so the result, arriving through ProcessPurchase or
			// OnPurchaseFailed, can be matched to this item.
			PushPurchaseQueueItem(lItem);
			
			if(lLaunchProduction || m_EditorResponseTest == DebugResponseMode.Success)
			{
				Log(string.Format("Attempting async purchase of item '{0}'", lItem.Name));

				// Check for special (Apple) case
				if (lProduct.definition.type == ProductType.NonConsumable && lProduct.hasReceipt)
				{
					Log("Detected already owned NonConsumable - skipping purchase");
					ProcessPurchase(lProduct);
				}
				else
				{
					m_StoreController.InitiatePurchase(lProduct);
				}
			}
			else
			{
				_ProcessPurchaseFailed(lProduct, (PurchaseFailureReason)Enum.Parse(typeof(PurchaseFailureReason), m_EditorResponseTest.ToString()));
			}
		}

		/// <summary>
		/// Reports a successful restore for the first item mapped to the identifier without any
		/// store call, verification or pending entry; the result uses fixed currency and price
		/// values and an empty receipt.
		/// </summary>
		public void RestorePurchaseTest(string lPlatformSpecificId)
		{
			Debug.Log("Testing Restore Purchase for " + lPlatformSpecificId);
			
			ProductInfo lProductInfo = GetProductInfo(lPlatformSpecificId);
			
			if(lProductInfo == null)
			{
				Debug.LogError("Unknown IAP PlatformSpecificID: " + lPlatformSpecificId);
				return;
			}
			
			// Generate mock result
			IAPPurchaseResult lResult = new IAPPurchaseResult
			{
				CurrencyCode = "GBP",
				LocalPrice = 99999,
				PlatformSpecificId = lPlatformSpecificId,
				StoreItemId = lProductInfo.FirstItem.ItemId,
				Receipt = string.Empty,
				Success = true
			};

			_OnPurchaseComplete(lResult);
		}

		/// <summary>
		/// Resolves which StoreItem a store product belongs to: the matching pending entry if there
		/// is one, otherwise the first item mapped to the product id, as happens for restores.
		/// Returns null when neither exists, and callers then report nothing. Price, currency and
		/// store-specific id come from the store's product data.
		/// </summary>
		private IAPPurchaseResult _ProcessPurchaseGeneric(Product lProduct)
		{
			IAPPurchaseResult lResult = new IAPPurchaseResult();
			
			PurchasePending lPending = PopPurchaseQueueItem(lProduct.definition.id);
			
			if(lPending != null)
			{
				lResult.StoreItemId = lPending.ItemId;
			}
			else
			{
				// Maybe it failed because our library was stale? Try and match id manually.
				ProductInfo lInfo = GetProductInfo(lProduct.definition.id);
				if(lInfo != null)
				{
					lResult.StoreItemId = lInfo.FirstItem.ItemId;
				}
				else
				{
					LogError(string.Format("Purchase failed but could not find store item with matching id '{0}'", lProduct.definition.id));
					return null;
				}
			}
			
			
			lResult.LocalPrice = lProduct.metadata.localizedPrice;
			lResult.PlatformSpecificId = lProduct.definition.storeSpecificId;
			lResult.CurrencyCode = lProduct.metadata.isoCurrencyCode;
			
			return lResult;
		}
		
		/// <summary>
		/// Reports success, then confirms the transaction so the store treats it as finished; if no
		/// StoreItem is found, nothing is reported and the transaction stays pending.
		/// </summary>
		private void _ProcessPurchaseSuccess(Product lPurchasedProduct)
		{
			if(lPurchasedProduct != null && lPurchasedProduct.definition != null)
			{
				Log(string.Format("Purchase Success for '{0}'", lPurchasedProduct.definition.id));
			}
			else
			{
				LogError("Purchase success but purchasedProduct info is null");
			}
			
			IAPPurchaseResult lResult = _ProcessPurchaseGeneric(lPurchasedProduct);
			if( lResult != null)
			{
				lResult.Success = true;
				lResult.Error = null;
				lResult.Receipt = lPurchasedProduct.receipt;
			
				_OnPurchaseComplete(lResult);
				
				Log("PRE-MARKER calling m_StoreController.ConfirmPendingPurchase.");
				m_StoreController.ConfirmPendingPurchase(lPurchasedProduct);
				Log("POST-MARKER calling m_StoreController.ConfirmPendingPurchase");
			}
		}
		
		/// <summary>
		/// Only SignatureInvalid failures are confirmed, closing the transaction without granting
		/// anything; other reasons leave the transaction as the store left it.
		/// </summary>
		private void _ProcessPurchaseFailed(Product lProduct, PurchaseFailureReason lReason)
		{
			if(lReason == PurchaseFailureReason.SignatureInvalid)
			{
				Log("Consuming purchase ignored purchase. Ignored due to invalid signature: " + lProduct.definition.id);
				m_StoreController.ConfirmPendingPurchase(lProduct);
			}

			OnPurchaseFailed(lProduct, lReason);
		}

		/// <summary>
		/// Also serves as the store's failure callback. User cancellations log at normal level,
		/// every other reason as an error; the result carries Success false and no receipt.
		/// </summary>
		public void OnPurchaseFailed(Product lProduct, PurchaseFailureReason lReason)
		{
			string lMsg = string.Format("Purchase Failed for '{0}' IsAvailable:{1} Reason:{2}", lProduct.definition.id, lProduct.availableToPurchase, lReason);
			
			switch (lReason)
			{
				case PurchaseFailureReason.UserCancelled:
					Log(lMsg);
					break;
				default:
					LogError(lMsg);
					break;
			}

			IAPPurchaseResult lResult = _ProcessPurchaseGeneric(lProduct);

			if(lResult!=null)
			{
				lResult.Success = false;
				lResult.Error = lResult.ToString();
				lResult.Receipt = null;
			
				_OnPurchaseComplete(lResult);
			}
		}

		/// <summary>
		/// Runs every queued action, including any queued while draining, before returning.
		/// </summary>
		private void Update()
		{
			while(m_PendingActions.Count > 0)
			{
				m_PendingActions.Dequeue()();
			}
		}
		
		/// <summary>
		/// Only the item's first in-app cost is checked; the loop stops there even when its
		/// identifier is not mapped.
		/// </summary>
		private ProductInfo GetProductInfo(StoreItem lItem)
		{
			foreach (var c in lItem.Costs)
			{
				InAppPurchaseCost lCost = c as InAppPurchaseCost;
				if (lCost != null)
				{
					// Find it in our mapping
					string iapIdentifier = ProductInfo.GetIAPIdentifier(lCost);
					ProductInfo lInfo;
					if (m_IAPMapping.TryGetValue(iapIdentifier, out lInfo))
					{
						return lInfo;
					}
					break;
				}
			}

			return null;
		}

		private ProductInfo GetProductInfo(string lIAPIdentifier)
		{
			ProductInfo lInfo;
			if (m_IAPMapping.TryGetValue(lIAPIdentifier, out lInfo))
			{
				return lInfo;
			}

			return null;
		}
		
		/// <summary>
		/// Returns the store's localized price text, or null before initialisation or for an
		/// identifier the store does not know.
		/// </summary>
		public override string GetCostOfItem(InAppPurchaseCost lCost)
		{
			if(m_StoreController!=null)
			{
				string lIAPIdentifier = ProductInfo.GetIAPIdentifier(lCost);
				Product lProduct = m_StoreController.products.WithID(lIAPIdentifier);
			
				if(lProduct != null)
				{
					return lProduct.metadata.localizedPriceString;
				}
			}
			
			return null;
		}
		#region Editor Testing
		public void SetPurchaseDelay(float lDelayInSeconds) { m_EditorPurchaseDelay = lDelayInSeconds; }
		
		/// <summary>
		/// Counts real time, so it is unaffected by Time.timeScale, and yields once per frame until
		/// the target time is reached.
		/// </summary>
		private IEnumerator DelayedAction(float lDelay, Action lAction)
		{
			float lTargetTime = Time.realtimeSinceStartup + lDelay;
			while(Time.realtimeSinceStartup < lTargetTime)
				yield return null;
			
			lAction();
		}
		#endregion
	}
	
	/// <summary>
	/// Groups the StoreItems sold under one Google Play identifier. The cost and the consumable
	/// flag both come from the first item, so every later item must agree with them.
	/// </summary>
	internal class ProductInfo
	{
		private List<StoreItem> 		m_Items;
		private InAppPurchaseCost		m_Cost;
		
		/// <summary>
		/// Copies the first in-app cost's platform identifiers and non-consumable flag; further
		/// in-app costs on the same item are logged and ignored. A non-consumable flag equal to the
		/// item's consumable flag means the two disagree and is logged.
		/// </summary>
		public ProductInfo(StoreItem lItem)
		{
			m_Items = new List<StoreItem>();
			m_Items.Add(lItem);
			
			for(int j = 0; j < lItem.Costs.Length; j ++)
			{
				if(lItem.Costs[j] as InAppPurchaseCost != null)
				{
					if(m_Cost == null)
					{
						m_Cost = new InAppPurchaseCost();
						// Need a 'null' encrypted version for verification to treat as GP
						m_Cost.Encrypt();
                        
                        m_Cost.decryptediOS = (lItem.Costs[j] as InAppPurchaseCost).decryptediOS;
                        m_Cost.decryptedGooglePlay = (lItem.Costs[j] as InAppPurchaseCost).decryptedGooglePlay;
                        m_Cost.decryptedAmazon = (lItem.Costs[j] as InAppPurchaseCost).decryptedAmazon;

                        m_Cost.IsNonConsumable = (lItem.Costs[j] as InAppPurchaseCost).IsNonConsumable;
					}
					else
					{
						Debug.LogError(string.Format("Did not expect multiple In App Purchase costs on one StoreItem. Store Item: {0} {1}", lItem.ItemId, lItem.Name));
					}
				}
			}

			if (m_Cost != null && m_Cost.IsNonConsumable == lItem.Consumable)
			{
				Debug.LogError(string.Format("Did not expect Consumable store item with non-consumable InAppPurchase cost. Store Item: {0} {1}", lItem.ItemId, lItem.Name));
			}
		}
		
		/// <summary>
		/// Read from the copied cost, so it equals the identifier used as this group's mapping key.
		/// </summary>
		public string IAPIdentifier { get { return GetIAPIdentifier(m_Cost); } }
		
		public bool Consumable { get { return m_Items[0].Consumable; } }
		public StoreItem FirstItem { get { return m_Items[0]; } }
		
		public static string GetIAPIdentifier(InAppPurchaseCost lCost)
		{
			return lCost.decryptedGooglePlay;
		}
		
		/// <summary>
		/// Returns the first in-app cost in cost order, or null when the item has none.
		/// </summary>
		public static InAppPurchaseCost GetFirstInAppPurchaseCost(StoreItem lStoreItem)
		{
			InAppPurchaseCost lInAppPurchaseCost = null;
			for(int j = 0; j < lStoreItem.Costs.Length; j ++)
			{
				lInAppPurchaseCost = lStoreItem.Costs[j] as InAppPurchaseCost;
				
				if(lInAppPurchaseCost != null)
				{
					return lInAppPurchaseCost;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Only consumable groups accept more items, since a restore could not tell which item was
		/// bought. The added item must share the identifier and be consumable with a consumable
		/// cost; anything else is logged and not added.
		/// </summary>
		public void AddItem(StoreItem lItem)
		{
			if(!Consumable)
			{
				Debug.LogError(
					string.Format("Non-Consumable item cost '{2}' cannot have multiple StoreItems associated with them, as there would be no way to tell which StoreItem should be used when purchases occur through 'RestorePurchases'. Ignoring: {0} {1} Already have storeIds associated with: {2}",
						lItem.ItemId, lItem.Name, IAPIdentifier));
				return;
			}
			
			InAppPurchaseCost lItemsCost = null;
			for(int j = 0; j < lItem.Costs.Length; j ++)
			{
				if(lItem.Costs[j] as InAppPurchaseCost != null)
				{
					if(lItemsCost == null)
					{
						lItemsCost = lItem.Costs[j] as InAppPurchaseCost;
					}
					else
					{
						Debug.LogError(string.Format("Did not expect multiple In App Purchase costs on one StoreItem. Store Item: {0} {1}", lItem.ItemId, lItem.Name));
					}
				}
			}
			
			if(GetIAPIdentifier(lItemsCost) == IAPIdentifier)
			{
				if (lItem.Consumable)
				{
					if (lItemsCost.IsNonConsumable != Consumable)
					{
						m_Items.Add(lItem);
					}
					else
					{
						Debug.LogError(string.Format("Mismatch between orignial item and item being added. Item being added should have costs that are consumable: {0} {1}", lItem.ItemId, lItem.Name));
					}
				}
				else
				{
					Debug.LogError(string.Format("Mismatch between orignial item and item being added. Item being added should be consumable: {0} {1}", lItem.ItemId, lItem.Name));
				}
			}
			else
			{
				Debug.LogError(string.Format("Did not expect store items to be added with different IAP Identifiers. Expected {0} Got {1} in item: {2} {3}", IAPIdentifier, GetIAPIdentifier(lItemsCost), lItem.ItemId, lItem.Name));
			}
			
		}
	}
}
