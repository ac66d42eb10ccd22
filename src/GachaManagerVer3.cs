/*
 * Runs the gacha scene: it asks the server for the list of available gachas (gac1110), shows a tab
 * for each kind present, and on a pull asks the server for the result (gac1210), then plays a
 * trailer and a reveal effect per card over a result screen. Every UI button goes through
 * ButtonEventAcceptance, which sets flagBtnEventRun and refuses further presses until the
 * handler's path clears it, usually via OtherSetting. Screens change through
 * DisplayControlTransition, which hides the current displayObject, runs the matching
 * DisplaySetting method and shows the new one. Popups are opened and closed through ModalControl
 * and tracked in createModalList. The open tab sets nowGachaList and the pressed pull button sets
 * gachaType; the cost check, the confirmation popup and the pull request all read both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PrideTor;

/// <summary>
/// Scene root whose SceneStart is held until the first tab screen has finished setting up; the
/// fields below carry all state between button events, network callbacks and the per-frame effect
/// polling.
/// </summary>
public class GachaManagerVer3 : SceneRoot
{

    #region Enum

    /// <summary>
    /// Every value has an entry in ButtonEventAcceptance's dispatch table; Common_Back,
    /// Gacha_Banner and Detail also expect someParams[0], holding a DisplayType, a URL string and a
    /// card index respectively.
    /// </summary>
    public enum ButtonType
    {
        Common_Back,
        Common_CrystalGachaView,
        Common_LimitedGachaView,
        Common_GoldGachaView,
        Gacha_Banner,
        Gacha_Once,
        Gacha_OneTimes,
        Gacha_TenTimes,
        SimpleResult_OK,
        MultipleResult_OK,
        Alert_OK,
        ShopConfirm_Yes,
        ShopConfirm_No,
        Guide_Yes,
        Guide_No,
        Detail,
        EffectSkip
    }
    /// <summary>
    /// Values other than None are used directly as indexes into displayObject, so that list must
    /// hold the crystal, limited, gold, single-result and ten-result screens in that order, at
    /// indexes 0 to 4.
    /// </summary>
    private enum DisplayType
    {
        None = -1,
        CrysyalGacha,
        LimitedGacha,
        GoldGacha,
        GachaSimpleResult,
        GachaMultipleResult
    }
    /// <summary>
    /// GetPopupListNumber maps these to popupObjectList indexes 0 to 5 in declaration order; only
    /// the first four can be opened through SettingAcceptance, while Sell and Variety are opened
    /// directly from the card detail callback.
    /// </summary>
    private enum PopupType
    {
        None = -1,
        Alert,
        ShopConfirm,
        Guide,
        Detail,
        Sell,
        Variety,
    }
    /// <summary>
    /// Selects which balance CommonSettingResourcesCount writes into txtCrystalCount; None writes
    /// nothing.
    /// </summary>
    private enum ResourcesType
    {
        None = -1,
        Gem,
        Gold,
        Ticket
    }

    #endregion

    #region SimpleSerializeField

    [SerializeField]
    private List<GameObject> displayObject = null;
    /// <summary>
    /// Modal prefabs indexed by GetPopupListNumber; ModalControl creates a modal from the entry for
    /// the requested type.
    /// </summary>
    [SerializeField]
    private List<GameObject> popupObjectList = null;
    [SerializeField]
    private Camera uiCamera = null;
    /// <summary>
    /// Prefab cloned for every card image: once for the single result, once per slot of the ten
    /// result, and once under effectCardObjectParent for the reveal.
    /// </summary>
    [SerializeField]
    private GameObject cardImageUi = null;
    /// <summary>
    /// Prefab opened by DisplayButtonEventBanner to show the gacha's info page.
    /// </summary>
    [SerializeField]
    private GameObject webViewModal = null;
    [SerializeField]
    private Image imgSceneBG = null;

    //共通
    [SerializeField]
    private Button btnBack = null;
    /// <summary>
    /// Balance display, shown on the three tab screens and hidden on both result screens.
    /// </summary>
    [SerializeField]
    private GameObject objCrystalCount = null;
    [SerializeField]
    private Text txtCrystalCount = null;
    [SerializeField]
    private GameObject tabButtonBackObject = null;
    /// <summary>
    /// Each tab button is hidden when nodeDataGac1110 has no matching gacha, and the tab whose
    /// screen is open is made non-interactable.
    /// </summary>
    [SerializeField]
    private Button btnCrystalGachaView = null;
    [SerializeField]
    private Button btnLimitedGachaView = null;
    [SerializeField]
    private Button btnGoldGachaView = null;

    //単発ガチャ表示        
    private GameObject cardImageForSimple = null;
    [Header("単発ガチャ表示用")]
    [SerializeField]
    private GameObject simpleCardScalingFilter = null;
    [SerializeField]
    private GameObject cardImageForSimpleParent = null;
    [SerializeField]
    private Image imgNewIconForSimple = null;
    [SerializeField]
    private Button simpleCardBtn = null;
    [SerializeField]
    private Button btnOKForSimple = null;

    //連発ガチャ表示
    private List<GameObject> cardImageForMultiple = new List<GameObject>();
    /// <summary>
    /// Slot parents for the ten-pull result; ConnectGAC1210 reads one card per slot, so the pull
    /// result must hold at least as many cards as there are slots, and imgNewIconForMultiple needs
    /// at least as many entries.
    /// </summary>
    [SerializeField, Header("連発ガチャ表示用")]
    private List<GameObject> cardImageForMultipleParent = new List<GameObject>();
    [SerializeField]
    private List<Image> imgNewIconForMultiple = null;
    /// <summary>
    /// Init wires indexes 0 to 9, so this list needs at least ten buttons; button n opens the
    /// detail of getCardStatusList[n].
    /// </summary>
    [SerializeField]
    private List<Button> multipleCardBtn = new List<Button>();
    /// <summary>
    /// Bound to MultipleResult_OK each time the ten-result screen is set up.
    /// </summary>
    [SerializeField]
    private Button btnOKForMultiple = null;


    //エフェクト
    [SerializeField]
    private GameObject effectCardObjectParent = null;
    /// <summary>
    /// Shown while an effect plays; every press is routed as EffectSkip and advances the effect
    /// state machine by one step.
    /// </summary>
    [SerializeField]
    private Button btnEffectSkip = null;
    #endregion


    #region Fild

    /// <summary>
    /// Set by ButtonEventAcceptance before any handler runs; each handler path must clear it again
    /// (OtherSetting, the effect steps, modal close callbacks), otherwise every later button press
    /// is ignored.
    /// </summary>
    private bool flagBtnEventRun = false;      //オールウェイズONでイベントを受け付けてしまわないように

    //画面の管理用変数
    private bool flagDisplaySetup = false;
    /// <summary>
    /// Screen currently shown; DisplayControlBase hides displayObject[nowDisplayType] before a
    /// transition, and OtherSetting updates it once the new screen is set up.
    /// </summary>
    private DisplayType nowDisplayType = DisplayType.CrysyalGacha;

    //ソケットから受け取ったデータのキャッシュ
    private NodeDataGAC1110 nodeDataGac1110 = new NodeDataGAC1110();
    //引いたガチャの確率等のデータ
    private GachaList nowGachaList = new GachaList();
    //ResultMultiのときに取れたカードのIDなどのデータ
    private List<GachaResultCardData> getCardDataList = new List<GachaResultCardData>();
    //ResultMulti表示用に、取れたカードのIDなどのデータから作られたカードのデータ
    private List<CardStatus> getCardStatusList = new List<CardStatus>();

    //ボタンから保持しておきたい情報
    private ButtonType gachaType = ButtonType.Gacha_Once;

    //カード詳細用
    CardStatus selectCardStatus = new CardStatus();

    //エフェクト演出用
    private GameObject effectObject = null;
    /// <summary>
    /// True while the revealed card is on screen; Update does nothing while it is set, so the next
    /// step waits for a skip press.
    /// </summary>
    private bool     effectCardObjectView = false;
    /// <summary>
    /// Index into getCardStatusList of the card whose effect is playing; EffectParamReset sets it
    /// back to 0.
    /// </summary>
    private int      nowCount = 0;
    /// <summary>
    /// false during the trailer effect, true during the main (reveal) effect.
    /// </summary>
    private bool     effectType = false;
    /// <summary>
    /// Animation number at which the trailer counts as finished: the trailer's starting animation
    /// number plus one.
    /// </summary>
    private int      noticeEffectEndNum = 0;

    /// <summary>
    /// Index 0 is the trailer effect; indexes 1 to 9 are the main effects picked in MainEffectStart
    /// by rarity and trailer number.
    /// </summary>
    private List<string> effectNameList = new List<string>() { "effect010", "effect100", "effect110", "effect120", "effect200", "effect210", "effect220", "effect300", "effect310", "effect400" };
    /// <summary>
    /// Name of the effect currently playing, needed to destroy it through EffectController.
    /// </summary>
    private string effectName = string.Empty;

    //モーダル管理用変数
    private Dictionary<PopupType, GameObject> createModalList = new Dictionary<PopupType, GameObject>();

    //フラグ系変数
    private bool flagSimpleCreate = false;
    /// <summary>
    /// Card image clones are created on the first pull only and reused afterwards; these flags
    /// record that the single and ten-slot clones exist.
    /// </summary>
    private bool flagMultipleCreate = false;

    #endregion

    /// <summary>
    /// Loads a banner image through CachedWWWLoader and fades it in.
    /// </summary>
    private IEnumerator LoadTextureCorutine(string someUrl, RawImage someRawImage)
    {
        // Hides the image instantly so nothing shows while loading; when the load reports an error
        // the image stays hidden.
        someRawImage.CrossFadeAlpha(0, 0, true);
        yield return CachedWWWLoader.Load(someUrl, www =>
        {
            if (string.IsNullOrEmpty(www.error))
            {
                // The loaded texture is assigned, set to bilinear filtering and clamped, then
                // faded in over half a second.
                someRawImage.texture = www.textureNonReadable;
                someRawImage.texture.filterMode = FilterMode.Bilinear;
                someRawImage.texture.wrapMode = TextureWrapMode.Clamp;
                someRawImage.CrossFadeAlpha(1, 0.5f, true);
            }
        });
    }

    /// <summary>
    /// Locks footer buttons, requests gac1110 and waits until flagDisplaySetup turns true, which
    /// OtherSetting does once the first tab has been set up.
    /// </summary>
    public override IEnumerator SceneStart()
    {
        // Footer buttons stay locked for the whole scene; the footer itself is shown or hidden per
        // screen by DisplaySettingAbridgedEdition.
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Gacha);
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop = true;

        // Init must run after the response because it reads nodeDataGac1110 to decide which tabs
        // to show and which screen to open.
        ConnectGAC1110(() =>
        {
            Init();
            SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
            this.imgSceneBG.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "common_bg_01");
        });

        while (!this.flagDisplaySetup) yield return null;
        yield return null;
    }
    public override IEnumerator SceneEnd() { yield return null; }

    #region INIT
    /// <summary>
    /// Called after every gac1110 response, at scene start and after a result's OK. It re-shows the
    /// tab buttons, lets CommonSettingViewChangeBtn hide empty ones and open the first screen, and
    /// rebinds the card and skip buttons.
    /// </summary>
    public void Init()
    {
        // The result screens hide these; they are reactivated here before
        // CommonSettingViewChangeBtn decides which ones stay visible.
        this.tabButtonBackObject.SetActive(true);
        this.btnCrystalGachaView.gameObject.SetActive(true);
        this.btnLimitedGachaView.gameObject.SetActive(true);
        this.btnGoldGachaView.gameObject.SetActive(true);

        CommonSettingViewChangeBtn();

        // RemoveAllListeners before each AddListener keeps each card button and the skip button
        // bound to a single handler across repeated Init calls.
        this.simpleCardBtn.onClick.RemoveAllListeners();
        // The single result shows one card, index 0 of getCardStatusList.
        this.simpleCardBtn.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 0 }));
        this.multipleCardBtn[0].onClick.RemoveAllListeners();
        this.multipleCardBtn[0].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 0 }));
        this.multipleCardBtn[1].onClick.RemoveAllListeners();
        this.multipleCardBtn[1].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 1 }));
        this.multipleCardBtn[2].onClick.RemoveAllListeners();
        this.multipleCardBtn[2].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 2 }));
        this.multipleCardBtn[3].onClick.RemoveAllListeners();
        this.multipleCardBtn[3].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 3 }));
        this.multipleCardBtn[4].onClick.RemoveAllListeners();
        this.multipleCardBtn[4].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 4 }));
        this.multipleCardBtn[5].onClick.RemoveAllListeners();
        this.multipleCardBtn[5].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 5 }));
        this.multipleCardBtn[6].onClick.RemoveAllListeners();
        this.multipleCardBtn[6].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 6 }));
        this.multipleCardBtn[7].onClick.RemoveAllListeners();
        this.multipleCardBtn[7].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 7 }));
        this.multipleCardBtn[8].onClick.RemoveAllListeners();
        this.multipleCardBtn[8].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 8 }));
        this.multipleCardBtn[9].onClick.RemoveAllListeners();
        this.multipleCardBtn[9].onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Detail, new object[] { 9 }));

        btnEffectSkip.onClick.RemoveAllListeners();
        btnEffectSkip.onClick.AddListener(()=> ButtonEventAcceptance(ButtonType.EffectSkip));

        // Resets the single-card scale, which the end of a one-card reveal tweens down to 0.6.
        this.simpleCardScalingFilter.transform.localScale = new Vector3(0.75f, 0.75f, 1f);  //初期化状態で実行したいのはココ以下
    }
    #endregion

    /// <summary>
    /// Sets up either a screen or a popup, never both: exactly one argument must be non-None,
    /// otherwise it logs and returns without doing anything.
    /// </summary>
    private void SettingAcceptance(DisplayType someDisplayType = DisplayType.None, PopupType somePopupType = PopupType.None)
    {
        if ((someDisplayType == DisplayType.None && somePopupType == PopupType.None) ||
            (someDisplayType != DisplayType.None && somePopupType != PopupType.None))
        {
            Debug.Log("GachaManagerVer3 ： SettingAcceptance ： Argument is invalid!!".Yellow());
            return;
        }

        //Display設定受付
        if (someDisplayType != DisplayType.None)
        {
            // Each entry runs a DisplaySetting method whose end action shows the displayObject for
            // that type through DisplayControlBase, before OtherSetting records it as the current
            // screen.
            var displayDic = new Dictionary<DisplayType, Action>
            {
                {
                    DisplayType.CrysyalGacha,
                    () =>　DisplaySettingGachaTopCrystal(() => {
                        DisplayControlBase(DisplayType.CrysyalGacha);
                    })
                },
                {
                    DisplayType.LimitedGacha,
                    () =>　DisplaySettingGachaTopLimited(() => {
                        DisplayControlBase(DisplayType.LimitedGacha);
                    })
                },
                {
                    DisplayType.GoldGacha,
                    () =>　DisplaySettingGachaTopGold(() => {
                        DisplayControlBase(DisplayType.GoldGacha);
                    })
                },
                {
                    DisplayType.GachaSimpleResult,
                    () =>　DisplaySettingSimpleResult(() => {
                        DisplayControlBase(DisplayType.GachaSimpleResult);
                    })
                },
                {
                    DisplayType.GachaMultipleResult,
                    () => DisplaySettingMultipleResult(() => {
                        DisplayControlBase(DisplayType.GachaMultipleResult);
                    })
                }
            };
            if (displayDic.ContainsKey(someDisplayType))
            {
                // Cleared before setup; OtherSetting at the end of the chosen DisplaySetting
                // method sets it again.
                this.flagDisplaySetup = false;
                displayDic[someDisplayType]();
                Debug.Log("GachaManagerVer3 ： SettingAcceptance ： " + someDisplayType);
            }
            else Debug.LogWarning("GachaManagerVer3 ： SettingAcceptance ： " + someDisplayType + " ： Dictionary Key Not Found!!");
        }
        //Popup設定受付
        else
        {
            // Sell and Variety have no entry here and would only log a warning.
            var popupDic = new Dictionary<PopupType, Action>
            {
                {
                    PopupType.Alert, () => PopupSettingForAlert()
                },
                {
                    PopupType.ShopConfirm, () => PopupSettingForShopConfirm()
                },
                {
                    PopupType.Guide, () => PopupSettingForGuide()
                },
                {
                    PopupType.Detail, () => PopupSettingForDetail()
                }
            };
            if (popupDic.ContainsKey(somePopupType))
            {
                popupDic[somePopupType]();
                Debug.Log("GachaManagerVer3 ： SettingAcceptance ： " + somePopupType);
            }
            else Debug.LogWarning("GachaManagerVer3 ： SettingAcceptance ： " + somePopupType + " ： Dictionary Key Not Found!!");
        }
    }

    #region DisplaySetting
    //共通設定系
    private void CommonSettingSceneTitle(string someSceneTitle)
    {
        SingletonMonoBehaviour<Header>.Instance.SettingTitleView(someSceneTitle);
    }
    /// <summary>
    /// The DisplayType captured here is passed on with Common_Back: None leaves the scene for the
    /// main page, any other value transitions to that screen.
    /// </summary>
    private void CommonSettingBackButton(DisplayType someDisplayType)
    {
        this.btnBack.onClick.RemoveAllListeners();
        this.btnBack.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_Back, new object[] { someDisplayType }));
    }
    /// <summary>
    /// Hides each tab whose gacha is absent from nodeDataGac1110 and otherwise binds its click,
    /// then picks the first screen to open.
    /// </summary>
    private void CommonSettingViewChangeBtn()
    {
        //※タブの非表示
        if (nodeDataGac1110.gacha_list.Find(data => data.period_type == 0 && data.price_type == "CRYSTAL") == null) { this.btnCrystalGachaView.gameObject.SetActive(false); }
        else { this.btnCrystalGachaView.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_CrystalGachaView)); }

        // Same pattern for each tab: it is kept only if some gacha has its price_type, with
        // period_type 1 for the ticket tab and 0 for the crystal and gold tabs.
        if (nodeDataGac1110.gacha_list.Find(data => data.period_type == 1 && data.price_type == "G_TICKET") == null) { this.btnLimitedGachaView.gameObject.SetActive(false); }
        else { this.btnLimitedGachaView.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_LimitedGachaView)); }

        if (nodeDataGac1110.gacha_list.Find(data => data.period_type == 0 && data.price_type == "GOLD") == null) { this.btnGoldGachaView.gameObject.SetActive(false); }
        else { this.btnGoldGachaView.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.Common_GoldGachaView)); }

        // A gacha named by the direct transition (SurpriseGachaPopup) opens its own tab first.
        //で、アクティブになっているほうから開始
        var directGacha = nodeDataGac1110.gacha_list.Find(data => data.gacha_id == SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition);
        // A gacha whose id matches mMenuDirectTransition wins; otherwise the first visible tab in
        // the order crystal, gold, limited opens. For example, with only GOLD and G_TICKET entries
        // and no matching id, the gold screen opens. A matching gacha with any other price_type
        // opens the crystal screen.
        if (directGacha != null) { DisplayControlTransition(directGacha.price_type == "GOLD" ? DisplayType.GoldGacha : directGacha.price_type == "G_TICKET" ? DisplayType.LimitedGacha : DisplayType.CrysyalGacha); }
        else if (btnCrystalGachaView.gameObject.activeSelf) { DisplayControlTransition(DisplayType.CrysyalGacha); }
        else if (btnGoldGachaView.gameObject.activeSelf) { DisplayControlTransition(DisplayType.GoldGacha); }
        else if (btnLimitedGachaView.gameObject.activeSelf) { DisplayControlTransition(DisplayType.LimitedGacha); }
        else
        {
            // With no tab at all only this modal opens, and its OK leaves for the main page;
            // OtherSetting is not reached, so flagDisplaySetup stays false and SceneStart keeps
            // waiting.
            ModalWindow.ModalOk(
                "ガチャ", 
                "現在ガチャは実施されておりません\n詳細はお知らせwebを御覧下さい", 
                () => SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE)
            );
        }
    }
    /// <summary>
    /// Writes one balance into the shared counter text; gems show paid plus free, so crystal 120
    /// with crystal_free 30 displays 150.
    /// </summary>
    private void CommonSettingResourcesCount(ResourcesType someResourcesType)
    {
        switch (someResourcesType)
        {
            case ResourcesType.Gem:
                txtCrystalCount.SetText(
                    "所持ジェム".Yellow() + " : {0}個",
                    SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free
                );
                break;
            case ResourcesType.Gold:
                txtCrystalCount.SetText(
                    "所持ゴールド".Yellow() + " : {0}",
                    SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold
                );
                break;
            case ResourcesType.Ticket:
                txtCrystalCount.SetText(
                    "UR確定ガチャチケット".Yellow() + " : {0}",
                    SingletonMonoBehaviour<UserData>.Instance.Nodehead.gacha_ticket
                );
                break;
        }
    }

    /// <summary>
    /// Sets up the crystal tab: takes the first period_type 0 CRYSTAL entry as nowGachaList, binds
    /// the buttons of displayObject[0]'s GachaDisplay, writes the three prices and shows the gem
    /// balance, with the back button hidden and the footer shown.
    /// </summary>
    private void DisplaySettingGachaTopCrystal(Action someSettingEndAction = null)
    {
        DisplaySettingAbridgedEdition(
            "ジェムガチャ",
            DisplayType.None,
            false,
            true,
            () => {
                //nowGachaList.priceを取得
                try
                {
                    nowGachaList = null;
                    nowGachaList = nodeDataGac1110.gacha_list.Find(data => data.period_type == 0 && data.price_type == "CRYSTAL");
                }
                catch (Exception e) { Debug.Log(e.Message); SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE); }

                var gda = displayObject[0].GetComponent<GachaDisplay>();

                // The lambdas read nowGachaList when pressed, so they use whichever gacha is
                // current at click time.
                gda.SettingBtnOpenWebEvent(() => ButtonEventAcceptance(ButtonType.Gacha_Banner, new object[] { nowGachaList.url }));
                gda.SettingBtnOnceEvent(() => ButtonEventAcceptance(ButtonType.Gacha_Once));
                gda.SettingBtnOneTimesEvent(() => ButtonEventAcceptance(ButtonType.Gacha_OneTimes));
                gda.SettingBtnTenTimesEvent(() => ButtonEventAcceptance(ButtonType.Gacha_TenTimes));

                gda.txtOnceDay.SetText(nowGachaList.price_paid);
                gda.txtOneTimes.SetText(nowGachaList.price);
                gda.txtTenTimes.SetText(nowGachaList.price_10);

                // A price_daily of 0 disables the Once button, which otherwise shows price_paid.
                if (nowGachaList.price_daily == 0)
                {
                    gda.btnOnceDay.interactable = false;
                }

                
                // Tab visibility is recomputed with the same conditions CommonSettingViewChangeBtn
                // uses.
                this.btnCrystalGachaView.gameObject.SetActive(nodeDataGac1110.gacha_list.Exists(data => data.period_type == 0 && data.price_type == "CRYSTAL"));
                this.btnLimitedGachaView.gameObject.SetActive(nodeDataGac1110.gacha_list.Exists(data => data.period_type == 1 && data.price_type == "G_TICKET"));
                this.btnGoldGachaView.gameObject.SetActive(nodeDataGac1110.gacha_list.Exists(data => data.period_type == 0 && data.price_type == "GOLD"));
                this.objCrystalCount.SetActive(true);
                CommonSettingResourcesCount(ResourcesType.Gem);
                // The banner is read from nowGachaList.
                StartCoroutine(LoadTextureCorutine(nowGachaList.banner_url, displayObject[0].GetComponent<GachaDisplay>().rawImgBanner));
                // The open tab is made non-interactable so pressing it again does nothing; the
                // other two stay pressable.
                this.btnCrystalGachaView.interactable = false;
                this.btnLimitedGachaView.interactable = true;
                this.btnGoldGachaView.interactable = true;

                // The end action shows the screen first, then OtherSetting records it as current
                // and releases button input.
                if (someSettingEndAction != null) someSettingEndAction();
                OtherSetting(DisplayType.CrysyalGacha);
            }
        );
    }
    /// <summary>
    /// Same flow as the crystal tab, but for the period_type 1 G_TICKET entry on displayObject[1],
    /// showing the ticket count.
    /// </summary>
    private void DisplaySettingGachaTopLimited(Action someSettingEndAction = null)
    {

            DisplaySettingAbridgedEdition(
            "チケットガチャ",
            DisplayType.None,
            false,
            true,
            () => {
                //nowGachaList.priceを取得
                try
                {
                    nowGachaList = null;
                    nowGachaList = nodeDataGac1110.gacha_list.Find(data => data.period_type == 1 && data.price_type == "G_TICKET");
                }
                catch (Exception e) { Debug.Log(e.Message); SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE); }

                var gda = displayObject[1].GetComponent<GachaDisplay>();

                gda.SettingBtnOpenWebEvent(() => ButtonEventAcceptance(ButtonType.Gacha_Banner, new object[] { nowGachaList.url }));
                gda.SettingBtnOnceEvent(() => ButtonEventAcceptance(ButtonType.Gacha_Once));
                gda.SettingBtnOneTimesEvent(() => ButtonEventAcceptance(ButtonType.Gacha_OneTimes));
                gda.SettingBtnTenTimesEvent(() => ButtonEventAcceptance(ButtonType.Gacha_TenTimes));

                gda.txtOnceDay.SetText(nowGachaList.price_paid);
                gda.txtOneTimes.SetText(nowGachaList.price);
                gda.txtTenTimes.SetText(nowGachaList.price_10);

                if (nowGachaList.price_daily == 0)
                {
                    gda.btnOnceDay.interactable = false;
                }

                this.btnCrystalGachaView.gameObject.SetActive(nodeDataGac1110.gacha_list.Exists(data => data.period_type == 0 && data.price_type == "CRYSTAL"));
                this.btnLimitedGachaView.gameObject.SetActive(nodeDataGac1110.gacha_list.Exists(data => data.period_type == 1 && data.price_type == "G_TICKET"));
                this.btnGoldGachaView.gameObject.SetActive(nodeDataGac1110.gacha_list.Exists(data => data.period_type == 0 && data.price_type == "GOLD"));
                this.btnCrystalGachaView.interactable = true;
                this.btnLimitedGachaView.interactable = false;
                this.btnGoldGachaView.interactable = true;
                this.objCrystalCount.SetActive(true);
                CommonSettingResourcesCount(ResourcesType.Ticket);
                // The banner is read from nowGachaList.
                StartCoroutine(LoadTextureCorutine(nowGachaList.banner_url, displayObject[1].GetComponent<GachaDisplay>().rawImgBanner));
                this.btnCrystalGachaView.interactable = true;
                this.btnLimitedGachaView.interactable = false;
                this.btnGoldGachaView.interactable = true;

                if (someSettingEndAction != null) someSettingEndAction();
                OtherSetting(DisplayType.LimitedGacha);
            }
        );
    }
    /// <summary>
    /// Gold tab on displayObject[2], using the period_type 0 GOLD entry and showing the gold
    /// balance.
    /// </summary>
    private void DisplaySettingGachaTopGold(Action someSettingEndAction = null)
    {
        DisplaySettingAbridgedEdition(
            "ゴールドガチャ",
            DisplayType.None,
            false,
            true,
            () => {
                //nowGachaList.priceを取得
                try
                {
                    nowGachaList = null;
                    nowGachaList = nodeDataGac1110.gacha_list.Find(data => data.period_type == 0 && data.price_type == "GOLD");
                }
                catch (Exception e) { Debug.Log(e.Message); SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE); }

                var gda = displayObject[2].GetComponent<GachaDisplay>();

                gda.SettingBtnOpenWebEvent(() => ButtonEventAcceptance(ButtonType.Gacha_Banner, new object[] { nowGachaList.url }));
                gda.SettingBtnOneTimesEvent(() => ButtonEventAcceptance(ButtonType.Gacha_OneTimes));
                gda.SettingBtnTenTimesEvent(() => ButtonEventAcceptance(ButtonType.Gacha_TenTimes));

                gda.txtOneTimes.SetText(nowGachaList.price + "G");
                gda.txtTenTimes.SetText(nowGachaList.price_10 + "G");

                this.btnCrystalGachaView.gameObject.SetActive(nodeDataGac1110.gacha_list.Exists(data => data.period_type == 0 && data.price_type == "CRYSTAL"));
                this.btnLimitedGachaView.gameObject.SetActive(nodeDataGac1110.gacha_list.Exists(data => data.period_type == 1 && data.price_type == "G_TICKET"));
                this.btnGoldGachaView.gameObject.SetActive(nodeDataGac1110.gacha_list.Exists(data => data.period_type == 0 && data.price_type == "GOLD"));
                this.btnCrystalGachaView.interactable = true;
                this.btnLimitedGachaView.interactable = true;
                this.btnGoldGachaView.interactable = false;
                this.objCrystalCount.SetActive(true);
                CommonSettingResourcesCount(ResourcesType.Gold);
                // The banner is read from nowGachaList. Gold has no Once button,
                // and its prices get a "G" suffix.
                StartCoroutine(LoadTextureCorutine(nowGachaList.banner_url, displayObject[2].GetComponent<GachaDisplay>().rawImgBanner));
                this.btnCrystalGachaView.interactable = true;
                this.btnLimitedGachaView.interactable = true;
                this.btnGoldGachaView.interactable = false;

                if (someSettingEndAction != null) someSettingEndAction();
                OtherSetting(DisplayType.GoldGacha);
            }
        );
    }
            
    /// <summary>
    /// Result screen for any pull other than TenTimes: hides the footer, the tabs and the balance,
    /// and binds OK, which refetches gac1110 through DisplayButtonEventResultOk.
    /// </summary>
    private void DisplaySettingSimpleResult(Action someSettingEndAction = null)
    {
        DisplaySettingAbridgedEdition(
            "ガチャリザルト", 
            DisplayType.None, 
            false, 
            false,
            () => {

                this.btnOKForSimple.onClick.RemoveAllListeners();
                this.btnOKForSimple.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.SimpleResult_OK));


                this.tabButtonBackObject.SetActive(false);
                this.btnCrystalGachaView.gameObject.SetActive(false);
                this.btnLimitedGachaView.gameObject.SetActive(false);
                this.btnGoldGachaView.gameObject.SetActive(false);
                this.objCrystalCount.SetActive(false);

                if (someSettingEndAction != null) someSettingEndAction();
                OtherSetting(DisplayType.GachaSimpleResult);
            }
        );
    }
    /// <summary>
    /// Result screen for TenTimes pulls, set up the same way with its own OK button.
    /// </summary>
    private void DisplaySettingMultipleResult(Action someSettingEndAction = null)
    {
        DisplaySettingAbridgedEdition(
            "ガチャリザルト",
            DisplayType.None,
            false,
            false,
            () => {

                this.btnOKForMultiple.onClick.RemoveAllListeners();
                this.btnOKForMultiple.onClick.AddListener(() => ButtonEventAcceptance(ButtonType.MultipleResult_OK));

                this.tabButtonBackObject.SetActive(false);
                this.btnCrystalGachaView.gameObject.SetActive(false);
                this.btnLimitedGachaView.gameObject.SetActive(false);
                this.btnGoldGachaView.gameObject.SetActive(false);
                this.objCrystalCount.SetActive(false);

                if (someSettingEndAction != null) someSettingEndAction();
                OtherSetting(DisplayType.GachaMultipleResult);
            }
        );
    }
    //上で作った共通部分を引数に関数化
    private void DisplaySettingAbridgedEdition(string someSceneTitle, DisplayType someBackBtnDisplayType, bool someBackBtnActive, bool someFooterActive, Action someSettingAction)
    {
        // All callers pass DisplayType.None and false, so the back button stays hidden;
        // someFooterActive is true on the tab screens and false on the result screens.
        CommonSettingSceneTitle(someSceneTitle);
        CommonSettingBackButton(someBackBtnDisplayType);
        if (this.btnBack.gameObject.activeSelf != someBackBtnActive) this.btnBack.gameObject.SetActive(someBackBtnActive);
        if (SingletonMonoBehaviour<SceneController>.Instance.Footer.activeSelf != someFooterActive) SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(someFooterActive);
        // Runs last, after the title, back button and footer are in place.
        someSettingAction();
    }

    #endregion

    #region PopupSetting
    /// <summary>
    /// Opens the shortage popup with a message chosen by nowGachaList.price_type; its OK goes
    /// through PopupButtonEventAlertOK.
    /// </summary>
    private void PopupSettingForAlert(Action someSettingEndAction = null)
    {
        ModalControl(true, PopupType.Alert);
        var tempDialog = GetModalScript<GachaDialogAlert>(PopupType.Alert);
        tempDialog.SettingBtnOKEvent(() => ButtonEventAcceptance(ButtonType.Alert_OK));

        switch (nowGachaList.price_type)
        {
            case "CRYSTAL":
                tempDialog.mTxtMain.SetText("ジェムが不足しています");
                break;
            case "GOLD":
                tempDialog.mTxtMain.SetText("ゴールドが不足しています");
                break;
            case "G_TICKET":
                tempDialog.mTxtMain.SetText("チケットが不足しています");
                break;
        }

        // Releases button input so the popup's OK can be pressed; nowDisplayType is left
        // unchanged.
        OtherSetting();
    }
    /// <summary>
    /// Asks whether to go to the shop; Yes leaves for the menu scene, No only closes the popup.
    /// </summary>
    private void PopupSettingForShopConfirm(Action someSettingEndAction = null)
    {
        ModalControl(true, PopupType.ShopConfirm);
        var tempDialog = GetModalScript<GachaDialogShopConfirm>(PopupType.ShopConfirm);
        tempDialog.SettingBtnYesEvent(() => ButtonEventAcceptance(ButtonType.ShopConfirm_Yes));
        tempDialog.SettingBtnNoEvent(() => ButtonEventAcceptance(ButtonType.ShopConfirm_No));
        OtherSetting();
    }
    /// <summary>
    /// Confirmation popup shown before a pull: displays the cost of the pressed button together
    /// with the currency's icon and unit.
    /// </summary>
    private void PopupSettingForGuide(Action someSettingEndAction = null)
    {
        ModalControl(true, PopupType.Guide);

        var tempDialog = GetModalScript<GachaDialogGuide>(PopupType.Guide);
        tempDialog.SettingBtnYesEvent(() => ButtonEventAcceptance(ButtonType.Guide_Yes));
        tempDialog.SettingBtnNoEvent(() => ButtonEventAcceptance(ButtonType.Guide_No));

        //金額の表記
        string tempText = string.Empty;
        // Example: TenTimes on a CRYSTAL gacha with price_10 of 3000 gives 3000 followed by the
        // gem unit; a price_type outside the three cases leaves the icons untouched and adds no
        // unit.
        if (gachaType == ButtonType.Gacha_Once) { tempText += nowGachaList.price_paid.ToString(); }
        else if (gachaType == ButtonType.Gacha_OneTimes) { tempText += nowGachaList.price.ToString(); }
        else if (gachaType == ButtonType.Gacha_TenTimes) { tempText += nowGachaList.price_10.ToString(); }

        switch (nowGachaList.price_type)
        {
            case "CRYSTAL":
                tempDialog.objGoldIcon.gameObject.SetActive(false);
                tempDialog.objCrystalIcon.gameObject.SetActive(true);
                tempDialog.objTicketIcon.gameObject.SetActive(false);
                tempText += "個";
                break;
            case "GOLD":
                tempDialog.objGoldIcon.gameObject.SetActive(true);
                tempDialog.objCrystalIcon.gameObject.SetActive(false);
                tempDialog.objTicketIcon.gameObject.SetActive(false);
                tempText += "Ｇ";
                break;
            case "G_TICKET":
                tempDialog.objGoldIcon.gameObject.SetActive(false);
                tempDialog.objCrystalIcon.gameObject.SetActive(false);
                tempDialog.objTicketIcon.gameObject.SetActive(true);
                tempText += "枚";
                break;
        }
        tempDialog.mTxtCost.SetText(tempText);


        OtherSetting();
    }
    /// <summary>
    /// Opens the card detail modal for selectCardStatus; its callback closes it or swaps it for the
    /// sell or variety modal, which are opened directly through ModalControl rather than through
    /// SettingAcceptance.
    /// </summary>
    private void PopupSettingForDetail(Action someSettingEndAction = null)
    {
        ModalControl(true, PopupType.Detail);
        var tempDialog = GetModalScript<CardDetailModal>(PopupType.Detail);
        tempDialog.Init(selectCardStatus, (buttontype, cardStatus) => {
            switch (buttontype)
            {
                case CardDetailModal.ButtonType.Close:
                    ModalControl(false, PopupType.Detail);
                    break;
                case CardDetailModal.ButtonType.OpenSell:
                    // Only the sell path takes the card passed back by the modal; level-up and
                    // craft reuse selectCardStatus as it was.
                    selectCardStatus = cardStatus;
                    ModalControl(false, PopupType.Detail);
                    ModalControl(true, PopupType.Sell);
                    var sellController = GetModalScript<CardSellModal>(PopupType.Sell);
                    sellController.Init(selectCardStatus, () => {
                        ModalControl(false, PopupType.Sell);
                    });
                    break;
                case CardDetailModal.ButtonType.OpenLevelup:
                    ModalControl(false, PopupType.Detail);
                    ModalControl(true, PopupType.Variety);
                    var levelController = GetModalScript<CardVarietyModal>(PopupType.Variety);
                    // CardVarietyModal gets true here from OpenLevelup and false below from
                    // OpenCraft; both close the same Variety modal when done.
                    levelController.Init(selectCardStatus, true, () => {
                        ModalControl(false, PopupType.Variety);
                    });
                    break;
                case CardDetailModal.ButtonType.OpenCraft:
                    ModalControl(false, PopupType.Detail);
                    ModalControl(true, PopupType.Variety);
                    //做成選択に進んだ場合
                    var craftController = GetModalScript<CardVarietyModal>(PopupType.Variety);
                    craftController.Init(selectCardStatus, false, () => {
                        ModalControl(false, PopupType.Variety);
                    });
                    break;
                default:
                    Debug.LogWarning("CardCollectionSceneManager ： PopupSettingDetail : eventNumber： Switch Case Not Found!!");
                    break;

            }
        }, false, true);

        OtherSetting();
    }

    #endregion

    #region Button Event Acceptance
    /// <summary>
    /// Single entry for all button events: looks up the handler, ignores the press while
    /// flagBtnEventRun is set, and otherwise sets the flag and runs the handler. The dictionary is
    /// rebuilt on each call, so its lambdas capture this call's someType and someParams.
    /// </summary>
    private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null)
    {
        var buttonDic = new Dictionary<ButtonType, System.Action>
        {
            { ButtonType.Common_Back, () => CommonButtonEventBack((DisplayType)someParams[0]) },
            { ButtonType.Common_CrystalGachaView, () => CommonButtonEventViewChange(DisplayType.CrysyalGacha) },
            { ButtonType.Common_LimitedGachaView, () => CommonButtonEventViewChange(DisplayType.LimitedGacha) },
            { ButtonType.Common_GoldGachaView, () => CommonButtonEventViewChange(DisplayType.GoldGacha) },
            { ButtonType.Gacha_Banner, () => DisplayButtonEventBanner((string)someParams[0]) },
            { ButtonType.Gacha_Once, () => DisplayButtonEventGachaTry(someType) },
            { ButtonType.Gacha_OneTimes, () => DisplayButtonEventGachaTry(someType) },
            { ButtonType.Gacha_TenTimes, () => DisplayButtonEventGachaTry(someType) },
            { ButtonType.SimpleResult_OK, () => DisplayButtonEventResultOk() },
            { ButtonType.MultipleResult_OK, () => DisplayButtonEventResultOk() },
            { ButtonType.Alert_OK, () => PopupButtonEventAlertOK() },
            { ButtonType.ShopConfirm_Yes, () => PopupButtonEventShopConfirmYes() },
            { ButtonType.ShopConfirm_No, () => PopupButtonEventClose(PopupType.ShopConfirm) },
            { ButtonType.Guide_Yes, () => PopupButtonEventGuideYes() },
            { ButtonType.Guide_No, () => PopupButtonEventClose(PopupType.Guide) },
            { ButtonType.Detail, () => DisplayButtonEventCardSelect((int)someParams[0]) },
            { ButtonType.EffectSkip, ()=> DisplayButtonEventEffectSkip() }
        };
        if (buttonDic.ContainsKey(someType))
        {
            if (flagBtnEventRun) { Debug.Log("GachaManagerVer3 ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!".Yellow()); return; }
            Debug.Log("GachaManagerVer3 ： ButtonEventAcceptance ： " + someType);
            // Set before the handler so anything it triggers synchronously cannot start a second
            // handler.
            flagBtnEventRun = true;
            buttonDic[someType]();
        }
        else Debug.LogWarning("GachaManagerVer3 ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
    }
    /// <summary>
    /// None leaves for the main page; any other screen is shown through a normal transition.
    /// </summary>
    private void CommonButtonEventBack(DisplayType someDisplayType)
    {
        if (someDisplayType == DisplayType.None)
        {
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE);
        }
        else
        {
            DisplayControlTransition(someDisplayType);
        }
    }
    private void CommonButtonEventViewChange(DisplayType someDisplayType)
    {
        DisplayControlTransition(someDisplayType);
    }
    /// <summary>
    /// An empty URL releases input at once; otherwise the web view opens and input is released by
    /// its close callback.
    /// </summary>
    private void DisplayButtonEventBanner(string someURL)
    {
        if (someURL != string.Empty)
        {
            // The close callback passed here is what clears flagBtnEventRun once the web view is
            // dismissed.
            var webView = ModalWindow.ModalObject(webViewModal, "Modal BG", "Modal Main", "Btn Close", () => flagBtnEventRun = false);
            webView.GetComponent<WebviewModal>().Init(
                "ガチャ情報",
                someURL,
				() => {}, //閉じた時に何もしない
                578, 720,
                0, -50
            );
        }
        else
        {
            flagBtnEventRun = false;
        }
    }
    /// <summary>
    /// Records the pressed button in gachaType, which the popups, CheckBeforeGacha, the gac1210
    /// request and the result branch read later, then opens Guide if the player can pay or Alert if
    /// not.
    /// </summary>
    private void DisplayButtonEventGachaTry(ButtonType someType)
    {
        gachaType = someType;

        if (CheckBeforeGacha())
        {
            SettingAcceptance(DisplayType.None, PopupType.Guide);
        }
        else
        {
            SettingAcceptance(DisplayType.None, PopupType.Alert);
        }
    }
    /// <summary>
    /// Looks up the player's own record of the tapped card in Usercarddata, which already holds it
    /// after UpdateUserCards in ConnectGAC1210; if no record matches, selectCardStatus becomes
    /// null.
    /// </summary>
    private void DisplayButtonEventCardSelect( int someNumber)
    {
        selectCardStatus = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(data => data.cardId == getCardStatusList[someNumber].cardId);        
        SettingAcceptance(DisplayType.None, PopupType.Detail);
    }
    /// <summary>
    /// Refetches gac1110 and rebuilds the tabs through Init, which also returns to a tab screen.
    /// </summary>
    private void DisplayButtonEventResultOk()
    {
        ConnectGAC1110(() =>
        {
            Init();
            SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
        });
    }
    /// <summary>
    /// Advances the effect state machine one step: during the trailer it jumps to the main effect;
    /// during the main effect before the card shows it forces animation 1 and reveals the card;
    /// once the card is shown it ends this card's effect and starts the next card's trailer or
    /// finishes.
    /// </summary>
    private void DisplayButtonEventEffectSkip()
    {
        // No effect is playing, so there is nothing to skip and input is simply released.
        if (effectObject == null) {
            flagBtnEventRun = false;
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.StopSE();

        if (effectType){ //アニメーション0だったら、カードを出す

            // Mirrors Update's reveal step so a skip and a natural reveal end in the same state.
            if (EffectController.GetAnimationNo(effectObject) < 1)
            {
                EffectController.SetAnimationNo(effectObject, 1);
                effectCardObjectParent.SetActive(true);
                effectCardObjectView = true;
                flagBtnEventRun = false;
                if (getCardStatusList[nowCount].rare == 4)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se114");
                }
                else
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se113b");
                }
            }
            else
            {
                EffectController.Instance.DestroyEffect(effectName);
                effectCardObjectParent.SetActive(false);
                effectCardObjectView = false;
                effectObject = null;

                // Last card reached: with ten cards this is true once nowCount is 9, that is Count
                // - 1.
                if (nowCount >= getCardStatusList.Count - 1) //ひいた数よりひいたカウントのほうが大きいとき0個目で0個引いていたら終了
                {
                    this.btnEffectSkip.gameObject.SetActive(false);
                    flagBtnEventRun = false;
                    this.btnOKForSimple.gameObject.SetActive(false);
                    // A single card shrinks from 0.75 to 0.6 over half a second before OK appears;
                    // with several cards btnOKForSimple is activated immediately.
                    if (getCardStatusList.Count == 1)
                    {
                        Go.to(simpleCardScalingFilter.transform, 0.5f, new GoTweenConfig().scale(new Vector3(0.6f, 0.6f, 1f), false).onComplete(next => { btnOKForSimple.gameObject.SetActive(true); }));
                    }
                    else
                    {
                        this.btnOKForSimple.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Moves to the next card and back to the trailer phase, with a new trailer
                    // chosen for that card's rarity.
                    nowCount++;
                    effectType = false;
                    TrailerEffectStart();
                }


            }
        }
        else {  //予告（ルーレット等）
            // Skipping the trailer destroys it and starts the main effect for the same card.
            EffectController.Instance.DestroyEffect(effectName);
            effectObject             = null;
            effectType               = true;
            MainEffectStart();
        }
    }
    /// <summary>
    /// A gold shortage only closes the alert; a crystal or ticket shortage also opens the shop
    /// confirmation.
    /// </summary>
    private void PopupButtonEventAlertOK()
    {
        if (nowDisplayType == DisplayType.GoldGacha)
        {
            PopupButtonEventClose(PopupType.Alert);
        }
        else
        {
            PopupButtonEventClose(PopupType.Alert);
            SettingAcceptance(DisplayType.None, PopupType.ShopConfirm);
        }
    }
    /// <summary>
    /// Stores a value chosen by the AgeCheck pref in mMenuDirectTransition, the same field
    /// CommonSettingViewChangeBtn compares against gacha ids, then leaves for the menu scene.
    /// </summary>
    private void PopupButtonEventShopConfirmYes()
    {
        //１８歳未満の場合ジェム購入モーダルを表示、18歳以上なら
        SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = EncryptedPlayerPrefs.GetInt("AgeCheck") == 1 ? 5 : 4;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MENU);
    }
    /// <summary>
    /// Sends the pull request; input stays blocked until the response sets up the result and the
    /// trailer.
    /// </summary>
    private void PopupButtonEventGuideYes()
    {
        ConnectGAC1210();
    }
    /// <summary>
    /// Closes the popup and releases input through OtherSetting without changing nowDisplayType.
    /// </summary>
    private void PopupButtonEventClose(PopupType somePopupType)
    {
        ModalControl(false, somePopupType);
        OtherSetting();
    }
    #endregion

    #region Connect
    /// <summary>
    /// Builds the request as node_param holding code and, for gac1210, the pull parameters, then
    /// calls NetworkManager.Connect; on success it increments QID_OR before passing the typed
    /// response on. Only gac1110 and gac1210 get a code.
    /// </summary>
    private void ConnectAcceptance<T>(ConnectionCode someConnectionCode, Action<T> someSuccessAction)
    {
        string tempCode = string.Empty;

        switch (someConnectionCode)
        {
            case ConnectionCode.gac1110:        //快適化対応：
                tempCode = "gac1110";
                break;
            case ConnectionCode.gac1210:        //快適化対応：
                tempCode = "gac1210";
                break;
            default:
                Debug.LogWarning("GachaManagerVer3 ： ConnectAcceptance ： " + someConnectionCode +  " ： Switch Case Not Found!!");
                break;
        }

        Dictionary<string, object> requestParam = new Dictionary<string, object> { { "code", tempCode } };

        if (someConnectionCode == ConnectionCode.gac1210)
        {
            RequestDataSettingGAC1210(ref requestParam);
        }

        var prm = new Dictionary<string, object>
        {
            { "node_param", requestParam }
        };
        // QID_OR is incremented before the caller's action runs, so that action already sees the
        // new value.
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<T>(someConnectionCode, prm, (T Success) =>
        {
            SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
            someSuccessAction(Success);
        }, true);
            
    }
    /// <summary>
    /// Adds the current gacha id and a pull kind: OneTimes 0, TenTimes 1, Once 2. Example: pressing
    /// TenTimes on the gold tab sends the GOLD entry's gacha_id with gacha_type 1.
    /// </summary>
    private void RequestDataSettingGAC1210(ref Dictionary<string,object> someRequestParam)
    {
        someRequestParam.Add("gacha_id", nowGachaList.gacha_id);

        int tempNum = 0;
        if (gachaType == ButtonType.Gacha_OneTimes)     tempNum = 0;
        else if (gachaType == ButtonType.Gacha_TenTimes)    tempNum = 1;
        else if(gachaType == ButtonType.Gacha_Once) tempNum = 2;
    
        someRequestParam.Add("gacha_type", tempNum);
    }

    /// <summary>
    /// Replaces the cached gacha list with the response and only then runs the callback, which
    /// reads it.
    /// </summary>
    private void ConnectGAC1110(Action someConnectEndAction)
    {
        const ConnectionCode cc = ConnectionCode.gac1110;
        
        ConnectAcceptance<NodeDataGAC1110>(cc, (NodeDataGAC1110 Success) => {
            nodeDataGac1110 = Success;
            someConnectEndAction();
        });
    }
    /// <summary>
    /// Handles a pull: turns the returned card ids into CardStatus entries, fills the single or
    /// ten-slot result screen, marks cards the player did not own before, saves the new cards, then
    /// starts the first trailer effect and closes the Guide popup.
    /// </summary>
    private void ConnectGAC1210()
    {
        const ConnectionCode cc = ConnectionCode.gac1210;

        ConnectAcceptance<NodeDataGAC1210>(cc, (NodeDataGAC1210 Success) =>
        {
            //受け取った情報を取扱しやすい形にし、精査して表示

            //ひいたカードのIDから、図鑑からカード一覧を取ってくる
            //█カードが持っている情報(フレームの色や乗っている画像)を表示する事が目的
            //█CardStatusDicは全カード情報を保持する静的メンバ
            getCardDataList.Clear();
            // From here on getCardDataList refers to the response's own list.
            getCardDataList = Success.card_list;//GetResultCardDataList取ってくる
            getCardStatusList.Clear();

            //カードそのものの(レア度レベルなど)を管理するリスト
            foreach (var gacha in getCardDataList)
            {
                // Each returned card id must exist in CardStatus.CardStatusDic; that entry's
                // card_id and the response's premiun value build the status used for images and
                // rarity.
                var tempExecelData = CardStatus.CardStatusDic[gacha.card_id];   //特定のカード情報を取っている→レア度を取りたい
                CardStatus tempcardStatus = new CardStatus(tempExecelData.card_id, 1, 0, gacha.premiun, 1, 0);
                getCardStatusList.Add(tempcardStatus);
            }

            //リザルト画面のカード生成
            //▼連発   
            if (gachaType == ButtonType.Gacha_TenTimes)
            {
                // Only TenTimes uses the multi-slot screen; Once and OneTimes both use the single
                // screen with card 0.
                int num = 0;
                foreach (var cd in cardImageForMultipleParent)
                {
                    //生成は最初だけで
                    if (!flagMultipleCreate)
                    {
                        // Clones are appended to cardImageForMultiple in slot order, so index num
                        // matches slot num on later pulls.
                        var tempCloneObject = Instantiate(this.cardImageUi);
                        tempCloneObject.transform.SetParent(cd.transform, false);
                        tempCloneObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                        tempCloneObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        cardImageForMultiple.Add(tempCloneObject);
                    }


                    // The new icon shows when the player had no card with this id before the pull;
                    // this check has to run before UpdateUserCards below, which adds the card.
                    var res = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(data => data.cardId == getCardStatusList[num].cardId);
                    if (res == null) { imgNewIconForMultiple[num].gameObject.SetActive(true); }
                    else { imgNewIconForMultiple[num].gameObject.SetActive(false); }

                    cardImageForMultiple[num].GetComponent<CardImageUI>().SetStatus(getCardStatusList[num], CARD_IMAGE_TYPE.DEFAULT);
                    num++;
                }
                flagMultipleCreate = true;
                DisplayControlTransition(DisplayType.GachaMultipleResult);
            }
            //▼単発
            else
            {
                //生成は最初だけで
                if (!flagSimpleCreate)
                {
                    // Created on the first single pull only, then reused for later pulls.
                    var tempCloneObject = Instantiate(cardImageUi);
                    tempCloneObject.transform.SetParent(cardImageForSimpleParent.transform, false);
                    tempCloneObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                    tempCloneObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    cardImageForSimple = tempCloneObject;
                }

                

                // Same before-the-save ownership check as the ten-slot case, for card 0.
                var res = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(data => data.cardId == getCardStatusList[0].cardId);
                if (res == null) { imgNewIconForSimple.gameObject.SetActive(true); }
                else { imgNewIconForSimple.gameObject.SetActive(false); }

                cardImageForSimple.GetComponent<CardImageUI>().SetStatus(getCardStatusList[0], CARD_IMAGE_TYPE.DEFAULT);
                flagSimpleCreate = true;
                DisplayControlTransition(DisplayType.GachaSimpleResult);
            }

            //カード一覧に新しくひいたカードIDが無かったら登録してSave
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(Success.user_card_data);

            // Reset before the first trailer so the effects start at card 0.
            EffectParamReset();
            TrailerEffectStart();
            // The Guide popup stays open while the request runs and is closed only here.
            ModalControl(false, PopupType.Guide);
            OtherSetting();
        });
    }

    #endregion

    /// <summary>
    /// Polls the effect's animation number each frame: during the trailer, reaching
    /// noticeEffectEndNum ends it and starts the main effect; during the main effect, reaching 1
    /// reveals the card and plays the rarity sound. Polling stops while the card is shown.
    /// </summary>
    private void Update()
    {
        if (effectCardObjectView) return;
        if (effectObject != null)
        {
            if (effectType)
            {
                // Reveal point: shows the card, stops further polling through effectCardObjectView
                // and lets the skip button take the next step.
                if (EffectController.GetAnimationNo(effectObject) == 1)
                {
                    effectCardObjectParent.SetActive(true);
                    effectCardObjectView = true;
                    flagBtnEventRun = false;
                    // Rarity 4 gets its own sound; every other rarity plays the same one.
                    if (getCardStatusList[nowCount].rare == 4)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se114");
                    }
                    else
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se113b");
                    }
                }
            }
            else
            {
                // The trailer has advanced one animation past its start, so it is replaced by the
                // main effect.
                if (EffectController.GetAnimationNo(effectObject) == noticeEffectEndNum)
                {
                    EffectController.Instance.DestroyEffect(effectName);
                    effectObject = null;
                    effectType = true;
                    MainEffectStart();
                }
            }
        }
    }

    #region ポップアップ
    /// <summary>
    /// Puts the effect state machine back at card 0 in the trailer phase.
    /// </summary>
    private void EffectParamReset()
    {
        nowCount               = 0;
        noticeEffectEndNum     = 0;
        effectType             = false;
    }
    /// <summary>
    /// Chooses a random starting animation for the trailer from a candidate set for the card's
    /// rarity and plays effectNameList[0] from that number.
    /// </summary>
    private void TrailerEffectStart()
    {
        List<int> tempEffect = new List<int>();
        // Candidates per rarity: 1 gives {0}, 2 gives {1,2}, 3 gives {0,3,4}, 4 gives {3,4,5}.
        switch (getCardStatusList[nowCount].rare)
        {
            case 1:
                tempEffect.Add(0);
                break;
            case 2:
                tempEffect.Add(1);
                tempEffect.Add(2);
                break;
            case 3:
                tempEffect.Add(0);
                tempEffect.Add(3);
                tempEffect.Add(4);
                break;
            case 4:
                tempEffect.Add(3);
                tempEffect.Add(4);
                tempEffect.Add(5);
                break;
            default:
                Debug.Log("GachaManagerVer3 : TrailerEffectStart : Switch Case Not Found!!");
                break;
        }

        // Random.Range with ints excludes the upper bound, so any candidate can be picked.
        // Example: rarity 3 gives {0,3,4}; picking index 2 gives randomNo 4 and noticeEffectEndNum
        // 5.
        int randomNo = tempEffect[UnityEngine.Random.Range(0, tempEffect.Count)];
        // The trailer ends when its animation reaches one past the starting number, which Update
        // detects.
        noticeEffectEndNum = randomNo + 1;
        // 予告演出出力
        effectName = effectNameList[0];

        // Every trailer uses effectNameList[0]; only its starting animation number varies.
        effectObject = EffectController.Instance.PlayAnimations(effectName);
        effectObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        EffectController.SetAnimationNo(effectObject, randomNo);
        this.btnEffectSkip.gameObject.SetActive(true);
        flagBtnEventRun = false;

        // SE再生
        if (getCardDataList.Count == 1)
        {
            // The sound depends on the pull size: one card plays one sound, several cards another.
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se109");
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se110");
        }
    }
    /// <summary>
    /// Loads the current card into the single reusable card image under effectCardObjectParent,
    /// hides it until the reveal, then picks the main effect from the rarity and the trailer
    /// number.
    /// </summary>
    private void MainEffectStart()
    {
        // 各レア度に対しての演出待機処理起動
        if (effectCardObjectParent.transform.childCount == 0)
        {
            // Created on first use and named so later calls can find it by that name.
            var obj = Instantiate(cardImageUi);
            obj.transform.SetParent(effectCardObjectParent.transform, false);
            obj.transform.localPosition = new Vector3(0f, 0f, 0f);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.name = "effectCardObject";
            obj.GetComponent<CardImageUI>().SetStatus(getCardStatusList[nowCount], CARD_IMAGE_TYPE.DEFAULT);
        }
        else
        {
            effectCardObjectParent.transform.Find("effectCardObject").GetComponent<CardImageUI>().SetStatus(getCardStatusList[nowCount], CARD_IMAGE_TYPE.DEFAULT);
        }
        // Hidden until Update or a skip reveals it; clearing effectCardObjectView lets Update
        // resume polling.
        effectCardObjectParent.SetActive(false);
        effectCardObjectView = false;
        this.btnEffectSkip.gameObject.SetActive(true);
        flagBtnEventRun = false;

        // Recovers the trailer's starting animation number. Continuing the example, rarity 3 with
        // trailer 4 selects effectNameList[7]; rarity 2 with trailer 2 selects index 4.
        int trailerNumber = noticeEffectEndNum - 1;

        // Each rarity lists exactly the trailer numbers TrailerEffectStart can pick for it, so
        // every trailer leads to one main effect.
        switch (getCardStatusList[nowCount].rare)
        {
            case 1:
                effectName = effectNameList[1];
                break;
            case 2:
                switch (trailerNumber)
                {
                    case 1:
                        effectName = effectNameList[2];
                        break;
                    case 2:
                        effectName = effectNameList[4];
                        break;
                    default:
                        Debug.Log("GachaManagerVer3 : MainEffectStart : Switch Case Not Found!!");
                        break;
                }
                break;
            case 3:
                switch (trailerNumber)
                {
                    case 0:
                        effectName = effectNameList[3];
                        break;
                    case 3:
                        effectName = effectNameList[5];
                        break;
                    case 4:
                        effectName = effectNameList[7];
                        break;
                    default:
                        Debug.Log("GachaManagerVer3 : MainEffectStart : Switch Case Not Found!!");
                        break;
                }
                break;
            case 4:
                switch (trailerNumber)
                {
                    case 3:
                        effectName = effectNameList[6];
                        break;
                    case 4:
                        effectName = effectNameList[8];
                        break;
                    case 5:
                        effectName = effectNameList[9];
                        break;
                    default:
                        Debug.Log("GachaManagerVer3 : MainEffectStart : Switch Case Not Found!!");
                        break;
                }
                break;
            default:
                Debug.Log("GachaManagerVer3 : MainEffectStart : Switch Case Not Found!!");
                break;
        }
        Debug.Log("GachaManagerVer3 : MainEffectStart : TrailerNumber = " + trailerNumber + " : EffectName = " + effectName);
        // The main effect starts at its own animation, and Update waits for it to reach 1 before
        // revealing the card.
        effectObject = EffectController.Instance.PlayAnimations(effectName);
        effectObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se113");
    }
    #endregion

    #region Display Tools
    /// <summary>
    /// With None it hides the current screen and then runs the action; with a type it runs the
    /// action first and then shows that screen.
    /// </summary>
    private void DisplayControlBase(DisplayType someDisplayType = DisplayType.None, Action someAction = null)
    {
        //今表示されている画面と、受け取った値が一致していたら表示OFF
        if (someDisplayType == DisplayType.None)
        {
            displayObject[(int)nowDisplayType].SetActive(false);
            if (someAction != null) someAction();
        }
        //逆に一致していなかったら、表示ON
        else
        {
            if (someAction != null) someAction();
            displayObject[(int)someDisplayType].SetActive(true);
        }
    }
    //更に画面設定まで行くバージョン
    private void DisplayControlTransition(DisplayType someDisplayType)
    {
        // Hides the current screen, then sets up and shows the new one; nowDisplayType changes
        // only when that setup ends in OtherSetting.
        DisplayControlBase(DisplayType.None, () =>
        {
            SettingAcceptance(someDisplayType);
        });
    }

    /// <summary>
    /// Opening adds the modal to createModalList under its type; Dictionary.Add throws on a type
    /// that is already open, which is caught and logged, and the entry already stored is kept.
    /// Closing removes the entry after closing the modal.
    /// </summary>
    private void ModalControl(bool someOpenOrClose, PopupType somePopupType)
    {
        int tempListNum = GetPopupListNumber(somePopupType);

        if (someOpenOrClose)
        {
            try
            {
                if (somePopupType == PopupType.Detail)
                {
                    // Detail is opened through ModalObjectLoad, all other types through
                    // ModalObject.
                    createModalList.Add(somePopupType, ModalWindow.ModalObjectLoad(popupObjectList[tempListNum], "Modal BG", "Modal Main"));
                }
                else
                {
                    createModalList.Add(somePopupType, ModalWindow.ModalObject(popupObjectList[tempListNum], "Modal BG", "Modal Main"));
                }
                
            }
            catch (Exception)
            {
                Debug.LogWarning("GachaManagerVer3 : ModalControl : Open : There Is Data Of Same Key!!".Yellow());
            }
        }
        else
        {
            // Closing a type that is not open only logs a warning.
            if (createModalList.ContainsKey(somePopupType))
            {
                ModalWindow.SetClose(createModalList[somePopupType]);
                createModalList.Remove(somePopupType);
            }
            else Debug.LogWarning("GachaManagerVer3 : ModalControl : Close : There Is Data Not Found!!".Yellow());
        }
    }

    /// <summary>
    /// Returns the open modal of that type, or null with a warning.
    /// </summary>
    private GameObject GetModalObject(PopupType somePopupType)
    {
        if (createModalList.ContainsKey(somePopupType))
        {
            return createModalList[somePopupType];
        }
        else
        {
            Debug.LogWarning("GachaManagerVer3 : GetModalObject : " + somePopupType + " : There Is Data Not Found!!".Yellow());
            return null;
        }
    }

    /// <summary>
    /// Returns component T on the open modal, or default(T) with a warning when the modal is not
    /// open or lacks the component; callers use the result right away.
    /// </summary>
    private T GetModalScript<T>(PopupType somePopupType) 
    {
        if (createModalList.ContainsKey(somePopupType))
        {
            if (createModalList[somePopupType].GetComponent<T>() != null) return createModalList[somePopupType].GetComponent<T>();
            else
            {
                Debug.LogWarning("GachaManagerVer3 : GetModalScript : " + somePopupType + " : There Is Type Not Attach!!".Yellow());
                return default(T);
            }
        }
        else
        {
            Debug.LogWarning("GachaManagerVer3 : GetModalScript : " + somePopupType + " : There Is Data Not Found!!".Yellow());
            return default(T);
        }
    }

    /// <summary>
    /// Final step of every screen and popup setup: records the screen if one is given, marks setup
    /// as done for SceneStart and releases button input.
    /// </summary>
    private void OtherSetting(DisplayType someDisplayType = DisplayType.None)
    {
        if (someDisplayType != DisplayType.None) { nowDisplayType = someDisplayType; }
        flagDisplaySetup = true;

        //※ボタン入力系の処理は忘れずここで行うこと
        //イベントの中で処理を描いても良いが、単独の関数にして疎かにしない事
        flagBtnEventRun = false;

    }
    /// <summary>
    /// Maps a popup type to its prefab index in popupObjectList; an unlisted type logs a warning
    /// and returns 0.
    /// </summary>
    private int GetPopupListNumber(PopupType somePopupType)
    {
        int tempNum = 0;

        switch (somePopupType)
        {
            case PopupType.Alert:
                tempNum = 0;
                break;

            case PopupType.ShopConfirm:
                tempNum = 1;
                break;
            case PopupType.Guide:
                tempNum = 2;
                break;
            case PopupType.Detail:
                tempNum = 3;
                break;

            case PopupType.Sell:
                tempNum = 4;
                break;
            case PopupType.Variety:
                tempNum = 5;
                break;
            default:
                Debug.LogWarning("GachaManagerVer3 ： GetPopupListNumber ： " + somePopupType + " ： Switch Case Not Found!!");
                break;

        }

        return tempNum;
    }
    /// <summary>
    /// Compares the pressed button's price with the matching balance, and an equal amount is
    /// enough. For CRYSTAL, Once counts only crystal while the other pulls count crystal plus
    /// crystal_free: with crystal 50, crystal_free 100 and a price of 100, Once fails and OneTimes
    /// passes.
    /// </summary>
    private bool CheckBeforeGacha()
    {
        int tempPrice = 0;

        if (gachaType == ButtonType.Gacha_Once) { tempPrice = nowGachaList.price_paid; }
        else if (gachaType == ButtonType.Gacha_OneTimes) { tempPrice = nowGachaList.price; }
        else if (gachaType == ButtonType.Gacha_TenTimes) { tempPrice = nowGachaList.price_10; }

        int tempResourceCount = 0;

        switch (nowGachaList.price_type)
        {
            case "CRYSTAL":
                if (gachaType == ButtonType.Gacha_Once)
                {
                    tempResourceCount = SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal;
                }
                else
                {
                    tempResourceCount = SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free;
                }
                break;
            case "GOLD":
                tempResourceCount = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold;
                break;
            case "G_TICKET":
                tempResourceCount = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gacha_ticket;
                break;
        }

        if (tempResourceCount >= tempPrice) return true;
        else return false;
    }
    #endregion
}
