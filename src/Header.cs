/*
 * Drives the header bar from the Nodehead held by UserData: LP with a per-second recovery
 * countdown, gem total, gem shards, gold and a scene title. Initalize loads the values, wires the
 * buttons and sets flagInitEnd; until then Update does nothing. The static nowGemShard and nowGem
 * keep the totals from the previous Initalize, and a change in both triggers a shard fade played
 * over later frames. The header buttons go through ButtonEventAcceptance, where flagBtnEventRun
 * lets only one event run until a modal callback or ShopRecoverySetting clears it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Headerコンポーネント
/// </summary>
public class Header : SingletonMonoBehaviour<Header>
{
	private enum ButtonType {
		None = -1,
		LpRecovery,
		GotoShopForGem,
		GotoShopForGold,
	}

	#region ■■■□□□■■■□□□ SerializeField ■■■□□□■■■□□□

	[SerializeField] private GameObject objLpParent;
	[SerializeField] private Text txtLpBase;
	[SerializeField] private Text txtLpGainTime;
	[SerializeField] private Text txtLpCount;	// Total：多段表示
	[SerializeField] private Image imgLpBar;
	[SerializeField] private Button btnLpRecovery;
	[SerializeField] private GameObject ShopRecoveryModal;

	[SerializeField] private GameObject objGemParent;
	[SerializeField] private Text txtGemCount;	// Total：１

	[SerializeField] private GameObject LongPressPanel;
	[SerializeField] private Button btnGotoShopForGem;

	[SerializeField] private GameObject objGemShardParent;
	[SerializeField] private System.Collections.Generic.List<GameObject> objGemShardBgList;
	[SerializeField] private System.Collections.Generic.List<GameObject> objGemShardImgList; // Total：３
	
	[SerializeField] private GameObject objGoldParent;
	[SerializeField] private Text txtGoldCount;	// Total：１
	[SerializeField] private Button btnGotoShopForGold;

	[SerializeField] private GameObject objSceneNameParent;
	[SerializeField] private Text txtSceneName; // Total：１

	#endregion ■■■□□□■■■□□□□■■■□□□■■■□□□■■■□ ここまで

	public Button BackButton;
	public Button SortButton;

	/// <summary>
	/// Static, so the values survive this component being destroyed and recreated. -1 means no
	/// Initalize has stored them yet.
	/// </summary>
	private static int 	nowGemShard = -1;
	private static int 	nowGem = -1;

	// ■■■ 初期化判定周り
	private bool	flagInitEnd = false;

	// ■■■ ボタン判定周り
	private bool	flagBtnEventRun = false;
	public bool FlagHeaderButtonStop {
		set { flagBtnEventRun = value; }
	}
	// ■■■ ヘッダ内イベント判定周り
	private bool	flagGemIncrementEventState = false;
	private bool	flagGemBuy = false;
	public bool _flagGemBuy {
		set { flagGemBuy = value; }
	}

	// ■■■ LP回復ゲージ周り
	private int		lpGainTime = 0;
	public int		nowLp = 0;
	private int		maxLp = 0;
	private float	deltaTimeForLp = 0.0f;

	// ■■■ ジェムシャード演出周り
	private int		gainTimeMax;
	private float	gemShardAlpha = 1.0f;

	/// Minute部分の取得
	private int GetLpRecoveryMinute()
    {
		// Capped at gainTimeMax, e.g. lpGainTime 185 gives 3 minutes, and GetLpRecoverySec gives
		// 5, displayed as "あと 03 : 05".
		int minutes = lpGainTime / 60;
		if(minutes > gainTimeMax) { minutes = gainTimeMax; }
		return minutes;
	}

	/// Second部分の取得
	private int GetLpRecoverySec()
    {
		int sec = lpGainTime % 60;
		if(sec > 60) { sec = 0; }
		return sec;
	}

	#region ■■■□□□■■■□□□ 標準メソッド ■■■□□□■■■□□□

	void Awake()
    {
		LongPressPanel.SetActive(false);
		// ActionPointRemainTime is read as seconds for one LP point. Dividing it by 60 gives the
		// largest minute value the countdown may show.
		gainTimeMax = SingletonMonoBehaviour<UserData>.Instance.ActionPointRemainTime / 60;  // LP回復時間（秒数→分数へ変換）
	}

	void Start()
    {
		tag = "Header";
	}

	void Update()
    {
		// ■■■ 初期化後に随時実行
		if (flagInitEnd == true)
        {
			LpMonitoringAndReaction();
			GemMonitoringAndReaction();
		}
    }

	#endregion ■■■□□□■■■□□□□■■■□□□■■■□□□■■■□□□■■■□ ここまで

	#region ■■■□□□■■■□□□ スレッド化メソッド ■■■□□□■■■□□□

	/// LP回復周りのモニタリング
	private void LpMonitoringAndReaction()
    {
		// ■■■ リターンにぶら下がり
		if (lpGainTime < 0) { return; }

		// deltaTimeForLp collects frame time so that one countdown second is spent per real
		// second. Subtracting 1 rather than zeroing keeps the leftover fraction.
		deltaTimeForLp += Time.deltaTime;

		if (deltaTimeForLp >= 1.0f)
        {
			deltaTimeForLp -= 1.0f;
			lpGainTime--;
			// When the countdown reaches zero, one LP point is added. The timer restarts at a full
			// interval while LP is still below the maximum; otherwise it becomes -1, which stops
			// the countdown.
			if (lpGainTime == 0)
            {
				nowLp++;
				lpGainTime = (nowLp < maxLp) ? SingletonMonoBehaviour<UserData>.Instance.ActionPointRemainTime : -1;
				SettingLpView();
            }
            else
            {
				SettingLpGainTime();
			}
        }
    }

	/// ジェムの増減モニタリング
	private void GemMonitoringAndReaction()
    {
		// ■■■ GemShardのモーション
		if (flagGemIncrementEventState == true)
        {
			// Fades the shard images by 0.05 per frame, so the fade spans about twenty frames
			// regardless of frame rate. After that a sound plays and the normal gem view is
			// restored.
			gemShardAlpha -= 0.05f;
			foreach (var obj in objGemShardImgList)
			{
				obj.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, gemShardAlpha);
			}
				
			if(gemShardAlpha < 0.0f)
            {
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se119", 0f, false);
				flagGemIncrementEventState = false;
				gemShardAlpha = 1.0f;

				SettingGemView();
			}
        }
	}

	#endregion ■■■□□□■■■□□□□■■■□□□■■■□□□■■■□□□■■■□ ここまで

	#region ■■■□□□■■■□□□ Public メソッド ■■■□□□■■■□□□

	/// ヘッダーの初期化
	public void Initalize(NodeHead someNodeHead, string someSceneName = "")
    {
		// Replaces the shared Nodehead, so every later read in this class and in UserData uses the
		// new data.
		SingletonMonoBehaviour<UserData>.Instance.Nodehead = someNodeHead;

		this.deltaTimeForLp = 0.0f;
		this.gemShardAlpha = 1.0f;

		SettingTitleView(someSceneName);

		nowLp = SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point;
		maxLp = SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_max;
		lpGainTime = SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_gain_time;
		SettingLpView();

		// ジェムシャードが増えていれば、増えた状態でイベントをセット
		if (-1 != nowGemShard && 
			SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_shard != nowGemShard &&
			-1 != nowGem &&
			(SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free) != nowGem)
        {
			{ 
				SettingGemView(true);
			}
			flagGemIncrementEventState = true;
		}
		else
        {
			SettingGemView();
			flagGemIncrementEventState = false;
		}
		// The new totals are stored after the comparison, so the next Initalize compares against
		// this call.
		nowGemShard = SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_shard;
		nowGem = (SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free);

		SettingGoldView();

		SettingButtonEvent();

		flagInitEnd = true;
	}

	/// タイトル表示設定
	public void SettingTitleView(string someSceneName = "")
    {
		// An empty name leaves the current title unchanged. Names longer than 10 characters use
		// font size 18 instead of 24.
		if (string.Empty != someSceneName)
		{
			txtSceneName.SetText(someSceneName);
			txtSceneName.fontSize = (someSceneName.Length > 10) ? 18 : 24;
		}
	}

	/// LP周りの表示設定
	private void SettingLpView()
    {
		txtLpCount.SetText($"{nowLp} / {maxLp}");
		float fillRatio = (float)nowLp / (float)maxLp;
		imgLpBar.fillAmount = fillRatio;

		// LP回復時間の自動リロード処理分離
		SettingLpGainTime();
	}

	/// LP回復時間の表示設定
	private void SettingLpGainTime()
    {
		// Any count of zero or below shows an empty string, so the text is blank when LP is full
		// or the countdown has stopped.
		string txtStr = (lpGainTime <= 0) ? string.Empty : $"あと {GetLpRecoveryMinute():00} : {GetLpRecoverySec():00}";
		txtLpGainTime.SetText(txtStr);
	}

	/// ジェム周りの表示設定
	private void SettingGemView(bool someGemIncrementEvent = false)
    {
		if (true == someGemIncrementEvent)
        {
            {
				// During the fade event the total is shown one lower and every shard image is
				// active. After the fade, SettingGemView() shows the real total and hides the
				// shards.
				txtGemCount.SetText(SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free - 1);
            }
			foreach (var obj in objGemShardImgList)
			{
				obj.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, gemShardAlpha);
				obj.SetActive(true);
			}
		}
		else
        {
            txtGemCount.SetText(SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free);

			// The shard images at index 0 up to crystal_shard - 1 are activated, e.g.
			// crystal_shard 2 shows the first two and hides the rest.
			int gemShardCount = SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_shard - 1;
			int index = 0;
			foreach (var obj in objGemShardImgList)
			{
				obj.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, gemShardAlpha);
				obj.SetActive(((index <= gemShardCount) ? true : false));
				index++;
			}
		}
    }

	/// ジェム周りの押し続けている表示設定
	public void SettingLongPressGemView()
	{

		LongPressPanel.SetActive(true);

		// Expects the panel's first child to hold the Text that shows the free and paid gem
		// counts.
		var txtObj = LongPressPanel.transform.GetChild(0);
		Text txt = txtObj.GetComponent<Text>();
		txt.SetText($"無償ジェム:{SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free}\n有償ジェム:{SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal}");

	}

	/// ジェム周りの押し続けているパネル削除
	public void HideLongPressGemuView() {
		LongPressPanel.SetActive(false);
	}

	/// ゴールド周りの表示設定
	private void SettingGoldView()
    {
		// Values above 9999999 are shown as "9999999+" at a smaller font, so the number fits.
		if(SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold > 9999999)
        {
			txtGoldCount.SetText($"9999999+").fontSize = 20;
		}
        else
        {
			txtGoldCount.SetText($"{SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold}").fontSize = 24;
		}
	}

	/// ボタンイベントの設定
	private void SettingButtonEvent()
	{
		// Clears the lock, and removes listeners before adding them, so a repeated Initalize (e.g.
		// after an LP recovery) does not stack handlers.
		flagBtnEventRun = false;

		// 多重登録防止
		btnLpRecovery.onClick.RemoveAllListeners();
		btnLpRecovery.onClick.AddListener(() =>
		{
			ButtonEventAcceptance(ButtonType.LpRecovery);
		});

		btnGotoShopForGem.onClick.RemoveAllListeners();
		btnGotoShopForGem.onClick.AddListener(() =>
		{
			ButtonEventAcceptance(ButtonType.GotoShopForGem);
		});

		btnGotoShopForGold.onClick.RemoveAllListeners();
		btnGotoShopForGold.onClick.AddListener(() =>
		{
			ButtonEventAcceptance(ButtonType.GotoShopForGold);
		});
	}

	/// ヘッダーボタンの押下設定（押下不許可は true）
	public void SettingHeaderButtonInteractable(bool someInteractable)
	{
		// Passing false both locks ButtonEventAcceptance and greys out the three buttons; true
		// unlocks both.
		flagBtnEventRun = !someInteractable;
		btnLpRecovery.interactable = someInteractable;
		btnGotoShopForGem.interactable = someInteractable;
		btnGotoShopForGold.interactable = someInteractable;
	}

	/// BackButtonの初期化
	public void InitializeBackButton()
	{
		BackButton.onClick.RemoveAllListeners();

		// The button is enabled but its object is hidden, so callers must activate it after
		// setting an action.
		BackButton.enabled = true;
		BackButton.gameObject.SetActive(false);
	}

	/// SortButtonの初期化
	public void InitalizeSortButton()
	{
		SortButton.onClick.RemoveAllListeners();

		SortButton.enabled = true;
		SortButton.gameObject.SetActive(false);
	}

	/// 戻るボタンイベントのセット
	public void SetBackButtonAction(System.Action action)
    {
		// Replaces any earlier handler. A null action leaves the button with no handler.
		BackButton.onClick.RemoveAllListeners();
		if(action != null)
        {
			BackButton.onClick.AddListener(() =>
			{
				action();
			});
        }
    }

	#endregion ■■■□□□■■■□□□□■■■□□□■■■□□□■■■□□□■■■□ ここまで

	#region ■■■□□□■■■□□□ Private メソッド ■■■□□□■■■□□□

	/// ボタンイベント周りファサード関数
	private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null)
    {
		System.Collections.Generic.Dictionary<ButtonType, System.Action> callDic = new System.Collections.Generic.Dictionary<ButtonType, System.Action>()
		{
			{ ButtonType.LpRecovery,		() => ButtonEventLpRecovery() },
			{ ButtonType.GotoShopForGem,	() => ButtonEventGotoShopForGem()	},
			{ ButtonType.GotoShopForGold,	() => ButtonEventGotoShopForGold()	}
		};
		if(callDic.ContainsKey(someType))
        {
            // The lock is set before the handler runs. It stays set until that handler's modal
            // callback or ShopRecoverySetting clears it, which blocks a second button press
            // meanwhile.
            if (flagBtnEventRun == true)
            {
				Debug.Log($"{StringExtensions.Yellow("Header ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!")}");
				return;
			}
			Debug.Log($"Header ： ButtonEventAcceptance ： {someType}");
			flagBtnEventRun = true;
			callDic[someType]();
		}
		else
        {
			Debug.LogWarning($"Header ： ButtonEventAcceptance ： {someType} ： Dictionary Key Not Found!!");
		}
	}
	private void ButtonEventLpRecovery()
	{
		// ■■■ ジェム購入時は受け付けない
		if(flagGemBuy) { return; }
		ShopRecoverySetting();
    }
	private void ButtonEventGotoShopForGem()
	{
		// ■■■ ジェム購入時は受け付けない
		if (flagGemBuy) { return; }
		GotoShop();
	}
	private void ButtonEventGotoShopForGold()
	{
		// ■■■ ジェム購入時は受け付けない
		if (flagGemBuy) { return; }
		GotoShop(false);
	}

	// ■■■ 下記、関連メソッド

	private void OtherEventRecoveryConnect(GameObject modal = null)
    {
        // With zero gems, the player is asked to go to the shop and no request is sent. Otherwise
        // the pnt1220 response decides the outcome: result 1 reports completion and re-runs
        // Initalize, 3 reports that no recovery is needed, and 7 offers the shop.
        if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free == 0)
        {
			ModalWindow.ModalOkCancel(
				"ジェム不足", "回復に必要なジェムを所持していません\nジェム購入画面に遷移しますか？", 
				() => GotoShop());
		}
		else
        {
			ConnectPnt1220(response =>
			{
				if (1 == response.result)
                {
					ModalWindow.ModalOk(
						"回復完了", "LPを回復しました\n※回復前に残っていたLPも\n現在値に加算されています",
						() => flagBtnEventRun = false);
					Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead);
                }
				else if (3 == response.result)
				{
					ModalWindow.ModalOk(
						"回復不要", "LPはこれ以上回復できません。",
						() => flagBtnEventRun = false);
                }
				else if (7 == response.result)
				{
					ModalWindow.ModalOkCancel(
						"ジェム不足", "回復に必要なジェムを所持していません\nジェム購入画面に遷移しますか？", 
						() => GotoShop());
				}
			});
		}
		// Closes the confirmation modal right after the request is sent, without waiting for the
		// response.
		if(modal != null) { ModalWindow.SetClose(modal); }
    }
	private void ShopRecoverySetting()
    {
		// Builds the confirmation modal from the ShopRecoveryModal prefab. Its OK button leads to
		// OtherEventRecoveryConnect, which closes this same modal.
		GameObject modal = ModalWindow.ModalObject(ShopRecoveryModal, "Modal BG", "Modal Main", "Btn Close", null);
		MenuShopRecoveryPopup shopRecovery = modal.GetComponent<MenuShopRecoveryPopup>();

		shopRecovery.btnCancel.onClick.AddListener(() =>
		{
			ModalWindow.SetClose(modal);
		});
		shopRecovery.btnOk.onClick.AddListener(() =>
		{
			OtherEventRecoveryConnect(modal);
		});

		shopRecovery.txtTitle.SetText("回復確認");
		int beforeGem = SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free;
		shopRecovery.txtGemBefore.SetText(beforeGem);
		shopRecovery.txtGemAfter.SetText(beforeGem - 5);
		int maxLp = SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_max;
		// Shows the LP after a full recovery as current plus maximum, since leftover LP carries
		// over. For example, 3 of 10 shows 13 in colour; at or above the maximum the value is
		// unchanged and uncoloured.
		int afterLp = (SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point >= SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_max) ? SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point : SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point + maxLp;
		shopRecovery.txtLpBefore.SetText(SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point);
		shopRecovery.txtLpAfter.SetText((afterLp != SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point) ? "<color=#0ed49d>{0}</color>" : "{0}", afterLp);
		shopRecovery.txtMain.SetText("{0}\n\n<color=#0ed49d>{1}</color>", "ジェムを５個消費して\nLPを全回復しますか？", "※現在残っているLPは\n回復後に持ち越されます");
		
		// Clears the lock once the modal is built, so the lock does not stay set while the player
		// decides.
		flagBtnEventRun = false;
    }

	private void ConnectPnt1220(System.Action<NodeDataPNT1220> someConnectEndAction)
	{
		// The request body nests the code inside "node_param": {"node_param": {"code":
		// "pnt1220"}}.
		var param = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "code", "pnt1220" }
		};

		var jsonDic = new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "node_param", param }
		};
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataPNT1220>(ConnectionCode.pnt1220, jsonDic, (success) =>
		{
			someConnectEndAction(success);
		}, true);
	}

	private void GotoMenuShop(bool someGemOrGold = true)
	{
		SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = (someGemOrGold == true) ? EncryptedPlayerPrefs.HasKey("AgeCheck") ? 5 : 4 : 6;
		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MENU, true, false);
	}

    private void GotoShop(bool someGemOrGold = true)
    {
        // Records the direct-transition value before the scene change. It depends on gem or gold
        // and on whether the "AgeCheck" key exists in EncryptedPlayerPrefs.
        SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = (someGemOrGold == true) ? (EncryptedPlayerPrefs.HasKey("AgeCheck") ? 1 : 5) : 2;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.SHOP, true, false);
    }

    #endregion ■■■□□□■■■□□□□■■■□□□■■■□□□■■■□□□■■■□ ここまで
}
