// Stand-in for Unity IAP's StandardPurchasingModule and the Google Play store behind it: a store that answers unpaid.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule : AbstractPurchasingModule
	{
		StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}

		public override void Configure()
		{
			RegisterStore(GooglePlayStandIn.Name, new GooglePlayStandIn());
		}
	}

	/// <summary>
	/// Offers every product asked for at the stand-in price. A purchase is declined as cancelled by
	/// the user unless a test has set StandIn.Store.Paid.
	/// </summary>
	internal class GooglePlayStandIn : IStore, IGooglePlayConfiguration, IAppleExtensions
	{
		internal const string Name = "GooglePlay";

		IStoreCallback callback;

		public void Initialize(IStoreCallback callback)
		{
			this.callback = callback;
		}

		public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
		{
			List<ProductDescription> list = new List<ProductDescription>();
			List<string> ids = new List<string>();
			foreach (ProductDefinition definition in products)
			{
				ids.Add(definition.storeSpecificId);
				decimal price = StandIn.Store.PriceOf(definition.storeSpecificId);
				list.Add(new ProductDescription(definition.storeSpecificId, new ProductMetadata(
					"¥" + price, definition.storeSpecificId, string.Empty, StandIn.Store.Currency, price)));
			}
			StandIn.Store.Calls.Add("products " + string.Join(",", ids));
			callback.OnProductsRetrieved(list);
		}

		public void Purchase(ProductDefinition product, string developerPayload)
		{
			StandIn.Store.Calls.Add("purchase " + product.storeSpecificId);
			if (!StandIn.Store.Paid)
			{
				callback.OnPurchaseFailed(new PurchaseFailureDescription(product.storeSpecificId, PurchaseFailureReason.UserCancelled, "declined"));
				return;
			}
			string transactionId = StandIn.Store.NewTransactionId();
			callback.OnPurchaseSucceeded(product.storeSpecificId, StandIn.Store.Receipt(product.storeSpecificId, transactionId, developerPayload), transactionId);
		}

		public void FinishTransaction(ProductDefinition product, string transactionId)
		{
			StandIn.Store.Calls.Add("consume " + transactionId);
		}

		public void SetPublicKey(string key)
		{
			// The key is neither kept nor checked against receipts.
			StandIn.Store.Calls.Add("public key");
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			StandIn.Store.Calls.Add("restore");
			callback(true);
		}
	}
}
