/*
 * Runs in-app purchasing for consumable products through Unity IAP, checking each purchase with
 * the game's own server. Initialize first asks the server for the product list, registers each
 * product with Google Play and starts Unity IAP, which then calls back into OnInitialized or
 * OnInitializeFailed. Buy checks state, network and a monthly spending limit, keeps the caller's
 * callbacks in fields and starts the store purchase. The store answers through ProcessPurchase or
 * OnPurchaseFailed, and ProcessPurchase sends the receipt to the server before the purchase is
 * confirmed. Transactions the store has reported but that are not yet confirmed are held in
 * PendingProduct, keyed by transaction id.
 */
using System;
using System.Collections.Generic;
using PrideTor;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class ZalrovelPurchaseManager : SingletonMonoBehaviour<ZalrovelPurchaseManager>, IStoreListener
{
	/// <summary>
	/// Result of Buy and RestorePurchases; None only means the request was handed to the store, and
	/// the real outcome arrives later through the callbacks.
	/// </summary>
	public enum BuyFailureReason
	{
		None,
		NotInitialization,
		Initializing,
		UnknownItem,
		NotReceiveMessage,
		NetworkUnavailable,
		NotSupported,
		MonthPurLimit,
		Unknown
	}

	/// <summary>
	/// Tracks Unity IAP start-up so that Buy can tell a caller whether it was never started, is
	/// still starting, or failed.
	/// </summary>
	private enum InitializeState
	{
		NotInitialization,
		Initializing,
		Successful,
		Failure
	}

	public delegate void SuccessEvent(Product product);

	public delegate void FailureEvent(Product product, PurchaseFailureReason reason);

	/// <summary>
	/// Static, so a working controller outlives this component and lets a later Initialize call
	/// skip straight to reporting products.
	/// </summary>
	private static IStoreController StoreController;

	private static IExtensionProvider StoreExtensionProvider;

	/// <summary>
	/// Kept as a field because Unity IAP reports the result later, through OnInitialized or
	/// OnInitializeFailed, which invoke these.
	/// </summary>
	public Action<IEnumerable<Product>> OnInitializedSuccessMethod;

	public Action OnInitializedFailureMethod;

	public List<ShopData> shopDataList = new List<ShopData>();

	/// <summary>
	/// Set by BuyMainMethod just before a purchase starts and cleared after the store answers, so
	/// only one purchase's callbacks are held at a time.
	/// </summary>
	private SuccessEvent OnPurchaseSuccessResult;

	private FailureEvent OnPurchaseFailureResult;

	private InitializeState InitPurchaseState;

	/// <summary>
	/// Created only in InitializePurchasing, so it is null until that runs; readers guard with
	/// IsInitialized first.
	/// </summary>
	private Dictionary<string, Product> PendingProduct;

	/// <summary>
	/// When the controller already exists, the product list is re-fetched in the background and
	/// products are reported at once; after an earlier failure the failure callback runs again
	/// without retrying; otherwise start-up begins.
	/// </summary>
	public void Initialize(Action<IEnumerable<Product>> someOnInitializedSuccessMethod, Action someOnInitializedFailureMethod)
	{
		OnInitializedSuccessMethod = null;
		OnInitializedSuccessMethod = someOnInitializedSuccessMethod;
		OnInitializedFailureMethod = null;
		OnInitializedFailureMethod = someOnInitializedFailureMethod;
		if (StoreController == null)
		{
			if (InitPurchaseState == InitializeState.Failure)
			{
				Debug.Log("ZalrovelPurchaseManager : Initialize : InitializeState.Failure");
				OnInitializedFailureMethod();
			}
			else
			{
				InitializePurchasing();
			}
		}
		else
		{
			ConnectGetProduct(delegate
			{
			});
			OnInitializedSuccessMethod(StoreController.products.all);
		}
	}

	/// <summary>
	/// Order matters: the server product list must arrive before the ConfigurationBuilder is
	/// filled, since each ShopData.product_id becomes one registered product.
	/// </summary>
	private void InitializePurchasing()
	{
		if (!IsInitialized())
		{
			InitPurchaseState = InitializeState.Initializing;
			PendingProduct = new Dictionary<string, Product>();
			ConnectGetProduct(delegate
			{
				Debug.Log("ZalrovelPurchaseManager : InitializePurchasing : Success : Pnt1110 Or Pnt1111");
				StandardPurchasingModule standardPurchasingModule = StandardPurchasingModule.Instance();
				string storeName = string.Empty;
				Debug.Log("ZalrovelPurchaseManager : InitializePurchasing : StandardPurchasingModule Setup");
				ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(standardPurchasingModule);
				Debug.Log("ZalrovelPurchaseManager : InitializePurchasing : ConfigurationBuilder Setup");
				configurationBuilder.Configure<IGooglePlayConfiguration>().SetPublicKey(Config.GOOGLE_DEVELOPER_KEY);
				Debug.Log("ZalrovelPurchaseManager : InitializePurchasing : UNITY_ANDROID : SetPublicKey");
				storeName = "GooglePlay";
				Debug.Log("ZalrovelPurchaseManager : InitializePurchasing : storeName Setup");
				// ConnectGetProduct copies the server's price list straight in, which may be null,
				// so an empty list keeps the loop working.
				List<ShopData> list = shopDataList ?? new List<ShopData>();
				foreach (ShopData item in list)
				{
					// Every product is registered as Consumable, with its store-specific id equal
					// to product_id under the Google Play store name.
					configurationBuilder.AddProduct(item.product_id, ProductType.Consumable, new IDs
					{
						{
							item.product_id,
							storeName
						}
					});
				}
				Debug.Log("ZalrovelPurchaseManager : InitializePurchasing : AddProduct");
				UnityPurchasing.Initialize(this, configurationBuilder);
				Debug.Log("ZalrovelPurchaseManager : InitializePurchasing : UnityPurchasing.Initialize Complete!!");
			});
		}
	}

	private bool IsInitialized()
	{
		return StoreController != null && StoreExtensionProvider != null;
	}

	private bool IsNetworkConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Returns true when buying at this price would pass the monthly limit. The refresh request
	/// sent first only updates UserData when its callback runs; the comparison uses whatever totals
	/// are held at that moment. Example: total 4000, price 1200, limit 5000 gives 5200 &gt; 5000,
	/// so true.
	/// </summary>
	public bool IsMonthLimitFee(decimal price)
	{
		PNT1130Done();
		UserData instance = UserData.Instance;
		// A stored AgeCheck flag of 1 turns the limit off entirely.
		if (EncryptedPlayerPrefs.GetInt("AgeCheck") == 1)
		{
			Debug.Log("20歳以上なので購入制限無し\n月間購入額" + instance.MonthTotalFee + "円");
			return false;
		}
		// A negative limit means no limit; a limit of zero still blocks any positive price.
		if (instance.MonthLimitFee < default(decimal))
		{
			Debug.Log("制限額はありません");
			return false;
		}
		if (instance.MonthTotalFee + price > instance.MonthLimitFee)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Asks the server for the current monthly total and limit and writes them into UserData when
	/// the reply arrives; it does not wait for that reply.
	/// </summary>
	private void PNT1130Done()
	{
		NodeDataPNT1130 data = new NodeDataPNT1130();
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "code", "pnt1130" }
		};
		Dictionary<string, object> dictionary2 = dictionary;
		dictionary = new Dictionary<string, object>
		{
			{ "node_param", dictionary2 }
		};
		Dictionary<string, object> someParam = dictionary;
		NetworkManager.Instance.Connect(ConnectionCode.pnt1130, someParam, delegate(NodeDataPNT1130 Success)
		{
			data = Success;
			UserData.Instance.MonthTotalFee = (decimal)data.age_info.total_purchase;
			UserData.Instance.MonthLimitFee = (decimal)data.age_info.purchase_limit;
			Debug.Log("購入額更新");
		});
	}

	/// <summary>
	/// Returns null rather than an empty array both before start-up and when nothing is pending, so
	/// callers must check for null.
	/// </summary>
	public Product[] GetPendingProducts()
	{
		if (!IsInitialized())
		{
			return null;
		}
		if (PendingProduct.Values.Count == 0)
		{
			return null;
		}
		Product[] array = new Product[PendingProduct.Values.Count];
		PendingProduct.Values.CopyTo(array, 0);
		return array;
	}

	public Product GetProduct(string unityProductId)
	{
		if (!IsInitialized())
		{
			return null;
		}
		return StoreController.products.WithID(unityProductId);
	}

	public Product[] GetProducts()
	{
		if (!IsInitialized())
		{
			return null;
		}
		return StoreController.products.all;
	}

	/// <summary>
	/// The user id serves as the developer payload on Android and is also sent to the server with
	/// each receipt.
	/// </summary>
	private string GetPayload()
	{
		return UserData.Instance.UserID;
	}

	/// <summary>
	/// Turns the network mask on before any checks; the paths that reach OnPurchaseSuccess or
	/// OnPurchaseFailure turn it off again.
	/// </summary>
	public BuyFailureReason Buy(string someProductId, Action<Product> someBuySuccessAction, Action<Product, PurchaseFailureReason> someBuyFailureAction)
	{
		NetworkManager.Instance.MaskSetting(true);
		return BuyMainMethod(someProductId, GetPayload(), delegate(Product product)
		{
			someBuySuccessAction(product);
		}, delegate(Product product, PurchaseFailureReason reason)
		{
			someBuyFailureAction(product, reason);
		});
	}

	private BuyFailureReason BuyMainMethod(string someProductId, string somePayload, SuccessEvent someSuccessEvent, FailureEvent someFailureEvent)
	{
		// Both callbacks are required, because ProcessPurchase and OnPurchaseFailed report through
		// them.
		if (someSuccessEvent == null || someFailureEvent == null)
		{
			return BuyFailureReason.NotReceiveMessage;
		}
		try
		{
			if (!IsInitialized())
			{
				BuyFailureReason result = BuyFailureReason.Unknown;
				// Failure maps to NotInitialization, the same as never started; Successful cannot
				// occur here because IsInitialized was false.
				switch (InitPurchaseState)
				{
				case InitializeState.NotInitialization:
				case InitializeState.Failure:
					result = BuyFailureReason.NotInitialization;
					break;
				case InitializeState.Initializing:
					result = BuyFailureReason.Initializing;
					break;
				}
				return result;
			}
			Product product = StoreController.products.WithID(someProductId);
			if (product == null || !product.availableToPurchase)
			{
				Debug.Log("ProductID:" + someProductId.Blue());
				return BuyFailureReason.UnknownItem;
			}
			if (!IsNetworkConnection())
			{
				Debug.Log(EvraNix.SDK.SDKVersion.Red());
				return BuyFailureReason.NetworkUnavailable;
			}
			// Uses the store's localized price, so the limit is compared in whatever currency the
			// store reports.
			if (IsMonthLimitFee(product.metadata.localizedPrice))
			{
				Debug.Log("今月の購入額" + UserData.Instance.MonthTotalFee);
				// Shows a modal whose OK button moves to the shop scene; the caller receives
				// UnknownItem for this case.
				ModalWindow.ModalOk("購入制限", "月の購入制限額以上の商品を買おうとしています\n" + $"購入制限額は{UserData.Instance.MonthLimitFee}円です", delegate
				{
					SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.SHOP, true);
				});
				Debug.Log("購入制限額以上の商品を買おうとしています");
				return BuyFailureReason.UnknownItem;
			}
			// Callbacks are stored only after every check passes, so a rejected request leaves any
			// earlier callbacks untouched.
			OnPurchaseSuccessResult = someSuccessEvent;
			OnPurchaseFailureResult = someFailureEvent;
			if (Application.platform == RuntimePlatform.Android)
			{
				if (somePayload == null)
				{
					return BuyFailureReason.NotReceiveMessage;
				}
				StoreController.InitiatePurchase(product, somePayload);
			}
			else
			{
				StoreController.InitiatePurchase(product);
			}
			return BuyFailureReason.None;
		}
		catch (Exception)
		{
			// Clears the callbacks so a store answer after an exception finds nothing to call.
			OnPurchaseSuccessResult = null;
			OnPurchaseFailureResult = null;
			return BuyFailureReason.Unknown;
		}
	}

	/// <summary>
	/// Tells the store the transaction is finished and drops it from PendingProduct; returns false
	/// without doing either when not initialized or offline.
	/// </summary>
	public bool ConfirmPendingPurchase(Product someProduct)
	{
		if (!IsInitialized())
		{
			return false;
		}
		if (!IsNetworkConnection())
		{
			return false;
		}
		StoreController.ConfirmPendingPurchase(someProduct);
		UpdatePendingProduct(someProduct.transactionID, someProduct, PurchaseProcessingResult.Complete);
		return true;
	}

	/// <summary>
	/// Products without a receipt are ignored. Pending replaces any entry with the same transaction
	/// id; Complete removes it, and an unknown id is a no-op.
	/// </summary>
	private void UpdatePendingProduct(string someTransactionId, Product someProduct, PurchaseProcessingResult someResult)
	{
		if (!someProduct.hasReceipt)
		{
			return;
		}
		if (someResult == PurchaseProcessingResult.Pending)
		{
			if (PendingProduct.ContainsKey(someTransactionId))
			{
				PendingProduct.Remove(someTransactionId);
			}
			PendingProduct.Add(someTransactionId, someProduct);
		}
		else if (someResult == PurchaseProcessingResult.Complete && PendingProduct.ContainsKey(someTransactionId))
		{
			PendingProduct.Remove(someTransactionId);
		}
	}

	/// <summary>
	/// Works only on iPhone and macOS players; elsewhere it returns NotSupported without contacting
	/// the store.
	/// </summary>
	public BuyFailureReason RestorePurchases(SuccessEvent someSuccessEvent)
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
		{
			return BuyFailureReason.NotSupported;
		}
		if (!IsInitialized())
		{
			return BuyFailureReason.NotInitialization;
		}
		if (!IsNetworkConnection())
		{
			return BuyFailureReason.NetworkUnavailable;
		}
		IAppleExtensions extension = StoreExtensionProvider.GetExtension<IAppleExtensions>();
		// Once the restore finishes, each pending consumable with a receipt is passed to
		// someSuccessEvent; if nothing is pending it is called once with null.
		extension.RestoreTransactions(delegate(bool result)
		{
			Debug.Log("ZalrovelPurchaseManager : RestorePurchases : continuing : " + result + " : If no further messages, no purchases available to restore");
			Product[] pendingProducts = GetPendingProducts();
			if (pendingProducts == null)
			{
				someSuccessEvent(null);
				return;
			}
			for (int i = 0; i < pendingProducts.Length; i++)
			{
				Product product = pendingProducts[i];
				if (product.hasReceipt && product.definition.type == ProductType.Consumable)
				{
					someSuccessEvent(product);
				}
			}
		});
		return BuyFailureReason.None;
	}

	/// <summary>
	/// Called by Unity IAP on success. Any product that still has a receipt is an earlier purchase
	/// left unconfirmed, so it is checked with the server again, confirmed and tracked before
	/// products are reported to the caller.
	/// </summary>
	public void OnInitialized(IStoreController someController, IExtensionProvider someExtensions)
	{
		Debug.Log("ZalrovelPurchaseManager : OnInitialized");
		StoreController = someController;
		StoreExtensionProvider = someExtensions;
		InitPurchaseState = InitializeState.Successful;
		Debug.Log("ZalrovelPurchaseManager : OnInitialized : Available items ↓");
		Product[] all = StoreController.products.all;
		foreach (Product item in all)
		{
			if (item.hasReceipt)
			{
				Debug.LogFormat("リストア可能  アイテムID : {0}\nreceipt : {1}", item.definition.id, item.receipt);
				// Captures item per iteration, so each server reply confirms its own product.
				FailureConnectionProduct(item, item.receipt, delegate
				{
					ConfirmPendingPurchase(item);
					AppsFlyerTracking.TrackPurchaseEvent((float)item.metadata.localizedPrice, string.Empty, item.definition.id, item.metadata.isoCurrencyCode);
				});
			}
			else
			{
				Debug.LogFormat("receipt無し  アイテムID : {0}", item.definition.id, item.receipt);
			}
		}
		OnInitializedSuccessMethod(StoreController.products.all);
	}

	/// <summary>
	/// Called by Unity IAP on start-up failure; after this, Initialize calls report failure without
	/// retrying.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason someError)
	{
		Debug.Log("ZalrovelPurchaseManager : OnInitializeFailed : Billing failed to initialize!");
		switch (someError)
		{
		case InitializationFailureReason.AppNotKnown:
			Debug.Log("ZalrovelPurchaseManager : OnInitializeFailed : Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			Debug.Log("ZalrovelPurchaseManager : OnInitializeFailed : Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			Debug.Log("ZalrovelPurchaseManager : OnInitializeFailed : No products available for purchase!");
			break;
		}
		InitPurchaseState = InitializeState.Failure;
		OnInitializedFailureMethod();
	}

	/// <summary>
	/// Called by Unity IAP for each purchase, including ones replayed at start-up. It always
	/// returns Pending, so the store keeps the transaction until ConfirmPendingPurchase runs after
	/// the server replies.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs someArgs)
	{
		Product purchasedProduct = someArgs.purchasedProduct;
		// Recorded before any checks, so the transaction stays pending even when handling below
		// fails.
		UpdatePendingProduct(purchasedProduct.transactionID, purchasedProduct, PurchaseProcessingResult.Pending);
		if (purchasedProduct.definition.id == null)
		{
			Debug.Log("ZalrovelPurchaseManager : ProcessPurchase : Item is Not Registration!!");
			OnPurchaseFailure(purchasedProduct, PurchaseFailureReason.ProductUnavailable, SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.OnPurchaseFailureResult);
			SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.OnPurchaseSuccessResult = null;
			SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.OnPurchaseFailureResult = null;
			return PurchaseProcessingResult.Pending;
		}
		try
		{
			// The callback is passed as an argument, so the server reply can still reach it after
			// the fields are cleared just below.
			OnPurchaseSuccess(purchasedProduct, SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.OnPurchaseSuccessResult);
		}
		catch (Exception)
		{
			OnPurchaseFailure(purchasedProduct, PurchaseFailureReason.Unknown, SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.OnPurchaseFailureResult);
		}
		SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.OnPurchaseSuccessResult = null;
		SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.OnPurchaseFailureResult = null;
		return PurchaseProcessingResult.Pending;
	}

	/// <summary>
	/// The mask is turned off, the purchase confirmed and the caller told only when the server
	/// verification path calls its end action.
	/// </summary>
	private void OnPurchaseSuccess(Product product, SuccessEvent callback)
	{
		ConnectProcessPurchase(product, delegate
		{
			SingletonMonoBehaviour<NetworkManager>.Instance.MaskSetting(false);
			ConfirmPendingPurchase(product);
			if (callback != null)
			{
				callback(product);
			}
		});
	}

	/// <summary>
	/// Turns the mask off, logs the reason and forwards it to the caller's callback if there is
	/// one.
	/// </summary>
	private void OnPurchaseFailure(Product product, PurchaseFailureReason reason, FailureEvent callback)
	{
		Debug.Log("失敗".Red());
		NetworkManager.Instance.MaskSetting(false);
		switch (reason)
		{
		case PurchaseFailureReason.PurchasingUnavailable:
			Debug.Log("ZalrovelPurchaseManager : Buy : Failure\nError == PurchasingUnavailable == システムの購入機能が利用できない");
			break;
		case PurchaseFailureReason.ExistingPurchasePending:
			Debug.Log("ZalrovelPurchaseManager : Buy : Failure\nError == ExistingPurchasePending == 新たに購入をリクエストしたが既に購入処理中だった");
			break;
		case PurchaseFailureReason.ProductUnavailable:
			Debug.Log("ZalrovelPurchaseManager : Buy : Failure\nError == ProductUnavailable == ストアで購入できる商品ではない");
			break;
		case PurchaseFailureReason.SignatureInvalid:
			Debug.Log("ZalrovelPurchaseManager : Buy : Failure\nError == SignatureInvalid == 課金レシートのシグネチャ検証に失敗");
			break;
		case PurchaseFailureReason.UserCancelled:
			Debug.Log("ZalrovelPurchaseManager : Buy : Failure\nError == UserCancelled == ユーザーは購入の続行よりキャンセルを選んだ");
			break;
		case PurchaseFailureReason.PaymentDeclined:
			Debug.Log("ZalrovelPurchaseManager : Buy : Failure\nError == PaymentDeclined == 支払に問題あり");
			break;
		case PurchaseFailureReason.Unknown:
			Debug.Log("ZalrovelPurchaseManager : Buy : Failure\nError == Unknown == 認識不能な問題のある購入のすべて");
			break;
		default:
			Debug.Log("ZalrovelPurchaseManager : Buy : Failure\nError Case Not Found!!");
			break;
		}
		if (callback != null)
		{
			callback(product, reason);
		}
	}

	/// <summary>
	/// Store callback for a failed purchase; it reports through the stored failure callback without
	/// the logging or mask reset done in OnPurchaseFailure.
	/// </summary>
	public void OnPurchaseFailed(Product someProduct, PurchaseFailureReason someFailureReason)
	{
		if (OnPurchaseFailureResult != null)
		{
			OnPurchaseFailureResult(someProduct, someFailureReason);
		}
		SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.OnPurchaseSuccessResult = null;
		SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.OnPurchaseFailureResult = null;
	}

	/// <summary>
	/// Replaces shopDataList with the server's price list before calling someSuccessAction.
	/// </summary>
	public void ConnectGetProduct(Action someSuccessAction)
	{
		ConnectPnt1111<NodeDataPNT1111>(delegate(NodeDataPNT1111 Success)
		{
			shopDataList = new List<ShopData>();
			shopDataList = Success.price;
			someSuccessAction();
		});
	}

	/// <summary>
	/// Each ConnectPnt helper nests the session fields (code, qid, sid, guid, lid) and any extra
	/// values under a node_param key and passes the typed reply to someSuccessAction.
	/// </summary>
	private void ConnectPnt1110<T>(Action<T> someSuccessAction)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "code", "pnt1110" },
			{
				"qid",
				UserData.Instance.QID_OR
			},
			{
				"sid",
				EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)
			},
			{
				"guid",
				UserData.Instance.UserID
			},
			{
				"lid",
				UserData.Instance.LoginID
			}
		};
		Dictionary<string, object> dictionary2 = dictionary;
		dictionary = new Dictionary<string, object>
		{
			{ "node_param", dictionary2 }
		};
		Dictionary<string, object> someParam = dictionary;
		NetworkManager.Instance.Connect(ConnectionCode.pnt1110, someParam, delegate(T Success)
		{
			someSuccessAction(Success);
		});
	}

	private void ConnectPnt1111<T>(Action<T> someSuccessAction)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "code", "pnt1111" },
			{
				"qid",
				UserData.Instance.QID_OR
			},
			{
				"sid",
				EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)
			},
			{
				"guid",
				UserData.Instance.UserID
			},
			{
				"lid",
				UserData.Instance.LoginID
			}
		};
		Dictionary<string, object> dictionary2 = dictionary;
		dictionary = new Dictionary<string, object>
		{
			{ "node_param", dictionary2 }
		};
		Dictionary<string, object> someParam = dictionary;
		NetworkManager.Instance.Connect(ConnectionCode.pnt1111, someParam, delegate(T Success)
		{
			someSuccessAction(Success);
		});
	}

	private void ConnectPnt1112<T>(Action<T> someSuccessAction)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "code", "pnt1112" },
			{
				"qid",
				UserData.Instance.QID_OR
			},
			{
				"sid",
				EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)
			},
			{
				"guid",
				UserData.Instance.UserID
			},
			{
				"lid",
				UserData.Instance.LoginID
			}
		};
		Dictionary<string, object> dictionary2 = dictionary;
		dictionary = new Dictionary<string, object>
		{
			{ "node_param", dictionary2 }
		};
		Dictionary<string, object> someParam = dictionary;
		NetworkManager.Instance.Connect(ConnectionCode.pnt1112, someParam, delegate(T Success)
		{
			someSuccessAction(Success);
		});
	}

	/// <summary>
	/// Parses the Unity IAP receipt JSON; its Payload field is itself a JSON string holding
	/// signature and json, which are sent to the server.
	/// </summary>
	private void ConnectProcessPurchase(Product someProduct, Action someEnd)
	{
		string receipt = someProduct.receipt;
		Debug.Log(receipt);
		JsonData receiptJson = JsonMapper.ToObject(receipt);
		string store = (string)receiptJson["Store"];
		// Receipts from the fake store skip the server and finish at once, as if verification
		// succeeded.
		if (store == "fake")
		{
			Debug.Log("ZalrovelPurchaseManager : ConnectProcessPurchase : これはダミー課金です. 実際にクリスタルの購入は行われていません. データ上のクリスタルも追加されていません. レシートの検証は成功したものとして処置を進めます.");
			someEnd();
			return;
		}
		JsonData payloadJson = JsonMapper.ToObject((string)receiptJson["Payload"]);
		string signature = (string)payloadJson["signature"];
		string purchaseInfo = (string)payloadJson["json"];
		string payload = GetPayload();
		Debug.Log("json : " + purchaseInfo);
		ConnectPnt1211<NodeDataPNT1211>(purchaseInfo, signature, payload, delegate(NodeDataPNT1211 response)
		{
			// Refreshes the monthly totals after every reply, whatever the result.
			PNT1130Done();
			// Results 1, 3 and 4 all call someEnd, and only 1 also tracks the purchase; any other
			// result never calls someEnd, so the transaction is not confirmed and stays pending.
			if (response.result == 1)
			{
				AppsFlyerTracking.TrackPurchaseEvent((float)someProduct.metadata.localizedPrice, string.Empty, someProduct.definition.storeSpecificId, someProduct.metadata.isoCurrencyCode);
				someEnd();
			}
			else if (response.result == 3)
			{
				someEnd();
			}
			else if (response.result == 4)
			{
				someEnd();
			}
		});
	}

	/// <summary>
	/// Same server check as ConnectProcessPurchase, used from OnInitialized for receipts left over
	/// from earlier runs; here a fake-store receipt returns without calling someEnd, and no
	/// tracking is done.
	/// </summary>
	public void FailureConnectionProduct(Product product, string receipt, Action someEnd = null)
	{
		Debug.Log(receipt);
		JsonData receiptJson = JsonMapper.ToObject(receipt);
		string store = (string)receiptJson["Store"];
		if (store == "fake")
		{
			Debug.Log("ZalrovelPurchaseManager : ConnectProcessPurchase : これはダミー課金です. 実際にクリスタルの購入は行われていません. データ上のクリスタルも追加されていません. レシートの検証は成功したものとして処置を進めます.");
			return;
		}
		JsonData payloadJson = JsonMapper.ToObject((string)receiptJson["Payload"]);
		string signature = (string)payloadJson["signature"];
		string purchaseInfo = (string)payloadJson["json"];
		string payload = GetPayload();
		Debug.Log("json : " + purchaseInfo);
		ConnectPnt1211<NodeDataPNT1211>(purchaseInfo, signature, payload, delegate(NodeDataPNT1211 response)
		{
			PNT1130Done();
			if (response.result == 1)
			{
				someEnd();
			}
			else if (response.result == 3)
			{
				someEnd();
			}
			else if (response.result == 4)
			{
				someEnd();
			}
		});
	}

	/// <summary>
	/// Unlike the session-only helpers, this request also sends product id, transaction id, receipt
	/// and a numeric format.
	/// </summary>
	private void ConnectPnt1210<T>(string someProductId, string someTransactionId, string someReceipt, int someFormat, Action<T> someSuccessAction)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "code", "pnt1210" },
			{
				"qid",
				UserData.Instance.QID_OR
			},
			{
				"sid",
				EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)
			},
			{
				"guid",
				UserData.Instance.UserID
			},
			{
				"lid",
				UserData.Instance.LoginID
			},
			{ "product_id", someProductId },
			{ "transaction_id", someTransactionId },
			{ "receipt", someReceipt },
			{ "format", someFormat }
		};
		Dictionary<string, object> dictionary2 = dictionary;
		dictionary = new Dictionary<string, object>
		{
			{ "node_param", dictionary2 }
		};
		Dictionary<string, object> someParam = dictionary;
		NetworkManager.Instance.Connect(ConnectionCode.pnt1210, someParam, delegate(T Success)
		{
			someSuccessAction(Success);
		});
	}

	/// <summary>
	/// Request used by both receipt checks, sending the store's purchase json, its signature and
	/// the payload.
	/// </summary>
	private void ConnectPnt1211<T>(string somePurchaseInfo, string someSignature, string somePayload, Action<T> someSuccessAction)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "code", "pnt1211" },
			{
				"qid",
				UserData.Instance.QID_OR
			},
			{
				"sid",
				EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)
			},
			{
				"guid",
				UserData.Instance.UserID
			},
			{
				"lid",
				UserData.Instance.LoginID
			},
			{ "purchase_info", somePurchaseInfo },
			{ "signature", someSignature },
			{ "payload", somePayload }
		};
		Dictionary<string, object> dictionary2 = dictionary;
		dictionary = new Dictionary<string, object>
		{
			{ "node_param", dictionary2 }
		};
		Dictionary<string, object> someParam = dictionary;
		NetworkManager.Instance.Connect(ConnectionCode.pnt1211, someParam, delegate(T Success)
		{
			someSuccessAction(Success);
		});
	}

	/// <summary>
	/// Same as ConnectPnt1210 without the format field.
	/// </summary>
	private void ConnectPnt1212<T>(string someProductId, string someTransactionId, string someReceipt, Action<T> someSuccessAction)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "code", "pnt1212" },
			{
				"qid",
				UserData.Instance.QID_OR
			},
			{
				"sid",
				EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)
			},
			{
				"guid",
				UserData.Instance.UserID
			},
			{
				"lid",
				UserData.Instance.LoginID
			},
			{ "product_id", someProductId },
			{ "transaction_id", someTransactionId },
			{ "receipt", someReceipt }
		};
		Dictionary<string, object> dictionary2 = dictionary;
		dictionary = new Dictionary<string, object>
		{
			{ "node_param", dictionary2 }
		};
		Dictionary<string, object> someParam = dictionary;
		NetworkManager.Instance.Connect(ConnectionCode.pnt1212, someParam, delegate(T Success)
		{
			someSuccessAction(Success);
		});
	}
}
