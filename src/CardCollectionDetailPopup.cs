/*
 * Fills a card detail popup from a CardStatus and wires its buttons so each one reports a
 * ButtonType code through a single callback. It then shows, hides, reddens or grays the sell,
 * level-up and craft buttons by mode, lock state, level, deck use and the player's gold and craft
 * points. The skill panel is a vertical carousel: a drag moves the front skill object, and passing
 * paramFlickMargin flicks it off to ±500 while a new object for the next or previous skill slides
 * in from the other side. Bulbs mark the current skill. Setting must run before any drag, because
 * the drag handlers move the objects it creates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// カードコレクションのカード詳細ポップアップクラス
/// </summary>
public class CardCollectionDetailPopup : PopupBase
{
    /// <summary>
    /// ボタンの種類
    /// </summary>
    private enum ButtonType
    {
        /// <summary>
        /// 無効
        /// </summary>
        None = -1,

        /// <summary>
        /// ボタン
        /// </summary>
        Close,

        /// <summary>
        /// カード見た目
        /// </summary>
        Card,

        /// <summary>
        /// ボタン
        /// </summary>
        LockTypeChange,

        /// <summary>
        /// ボタン
        /// </summary>
        ViewModeChange,

        /// <summary>
        /// 売却ボタン
        /// </summary>
        OpenSell,

        /// <summary>
        /// レベルアップボタン
        /// </summary>
        OpenLevelup,

        /// <summary>
        /// カードクラフトボタン
        /// </summary>
        OpenCraft,
    }

    // カードレベルの画像切り替え用生成リスト
    [SerializeField] private List<Sprite> levelSpriteList = new List<Sprite>();
    [SerializeField] public Button btnLockTypeChange;
    /// <summary>
    /// imgLock and imgUnlock hold the lock state: LockSetting with no argument toggles it by
    /// reading which of the two is visible.
    /// </summary>
    [SerializeField] public Image imgLock;
    [SerializeField] public Image imgUnlock;
    [SerializeField] public Button btnClose;
    [SerializeField] public Button btnCard;
    [SerializeField] public GameObject cardObjectParent;
    /// <summary>
    /// Frost overlay, visible only when flagReinforceOrCraft is false.
    /// </summary>
    [SerializeField] public Image imgGrayout;
    [SerializeField] public Text txtCardName;
    [SerializeField] public Text txtJobType;
    [SerializeField] public Text txtRarity;
    [SerializeField] public Image imgLevel;
    [SerializeField] public Text txtIllust;
    [SerializeField] public Button btnSkillView;
    [SerializeField] public Image imgSkillView;
    [SerializeField] public Button btnStoryView;
    [SerializeField] public Image imgStoryView;
    [SerializeField] public Button btnOpenSellPopup;
    [SerializeField] public Image imgOpenSellGrayout;
    [SerializeField] public Text txtOpenSellPopup;
    [SerializeField] public Button btnOpenLevelupPopup;
    [SerializeField] public Image imgOpenLevelupGrayout;
    [SerializeField] public Text txtOpenLevelupPopup;
    [SerializeField] public Button btnOpenCraftPopup;
    [SerializeField] public Image imgOpenCraftGrayout;
    [SerializeField] public Text txtOpenCraftPopup;
    /// <summary>
    /// Each instance must carry CardCollectionDetailPopupSkillDataObject, whose down, up and drag
    /// events drive the carousel handlers below.
    /// </summary>
    [SerializeField] public GameObject prefabSkillData;
    [SerializeField] public GameObject objSkillDataParent;
    [SerializeField] public GameObject objHistoryDataParent;
    [SerializeField] public Text txtGauge;
    [SerializeField] public GameObject objLightingParent;
    /// <summary>
    /// The off and on bulb lists pair by index. SetSkillLighting indexes both with the same i, so
    /// the on list must be at least as long as the off list.
    /// </summary>
    [SerializeField] public List<Image> imgLightingOffList;
    [SerializeField] public List<Image> imgLightingOnList;
    [SerializeField] public Text txtHistoryTitle;
    [SerializeField] public Text txtHistoryMain;

    /// <summary>
    /// Enlarged card view, opened by tapping btnCard and closed by tapping the enlarged card
    /// itself.
    /// </summary>
    [SerializeField] public GameObject zoomCardParent;
    [SerializeField] public Button btnZoomCard;

    public CardStatus cardStatus = new CardStatus();
    /// <summary>
    /// True while the skill panel is shown and false while the story panel is shown. It starts
    /// false, so the first ViewModeSetting(true) is not skipped.
    /// </summary>
    public bool flagSkillOrHistory = false;
    /// <summary>
    /// True shows the lock button and the story text and hides the frost overlay. False hides sell
    /// and level-up and shows "？" for the story.
    /// </summary>
    public bool flagReinforceOrCraft = false;
    /// <summary>
    /// Hides the sell button. LockSetting checks it again at its end, so toggling the lock cannot
    /// bring the button back.
    /// </summary>
    public bool flagDeckBuiltIn = false;

    // アニメーション用
    [SerializeField] private float paramFlickAnimationTime;
    [SerializeField] private GoEaseType paramFlickAnimationType;
    /// <summary>
    /// Local-y distance from the centre beyond which a drag turns into a flick.
    /// </summary>
    [SerializeField, Range(1, 200)] private int paramFlickMargin;
    /// <summary>
    /// Multiplies the vertical finger movement in world space into local movement of the front
    /// skill object.
    /// </summary>
    [SerializeField, Range(0.1f, 200.0f)] private float paramDragSensitivity;
    /// <summary>
    /// Set when a flick starts and cleared only by the next press, so the remaining drag and
    /// release events of the same touch are ignored.
    /// </summary>
    bool flagFlick = false;
    /// <summary>
    /// World-space touch point from the last press or drag step. Each drag step measures its
    /// movement from here.
    /// </summary>
    Vector3 nowTouchPos = Vector3.zero;

    // スキルデータ用
    bool flagSkillDataObjectAnimation = false;
    /// <summary>
    /// Index 0 is the object the finger moves. During a flick, index 1 holds the incoming object
    /// until the outgoing one finishes its tween and is removed. flagSkillDataObjectAnimation stays
    /// true for that whole span.
    /// </summary>
    List<GameObject> skillDataObjectList = new List<GameObject>();
    /// <summary>
    /// Index into cardStatus.skillList of the skill on screen. maxSkillNumber is that list's count,
    /// used for wrap-around.
    /// </summary>
    int nowSkillNumber = 0;
    int maxSkillNumber = 0;
    /// <summary>
    /// Centre, below and above. An incoming object starts on the side opposite the one the outgoing
    /// object leaves toward.
    /// </summary>
    const float skillDataPosDefault = 0;
    const float skillDataPosBottom = -500;
    const float skillDataPosTop = 500;

    public bool flagInit = false;
    /// <summary>
    /// Must be assigned, because every touch position is converted to world space through it.
    /// </summary>
    public Camera uiCamera;

    /// <summary>
    /// ポップアップの設定
    /// </summary>
    public void Setting(CardStatus someCardStatus, bool someReinforceOrCraft, bool someDeckBuiltIn, int someNowCount, int someNextCount, int someGoldPrice, int someSoulPrice, System.Action<int> someBtnActionCallBack)
    {
        // The flags are stored before ParameterSetting runs because LockSetting, called inside it,
        // reads flagDeckBuiltIn.
        cardStatus = someCardStatus;
        flagReinforceOrCraft = someReinforceOrCraft;
        flagDeckBuiltIn = someDeckBuiltIn;

        ParameterSetting(flagReinforceOrCraft, someNowCount, someNextCount);
        // Returns to the skill view, or does nothing if the skill view is already shown.
        ViewModeSetting(true);

        // Old skill objects are destroyed first so that repeated Setting calls do not stack
        // carousel cards. SkillDataSetting also restarts at the first skill.
        DeleteAllSkillDataObject();
        SkillDataSetting();
        HistoryDataSetting();

        // UnityEvent listeners accumulate, so without this removal every earlier Setting call
        // would fire the callback again on each click.
        ResetButtonEvent();
        // Makes all three action buttons visible, white and not grayed. This overrides the sell
        // visibility that LockSetting just set, so the checks below work it out again.
        ResetButtonSetting();

        btnClose.onClick.AddListener(() => { someBtnActionCallBack((int)ButtonType.Close); });
        // Zoom opens and closes locally, without reporting to the callback.
        btnCard.onClick.AddListener(() => { zoomCardParent.SetActive(true); });
        btnZoomCard.onClick.AddListener(() => { zoomCardParent.SetActive(false); });
        btnLockTypeChange.onClick.AddListener(() => { someBtnActionCallBack((int)ButtonType.LockTypeChange); });
        btnSkillView.onClick.AddListener(() => { someBtnActionCallBack((int)ButtonType.ViewModeChange); });
        // These codes follow the ButtonType numbering, so the story view reports ViewModeChange
        // and the action buttons report OpenSell, OpenLevelup and OpenCraft.
        btnStoryView.onClick.AddListener(() => { someBtnActionCallBack((int)ButtonType.ViewModeChange); });
        btnOpenSellPopup.onClick.AddListener(() => { someBtnActionCallBack((int)ButtonType.OpenSell); });
        btnOpenLevelupPopup.onClick.AddListener(() => { someBtnActionCallBack((int)ButtonType.OpenLevelup); });
        btnOpenCraftPopup.onClick.AddListener(() => { someBtnActionCallBack((int)ButtonType.OpenCraft); });

        // In reinforce mode a locked card (favorite 1) cannot be sold, and a card at level 3 or
        // higher has no level-up.
        if (flagReinforceOrCraft == true)
        {
            btnLockTypeChange.gameObject.SetActive(true);

            if (cardStatus.favorite == 1)
            {
                ButtonActiveSetting(ButtonType.OpenSell, false);
            }

            if (cardStatus.lv >= 3)
            {
                ButtonActiveSetting(ButtonType.OpenLevelup, false);
            }
        }
        else
        {
            // In collection mode only craft is offered.
            btnLockTypeChange.gameObject.SetActive(false);

            ButtonActiveSetting(ButtonType.OpenSell, false);
            ButtonActiveSetting(ButtonType.OpenLevelup, false);
            ButtonActiveSetting(ButtonType.OpenCraft, true);
        }

        // Example: craft_point 40 against a soul price of 50 gives a red title and a gray overlay.
        // Graying changes only the look, and the button still reports OpenCraft.
        if (UserData.Instance.Nodehead.craft_point < someSoulPrice)
        {
            ButtonTitleSetting(ButtonType.OpenCraft, true);
            ButtonGrayoutSetting(ButtonType.OpenCraft, true);
        }

        // Either shortage grays level-up. For example, a gauge of 2 / 3 grays it even when gold is
        // enough.
        if (UserData.Instance.Nodehead.gold < someGoldPrice || someNowCount < someNextCount)
        {
            ButtonTitleSetting(ButtonType.OpenLevelup, true);
            ButtonGrayoutSetting(ButtonType.OpenLevelup, true);
        }

        // Runs after the mode branch, so it also hides the craft button that collection mode just
        // showed. Note the test is lv == 3, not lv >= 3.
        if ((cardStatus.craft == 0) || (cardStatus.lv == 3))
        {
            ButtonActiveSetting(ButtonType.OpenCraft, false);
        }

        // Applied last so that deck use overrides every earlier sell decision.
        if (flagDeckBuiltIn == true)
        {
            ButtonActiveSetting(ButtonType.OpenSell, false);
        }
    }

    /// <summary>
    /// パラメータの設定
    /// </summary>
    private void ParameterSetting(bool someReinforceOrCraft, int someNowCount, int someNextCount)
    {
        // The main card image comes from the "card" asset bundle and feeds only the zoom view,
        // which starts closed.
        Sprite cardMainSprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("card", cardStatus.mainImageName);
        btnZoomCard.GetComponent<Image>().sprite = cardMainSprite;
        zoomCardParent.SetActive(false);

        // 強化 : フロスト塗りなし  図鑑 : フロスト塗りあり
        imgGrayout.gameObject.SetActive(!someReinforceOrCraft);

        // favorite 0 means unlocked and 1 means locked. The sell visibility set here is later
        // reset by ResetButtonSetting.
        LockSetting(cardStatus.favorite);
        txtCardName.SetText(cardStatus.name);

        // Any job type other than the four tested shows the priest label.
        txtJobType.SetText(cardStatus.jobType == JOB_TYPE.COMMON ? "共通" :
                  cardStatus.jobType == JOB_TYPE.FIGHTER ? "ファイター" :
                  cardStatus.jobType == JOB_TYPE.NINJA ? "ニンジャ" :
                  cardStatus.jobType == JOB_TYPE.ELF ? "エルフ" : "プリースト");

            // rare 1 gives two stars, 2 gives three and 3 gives four. Any other value, 0 included,
            // gives five.
            txtRarity.SetText(cardStatus.rare == 1 ? $"<color=#fff352>★★</color>" :
                  cardStatus.rare == 2 ? $"<color=#fff352>★★★</color>" :
                  cardStatus.rare == 3 ? $"<color=#fff352>★★★★</color>" : $"<color=#fff352>★★★★★</color>");

        txtIllust.SetText(cardStatus.illust);

        // lv 1 uses sprite [0], lv 2 uses [1] and any other level uses [2], so the list needs
        // three sprites.
        imgLevel.sprite = cardStatus.lv == 1 ? levelSpriteList[0] :
                             cardStatus.lv == 2 ? levelSpriteList[1] : levelSpriteList[2];

        // Example: now 2 and next 3 show "2 / 3".
        txtGauge.SetText("{0} / {1}", someNowCount, someNextCount);
    }

    /// <summary>
    /// ロック設定
    /// </summary>
    public void LockSetting(int someInit = -1)
    {
        // Toggle mode reads imgUnlock before swapping the icons. If the unlock icon was visible,
        // sell is hidden and the lock icon becomes visible.
        if (someInit == -1)
        {
            ButtonActiveSetting(ButtonType.OpenSell, imgUnlock.gameObject.activeSelf == true ? false : true);
            imgUnlock.gameObject.SetActive(!imgUnlock.gameObject.activeSelf);
            imgLock.gameObject.SetActive(!imgLock.gameObject.activeSelf);
        }
        else
        {
            // 0 shows the unlock icon and sell, and 1 shows the lock icon and hides sell. Any
            // other value hides both icons and sell.
            ButtonActiveSetting(ButtonType.OpenSell, someInit == 0 ? true : false);
            imgUnlock.gameObject.SetActive(someInit == 0 ? true : false);
            imgLock.gameObject.SetActive(someInit == 1 ? true : false);
        }

        // Checked after either path, so a card in a deck never shows sell.
        if (flagDeckBuiltIn == true)
        {
            ButtonActiveSetting(ButtonType.OpenSell, false);
        }
    }

    /// <summary>
    /// 表示モード設定
    /// </summary>
    public void ViewModeSetting(bool someViewMode)
    {
        // Skipping an unchanged mode leaves panels and markers as they are.
        if (flagSkillOrHistory == someViewMode)
        {
            return;
        }

        flagSkillOrHistory = someViewMode;

        // The skill mode also shows the bulbs and the imgSkillView marker. The story mode hides
        // the bulbs.
        if (flagSkillOrHistory == true)
        {
            objSkillDataParent.SetActive(true);
            objHistoryDataParent.SetActive(false);
            objLightingParent.SetActive(true);
            imgSkillView.gameObject.SetActive(true);
            imgStoryView.gameObject.SetActive(false);
        }
        else
        {
            objSkillDataParent.SetActive(false);
            objHistoryDataParent.SetActive(true);
            objLightingParent.SetActive(false);
            imgSkillView.gameObject.SetActive(false);
            imgStoryView.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// スキル情報の設定
    /// </summary>
    private void SkillDataSetting()
    {

        // Restarts at skill 0 and lights the bulbs. With zero skills no carousel object is
        // created.
        SetSkillNumber();
        SetSkillLighting();

        if (cardStatus.skillList.Count != 0)
        {
            CreateSkillDataObject();
        }
    }

    /// <summary>
    /// ストーリー情報の設定
    /// </summary>
    private void HistoryDataSetting()
    {
        // Collection mode hides the story behind "？" placeholders.
        if (flagReinforceOrCraft == true)
        {
            txtHistoryTitle.SetText("ストーリー");
            txtHistoryMain.SetText(cardStatus.sum);
        }
        else
        {
            txtHistoryTitle.SetText("？");
            txtHistoryMain.SetText("？");
        }
    }

    /// <summary>
    /// ボタンイベントのリセット
    /// </summary>
    private void ResetButtonEvent()
    {
        btnClose.onClick.RemoveAllListeners();
        btnCard.onClick.RemoveAllListeners();
        btnLockTypeChange.onClick.RemoveAllListeners();
        btnSkillView.onClick.RemoveAllListeners();
        btnStoryView.onClick.RemoveAllListeners();
        btnOpenSellPopup.onClick.RemoveAllListeners();
        btnOpenLevelupPopup.onClick.RemoveAllListeners();
        btnOpenCraftPopup.onClick.RemoveAllListeners();
        btnZoomCard.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// ボタンの設定リセット
    /// </summary>
    private void ResetButtonSetting()
    {
        ButtonActiveSetting(ButtonType.OpenSell, true);
        ButtonActiveSetting(ButtonType.OpenLevelup, true);
        ButtonActiveSetting(ButtonType.OpenCraft, true);

        ButtonTitleSetting(ButtonType.OpenSell, false);
        ButtonTitleSetting(ButtonType.OpenLevelup, false);
        ButtonTitleSetting(ButtonType.OpenCraft, false);

        ButtonGrayoutSetting(ButtonType.OpenSell, false);
        ButtonGrayoutSetting(ButtonType.OpenLevelup, false);
        ButtonGrayoutSetting(ButtonType.OpenCraft, false);
    }

    /// <summary>
    /// ボタンの有効設定
    /// </summary>
    private void ButtonActiveSetting(ButtonType someButtonType, bool someActiveFlag)
    {
        // Only the three action buttons are handled. Other ButtonType values change nothing, and
        // the same holds for the title and grayout helpers below.
        if (someButtonType == ButtonType.OpenSell)
        {
            btnOpenSellPopup.gameObject.SetActive(someActiveFlag);
        }
        if (someButtonType == ButtonType.OpenLevelup)
        {
            btnOpenLevelupPopup.gameObject.SetActive(someActiveFlag);
        }
        if (someButtonType == ButtonType.OpenCraft)
        {
            btnOpenCraftPopup.gameObject.SetActive(someActiveFlag);
        }              
    }

    /// <summary>
    /// ボタンのタイトル設定
    /// </summary>
    private void ButtonTitleSetting(ButtonType someButtonType, bool someTextRedFlag)
    {
        if (someButtonType == ButtonType.OpenSell)
        {
            txtOpenSellPopup.SetText(someTextRedFlag == true ?
                $"売却".Red() : $"売却".White());
        }
        if (someButtonType == ButtonType.OpenLevelup)
        {
            txtOpenLevelupPopup.SetText(someTextRedFlag == true ?
                $"Lvアップ".Red() : $"Lvアップ".White());
        }
        if (someButtonType == ButtonType.OpenCraft)
        {
            txtOpenCraftPopup.SetText(someTextRedFlag == true ?
                $"クラフト".Red() : $"クラフト".White());
        }
    }

    /// <summary>
    /// ボタンのグレーアウト設定
    /// </summary>
    private void ButtonGrayoutSetting(ButtonType someButtonType, bool someGrayoutFlag)
    {
        // Toggles only the overlay image and leaves the button's interactable state unchanged.
        if (someButtonType == ButtonType.OpenSell)
        {
            imgOpenSellGrayout.gameObject.SetActive(someGrayoutFlag);
        }
        if (someButtonType == ButtonType.OpenLevelup)
        {
            imgOpenLevelupGrayout.gameObject.SetActive(someGrayoutFlag);
        }
        if (someButtonType == ButtonType.OpenCraft)
        {
            imgOpenCraftGrayout.gameObject.SetActive(someGrayoutFlag);
        }
    }

    /// <summary>
    /// ポップアップのUnityEventイベントCardParentPressed
    /// </summary>
    private void UnityEventCardParentPressed()
    {
        // A new press clears flagFlick, which re-enables drag and release for this touch.
        nowTouchPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        flagFlick = false;
    }

    /// <summary>
    /// ポップアップのUnityEventイベントCardPressed
    /// </summary>
    private void UnityEventCardPressed(CardCollectionCard someCardObject)
    {
        // Same start-of-touch reset as the parent press.
        nowTouchPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        flagFlick = false;
    }

    /// <summary>
    /// ポップアップのUnityEventイベントDragイベント
    /// </summary>
    private void UnityEventDrag()
    {
        // Drags are ignored during a flick and until its outgoing object is gone.
        if (flagFlick == true || flagSkillDataObjectAnimation == true)
        {
            return;
        }

        Vector3 nowPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);

        // Only the vertical component counts. The distance is unsigned and gets its sign next.
        float difference = Vector3.Distance(
            new Vector3(0.0f, nowTouchPos.y, 0.0f),
            new Vector3(0.0f, nowPos.y, 0.0f)
            );

        // A finger moving down gives a negative step. Example: y going from 1.0 to 0.8 gives -0.2,
        // and with sensitivity 100 the object moves -20 locally.
        if (nowTouchPos.y > nowPos.y)
        {
            difference = -difference;
        }

        skillDataObjectList[0].transform.localPosition +=
            new Vector3(0.0f, difference * paramDragSensitivity, 0.0f);

        // Moving the reference point makes each drag step add only its own increment.
        nowTouchPos = nowPos;

        // Example with margin 100: y -101 flicks down to the next lower skill, y 101 flicks up,
        // and anything in between keeps following the finger.
        if (skillDataObjectList[0].transform.localPosition.y < -paramFlickMargin)
        {
            SkillObjectUpdate(false);
        }
        else if (skillDataObjectList[0].transform.localPosition.y > paramFlickMargin)
        {
            SkillObjectUpdate(true);
        }
    }

    /// <summary>
    /// ポップアップのUnityEventイベントCardParentRelease
    /// </summary>
    private void UnityEventCardParentRelease()
    {
        // Without a flick, releasing snaps the front object back to the centre.
        if (flagFlick == true || flagSkillDataObjectAnimation == true)
        {
            return;
        }
        AnimationSkillDataObject(0, skillDataPosDefault);
    }

    /// <summary>
    /// ポップアップのUnityEventイベントCardRelease
    /// </summary>
    private void UnityEventCardRelease()
    {
        // Same snap-back as the parent release.
        if (flagFlick == true || flagSkillDataObjectAnimation == true)
        {
            return;
        }
        AnimationSkillDataObject(0, skillDataPosDefault);
    }

    /// <summary>
    /// スキル情報のUpdate処理
    /// </summary>
    /// <param name="someFlg">Delete数値の切り替え</param>
    /// <param name="someEndAction">UVアニメーション終了時アクション</param>
    private void SkillObjectUpdate(bool someFlg, System.Action someEndAction = null)
    {
        // Locks out a second flick until the outgoing object has been removed.
        if (flagSkillDataObjectAnimation == true)
        {
            return;
        }
        flagSkillDataObjectAnimation = true;
        flagFlick = true;

        // スキルデータが1つしかないなら終了
        if (cardStatus.skillList.Count <= 1)
        {
            // With one skill there is nothing to swap, so the object slides back and the animation
            // lock clears. flagFlick stays set until the next press.
            AnimationSkillDataObject(0, skillDataPosDefault, () => { flagSkillDataObjectAnimation = false; someEndAction?.Invoke(); });
            return;
        }

        // スキルデータを弾く
        AnimationSkillDataObject(0, someFlg == true ? skillDataPosTop : skillDataPosBottom, () =>
        {
            // Removing index 0 shifts the incoming object to index 0, where the next drag will
            // find it.
            Destroy(skillDataObjectList[0]);
            skillDataObjectList.RemoveAt(0);
            flagSkillDataObjectAnimation = false;
        });

        // 表示スキル計算
        int nowSkillNumberSave = nowSkillNumber;

        // Steps with wrap-around. Example with 3 skills: index 2 flicked up gives 3, which wraps
        // to 0, and index 0 flicked down gives -1, which becomes 2.
        nowSkillNumber = someFlg == true ? nowSkillNumber + 1 : nowSkillNumber - 1;

        if (nowSkillNumber > maxSkillNumber - 1)
        {
            nowSkillNumber = 0;
        }

        // The new object is appended at the opposite side and tweened at index 1, which still
        // holds it because the outgoing object is removed only when its own tween ends.
        if (nowSkillNumber < 0)
        {
            nowSkillNumber = maxSkillNumber - 1;
        }

        // スキル表示設定
        SkillLightingUpdate(nowSkillNumberSave);

        // スキルデータ作成
        CreateSkillDataObject(someFlg == true ? skillDataPosBottom : skillDataPosTop);

        // スキルデータをセンターに引き込む
        AnimationSkillDataObject(1, skillDataPosDefault, () => { someEndAction?.Invoke(); });
    }

    /// <summary>
    /// スキルデータオブジェクトの作成
    /// </summary>
    private void CreateSkillDataObject(float someCreatePos = skillDataPosDefault)
    {
        GameObject skillDataObject = Instantiate(prefabSkillData);
        // false keeps the prefab's local values, so the position and scale set next are relative
        // to the skill parent.
        skillDataObject.transform.SetParent(objSkillDataParent.transform, false);
        skillDataObject.transform.localPosition = new Vector3(0.0f, someCreatePos, 0.0f);
        skillDataObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        CardCollectionDetailPopupSkillDataObject skillDataObjectScript =
            skillDataObject.GetComponent<CardCollectionDetailPopupSkillDataObject>();

        // Reads nowSkillNumber, so callers must update the index before creating the object.
        skillDataObjectScript.txtSkillName.SetText(cardStatus.skillList[nowSkillNumber].name);
        skillDataObjectScript.txtSkillData.SetText(cardStatus.skillList[nowSkillNumber].sum);

        // ドラック&ドロップのイベント追加
        skillDataObjectScript.eventDown.AddListener(() => { UnityEventCardParentPressed(); });
        // Every carousel object routes its press, release and drag back to this popup's handlers.
        skillDataObjectScript.eventUp.AddListener(() => { UnityEventCardParentRelease(); });
        skillDataObjectScript.eventDrag.AddListener(() => { UnityEventDrag(); });

        // Appended at the end, so index 0 remains the current front object.
        skillDataObjectList.Add(skillDataObject);

        skillDataObject.SetActive(true);
    }

    /// <summary>
    /// 全スキルデータオブジェクトの削除
    /// </summary>
    private void DeleteAllSkillDataObject()
    {
        foreach (var data in skillDataObjectList)
        {
            Destroy(data);
        }

        // Clearing the list after destroying the objects leaves no stale references for the
        // handlers that index it.
        skillDataObjectList.Clear();
    }

    /// <summary>
    /// スキルデータオブジェクトのアニメーション
    /// </summary>
    private void AnimationSkillDataObject(int someIndex, float somePos, System.Action someAction = null)
    {
        // someIndex refers to the list position at call time, and someAction runs when the tween
        // completes.
        Go.to(skillDataObjectList[someIndex].transform, paramFlickAnimationTime,
            new GoTweenConfig()
            .localPosition(new Vector3(0.0f, somePos, 0.0f), false)
            .setEaseType(paramFlickAnimationType)
            .onComplete(next => { someAction?.Invoke(); }));
    }

    /// <summary>
    /// スキルナンバー設定
    /// </summary>
    private void SetSkillNumber( int someSkillNum = 0)
    {
        // maxSkillNumber is refreshed from the current card so that the wrap-around uses its skill
        // count.
        nowSkillNumber = someSkillNum;
        maxSkillNumber = cardStatus.skillList.Count;
    }

    /// <summary>
    /// スキル数に合わせて電球を表示
    /// </summary>
    private void SetSkillLighting()
    {
        // Example with 3 skills and 5 bulbs: three off bulbs are shown, two are hidden and every
        // on bulb is cleared.
        for (int i = 0; i < imgLightingOffList.Count; i++)
        {
            if (i < maxSkillNumber)
            {
                imgLightingOffList[i].gameObject.SetActive(true);
            }
            else
            {
                imgLightingOffList[i].gameObject.SetActive(false);
            }

            imgLightingOnList[i].gameObject.SetActive(false);
        }

        // Lights the current skill's bulb. Index 0 is lit even when the card has no skills.
        imgLightingOnList[nowSkillNumber].gameObject.SetActive(true);
    }

    /// <summary>
    /// スキル数に合わせて電球点灯アップデート処理
    /// </summary>
    private void SkillLightingUpdate(int someOldSkillNumber)
    {
        // Moves the lit bulb from the previous skill to the new one.
        imgLightingOnList[someOldSkillNumber].gameObject.SetActive(false);
        imgLightingOnList[nowSkillNumber].gameObject.SetActive(true);
    }
}
