/*
 * Fills a card detail modal from one CardStatus and turns its buttons into actions. Init must be
 * called first. It builds the card image, zoom sprite, name, job, rarity and level, the gauge, and
 * the skill and story sections. Then it wires the buttons and decides which sell, level-up and
 * craft buttons to show. SettingModalLayout runs last and opens the window through
 * ModalWindow.SetOpen. In own-collection mode this happens only after the prf1110 response
 * arrives. Close, sell, level-up and craft go straight to the caller's callback. Zoom, lock, view
 * switch, favorite and collection go through ButtonEventAcceptance, whose flagBtnEventRun lets
 * only one such event run until its completion or cancel path clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardDetailModal : MonoBehaviour
{

    /// <summary>
    /// カードオブジェクト参照
    /// </summary>
	[SerializeField]
	private GameObject cardImageUi;

    #region Exit Button 
    /// <summary>
    /// モーダルと外のボタンオブジェクト参照
    /// </summary>
    [SerializeField]
    private Button btnModalBG;

    /// <summary>
    /// モーダル内の戻るボタンオブジェクト参照
    /// </summary>
    [SerializeField]
    private Button btnModalClose;
    #endregion

    #region LockButton Group 
    /// <summary>
    /// お気に入り切替ボタンオブジェクト参照
    /// </summary>
    [SerializeField]
	private Button btnFavoriteChange;

    /// <summary>
    /// ロック切替ボタンオブジェクト参照
    /// </summary>
    [SerializeField]
	private Button btnLockTypeChange;

    /// <summary>
    /// ロック状態オブジェクト参照
    /// </summary>
    [SerializeField]
	private Image imgLock;

    /// <summary>
    /// ロック解除状態オブジェクト参照
    /// </summary>
    [SerializeField]
	private Image imgUnlock;

    /// <summary>
    /// カード詳細表示ボタンオブジェクト参照
    /// </summary>
    [SerializeField]
	private Button btnZoomCardOpen;
    #endregion 

    #region Card Zoom Group 
    /// <summary>
    /// カードオブジェクト: 親枠参照
    /// </summary>
	[SerializeField]
	private GameObject cardObjectParent;

    /// <summary>
    /// カードの詳細: 親枠参照
    /// </summary>
	[SerializeField]
	private GameObject zoomCardParent;

    /// <summary>
    /// カードの詳細: 縮小画像
    /// </summary>
	[SerializeField]
	private Image imgZoomCard;

    /// <summary>
    /// カードの詳細非表示ボタン参照
    /// </summary>
    [SerializeField]
	private Button btnZoomCardClose;
    #endregion 

    #region Help Group 
    /// <summary>
    /// ヘルプ: カード名表示オブジェクト参照
    /// </summary>
    [SerializeField]
    private Text txtCardName;

    /// <summary>
    /// ヘルプ: ジョブタイプ表示オブジェクト参照
    /// </summary>
    [SerializeField]
    private Text txtJobType;

    /// <summary>
    /// ヘルプ: レアリティ表示オブジェクト参照
    /// </summary>
    [SerializeField]
    private Text txtRarity;

    /// <summary>
    /// ヘルプ: イラスト表示オブジェクト参照
    /// </summary>
    [SerializeField]
    private Text txtIllust;
    #endregion 

    #region Level AndGauge Group 
    /// <summary>
    /// レベル: 親オブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject objLevelParent;

    /// <summary>
    /// レベル: 画像オブジェクト参照
    /// </summary>
    [SerializeField]
    private Image imgLevel;

    /// <summary>
    /// ゲージ: 親オブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject objGaugeParent;

    /// <summary>
    /// ゲージ: 画像オブジェクト参照
    /// </summary>
    [SerializeField]
    private Image imgGauge;

    /// <summary>
    /// レベルが上がるまでに依頼な枚数表示＆レベルが最大だった場合のゲージ表示オブジェクト参照
    /// </summary>
    [SerializeField]
    private Text txtGauge;

    /// <summary>
    /// レベルアップが行えない場合の注意書き表示オブジェクト参照
    /// </summary>
    [SerializeField]
    private Text txtLevelUpAnnounce;

    /// <summary>
    /// ゲージ画像格納用リスト 
    /// </summary>
    [SerializeField]
    private List<Sprite> gaugeSpriteList = new List<Sprite>();

    /// <summary>
    /// レベル画像格納用リスト
    /// </summary>
    [SerializeField]
    private List<Sprite> levelSpriteList = new List<Sprite>();
    #endregion

    #region Data Group 
    [SerializeField]
    private Text txtEther;

    /// <summary>
    /// タイトルテキストオブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject prefabTitleTextObject;

    /// <summary>
    /// ラインオブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject prefabLineImageObject;

    /// <summary>
    /// メインテキストオブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject prefabMainTextObject;
    #endregion

    #region Detail Switch Group 
    /// <summary>
    /// カードスキル表示切替ボタン参照
    /// </summary>
    [SerializeField]
    private Button btnSkillView;

    /// <summary>
    /// btnSkillView.imgSkillView参照
    /// </summary>
    [SerializeField]
    private Image imgSkillView;

    /// <summary>
    /// カード履歴表示切替ボタン参照
    /// </summary>
    [SerializeField]
    private Button btnStoryView;

    /// <summary>
    /// btnStoryView.imgStoryView参照
    /// </summary>
    [SerializeField]
    private Image imgStoryView;
    #endregion 

    #region Detail Switch View Group 
    /// <summary>
    /// カードスキル表示親オブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject objSkillDataParent;

    /// <summary>
    /// カードスキル表示項目オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject objSkillDataContent;

    /// <summary>
    /// カード履歴表示親オブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject objHistoryDataParent;

    /// <summary>
    /// カード履歴表示項目オブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject objHistoryDataContent;
    #endregion

    #region Bottom Button Group 
    /// <summary>
    /// カード売却ボタン参照
    /// </summary>
    [SerializeField]
    private Button btnOpenSellPopup;

    /// <summary>
    /// btnOpenSellPopup.imgOpenSellGrayout参照
    /// </summary>
    [SerializeField]
    private Image imgOpenSellGrayout;

    /// <summary>
    /// btnOpenSellPopup.txtCardSell参照
    /// </summary>
    [SerializeField]
    private Text txtOpenSellPopup;

    /// <summary>
    /// レベルアップボタン参照
    /// </summary>
    [SerializeField]
    private Button btnOpenLevelupPopup;

    /// <summary>
    /// btnOpenSellPopup.imgOpenLevelupGrayout参照
    /// </summary>
    [SerializeField]
    private Image imgOpenLevelupGrayout;

    /// <summary>
    /// btnOpenLevelupPopup.txtCardLevelup参照
    /// </summary>
    [SerializeField]
    private Text txtOpenLevelupPopup;

    /// <summary>
    /// 強化生成ボタン参照
    /// </summary>
    [SerializeField]
    private Button btnOpenCraftPopup;

    /// <summary>
    /// btnOpenSellPopup.imgOpenCraftGrayout参照
    /// </summary>
    [SerializeField]
    private Image imgOpenCraftGrayout;

    /// <summary>
    /// btnOpenCraftPopup.txtCardCraft参照
    /// </summary>
    [SerializeField]
    private Text txtOpenCraftPopup;

    /// <summary>
    /// 強化生成ボタン文言(生成不可能): 親オブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject txtDisableCraft;

    /// <summary>
    /// 強化生成ボタン文言(生成不要): 親オブジェクト参照
    /// </summary>
    [SerializeField]
    private GameObject txtUnneededCraft;

    /// <summary>
    /// カードコレクション一覧閉じるボタン参照
    /// </summary>
    [SerializeField]
    private Button btnGotoCardCollection;
    #endregion 

    #region Ether Group 
    /// <summary>
    /// Shown only when the modal is not in profile mode, as the container for the user's three
    /// craft point balances.
    /// </summary>
    [SerializeField]
    private GameObject objEther = null;
    /// <summary>
    /// Receives craft_point_1 of the user's node head, formatted as "×{0}".
    /// </summary>
    [SerializeField]
    private Text txtUserEther;
    /// <summary>
    /// Receives craft_point_2 of the user's node head, formatted as "×{0}".
    /// </summary>
    [SerializeField]
    private Text txtUserSuperEther;
    /// <summary>
    /// Receives craft_point_3 of the user's node head, formatted as "×{0}".
    /// </summary>
    [SerializeField]
    private Text txtUserUltraEther;
    #endregion 

    /// <summary>
    /// ボタンイベントを定義
    /// </summary>
    /// <remarks>
    /// * Close : モーダルを閉じる
    /// * LockTypeChange : ロック切替ボタン
    /// * ZoomCardOpen : カード詳細を表示
    /// * ZoomCardClose : カード詳細を非表示
    /// * ViewModeChange : カード詳細情報エリア表示切替
    /// * OpenSell : カード売却リストを表示
    /// * OpenLevelup : カードレベルアップリストを表示
    /// * OpenCraft : カード強化リストを表示
    /// * GotoCardCollection : カードコレクション画面へ移動する
    /// * FavoriteChange : お気に入りカードを変更する
    /// </remarks>
    public enum ButtonType
    {
        /// <summary>
        /// The explicit -1 keeps None outside the zero-based sequence that starts at Close.
        /// </summary>
        None = -1,
        /// <summary>
        /// Close, OpenSell, OpenLevelup and OpenCraft are passed to the caller's callback from
        /// Init. LockTypeChange, the two zoom types, ViewModeChange, GotoCardCollection and
        /// FavoriteChange are handled inside through ButtonEventAcceptance's table.
        /// </summary>
        Close,

        LockTypeChange,

        ZoomCardOpen,
        ZoomCardClose,

        ViewModeChange,

        OpenSell,    
        OpenLevelup, 
        OpenCraft,

        GotoCardCollection,
        FavoriteChange,
    }

    /// <summary>
    /// スキルか履歴を切り替えるフラグ
    /// </summary>
    bool flagSkillOrHistory;

    /// <summary>
    /// ボタンイベント発火フラグ
    /// </summary>
    bool flagBtnEventRun = false;

    /// <summary>
    /// carddatalistから渡されてきたカード情報
    /// </summary>
    CardStatus cardStatus = new CardStatus();

    /// <summary>
    /// 他ユーザのお気に入りカード情報
    /// </summary>
    NodeDataPrf1110 nodedataPrf1110 = new NodeDataPrf1110();

    /// <summary>
    /// モーダルテキスト: レベルアップウィンドウ
    /// </summary>
    public Text TxtLevelUpAnnounce
    {
        // Read-only access, so outside code can read or restyle the level-up notice that
        // SettingButtonView fills.
        get { return txtLevelUpAnnounce; }
    }

    /// <summary>
    /// 強化分かレベルアップした分かの判断
    /// </summary>
    /// <returns>カードを所持している場合 true</returns>
    private bool GetReinforceOrCraft()
    {
        // Any nonzero num counts as owned. This decides whether the story is revealed and which
        // branch of SettingButtonView runs.
        return cardStatus.num != 0 ? true : false;
    }

    /// <summary>
    /// お気に入りカードのジョブタイプ情報
    /// </summary>
    /// <returns>お気に入りカード情報 JOB_TYPE</returns>
    private string GetJobTypeName()
    {
        string typeName = string.Empty;
        switch (cardStatus.jobType)
        {
            case JOB_TYPE.COMMON:
                typeName = "共通";
                break;
            case JOB_TYPE.FIGHTER:
                typeName = "ファイター";
                break;
            case JOB_TYPE.NINJA:
                typeName = "ニンジャ";
                break;
            case JOB_TYPE.ELF:
                typeName = "エルフ";
                break;
            case JOB_TYPE.PRIEST:
                typeName = "プリースト";
                break;
            // An unlisted JOB_TYPE only logs, so typeName stays empty and the job label is blank.
            default:
                Debug.Log("CardDetailModal : GetJobTypeName : Switch Case Not Found!!".Yellow());
                break;
        }
        return typeName;
    }

    /// <summary>
    /// お気に入りカードのレアリティ情報
    /// </summary>
    /// <returns>お気に入りカード情報 string</returns>
    private string GetRarityTypeName()
    {
        string typeName = string.Empty;
        // Rarity r shows r + 1 stars in Unity rich-text color markup, so rare 3 gives four stars.
        // Values outside 1 to 4 log and return an empty string.
        switch (cardStatus.rare)
        {
            case 1:
                typeName = "<color=" + "#fff352" + ">★★</color>";
                break;
            case 2:
                typeName = "<color=" + "#fff352" + ">★★★</color>";
                break;
            case 3:
                typeName = "<color=" + "#fff352" + ">★★★★</color>";
                break;
            case 4:
                typeName = "<color=" + "#fff352" + ">★★★★★</color>";
                break;
            default:
                Debug.Log("CardDetailModal : GetRarityTypeName : Switch Case Not Found!!".Yellow());
                break;
        }
        return typeName;
    }

    // carddatalistからの参照
    public void Init(CardStatus someCardStatus, System.Action<ButtonType, CardStatus> someOutsideEvent, bool someProfile = false, bool someProfileMyself = true)
    {
        // モーダル参照基礎
        cardStatus = someCardStatus;
        // The order matters. The card instance and texts come first. SettingViewMode(true) then
        // works because flagSkillOrHistory starts false, so the early-return check passes and the
        // skill view is shown first.
        SettingParameter();
        SettingLock();
        SettingGauge();
        SettingSkillData();
        SettingHistoryData();
        SettingViewMode(true);

        #region ** Close Button ** 
        // 閉じるボタン（モーダル外）…標準設定
        btnModalBG.onClick.RemoveAllListeners();
        // Only the background button is cleared before a listener is added. The other buttons
        // receive AddListener each time Init runs.
        btnModalBG.onClick.AddListener(() =>
        {
            // The lambda reads the cardStatus field at click time, not the argument. After
            // ConnectCrd1240 reloads the field, the caller receives the updated status.
            someOutsideEvent.Invoke(ButtonType.Close, cardStatus);
        });

        // 戻るボタン（モーダル内）…標準設定
        btnModalClose.onClick.AddListener(() =>
        {
            someOutsideEvent.Invoke(ButtonType.Close, cardStatus);
        });
        #endregion 

        #region Close ** Bottom Button Group ** 
        // 売却ボタン
        btnOpenSellPopup.onClick.AddListener(() =>
        {
            // Sell, level-up and craft bypass flagBtnEventRun and call the caller directly, so
            // they are not blocked while an internal event is running.
            someOutsideEvent.Invoke(ButtonType.OpenSell, cardStatus);
        });

        // レベルアップボタン
        btnOpenLevelupPopup.onClick.AddListener(() =>
        {
            someOutsideEvent.Invoke(ButtonType.OpenLevelup, cardStatus);
        });

        // カード生成ボタン
        btnOpenCraftPopup.onClick.AddListener(() =>
        {
            someOutsideEvent.Invoke(ButtonType.OpenCraft, cardStatus);
        });
        #endregion

        // SettingButtonEvent wires the internal buttons. SettingButtonView then sets the bottom
        // buttons from the card and user state.
        SettingButtonEvent();
        SettingButtonView();
        // This runs last because its profile-mode hiding must override the visibility that
        // SettingButtonView chose. It is also the step that opens the window.
        SettingModalLayout(someProfile, someProfileMyself);

    }

    /// <summary>
    /// カード参照情報をセット
    /// </summary>
    private void SettingParameter()
    {
        // オブジェクト準備
        GameObject card = Instantiate(cardImageUi);
        // SetParent with worldPositionStays false keeps local coordinates. The next two lines then
        // center the card at unit scale inside cardObjectParent.
        card.transform.SetParent(cardObjectParent.transform, false);
        card.transform.localPosition = new Vector3(0f, 0f, 0f);
        card.transform.localScale = new Vector3(1f, 1f, 1f);

        // オブジェクト初期化
        card.GetComponent<CardImageUI>().SetStatus(cardStatus, CARD_IMAGE_TYPE.DEFAULT);
        // Instantiate copies the template's active state, so the clone is activated explicitly
        // after its status is set.
        card.SetActive(true);

        // 詳細スクリーン設定
        imgZoomCard.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", string.Format("icard{0:D5}", cardStatus.cardId));
        // The zoom sprite name zero-pads cardId to five digits, so cardId 42 loads "icard00042"
        // from the "card" bundle. The zoom panel starts hidden until ZoomCardOpen shows it.
        zoomCardParent.SetActive(false);

        // カード説明セット
        txtCardName.SetText(cardStatus.name);
        txtJobType.SetText(GetJobTypeName());
        txtRarity.SetText(GetRarityTypeName());
        txtIllust.SetText(cardStatus.illust);

        // レベルセット
        int imgLv = Mathf.Min(Mathf.Max(cardStatus.lv - 1, 0), levelSpriteList.Count - 1);
        if (imgLv >= 0) { imgLevel.sprite = levelSpriteList[imgLv]; }
    
    }

    /// <summary>
    /// お気に入りかを確認し、表示切替
    /// </summary>
    private void SettingLock()
    {
        // A favorite of 0 shows the unlock icon and 1 shows the lock icon. Any other value hides
        // both.
        int lockOrUnlock = cardStatus.favorite;
        imgUnlock.gameObject.SetActive(lockOrUnlock == 0 ? true : false);
        imgLock.gameObject.SetActive(lockOrUnlock == 1 ? true : false);
    }

    /// <summary>
    /// カード最大レベルか確認し、ゲージ色を変更
    /// </summary>
    private void SettingGauge()
    {
        // A null result means no level-up data exists for this rarity and level, which the code
        // treats as maximum level.
        CardLevelupData data = CardLevelup.GetData(cardStatus.rare, cardStatus.lv);

        var isNowMax = data == null;
        // maxnum counts the owned copy plus need_count extra copies. At max level it falls back to
        // 1 so the divisor below stays at least 1.
        int maxnum = data != null ? data.need_count + 1 : 1;

        // The gauge sprite list needs at least three entries. Index 2 means max level, 1 means
        // enough copies to level up, and 0 means not enough.
        if (isNowMax)
        {
            imgGauge.sprite = gaugeSpriteList[2];
        }
        else if (cardStatus.num >= maxnum)
        {
            imgGauge.sprite = gaugeSpriteList[1];
        }
        else if (cardStatus.num < maxnum)
        {
            imgGauge.sprite = gaugeSpriteList[0];
        }

        // The fill is extra copies over needed extras, capped at 1. With need_count 4 (maxnum 5)
        // and num 3, the fill is 2/4 = 0.5. At max, maxnum is 1, so num 3 gives min(2, 1) = 1.
        float amount = Mathf.Min((float)(cardStatus.num - 1) / Mathf.Max(maxnum - 1, 1), 1f);
        imgGauge.fillAmount = amount;

        if (isNowMax)
        {
            // At max level only the extra-copy count is shown, floored at 0, with dashes in place
            // of a target.
            txtGauge.SetText("{0} / ‐‐", Mathf.Max(cardStatus.num - 1, 0));
        }
        else
        {
            // The text shows extra copies against need_count. With num 3 and need_count 4 it reads
            // 2 against 4.
            txtGauge.SetText("あと {0} / {1}", Mathf.Max(cardStatus.num - 1, 0), maxnum - 1);
        }
    }

    /// <summary>
    /// スキルデータのテキストコンテンツを参照情報から取得し作成
    /// </summary>
    private void SettingSkillData()
    {
        int skillListCount = 0;
        // Each skill adds a title, a separator line and a body under objSkillDataContent in that
        // order. skillListCount advances with the foreach, so it indexes the same element as
        // skilldata. An empty list adds nothing.
        foreach (Skill skilldata in cardStatus.skillList)
        {
            GameObject objTitleText = Instantiate(prefabTitleTextObject);
            objTitleText.transform.SetParent(objSkillDataContent.transform, false);
            objTitleText.transform.localPosition = new Vector3(0f, 0f, 0f);
            objTitleText.transform.localScale = new Vector3(1f, 1f, 1f);
            objTitleText.GetComponentInChildren<Text>().text = cardStatus.skillList[skillListCount].name;

            GameObject objLineImage = Instantiate(prefabLineImageObject);
            objLineImage.transform.SetParent(objSkillDataContent.transform, false);
            objLineImage.transform.localPosition = new Vector3(0f, 0f, 0f);
            objLineImage.transform.localScale = new Vector3(1f, 1f, 1f);

            GameObject objMainText = Instantiate(prefabMainTextObject);
            objMainText.transform.SetParent(objSkillDataContent.transform, false);
            objMainText.transform.localPosition = new Vector3(0f, 0f, 0f);
            objMainText.transform.localScale = new Vector3(1f, 1f, 1f);
            objMainText.GetComponentInChildren<Text>().text = cardStatus.skillList[skillListCount].sum;
            skillListCount++;
        }
    }

    /// <summary>
    /// 強化：カード履歴テキストコンテンツを参照情報から取得し作成 ／ 未強化：カード履歴は表示しない
    /// </summary>
    private void SettingHistoryData()
    {
        string summary = cardStatus.sum;
        string txtTitle = string.Empty;

        // The first line of sum becomes the title. For "Title\nBody", IndexOf returns 5, so the
        // cut is at 6; the title is "Title" and the body is "Body". With no newline, IndexOf gives
        // -1 + 1 = 0, which takes the default title branch and keeps the whole text as the body.
        int titleSubStringRearange = summary.IndexOf("\n") + 1;
        if (titleSubStringRearange < 1)
        {
            txtTitle = "ストーリー";
        }
        else
        {
            txtTitle = summary.Substring(0, titleSubStringRearange).Replace("\n", string.Empty);
            summary = summary.Substring(titleSubStringRearange);
        }

        GameObject objTitleText = Instantiate(prefabTitleTextObject);
        objTitleText.transform.SetParent(objHistoryDataContent.transform, false);
        objTitleText.transform.localPosition = new Vector3(0f, 0f, 0f);
        objTitleText.transform.localScale = new Vector3(1f, 1f, 1f);
        // When the card is not owned, both the title and the body show "？", hiding the story.
        objTitleText.GetComponentInChildren<Text>().text = GetReinforceOrCraft() == true ? txtTitle : "？";

        GameObject objLineImage = Instantiate(prefabLineImageObject);
        objLineImage.transform.SetParent(objHistoryDataContent.transform, false);
        objLineImage.transform.localPosition = new Vector3(0f, 0f, 0f);
        objLineImage.transform.localScale = new Vector3(1f, 1f, 1f);

        GameObject objMainText = Instantiate(prefabMainTextObject);
        objMainText.transform.SetParent(objHistoryDataContent.transform, false);
        objMainText.transform.localPosition = new Vector3(0f, 0f, 0f);
        objMainText.transform.localScale = new Vector3(1f, 1f, 1f);
        objMainText.GetComponentInChildren<Text>().text = GetReinforceOrCraft() == true ? summary : "？";

    }

    /// <summary>
    /// モーダルのスキルかストーリーの表示のビジュアルの切り替え
    /// </summary>
    /// <param name="someViewMode">スキルまたは履歴</param>
    private void SettingViewMode(bool someViewMode)
    {
        // An unchanged mode returns early. True means the skill view and false means the story
        // view.
        if (flagSkillOrHistory == someViewMode)
        {
            return;
        }

        flagSkillOrHistory = someViewMode;

        if (flagSkillOrHistory)
        {
            // Each branch shows one content parent and the matching indicator image on its switch
            // button, and hides the other pair.
            objSkillDataParent.SetActive(true);
            objHistoryDataParent.SetActive(false);
            imgSkillView.gameObject.SetActive(true);
            imgStoryView.gameObject.SetActive(false);
        }
        else
        {
            objSkillDataParent.SetActive(false);
            objHistoryDataParent.SetActive(true);
            imgSkillView.gameObject.SetActive(false);
            imgStoryView.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// ボタンイベントを設定
    /// </summary>
    private void SettingButtonEvent()
    {
        // カード詳細開く
        btnZoomCardOpen.onClick.AddListener(() =>
        {
            // These listeners all go through ButtonEventAcceptance, so they share the busy flag.
            ButtonEventAcceptance(ButtonType.ZoomCardOpen);
        });

        // カード詳細閉じる
        btnZoomCardClose.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ZoomCardClose);
        });

        // カードお気に入りに登録ボタン
        btnLockTypeChange.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.LockTypeChange);
        });

        // 詳細部分表示切り替え
        btnSkillView.onClick.AddListener(() =>
        {
            // The mode travels as a boxed bool in object[], which the ViewModeChange entry unboxes
            // from someParams[0].
            ButtonEventAcceptance(ButtonType.ViewModeChange, new object[] { true });
        });

        // 詳細部分表示切り替え
        btnStoryView.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ViewModeChange, new object[] { false });
        });

        // カード一覧へ戻る
        btnGotoCardCollection.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.GotoCardCollection);
        });

        // 他ユーザのお気に入り
        btnFavoriteChange.onClick.AddListener(() =>
        {
            // The false parameter is not read by ButtonEventFavoriteChange.
            ButtonEventAcceptance(ButtonType.FavoriteChange, new object[] { false });
        });

    }

    /// <summary>
    /// ボタンイベントを設定
    /// </summary>
    private void SettingButtonView()
    {
        // 登録されているカードの状態と比較して表示切替
        CardData master = CardStatus.CardStatusDic[cardStatus.cardId];
        // This is the same lookup as SettingGauge, where null again means max level.
        CardLevelupData data = CardLevelup.GetData(cardStatus.rare, cardStatus.lv);
        bool isNowMax = data == null;

        // tmp1 is the gold left after paying the level-up cost, and tmp2 is the copies beyond
        // need_count + 1; a negative value means a shortfall. At max level both stay 0, and
        // isNowMax decides instead.
        int tmp1 = 0;
        int tmp2 = 0;
        if (data != null)
        {
            tmp1 = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold - data.gold;
            tmp2 = cardStatus.num - (data.need_count + 1);
        }

        // For an owned card the lock toggle is shown. The sell button's visibility is left
        // unchanged in this branch.
        if (GetReinforceOrCraft())
        {
            btnLockTypeChange.gameObject.SetActive(true);
            // 強化：通常カード最大レベル・ゴールド不足・カード枚数不足の場合はレベルアップボタンを非表示
            if (isNowMax || tmp1 < 0 || tmp2 < 0)
            {
                // Level-up is hidden for any of the three reasons. Only the non-max case writes a
                // notice.
                SettingButtonActive(ButtonType.OpenLevelup, false);

                // レベルアップが行えない場合はテキストを更新
                if (isNowMax)
                {
                    // txtLevelUpAnnounce 表示なし
                    // btnOpenLevelupPopup レベルアップボタン表示なし
                }
                else
                {
                    string tmpText = string.Empty;
                    // Each shortfall is negated into a positive count, and either or both lines
                    // can appear. With num 3 and need_count 4, tmp2 = 3 - 5 = -2, giving the
                    // two-cards-short line.
                    tmpText += tmp2 < 0 ? string.Format("あと{0}枚で\nレベルアップ可能\n", -tmp2) : string.Empty;
                    tmpText += tmp1 < 0 ? string.Format("あと{0}ゴールドで\nレベルアップ可能\n", -tmp1) : string.Empty;

                    // レベルアップ制限が付与されたので赤テキストでモーダルに表示
                    txtLevelUpAnnounce.SetText(tmpText.RemoveAtLast("\n"));
                }
            }
            else
            {
                SettingButtonActive(ButtonType.OpenLevelup, true);

                // txtLevelUpAnnounce 表示なし
            }
        }
        else
        {
            // For an unowned card the lock, sell and level-up are hidden and craft is shown. The
            // checks below may still gray out or hide craft.
            btnLockTypeChange.gameObject.SetActive(false);
            SettingButtonActive(ButtonType.OpenSell, false);
            SettingButtonActive(ButtonType.OpenLevelup, false);
            SettingButtonActive(ButtonType.OpenCraft, true);
        }

        // 未強化：生成制限を満たさない場合
        if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_1 < master.craft_point_1
            || SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_2 < master.craft_point_2
            || SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_3 < master.craft_point_3
            )
        {
            // If any of the three balances is below the master cost, the craft label turns red and
            // the gray overlay is shown. The button itself stays active and wired.
            SettingButtonTitle(ButtonType.OpenCraft, true);
            SettingButtonGrayout(ButtonType.OpenCraft, true);
        }

        // 未強化：生成不可能の場合
        if (isNowMax)
        {
            // Craft is hidden at max level, whether or not the card is owned.
            SettingButtonActive(ButtonType.OpenCraft, false);
        }
        else if (cardStatus.craft == 0)
        {
            SettingButtonActive(ButtonType.OpenCraft, false);
        }
        else
        {
            int tmp3 = 0;
            // This sums need_count for each level from the current one up to the level below
            // GetMaxLevel, giving the extra copies still needed to reach max. GetData must return
            // data for each of those levels. For example, at lv 2 with max 4 and need counts 3 and
            // 5, the total is 8.
            for (int i = cardStatus.lv;i < CardLevelup.GetMaxLevel(cardStatus.rare); i++)
            {
                int pullback = CardLevelup.GetData(cardStatus.rare, i).need_count;
                tmp3 += pullback;
            }
            // When owned copies already cover the owned one plus every remaining need (for example
            // num 9 against a total of 8), crafting more is unnecessary and the button is hidden.
            if (tmp3 + 1 <= cardStatus.num)
            {
                SettingButtonActive(ButtonType.OpenCraft, false);
            }
        }
    }

    /// <summary>
    /// 売却／レベルアップ／生成ボタンを表示／非表示
    /// </summary>
    /// <param name="someButtonType">売却／レベルアップ／生成</param>
    /// <param name="someActiveFlag">ボタンだけ表示のフラグ</param>
    private void SettingButtonActive(ButtonType someButtonType, bool someActiveFlag)
    {
        // Each type is tested on its own line, so a type other than these three changes nothing.
        if (someButtonType == ButtonType.OpenSell) { btnOpenSellPopup.gameObject.SetActive(someActiveFlag); }
        if (someButtonType == ButtonType.OpenLevelup) { btnOpenLevelupPopup.gameObject.SetActive(someActiveFlag); }
        if (someButtonType == ButtonType.OpenCraft) { btnOpenCraftPopup.gameObject.SetActive(someActiveFlag); }
    }

    /// <summary>
    /// 売却／レベルアップ／生成ボタンの文言の色変更
    /// </summary>
    /// <param name="someButtonType">売却／レベルアップ／生成</param>
    /// <param name="someTextRedFlag">文言赤表示フラグ ： ONの場合赤表示</param>
    private void SettingButtonTitle(ButtonType someButtonType, bool someTextRedFlag)
    {
        // The red or white label is produced by string extension methods, chosen by the flag.
        if (someButtonType == ButtonType.OpenSell) { txtOpenSellPopup.SetText(someTextRedFlag ? "売却".Red() : "売却".White()); }
        if (someButtonType == ButtonType.OpenLevelup) { txtOpenLevelupPopup.SetText(someTextRedFlag ? "Lvアップ".Red() : "Lvアップ".White()); }
        if (someButtonType == ButtonType.OpenCraft) { txtOpenCraftPopup.SetText(someTextRedFlag ? "カード生成".Red() : "カード生成".White()); }
    }

    /// <summary>
    /// 売却／レベルアップ／生成ボタンにグレーを表示
    /// </summary>
    /// <param name="someButtonType">売却／レベルアップ／生成</param>
    /// <param name="someGrayoutFlag">グレー表示フラグ</param>
    private void SettingButtonGrayout(ButtonType someButtonType, bool someGrayoutFlag)
    {
        // The gray overlay is an image over the button. It does not change whether the button is
        // interactable.
        if (someButtonType == ButtonType.OpenSell) { imgOpenSellGrayout.gameObject.SetActive(someGrayoutFlag); }
        if (someButtonType == ButtonType.OpenLevelup) { imgOpenLevelupGrayout.gameObject.SetActive(someGrayoutFlag); }
        if (someButtonType == ButtonType.OpenCraft) { imgOpenCraftGrayout.gameObject.SetActive(someGrayoutFlag); }
    }

    /// <summary>
    /// モーダルのボタン等を設定
    /// </summary>
    /// <param name="someProfile"></param>
    /// <param name="someProfileMyself"></param>
    private void SettingModalLayout(bool someProfile, bool someProfileMyself)
    {
        // 他ユーザのプロフィール表示
        if (someProfile)
        {
            // プロフィール参照し他ユーザ：ボタンの非表示（初期化時に設定）
            btnOpenSellPopup.gameObject.SetActive(false);
            btnOpenLevelupPopup.gameObject.SetActive(false);
            btnOpenCraftPopup.gameObject.SetActive(false);
            // In profile mode the favorite button is always hidden, regardless of ownership.
            btnFavoriteChange.gameObject.SetActive(false);
            // カードコレクション画面に移動するボタン：表示切替
            if (someProfileMyself)
            {
                // This is the user's own profile: the collection button is shown so the user can
                // go pick a favorite.
                btnGotoCardCollection.gameObject.SetActive(true);
            }
            else
            {
                // For another user's profile the lock toggle and the gauge are also hidden.
                btnLockTypeChange.gameObject.SetActive(false);
                objGaugeParent.SetActive(false);
            }
            // Profile mode opens the window at once, without any request.
            ModalWindow.SetOpen(gameObject);
        }
        else
        {
            // エーテル所持個数：カードコレクションユーザ
            objEther.SetActive(true);
            // These fill the three balances that the craft point check in SettingButtonView
            // compares against.
            txtUserEther.SetText("×{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_1);
            txtUserSuperEther.SetText("×{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_2);
            txtUserUltraEther.SetText("×{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_3);

            // 強化生成文言の初期化：無効
            txtDisableCraft.SetActive(false);
            // Both craft notices are reset before at most one is enabled below.
            txtUnneededCraft.SetActive(false);

            // 強化生成文言の切り替え：有効
            if (cardStatus.craft == 0)
            {
                // A craft value of 0 marks the card as not craftable, matching the hiding rule in
                // SettingButtonView.
                txtDisableCraft.SetActive(true);
            }
            else
            {
                // This repeats the remaining-copies sum from SettingButtonView. The two must stay
                // in step so the notice matches the hidden button.
                int tmp3 = 0;
                for (int i = cardStatus.lv; i < CardLevelup.GetMaxLevel(cardStatus.rare); i++)
                {
                    int pullback = CardLevelup.GetData(cardStatus.rare, i).need_count;
                    tmp3 += pullback;

                }
                if (tmp3 + 1 <= cardStatus.num)
                {
                    txtUnneededCraft.SetActive(true);
                }
            }

            // ユーザのお気に入りカード情報 連携 ＞ お気に入りボタン設定
            ConnectPrf1110(() =>
            {
                // 未所持状態
                if (cardStatus.num == 0)
                {
                    // An unowned card cannot be chosen as favorite, so its button is hidden.
                    btnFavoriteChange.gameObject.SetActive(false);
                }
                else
                {
                    btnFavoriteChange.gameObject.SetActive(true);
                    // The button is disabled when this card already matches the favorite_card_id
                    // returned by prf1110.
                    btnFavoriteChange.interactable = nodedataPrf1110.favorite_card_id == cardStatus.cardId ? false : true;
                }
                // In this mode the window opens only inside the prf1110 success callback, so the
                // modal appears once the response is handled.
                ModalWindow.SetOpen(gameObject);
            });

        }

    
    }

    /// <summary>
    /// ボタンイベント管理
    /// </summary>
    /// <param name="someType"></param>
    /// <param name="someParams"></param>
    private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null)
    {
        // The table is rebuilt on each call, and its lambdas capture someParams. Only
        // ViewModeChange reads it, and that requires a bool at index 0.
        Dictionary<ButtonType, System.Action> eventTable = new Dictionary<ButtonType, System.Action>()
        {
            { ButtonType.LockTypeChange, () => ButtonEventLockTypeChange() },
    
            { ButtonType.ZoomCardOpen, () => ButtonEventZoomCardControl(true) },
            { ButtonType.ZoomCardClose, () => ButtonEventZoomCardControl(false) },

            { ButtonType.ViewModeChange, () => ButtonEventViewModeChange((bool)someParams[0]) },

            { ButtonType.GotoCardCollection , () => ButtonEventGotoCardCollection() },
            { ButtonType.FavoriteChange, () => ButtonEventFavoriteChange() }
        };

        // ActionがTriggerならフラグをチェックする 同時に呼ばれてしまうことを防ぐ
        if (eventTable.ContainsKey(someType))
        {
            // While the flag is set, any further table event is logged and dropped.
            if (flagBtnEventRun)
            {
                Debug.Log("CardDetailModal ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!".Yellow());
                return;
            }
            // The flag is set before the handler runs. Each handler clears it itself: at once for
            // zoom and view mode, or later in a dialog or request callback.
            flagBtnEventRun = true;

            eventTable[someType]();

            Debug.Log("CardDetailModal ： ButtonEventAcceptance ： " + someType);
        }
        else
        {
            // None and the types sent to the caller are not in the table, so they land here with
            // only a warning.
            Debug.LogWarning("CardDetailModal ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
        }
    }

    /// <summary>
    /// ロック解除ボタンイベント
    /// </summary>
    private void ButtonEventLockTypeChange()
    {
        // The busy flag is cleared only when the crd1240 success handler has finished.
        ConnectCrd1240(() =>
        {
            flagBtnEventRun = false;
        });
    }

    /// <summary>
    /// カードズームイベント
    /// </summary>
    /// <param name="someOpenOrClose"></param>
    private void ButtonEventZoomCardControl(bool someOpenOrClose)
    {
        if (someOpenOrClose)
        {
            zoomCardParent.SetActive(true);
        }
        else
        {
            zoomCardParent.SetActive(false);
        }

        // Zoom is synchronous, so the flag is released right away.
        flagBtnEventRun = false;
    }

    /// <summary>
    /// スキルかストーリーの表示切り替えのフラグイベント
    /// </summary>
    /// <param name="someSkillOrStory">サマリ・スキルのどちらを表示するか</param>
    private void ButtonEventViewModeChange(bool someSkillOrStory)
    {
        SettingViewMode(someSkillOrStory);
        flagBtnEventRun = false;
    }

    /// <summary>
    /// コレクション一覧へ戻るボタンイベント
    /// </summary>
    private void ButtonEventGotoCardCollection()
    {
        // Choosing OK changes scene without clearing the flag. Cancel clears it so other buttons
        // work again.
        ModalWindow.ModalOkCancel("お気に入りカード変更確認", "カード一覧画面に行きますか？\nカード詳細画面から☆を選ぶことによって\nお気に入りカードの変更ができます。", () =>
        {
            // コレクション一覧スクリーンへ
            GotoCardCollection();
        }, () =>
        {
            // キャンセル
            flagBtnEventRun = false;
        });
    }

    private void ButtonEventFavoriteChange()
    {
        // OK sends crd1250 and clears the flag after its success handler. Cancel clears the flag
        // directly.
        ModalWindow.ModalOkCancel("お気に入りカード変更確認", $"お気に入りカードを\n{cardStatus.name}\nに変更しますか？", () =>
        {
            // ユーザのカード情報変更リクエスト 連携
            ConnectCrd1250(() =>
            {
                flagBtnEventRun = false;
            });
        }, () =>
        {
            // キャンセル
            flagBtnEventRun = false;
        });
    }

    #region  
    /// <summary>
    /// 通信成功時のイベント処理
    /// </summary>
    /// <typeparam name="T">通信成功時に処理を行うNodeレスポンスデータ型</typeparam>
    /// <param name="someConnectionCode">通信コード</param>
    /// <param name="someSuccessAction">通信成功時の処理</param>
    private void ConnectAcceptance<T>(ConnectionCode someConnectionCode, System.Action<T> someSuccessAction)
    {
        string tmpString = string.Empty;

        // The enum is mapped to its request code string. An unmatched code logs and leaves the
        // code empty.
        switch (someConnectionCode)
        {
            case ConnectionCode.crd1240:
                tmpString = "crd1240";
                break;
            case ConnectionCode.crd1250:
                tmpString = "crd1250";
                break;
            case ConnectionCode.prf1110:
                tmpString = "prf1110";
                break;
            default:
                Debug.LogWarning("CardDetailModal ： ConnectAcceptance ： " + someConnectionCode + " ： Switch Case Not Found!!");
                break;
        }

        // The request body is {"node_param": {"code": ..., plus the extras}}. RequestDataSetting
        // adds the extras after the code key.
        var param = new Dictionary<string, object> { { "code", tmpString } };
        RequestDataSetting(someConnectionCode, ref param);
        var requestParam = new Dictionary<string, object> { { "node_param", param } };

        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<T>(someConnectionCode, requestParam, (Success) =>
        {
            someSuccessAction(Success);
        }, true);

    }

    /// <summary>
    /// 各ボタンイベント用のJsonデータのリクエスト参照をセット
    /// </summary>
    /// <param name="someConnectionCode">通信コード</param>
    /// <param name="someParam">パラメータ連携情報</param>
    private void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam)
    {
        // crd1240 always sends both lists, with the card index in exactly one of them. A favorite
        // of 0 goes to card_lock and any other value to card_unlock, which makes each call a
        // toggle.
        if (someConnectionCode == ConnectionCode.crd1240)
        {
            var lockList = new List<object>();
            var unlockList = new List<object>();
            // UIのお気に入りフラグがアンロックなら、ロック 連携用のデータを格納
            if (cardStatus.favorite == 0)
            {
                lockList.Add(new Dictionary<string, object> { { "index", cardStatus.index } });
            }
            // UIのお気に入りフラグがロックなら、アンロック 連携用のデータを格納
            else
            {
                unlockList.Add(new Dictionary<string, object> { { "index", cardStatus.index } });
            }
            someParam.Add("card_lock", lockList);
            someParam.Add("card_unlock", unlockList);
        }
        else if (someConnectionCode == ConnectionCode.crd1250)
        {
            // お気に入りカード情報 indexを連携に渡す
            someParam.Add("card_index", cardStatus.index);
        }
        else if (someConnectionCode == ConnectionCode.prf1110)
        {
            // プロフィールを確認するユーザのユーザコード
            someParam.Add("user_code", string.Empty);
        }
    }

    /// <summary>
    /// カードのお気に入り情報を連携
    /// </summary>
    /// <param name="someConnectEndAction">ボタンイベントフラグリセットと、memoryBank再入室</param>
    private void ConnectCrd1240(System.Action someConnectEndAction)
    {
        // On success the user's cards are updated and cardStatus is reloaded by cardId. Find
        // evaluates the predicate before the assignment, so it still reads the old id. The lock
        // icon is then refreshed.
        ConnectAcceptance<NodeDataCRD1240>(ConnectionCode.crd1240, (Success) =>
        {
        
            // UserDataの更新
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(Success.user_card_data);

            // 参照中のカードの状態を更新
            cardStatus = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(data => { return data.cardId == cardStatus.cardId; });

            // カード情報をリロード
            SettingLock();
        
            someConnectEndAction();
        });
    }


    /// <summary>
    /// ユーザのお気に入りカード情報変更リクエスト 通信
    /// </summary>
    /// <param name="someConnectEndAction">ボタンイベントフラグリセットと、memoryBank再入室</param>
    private void ConnectCrd1250(System.Action someConnectEndAction)
    {
        ConnectAcceptance<NodeDataCrd1250>(ConnectionCode.crd1250, (Success) =>
        {
            // お気に入りボタン押せない状態に変更
            btnFavoriteChange.interactable = false;
            someConnectEndAction();
        });

    }


    /// <summary>
    /// 他ユーザのお気に入りカード情報 通信
    /// </summary>
    /// <param name="someConnectEndAction"></param>
    private void ConnectPrf1110(System.Action someConnectEndAction)
    {
        ConnectAcceptance<NodeDataPrf1110>(ConnectionCode.prf1110, (Success) =>
        {
            // The response is stored for the favorite check in SettingModalLayout's callback
            // before that callback runs.
            nodedataPrf1110 = Success;
            someConnectEndAction();
        });
    }


    /// <summary>
    /// 他ユーザのお気に入りカードからコレクションスクリーンへ戻る通知
    /// </summary>
    private void GotoCardCollection()
    { 
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.CARDMANEGEMENT, true, false);
    }
    #endregion
}
