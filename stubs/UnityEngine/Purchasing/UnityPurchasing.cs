// Stand-in for Unity IAP's UnityPurchasing and its purchasing manager: joins the game's listener to the registered store.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public abstract class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// With a store that answers at once, the listener is called back before this returns;
			// Unity IAP calls back later.
			new PurchasingManager(listener, builder).Initialize();
		}
	}

	internal class PurchasingManager : IStoreController, IExtensionProvider, IStoreCallback
	{
		readonly IStoreListener listener;
		readonly ConfigurationBuilder builder;
		ProductCollection collection = new ProductCollection(new Product[0]);
		bool initialized;

		internal PurchasingManager(IStoreListener listener, ConfigurationBuilder builder)
		{
			this.listener = listener;
			this.builder = builder;
		}

		internal void Initialize()
		{
			if (builder.store == null)
			{
				listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				return;
			}
			builder.store.Initialize(this);
			builder.store.RetrieveProducts(new ReadOnlyCollection<ProductDefinition>(builder.products));
		}

		public ProductCollection products
		{
			get { return collection; }
		}

		public void InitiatePurchase(Product product, string payload)
		{
			if (product == null)
			{
				return;
			}
			if (!product.availableToPurchase)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			builder.store.Purchase(product.definition, payload);
		}

		public void InitiatePurchase(Product product)
		{
			InitiatePurchase(product, string.Empty);
		}

		public void ConfirmPendingPurchase(Product product)
		{
			if (product == null)
			{
				return;
			}
			builder.store.FinishTransaction(product.definition, product.transactionID);
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			if (builder.store is T)
			{
				return (T)builder.store;
			}
			throw new ArgumentException("No store extension " + typeof(T).Name + " for store " + builder.storeName);
		}

		/// <summary>
		/// Builds the products from the store's answer. The first answer ends the initialization: it
		/// fails when the store offers none of the products asked for.
		/// </summary>
		public void OnProductsRetrieved(List<ProductDescription> descriptions)
		{
			List<Product> list = new List<Product>();
			bool any = false;
			foreach (ProductDefinition definition in builder.products)
			{
				ProductDescription description = descriptions.Find(d => d.storeSpecificId == definition.storeSpecificId);
				Product product = new Product(definition,
					description != null ? description.metadata : new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0),
					description != null);
				if (description != null && !string.IsNullOrEmpty(description.receipt))
				{
					product.receipt = UnifiedReceipt(description.receipt, description.transactionId);
					product.transactionID = description.transactionId;
				}
				any |= description != null;
				list.Add(product);
			}
			collection = new ProductCollection(list.ToArray());
			if (initialized)
			{
				return;
			}
			initialized = true;
			if (any)
			{
				listener.OnInitialized(this, this);
			}
			else
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			}
		}

		public void OnPurchaseFailed(PurchaseFailureDescription desc)
		{
			listener.OnPurchaseFailed(FindStoreProduct(desc.productId), desc.reason);
		}

		public void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier)
		{
			Product product = FindStoreProduct(storeSpecificId);
			if (product == null)
			{
				return;
			}
			product.receipt = UnifiedReceipt(receipt, transactionIdentifier);
			product.transactionID = transactionIdentifier;
			if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
			{
				ConfirmPendingPurchase(product);
			}
		}

		Product FindStoreProduct(string storeSpecificId)
		{
			foreach (Product p in collection.all)
			{
				if (p.definition.storeSpecificId == storeSpecificId)
				{
					return p;
				}
			}
			return null;
		}

		/// <summary>
		/// The receipt the game reads: the store's name, the transaction and the store's own receipt.
		/// </summary>
		string UnifiedReceipt(string payload, string transactionId)
		{
			return JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "Store", builder.storeName },
				{ "TransactionID", transactionId },
				{ "Payload", payload }
			}, StandIn.Store.Json);
		}
	}
}
