// An example of the store module library (src/EvraNix/UnityIAP): registers EvraNix.UnityIAP.PurchasingModule with Unity IAP, retrieves
// the products through its Store from the payment service and asks for a purchase of the first. The module's store
// exists only in desktop players: run with UNITY_PLATFORM=WindowsPlayer.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace IAPStore
{
	public class Example : IStoreListener
	{
		/// <summary>
		/// What the purchasing system answered, one line each.
		/// </summary>
		public readonly List<string> Lines = new List<string>();

		IStoreController controller;

		public static void Main(string[] args)
		{
			Example example = new Example();
			example.Run(args.Length > 0 ? args : new[] { "com.zaltarix.darma.j5", "com.zaltarix.darma.j30" });
			example.Lines.ForEach(Console.WriteLine);
		}

		public void Run(string[] productIds)
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(new EvraNix.UnityIAP.PurchasingModule());
			foreach (string id in productIds)
			{
				builder.AddProduct(id, ProductType.Consumable, new IDs { { id, EvraNix.UnityIAP.Store.Name } });
			}
			UnityPurchasing.Initialize(this, builder);
			if (controller != null)
			{
				controller.InitiatePurchase(controller.products.all[0]);
			}
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			this.controller = controller;
			foreach (Product product in controller.products.all)
			{
				Lines.Add("product " + product.definition.id + " " + (product.availableToPurchase ? product.metadata.localizedPriceString + " " + product.metadata.isoCurrencyCode : "not available"));
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Lines.Add("initialize failed: " + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Lines.Add("purchased " + e.purchasedProduct.definition.id);
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			Lines.Add("purchase of " + product.definition.id + " refused: " + reason);
		}
	}
}
