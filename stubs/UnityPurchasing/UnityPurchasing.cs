// Stand-in for Unity IAP (UnityEngine.Purchasing): the billing service. Nothing is ever paid: every purchase fails
// (PaymentDeclined unless a test sets another reason) and restoring finds nothing. Products carry metadata built from
// the configuration (title = id, no price). Only a test's own call (the Test* members, never called by the game) can
// make one purchase go through, with a receipt the test hands in; the game's own receipt check then judges it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		/// <summary>Test hook: the reason purchases fail with. The game never sets it.</summary>
		public static PurchaseFailureReason TestFailureReason = PurchaseFailureReason.PaymentDeclined;

		private static string s_TestNextReceipt;

		/// <summary>Test hook: the next purchase is paid and carries this receipt (as the test gives it). The game never calls it.</summary>
		public static void TestPayNextPurchase(string receipt)
		{
			s_TestNextReceipt = receipt;
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (listener == null || builder == null)
			{
				throw new ArgumentException("UnityPurchasing.Initialize needs a listener and a builder");
			}
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			LocalStore lStore = new LocalStore(listener, builder.products.Select(d => new Product(d, new ProductMetadata(string.Empty, d.id, string.Empty, string.Empty, 0m))).ToArray());
			listener.OnInitialized(lStore, lStore);
		}

		internal static string TakeTestReceipt()
		{
			string lReceipt = s_TestNextReceipt;
			s_TestNextReceipt = null;
			return lReceipt;
		}

		private class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener m_Listener;
			private int m_Transactions;

			public LocalStore(IStoreListener listener, Product[] products)
			{
				m_Listener = listener;
				this.products = new ProductCollection(products);
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(string productId)
			{
				Product lProduct = products.WithID(productId);
				if (lProduct == null)
				{
					Debug.LogError("[UnityPurchasing] Unknown product " + productId);
					return;
				}
				InitiatePurchase(lProduct);
			}

			public void InitiatePurchase(Product product)
			{
				string lReceipt = TakeTestReceipt();
				if (lReceipt == null)
				{
					m_Listener.OnPurchaseFailed(product, TestFailureReason);
					return;
				}
				product.receipt = lReceipt;
				product.transactionID = "local." + (++m_Transactions);
				if (m_Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
				{
					ConfirmPendingPurchase(product);
				}
			}

			public void ConfirmPendingPurchase(Product product)
			{
				if (product != null && product.definition.type == ProductType.Consumable)
				{
					product.receipt = null;
				}
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T ? (T)(object)this : default(T);
			}

			/// <summary>Owned products (non-consumables with a receipt) are handed to the listener again, then the callback reports success.</summary>
			public void RestoreTransactions(Action<bool> callback)
			{
				foreach (Product lProduct in products.all.Where(p => p.definition.type == ProductType.NonConsumable && p.hasReceipt))
				{
					m_Listener.ProcessPurchase(new PurchaseEventArgs(lProduct));
				}
				if (callback != null)
				{
					callback(true);
				}
			}
		}
	}
}
