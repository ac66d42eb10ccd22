// Stand-in for Unity IAP's UnityEngine.Purchasing.Extension: the store and module extension points the game overrides.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Purchasing.Extension
{
	/// <summary>
	/// Has no members in this stub; Unity IAP's interface declares Configure(IPurchasingBinder),
	/// which its builder calls on every module.
	/// </summary>
	public interface IPurchasingModule
	{
	}

	public abstract class AbstractPurchasingModule : IPurchasingModule
	{
		ConfigurationBuilder builder;

		internal void Configure(ConfigurationBuilder builder)
		{
			this.builder = builder;
			Configure();
		}

		public abstract void Configure();

		/// <summary>
		/// A null store (the platform has none) is not registered.
		/// </summary>
		protected void RegisterStore(string name, IStore a)
		{
			if (a != null)
			{
				builder.RegisterStore(name, a);
			}
		}
	}

	public interface IStore
	{
		void Initialize(IStoreCallback callback);
		void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products);
		void Purchase(ProductDefinition product, string developerPayload);
		void FinishTransaction(ProductDefinition product, string transactionId);
	}

	public abstract class AbstractStore : IStore
	{
		public abstract void Initialize(IStoreCallback callback);
		public abstract void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products);
		public abstract void Purchase(ProductDefinition product, string developerPayload);
		public abstract void FinishTransaction(ProductDefinition product, string transactionId);
	}

	public interface IStoreCallback
	{
		void OnProductsRetrieved(List<ProductDescription> products);
		void OnPurchaseFailed(PurchaseFailureDescription desc);
		void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier);
	}

	public class ProductDescription
	{
		public ProductDescription(string id, ProductMetadata metadata)
			: this(id, metadata, null, null)
		{
		}

		public ProductDescription(string id, ProductMetadata metadata, string receipt, string transactionId)
		{
			storeSpecificId = id;
			this.metadata = metadata;
			this.receipt = receipt;
			this.transactionId = transactionId;
		}

		public string storeSpecificId { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; private set; }
		public string transactionId { get; set; }
	}

	public class PurchaseFailureDescription
	{
		public PurchaseFailureDescription(string productId, PurchaseFailureReason reason, string message)
		{
			this.productId = productId;
			this.reason = reason;
			this.message = message;
		}

		public string productId { get; private set; }
		public PurchaseFailureReason reason { get; private set; }
		public string message { get; private set; }
	}
}
