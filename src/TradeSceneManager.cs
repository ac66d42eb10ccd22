/*
 * Drives the exchange scene: on start it either requests the special-shop list and builds one
 * button per shop on the main page, or jumps straight to one shop's item list. Every server call
 * goes through ConnectAcceptance, which builds the request body via RequestDataSetting from the
 * fields holding the current shop and selected item, so those fields must be set before the call.
 * Picking an item opens a confirmation modal whose OK sends the exchange request and then shows a
 * completion modal. Two flags, flagDisplaySetup and flagBtnEventRun, gate every button wired
 * through ButtonAdd and tell SceneStart when the page is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using PrideTor;

public class TradeSceneManager : SceneRoot {
	[SerializeField]
	[Header("メインページ")]
	GameObject TradeMainPage;
	[SerializeField]
	[Header("イベント交換所遷移ボタン")]
	Button GotoEventButton;
	[SerializeField]
	[Header("イベント交換所汎用")]
	GameObject TradeBuyPage;
	[SerializeField]
	[Header("モーダル")]
	GameObject CommonTwoBtnModal;
	[SerializeField]
	GameObject CommonOneBtnModal;

	/// <summary>
	/// True once the current page is ready; SceneStart waits on it, and ButtonAdd handlers run only
	/// while it is true.
	/// </summary>
	bool flagDisplaySetup = false;
	/// <summary>
	/// True while a request or page build is in progress; ButtonAdd handlers ignore clicks while it
	/// is set.
	/// </summary>
	bool flagBtnEventRun = false;
	Button BackBtn { get { return SingletonMonoBehaviour<Header>.Instance.BackButton; } }
	event System.Action oldAction;
	NodeDataSHP1120 specialShopDataList = new NodeDataSHP1120();
	/// <summary>
	/// Shop whose items are shown; its spshop_id is sent with shp1110, and its name, filled from
	/// the reply, is used in the titles.
	/// </summary>
	NodeDataSHP1120.SPShopList specialShopBaseData = new NodeDataSHP1120.SPShopList();
	NodeDataSHP1110 specialShopMainData = new NodeDataSHP1110();
	/// <summary>
	/// Item picked in the shop list; shp1210 sends its spshop_id and object_id, and both modals
	/// read its reward and cost from here.
	/// </summary>
	NodeDataSHP1110.SPShopData selectSpecialShopItemData = new NodeDataSHP1110.SPShopData();
	NodeDataExc1120 tradeShopDataList = new NodeDataExc1120();
	NodeDataExc1120.ExchangeItemList tradeShopBaseData = new NodeDataExc1120.ExchangeItemList();
	NodeDataExc1110 tradeShopMainData = new NodeDataExc1110();
	NodeDataExc1110.ExchangeList tradeShopItemData = new NodeDataExc1110.ExchangeList();
	List<Sprite> EventImg { get; set; }


	/// <summary>
	/// Sets up footer and header, opens the requested page, then yields until flagDisplaySetup
	/// turns true, which for a direct shop entry happens only after the shp1110 reply is handled.
	/// </summary>
	public override IEnumerator SceneStart () {
		SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Menu);
		SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop = true;
		SingletonMonoBehaviour<Header>.Instance.SettingTitleView("交換所");

		InitTradePage ();

		Debug.Log (flagDisplaySetup);
		yield return new WaitUntil (() => flagDisplaySetup == true);

		flagBtnEventRun = false;
		yield return null;
	}

	public override IEnumerator SceneEnd () {
		yield return null;
	}

	void InitTradePage()
	{
		// A value of 1 to 3 opens that shop id directly; 0 shows the list of shops.
		switch (SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition) {
			case 0:
				SettingTradeMain();
				break;
			case 1:
				SettingTradeCommon(1);
				break;
			case 2:
				SettingTradeCommon(2);
				break;
			case 3:
				SettingTradeCommon(3);
				break;
		}
		// Reset so that a later load of this scene, such as the back button's reload from a shop
		// page, lands on the shop list.
		SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 0;
	}

	void SettingTradeMain()
	{
		flagDisplaySetup = false;
		flagBtnEventRun = true;

		// Inside the callback, CreateEventButton leaves flagBtnEventRun true and the line after it
		// clears the flag, so the new buttons respond only once the list is built.
		ConnectAcceptance<NodeDataSHP1120>(ConnectionCode.shp1120, (NodeDataSHP1120 succes) => {
			SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems(succes.user_item_data);
			specialShopDataList = succes;
			SingletonMonoBehaviour<Header>.Instance.SettingTitleView("交換所");
			CreateEventButton();
			flagBtnEventRun = false;
			BackBtn.gameObject.SetActive (true);

			ButtonAdd(BackBtn, () => {
				SingletonMonoBehaviour<SceneController>.Instance.BackScene();
			});
		});
		// Set as soon as ConnectAcceptance returns, whether or not the reply has been handled yet.
		flagDisplaySetup = true;
	}

	void SettingTradeCommon(int mMenu)
	{
		flagDisplaySetup = false;
		flagBtnEventRun = true;
		// A fresh SPShopList holds only the id; the name in the title comes from the shop data
		// received.
		specialShopBaseData = new NodeDataSHP1120.SPShopList ();
		specialShopBaseData.spshop_id = mMenu;

		ConnectAcceptance<NodeDataSHP1110>(ConnectionCode.shp1110, (NodeDataSHP1110 success) => {
			SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems(success.user_item_data);
			specialShopMainData = success;
			specialShopBaseData.name = success.name;
			SingletonMonoBehaviour<Header>.Instance.SettingTitleView(string.Format("{0}交換所", specialShopBaseData.name));
			Debug.Log(specialShopBaseData.name.Red());
			DisplaySettingAfter(TradeBuyPage);
			CreateEventItem();
		});

	}

	/// <summary>
	/// Clears every listener first, so calling this again on the same button replaces its action
	/// instead of stacking it. The wrapped action runs only when no event is running and the page
	/// is ready; otherwise the click is just logged.
	/// </summary>
	void ButtonAdd(Button btn, System.Action action, bool old = false)
	{
		btn.onClick.RemoveAllListeners ();
		if (old) {
			oldAction = null;
			oldAction += () => 
			{
				action ();
			};
		}
		btn.onClick.AddListener (() => {
			if(!flagBtnEventRun && flagDisplaySetup) {
				action();
			} else {
				Debug.Log("ボタンイベント実行中か画面準備が完了していません");
			}
		});
	}
	/// <summary>
	/// With loop false the text and color are set once; with loop true they swap between the new
	/// and the original values every time seconds (default 2), and AddTo ties the subscription to
	/// this component's lifetime.
	/// </summary>
	void ChangeColorText(GameObject btn, string txt, Color32 color, double time = 2f, bool loop = false){
		Text changetxt = btn.GetComponentInChildren<Text> ();
		Image changecolor = btn.GetComponent<Image> ();
		bool change = false;
		string oldtxt = changetxt.text;
		Color oldcolor = changecolor.color;
		if(loop){
			Observable.Interval (System.TimeSpan.FromSeconds (time)).Subscribe (_ => {
				if (change) {
					changetxt.SetText (oldtxt);
					changecolor.color = oldcolor;
					change = false;

				} else {
					changetxt.SetText (txt);
					changecolor.color = color;
					change = true;

				}
			}).AddTo (this);
		} else {
			changetxt.SetText (txt);
			changecolor.color = color;
		}
	}

	/// <summary>
	/// Looks on the object itself first, then in its children; if neither has a T it logs the
	/// object name and returns default(T), which is null for components.
	/// </summary>
	T GetScript<T>(GameObject obj)
	{
		if(obj.GetComponent<T>() != null)
		{
			return obj.GetComponent<T>();
		}
		else if(obj.GetComponentInChildren<T>() != null)
		{
			return obj.GetComponentInChildren<T>();
		}
		Debug.Log(obj.name + "は取得できませんでした");
		return default(T);
	}

	//通信終了後におこなう表示設定
	void DisplaySettingAfter(GameObject display = null)
	{
		if(display != null)
		{
			display.SetActive(true);
		}
		// The main page is hidden whenever another page is shown, and also when display is null.
		if(display != TradeMainPage)
		{
			TradeMainPage.SetActive(false);
		}
		flagBtnEventRun = false;
		flagDisplaySetup = true;
		BackBtn.gameObject.SetActive (true);
		// From a shop page, back reloads the trade scene; since mMenuDirectTransition was reset to
		// 0, that reload shows the shop list.
		ButtonAdd(BackBtn, () => {
			SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene (SceneName.TRADE);
		});
	}

	//アコーディオン内のメニューボタンを作成する
	void CreateEventButton(){
		TradeMainDisplay tmd = GetScript<TradeMainDisplay> (TradeMainPage);
		DeleteChildObject (tmd.objScrollContent);
		// With no shop list in the reply, a single button is built from specialShopBaseData and
		// opens shop id 0.
		if (specialShopDataList.shop_list == null) {
			GameObject preBtn = GameObject.Instantiate (tmd.prefabScrollItem, tmd.objScrollContent.transform, false);
			GotoEventButton gev = GetScript<GotoEventButton> (preBtn);
			gev.eventNameTxt.SetText ("{0}交換所", specialShopBaseData.name);
			if (specialShopBaseData.open_data == 0 || specialShopBaseData.close_data == 0) {
				gev.eventLimitTxt.SetText ("交換期限:無期限");
			} else {
				gev.eventLimitTxt.SetText ("交換期間:{0}~{1}", specialShopBaseData.open_data, specialShopBaseData.close_data);
			}
			preBtn.SetActive (true);
			ButtonAdd (gev.eventActionBtn, () => {
				SettingTradeCommon (0);
			});
			flagBtnEventRun = true;
		} else {
			// One button per shop; each lambda captures its own spd, so each button opens that
			// shop's id.
			foreach (var spd in specialShopDataList.shop_list) {
				GameObject preBtn = GameObject.Instantiate (tmd.prefabScrollItem, tmd.objScrollContent.transform, false);
				GotoEventButton gev = GetScript<GotoEventButton> (preBtn);
				gev.shopData = spd;
				gev.eventNameTxt.SetText ("{0}交換所", spd.name);
				if (spd.open_data == 0 || spd.close_data == 0) {
					gev.eventLimitTxt.SetText ("交換期限:無期限");
				} else {
					gev.eventLimitTxt.SetText ("交換期間:{0}~{1}", spd.open_data, spd.close_data);
				}
				preBtn.SetActive (true);
				ButtonAdd (gev.eventActionBtn, () => {
						SettingTradeCommon (spd.spshop_id);
				});
			}
			flagBtnEventRun = true;
		}
	}

	void CreateEventItem(){
		TradeCommonDisplay tcd = GetScript<TradeCommonDisplay> (TradeBuyPage);
		DeleteChildObject (tcd.objScrollContent);
		// Shows the sum of crystal and crystal_free as the point balance.
		tcd.eventPointTxt.SetText(SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free);
		tcd.eventTitleTxt.SetText ("{0}交換所", specialShopBaseData.name);
		tcd.eventLimitTxt.SetText("交換期限:{0}~{1}",specialShopBaseData.open_data, specialShopBaseData.close_data);

		// A zero open or close value means no limit, and either branch replaces the period text
		// set just above.
		if (specialShopBaseData.open_data == 0 || specialShopBaseData.close_data == 0) {
			tcd.eventLimitTxt.SetText ("交換期限:無期限");
		} else {
			tcd.eventLimitTxt.SetText ("交換期間:{0}~{1}", specialShopBaseData.open_data, specialShopBaseData.close_data);
		}

		// Old rows were already cleared above, so an empty item list leaves the page empty.
		if (specialShopMainData.item_list.Count == 0) {
			return;
		}
		foreach (var data in specialShopMainData.item_list) {
			GameObject popButton = GameObject.Instantiate (tcd.prefabScrollItem, tcd.objScrollContent.transform, false);
			TradeItemScrollPrefab tip = GetScript<TradeItemScrollPrefab> (popButton);
			tip.shopData = data;
			tip.txtItemName.SetText(ItemType.GetItemName(data.reward_type, data.reward_id) + " × " + data.reward_count);
			tip.txtItemPrice.SetText("必要ポイント:{0}",data.trade_count);
			// Every row gets the same icon from the image bundle, whatever its reward.
			tip.imgItemIcon.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite> ("image", "tutorial_ic_hp");
			ButtonAdd (tip.btnBuy, () => {
				EventItemSelectButton(data);
			});
			popButton.SetActive (true);
		}
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so the children still exist until
	/// then.
	/// </summary>
	void DeleteChildObject(GameObject parent)
	{
		foreach (Transform child in parent.transform) {
			GameObject.Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Stores the item first because the modal text and the shp1210 request both read
	/// selectSpecialShopItemData.
	/// </summary>
	void EventItemSelectButton(NodeDataSHP1110.SPShopData spdata)
	{
		selectSpecialShopItemData = spdata;
		EventItemSelectModal ();
	}

	void EventItemSelectModal()
	{
		GameObject popButton = ModalWindow.ModalObject (CommonTwoBtnModal, "Modal BG", "Modal Main", "Btn Close");
		MenuCommonTwoBtnPopup popUp = GetScript<MenuCommonTwoBtnPopup> (popButton);
		ButtonAdd (popUp.btnCancel, () => {
			ModalWindow.SetClose (popButton);
		});
		popUp.txtTitle.SetText("交換確認");
		// First slot is the reward name with its count, second the name of the item spent, third
		// the amount spent (trade_count).
		popUp.txtMain.SetText ("{0}を\n{1}×{2}を消費して交換します\nよろしいですか？",
			ItemType.GetItemName(selectSpecialShopItemData.reward_type, selectSpecialShopItemData.reward_id) + " × " + selectSpecialShopItemData.reward_count,
			ItemType.GetItemName(selectSpecialShopItemData.trade_type, selectSpecialShopItemData.trade_id),
			selectSpecialShopItemData.trade_count
		);

		// OK starts the exchange request and then closes this confirmation; the completion modal
		// opens only when the reply arrives.
		ButtonAdd (popUp.btnOk, () => {

			//OKを押した後の処理
			TradeCompleteModal();
			ModalWindow.SetClose (popButton);
		});
	}


	void TradeCompleteModal()
	{
		// Only a successful reply opens the completion modal, which repeats the selected reward
		// and notes that it was sent to the present box.
		ConnectAcceptance<NodeDataSHP1210>(ConnectionCode.shp1210, (NodeDataSHP1210 success) => {
			GameObject popButton = ModalWindow.ModalObject (CommonOneBtnModal, "Modal BG", "Modal Main", "Btn Close");
			MenuCommonOneBtnPopup popUp = GetScript<MenuCommonOneBtnPopup> (popButton);
			ButtonAdd (popUp.btnOk, () => {
				ModalWindow.SetClose (popButton);
			});
			popUp.txtTitle.SetText("交換完了");
			popUp.txtMain.SetText ("{0}を獲得しました\n" + "※プレゼントBOXに贈られています".Red(),
				ItemType.GetItemName(selectSpecialShopItemData.reward_type, selectSpecialShopItemData.reward_id) + " × " + selectSpecialShopItemData.reward_count
			);

		});
	}


	/// <summary>
	/// Adds the per-request fields to the node parameters: shp1110 needs the shop id, shp1210 the
	/// shop id, object id and a fixed count of 1, and any other code sends only the code.
	/// </summary>
	void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam)
	{
		if(someConnectionCode == ConnectionCode.shp1110)
		{
			someParam.Add("spshop_id", specialShopBaseData.spshop_id);
		}
		else if(someConnectionCode == ConnectionCode.shp1210){
			//交換所に登録されている景品のIDを送信
			someParam.Add("spshop_id", selectSpecialShopItemData.spshop_id);
			//交換所に設定されているアイテムの番号でオブジェクトIDで送らないとだめ
			someParam.Add("object_id", selectSpecialShopItemData.object_id);
			someParam.Add("num", 1);
		}
	}

	//接続共通部分
	void ConnectAcceptance<T>(ConnectionCode someConnectionCode, System.Action<T> someSuccessAction)
	{
		string code = string.Empty;
		// Maps the enum to the code string sent to the server; an unlisted code logs a warning and
		// the request is still sent.
		switch(someConnectionCode)
		{	
			case ConnectionCode.gft1110    : code = "gft1110"; break;
			case ConnectionCode.gft1120    : code = "gft1120"; break;
			case ConnectionCode.gft1210    : code = "gft1210"; break;
			case ConnectionCode.shp1110    : code = "shp1110"; break;
			case ConnectionCode.shp1120    : code = "shp1120"; break;
			case ConnectionCode.shp1210    : code = "shp1210"; break;
			case ConnectionCode.usr1220    : code = "usr1220"; break;
			case ConnectionCode.usr1230    : code = "usr1230"; break;
			case ConnectionCode.exc1110	: code = "exc1110"; break;
			case ConnectionCode.exc1120    : code = "exc1120"; break;
			case ConnectionCode.exc1210  : code = "exc1210"; break;
			default                        : Debug.LogWarning("MenuSceneManager ： ConnectAcceptance ： " + someConnectionCode + " ： Switch Case Not Found!!"); break;
		}
		var nodeParam = new Dictionary<string, object>{{"code", code}};

		RequestDataSetting(someConnectionCode, ref nodeParam);

		// The request body nests the node parameters under node_param, for example {node_param:
		// {code: shp1110, spshop_id: 2}}.
		var Params = new Dictionary<string, object>{{"node_param", nodeParam}};

		NetworkManager.Instance.Connect<T>(someConnectionCode, Params, (T Success) => {
			// QID_OR is incremented on each successful reply before the caller's handler runs.
			SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
			someSuccessAction(Success);
		});
	}
}
