// Stand-in for the EvraNix SDK's payment service: offers the products asked for that its catalogue holds and declines every purchase unless a test set StandIn.Store.Paid.
using System;
using System.Collections.Generic;
using EvraNix.UnityIAP;

namespace EvraNix
{
	public static class Payment
	{
		/// <summary>
		/// The code the service gives a purchase the user did not pay for (cancelled).
		/// </summary>
		internal const int Declined = -21011;

		public static event Action<Purchase> PurchaseSucceededEvent;
		public static event Action<Error, string> PurchaseFailedEvent;

		public static void GetProducts(string[] productIds, Action<Error, List<Product>, List<string>> callback)
		{
			StandIn.Store.Calls.Add("products " + string.Join(",", productIds));
			List<Product> products = new List<Product>();
			List<string> invalidProductIds = new List<string>();
			foreach (string id in productIds)
			{
				decimal price;
				if (StandIn.Store.Prices.TryGetValue(id, out price))
				{
					products.Add(new Product(id, id, string.Empty, new Price(price, StandIn.Store.Currency)));
				}
				else
				{
					invalidProductIds.Add(id);
				}
			}
			callback(null, products, invalidProductIds);
		}

		public static void GetPurchases(Action<Error, List<Purchase>> callback)
		{
			callback(null, new List<Purchase>());
		}

		public static void RequestPurchase(string productId, string developerPayload)
		{
			StandIn.Store.Calls.Add("purchase " + productId);
			if (!StandIn.Store.Paid)
			{
				if (PurchaseFailedEvent != null)
				{
					PurchaseFailedEvent(new Error(Declined, "purchase declined"), productId);
				}
				return;
			}
			string transactionId = StandIn.Store.NewTransactionId();
			if (PurchaseSucceededEvent != null)
			{
				PurchaseSucceededEvent(new Purchase(productId, transactionId, StandIn.Store.Receipt(productId, transactionId, developerPayload)));
			}
		}

		public static void ConsumePurchase(string transactionId, Action<Error> callback)
		{
			StandIn.Store.Calls.Add("consume " + transactionId);
			if (callback != null)
			{
				callback(null);
			}
		}
	}
}

namespace EvraNix.UnityIAP
{
	public class Price
	{
		internal Price(decimal value, string currency)
		{
			Value = value;
			Currency = currency;
		}

		public decimal Value { get; private set; }
		public string Currency { get; private set; }
	}

	public class Product
	{
		internal Product(string id, string title, string description, Price price)
		{
			ID = id;
			Title = title;
			Description = description;
			Prices = new List<Price> { price };
		}

		public string ID { get; private set; }
		public string Title { get; private set; }
		public string Description { get; private set; }
		public List<Price> Prices { get; private set; }
	}

	public class Purchase
	{
		internal Purchase(string productId, string transactionId, string receipt)
		{
			ProductId = productId;
			TransactionId = transactionId;
			Receipt = receipt;
		}

		public string ProductId { get; private set; }
		public string TransactionId { get; private set; }
		public string Receipt { get; private set; }
	}
}
