/*
 * Connects Unity IAP to the Payment API. Initialize keeps Unity's callback and subscribes to
 * Payment's success and failure events, which pass results on to that callback. RetrieveProducts
 * asks for product details, then for existing purchases, and reports the merged descriptions.
 * Purchase only starts a request, and its outcome arrives later through those events.
 * FinishTransaction consumes the purchase by its transaction id, and nothing is reported to Unity
 * before Initialize has run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;

namespace EvraNix.UnityIAP
{
    public class Store : AbstractStore
    {   
        #region member

        /// <summary>
        /// Set by Initialize and null until then; every event handler and FinishTransaction does
        /// nothing while it is null.
        /// </summary>
        IStoreCallback mStoreCallback; 

        /// <summary>
        /// Error codes that Payment's failure event can report; the failure handler maps them to
        /// Unity failure reasons.
        /// </summary>
        internal const int PaymentCancelled = -21011;
        internal const int PaymentConflict = -21022;
        internal const int PaymentLimited = -21032;
        internal const int PaymentInProcess = -21042;
        #endregion
        #region tools

        internal static System.Version Unity550 = new System.Version("5.5.0");
        /// <summary>
        /// Cache for RunTimeUnityVersion; it stays null when parsing fails, so the next read tries
        /// to parse again.
        /// </summary>
        internal static System.Version unityVersion = null;
        private static System.Version RunTimeUnityVersion
        {
            get
            {
                /*获取unity版本号*/
                if (unityVersion != null)
                {
                    return unityVersion;
                }
                
                string version = Application.unityVersion;
                // Keeps one character after the last dot, which drops the release suffix. For
                // example, in "5.5.0f3" the last dot is at index 3, so 5 characters are kept,
                // giving "5.5.0". With no dot, LastIndexOf returns -1 and only one character is
                // kept, which Version rejects.
                version = version.Substring(0, version.LastIndexOf(".") + 2);
                // Version throws on malformed text; the exception is swallowed, so the result is
                // null and callers must check for it.
                try
                {
                    unityVersion = new System.Version(version);
                }
                catch (SystemException)
                {
                }
                return unityVersion;
            }
        }
        public static string Name
        {
            get { return "EvraNix"; }
        }
        #endregion
        #region interface

        public override void Initialize(IStoreCallback callback)
        {
            mStoreCallback = callback;
            // These subscriptions route purchase results to this instance; calling Initialize
            // twice would attach each handler twice.
            Payment.PurchaseSucceededEvent += _EvraNix_Payment_PurchaseSucceededEvent;
            Payment.PurchaseFailedEvent += _EvraNix_Payment_PurchaseFailedEvent;
        }

        public override void RetrieveProducts(ReadOnlyCollection<ProductDefinition> productDefinitions)
        {
            List<string> productIdList = new List<string>();
            foreach (ProductDefinition productDefinition in productDefinitions)
                productIdList.Add(productDefinition.storeSpecificId);
            // Two chained asynchronous calls: product details come first, then existing purchases,
            // and only the second callback reports to Unity.
            Payment.GetProducts(productIdList.ToArray(),
                delegate(Error err0, List<Product> products, List<string> invalidProductIds) {
                    IDictionary<string, ProductDescription> productIdToProductDescriptionDict = new Dictionary<string, ProductDescription>();
                    // On error or a null list the dictionary stays empty, so no purchase below can
                    // match.
                    if (err0 == null && products != null)
                    {
                        foreach (var product in products)
                        {
                            // The price string, currency and decimal price all come from the first
                            // entry in Prices; the string is the plain decimal ToString, not a
                            // formatted price.
                            ProductMetadata productMetadata = new ProductMetadata(
                                product.Prices[0].Value.ToString(),
                                product.Title,
                                product.Description,
                                product.Prices[0].Currency,
                                product.Prices[0].Value
                                );
                            // Dictionary.Add throws if the same ID appears twice in products.
                            productIdToProductDescriptionDict.Add(product.ID, new ProductDescription(product.ID, productMetadata));
                        }
                    }
                    
                    Payment.GetPurchases(
                        delegate(Error err1, List<Purchase> purchases) {
                            List<ProductDescription> productDescriptionList = new List<ProductDescription>();
                            if (err1 == null && purchases != null)
                            {
                                foreach (Purchase purchase in purchases)
                                {
                                    // A receipt is attached only to a known product that has none
                                    // yet, so when one product has several purchases, the first
                                    // one in the list wins.
                                    if (productIdToProductDescriptionDict.ContainsKey(purchase.ProductId)
                                        && productIdToProductDescriptionDict[purchase.ProductId].receipt == null
                                        && productIdToProductDescriptionDict[purchase.ProductId].transactionId == null)
                                    {
                                        ProductDescription productDescription = productIdToProductDescriptionDict[purchase.ProductId];
                                        // The description is rebuilt rather than changed in place:
                                        // it keeps the metadata and adds the receipt and
                                        // transaction id.
                                        ProductDescription productDescriptionReplacement = new ProductDescription(
                                            purchase.ProductId, productDescription.metadata, purchase.Receipt, purchase.TransactionId);
                                        productIdToProductDescriptionDict[purchase.ProductId] = productDescriptionReplacement;
                                    }
                                }
                                foreach (var productId in productIdToProductDescriptionDict.Keys)
                                {
                                    productDescriptionList.Add(productIdToProductDescriptionDict[productId]);
                                }
                            }
                            if (mStoreCallback != null)
                                mStoreCallback.OnProductsRetrieved(productDescriptionList);
                        }
                    );
                }
            );
        }

        /// <summary>
        /// Only starts the request; success or failure arrives later through the Payment events
        /// subscribed in Initialize.
        /// </summary>
        public override void Purchase(ProductDefinition product, string developerPayload)
        {
            Payment.RequestPurchase(product.storeSpecificId, developerPayload);
        }

        public override void FinishTransaction(ProductDefinition product, string transactionId)
        {
            if (mStoreCallback != null)
            {
                // The empty delegate ignores the consume result, so Unity is never told whether
                // consuming succeeded.
                Payment.ConsumePurchase(transactionId,
                    delegate(Error error) { });
            }
        }
        #endregion
        #region callback

        void _EvraNix_Payment_PurchaseFailedEvent(Error error,string productId)
        {
            if (mStoreCallback != null)
            {
                PurchaseFailureReason reason;
                // The conflict and in-process codes both map to ExistingPurchasePending; any other
                // code becomes Unknown.
                switch (error.Code)
                {
                    case PaymentCancelled:
                        reason = PurchaseFailureReason.UserCancelled;
                        break;
                    case PaymentConflict:
                        reason = PurchaseFailureReason.ExistingPurchasePending;
                        break;
                    case PaymentLimited:
                        reason = PurchaseFailureReason.PurchasingUnavailable;
                        break;
                    case PaymentInProcess:
                        reason = PurchaseFailureReason.ExistingPurchasePending;
                        break;
                    default:
                        reason = PurchaseFailureReason.Unknown;
                        break;
                }
                // On Unity 5.5.0 or later, an Unknown reason is replaced by enum value 7, built
                // with Enum.ToObject instead of a named member. If the version could not be
                // parsed, Unknown is kept.
                if (RunTimeUnityVersion != null && reason == PurchaseFailureReason.Unknown && RunTimeUnityVersion >= Unity550)
                {
                    reason = (PurchaseFailureReason)Enum.ToObject(typeof(PurchaseFailureReason), 7);
                }
                // The error's ToString text becomes the failure message.
                PurchaseFailureDescription failureDescription = new PurchaseFailureDescription(productId, reason, error.ToString());
                mStoreCallback.OnPurchaseFailed(failureDescription);
            }
        }

        void _EvraNix_Payment_PurchaseSucceededEvent(Purchase purchase)
        {
            if (mStoreCallback != null)
            {
                // Payment's receipt and transaction id are passed through unchanged.
                mStoreCallback.OnPurchaseSucceeded(purchase.ProductId,purchase.Receipt,purchase.TransactionId);
            }
        }

        #endregion
    }
}
