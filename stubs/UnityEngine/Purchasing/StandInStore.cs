// Stand-in helper for the app store behind Unity IAP and the EvraNix payment SDK: it answers unpaid unless a test says otherwise.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace StandIn
{
	public static class Store
	{
		/// <summary>
		/// Set only by a test's own call. While false every purchase fails as declined by the user.
		/// </summary>
		public static bool Paid;

		/// <summary>
		/// What the game asked the store, one line each, e.g. "purchase com.x.j5".
		/// </summary>
		public static readonly List<string> Calls = new List<string>();

		/// <summary>
		/// A product the store's catalogue does not list answers this price.
		/// </summary>
		internal const decimal Price = 0;

		/// <summary>
		/// The store's catalogue: the yen price set for each of the game's gem packs.
		/// </summary>
		public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>
		{
			{ "com.zaltarix.darma.j5", 120 }, { "com.zaltarix.darma.j30", 610 }, { "com.zaltarix.darma.j65", 1220 },
			{ "com.zaltarix.darma.j240", 3920 }, { "com.zaltarix.darma.j370", 5880 }, { "com.zaltarix.darma.j750", 9800 },
			{ "com.zaltarix.darma.jpack", 980 },
		};

		internal static decimal PriceOf(string productId)
		{
			decimal price;
			return Prices.TryGetValue(productId, out price) ? price : Price;
		}
		internal const string Currency = "JPY";

		/// <summary>
		/// Receipts keep their characters as they are (no \u escapes).
		/// </summary>
		internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static int transactionCount;

		internal static string NewTransactionId()
		{
			transactionCount++;
			return "GPA.STANDIN-" + transactionCount.ToString("D4");
		}

		/// <summary>
		/// A Google Play style receipt: the purchase JSON and its signature, as one JSON object.
		/// </summary>
		internal static string Receipt(string productId, string transactionId, string payload)
		{
			string json = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "orderId", transactionId },
				{ "packageName", "standin" },
				{ "productId", productId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "developerPayload", payload ?? string.Empty },
				{ "purchaseToken", "token-" + transactionId }
			}, Json);
			return JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "json", json },
				{ "signature", "standin" }
			}, Json);
		}
	}
}
