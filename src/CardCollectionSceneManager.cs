/*
 * Drives the card collection screen. It copies the user's cards from UserData and narrows them by
 * mode (owned cards or craftable cards), by the sort settings and by the job-type tab, then pages
 * the result twelve cards at a time across three sliding panels. Button clicks, card taps and
 * drags all go through ButtonEventAcceptance, which treats flagBtnEventRun as a lock that each
 * handler or popup callback must clear. Popups are opened and closed through ModalControl and
 * tracked in createModalList; their callbacks re-read user data, rerun DataSetup and rebuild the
 * card objects. Sales go to the server through ConnectAcceptance, whose request is built from
 * either the bulk-sell list or the selected card.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using PrideTor;

/// <summary>
/// Scene root for the card list. The scene flow calls SceneStart and SceneEnd around the
/// transition; SceneStart triggers the common display setup that registers listeners and creates
/// the panels.
/// </summary>
public class CardCollectionSceneManager : SceneRoot {

	/// <summary>
	/// 大枠の表示ゲームオブジェクト
	/// [0]常用
	/// </summary>
	[SerializeField]
	private List<GameObject> displayObjectList = new List<GameObject>();

	/// <summary>
	/// 複数枚表示用生成ウインドウゲームオブジェクト
	/// [0]ソート
	/// [1]詳細
	/// [2]管理 ＊カード強化/変位兼用
	/// [3]売却確認
	/// [4]一括売却確認
	/// [5]売却完了
	/// </summary>
	[SerializeField]
	private List<GameObject> popupObjectList = new List<GameObject>();

	/// <summary>
	/// 戻るボタン
	/// </summary>
	[SerializeField]
	private Button btnBack;

    /// <summary>
    /// Not a stored field: each access reads the sort button from the Header singleton, so the
    /// Header must exist whenever this is touched.
    /// </summary>
    [SerializeField]
    private Button btnSort { get { return SingletonMonoBehaviour<Header>.Instance.SortButton; } }

	/// <summary>
	/// スライドボタン
	/// </summary>
	[SerializeField]
	private List<Button> btnViewTypeChange = new List<Button>();

	/// <summary>
	/// 左スライドボタン
	/// </summary>
	[SerializeField]
	private Button btnLeftSlide;

	/// <summary>
	/// 右スライドボタン
	/// </summary>
	[SerializeField]
	private Button btnRightSlide;

	/// <summary>
	/// 一括売却ボタン
	/// </summary>
	[SerializeField]
	private Button btnBulkSell;
	/// <summary>
	/// Label of the bulk-sell button. In Craft mode it is reused to show the blue ether balance.
	/// </summary>
	[SerializeField]
	private Text txtBulkSell;

	/// <summary>
	/// カード一覧と強化画面を切り替えるボタン
	/// </summary>
	[SerializeField]
	private Button btnViewModeChange;

	/// <summary>
	/// ページカウント
	/// </summary>
	[SerializeField]
	private Text txtPageCount;

	/// <summary>
	/// カードを親オブジェクトの親
	/// </summary>
	[SerializeField]
	private GameObject objCardViewParent;

	/// <summary>
	/// カードオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject prefabCard;

	/// <summary>
	/// カードの親オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject prefabCardView;

	/// <summary>
	/// UIのカメラ
	/// </summary>
	[SerializeField]
	private Camera uiCamera;

	/// <summary>
	/// カードを出力するときにコピーするオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject cardImageUi;

	/// <summary>
	/// Background image; SceneStart loads its sprite from the asset bundle.
	/// </summary>
	[SerializeField]
	private Image imgSceneBG;

	/// <summary>
	/// 強化画面の貯金が書いてあるオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objEtherWindow;

	/// <summary>
	/// 現在のブルーエーテルの数表示
	/// </summary>
	[SerializeField]
	private Text txtEther;
	/// <summary>
	/// Counts for the second and third ether tiers, written by UpdateEther from craft_point_2 and
	/// craft_point_3.
	/// </summary>
	[SerializeField]
	private Text txtSuperEther;
	[SerializeField]
	private Text txtUltraEther;

	/// <summary>
	/// 強化可能なカードが無い場合に出るオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject objNoCraftableCards;

	/// <summary>
	/// Level badge sprites indexed by card level minus one, so a level 1 card uses element 0.
	/// </summary>
	[SerializeField]
	private List<Sprite> levelSprite = new List<Sprite>();

	/// <summary>
	/// Gauge sprites: element 0 when the card has fewer copies than the next level needs, 1 when it
	/// has enough, and 2 when the card is at max level.
	/// </summary>
	[SerializeField]
	private List<Sprite> gaugeSprite = new List<Sprite>();

	/// <summary>
	/// カードが遷移するときのアニメーション時間
	/// </summary>
	[SerializeField]
	private float paramFlickAnimationTime;

	/// <summary>
	/// カードが遷移するときのアニメーションタイプ
	/// </summary>
	[SerializeField]
	private GoEaseType paramFlickAnimationType;

	/// <summary>
	/// カードを遷移させるのに必要な移動量
	/// </summary>
	[SerializeField]
	[Range(1,300)]
	private int paramFlickMargin;

	/// <summary>
	/// カードのドラッグ感度
	/// </summary>
	[SerializeField]
	[Range(0.1f,200)]
	private float paramDragSensitivity;

	/// <summary>
	/// Every input routed through ButtonEventAcceptance; each value is a key of its dispatch table.
	/// </summary>
	private enum ButtonType {
		None = -1,
		Common_Back = 0,
		Common_OpenSort = 1,
		Common_CardSelect = 2,
		Common_ViewTypeChange = 3,
		Common_ViewSlide = 4,
		Common_OpenBulkSellConfirm = 5,
		Common_ViewModeChange = 6,
		Sort_Filter = 7,
		Sort_State = 8,
		Sort_Order = 9,
		Sort_Close = 10,
		Sort_Reset = 11,
		Sort_Decision = 12,
		Detail_OpenSellConfirm = 13,
		Detail_OpenLevelupConfirm = 14,
		Detail_OpenCraftConfirm = 15,
		BulkSellConfirm_Close = 16,
		BulkSellConfirm_Cancel = 17,
		BulkSellConfirm_Ok = 18,
		SellComplete_Ok = 19,
	}

	/// <summary>
	/// Values index displayObjectList in DisplayControlBase.
	/// </summary>
	private enum DisplayType {
		None = -1,
		Common = 0,
	}

	/// <summary>
	/// Values match the popupObjectList indices returned by GetPopupListNumber.
	/// </summary>
	private enum PopupType {
		None = -1,
		Sort = 0,
		Detail = 1,
		Control = 2,
		SellConfirm = 3,
		BulkSellConfirm = 4,
		SellComplete = 5,
	}
	
	/// <summary>
	/// Values 0 to 5 also index btnViewTypeChange, so the button order in the inspector must follow
	/// this enum.
	/// </summary>
	private enum ViewType {
		None = -1,
		All = 0,
		Fighter = 1,
		Ninjya = 2,
		Elf = 3,
		Priest = 4,
		Common = 5,
	}

	private enum LockType {
		None = -1,
		Unlock = 0,
		Lock = 1,
	}

	private enum Mode {
		None = -1,
		Normal = 0,
		Craft = 1,
	}
	/// <summary>
	/// Normal lists owned cards and Craft lists cards with a non-zero craft value. While the mode
	/// is None, GetBaseCardData returns an empty list; DisplaySettingCommon sets Normal the first
	/// time it runs.
	/// </summary>
	private Mode nowMode = Mode.None;	

	/// <summary>
	/// Only Left and Right are used, by the slide buttons; CommonButtonEventViewSlide treats any
	/// value other than Left as Right.
	/// </summary>
	private enum Direction {
		None = -1,
		Left = 0,
		Top = 1,
		Right = 2,
		Bottom = 3,
	}

	/// <summary>
	/// Set once the common display's listeners are registered, so re-entering that display does not
	/// add them twice.
	/// </summary>
	private bool flagInit;
	/// <summary>
	/// Input lock. ButtonEventAcceptance sets it before a handler runs, and the handler or a popup
	/// callback clears it; while it is set, new button events are dropped.
	/// </summary>
	private bool flagBtnEventRun;
	/// <summary>
	/// Set when a page change starts and cleared only on the next press. As a result, one drag
	/// turns at most one page, and the release snap is skipped after a flip.
	/// </summary>
	private bool flagFlick;
	/// <summary>
	/// True while a page-slide tween runs; drag, release, click and further slides are ignored
	/// until the tweens finish.
	/// </summary>
	private bool flagCardParentAnim;

	/// <summary>
	/// Local x positions of the three panel slots: previous page, current page and next page.
	/// CreateCardObjectAll also compares its argument against these values to decide which panel to
	/// fill.
	/// </summary>
	private const float cardParentPosDefault = 0;
	private const float cardParentPosLeft = -640;
	private const float cardParentPosRight = 640;

	/// <summary>
	/// Last pointer sample in world space; UnityEventDrag measures the horizontal delta from it.
	/// </summary>
	private Vector3 nowTouchPos = new Vector3();

	private DisplayType nowDisplayType;
	private ViewType nowViewType;

	/// <summary>
	/// Holds three panels once they are created. Index 1 is the visible page, 0 the previous page
	/// and 2 the next; CardParentUpdate rotates the list so the indices keep that meaning.
	/// </summary>
	private List<GameObject> cardParentObjectList = new List<GameObject>();
	private List<GameObject> cardObjectList = new List<GameObject>();
	/// <summary>
	/// Zero-based index of the visible page.
	/// </summary>
	private int nowPageNumber;
	private int maxPageNumber;
	/// <summary>
	/// Number of copies sent for a single-card sale; RequestDataSetting uses it when the bulk list
	/// is empty.
	/// </summary>
	private int sellCount;
	/// <summary>
	/// Cards per page. The paging math in GetCreateCount, SetPageNumber and CreateCardObject all
	/// depends on this value.
	/// </summary>
	private const int cardViewMax = 12;

	/// <summary>
	/// Set once a drag has moved the panels, so the click that ends that touch does not open the
	/// card detail.
	/// </summary>
	private bool flagSwipeActive;

	private const int baseCost = 2000;	// 基本コストを 2000に設定
	private const int craftExceptionCardIdBorder = 90000;

	/// <summary>
	/// Copy of the user's card list, refreshed by GetUserCardData.
	/// </summary>
	private List<CardStatus> userCardData = new List<CardStatus>();
	/// <summary>
	/// Filtered, sorted list currently paged on screen; card slots on the panels index into this
	/// list.
	/// </summary>
	private List<CardStatus> usedCardData = new List<CardStatus>();
	/// <summary>
	/// Card shown in the detail popup and acted on by the sell, level-up and craft popups.
	/// </summary>
	private CardStatus selectCardData = new CardStatus();
	/// <summary>
	/// Cards chosen for bulk sale. When it has entries, RequestDataSetting sends these instead of
	/// selectCardData.
	/// </summary>
	private List<CardStatus> bulkSellCardData = new List<CardStatus>();
	/// <summary>
	/// Supplies the pickup_card entries that GetCraftPrice consults.
	/// </summary>
	private NodeDataCFT1110 nodedataCft1110 = new NodeDataCFT1110();
    // n,r,sr,ur
    private readonly List<int> craftCostList = new List<int> { 1, 200, 800, 4000 };
    /// <summary>
    /// Level-up multiplier indexed by rarity minus one, used by GetReinforcePrice. Like the list
    /// above, it has four entries, so rarity must be 1 to 4.
    /// </summary>
    private readonly List<int> rarityRateList = new List<int> { 1, 2, 4, 16 };

	private CardCollectionCardParent cardCollectionCardParent1;
	private CardCollectionCardParent cardCollectionCardParent2;
	private CardCollectionCardParent forePanel;
	private CardCollectionCardParent backPanel;
	/// <summary>
	/// Makes CreateCardObjectParent instantiate the three panels only once.
	/// </summary>
	private bool flagCardParentCreate = false;

	private bool flagAfterLockType = false;
	/// <summary>
	/// Set true when the common display finishes setup; SceneStart waits on it.
	/// </summary>
	private bool flagDisplaySetup = false;

	/// <summary>
	/// Open popups by type. An entry exists only between ModalControl's open and close, so each
	/// type can be open only once at a time.
	/// </summary>
	private Dictionary<PopupType, GameObject> createModalList = new Dictionary<PopupType, GameObject>();

	/// <summary>
	/// ユーザーカードデータ取得
	/// </summary>
	private void GetUserCardData() {
		// Replaces the cache with a fresh copy, so later filtering never changes UserData's own
		// list.
		userCardData.Clear();
		userCardData = new List<CardStatus>(SingletonMonoBehaviour<UserData>.Instance.Usercarddata);
	}

	/// <summary>
	/// データセット 表示データ
	/// </summary>
	/// <param name="someCardStatus"></param>
	private void SetUsedCardData(List<CardStatus> someCardStatus) {
		// Stores a copy, so later changes to the caller's list do not alter the paged data.
		usedCardData.Clear();	
		usedCardData	= new List<CardStatus>(someCardStatus);
	}

	/// <summary>
	/// 現ページに生成するカード枚数を取得
	/// 引数で他の場合ページのカード数
	/// </summary>
	/// <param name="somePageNum">任意ページ指定</param>
	/// <returns>カード枚数</returns>
	private int GetCreateCount(int somePageNum = -2) {
		// -2 is the sentinel for the current page and skips the range check. Worked example with
		// 30 cards: page 2 gives 30 - 24 = 6; page 0 gives 30, capped to 12; page -1 or a page
		// past maxPageNumber gives 0, which leaves edge panels empty.
		int num = 0;
		if( somePageNum == -2 ) num = nowPageNumber;
		else {
			num = somePageNum;
			if( num > maxPageNumber || num < 0 ) return 0;
		}
		int retCount = usedCardData.Count - num * cardViewMax;
		if (retCount > cardViewMax) retCount = cardViewMax;
		return retCount;
	}

	/// <summary>
	/// データセット 詳細表示選択中データ
	/// </summary>
	/// <param name="someCardStatusIndex"></param>
	private void AddSelectCardData(int someCardStatusIndex) {		
		// If no used card has that index, Find leaves the type's default value in selectCardData.
		selectCardData = new CardStatus();
		selectCardData = usedCardData.Find(data => data.index == someCardStatusIndex);
	}

	/// <summary>
	/// 使用するカードデータを取得
	/// </summary>
	/// <returns></returns>
	private List<CardStatus> GetBaseCardData() {
		// Refreshes userCardData first, so every caller works from current user data.
		GetUserCardData();
		List<CardStatus> retCardStatus = new List<CardStatus>();

		switch (nowMode) {
			
			// 通常状態では、カードを１枚以上所持しているカードを返す。
			case Mode.Normal:
				return new List<CardStatus>(userCardData.Where(x => x.num > 0));
			
			// 強化状態では、クラフト値が0ではないカードを返す。
			case Mode.Craft:
				return new List<CardStatus>(userCardData.Where(x => x.craft != 0));
			
			default:
				return new List<CardStatus>();
		}
	}
	
	/// <summary>
	/// ビュータイプに応じてカードを抽出
	/// </summary>
	/// <returns></returns>
	private List<CardStatus> GetExtractionAfterData(List<CardStatus> someCardStatus) {
		List<CardStatus> retCardStatus = new List<CardStatus>();
		// ViewType.All returns the input list itself rather than a copy. Any unmatched value, such
		// as None, returns an empty list.
		switch (nowViewType) {
			
			case ViewType.All:
				retCardStatus = someCardStatus;
				break;
			case ViewType.Fighter:
				retCardStatus = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.FIGHTER);
				break;
			case ViewType.Ninjya:
				retCardStatus = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.NINJA);
				break;
			case ViewType.Elf:
				retCardStatus = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.ELF);
				break;
			case ViewType.Priest:
				retCardStatus = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.PRIEST);
				break;
			case ViewType.Common:
				retCardStatus = someCardStatus.FindAll(find => find.jobType == JOB_TYPE.COMMON);
				break;

		}
		return retCardStatus;
	}

	/// <summary>
	/// 絞り込み処理（素通り関数）
	/// </summary>
	/// <param name="someCardStatus"></param>
	/// <returns></returns>
	private List<CardStatus> GetSieveAfterData(List<CardStatus> someCardStatus) {
		// Returns its input unchanged, so the pipeline's result equals the view-type filter's
		// result.
		return someCardStatus;
	}

	/// <summary>
	/// データセットを制御
	/// 条件の変更により使用するデータが変わった時、ここで呼び出しデータを更新する
	/// </summary>
	/// <param name="someViewType"></param>
	/// <param name="someNowPageNum"></param>
	/// <param name="someLockTypeChange"></param>
	private void DataSetup(ViewType someViewType, int someNowPageNum = 0, bool someLockTypeChange = false) {
		
		// ロック解除のときはタイプ変更の場合のみ解除する。そうでない場合
		// つまりは戻るボタンによるタイプ変更ではその都度初期化
		if (!someLockTypeChange) selectCardData = new CardStatus();

		// タイプチェンジ
		ViewTypeChangeButtonSetting(someViewType);

		// 表示データセット
		SetUsedCardData(GetSieveAfterData(GetExtractionAfterData(SortManager.Sort(GetBaseCardData()))));

		// ページ設定
		SetPageNumber(someNowPageNum);

		// ページカウント表示
		UpdatePageNumber();

		// ページスライド有効非有効
		UpdateSlideBtnActive();
		
		// イーサ表示
		UpdateEther();
	}

	/// <summary>
	/// ページ数の設定
	/// </summary>
	/// <param name="somePointing"></param>
	private void SetPageNumber( int somePointing = 0 ) {
		// Integer division: 30 cards give 29 / 12 = 2, which is three pages, and 24 cards give 1.
		// An empty list gives -1 / 12, which truncates to 0, so there is always at least one page.
		maxPageNumber = (usedCardData.Count - 1) / cardViewMax;
		// Only the upper end is clamped: a requested page past the end falls back to the last
		// page.
		nowPageNumber = somePointing >= maxPageNumber ? maxPageNumber : somePointing; 
	}
	/// <summary>
	/// 強化用カードマテリアルリストの取得
	/// </summary>
	/// <param name="someCardStatus"></param>
	/// <returns></returns>
	private List<CardStatus> GetReinforceMaterialData(CardStatus someCardStatus) {
		// Other copies with the same cardId, leaving out the card itself by index.
		return new List<CardStatus>(userCardData.FindAll( data => 
			data.cardId == someCardStatus.cardId
			&& !(data.index == someCardStatus.index)
		));
	}

	/// <summary>
	/// 強化価格の取得
	/// </summary>
	/// <param name="someCardStatus"></param>
	/// <returns></returns>
	private int GetReinforcePrice(CardStatus someCardStatus) {
		// Example: lv 2 at rarity 3 gives 2000 * 3 * 4 = 24000. Rarity must be 1 to 4, or the list
		// index throws.
		return baseCost * (someCardStatus.lv + 1) * rarityRateList[someCardStatus.rare - 1];
	}

	/// <summary>
	/// クラフト価格の取得 ピックアップカードの場合はそのポイント
	/// </summary>
	/// <param name="someCardStatus"></param>
	/// <returns></returns>
	private int GetCraftPrice(CardStatus someCardStatus) {

		// Looks up selectCardData's cardId and rarity. A pickup entry for that card supplies its
		// point value; otherwise the rarity table does, and an unknown rarity leaves 0 with a
		// warning.
		int price = 0;
		if (nodedataCft1110.pickup_card.Find (data => data.card_id == selectCardData.cardId) != null) {
			price = nodedataCft1110.pickup_card.Find (data => data.card_id == selectCardData.cardId).point;
		} else {
			switch (selectCardData.rare) {
				case 1: price = craftCostList [0]; break;
				case 2: price = craftCostList [1]; break;
				case 3: price = craftCostList [2]; break;
				case 4: price = craftCostList [3]; break;
				default:
					Debug.LogWarning ("CardCollectionSceneManager ： RequestDataSetting : Craft ： Switch Case Not Found!!");
					break;
			}
		}

		return price;
	}

	/// <summary>
	/// 画面遷移アニメーションが終わったあとに実行される処理
	/// </summary>
	/// <returns></returns>
	public override IEnumerator SceneStart()
    {
		// Initialises the footer and stops its buttons before the display is built.
		SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2> ().Init (FooterVer2.ButtonType.Synthesis);
		SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2> ().flagFooterButtonStop = true;

        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, "カード");

		GetUserCardData();
		ViewTypeChangeButtonReset();

		// Builds the common display synchronously; DisplaySettingAfter sets flagDisplaySetup,
		// which ends the wait loop below.
		SettingAcceptance(DisplayType.Common);

		imgSceneBG.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "common_bg_01");
		SingletonMonoBehaviour<PerticleEffectController>.Instance.PlayPerticleEffect("BluePageEffect");

		// Yields one frame at a time until setup is flagged, so the one-time modal opens only
		// after the screen is ready.
		while(!flagDisplaySetup) {
			yield return null;	
		}

		Onetime.checkOnetimeWithOpenModal (SceneName.CARDMANEGEMENT);
		
		yield return null;
    }

	/// <summary>
	/// 画面遷移アニメーションが始まるときに実行される処理
	/// </summary>
	/// <returns></returns>
	public override IEnumerator SceneEnd()
    {
		yield return null;
    }

	#region - Child -

	/// <summary>
	/// ディスプレイ移動管理
	/// </summary>
	private void SettingAcceptance(DisplayType someDisplayType = DisplayType.None, PopupType somePopupType = PopupType.None, object[] someParam = null) {
		// Exactly one of the display and popup arguments must be given; passing neither or both is
		// logged and ignored.
		if(someDisplayType == DisplayType.None && somePopupType == PopupType.None 
			|| someDisplayType != DisplayType.None && somePopupType != PopupType.None) {
			Debug.Log("CardCollectionSceneManager ： SettingAcceptance ： Argument is invalid!!".Yellow());
			return;
		}

		// ディスプレイタイプがあった場合はそのディスプレイを設定
		if(someDisplayType != DisplayType.None) {
			var settingAction = new Dictionary<DisplayType, Action>() {
				{ DisplayType.Common,		()=>DisplaySettingCommon() },
			};
			if(settingAction.ContainsKey(someDisplayType)) {
				// Cleared before setup so that SceneStart's wait holds until DisplaySettingAfter
				// sets it again.
				flagDisplaySetup = false;
				nowDisplayType = someDisplayType;
				settingAction[nowDisplayType]();
				Debug.Log("CardCollectionSceneManager ： SettingAcceptance ： " + someDisplayType);
			}
			else {
				Debug.LogWarning("CardCollectionSceneManager ： SettingAcceptance ： " + someDisplayType + " ： Dictionary Key Not Found!!");
			}
		}
		// ポップアップタイプの場合はポップアップを開く
		else {
			// The Control entry casts someParam[0] and someParam[1] to bool, so opening that popup
			// needs a two-element array. The dictionary is rebuilt on each call so the lambdas
			// capture this call's arguments.
			var settingAction = new Dictionary<PopupType, Action>() {
				{ PopupType.Sort,				()=>PopupSettingSort() },
				{ PopupType.Detail,				()=>PopupSettingDetail() },
				{ PopupType.Control,			()=>PopupSettingControl((bool)someParam[0], (bool)someParam[1]) },
				{ PopupType.SellConfirm,		()=>PopupSettingSellConfirm() },
				{ PopupType.BulkSellConfirm,	()=>PopupSettingBulkSellConfirm() },
				{ PopupType.SellComplete,		()=>PopupSettingSellCompleta() },
			};
			if(settingAction.ContainsKey(somePopupType)) {
				settingAction[somePopupType]();
				Debug.Log("CardCollectionSceneManager ： SettingAcceptance ： " + somePopupType);
			}
			else {
				Debug.LogWarning("CardCollectionSceneManager ： SettingAcceptance ： " + somePopupType + " ： Dictionary Key Not Found!!");
			}
		}

		// Releases the input lock whether the setup was accepted or rejected.
		flagBtnEventRun = false;
	}

	/// <summary>
	/// 共通戻るボタンボタン制御セッティング
	/// </summary>
	/// <param name="someDisplayType"></param>
	private void CommonSettingBackButton(DisplayType someDisplayType) {
		// Clearing first keeps exactly one back handler, bound to the latest display type.
		// DisplayType.None sends the user to the main scene.
		btnBack.onClick.RemoveAllListeners();
		btnBack.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_Back, new object[] { someDisplayType }));
	}

	// ======== 設定 ========

	/// <summary>
	/// 共通ディスプレイ設定
	/// </summary>
	/// <param name="someBackBtnDisplayType"></param>
	/// <param name="someBackBtnActive"></param>
	/// <param name="someSortBtnActive"></param>
	/// <param name="someSceneTitleActive"></param>
	/// <param name="someHeaderActive"></param>
	/// <param name="someFooterActive"></param>
	/// <param name="someSettingAction"></param>
	private void DisplaySettingAbridgedEdition(DisplayType someBackBtnDisplayType, bool someBackBtnActive, bool someSortBtnActive,
		bool someSceneTitleActive, bool someHeaderActive, bool someFooterActive, Action someSettingAction) {

		// 戻るボタン
		CommonSettingBackButton(someBackBtnDisplayType);

		// Each active state is written only when it differs from the wanted value.
		if (btnBack.gameObject.activeSelf != someBackBtnActive) {
			btnBack.gameObject.SetActive(someBackBtnActive);
		}
		
		// ソートボタン
		if (btnSort.gameObject.activeSelf != someSortBtnActive) {
			btnSort.gameObject.SetActive(someSortBtnActive);
		}
		
		// フッター
		if (SceneController.Instance.Footer.activeSelf != someFooterActive) {
			SceneController.Instance.Footer.SetActive(someFooterActive);
		}

		// Runs the display-specific setup after the shared chrome is set.
		someSettingAction();
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	private void DisplaySettingAfter() {
		// Passing nowDisplayType makes the base step activate the current display; it then marks
		// setup done and frees input.
		DisplayControlBase(nowDisplayType, (Action)null, () => {
			flagDisplaySetup = true;
			flagBtnEventRun = false;
		});
	}

	/// <summary>
	/// 設定_共通
	/// </summary>
	private void DisplaySettingCommon() {
		// Passes DisplayType.None as the back target, so back from this screen leaves for the main
		// scene. The back button itself is hidden and the sort button shown.
		DisplaySettingAbridgedEdition(DisplayType.None, false, true, true, true, true,
			() => {
				// Listeners are added once; later calls only redo the data setup and the card
				// build.
				if (!flagInit) {
					flagInit = true;
				
					// イベント登録 ソートボタン
					btnSort.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_OpenSort));	// ソートパネル開く
					
					// イベント登録 カテゴリボタン
					btnViewTypeChange[0].onClick.AddListener(()	=> ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.All			}));	// すべて表示
					// Button indices 0 to 5 line up with the ViewType values, which
					// ViewTypeChangeButtonSetting relies on.
					btnViewTypeChange[1].onClick.AddListener(()	=> ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Fighter		}));	// ファイタのみ表示
					btnViewTypeChange[2].onClick.AddListener(()	=> ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Ninjya		}));	// ニンジャのみ表示
					btnViewTypeChange[3].onClick.AddListener(()	=> ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Elf			}));	// エルフのみ表示
					btnViewTypeChange[4].onClick.AddListener(()	=> ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Priest		}));	// プリーストのみ表示
					btnViewTypeChange[5].onClick.AddListener(()	=> ButtonEventAcceptance(ButtonType.Common_ViewTypeChange, new object[] { ViewType.Common		}));	// 汎用カードのみ表示
				
					// イベント登録 スライドボタン
					btnLeftSlide.onClick.AddListener(()		=> ButtonEventAcceptance(ButtonType.Common_ViewSlide, new object[] { Direction.Left }));
					btnRightSlide.onClick.AddListener(()	=> ButtonEventAcceptance(ButtonType.Common_ViewSlide, new object[] { Direction.Right }));
					btnViewModeChange.onClick.AddListener(()=> ButtonEventAcceptance(ButtonType.Common_ViewModeChange));
					btnBulkSell.onClick.AddListener(()=> ButtonEventAcceptance(ButtonType.Common_OpenBulkSellConfirm));
					// Mode starts as None, so this assignment is what first lets GetBaseCardData
					// return cards.
					nowMode = Mode.Normal;
				}
				// 画面設定 データセット
				DataSetup(nowViewType, nowPageNumber);

				// カードの生成
				CreateCardObjectAll(animation: true);	// 親オブジェクトを連動して生成
			
				// 終了処理
				DisplaySettingAfter();
			}
		);
	}

	/// <summary>
	/// 設定_ソートポップアップ
	/// </summary>
	private void PopupSettingSort() {
		// ポップアップを開く
		ModalControl(true, PopupType.Sort);
	
		// ソートポップアップデータ送信
		var script = GetModalScript<SortModal>(PopupType.Sort);
		// Gives the popup the mode-filtered base list. On close, if the popup reports a sort, its
		// sorted list is re-filtered by view type and paged from page 0.
		script.Init(GetBaseCardData(), () => {

			// ソートをして見ていい結果なら置き換える
			if (script.GetSortRunFlag()) Sort(script.GetSortAfterCardDataList());

			// ポップアップを閉じる
			ModalControl(false, PopupType.Sort);
			flagBtnEventRun = false;
		});

		// ボタン制御ロック解除
		flagBtnEventRun = false;
	}

	/// <summary>
	/// 設定_詳細ポップアップ
	/// </summary>
	private void PopupSettingDetail() {
		// ポップアップを開く
		ModalControl(true, PopupType.Detail);

		// 詳細ポップアップデータ送信
		var script = GetModalScript<CardDetailModal>(PopupType.Detail);
		// Each button re-reads user data, reruns DataSetup with the selection kept and rebuilds
		// the cards. The three Open cases then chain into ButtonEventAcceptance, whose handlers
		// close this popup and open the next one; that chain only runs if flagBtnEventRun is
		// already clear.
		script.Init(selectCardData, (CardDetailModal.ButtonType buttontype, CardStatus cardStatus) => {
			switch(buttontype)
			{
				// 退出ボタン
				case CardDetailModal.ButtonType.Close:
					GetUserCardData();
					DataSetup(nowViewType, nowPageNumber, true);					// 再度データセット
					CreateCardObjectAll();											// カードのオブジェクト再生成
					ModalControl(false, PopupType.Detail);							// ポップアップを閉じる
					break;

				// 売却確認
				case CardDetailModal.ButtonType.OpenSell:
					GetUserCardData();
					// The sell popup acts on the card the detail popup hands back, replacing the
					// earlier selection.
					selectCardData = cardStatus;
					DataSetup(nowViewType, nowPageNumber, true);					// 再度データセット
					CreateCardObjectAll();											// カードのオブジェクト再生成
					ButtonEventAcceptance(ButtonType.Detail_OpenSellConfirm);		// 売却ポップアップ表示してあげる
					break;

				// レベルアップ確認
				case CardDetailModal.ButtonType.OpenLevelup:
					GetUserCardData();
					DataSetup(nowViewType, nowPageNumber, true);					// 再度データセット
					CreateCardObjectAll();											// カードのオブジェクト再生成
					ButtonEventAcceptance(ButtonType.Detail_OpenLevelupConfirm);	// 強化ポップアップ表示してあげる
					break;

				// クラフト確認
				case CardDetailModal.ButtonType.OpenCraft:
					GetUserCardData();
					DataSetup(nowViewType, nowPageNumber, true);					// 再度データセット
					CreateCardObjectAll();											// カードのオブジェクト再生成
					ButtonEventAcceptance(ButtonType.Detail_OpenCraftConfirm);		// 変位ポップアップ表示してあげる
					break;

				default:
					Debug.LogWarning("CardCollectionSceneManager ： PopupSettingDetail : eventNumber： Switch Case Not Found!!");
					break;
			}
		}, false, true);

		// ボタン制御ロック解除
		flagBtnEventRun = false;
	}

	/// <summary>
	///  設定_管理画面ポップアップ
	/// </summary>
	/// <param name="someCraft"></param>
	/// <param name="someReopen"></param>
	private void PopupSettingControl(bool someCraft = false, bool someReopen = false) {
		// ポップアップを開く
		ModalControl(true, PopupType.Control);

		// ポップアップデータ送信
		var script = GetModalScript<CardVarietyModal>(PopupType.Control);
		// The second argument is the negation of someCraft, so level-up passes true and craft
		// passes false. On completion the data and cards are refreshed and the popup is removed.
		script.Init(selectCardData, !someCraft, () =>
		{
			GetUserCardData();
			DataSetup(nowViewType, nowPageNumber, true);	// 再度データセット
			CreateCardObjectAll();							// カードのオブジェクト再生成
			ModalControl(false, PopupType.Control);			// ポップアップを閉じる
		});

		// ボタン制御ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// 設定_売却確認ポップアップ
	/// </summary>
	private void PopupSettingSellConfirm() {
		// ポップアップを開く
		ModalControl(true, PopupType.SellConfirm);

		// 売却確認ポップアップデータ送信
		var script = GetModalScript<CardSellModal>(PopupType.SellConfirm);
		// On completion the user data is re-read, the selection is kept, the cards are rebuilt and
		// the popup closes.
		script.Init(selectCardData, () =>
		{
			GetUserCardData();
			DataSetup(nowViewType, nowPageNumber, true);	// 再度データセット
			CreateCardObjectAll();							// カードのオブジェクト再生成
			ModalControl(false, PopupType.SellConfirm);		// ポップアップを閉じる
		});

		// ボタン制御ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// 設定_売却 一括確認ポップアップ
	/// </summary>
	private void PopupSettingBulkSellConfirm() {
		// ポップアップを開く
		ModalControl(true, PopupType.BulkSellConfirm);

		// 一括売却ポップアップデータ送信
		var script = GetModalScript<CardCollectionBulkSellConfirmPopup>(PopupType.BulkSellConfirm);
		// These listeners are attached to the opened popup's buttons and route back through
		// ButtonEventAcceptance, so the input lock applies to them as well.
		script.btnClose.onClick.AddListener( () => ButtonEventAcceptance(ButtonType.BulkSellConfirm_Close));
		script.btnCancel.onClick.AddListener( () => ButtonEventAcceptance(ButtonType.BulkSellConfirm_Cancel));
		script.btnOk.onClick.AddListener( () => ButtonEventAcceptance(ButtonType.BulkSellConfirm_Ok));

		// ポップアップ作成
		BulkSellPopupViewCreate();
		
		// ボタンロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// 設定_売却 一括完了ポップアップ
	/// </summary>
	private void PopupSettingSellCompleta() {
		// ポップアップを開く
		ModalControl(true, PopupType.SellComplete);

		// 売却完了ポップアップデータ送信
		var script = GetModalScript<CardCollectionSellCompletePopup>(PopupType.SellComplete);
		// The OK press goes through ButtonEventAcceptance, which closes this popup under the same
		// input lock.
		script.btnOk.onClick.AddListener( () => ButtonEventAcceptance(ButtonType.SellComplete_Ok));
		
		// ボタンロック解除
		flagBtnEventRun = false;;
	}

	// ======== イベント ========

	/// <summary>
	/// ボタンイベント受付
	/// </summary>
	/// <param name="someType"></param>
	/// <param name="someParams"></param>
	private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null) {
		// The table is rebuilt on every call, so each lambda casts this call's someParams. Types
		// that read someParams[0] need a non-null array, or invoking them throws.
		var settingAction = new Dictionary<ButtonType, Action>() {
			//================ 主に共通項目
			{ ButtonType.Common_Back,					()=>CommonButtonEventBack((DisplayType)someParams[0]) },
			{ ButtonType.Common_OpenSort,				()=>CommonButtonEventOpenSort() },
			{ ButtonType.Common_CardSelect,				()=>CommonButtonEventOpenDetail((CardStatus)someParams[0]) },
			{ ButtonType.Common_ViewTypeChange,			()=>CommonButtonEventViewTypeChange((ViewType)someParams[0]) },
			{ ButtonType.Common_ViewSlide,				()=>CommonButtonEventViewSlide((Direction)someParams[0]) },
			{ ButtonType.Common_OpenBulkSellConfirm,	()=>CommonButtonEventOpenBulkSell() },
			{ ButtonType.Common_ViewModeChange, 		()=>CommonButtonEventViewModeChange() },

			//================ ソートポップアップ
			{ ButtonType.Sort_Filter,					()=>SortPopupButtonEventFilter((SortManager.Filter)someParams[0]) },
			{ ButtonType.Sort_State,					()=>SortPopupButtonEventState((SortManager.State)someParams[0]) },
			{ ButtonType.Sort_Order,					()=>SortPopupButtonEventOrder((SortManager.Order)someParams[0]) },
			{ ButtonType.Sort_Close,					()=>SortPopupButtonEventClose() },
			{ ButtonType.Sort_Reset,					()=>SortPopupButtonEventReset() },
			{ ButtonType.Sort_Decision,					()=>SortPopupButtonEventDecision() },

			//================ 売却一括ポップアップ
			{ ButtonType.BulkSellConfirm_Close,				()=>BulkSellConfirmPopupButtonEventClose() },
			{ ButtonType.BulkSellConfirm_Cancel,			()=>BulkSellConfirmPopupButtonEventCancel() },
			{ ButtonType.BulkSellConfirm_Ok,				()=>BulkSellConfirmPopupButtonEventOk() },

			//================ 売却完了ポップアップ
			{ ButtonType.SellComplete_Ok,					()=>SellCompletePopupButtonEventOk() },

			//================ カード詳細ポップアップ
			{ ButtonType.Detail_OpenSellConfirm,			()=>DetailPopupButtonEventOpenSellConfirm() },
			{ ButtonType.Detail_OpenLevelupConfirm,			()=>DetailPopupButtonEventOpenLevelupConfirm() },
			{ ButtonType.Detail_OpenCraftConfirm,			()=>DetailPopupButtonEventOpenCraftConfirm() },
		};

		if(settingAction.ContainsKey(someType)) {
			// A second event while one is in progress is logged and dropped.
			if(flagBtnEventRun) {
				Debug.Log("CardCollectionSceneManager ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!".Yellow());
				return;
			}
			// Set before dispatch. Each handler, or a callback it schedules, must clear it;
			// otherwise every later button stays blocked.
			flagBtnEventRun = true;
			settingAction[someType]();
			switch(someType) {
				case ButtonType.Sort_Close:
				case ButtonType.BulkSellConfirm_Cancel:
				case ButtonType.BulkSellConfirm_Close:
				case ButtonType.BulkSellConfirm_Ok:
					break;
				default:
					break;
			}
			Debug.Log("CardCollectionSceneManager ： ButtonEventAcceptance ： " + someType);
		}
		else {
			Debug.LogWarning("CardCollectionSceneManager ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
		}
	}

	// ==== ディスプレイ移動管理

	/// <summary>
	/// 共通戻るボタンイベント
	/// </summary>
	/// <param name="someDisplayType"></param>
	private void CommonButtonEventBack(DisplayType someDisplayType) {
		// DisplayType.None, the value the common display binds, leaves for the main scene; any
		// other type swaps displays.
		if(someDisplayType == DisplayType.None) GotoMainScene();
		else DisplayControlTransition(someDisplayType);
	}

	/// <summary>
	/// 共通ソートパネルを開くボタンイベント
	/// </summary>
	private void CommonButtonEventOpenSort() {
		SettingAcceptance(somePopupType : PopupType.Sort);
	}

	/// <summary>
	/// カード選択詳細を開くボタンイベント
	/// </summary>
	/// <param name="someCardStatus"></param>
	private void CommonButtonEventOpenDetail(CardStatus someCardStatus) {
		// The selection is stored before the popup opens because PopupSettingDetail reads
		// selectCardData.
		selectCardData = someCardStatus;
		SettingAcceptance(somePopupType: PopupType.Detail);
	}

	/// <summary>
	/// カテゴリ変更ボタンイベント
	/// </summary>
	/// <param name="someViewType"></param>
	private void CommonButtonEventViewTypeChange(ViewType someViewType) {
		// Tapping the active tab again only releases the lock.
		if (someViewType == nowViewType) {
			flagBtnEventRun = false;
			return;
		}
		// A tab change always restarts at page 0 and clears the selection.
		DataSetup(someViewType, 0);
		CreateCardObjectAll(animation :true);
		flagBtnEventRun = false;
	}

	/// <summary>
	/// カードスライドイベント
	/// </summary>
	/// <param name="someDirection">移動方向</param>
	private void CommonButtonEventViewSlide(Direction someDirection) {
		// スライド
		CardParentUpdate((int)someDirection == (int)Direction.Left ? false : true);
		// The lock is released at once even though the slide tween may still be running;
		// CardParentUpdate guards itself with flagCardParentAnim.
		flagBtnEventRun = false;
	}

	/// <summary>
	/// 一括売却コンファーム
	/// </summary>
	private void CommonButtonEventOpenBulkSell() {

		SettingAcceptance(somePopupType : PopupType.BulkSellConfirm);
	}

	/// <summary>
	/// 通常モードと変位モードの切り替え
	/// </summary>
	private void CommonButtonEventViewModeChange() {
		bool vist = true;
		// Flips between Normal and Craft; a mode of None becomes Normal.
		nowMode = (nowMode == Mode.Normal) ? Mode.Craft : Mode.Normal;
		// カード売却モード
		if ( nowMode == Mode.Normal ) {
			// 変位 -> カード管理

			btnViewModeChange.gameObject.SetActive( true );
			// In Normal mode the header back button is hidden. In Craft mode it is shown and
			// rebound to this same toggle, so header back returns to Normal.
			SingletonMonoBehaviour<Header>.Instance.BackButton.gameObject.SetActive( false );
			objEtherWindow.SetActive( false );
			txtBulkSell.SetText ("不要カード売却");
		}
		// 変位モード
		else
		{
			int needCost = 0;
			// カード管理 -> 変位

			var tsts = userCardData.Where(d => d.craft != 0 && d.lv != CardLevelup.GetMaxLevel(d.rare));
			foreach (var tst in tsts) {
				needCost = 0;
				// Sums need_count for each level step from the card's lv up to the max. For
				// example, lv 1 with max 3 and need counts 2 and 4 gives 6, and the loop stops at
				// the first card whose num is at most 7 (the sum plus one).
				for( int i = tst.lv; i < CardLevelup.GetMaxLevel(tst.rare); ++i )
				{
					int addNeedCount = CardLevelup.GetData( tst.rare, i ).need_count;
					needCost += addNeedCount;
				}
				if( needCost + 1 >= tst.num )
				{
					vist = false;
					break;
				}
			}

			// 表示
			btnViewModeChange.gameObject.SetActive( false );
			SingletonMonoBehaviour<Header>.Instance.BackButton.gameObject.SetActive( true );
			SingletonMonoBehaviour<Header>.Instance.SetBackButtonAction(() => ButtonEventAcceptance(ButtonType.Common_ViewModeChange) );
			objEtherWindow.SetActive( true );
			UpdateEther();
			string passHex = "#80FF00FF";
		    Color convertedColor = new Color();
			if (ColorUtility.TryParseHtmlString(passHex, out convertedColor))
			{
			}
			// While in Craft mode, the bulk-sell label shows the blue ether balance.
			txtBulkSell.SetText ("所持ブルーエーテル\n" + SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point);
		}

		// A mode change restarts at page 0 with an animated rebuild.
		DataSetup(nowViewType, 0);
		CreateCardObjectAll(animation: true);
		flagBtnEventRun = false;
	}

	/// <summary>
	/// イーサ関する表示更新
	/// </summary>
	private void UpdateEther() {
		// Each tier is shown as a × followed by the count.
		txtEther.text = string.Format( "×{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_1);
		txtSuperEther.text = string.Format( "×{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_2);
		txtUltraEther.text = string.Format( "×{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_3);
	}

	/// <summary>
	/// ソートのフィルターボタンイベント
	/// </summary>
	/// <param name="someSortFilter"></param>
	private void SortPopupButtonEventFilter( SortManager.Filter someSortFilter) {

		// フィルター設定
		if (SortManager.sortDetail.SetFilter(someSortFilter)) {
			// ボタンカラー変更
			GetModalScript<CardCollectionSortPopup>(PopupType.Sort).SettingFilterButtonColorDataUsed( SortManager.sortDetail.GetFilter() );
		}

		// ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// ソートのステートボタンイベント
	/// </summary>
	/// <param name="someSortState"></param>
	private void SortPopupButtonEventState(SortManager.State someSortState) {

		// ステート設定
		if (SortManager.sortDetail.SetState(someSortState)) {
			// ボタンカラー変更
			GetModalScript<CardCollectionSortPopup>(PopupType.Sort).SettingStateButtonColorDataUsed( SortManager.sortDetail.GetState() );
		}

		// ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// ソートのオーダーボタンイベント
	/// </summary>
	/// <param name="someSortOrder"></param>
	private void SortPopupButtonEventOrder(SortManager.Order someSortOrder) {

		// オーダー設定
		if (SortManager.sortDetail.SetOrder(someSortOrder)) {
			// ボタンカラー変更
			GetModalScript<CardCollectionSortPopup>(PopupType.Sort).SettingOrderButtonColorDataUsed( SortManager.sortDetail.GetOrder() );
		}

		// ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// ソートポップアップを閉じる
	/// </summary>
	private void SortPopupButtonEventClose() {

		// ポップアップを閉じる
		ModalControl(false, PopupType.Sort);

		// ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// ソートポップアップの設定をリセット
	/// </summary>
	private void SortPopupButtonEventReset() {
		// Resets every sort setting, repaints the three button groups to match and empties the
		// keyword field; nothing is re-sorted here.
		SortManager.sortDetail.Reset();
		var script = GetModalScript<CardCollectionSortPopup>(PopupType.Sort);
		script.SettingFilterButtonColorDataUsed(SortManager.sortDetail.GetFilter());
		script.SettingStateButtonColorDataUsed(SortManager.sortDetail.GetState());
		script.SettingOrderButtonColorDataUsed(SortManager.sortDetail.GetOrder());
		script.inputFieldForKeyword.text = string.Empty;

		// ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// ソートポップアップの設定終了
	/// </summary>
	private void SortPopupButtonEventDecision() {
		// Only the keyword is committed here; filter, state and order took effect as their buttons
		// were pressed.
		var script = GetModalScript<CardCollectionSortPopup>(PopupType.Sort);
		// 入力されたキーワードを設定
		SortManager.sortDetail.SetKeyword(script.inputFieldForKeyword.text);
		// ポップアップを閉じる
		ModalControl(false, PopupType.Sort);

		// ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// カード詳細ポップアップの売却イベント
	/// </summary>
	private void DetailPopupButtonEventOpenSellConfirm() {

		// ディテールポップアップを消す
		ModalControl(false, PopupType.Detail);

		// 売却確認ポップアップを開く
		SettingAcceptance(somePopupType : PopupType.SellConfirm);
	}

	/// <summary>
	/// カード詳細ポップアップのレベルアップイベント
	/// </summary>
	private void DetailPopupButtonEventOpenLevelupConfirm() {

		// ディテールポップアップを消す
		ModalControl(false, PopupType.Detail);

		// カード強化ポップアップを開く
		SettingAcceptance(somePopupType : PopupType.Control, someParam: new object[] { false, false } );
	}

	/// <summary>
	/// カード詳細ポップアップのクラフトイベント
	/// </summary>
	private void DetailPopupButtonEventOpenCraftConfirm() {

		// ディテールポップアップを消す
		ModalControl(false, PopupType.Detail);

		// カード変位ポップアップを開く
		SettingAcceptance(somePopupType: PopupType.Control, someParam: new object[] { true, false });
	}

	/// <summary>
	/// 一括売却確認ポップアップ終了イベント
	/// </summary>
	private void BulkSellConfirmPopupButtonEventClose() {

		// 一括売却確認ポップアップを閉じる
		ModalControl(false, PopupType.BulkSellConfirm);

		// ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// 一括売却確認ポップアップキャンセルイベント
	/// </summary>
	private void BulkSellConfirmPopupButtonEventCancel() {

		// 一括売却確認ポップアップを閉じる
		ModalControl(false, PopupType.BulkSellConfirm);

		// ロック解除
		flagBtnEventRun = false;;
	}

	/// <summary>
	/// 一括売却確認ポップアップOKイベント
	/// </summary>
	private void BulkSellConfirmPopupButtonEventOk() {

		// 一括売却
		ConnectCRD1230(()=>
		{
			// 一括売却確認ポップアップを閉じる
			ModalControl(false, PopupType.BulkSellConfirm);
		});
	}

	/// <summary>
	/// 売却完了ポップアップOKイベント
	/// </summary>
	private void SellCompletePopupButtonEventOk() {

		// 売却完了ポップアップを閉じる
		ModalControl(false, PopupType.SellComplete);

		// ロック解除
		flagBtnEventRun = false;;
	}

	// ======== ユニティのイベント ========
	/// <summary>
	/// カードの親を押したとき
	/// </summary>
	private void UnityEventCardParentPressed() {
		// Records where the touch starts and clears the flick and swipe flags for the new gesture.
		nowTouchPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
		flagFlick = false;
		flagSwipeActive = false;
	}

	/// <summary>
	/// カードを押したときのタップ
	/// </summary>
	private void UnityEventCardPressed(CardCollectionCard someCardObject) {
		// Applies the same start-of-gesture reset as a press on the panel itself.
		nowTouchPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
		flagFlick = false;
		flagSwipeActive = false;
	}

	/// <summary>
	/// ドラッグを受け付ける
	/// </summary>
	private void UnityEventDrag() {
		
		// Ignored after a page flip in this gesture and while a slide tween runs.
		if(flagFlick || flagCardParentAnim ) return;

		Vector3 touchPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
		var oldPos = new Vector3(nowTouchPos.x, 0, 0);
		var newPos = new Vector3(touchPos.x, 0, 0);
		// Compares only x; the distance is negated when the pointer moved left, giving a signed
		// delta.
		float dis =Vector3.Distance(oldPos, newPos);
		if(oldPos.x > newPos.x) dis = -dis;
		// All three panels move together by the delta times paramDragSensitivity.
		foreach (var parent in cardParentObjectList) {
			parent.transform.localPosition += new Vector3(dis * paramDragSensitivity, 0, 0);
		}
		// Checks the middle panel: past -paramFlickMargin turns to the next page, past
		// +paramFlickMargin to the previous page. With a margin of 100, a drag that leaves the
		// panel at x = -120 advances.
		if (cardParentObjectList[1].transform.localPosition.x < -paramFlickMargin) {
			CardParentUpdate(true);
		}else if(cardParentObjectList[1].transform.localPosition.x > paramFlickMargin) {
			CardParentUpdate(false);
		}
		// Moves the reference point so each drag event adds only its own delta; flagSwipeActive
		// then blocks the click that ends this touch.
		nowTouchPos = touchPos;
		flagSwipeActive = true;
	}

	/// <summary>
	/// カードの親を離したとき
	/// </summary>
	private void UnityEventCardParentRelease() {
		if(flagFlick || flagCardParentAnim ) return;

		// If no flip happened in this gesture, the panels tween back to their slots.
		AnimationCardParent(0, cardParentPosLeft);
		AnimationCardParent(1, cardParentPosDefault);
		AnimationCardParent(2, cardParentPosRight);
	}

	/// <summary>
	/// ユニティイベント カードを離したとき
	/// </summary>
	private void UnityEventCardRelease() {
		// Applies the same snap-back as releasing the panel.
		if(flagFlick || flagCardParentAnim ) return;

		AnimationCardParent(0, cardParentPosLeft);
		AnimationCardParent(1, cardParentPosDefault);
		AnimationCardParent(2, cardParentPosRight);
	}

	/// <summary>
	/// カードをクリックしたとき
	/// </summary>
	/// <param name="someCardStatus"></param>
	private void UnityEventClick(CardStatus someCardStatus) {

		if(flagFlick || flagCardParentAnim ) return;

		// A touch that dragged the panels is not treated as a tap.
		if (flagSwipeActive) return;

		ButtonEventAcceptance(ButtonType.Common_CardSelect, new object[] { someCardStatus });
	}

	/// <summary>
	/// ソートしたら連動して変更
	/// </summary>
	private void Sort(List<CardStatus> someSortAfterCardData)
	{
		// 表示データ再変更
		SetUsedCardData(GetSieveAfterData(GetExtractionAfterData(someSortAfterCardData)));

		// ページカウント
		SetPageNumber( 0 );
		
		// ページのカウント
		UpdatePageNumber();

		// ページスライド有効非有効
		UpdateSlideBtnActive();

		// カード作成
		CreateCardObjectAll(animation :true);	
	}

	/// <summary>
	/// カードを変える
	/// </summary>
	/// <param name="someFlg"></param>
	/// <param name="someEndAction"></param>
	private void CardParentUpdate(bool someFlg, Action someEndAction = null) {

		// true means next page. Ignored while another slide is running.
		if(flagCardParentAnim) return;

		flagCardParentAnim = true;
		// flagFlick stays set until the next press, ending drag handling for this gesture.
		flagFlick = true;

		// Going forward from the last page, or back from page 0, all three panels just tween back
		// to their slots. The counter clears the lock and runs someEndAction once the third tween
		// completes.
		if ( someFlg ? nowPageNumber == maxPageNumber : nowPageNumber == 0)
		{
			int animCount = 0;
			AnimationCardParent(0, cardParentPosLeft, () => {
				animCount += 1;
				if(animCount == 3) {
					flagCardParentAnim = false;
					if(someEndAction != null) {
						someEndAction();
					}
				}
			});
			AnimationCardParent(1, cardParentPosDefault, () => {
				animCount += 1;
				if(animCount == 3) {
					flagCardParentAnim = false;
					if(someEndAction != null) {
						someEndAction();
					}
				}
			});
			AnimationCardParent(2, cardParentPosRight, () => {
				animCount += 1;
				if(animCount == 3) {
					flagCardParentAnim = false;
					if(someEndAction != null) {
						someEndAction();
					}
				}
			});			
		} else {
			// Otherwise two panels slide one slot over, and the panel leaving the far side moves
			// instantly to the opposite empty slot. The lock clears after both tweens complete.
			int animCount = 0;
			var newCardParentObjectList = new List<GameObject>();
			if (someFlg)
			{
				AnimationCardParent(1, cardParentPosLeft, () => {
					animCount += 1;
					if(animCount == 2) {
						flagCardParentAnim = false;
					}
				});
				AnimationCardParent(2, cardParentPosDefault, ()=>{
					animCount += 1;
					if(animCount == 2) {
						flagCardParentAnim = false;
					}
				});
				// The old previous-page panel jumps to the right slot, ready to hold the new next
				// page.
				cardParentObjectList[0].transform.localPosition = new Vector3(cardParentPosRight, 0, 0);
			}
			else {
				AnimationCardParent(0, cardParentPosDefault, () => {
					animCount += 1;
					if(animCount == 2) {
						flagCardParentAnim = false;
					}
				});
				AnimationCardParent(1, cardParentPosRight, () => {
					animCount += 1;
					if(animCount == 2) {
						flagCardParentAnim = false;
					}
				});
				// The old next-page panel jumps to the left slot, ready to hold the new previous
				// page.
				cardParentObjectList[2].transform.localPosition = new Vector3(cardParentPosLeft, 0, 0);
			}

			// 移動後の差し替えを行う
			if (someFlg)
			{
				// The rotation keeps index 1 as the visible page: going forward, [A,B,C] becomes
				// [B,C,A]; going back, it becomes [C,A,B].
				newCardParentObjectList.Add(cardParentObjectList[1]);
				newCardParentObjectList.Add(cardParentObjectList[2]);
				newCardParentObjectList.Add(cardParentObjectList[0]);
				cardParentObjectList.Clear();
				cardParentObjectList = new List<GameObject>();
				cardParentObjectList.AddRange(newCardParentObjectList);	
			}
			else {
				newCardParentObjectList.Add(cardParentObjectList[2]);
				newCardParentObjectList.Add(cardParentObjectList[0]);
				newCardParentObjectList.Add(cardParentObjectList[1]);
				cardParentObjectList.Clear();
				cardParentObjectList = new List<GameObject>();
				cardParentObjectList.AddRange(newCardParentObjectList);	
			}

			// ページ数の変更
			nowPageNumber = someFlg ? nowPageNumber + 1 : nowPageNumber - 1;

			// ページカウント表示変更
			UpdatePageNumber();

			// ページスライド有効非有効
			UpdateSlideBtnActive();

			// カードの更新
			CreateCardObjectAll(someFlg ? cardParentPosRight : cardParentPosLeft);
		}
	}

	/// <summary>
	/// 全てカードのオブジェクトを生成する　＊親オブジェクトを含む
	/// </summary>
	/// <param name="someCreatePos"></param>
	private void CreateCardObjectAll(float someCreatePos = 0f, bool animation = false) {

		// 表示を非表示に
		objNoCraftableCards.SetActive( false );
		// Shows the empty notice when Craft mode has no cards at all; calling GetBaseCardData also
		// refreshes userCardData.
		if( GetBaseCardData().Count == 0 && nowMode == Mode.Craft ) // 強化可能なカードが0なら表示しておく
			objNoCraftableCards.SetActive( true );


		// 親のオブジェクトを生成
		CreateCardObjectParent(someCreatePos);

		// 親を回して、そこから各カードオブジェクトを生成する
		int cardParentArrayCount = 0;
		// Panels 0, 1 and 2 hold pages now-1, now and now+1. someCreatePos picks which are filled:
		// the right-slot value fills only index 2, the left-slot value only index 0, and 0 fills
		// all three. Out-of-range pages get a count of 0, so edge panels stay empty.
		foreach (var parentObject in cardParentObjectList) {
			// 0は前 1は現在 2が次 のページ数から取得
			int pageNum = cardParentArrayCount == 0 ? nowPageNumber - 1 : cardParentArrayCount == 1 ? nowPageNumber : nowPageNumber + 1;
			if (someCreatePos == cardParentPosRight && cardParentArrayCount == 2) for( int i = 0; i < GetCreateCount(pageNum); ++i ) CreateCardObject(parentObject.GetComponent<CardCollectionCardParent>(), i, pageNum, animation);
			if (someCreatePos == cardParentPosLeft && cardParentArrayCount == 0) for( int i = 0; i < GetCreateCount(pageNum); ++i ) CreateCardObject(parentObject.GetComponent<CardCollectionCardParent>(), i, pageNum, animation);
			if (someCreatePos == cardParentPosDefault) for( int i = 0; i < GetCreateCount(pageNum); ++i ) CreateCardObject(parentObject.GetComponent<CardCollectionCardParent>(), i, pageNum, animation);
			cardParentArrayCount++;
		}
	}

	/// <summary>
	/// 親オブジェクトを生成
	/// </summary>
	/// <param name="someCreatePos"></param>
	private void CreateCardObjectParent(float someCreatePos = 0) {

		// 右に移動したもの 前 -> 後 を非表示
		if(someCreatePos == cardParentPosRight) {
			// Hides the cards of each panel about to be refilled. CreateCardObject shows reused
			// objects again, and any beyond the new page's count stay hidden.
			foreach (GameObject childObject in cardParentObjectList[2].GetComponent<CardCollectionCardParent>().childList) {
				childObject.SetActive(false);
			}
		}
		// 左に移動したもの 後 -> 前 を非表示
		else if(someCreatePos == cardParentPosLeft) {
			foreach (GameObject childObject in cardParentObjectList[0].GetComponent<CardCollectionCardParent>().childList) {
				childObject.SetActive(false);
			}
		}
		// 現在の表示ページ 全非表示
		else if(someCreatePos == cardParentPosDefault) {
			foreach (var parentObject in cardParentObjectList) {
				foreach (GameObject childObject in parentObject.GetComponent<CardCollectionCardParent>().childList) {
					childObject.SetActive(false);
				}
			}
		}

		// 新規生成
		if (flagCardParentCreate)
			return;
		
		// Runs once only: three panels are placed at the left, centre and right slots and wired to
		// the press, release and drag handlers.
		flagCardParentCreate = true;

		for (int i = 0; i < 3; i++) {
			var obj = Instantiate(prefabCardView);
			obj.transform.SetParent(objCardViewParent.transform, false);
			obj.transform.localPosition = new Vector3(i == 0 ? cardParentPosLeft : i == 1 ? cardParentPosDefault : cardParentPosRight, 0, 0);
			obj.transform.localScale = new Vector3(1, 1, 1);

			CardCollectionCardParent script = obj.GetComponent<CardCollectionCardParent>();
			script.eventDown.AddListener(()=> UnityEventCardParentPressed());
			script.eventUp.AddListener(()=>UnityEventCardParentRelease());
			script.eventDrag.AddListener(()=>UnityEventDrag());
			cardParentObjectList.Add(obj);
			obj.SetActive(true);
		}
	}

	/// <summary>
	/// カードのオブジェクトを親のオブジェクトに生成
	/// </summary>
	/// <param name="someParent"></param>
	/// <param name="someNum"></param>
	/// <param name="somePageNum"></param>
	private void CreateCardObject(CardCollectionCardParent someParent, int someNum, int somePageNum, bool animation) {
		// Slot on the page plus the page offset; for example, slot 4 of page 2 is
		// usedCardData[28].
		int cardIndex = someNum + somePageNum * cardViewMax;
		var card = usedCardData[cardIndex];
		// 個別に生成したものを管理しておく
		if (someParent.childList.Count <= someNum) {
			// No card object exists at this slot yet, so one is instantiated with its own copy of
			// the card image UI and its listeners, then added to childList. Later builds reuse it
			// by slot.
			var obj = Instantiate(prefabCard);
			obj.transform.SetParent(someParent.objCardParent.transform, false);
			CardCollectionCard cardObject = obj.GetComponent<CardCollectionCard>();

			var uiImage = Instantiate(cardImageUi);
			uiImage.transform.SetParent(cardObject.cardImageUiParent.transform, false);
			cardObject.cardImageUI = uiImage;
			
			// A null level entry marks max level. Otherwise need_count + 1 copies are needed, so
			// need_count 3 means 4. The gauge uses sprite 2 at max, 1 when num reaches that
			// number, and 0 otherwise.
			CardLevelupData levelData = CardLevelup.GetData(card.rare, card.lv);
			bool maxLv = levelData == null;
			int maxLvNum = levelData != null ? levelData.need_count + 1 : 1;
			// levelSprite is indexed by lv - 1, so lv must be at least 1.
			cardObject.imgLevel.sprite = levelSprite[card.lv - 1];
			if (maxLv) cardObject.imgGauge.sprite = gaugeSprite[2];
			else if( card.num >= maxLvNum ) cardObject.imgGauge.sprite = gaugeSprite[1];
			else if( card.num < maxLvNum ) cardObject.imgGauge.sprite = gaugeSprite[0];
			cardObject.SettingCardView(card, maxLvNum, maxLv);
			// The animation start is staggered 0.05 seconds per slot, so slot 11 starts 0.55
			// seconds in.
			if (animation)
				cardObject.SetRoundAnimation(0.05f * someNum);
			cardObject.imgLevel.gameObject.SetActive(true);
			cardObject.imgLevel.transform.localScale = new Vector3(0.25f, 0.25f, 1f);

			// イベントを登録
			cardObject.eventClick.AddListener(()=> UnityEventClick(cardObject.cardStatus));
			cardObject.eventDown.AddListener(()=> UnityEventCardPressed(cardObject));
			cardObject.eventUp.AddListener(()=> UnityEventCardRelease());
			cardObject.eventDrag.AddListener(()=>UnityEventDrag());
			// Listeners are added only here, at creation, so a reused object keeps its first set.
			someParent.childList.Add(obj);
			obj.SetActive(true);
		}
		else {
			// Reuse path: applies the same display update as above without adding listeners.
			var obj = someParent.childList[someNum];
			CardCollectionCard cardObject = obj.GetComponent<CardCollectionCard>();
			CardLevelupData levelData = CardLevelup.GetData(card.rare, card.lv);
			bool maxLv = levelData == null;
			int maxLvNum = levelData != null ? levelData.need_count + 1 : 1;
			cardObject.imgLevel.sprite = levelSprite[card.lv - 1];
			if (maxLv) cardObject.imgGauge.sprite = gaugeSprite[2];
			else if( card.num >= maxLvNum ) cardObject.imgGauge.sprite = gaugeSprite[1];
			else if( card.num < maxLvNum ) cardObject.imgGauge.sprite = gaugeSprite[0];
			cardObject.SettingCardView(card, maxLvNum, maxLv);
			if (animation)
				cardObject.SetRoundAnimation(0.05f * someNum);
			cardObject.imgLevel.sprite = levelSprite[card.lv - 1];
			cardObject.imgLevel.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
			obj.SetActive(true);
		}
	}

	/// <summary>
	/// カードオブジェクトを全部消す
	/// </summary>
	private void DeleteAllCardObject() {
		// Destroys the three panels together with their cards and empties the list.
		foreach (GameObject cardObject in cardParentObjectList) {
			Destroy(cardObject);
		}
		cardParentObjectList.Clear();
	}

	/// <summary>
	/// カードオブジェクトを削除する
	/// </summary>
	/// <param name="someParentObject"></param>
	private void DeleteChildObject(GameObject someParentObject) {
		// Destroys every direct child of the given object; Unity carries out Destroy at the end of
		// the frame.
		foreach (Transform child in someParentObject.transform) {
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// 接続分岐
	/// </summary>
	/// <param name="someConnectionCode"></param>
	/// <param name="someSuccessAction"></param>
	/// <returns></returns>
	private void ConnectAcceptance<T>(ConnectionCode someConnectionCode, Action<T> someSuccessAction) {

		// Only crd1230 is mapped; any other code logs a warning and url keeps its initial value.
		string url = string.Empty;
		switch(someConnectionCode) {
			case ConnectionCode.crd1230:
			url = "crd1230";		// 売却
			break;

			default:
			Debug.LogWarning("CardCollectionSceneManager ： ConnectAcceptance ： " + someConnectionCode + " ： Switch Case Not Found!!");
			break;
		}

		// 送信データ取得
		var postParam = new Dictionary<string, object>() { { "code", url } };
		// RequestDataSetting adds the call-specific fields to this dictionary before it is wrapped
		// under node_param.
		RequestDataSetting(someConnectionCode, ref postParam);

		// 送信データ整形
		var param = new Dictionary<string, object>() { { "node_param", postParam } };

		// 接続開始 => 受け取った値を返す
		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<T>(someConnectionCode, param, (Success) =>
		{
			// 成功した時に行うアクション
			someSuccessAction(Success);
		}, true);
	}

	/// <summary>
	/// リクエストデータセッティング
	/// </summary>
	/// <param name="someConnectionCode"></param>
	/// <param name="someParam"></param>
	private void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam) {
		// When the bulk list has entries, each card is sold keeping one copy (num - 1), so a bulk
		// card with num 4 is sent with num 3. Otherwise sellCount copies of selectCardData are
		// sold.
		if(someConnectionCode == ConnectionCode.crd1230) {
			var sellList = new List<object>();

			var getList = new List<CardStatus>();
			if (bulkSellCardData.Count == 0) {
				getList.Add(selectCardData);
			} else getList.AddRange(bulkSellCardData);

			foreach (CardStatus card in getList) {
				int num = bulkSellCardData.Count == 0 ? sellCount : card.num - 1;
				sellList.Add(new Dictionary<string, object> {
					{ "index", card.index },
					{ "num", num }
				});
			}
			someParam.Add( "sell_list",  sellList);
		}
	}

	/// <summary>
	/// 通信_カード売却
	/// </summary>
	private void ConnectCRD1230(Action someConnectEndAction = null) {
		// Balances are captured before the request so the completion popup can show the gain.
		int sellBeforeGold = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold;
		int sellBeforeSoul = SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_1;
		int sellBeforeSuperEther = SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_2;
		int sellBeforeUltraEther = SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_3;
		ConnectAcceptance<NodeDataCRD1230>(ConnectionCode.crd1230, 

			(Success) => {
				
				// 売却完了ポップアップを作成
				SettingAcceptance(somePopupType: PopupType.SellComplete);
				// The result popup opens first so that GetModalScript can find it. Gold after the
				// sale comes from the response; the ether tiers come from UserData's current
				// header.
				SellCompletePopupViewCreate(sellBeforeGold,  Success.gold, sellBeforeSoul, SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_1, sellBeforeSuperEther, SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_2, sellBeforeUltraEther, SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_3);

				// 売却に動いたらユーザーカードデータを更新する
				SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(Success.user_card_data);
				
				// 連動してデータセット
				DataSetup(nowViewType, nowPageNumber);
				
				// 連動して一括売却も初期化
				bulkSellCardData.Clear();
				// Emptying the bulk list makes later single-card sales use selectCardData again.
				bulkSellCardData = new List<CardStatus>();

				// カードのオブジェクト再生成
				CreateCardObjectAll();
				
				// 接続後にアクションがあったら行う
				if(someConnectEndAction != null) {
					// For a bulk sale this closes the confirm popup, after the result popup has
					// already opened.
					someConnectEndAction();
				}
			});
	}
	#endregion

	#region - Base -

	/// <summary>
	/// ディスプレイ制御ベース
	/// </summary>
	/// <param name="someDisplayType"></param>
	/// <param name="someBeforeAction"></param>
	/// <param name="someAfterAction"></param>
	private void DisplayControlBase(DisplayType someDisplayType = DisplayType.None, Action someBeforeAction = null, Action someAfterAction = null) {

		// 始まる前に差したいもの ボタン登録やデータ送信
		if(someBeforeAction != null) {
			someBeforeAction();
		}

		// 表示させるオブジェクトの制御
		bool activeFlg = someDisplayType == DisplayType.None ? false : true;
		// With a display type, that entry of displayObjectList is activated; with None, the
		// current display is deactivated instead.
		displayObjectList[(int)(activeFlg ? someDisplayType : nowDisplayType)].SetActive(activeFlg ? true : false);

		// 終了後の処理
		if(someAfterAction != null) {
			someAfterAction();
		}
	}

	/// <summary>
	/// ディスプレイ制御トランジション
	/// </summary>
	/// <param name="someDisplayType"></param>
	private void DisplayControlTransition(DisplayType someDisplayType) {
		// Hides the current display, then sets up the new one.
		DisplayControlBase(DisplayType.None, (Action)null, () => {
			SettingAcceptance(someDisplayType);
		});
	}

	/// <summary>
	/// カードの親オブジェクトを動かすアニメーション
	/// </summary>
	/// <param name="someIndex"></param>
	/// <param name="somePos"></param>
	/// <param name="someAction"></param>
	private void AnimationCardParent(int someIndex, float somePos, Action someAction = null) {
        // Tweens the panel's local x to the slot over paramFlickAnimationTime with the configured
        // easing; someAction runs on completion.
        Go.to(cardParentObjectList[someIndex].transform, paramFlickAnimationTime, new GoTweenConfig()
			.localPosition(new Vector3(somePos, 0, 0))
			.setEaseType(paramFlickAnimationType)
			.onComplete(next => {
				if(someAction != null) {
					someAction();
				}
			}));	
	}

	/// <summary>
	/// モーダルコントロール
	/// </summary>
	/// <param name="someOpenOrClose"></param>
	/// <param name="somePopupType"></param>
	private void ModalControl(bool someOpenOrClose, PopupType somePopupType) {
		int popupListArrayNumber = GetPopupListNumber(somePopupType);
		if(someOpenOrClose) {

			// リストコントローラー内包型は初期化を挿し込む必要がある為、例外処理
			try {
				// Detail uses the loading variant and every other type uses ModalObject. In both,
				// the close button closes the popup and frees input.
				if(somePopupType == PopupType.Detail) {
					createModalList.Add(somePopupType, ModalWindow.ModalObjectLoad(popupObjectList[popupListArrayNumber], "Modal BG", "Modal Main", "Btn Close", () => {
						ModalControl(false, somePopupType);
						flagBtnEventRun = false;
						}));
				}
				else {
					createModalList.Add(somePopupType, ModalWindow.ModalObject(popupObjectList[popupListArrayNumber], "Modal BG", "Modal Main", "Btn Close", () => {
						ModalControl(false, somePopupType);
						flagBtnEventRun = false;
					}));
				}
			}
			catch (Exception) {
				// Dictionary.Add throws on a duplicate key, so opening a type that is already open
				// is logged and skipped.
				Debug.LogWarning("CardCollectionSceneManager : ModalControl : Open : There Is Data Of Same Key!!".Yellow());
				return;
			}

		}
		else {
			if(createModalList.ContainsKey(somePopupType)) {
				// Closes through ModalWindow and drops the entry, so that type can be opened
				// again.
				ModalWindow.SetClose(createModalList[somePopupType]);
				createModalList.Remove(somePopupType);
			}
			else {
				Debug.LogWarning("CardCollectionSceneManager : ModalControl : Close : There Is Data Not Found!!".Yellow());
				return;
			}
		}
	}

	/// <summary>
	/// 指定したポップアップを取得
	/// </summary>
	/// <param name="somePopupType"></param>
	/// <returns></returns>
	private GameObject GetModalObject(PopupType somePopupType) {
		if(createModalList.ContainsKey(somePopupType)) {
			return createModalList[somePopupType];
		}
		else {
			Debug.LogWarning("CardCollectionSceneManager : GetModalObject : " + somePopupType + " : There Is Data Not Found!!".Yellow());
			return null;
		}
	}

	/// <summary>
	/// 指定したスクリプト取得
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="somePopupType"></param>
	/// <returns></returns>
	private T GetModalScript<T>(PopupType somePopupType) {
		// Returns default(T), which is null for component types, when the popup is not open or
		// lacks the component; callers use the result directly.
		if(createModalList.ContainsKey(somePopupType)) {
			if(createModalList[somePopupType].GetComponent<T>() != null) {
				return createModalList[somePopupType].GetComponent<T>();
			}
			else {
				Debug.LogWarning("CardCollectionSceneManager : GetModalScript : " + somePopupType + " : There Is Type Not Attach!!".Yellow());
				return default(T);
			}
		}
		else {
			Debug.LogWarning("CardCollectionSceneManager : GetModalScript : " + somePopupType + " : There Is Data Not Found!!".Yellow());
			return default(T);
		}
	}

	/// <summary>
	/// ポップアップリストのタイプを数値に変換
	/// </summary>
	/// <param name="somePopupType"></param>
	/// <returns></returns>
	private int GetPopupListNumber(PopupType somePopupType) {
		// Unknown types fall back to index 0 with a warning.
		int array = 0;
		switch (somePopupType) {
			case PopupType.Sort:
				array = 0;
				break;
			case PopupType.Detail:
				array = 1;
				break;
			case PopupType.Control:
				array = 2;
				break;
			case PopupType.SellConfirm:
				array = 3;
				break;
			case PopupType.BulkSellConfirm:
				array = 4;
				break;
			case PopupType.SellComplete:
				array = 5;
				break;
			default:
				Debug.LogWarning("CardCollectionSceneManager ： GetPopupListNumber ： " + somePopupType + " ： Switch Case Not Found!!");
				break;
		}
		return array;
	}

	/// <summary>
	/// ページカウント
	/// </summary>
	private void UpdatePageNumber() {
		// Shown one-based: page 0 with a max of 2 reads as 1 / 3.
		txtPageCount.SetText("{0} / {1}", nowPageNumber + 1, maxPageNumber + 1);
	}

	/// <summary>
	/// スライド可能ボタンの表示
	/// </summary>
	private void UpdateSlideBtnActive() {
		// Left is hidden on the first page and right on the last; with a single page, both are
		// hidden.
		btnLeftSlide.gameObject.SetActive(nowPageNumber == 0 ? false : true);
		btnRightSlide.gameObject.SetActive(nowPageNumber == maxPageNumber ? false : true);
	}

	/// <summary>
	/// ビュータイプをリセット
	/// </summary>
	private void ViewTypeChangeButtonReset() {
		btnViewTypeChange[0].interactable = true;
		btnViewTypeChange[1].interactable = true;
		btnViewTypeChange[2].interactable = true;
		btnViewTypeChange[3].interactable = true;
		btnViewTypeChange[4].interactable = true;
		btnViewTypeChange[5].interactable = true;
	}

	/// <summary>
	/// ビュータイプスライド ボタン設定
	/// </summary>
	/// <param name="someViewType"></param>
	private void ViewTypeChangeButtonSetting(ViewType someViewType) {
		// Re-enables the previous tab and disables the chosen one. nowViewType starts at its
		// default 0, All, so the first call re-enables All before disabling the new tab.
		btnViewTypeChange[(int)nowViewType].interactable = true;
		btnViewTypeChange[(int)someViewType].interactable = false;
		nowViewType = someViewType;
	}

	/// <summary>
	/// 一括売却表示作成
	/// </summary>
	private void BulkSellPopupViewCreate() {
		var popupScript = GetModalScript<CardCollectionBulkSellConfirmPopup>(PopupType.BulkSellConfirm);
		var allCardStatus = new List<CardStatus>(SingletonMonoBehaviour<UserData>.Instance.Usercarddata);
		// The bulk list is rebuilt from the full user card list, not from the current filtered
		// view.
		bulkSellCardData = null;
		bulkSellCardData = new List<CardStatus>();
		// Max level for rarities 1 to 4; a card whose rarity is not one of these keys would make
		// the lookup below throw.
		var rareMaxLevelRelationList = new Dictionary<int, int>() {
			{ 1,		CardLevelup.GetMaxLevel(1)},
			{ 2,		CardLevelup.GetMaxLevel(2)},
			{ 3,		CardLevelup.GetMaxLevel(3)},
			{ 4,		CardLevelup.GetMaxLevel(4)},
		};
		// 一括売却対象のリストを作成
		foreach (CardStatus userCardStatus in allCardStatus) {
			// 一括売却対象が決定する条件 ＊最大レベルで2枚以上所持、お気に入りでなく、デッキで未使用
			if (userCardStatus.lv >= rareMaxLevelRelationList[userCardStatus.rare] 
				&& userCardStatus.num >= 2 && userCardStatus.favorite == 0 && !userCardStatus.isDeckUse) {
				bulkSellCardData.Add(userCardStatus);
			}
		}

		// 初期化
		popupScript.Init();

		// 対象がなかったら
		if (bulkSellCardData.Count == 0) {
			// With nothing to sell, the OK button is hidden, so no request can be sent.
			popupScript.btnOk.gameObject.SetActive(false);
			return;
		} else popupScript.btnOk.gameObject.SetActive(true);
		
		// あったら枚数とか素材数とかを取得して表示↓
		int tGold = 0, tEther = 0, tSuperEther = 0, tUltraEther = 0;
		// Totals count every copy beyond the one kept: num 3 with sellG 100 adds 200 gold and adds
		// 2 to that rarity's count.
		var cardCount = new Dictionary<int, int>();
		foreach(CardStatus card in bulkSellCardData) {
			tGold += card.sellG * (card.num - 1);
			tEther += card.sellS1 * (card.num - 1);
			tSuperEther += card.sellS2 * (card.num - 1);
			tUltraEther += card.sellS3 * (card.num - 1);
			if (cardCount.ContainsKey(card.rare)) {
				int tmp = 0; cardCount.TryGetValue(card.rare, out tmp);
				cardCount[card.rare] = tmp + (card.num - 1);
			} else {
				cardCount.Add(card.rare, (card.num - 1));
			}
		}

		foreach (KeyValuePair<int, int> card in cardCount) {
			// Only rarities present in the list get their count text set.
			if (card.Key == 1) popupScript.txtCountN.SetText(card.Value);
			else if (card.Key == 2) popupScript.txtCountR.SetText(card.Value);
			else if (card.Key == 3) popupScript.txtCountSR.SetText(card.Value);
			else if (card.Key == 4) popupScript.txtCountUR.SetText(card.Value);
		}

		popupScript.txtGold.SetText(tGold);
		popupScript.txtEther.SetText(tEther);
		popupScript.txtSuperEther.SetText(tSuperEther);
		popupScript.txtUltraEther.SetText(tUltraEther);
	}

	/// <summary>
	/// Shows each gain as after minus before; for example, 5000 gold before and 5600 after shows
	/// 600.
	/// </summary>
	private void SellCompletePopupViewCreate(int someSellBeforeGold, int someSellAfterGold, int someSellBeforeSoul, int someSellAfterSoul, int someSellBeforeSuperEther, int someSellAfterSuperEther, int someSellBeforeUltraEther, int someSellAfterUltraEther) {

		var popupScript = GetModalScript<CardCollectionSellCompletePopup>(PopupType.SellComplete);
		popupScript.txtGetGold.SetText("{0}", someSellAfterGold - someSellBeforeGold);
		popupScript.txtGetSoul.SetText("{0}", someSellAfterSoul - someSellBeforeSoul);
		popupScript.txtGetSuperEther.SetText("{0}", someSellAfterSuperEther - someSellBeforeSuperEther);
		popupScript.txtGetUltraEther.SetText("{0}", someSellAfterUltraEther - someSellBeforeUltraEther);
	}

	/// <summary>
	/// メインページに戻る
	/// </summary>
	private void GotoMainScene() {
		if (createModalList.Count != 0) {
			// Keys are copied first because ModalControl removes entries while this loop runs.
			foreach (PopupType popupKey in new List<PopupType>(createModalList.Keys)) {
				ModalControl(false, popupKey);
			}
		}
		// Leaves the scene after every open popup has been closed.
		SceneController.Instance.GotoNextScene(SceneName.MAINPAGE, true);
	}
	#endregion
}
