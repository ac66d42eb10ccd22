/*
 * Runs the main page scene. SceneStart requests the hom1210 node data, while Start begins the
 * purchase manager's shop-data load. SceneStart finishes only after each path has set its own
 * flag. The hom1210 response refreshes user items, the header, the mission button and the campaign
 * banner. The shop data decides whether the menu button gets a limited-lineup purchase limit.
 * Start may also open the info menu modal once after a login flag, and a static helper sends a
 * list of mission ids in an msn1210 request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PrideTor;

public class MainPage : SceneRoot {

	//////////////////////////////////
	///		インスペクターから設定	///
	//////////////////////////////////

	[Header("モーダル")]
    [SerializeField, Tooltip("prefab")]
    private GameObject webViewModal = null;

	[SerializeField, Tooltip("prefab")]
	private GameObject onetimeModal;

	/// <summary>
	/// Prefab for the info menu modal opened by OpenInfoView.
	/// </summary>
	[SerializeField, Tooltip("pefab")]
	private GameObject infoMenuModal;

	[Header("ボタン")]
	[SerializeField]
	private MissionButton m_missionButton;

	[SerializeField]
	private MenuButton m_menuButton;

	[SerializeField]
	private GiftButton m_giftButton;

	[SerializeField]
	private ProfileButton m_profileButton;

	[SerializeField]
	private CanpainBanner m_canpainBanner;

	List<ShopData> shopData = null; //リミテッドラインナップ購入制限判定用データ == shopsで使用しているリストです

	//////////////////////////////////
	///		ノードデータ用ここから	///
	//////////////////////////////////

	bool s_loaded = false;
	/// <summary>
	/// Set true by DoneHOM1210. s_loaded is set by the shop-data path on both success and failure.
	/// Being volatile, it is re-read on each per-frame poll in SceneStart.
	/// </summary>
	volatile bool m_isLoaded = false;

	//////////////////////////////////
	///		ノードデータ用ここまで	///
	//////////////////////////////////

	/// <summary>
	/// シーン開始通信
	/// </summary>
	public override IEnumerator SceneStart() {

		// Both flags are cleared before the request, so the wait below cannot end on true values
		// left from an earlier entry.
		s_loaded = false;
		m_isLoaded = false;

		ConnectHOM1210(data => {
			DoneHOM1210(data);
		});

		// Polls once per frame and ends only after both the hom1210 handler and the shop-data path
		// have set their flags.
		while (!(m_isLoaded && s_loaded))
		{
			yield return null;
		}
	}

	/// <summary>
	/// シーン終了通信
	/// </summary>
	public override IEnumerator SceneEnd() {

		yield break;
	}

	/// <summary>
	/// メインページ初期記述
	/// </summary>
	private void Start() {

		// ユーザーデータ表示（ヘッダー）
		SingletonMonoBehaviour<Header>.Instance.Initalize (
			SingletonMonoBehaviour<UserData>.Instance.Nodehead,
			SingletonMonoBehaviour<UserData>.Instance.UserName
		);

        // The flag is cleared before the check, so it opens the info view only once. Both Onetime
        // outcomes open the same view.
        if (SingletonMonoBehaviour<UserData>.Instance.LoginInfoWeb) {
            SingletonMonoBehaviour<UserData>.Instance.LoginInfoWeb = false;

			// お知らせ：ととかに飛ぶパターン
            Onetime.checkOnetimeWithOpenModal (SceneName.MAINPAGE,
                () => OpenInfoView (),
                () => OpenInfoView ()
            );
        }

		SingletonMonoBehaviour<PerticleEffectController>.Instance.PlayPerticleEffect("BluePageEffect");

		// Init leaves the button non-interactive until DoneHOM1210 passes mission data to
		// UpdateMission.
		m_missionButton.Init(() => {
			//ミッションウィンドウが閉じたときに呼ばれる
		});

		m_menuButton.MenuButtonInit ();
		//リミテッドボタン消し対策
		ConnectShopData ();
		m_giftButton.GiftInit ();
		m_profileButton.ProfiInit ();
	}

	//////////////////////////////////////////////////////
	/// 通信用スクリプトはここから
	//////////////////////////////////////////////////////

	/// <summary>
	/// HOM1210通信
	/// </summary>
	/// <param name="done"></param>
	static void ConnectHOM1210(Action<NodeDataHOM1210> done) {

		// パラメータ設定
		var param = new Dictionary<string, object>()
		{
			{
				"node_param", new Dictionary<string, object>()
				{
					{ "code" , "hom1210"},
					{ "scene_id" , "MAINPAGE"},
				}
			},
		};
        
        // サーバーとの通信
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataHOM1210>(ConnectionCode.hom1210, param, Success =>  {
            // 読み込みが完了したらコールバックを実行
            done(Success);
        }, true);
	}

	/// <summary>
	/// Handles the hom1210 response. It stores the items, re-initializes the header from UserData
	/// and fills the mission button and banner. Setting m_isLoaded last releases the SceneStart
	/// wait only after the UI is filled.
	/// </summary>
	void DoneHOM1210(NodeDataHOM1210 data)
	{
		// ユーザーアイテムデータの更新
		SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems (data.user_item_data);

		// ユーザーデータ表示（ヘッダー）
		SingletonMonoBehaviour<Header>.Instance.Initalize (
			SingletonMonoBehaviour<UserData>.Instance.Nodehead,
			SingletonMonoBehaviour<UserData>.Instance.UserName
		);

		m_missionButton.UpdateMission (data.user_mission_data,data.user_mission_clear_num);

		m_canpainBanner.CreateBanner(data.banner_data);
		m_isLoaded = true;
	}

    /// <summary>
    /// メインページでミッションとデイリースコアアタックのスコアを更新するときの処理
    /// </summary>
    /// <param name="missionIds"></param>
    /// <param name="done"></param>
    public static void ConnectMSN1210(List<int> missionIds, Action<NodeDataMSN1210> done)
	{
		
		// The whole id list goes under mission_id inside node_param, and the response is handed
		// straight to done.
		var param = new Dictionary<string, object>()
		{
			{
				"node_param", new Dictionary<string, object>()
				{
					{ "code" , "msn1210" },
					{ "mission_id" , missionIds }
				}
			},
		};

		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataMSN1210>(ConnectionCode.msn1210, param, Success => {
			// 読み込みが完了したらコールバックを実行
			done(Success);
		}, true);

	}
		
	//////////////////////////////////////////////////////
	/// 通信用スクリプトはここまで
	//////////////////////////////////////////////////////

	////////////////////////////
	/// リミテッドラインナップ期間終了でボタンが表示されたままなのに
	/// 買えない対応
	//////////////////////////
	void DoneShopData()
	{
		// Only the first entry with confirm_type 1 reaches LimitCount. An empty list makes no call
		// but still sets s_loaded.
		foreach(ShopData data in shopData)
		{
			if (data.confirm_type == 1)
			{
				m_menuButton.LimitCount (data);//購入上限解放
				break;
			}
		}

		s_loaded = true;
	}


	////////////////////////////
	/// リミテッドラインナップ期間終了でボタンが表示されたままなのに
	/// 買えない対応
	//////////////////////////
	void ConnectShopData()
	{
		// The success callback copies the manager's shopDataList before DoneShopData reads it. The
		// failure callback logs and sets s_loaded, so a failed init still lets SceneStart finish.
		SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.Initialize(productList => 
			{
				shopData = SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.shopDataList;
				DoneShopData ();
			},()=>{
				Debug.Log("初期化失敗");
				s_loaded = true;
			}
		);
	}

	void openInfoWebView() {
        // GameObject.Find only returns active objects, so an active UICanvas must exist here. It
        // stays hidden while the web view is open.
        var menu = GameObject.Find("UICanvas");
        menu.SetActive(false);

        var modal = ModalWindow.ModalObject (webViewModal, "Modal BG", "Modal Main", "Btn Close", () => {
            menu.SetActive(true);
            // Once the modal closes, the Onetime check may jump to the menu scene. No action is
            // given for its other outcome.
            Onetime.checkOnetimeWithOpenModal (SceneName.MAINPAGE,
                () => {
                        SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 7; // MenuSceneManager2.InitPage: the shop with its special-shop modal
                        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene (SceneName.MENU, true);
                    },
                null);
        });

        var webviewComponent = modal.GetComponent<WebviewModal> ();
        webviewComponent.Init ("お知らせ", Config.INFO, () => {
            
        }, 578, 720, 0, -50);
	}

    /// <summary>
    /// 情報窓をメインページから開く
    /// </summary>
    void OpenInfoView(){
        var modal = ModalWindow.ModalObject (infoMenuModal, "Modal BG", "Modal Main", "Btn Close", () =>{
        });

        var infoModal = modal.GetComponent<InfoMenuScrollModal> ();
        infoModal.InfoMenuInit (null, null);
    }

	/// <summary>
	/// ストーリークエストを閲覧可能にします
	/// </summary>
	public void OnClickStoryTestButton() {

	}
}
