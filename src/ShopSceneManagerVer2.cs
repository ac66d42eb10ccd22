/*
 * Runs the shop scene. On start it asks the server for the player's age and monthly purchase
 * figures, wires the header buttons, and opens the screen picked by
 * UserData.Instance.mMenuDirectTransition. The header buttons switch between the gem, gold,
 * special, deck, item, trade and age-check screens. Every screen switch goes through Slide, which
 * tweens the old screen out and the new one in. Two shared flags gate the flow: flagBtnEventRun
 * makes ButtonAdd handlers drop clicks, and flagDisplaySetup holds the slide-in until the new
 * screen's content is ready. Screen loaders fetch data through ConnectAcceptance, which builds its
 * request parameters from fields such as specialShopBaseData, selectSpecialShopItemData,
 * tradeCount, year and month, so callers set those fields before each request. Purchases and
 * exchanges open one- or two-button modals whose buttons are rewired with ButtonAdd.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using PrideTor;
using System.Net.Mail;
using UnityEngine.EventSystems;
using UniRx;
using EvraNix;

public class ShopSceneManagerVer2 : SceneRoot
{
    [SerializeField, Header("ショップメイン画面")]
    private GameObject ShopMainDisplay;

    /// <summary>
    /// Horizontal strip of shop icons in the header. ShopDisplayInit disables its scrolling when
    /// five or fewer icons are active; with more, it drives the arrow hints through ArrowSwitch.
    /// </summary>
    [SerializeField, Header("ショップHeader")] private ScrollRect headerIconScroll;

    /// <summary>
    /// Holds leftArrow and rightArrow. It is shown only while the header strip has more than five
    /// active icons.
    /// </summary>
    [SerializeField] private GameObject ArrowContainer;
    [SerializeField] private Image leftArrow;
    [SerializeField] private Image rightArrow;
    
    /// <summary>
    /// Re-evaluated on every read, so icons switched on or off at runtime change the arrow decision
    /// the next time it is checked.
    /// </summary>
    private int headerIconCount => GetheaderIconCount();

    /// <summary>
    /// Counts only children of the scroll content whose own activeSelf is true. Hidden icons don't
    /// count toward the five-icon threshold.
    /// </summary>
    private int GetheaderIconCount()
    {
        var count = 0;
        foreach (Transform obj in headerIconScroll.content)
        {
            if (obj.gameObject.activeSelf) count++;
        }

        return count;
    }

    /// <summary>
    /// Sub-screens moved by Slide. When one replaces another, their sibling indices decide whether
    /// the new screen enters from the right or from the left.
    /// </summary>
    [SerializeField, Header("ショップサブ画面"), Tooltip("ジェムショップ")]
    private GameObject ShopGem;

    [SerializeField, Tooltip("ゴールドショップ")] private GameObject ShopGold;

    [SerializeField, Tooltip("スペシャルショップ")]
    private GameObject ShopSpecial;

    [SerializeField, Tooltip("年齢確認画面")] private GameObject ShopAgeConfirm;

    [SerializeField, Tooltip("デッキショップ")] private GameObject ShopDeck;

    [SerializeField, Tooltip("アイテムショップ")] private GameObject ShopItem;

    [SerializeField, Tooltip("イベント交換所メイン")]
    private GameObject ShopTrade;

    [SerializeField, Header("scroll用アイテム画像")]
    private List<Sprite> itemSpriteList = new List<Sprite>();

    /// <summary>
    /// Modal prefabs. They are passed to ModalWindow.ModalObject, which returns the opened
    /// instance; its popup script is then fetched from that instance.
    /// </summary>
    [SerializeField, Header("使用モーダル")] private GameObject CommonOneBtnModal;

    [SerializeField] private GameObject CommonTwoBtnModal;

    [SerializeField] private GameObject ShopBuyModal;

    [SerializeField] private GameObject ShopRecoveryModal;

    [SerializeField] private GameObject SpecialShopModal;

    private List<string> genericString = new List<string>();

    /// <summary>
    /// Instantiated gem items split by shop_type: type 2 goes to LimitGemObj, other non-zero types
    /// to NormalGemObj, and SwitchGem hides one group. Entries from earlier rebuilds stay in these
    /// lists after their objects are destroyed, and SwitchGem's null checks skip them.
    /// </summary>
    private List<GameObject> LimitGemObj = new List<GameObject>();
    private List<GameObject> NormalGemObj = new List<GameObject>();

    private NodeDataSHP1120 specialShopDataList = new NodeDataSHP1120();
    /// <summary>
    /// Its spshop_id is added to every shp1110 request by RequestDataSetting, so each loader stores
    /// the wanted shop id here before calling ConnectAcceptance. The gold shop uses 0.
    /// </summary>
    private NodeDataSHP1120.SPShopList specialShopBaseData = new NodeDataSHP1120.SPShopList();

    /// <summary>
    /// Last shp1110 response. The gold, special, deck and trade item lists are all built from its
    /// item_list.
    /// </summary>
    private NodeDataSHP1110 specialShopMainData = new NodeDataSHP1110();
    /// <summary>
    /// Item picked for a gold purchase or an exchange. Its spshop_id and object_id go into the
    /// shp1210 request, and its names and counts fill the confirm and complete texts.
    /// </summary>
    private NodeDataSHP1110.SPShopData selectSpecialShopItemData = new NodeDataSHP1110.SPShopData();

    [SerializeField, Space(10)]
    private MenuShopDisplay MenuShopDisplay;

    private BackEventHandler BackSelect;

    [SerializeField, Space(10)] private GameObject cardImageUi;

    /// <summary>
    /// ShopBuyModalSetting buys selectProductData's store id when that field is non-null. Otherwise
    /// it buys selectItemData.product_id, so one of the two must be set before a purchase starts.
    /// </summary>
    private Product selectProductData = null;
    
    /// <summary>
    /// Server-side gem product list copied from the purchase manager after initialization and again
    /// after each completed purchase.
    /// </summary>
    private List<ShopData> shopDataList = null;
    private ShopData selectItemData = null;

    /// <summary>
    /// Birth year and month parsed by PNT1120Done and sent as the pnt1240 request fields. They are
    /// separate from the same-named locals in ShopAgeConfirmSet and CommonTwoBtnSetting.
    /// </summary>
    private int year = default(int);
    private int month = default(int);
    /// <summary>
    /// Age reported by the server. It is set by PNT1130Done and PNT1120Done and compared against 20
    /// after the age confirmation.
    /// </summary>
    private int myage = default(int);
    
    /// <summary>
    /// Null means the player's trade currency is not known yet. CreateEventItem fills it from the
    /// first listed item, and SettingTradeCommon waits on both this and selectTradePointIcon before
    /// filling the exchange header.
    /// </summary>
    private int? selectTradePoint = null;
    private Sprite selectTradePointIcon = null;
    /// <summary>
    /// Quantity multiplier for event exchanges. It is sent as "num" in shp1210 and multiplies the
    /// reward and cost shown in the modals. TradeCompleteModal puts it back to 1.
    /// </summary>
    private int tradeCount = 1;

    [SerializeField]
    private Transition transition;

    [SerializeField, Header("スライドアニメーション種類")]
    private GoEaseType SlideTypeIn;

    [SerializeField]
    private GoEaseType SlideTypeOut;

    /// <summary>
    /// Screen currently shown by Slide and the local position it rests at. Slide uses this pair to
    /// move that screen out and then put it back before the next screen enters. InitShopPage clears
    /// it so the first slide has no old screen.
    /// </summary>
    private Transform SlideObject = default(Transform);
    private Vector3 SlideObjectLocalPos = default(Vector3);

    /// <summary>
    /// True from the start of a Slide until its slide-in tween ends, and during purchases,
    /// recovery, exchanges and age confirmation. ButtonAdd handlers ignore clicks while it is set.
    /// </summary>
    private bool flagBtnEventRun = false;
    /// <summary>
    /// Each screen loader sets this false before it fetches; DisplaySettingAfter,
    /// CreateGemButtonItem or the IAP failure path set it true. Slide waits for it before sliding
    /// the new screen in, and SceneStart waits for it before finishing.
    /// </summary>
    private bool flagDisplaySetup = false;
    /// <summary>
    /// ConnectAcceptance runs success callbacks only while this is false, its starting value.
    /// </summary>
    private bool flagShopInit = false;
    /// <summary>
    /// PNT1130 response. It is null while the request is pending, and SceneStart and PNT1120Done
    /// wait on it becoming non-null.
    /// </summary>
    private NodeDataPNT1130 ageInfo = null;
    /// <summary>
    /// True once the server reports an age other than -1. Until then, opening the gem shop leads to
    /// the age check instead.
    /// </summary>
    private bool ageComplete = false;

    /// <summary>
    /// CreateGemButtonItem sets this to true when any shop_type 2 entry exists; this class only
    /// ever sets it to true.
    /// </summary>
    private bool flagLimitGem = false;

    /// <summary>
    /// Shared header back button. Each screen replaces its click handler through ButtonAdd, so the
    /// latest screen to register decides where Back goes.
    /// </summary>
    private Button BackBtn => Header.Instance.BackButton;
    private event Action OldBtnAction;

    private delegate IEnumerator BackEventHandler();

    /// <summary>
    /// Copies the delegate to a local first, so the null check and the call use the same value.
    /// </summary>
    private void OnBackSelect()
    {
        BackEventHandler tmp = BackSelect;
        if (tmp != null)
        {
            StartCoroutine(tmp());
        }
    }

    /// <summary>
    /// Sibling index of the screen currently shown. It is read only after Slide has checked that
    /// SlideObject is non-null.
    /// </summary>
    private int pastSlideIndex => SlideObject.GetSiblingIndex();

    /// <summary>
    /// The scene waits twice: first for the age response, so the first screen can choose between
    /// the gem shop and the age check, then for the first screen to report its content ready.
    /// </summary>
    public override IEnumerator SceneStart()
    {
        // Sets the footer to its menu layout and sets flagFooterButtonStop, which
        // ShopBuyModalSetting's handlers clear again after a purchase.
        SceneController.Instance.Footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Menu);
        SceneController.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop = true;
        Header.Instance.SettingTitleView("ショップ");

        //PNT1130(ハコスコ画面用)
        PNT1130Done();
        //ageInfoがnullでなければ次の処理
        yield return new WaitUntil(() => ageInfo != null);

        // Runs only after ageInfo arrives, because InitShopPage and the gem button branch on
        // ageComplete, which the PNT1130 callback sets.
        ShopDisplayInit();
        PerticleEffectController.Instance.PlayPerticleEffect("BluePageEffect");

        //flagDisplaySetupがtrueであれば次の処理
        while (!flagDisplaySetup) yield return null;
    }

    public override IEnumerator SceneEnd()
    {
        yield return null;
    }

#region 遷移

    /// <summary>
    /// Fade wrappers around the scene transition. The completion callback is empty, so only the
    /// given action runs.
    /// </summary>
    void Transition(Action action)
    {
        transition.Fade(action, () => { });
    }

    void Transition(IEnumerator action)
    {
        transition.Fade(action, () => { });
    }

    /// <summary>
    /// Starts Slide as a coroutine. New screens slide in over 0.3 seconds by default. startOldOut
    /// leaves the outgoing screen active after it has moved away.
    /// </summary>
    void SlideTransition(Transform display, Action startAction = null, Action endAction = null,
                         float duration = 0.3f, bool startOldOut = false)
    {
        StartCoroutine(Slide(display, duration, startAction, endAction, startOldOut));
    }

    /// <summary>
    /// Moves the current screen out and the new one in along x, with 1000 units of travel. Between
    /// the two moves it runs startAction, which is where screen loaders start their coroutines. The
    /// slide-in is held until the new screen is parked off-screen and flagDisplaySetup is true.
    /// </summary>
    IEnumerator Slide(Transform display, float duration, Action startAction = null, Action endAction = null,
                      bool startOldOut = false)
    {
        var originalPos = display.localPosition;
        // By default the new screen enters from the right (+1000) and the old one leaves to the
        // left (-1000).
        var startPos = new Vector3(originalPos.x + 1000f, originalPos.y);
        var endPos = new Vector3(originalPos.x - 1000f, originalPos.y);

        var wait = 0.2f;

        // Blocks every ButtonAdd handler until the slide-in tween finishes, so a second screen
        // switch can't start mid-slide.
        flagBtnEventRun = true;

        //変数「SlideObjectが」null出ない場合の処理
        if (SlideObject != null)
        {
            // If the old screen sits later among its siblings than the new one, the direction
            // flips. For example, leaving a screen at index 3 for one at index 1 sends the old
            // screen right and brings the new one in from the left.
            if (pastSlideIndex > display.GetSiblingIndex())
            {
                startPos = new Vector3(originalPos.x - 1000f, originalPos.y);
                endPos = new Vector3(originalPos.x + 1000f, originalPos.y);
            }

            // On completion the tween hides every child of ShopMainDisplay and then sets the old
            // screen active only when startOldOut is true.
            var oldOut = new GoTween(SlideObject, wait,
                                     new GoTweenConfig().setEaseType(SlideTypeOut).localPosition(endPos, false),
                                     tweenEnd => {
                                         DisableChildObject(ShopMainDisplay);
                                         SlideObject.gameObject.SetActive(startOldOut);
                                     });
            Go.addTween(oldOut);

            // Waits for the old screen to reach endPos, then restores its resting position so it
            // can slide in from there next time.
            yield return new WaitUntil(() => SlideObject.localPosition == endPos);
            SlideObject.localPosition = SlideObjectLocalPos;
        }

        // Loader coroutines started here run up to their first yield at once, so they set
        // flagDisplaySetup to false before the slide-out below can set it back to true.
        if (startAction != null) startAction();

        // Moves the new screen to endPos over 0.2 seconds first. On completion it is activated and
        // jumped to startPos, the entering side. For every screen except ShopGem,
        // DisplaySettingAfter then marks the screen ready; the gem screen waits for
        // CreateGemButtonItem or the IAP failure callback instead.
        var slideOut = new GoTween(display, wait,
                                   new GoTweenConfig()
                                       .setEaseType(SlideTypeOut)
                                       .localPosition(endPos, false),
                                   tweenEnd => {
                                       display.gameObject.SetActive(true);
                                       display.localPosition = startPos;

                                       if (SlideObject != null) SlideObject = null;

                                       if (display.gameObject != ShopGem)
                                           DisplaySettingAfter(display.gameObject);
                                   });

        // On completion this records the new screen as SlideObject with its resting position and
        // releases flagBtnEventRun, so buttons work again only once the screen is fully in place.
        var slideIn = new GoTween(display, duration,
                                  new GoTweenConfig()
                                      .setEaseType(SlideTypeIn)
                                      .localPosition(originalPos, false),
                                  tweenEnd => {
                                      if (endAction != null) endAction();

                                      SlideObject = display;
                                      SlideObjectLocalPos = display.localPosition;
                                      flagBtnEventRun = false;
                                  });

        Go.addTween(slideOut);
        // Both conditions are needed: the screen must be parked at startPos, and its content must
        // be ready, before the slide-in begins.
        yield return new WaitUntil(() => display.localPosition == startPos && flagDisplaySetup);
        Go.addTween(slideIn);
        yield break;
    }

    void Wait(bool action, Action startAction = null, Action endAction = null) =>
        StartCoroutine(WaitAction(action, startAction, endAction));

    IEnumerator WaitAction(bool action, Action startAction = null, Action endAction = null)
    {
        if (startAction != null) startAction();
        yield return new WaitUntil(() => action);
        if (endAction != null) endAction();
        yield break;
    }

#endregion

#region ManagerInit

    /// <summary>
    /// Opens the first screen from the direct-transition code. Codes 0 and 1 open the gem shop or,
    /// before an age is registered, the age check; 2 opens gold; 7 opens the trade screen; any
    /// other value opens the gem shop directly.
    /// </summary>
    private void InitShopPage()
    {
        SlideObject = null;

        switch (UserData.Instance.mMenuDirectTransition)
        {
            case 0:
                if (ageComplete)
                    ShopGemSetting();
                else
                    ShopAgeConfirmSetting();
                break;
            case 1:
                if (ageComplete)
                    ShopGemSetting();
                else
                    ShopAgeConfirmSetting();
                break;
            case 2:
                ShopGoldSetting();
                break;
            case 7:
                ShopTradeSetting();
                break;

            default:
                ShopGemSetting();
                break;
        }

        // Resets the code so a later entry without a new request falls back to case 0.
        UserData.Instance.mMenuDirectTransition = 0;
    }

    /// <summary>
    /// Wires the seven header shop buttons and the arrow hints, then opens the first screen through
    /// InitShopPage. Every header handler also hides shopAttensionObj.
    /// </summary>
    void ShopDisplayInit()
    {
        var scene = MenuShopDisplay;
        scene.flagInit = true;

        scene.shopAttensionObj.SetActive(false);

        // The gem button checks ageComplete on each click, so once an age has been registered it
        // goes straight to the gem shop.
        ButtonAdd(scene.btnGotoGemShop, () => {
            if (ageComplete)
                ShopGemSetting();
            else
                ShopAgeConfirmSetting();

            scene.shopAttensionObj.SetActive(false);
        });

        ButtonAdd(scene.btnGotoGoldShop, () => {
            ShopGoldSetting();
            scene.shopAttensionObj.SetActive(false);
        });
        ButtonAdd(scene.btnGotoSpecialShop, () => {
            ShopSpecialSetting();
            scene.shopAttensionObj.SetActive(false);
        });
        ButtonAdd(scene.btnRecoveryAction, () => {
            ShopRecoverySetting();
            scene.shopAttensionObj.SetActive(false);
        });
        ButtonAdd(scene.btnGotoEventShop, () => {
            ShopTradeSetting();
            scene.shopAttensionObj.SetActive(false);
        });
        ButtonAdd(scene.btnGotoDeckShop, () => {
            ShopDeckSetting();
            scene.shopAttensionObj.SetActive(false);
        });
        ButtonAdd(scene.btnGotoItemShop, () => {
            ShopItemSetting();
            scene.shopAttensionObj.SetActive(false);
        });

        BackBtn.gameObject.SetActive(true);
        // Five or fewer active icons fit without scrolling, so the arrows are hidden and the
        // ScrollRect is disabled. With more, ArrowSwitch updates the arrows on every scroll
        // change.
        if (headerIconCount <= 5)
        {
            ArrowContainer.SetActive(false);
            headerIconScroll.enabled = false;
        }
        else
        {
            ArrowContainer.SetActive(true);
            headerIconScroll.onValueChanged.AddListener(ArrowSwitch);
        }
        
        InitShopPage();
    }

    /// <summary>
    /// Slides the gem screen in and starts ShopGemSet as the slide's start action. The slide-in
    /// waits for the IAP setup to finish.
    /// </summary>
    void ShopGemSetting()
    {
        SlideTransition(ShopGem.transform, () => {
            StartCoroutine(ShopGemSet());
        });
    }

    /// <summary>
    /// Initializes in-app purchasing and builds the gem lists on success. flagDisplaySetup goes
    /// true either inside CreateGemButtonItem or in the failure callback, and both the slide and
    /// this coroutine wait for it.
    /// </summary>
    IEnumerator ShopGemSet()
    {
        flagDisplaySetup = false;

        GetScript<ShopGemDisplay>(ShopGem).GemDisplayInit();
        Header.Instance.SettingTitleView("ジェム購入");
        // The first callback handles success with the store's product list; the second handles
        // failure.
        ZalrovelPurchaseManager.Instance.Initialize(productList => {
                                                    Debug.Log(
                                                           "MenuSceneManager : ShopGemDisplaySetting : Unity IAP Initialize : Success");

                                                    shopDataList = ZalrovelPurchaseManager.Instance.shopDataList;
                                                    CreateShopGemScrollItem(productList, shopDataList);
                                                    // Sets flagDisplaySetup when given a non-null list,
                                                    // which releases the waiting slide.
                                                    CreateGemButtonItem(shopDataList);
                                                    Debug.Log(
                                                           "MenuSceneManager : ShopGemDisplaySetting : CreateShopGemScrollItem");
                                                    // Back from the gem top screen leaves the shop
                                                    // scene. The limited and normal sub-lists change
                                                    // Back to return here instead.
                                                    ButtonAdd(BackBtn, () => {
                                                        SceneController.Instance.BackScene();
                                                    });
                                                    Debug.Log(
                                                           "MenuSceneManager : ShopGemDisplaySetting : DisplaySettingAfter");

                                                    // Reports a content-view event for the gem shop to
                                                    // the tracking helper.
                                                    AppsFlyerTracking.TrackContentViewEvent(0, string.Empty,
                                                     "gem_shop", string.Empty);
                                                }, () => {
                                                    Debug.Log(
                                                           "MenuSceneManager : ShopGemDisplaySetting : Unity IAP Initialize : Failure");
                                                    Debug.Log(
                                                           "MenuSceneManager : ShopGemDisplaySetting : CreateShopGemScrollItem");
                                                    Debug.Log(
                                                           "MenuSceneManager : ShopGemDisplaySetting : DisplaySettingAfter");
                                                    // On failure, only the ready flag is set, so the
                                                    // slide completes and shows the gem screen without
                                                    // items.
                                                    flagDisplaySetup = true;
                                                });

        yield return new WaitUntil(() => flagDisplaySetup);
    }

    /// <summary>
    /// The back handler is registered right away, before the gold list has loaded.
    /// </summary>
    void ShopGoldSetting()
    {
        SlideTransition(ShopGold.transform, () => {
            StartCoroutine(ShopGoldSet());
        });
        ButtonAdd(BackBtn, () => {
            SceneController.Instance.BackScene();
        });
    }

    /// <summary>
    /// Uses shop id 0 for the shp1110 request, then rebuilds the gold list from the response. The
    /// ready flag is set by Slide's DisplaySettingAfter, not by this coroutine.
    /// </summary>
    IEnumerator ShopGoldSet()
    {
        flagDisplaySetup = false;

        Header.Instance.SettingTitleView("ゴールド購入");
        specialShopBaseData.spshop_id = 0;
        ConnectAcceptance<NodeDataSHP1110>(ConnectionCode.shp1110, success => {
            UserData.Instance.UpdateUserItems(success.user_item_data);
            specialShopMainData = success;
            CreateShopGoldScrollItem();
        });

        yield return new WaitUntil(() => flagDisplaySetup);
    }

    void ShopSpecialSetting()
    {
        SlideTransition(ShopSpecial.transform, () => {
            StartCoroutine(ShopSpSet());
        });
        ButtonAdd(BackBtn, () => {
            SceneController.Instance.BackScene();
        });
    }

    /// <summary>
    /// Starts the main special-shop setup and finishes once the slide has released flagBtnEventRun.
    /// </summary>
    IEnumerator ShopSpSet()
    {
        StartCoroutine(ShopSpMainSet());
        yield return new WaitUntil(() => flagBtnEventRun == false);
    }

    /// <summary>
    /// Clears and rebuilds the special-shop main list from shp1120, adding one entry per shop.
    /// flagDisplaySetup is set false here and set true again by DisplaySettingAfter when the
    /// slide-out parks the screen.
    /// </summary>
    IEnumerator ShopSpMainSet()
    {
        flagDisplaySetup = false;

        MenuShopSpecialDisplay display = GetScript<MenuShopSpecialDisplay>(ShopSpecial);

        DeleteChildObject(display.main);

        display.SetSpShopMain();

        // The screen is activated in Slide's slide-out callback, so the request is only sent once
        // the screen is visible.
        yield return new WaitUntil(() => display.gameObject.activeSelf);


        ConnectAcceptance<NodeDataSHP1120>(ConnectionCode.shp1120, success => {
            UserData.Instance.UpdateUserItems(success.user_item_data);

            foreach (var data in success.shop_list)
            {
                // Clicking a shop slides the same ShopSpecial transform out and back in, in sub
                // mode. Clicks during a running slide are ignored.
                display.InitSPShopMain(data, () => {
                    if (flagBtnEventRun == false)
                    {
                        SlideTransition(ShopSpecial.transform, () => {
                            StartCoroutine(ShopSpCommonSetting(data.spshop_id));
                        });
                    }
                });
            }
        });
    }

    /// <summary>
    /// Loads one special shop's items. The shop id must be stored before the shp1110 request
    /// because RequestDataSetting reads it from specialShopBaseData.
    /// </summary>
    IEnumerator ShopSpCommonSetting(int shopId)
    {
        flagDisplaySetup = false;

        specialShopBaseData.spshop_id = shopId;
        MenuShopSpecialDisplay display = GetScript<MenuShopSpecialDisplay>(ShopSpecial);

        ConnectAcceptance<NodeDataSHP1110>(ConnectionCode.shp1110, success => {
            UserData.Instance.UpdateUserItems(success.user_item_data);
            specialShopMainData = success;
            Header.Instance.SettingTitleView("スペシャルショップ");
            CreateShopSpecialScrollItem();
        });

        // Back from a single shop returns to the special-shop list rather than leaving the scene.
        ButtonAdd(BackBtn, () => {
            ShopSpecialSetting();
        });

        // Switches the display to its sub layout only after the screen is marked ready.
        yield return new WaitUntil(() => flagDisplaySetup);
        display.SettingSPShopSub();
        yield break;
    }
    
    /// <summary>
    /// Slides the deck screen in and loads its items in ShopDeckSet.
    /// </summary>
    void ShopDeckSetting()
    {
        SlideTransition(ShopDeck.transform, () => {
            StartCoroutine(ShopDeckSet());
        });
    }

    /// <summary>
    /// Does not reset flagDisplaySetup or specialShopBaseData. The shp1110 request sends whatever
    /// spshop_id was last stored, and the wait passes as soon as the flag is true.
    /// </summary>
    IEnumerator ShopDeckSet()
    {
        
        ConnectAcceptance<NodeDataSHP1110>(ConnectionCode.shp1110, success => {
            UserData.Instance.UpdateUserItems(success.user_item_data);
            specialShopMainData = success;
            Header.Instance.SettingTitleView($"デッキショップ");
            CreateDeckShopScrollItem();
        });

        yield return new WaitUntil(() => flagDisplaySetup);
    }
    /// <summary>
    /// Slides the trade list in. Back from the list leaves the scene.
    /// </summary>
    void ShopTradeSetting()
    {
        SlideTransition(ShopTrade.transform, () => {
            StartCoroutine(ShopTradeSet());
        });
        ButtonAdd(BackBtn, () => {
            SceneController.Instance.BackScene();
        });
    }

    /// <summary>
    /// Clears both trade lists, then adds one event button per shop from shp1120. Each button
    /// slides the same trade screen into that event's detail.
    /// </summary>
    IEnumerator ShopTradeSet()
    {
        flagDisplaySetup = false;

        TradeInit();

        ConnectAcceptance<NodeDataSHP1120>(ConnectionCode.shp1120, success => {
            foreach (var data in success.shop_list)
            {
                Debug.Log(data.spshop_id);
                CreateEventButton(data, () => {
                    SlideTransition(ShopTrade.transform, () => {
                        StartCoroutine(SettingTradeCommon(data));
                    });
                });
            }
        });

        yield return new WaitUntil(() => flagDisplaySetup);
    }

    /// <summary>
    /// Loads one event's exchange items and then fills the header with the player's point count,
    /// icon, banner, title and exchange period. The point and icon fields are cleared first so the
    /// wait below only passes once this event's items have filled them.
    /// </summary>
    private IEnumerator SettingTradeCommon(NodeDataSHP1120.SPShopList spshopData)
    {
        selectTradePoint = null;
        selectTradePointIcon = null;
        flagDisplaySetup = false;

        ShopTradeDisplay display = ShopTrade.GetComponent<ShopTradeDisplay>();
        // Must be set before the shp1110 request, which takes its spshop_id from here.
        specialShopBaseData.spshop_id = spshopData.spshop_id;
        ConnectAcceptance<NodeDataSHP1110>(ConnectionCode.shp1110, success => {
            UserData.Instance.UpdateUserItems(success.user_item_data);
            specialShopMainData = success;
            Header.Instance.SettingTitleView($"{specialShopBaseData.name}交換所");
            display.EventTradeMain.gameObject.SetActive(false);
            display.EventTradeCommon.gameObject.SetActive(true);
            CreateEventItem(specialShopMainData);
        });

        var common = GetScript<TradeCommonDisplay>(display.EventTradeCommon);
        // open_data and close_data are Unix times and are converted to DateTime for the period
        // text.
        DateTime limitF = UnixTime.FromUnixTime(spshopData.open_data); 
        DateTime limitE = UnixTime.FromUnixTime(spshopData.close_data);
        // CreateEventItem fills these from the first item of the response. With an empty item list
        // nothing sets them, and the coroutine keeps waiting here.
        yield return new WaitUntil(() => selectTradePoint != null && selectTradePointIcon != null);
        int? eventPoint = selectTradePoint;
        Sprite eventIcon = selectTradePointIcon;
        common.eventPointTxt.SetText(eventPoint.ToString());
        common.eventIconImg.sprite = eventIcon;
        LoadTextureSetRaw(common.eventBGImg, spshopData.banner_web_id);
        common.eventTitleTxt.SetText("{0}交換所",spshopData.name);
        common.eventLimitTxt.SetText("交換期間:{0}~{1}", HexColorChange.GetDataTime(limitF), HexColorChange.GetDataTime(limitE));
        // Back from an event's detail returns to the trade list.
        ButtonAdd(BackBtn, () => {
            ShopTradeSetting();
        });

        yield return new WaitUntil(() => flagDisplaySetup);
    }

    /// <summary>
    /// Shows the trade list layout, hides the detail layout, and clears both scroll contents before
    /// they are rebuilt.
    /// </summary>
    void TradeInit()
    {
        ShopTradeDisplay display = ShopTrade.GetComponent<ShopTradeDisplay>();
        TradeCommonDisplay common = GetScript<TradeCommonDisplay>(display.EventTradeCommon);
        TradeMainDisplay main = GetScript<TradeMainDisplay>(display.EventTradeMain);
        Header.Instance.SettingTitleView("交換所");
        display.EventTradeMain.gameObject.SetActive(true);
        display.EventTradeCommon.gameObject.SetActive(false);
        // Destroy takes effect at the end of the frame, so the old children are still present
        // until then.
        DeleteChildObject(common.objScrollContent);
        DeleteChildObject(main.objScrollContent);
    }

    /// <summary>
    /// Slides the item shop in. It only sets the title; its ready flag comes from
    /// DisplaySettingAfter during the slide.
    /// </summary>
    void ShopItemSetting()
    {
        SlideTransition(ShopItem.transform, () => {
            StartCoroutine(ShopItemSet());
        });
        ButtonAdd(BackBtn, () => {
            SceneController.Instance.BackScene();
        });
    }

    IEnumerator ShopItemSet()
    {
        flagDisplaySetup = false;

        Header.Instance.SettingTitleView("アイテムショップ");

        yield return new WaitUntil(() => flagDisplaySetup);
    }

    /// <summary>
    /// Opens the LP recovery modal, showing gems before and after (a cost of 5) and LP before and
    /// after. OK sends the recovery request and Cancel closes.
    /// </summary>
    void ShopRecoverySetting()
    {
        var modal = ModalWindow.ModalObject(
            ShopRecoveryModal, "Modal BG", "Modal Main"
          , "Btn Close");

        var scene = GetScript<MenuShopRecoveryPopup>(modal);
        ButtonAdd(scene.btnCancel, () => {
            ModalWindow.SetClose(modal);
        });
        ButtonAdd(scene.btnOk, () => {
            ShopRecoveryEvent(modal);
        });
        scene.txtTitle.SetText("回復確認");
        // Paid and free gems are added together, matching how GetAlertFlag counts CRYSTAL.
        int gemNum = UserData.Instance.Nodehead.crystal + UserData.Instance.Nodehead.crystal_free;
        scene.txtGemBefore.SetText(gemNum);
        scene.txtGemAfter.SetText(gemNum - 5);
        int maxLpNum = UserData.Instance.Nodehead.action_point_max;
        // At or above max, LP stays as it is. Otherwise max is added to the current value, keeping
        // what is left: with max 50 and 20 left the preview shows 70 in colour, and with 60 left
        // it shows 60 in plain text.
        int lpNum = UserData.Instance.Nodehead.action_point >= UserData.Instance.Nodehead.action_point_max ?
                        UserData.Instance.Nodehead.action_point : UserData.Instance.Nodehead.action_point + maxLpNum;
        scene.txtLpBefore.SetText(UserData.Instance.Nodehead.action_point);
        scene.txtLpAfter.SetText(lpNum != UserData.Instance.Nodehead.action_point ? "<color=#0ed49d>{0}</color>" : "{0}", lpNum);
        scene.txtMain.SetText($"ジェムを５個消費して\nLPを全回復しますか？\n\n" +
                              $"<color=#0ed49d>※現在残っているLPは\n回復後に持ち越されます</color>");
        
        
        // Releases the click gate, because the modal's own buttons go through ButtonAdd.
        flagBtnEventRun = false;
    }

    /// <summary>
    /// Slides the age-confirmation screen in and prepares its dropdowns and OK button in
    /// ShopAgeConfirmSet.
    /// </summary>
    void ShopAgeConfirmSetting()
    {
        SlideTransition(ShopAgeConfirm.transform, () => {
            StartCoroutine(ShopAgeConfirmSet());
        });
    }

    /// <summary>
    /// Hides the other sub-screens, initializes the dropdowns, and, when the display's flagInit is
    /// not true, checks the selected year and month. An invalid value is cleared and disables OK.
    /// </summary>
    IEnumerator ShopAgeConfirmSet()
    {
        flagDisplaySetup = false;

        DisableChildObject(ShopMainDisplay);
        MenuShopAgeConfirmDisplay display = GetScript<MenuShopAgeConfirmDisplay>(ShopAgeConfirm);
        display.ShopAgeInit();

        if (display.flagInit != true)
        {
            display.flagInit = false;

            // Leaves early when either caption is empty. In that case the title and the back
            // handler below are not set.
            if (display.dropDownMonth.captionText.text == string.Empty ||
                display.dropDownYear.captionText.text == string.Empty)
                yield break;

            int year = int.Parse(display.dropDownYear.captionText.text);
            int month = int.Parse(display.dropDownMonth.captionText.text);

            // Valid years run from 1 to the year before the current one, and valid months from 1
            // to 12. int.Parse accepts only numeric captions.
            if (0 >= year || year >= DateTime.Now.Year)
                display.dropDownYear.captionText.text = string.Empty;

            if (0 >= month || month >= 13)
                display.dropDownMonth.captionText.text = string.Empty;

            // OK can be pressed only when both captions survived the checks above.
            display.btnOk.interactable =
                display.dropDownYear.captionText.text != string.Empty &&
                display.dropDownMonth.captionText.text != string.Empty
                    ? true
                    : false;

            // OK opens the confirmation modal that shows the age computed from the selection.
            ButtonAdd(display.btnOk, () => {
                CommonTwoBtnSetting("ShopAgeConfirm");
            });
        }

        Header.Instance.SettingTitleView("年齢確認");

        yield return new WaitUntil(() => flagDisplaySetup);

        ButtonAdd(BackBtn, () => {
            SceneController.Instance.BackScene();
        });
    }
#endregion
    

#region OtherFunc

    /// <summary>
    /// Clears ageInfo and requests pnt1130. In the response it stores the monthly purchase total
    /// and limit, and it sets ageComplete and the AgeCheck preference from the reported age.
    /// Waiters on ageInfo resume once it is set.
    /// </summary>
    private void PNT1130Done()
    {
        ageInfo = null;
        ConnectAcceptance<NodeDataPNT1130>(ConnectionCode.pnt1130, (NodeDataPNT1130 Success) => {
                                              ageInfo = Success;

                                              UserData.Instance.MonthTotalFee = ageInfo.age_info.total_purchase;
                                              UserData.Instance.MonthLimitFee = ageInfo.age_info.purchase_limit;
                                              // An age of -1 leaves ageComplete false, so the gem
                                              // shop entry goes to the age check.
                                              if (ageInfo.age_info.age == -1)
                                              {
                                                  ageComplete = false;
                                              }
                                              else
                                              {
                                                  ageComplete = true;
                                                  // Ages of 20 and over store AgeCheck 1; lower ages
                                                  // store 2.
                                                  if (ageInfo.age_info.age >= 20)
                                                  {
                                                      EncryptedPlayerPrefs.SetInt("AgeCheck", 1);
                                                  }
                                                  else
                                                  {
                                                      EncryptedPlayerPrefs.SetInt("AgeCheck", 2);
                                                  }

                                                  myage = ageInfo.age_info.age;
                                              }
                                          });
    }
    
    /// <summary>
    /// Replaces any runtime click listeners on btn with a single throttled handler, so rewiring a
    /// button doesn't stack handlers. When old is true the action is also stored in OldBtnAction,
    /// replacing what was there before.
    /// </summary>
    private void ButtonAdd(Button btn, Action action, bool old = false)
    {
        btn.onClick.RemoveAllListeners();
        
        //退場アニメーション時、古い(元の)画面のボタン処理を実行できないように新規画面のボタンは新しく設定するbool
        if (old)
        {
            OldBtnAction = null;
            OldBtnAction += () => {
                action();
            };
        }
        
       
        //ボタンタッチで処理する
        btn.OnClickAsObservable().TakeUntilDestroy(btn).ThrottleFirst(TimeSpan.FromSeconds(1)).Subscribe((c) => {
            // Clicks that arrive while flagBtnEventRun is set are dropped, not queued.
            // ThrottleFirst passes only the first click in each one-second window, and
            // TakeUntilDestroy ends the subscription when the button is destroyed.
            if (flagBtnEventRun)
            {
                Debug.Log($"ボタンイベント実行中か画面準備が完了していませんbtn: {flagBtnEventRun}" +
                          $"disp:{flagDisplaySetup}");
                return;
            }

            if (!flagBtnEventRun)
            {
                action();
                return;
            }
        });
    }

    /// <summary>
    /// Swaps the button's child Text and its Image colour. With loop set, it toggles between the
    /// new and original look every time seconds, through a timer tied to this component's lifetime.
    /// </summary>
    private void ChangeColorText(GameObject btn, string txt, Color32 color, double time = 2f, bool loop = false)
    {
        Text changetxt = btn.GetComponentInChildren<Text>();
        Image changecolor = btn.GetComponent<Image>();
        var change = false;
        var oldtxt = changetxt.text;
        var oldcolor = changecolor.color;
        if (loop)
        {
            Observable.Interval(TimeSpan.FromSeconds(time)).Subscribe((x) => {
                if (change)
                {
                    changetxt.SetText(oldtxt);
                    changecolor.color = oldcolor;
                    change = false;
                }
                else
                {
                    changetxt.SetText(txt);
                    changecolor.color = color;
                    change = true;
                }
            }).AddTo(this);
        }
        else
        {
            changetxt.SetText(txt);
            changecolor.color = color;
        }
    }

    /// <summary>
    /// Returns the component, or default(T) with a log when the object has none, so callers get
    /// null rather than an exception at this point.
    /// </summary>
    private T GetScript<T>(GameObject obj)
    {
        if (obj.GetComponent<T>() != null)
            return obj.GetComponent<T>();
        else
        {
            Debug.Log(obj.name + "は取得できませんでした");
            return default(T);
        }
    }

    void DisplaySettingBefore(GameObject display)
    {
    }

    /// <summary>
    /// Marks a sub-screen ready. It activates ShopMainDisplay if needed, then the screen and the
    /// back button, and sets flagDisplaySetup so Slide can start the slide-in.
    /// </summary>
    void DisplaySettingAfter(GameObject display)
    {
        //メインはゲームオブジェクトが二つあるので、ここで処理
        if (!ShopMainDisplay.activeSelf) ShopMainDisplay.SetActive(true);
       
        display.SetActive(true);
        BackBtn.gameObject.SetActive(true);
        flagDisplaySetup = true;
    }

    /// <summary>
    /// Runs beforeAction, activates the given display, then runs afterAction.
    /// </summary>
    void DisplayControllBase(GameObject display = null, Action beforeAction = null, Action afterAction = null)
    {
        if (beforeAction != null) beforeAction();
        var flag = display == null ? false : true;
        display.SetActive(flag ? true : false);
        if (afterAction != null) afterAction();
    }

    /// <summary>
    /// Rebuilds the gem list from the server shop data, using the store's product metadata for
    /// price and fallback description. Items are sorted into the limited and normal groups for
    /// SwitchGem.
    /// </summary>
    void CreateShopGemScrollItem(IEnumerable<Product> someProductList = null, List<ShopData> shopdata = null)
    {
        ShopGemDisplay display = GetScript<ShopGemDisplay>(ShopGem);
        DeleteChildObject(display.objScrollContent);
        var tokuten = string.Empty;
        if (UserData.Instance.SeventyTwo)
        {
            tokuten = "72時間限定!".Red();
        }

        if (shopdata != null)
        {
            foreach (var data in shopdata)
            {
                // shop_type 0 entries get no list item.
                if (data.shop_type == 0)
                {
                    continue;
                }
                else
                {
                    Debug.Log($"ProductID : {data.product_id} \n" +
                              $" ItemName : {data.item_name} \n" +
                              $" 制限時間 : {data.is_time_limit} \n" +
                              $" ShopType : {data.shop_type} \n" +
                              $" 残り時間 : {data.expire_time}");
                    
                    GameObject scrollItem = Instantiate(display.prefabScrollItem, display.objScrollContent.transform,
                                                        false);

                    //スクリプト取得
                    MenuShopNormalScrollItemPrefab script = GetScript<MenuShopNormalScrollItemPrefab>(scrollItem);
                    script.productShopData = data;
                    script.txtProductName.SetText(data.item_name);
                    // An empty server description falls back to the store's localized description
                    // for the same product id.
                    if (data.item_description == string.Empty)
                    {
                        
                        script.txtDetail.SetText(
                                                 ZalrovelPurchaseManager.Instance.GetProduct(data.product_id).metadata
                                                                    .localizedDescription);
                    }
                    else script.txtDetail.SetText(data.item_description);
                    
                    // The price text always comes from the store, never from the server data.
                    script.txtPrice.SetText(
                                            ZalrovelPurchaseManager.Instance.GetProduct(data.product_id).metadata
                                                               .localizedPriceString);
                    script.imgItemIcon.sprite = ItemDataManager.Instance.GetGemImage(data.num, data.product_id);
                    ButtonAdd(script.btnSelect, () => {
                        ShopBtnEventGemSelect(data);
                    });
                    scrollItem.SetActive(true);
                    var limittime = data.expire_time;

                    // shop_type 2 items form the limited group; every other shown type is normal.
                    if (data.shop_type == 2)
                    {
                        LimitGemObj.Add(scrollItem);
                    }
                    else NormalGemObj.Add(scrollItem);

                    // Starts the item's countdown toward expire_time in its limit-time text.
                    script.TimerCount(data.expire_time, script.txtLimitTime, display.ScrollView, null);
                    // A buy_limit of 0 shows no count. Otherwise the remaining purchases are
                    // shown: a limit of 3 with 1 bought shows 2.
                    script.txtLimitCount.SetText(data.buy_limit == 0

                                                     // true
                                                     ? string.Empty
                                                     // false
                                                     : "残り {0} 回", data.buy_limit - data.buy_count);
                }
            }
        }
        else
        {
            Debug.Log("ShopData : null");
        }
    }

    /// <summary>
    /// A value of 1 hides the normal items so only the limited ones stay visible; any other value
    /// hides the limited ones.
    /// </summary>
    void SwitchGem(int limit)
    {
        if (limit == 1)
        {
            foreach (var norObj in NormalGemObj)
            {
                if(norObj!=null)
                    norObj.SetActive(false);
            }
        }
        else
        {
            foreach (var limitObj in LimitGemObj)
            {
                if(limitObj!=null)
                    limitObj.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Decides whether the gem screen opens on a chooser. Without limited (shop_type 2) items the
    /// full scroll view is shown at once; with them, two buttons pick the limited or normal group.
    /// Either way flagDisplaySetup is set at the end.
    /// </summary>
    void CreateGemButtonItem(List<ShopData> shopdata = null)
    {
        ShopGemDisplay display = GetScript<ShopGemDisplay>(ShopGem);
        DeleteChildObject(display.BtnContainer);
        
        var limittext = "通常ジェム購入";
        Color32 color = HexColorChange.ToColor("#F1FFCAFF");
        Color32 bottomcolor = HexColorChange.ToColor("#62AC25FF");
        ShopData limitData = null;
        
        // A null list restarts the gem screen setup instead of building anything.
        if (shopdata == null)
        {
            ShopGemSetting();
            return;
        }

        // When several shop_type 2 entries exist, the last one supplies the timer on the limited
        // button.
        foreach (var item in shopdata)
        {
            //72時間限定ジェムshop+_type=2
            if (item.shop_type == 2)
            {
                flagLimitGem = true;
                limitData = item;
            }
        }

        if (!flagLimitGem)
        {
            //UI切り替えを行わず、通常購入shopを表示
            Debug.Log("限定販売ジェムなし");
            display.ScrollViewActive();
            flagDisplaySetup = true;
        }
        else
        {
            //UIを切り替えて使用
            Debug.Log("限定販売あり");
            display.BtnContainerActive();

            // Index 0 builds the limited button with its timer and icon; index 1 builds the normal
            // button.
            for (int i = 0; i < 2; i++)
            {
                var item = Instantiate(display.objBtnContent, display.BtnContainer.transform, false);
                GemShopBtn script = GetScript<GemShopBtn>(item);
                
                if (i == 0)
                {
                    limittext = "限定ジェム購入";
                    color = HexColorChange.ToColor("#FFE499FF");
                    bottomcolor = HexColorChange.ToColor("#FFB900FF");
                    script.LeftIcon.gameObject.SetActive(true);
                    script.LimitTimer(limitData);
                    // Slides the gem screen again, keeping only the limited items and showing the
                    // scroll view. Back then returns to the chooser instead of leaving the scene.
                    ButtonAdd(item.GetComponent<Button>(), () => {
                        SlideTransition(ShopGem.transform, () => {
                            SwitchGem(1);
                            display.ScrollViewActive();
                            ButtonAdd(BackBtn,()=> { ShopGemSetting(); }); 
                        });
                    });
                }
                else
                {
                    limittext = "通常ジェム購入";
                    color = HexColorChange.ToColor("#F1FFCAFF");
                    bottomcolor = HexColorChange.ToColor("#62AC25FF");
                    ButtonAdd(item.GetComponent<Button>(), () => {
                        SlideTransition(ShopGem.transform, () => {
                            SwitchGem(0);
                            display.ScrollViewActive();
                            ButtonAdd(BackBtn,()=> { ShopGemSetting(); }); 
                        });
                    });
                }

                script.txtColor.colorTop = color;
                script.txtColor.colorBottom = bottomcolor;
                
                script.text.SetText(limittext);
                item.SetActive(true);
            }
            flagDisplaySetup = true; 
        }
    }

    /// <summary>
    /// Rebuilds the gold list from specialShopMainData. Each item shows reward and cost, and is
    /// greyed out when the player can't pay.
    /// </summary>
    void CreateShopGoldScrollItem()
    {
        MenuShopNormalDisplay display = GetScript<MenuShopNormalDisplay>(ShopGold);
        DeleteChildObject(display.objScrollContent);
        if (specialShopMainData.item_list.Count == 0) return;

        foreach (var data in specialShopMainData.item_list)
        {
            GameObject scrollItem = Instantiate(display.prefabScrollItem, display.objScrollContent.transform, false);

            //スクリプト取得
            MenuShopNormalScrollItemPrefab script = GetScript<MenuShopNormalScrollItemPrefab>(scrollItem);
            script.shopData = data;
            script.txtProductName.SetText(
                ItemType.GetItemName(data.reward_type, data.reward_id)+ " × "+data.reward_count); // 商品名
            script.txtPrice.SetText($" × "+data.trade_count); // 価格
            script.imgItemIcon.sprite = ItemDataManager.Instance.GetGoldImage(data.reward_count);
            // The grey-out shows when GetAlertFlag is false. For example, a cost of 500 GOLD with
            // 300 held shows it.
            script.imgGrayOut.gameObject.SetActive(GetAlertFlag(data.trade_type, data.trade_id,data.trade_count) ? false : true);

            ButtonAdd(script.btnSelect, () => {
                ShopDisplayButtonEventGoldShopSelect(data);
            });
            scrollItem.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds the special-shop shelf. One shelf shows the shop name and message, and holds one
    /// item per entry of specialShopMainData.item_list. Each item's exchange button is enabled only
    /// when the player can pay.
    /// </summary>
    void CreateShopSpecialScrollItem(bool spshop = false)
    {
        MenuShopSpecialDisplay display = GetScript<MenuShopSpecialDisplay>(ShopSpecial);
        DeleteChildObject(display.objStoreShelfContent);

        // The shelf is created even for an empty item list, so the shop name and message still
        // show.
        GameObject storeScrollItem = Instantiate(display.objPrefabStoreShelf, display.objStoreShelfContent.transform,
                                                 false);
        MenuShopSpecialStoreShelf storeScript = GetScript<MenuShopSpecialStoreShelf>(storeScrollItem);
        storeScript.mTxtAdvertisement.SetText(specialShopMainData.name);
        storeScript.mTxtAttention.SetText(specialShopMainData.message); // 注目訴求
        storeScrollItem.SetActive(true);

        if (specialShopMainData.item_list.Count == 0) return;

        foreach (var itemData in specialShopMainData.item_list)
        {
            GameObject scrollItem = Instantiate(
                                                display.objPrefabScrollItem,
                                                storeScrollItem.GetComponent<MenuShopSpecialStoreShelf>()
                                                               .mScrollItemParent.transform, false);

            //スクリプト取得
            MenuShopSpecialScrollItemPrefab script = scrollItem.GetComponent<MenuShopSpecialScrollItemPrefab>();
            script.itemData = itemData;
            // CARD and non-CARD rewards both show the item parent with the reward's name, count
            // and sprite, and hide the card object.
            if (itemData.reward_type == "CARD")
            {
                script.ItemParent.SetActive(true);
                script.cardObjectParent.SetActive(false);
                script.txtItemName.SetText(
                                           ItemType.GetItemName(itemData.reward_type, itemData.reward_id) + " × "
                                                                                                          +
                                                                                                          itemData
                                                                                                              .reward_count);
                script.imgItem.sprite = GetItemSprite(itemData.reward_type, itemData.reward_id);
              
            }
            else
            {
                script.ItemParent.SetActive(true);
                script.cardObjectParent.SetActive(false);
                script.txtItemName.SetText(
                                           ItemType.GetItemName(itemData.reward_type, itemData.reward_id) + " × "
                                                                                                          +
                                                                                                          itemData
                                                                                                              .reward_count);
                script.imgItem.sprite = GetItemSprite(itemData.reward_type, itemData.reward_id);
            }

            // Only reward_status 0 gets the extra caption.
            if (itemData.reward_status == 0)
            {
                script.txtItemAttention.SetText("補足説明");
            }

            // A limit of 0 means unlimited. Otherwise the remaining count is limit minus num, so a
            // limit of 5 with 2 used shows 3.
            script.txtItemExchangeCountValue.SetText(itemData.limit==0?"無制限":$"残り {itemData.limit - itemData.num} 回");
            script.txtItemExchangeResourceName.SetText(ItemType.GetItemName(itemData.trade_type, itemData.trade_id));
            script.txtItemExchangeResourceValue.SetText(itemData.trade_count);
            // The alert shows when the player lacks the cost. In that case the button is disabled
            // and no handler is attached.
            script.objAlert.SetActive(!GetAlertFlag(itemData.trade_type, itemData.trade_id, itemData.trade_count));
            if (script.objAlert.activeSelf)
            {
                script.btnSelect.interactable = false;
            }
            else
            {
                script.btnSelect.interactable = true;
                ButtonAdd(script.btnSelect, () => {
                    ShopDisplayButtonEventSpecialShopSelect(itemData);
                });
            }


            // Greyed out only when a limit exists and nothing remains. A limit of 5 with 5 used
            // gives 0 remaining and greys the item; a limit of 0 never does.
            script.objGrayout.SetActive((itemData.limit == 0 ? 0 : itemData.limit - itemData.num > 0 ? 0 : 1) != 0);
            scrollItem.SetActive(true);
        }
    }

    /// <summary>
    /// Builds one deck entry per item. The gem, gold and ticket buttons each open their own
    /// confirmation modal.
    /// </summary>
    private void CreateDeckShopScrollItem()
    {
        ShopDeckDisplay display = GetScript<ShopDeckDisplay>(ShopDeck);
        DeleteChildObject(display.objScrollContent);

        foreach (var data in specialShopMainData.item_list)
        {
            GameObject scrollItem = Instantiate(display.prefabScrollItem, display.objScrollContent.transform, false);

            //スクリプト取得
            ShopDeckScrollItemPrefab scrollItem1 = GetScript<ShopDeckScrollItemPrefab>(scrollItem);

            ButtonAdd(scrollItem1.btnGem, () => {
                CommonTwoBtnSetting("ShopDeckBuyConfirmGem");
            });
            ButtonAdd(scrollItem1.btnGold, () => {
                CommonTwoBtnSetting("ShopDeckBuyConfirmGold");
            });
            ButtonAdd(scrollItem1.btnTicket, () => {
                CommonTwoBtnSetting("ShopDeckBuyConfirmTicket");
            });

            // The detail button passes the fixed value 201 to OnClickDetail for every entry.
            ButtonAdd(scrollItem1.btnDeckDetail,()=> { scrollItem1.OnClickDetail(201); });
            scrollItem.SetActive(true);
        }
    }

    /// <summary>
    /// Adds one event entry to the trade list. It shows the banner, the trade currency's icon and
    /// the player's holding of it, and the open period; the button runs clickAction.
    /// </summary>
    private void CreateEventButton(NodeDataSHP1120.SPShopList spdata, Action clickAction)
    {
        ShopTradeDisplay display = ShopTrade.GetComponent<ShopTradeDisplay>();
        TradeMainDisplay script = GetScript<TradeMainDisplay>(display.EventTradeMain);

        var eventBtn = Instantiate(script.prefabScrollItem, script.objScrollContent.transform, false);

        var EventScript = GetScript<GotoEventButton>(eventBtn);
        EventScript.eventNameTxt.SetText("{0}交換所", spdata.name);
        LoadTextureSetRaw(EventScript.eventBGImg, spdata.banner_web_id);
        EventScript.itemIconImg.sprite = GetItemSprite(spdata.trade_type, spdata.trade_id);
        EventScript.itemCountTxt.SetText(GetPersonItemCount(spdata.trade_type, spdata.trade_id));
        DateTime limitStart = UnixTime.FromUnixTime(spdata.open_data);
        DateTime limitEnd = UnixTime.FromUnixTime(spdata.close_data);
        EventScript.eventLimitTxt.SetText("期間 ： {0} ～ {1} ",
                                          HexColorChange.GetDataTime(limitStart),
                                          HexColorChange.GetDataTime(limitEnd));
        ButtonAdd(EventScript.eventActionBtn, () => { clickAction(); });
        eventBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds an event's exchange list. Each entry gets a quantity selector limited by the
    /// remaining count, and a grey-out that is recomputed whenever the quantity changes.
    /// </summary>
    private void CreateEventItem(NodeDataSHP1110 selectSPdata)
    {
        ShopTradeDisplay display = ShopTrade.GetComponent<ShopTradeDisplay>();
        TradeCommonDisplay common = GetScript<TradeCommonDisplay>(display.EventTradeCommon);

        DeleteChildObject(common.objScrollContent);

        if (selectSPdata.item_list.Count == 0) return;

        foreach (var data in selectSPdata.item_list)
        {
            GameObject commonItem = Instantiate(common.prefabScrollItem, common.objScrollContent.transform, false);
            var item = GetScript<TradeItemScrollPrefab>(commonItem);
            item.shopData = data;
            // Only the first item sets these, so the exchange header shows that item's trade
            // currency.
            if (selectTradePoint == null) selectTradePoint = GetPersonItemCount(data.trade_type, data.trade_id);
            if (selectTradePointIcon == null) selectTradePointIcon = GetItemSprite(data.trade_type, data.trade_id);
            Debug.LogFormat("{0},{1},{2}", data.trade_type, data.trade_id, data.trade_count);
            if (data.reward_type == "ITEM")
            {
                item.txtItemName.SetText(
                    
                    ItemType.GetItemName(data.reward_type, data.reward_id)+ " × "+ data.reward_count);
                item.txtItemPrice.SetText(
                    $"{ItemType.GetItemName(data.trade_type, data.trade_id)}"+ " × "+ data.trade_count);
                item.imgItemIcon.sprite = GetItemSprite(data.reward_type, data.reward_id);
            }
            else if (data.reward_type == "CARD")
            {
                Debug.Log(data.reward_id);
                var statusData = new CardStatus(data.reward_id, 1, 0);
                item.txtItemName.SetText( ItemType.GetItemName(data.reward_type, data.reward_id)+ " × "+ data.reward_count);
                item.txtItemPrice.SetText($"{ItemType.GetItemName(data.trade_type, data.trade_id)}"+ " × "+data.trade_count);
                item.imgItemIcon.sprite = GetItemSprite(data.reward_type, data.reward_id);
                item.CardItemInit(statusData);
            }
            else
            {
                item.txtItemName.SetText(
                    ItemType.GetItemName(data.reward_type, data.reward_id)+ " × "+data.reward_count); // 商品名
                item.txtItemPrice.SetText($"{ItemType.GetItemName(data.trade_type, data.trade_id)}"+ " × "+data.trade_count); // 価格
                item.imgItemIcon.sprite = GetItemSprite(data.reward_type, data.reward_id);
            }

            // The quantity runs from 1 up to the remaining count, or up to 99 when limit is 0
            // (unlimited).
            item.tradeCount.SetCount(1, data.limit == 0 ? 99 : data.limit - data.num);
            
            item.txtItemNum.SetText(data.limit == 0 ? string.Empty : "残り {0} 回", data.limit - data.num);
            // The initial grey-out shows when the limit is used up, or else when the player can't
            // pay for a single exchange.
            item.grayOut.SetActive(
                                   (data.limit != 0 && data.limit - data.num <= 0 ? 1 : GetAlertFlag(data.trade_type, data.trade_id, data.trade_count) ? 0 : 1) !=
                                   0);

            //Actionをセットすることによって、BuyCount増減する都度changeTxt(data)を実行して継続的に値が持続する
            item.ObservTradeCount(() => {
                // Rechecks affordability for trade_count times the chosen quantity. For example, a
                // cost of 10 at quantity 3 needs 30. When affordable, grey-out follows only the
                // used-up limit; when not, it is on.
                item.grayOut.SetActive(GetAlertFlag(data.trade_type, data.trade_id, data.trade_count * item.itemTradeCount) ? data.limit != 0 && data.limit - data.num <= 0 : true);
            });
            ButtonAdd(item.btnBuy, () => {
                EventItemSelectButton(data, item.itemTradeCount);
            });
            commonItem.SetActive(true);
        }
    }

    /// <summary>
    /// Destroys every child of parent. The destruction happens at the end of the frame.
    /// </summary>
    void DeleteChildObject(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Deactivates every direct child without destroying it.
    /// </summary>
    void DisableChildObject(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sends the chosen birth month to the server through CalculateAge and waits for ageComplete.
    /// It then shows the success modal for 20 and over, or the restriction modal otherwise, and
    /// stores AgeCheck to match.
    /// </summary>
    IEnumerator ShopDisplayButtonEventAgeConfirmOk()
    {
        flagBtnEventRun = true;
        
        CalculateAge();

        yield return new WaitUntil(() => ageComplete);

        if (myage >=20)
        {
            CommonOneBtnSetting("ShopAgeConfirmSuccess");
            EncryptedPlayerPrefs.SetInt("AgeCheck", 1);
        }
        else
        {
            //旧システム（廃止済）
            /*規制仕様
       　上限額　1ヶ月あたり　２万円
       　今回の課金金額＋当該月の既存購入額
       　　合計額が　20,000円未満
       　　　購入可能
       　　合計額が　20,000円以上
       　　　購入不可
       　　毎月１日にリセットされます。
       　リセットの仕組みは、年月の変わり目で、アカウントによって判定し、ユーザー端末は「homen/pnt/pnt1120」
       */
            //表示変更
            CommonOneBtnSetting("ShopAgeConfirmFailure");
            //おてがみしておく
            EncryptedPlayerPrefs.SetInt("AgeCheck", 2);
        }
        flagBtnEventRun = false;
    }

    /// <summary>
    /// Stores the store product and opens the purchase directly; the age lookup only writes a log
    /// line.
    /// </summary>
    void ShopDisplayButtonEventGemShopSelect(Product someProductData)
    {
        selectProductData = someProductData;
        ShopBuyModalSetting();
        //年齢取得API
        if (ageInfo != null)
        {
            int age = ageInfo.age_info.age;
            Debug.Log($"年齢：{age}");
        }

        Debug.Log(someProductData + "購入");
    }

    /// <summary>
    /// confirm_type 1 items show the one-item-only warning first, and its OK starts the purchase;
    /// other items buy at once.
    /// </summary>
    void ShopBtnEventGemSelect(ShopData spdata)
    {
        selectItemData = spdata;
        if (spdata.confirm_type == 1)
            CommonTwoBtnSetting("ShopGemBuyLimitOne");
        else
            ShopBuyModalSetting();
    }
    
    /// <summary>
    /// Stores the gold item and asks for confirmation. The purchase request is sent only from that
    /// modal's OK.
    /// </summary>
    void ShopDisplayButtonEventGoldShopSelect(NodeDataSHP1110.SPShopData someSPShopData)
    {
        selectSpecialShopItemData = someSPShopData;
        CommonTwoBtnSetting("ShopGoldBuyConfirm");
        Debug.Log(someSPShopData + "購入");
    }

    /// <summary>
    /// Stores the special item for the shp1210 request and opens the exchange confirmation.
    /// </summary>
    void ShopDisplayButtonEventSpecialShopSelect(NodeDataSHP1110.SPShopData someSPShopData)
    {
        selectSpecialShopItemData = someSPShopData;
        CommonTwoBtnSetting("ShopExchangeConfirm");
    }

    /// <summary>
    /// Sends the LP recovery request. Result 1 confirms success, 3 means LP can't be raised
    /// further, and 7 offers the gem shop. Any result releases the click gate.
    /// </summary>
    void ShopRecoveryEvent(GameObject modal = null)
    {
        ConnectAcceptance<NodeDataPNT1220>(ConnectionCode.pnt1220, success => {
                                               if (success.result == 1)
                                               {
                                                   CommonOneBtnSetting("ShopRecoveryComplete");
                                               }
                                               else if (success.result == 3)
                                               { 
                                                   CommonOneBtnSetting("ShopRecoveryUnnecessary");

                                               }
                                               else if (success.result == 7)    
                                               {
                                                   CommonTwoBtnSetting("ShopRecoveryMoveToBuy");
                                               }

                                               flagBtnEventRun = false;
                                           });
        // The recovery modal is closed right after the request is sent, without waiting for the
        // response.
        if (modal != null) ModalWindow.SetClose(modal);
    }

    /// <summary>
    /// Sends shp1210 for selectSpecialShopItemData. On success it adds one to the matching item's
    /// local num, rebuilds the shelf so counts and grey-outs update, and refreshes the footer alert
    /// icon.
    /// </summary>
    void ShopExchangeConfirm(GameObject modal)
    {
        ConnectAcceptance<NodeDataSHP1210>(ConnectionCode.shp1210, success => {
            specialShopMainData.item_list.Find(data=>data==selectSpecialShopItemData).num ++;
            CreateShopSpecialScrollItem();
            ModalWindow.SetClose(modal);
            CommonOneBtnSetting("ShopExchangeComplete");
            SceneController.Instance.Footer.GetComponent<FooterVer2>().InitMenuButtonAlertIcon();
            flagBtnEventRun = false;
        });
        
    }

    /// <summary>
    /// Sends shp1210 for the selected gold item. The completion modal then reloads the gold screen.
    /// </summary>
    void ShopGoldBuyConfirm(GameObject modal)
    {
        ConnectAcceptance<NodeDataSHP1210>(ConnectionCode.shp1210, success => {
            ModalWindow.SetClose(modal);
            CommonOneBtnSetting("ShopGoldBuyComplete");
            SceneController.Instance.Footer.GetComponent<FooterVer2>().InitMenuButtonAlertIcon();
            flagBtnEventRun = false;
        });
    }

    /// <summary>
    /// Stores the item and the chosen quantity before opening the confirm modal, because both the
    /// modal text and the shp1210 request read these fields.
    /// </summary>
    void EventItemSelectButton(NodeDataSHP1110.SPShopData spdata, int count = 1)
    {
        selectSpecialShopItemData = spdata;
        tradeCount = count;
        EventItemSelectModal();
    }

    /// <summary>
    /// Opens or closes the modal with the shared part names.
    /// </summary>
    void ModalControl(bool open, GameObject modal, bool delay)
    {
        if (open)
        {
            ModalWindow.ModalObject(modal, "Modal BG", "Modal Main"
                                  , "Btn Close");
        }
        else
        {
            ModalWindow.SetClose(modal);
        }
    }

    /// <summary>
    /// Opens the one-button modal. Every button closes it by default, then modalName's case
    /// replaces handlers and text; an unknown name keeps the defaults and logs a warning. It ends
    /// by releasing flagBtnEventRun.
    /// </summary>
    void CommonOneBtnSetting(string modalName)
    {
        GameObject modal = ModalWindow.ModalObject(CommonOneBtnModal,
                                                   "Modal BG", "Modal Main", null);

        MenuCommonOneBtnPopup script = GetScript<MenuCommonOneBtnPopup>(modal);

        // OK also re-enables the header back button unless a case below replaces the handler.
        ButtonAdd(script.btnOk, () => {
            ModalWindow.SetClose(modal);
            BackBtn.interactable = true;
        });
        ButtonAdd(script.btnClose, () => {
            ModalWindow.SetClose(modal);
        });
        ButtonAdd(script.btnCancel, () => {
            ModalWindow.SetClose(modal);
        });
        switch (modalName)
        {
            case "ShopAgeConfirmSuccess":
                script.txtTitle.SetText("設定完了");
                script.txtMain.SetText("年齢登録が完了しました");
                // Both age outcomes reload the shop scene on OK or Cancel, so the new AgeCheck
                // value and server age take effect.
                EncryptedPlayerPrefs.SetInt("AgeCheck", 1);
                ButtonAdd(script.btnOk, () => { SceneController.Instance.GotoNextScene(SceneName.SHOP, true); });
                ButtonAdd(script.btnCancel, () => { SceneController.Instance.GotoNextScene(SceneName.SHOP, true); });
                break;
            case "ShopAgeConfirmFailure":
                script.txtTitle.SetText("年齢制限");
                script.txtMain.SetText("20歳未満のユーザーは\n購入にはご両親の許可が必要です\n購入にはお許しを得てください");
                EncryptedPlayerPrefs.SetInt("AgeCheck", 2);
                ButtonAdd(script.btnOk, () => { SceneController.Instance.GotoNextScene(SceneName.SHOP, true); });
                ButtonAdd(script.btnCancel, () => { SceneController.Instance.GotoNextScene(SceneName.SHOP, true); });
                break;
            case "ShopRecoveryComplete":
                script.txtTitle.SetText("通常ジェム購入");
                script.txtMain.SetText("ジェムを５個消費して\nLPを全回復させました\n" +
                                       "※残っていたLP分も加算されています".Red());
                ButtonAdd(script.btnCancel, () => { ModalWindow.SetClose(modal); });
                break;
            case "ShopRecoveryUnnecessary":
                script.txtTitle.SetText("回復不要");
                script.txtMain.SetText("LPはこれ以上回復できません。");
                ButtonAdd(script.btnCancel, () => { ModalWindow.SetClose(modal); });
              

                break;
            // After a purchase every button reloads the shop scene.
            case "ShopBuyComplete":
                script.txtTitle.SetText("購入完了");
                script.txtMain.SetText("購入しました");
                ButtonAdd(script.btnOk, () => { SceneController.Instance.GotoNextScene(SceneName.SHOP, true); });
                ButtonAdd(script.btnClose, () => { SceneController.Instance.GotoNextScene(SceneName.SHOP, true); });
                ButtonAdd(script.btnCancel, () => { SceneController.Instance.GotoNextScene(SceneName.SHOP, true); });
                break;
            case "ShopExchangeComplete":
                script.txtTitle.SetText("交換完了");
                script.txtMain.SetText("{0}を獲得しました\n" +
                                       "※プレゼントBOXに贈られています".Red(),
                                       ItemType.GetItemName(selectSpecialShopItemData.reward_type, selectSpecialShopItemData.reward_id) + " × " + selectSpecialShopItemData.reward_count  * tradeCount );
                ButtonAdd(script.btnCancel, () => { ModalWindow.SetClose(modal); });
                break;
            case "ShopGoldBuyComplete":
                script.txtTitle.SetText("購入完了");
                script.txtMain.SetText("{0}を購入しました\n" +
                                       "※プレゼントBOXに贈られています".Red(),
                                       ItemType.GetItemName(selectSpecialShopItemData.reward_type, selectSpecialShopItemData.reward_id) + " × " + selectSpecialShopItemData.reward_count );
                // Reloads the gold screen behind the modal so the list reflects the purchase.
                ShopGoldSetting();
                ButtonAdd(script.btnCancel, () => { ModalWindow.SetClose(modal); });
                break;
            default:
                Debug.LogWarning($"MenuSceneManager ： CommonOneBtnPopupSetting ： {modalName} ： Switch Case Not Found!!");
                break;
        }
        flagBtnEventRun = false;
    }

    /// <summary>
    /// Opens the two-button modal. Cancel and close close it, and modalName's case sets the title,
    /// text and OK action.
    /// </summary>
    void CommonTwoBtnSetting(string modalName)
    {
        GameObject modal = ModalWindow.ModalObject(CommonTwoBtnModal,
                                                   "Modal BG", "Modal Main", "Btn Close");

        MenuCommonTwoBtnPopup script = GetScript<MenuCommonTwoBtnPopup>(modal);
        ButtonAdd(script.btnCancel, () => {
            ModalWindow.SetClose(modal);
        });
        ButtonAdd(script.btnClose, () => {
            ModalWindow.SetClose(modal);
        });

        switch (modalName)
        {
            case "ShopExchangeConfirm":
                script.txtTitle.SetText("交換確認");
                // Reward and cost are multiplied by tradeCount. For example, a reward of 2 and a
                // cost of 10 at quantity 3 show ×6 and ×30.
                script.txtMain.SetText("{0}を\n{1}×{2}を\n消費して交換します\nよろしいですか？",
                                       ItemType.GetItemName(selectSpecialShopItemData.reward_type, selectSpecialShopItemData.reward_id) + " × " + selectSpecialShopItemData.reward_count * tradeCount, 
                                       ItemType.GetItemName(selectSpecialShopItemData.trade_type, selectSpecialShopItemData.trade_id),
                                       selectSpecialShopItemData.trade_count  * tradeCount);
                ButtonAdd(script.btnOk, () => { ShopExchangeConfirm(modal); });
                break;
            
            case "ShopGoldBuyConfirm":
                script.txtTitle.SetText("購入確認");
                script.txtMain.SetText("{0}を\n{1}×{2}を\n消費して購入します\nよろしいですか？",
                                       ItemType.GetItemName(selectSpecialShopItemData.reward_type, selectSpecialShopItemData.reward_id) + " × " + selectSpecialShopItemData.reward_count , 
                                       ItemType.GetItemName(selectSpecialShopItemData.trade_type, selectSpecialShopItemData.trade_id),
                                       selectSpecialShopItemData.trade_count);
                ButtonAdd(script.btnOk, () => { ShopGoldBuyConfirm(modal); });
                break;
            
            case "ShopRecoveryMoveToBuy":
                script.txtTitle.SetText("ジェム不足");
                script.txtMain.SetText("回復に必要なジェムを所持していません\nジェム購入画面に遷移しますか？");
                ButtonAdd(script.btnOk, () => { ShopGemSetting(); ModalWindow.SetClose(modal); });
                break;
            case "ShopAgeConfirm":
                // Age is computed from the first day of the selected month. It starts as the
                // difference in years and drops by one when that day has not yet come this year,
                // so a birth month later in the year than today gives one less.
                MenuShopAgeConfirmDisplay ageScript = GetScript<MenuShopAgeConfirmDisplay>(ShopAgeConfirm);
                int year = int.Parse(ageScript.dropDownYear.captionText.text);
                int month = int.Parse(ageScript.dropDownMonth.captionText.text);
                DateTime birthday = DateTime.Parse(ageScript.dropDownYear.captionText.text + "/" + 
                                                   ageScript.dropDownMonth.captionText.text + "/" + "1");
                DateTime today = DateTime.Today;
                int age = today.Year - birthday.Year;
                if (birthday > today.AddYears(-age))
                {
                    age--;
                }

                script.txtTitle.SetText("年齢確認");
                script.txtMain.SetText("{0}年{1}月".Yellow()+"\n\n{2}歳でよろしいでしょうか？", year, month, age);
                ButtonAdd(script.btnOk, () => {
                    StartCoroutine(ShopDisplayButtonEventAgeConfirmOk());
                });
                break;
            
            // The three deck confirmations only close the modal on OK.
            case "ShopDeckBuyConfirmGem":
                script.txtTitle.SetText("デッキ購入確認");
                script.txtMain.SetText("ジェムを500個消費して\nデッキを購入しますか？");
                ButtonAdd(script.btnOk, () => { ModalWindow.SetClose(modal); });
                break;
            case "ShopDeckBuyConfirmGold":
                script.txtTitle.SetText("デッキ購入確認");
                script.txtMain.SetText("ゴールドを500消費して\nデッキを購入しますか？");
                ButtonAdd(script.btnOk, () => { ModalWindow.SetClose(modal);});
                break;
            case "ShopDeckBuyConfirmTicket":
                script.txtTitle.SetText("デッキ購入確認");
                script.txtMain.SetText("チケットを500枚消費して\nデッキを購入しますか？");
                ButtonAdd(script.btnOk, () => { ModalWindow.SetClose(modal);});
                break;
            case "ShopGemBuyLimitOne":
                script.txtTitle.SetText("72時間限定セール");
                script.txtMain.SetText("本セールは一品までとなります。\n" +
                                       "こちらの商品をご購入されますと、\n" +
                                       "他の72時間限定セール商品は\n" +
                                       "ご購入できなくなります");
                // OK starts the purchase of selectItemData, stored before this modal opened.
                ButtonAdd(script.btnOk, () => { ShopBuyModalSetting(); });
                ButtonAdd(script.btnClose, () => { ModalWindow.SetClose(modal); });
                break;
            default:
                Debug.LogWarning($"MenuSceneManager ： CommonTwoBtnPopupSetting ： {modalName} ： Switch Case Not Found!!");
                break;
        }
    }

    /// <summary>
    /// Buys the selected product through the purchase manager while locking buttons, the footer and
    /// the header gem flag. On success it shows the completion modal, refreshes the server product
    /// list and rebuilds the gem screen, and only then releases the locks.
    /// </summary>
    void ShopBuyModalSetting()
    {
        // selectProductData takes priority; otherwise selectItemData must be set.
        var productId = selectProductData == null ? selectItemData.product_id : selectProductData.definition.storeSpecificId;
        
        flagBtnEventRun = true;
        
        FooterVer2.Instance.flagFooterButtonStop = true;
        Header.Instance._flagGemBuy = true;
        
        ZalrovelPurchaseManager.Instance.Buy(productId, (product) =>
        {
            CommonOneBtnSetting("ShopBuyComplete");

            decimal productPrice;
            decimal.TryParse(product.metadata.localizedPriceString, out productPrice);
            
            ZalrovelPurchaseManager.Instance.ConnectGetProduct(() => {
                shopDataList = ZalrovelPurchaseManager.Instance.shopDataList;
                ShopGemSetting();
                
                FooterVer2.Instance.flagFooterButtonStop = false;
                Header.Instance._flagGemBuy = false;
                flagBtnEventRun = false;
            });
        }, (product, reason) =>
        {
            // PurchasingUnavailable and UserCancelled release every lock and stay in the shop.
            // Every other reason, including ones not listed, goes to the title scene and releases
            // the footer and header flags.
            switch (reason)
            {
                // https://docs.unity3d.com/jp/current/Manual/UnityIAPResultCodes.html
                case PurchaseFailureReason.PurchasingUnavailable:
                    flagBtnEventRun = false;
                    Header.Instance._flagGemBuy = false;
                    FooterVer2.Instance.flagFooterButtonStop = false;
                    
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                    
                    SceneController.Instance.GotoNextScene(SceneName.TITLE, true);
                    FooterVer2.Instance.flagFooterButtonStop = false;
                    Header.Instance._flagGemBuy = false;
                    
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    
                    SceneController.Instance.GotoNextScene(SceneName.TITLE, true);
                    FooterVer2.Instance.flagFooterButtonStop = false;
                    Header.Instance._flagGemBuy = false;
                    
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    
                    SceneController.Instance.GotoNextScene(SceneName.TITLE, true);
                    FooterVer2.Instance.flagFooterButtonStop = false;
                    Header.Instance._flagGemBuy = false;
                    
                    break;
                case PurchaseFailureReason.UserCancelled:
                    flagBtnEventRun = false;
                    FooterVer2.Instance.flagFooterButtonStop = false;
                    Header.Instance._flagGemBuy = false;
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    
                    SceneController.Instance.GotoNextScene(SceneName.TITLE, true);
                    FooterVer2.Instance.flagFooterButtonStop = false;
                    Header.Instance._flagGemBuy = false;
                   
                    break;
                case PurchaseFailureReason.Unknown:
                    
                    SceneController.Instance.GotoNextScene(SceneName.TITLE, true);
                    FooterVer2.Instance.flagFooterButtonStop = false;
                    Header.Instance._flagGemBuy = false;
                    
                    break;
               
                default:
                    Debug.Log("MenuSceneManager : ShopBuyPopupButtonEvent : Buy : Failure : Switch Case Not Found!!");
                    SceneController.Instance.GotoNextScene(SceneName.TITLE, true);
                    FooterVer2.Instance.flagFooterButtonStop = false;
                    Header.Instance._flagGemBuy = false;
                    break;
            }
        });
    }
#endregion

#region Modal

/// <summary>
/// Confirms an event exchange with the reward and cost multiplied by tradeCount; OK runs
/// TradeCompleteModal and closes this modal.
/// </summary>
void EventItemSelectModal()
    {

            GameObject modal = ModalWindow.ModalObject(CommonTwoBtnModal,
                                                       "Modal BG", "Modal Main", "Btn Close");

            MenuCommonTwoBtnPopup script = GetScript<MenuCommonTwoBtnPopup>(modal);
            ButtonAdd(script.btnCancel, () => {
                ModalWindow.SetClose(modal);
            });
            

            script.txtTitle.SetText("交換確認");
            script.txtMain.SetText("{0}を\n{1}×{2}を\n消費して交換します\nよろしいですか？",
                                   ItemType.GetItemName(selectSpecialShopItemData.reward_type, selectSpecialShopItemData.reward_id) + " × " + selectSpecialShopItemData.reward_count * tradeCount, 
                                   ItemType.GetItemName(selectSpecialShopItemData.trade_type, selectSpecialShopItemData.trade_id),
                                   selectSpecialShopItemData.trade_count  * tradeCount);
            ButtonAdd(script.btnOk, () => { TradeCompleteModal(); ModalWindow.SetClose(modal);
            });
           
    }

    /// <summary>
    /// Sends shp1210 with the selected item and tradeCount. On success it opens the completion
    /// modal and slides back to the trade list. Closing the modal resets tradeCount to 1.
    /// </summary>
    void TradeCompleteModal()
    {
        ConnectAcceptance<NodeDataSHP1210>(ConnectionCode.shp1210, success => {
            // The callback passed here resets tradeCount when the modal closes by its close
            // button.
            GameObject modal = ModalWindow.ModalObject(CommonOneBtnModal, "Modal BG", "Modal Main", "Btn Close"
                                , ()=>{tradeCount = 1;}
                );
            
            MenuCommonOneBtnPopup script = GetScript<MenuCommonOneBtnPopup>(modal);
            // Returns to the event list, which reloads through shp1120.
            ShopTradeSetting();
            ButtonAdd(script.btnOk, () => {
                CreateEventItem(specialShopMainData);
                ModalWindow.SetClose(modal);
                    tradeCount = 1;
            });
            ButtonAdd(script.btnCancel, () => {
                tradeCount = 1;
            });
            script.txtTitle.SetText("交換完了");
            // The text is built now, while tradeCount still holds the exchanged quantity.
            script.txtMain.SetText("{0}を獲得しました\n" +
                                   "※プレゼントBOXに贈られています".Red(),
                                   ItemType.GetItemName(selectSpecialShopItemData.reward_type, selectSpecialShopItemData.reward_id) + " × " + selectSpecialShopItemData.reward_count  * tradeCount);
        });
    }
#endregion

#region Connect

    /// <summary>
    /// Maps the connection code to its request string, adds the code-specific fields from
    /// RequestDataSetting, and sends the request. The success callback runs only while flagShopInit
    /// is false; every response increments QID_OR.
    /// </summary>
    void ConnectAcceptance<T>(ConnectionCode someConnectionCode, Action<T> someSuccessAction)
    {
        string connectCode = string.Empty;

        switch (someConnectionCode)
        {
            case ConnectionCode.gft1110:    connectCode = "gft1110";    break;
            case ConnectionCode.gft1120:    connectCode = "gft1120";    break;
            case ConnectionCode.gft1210:    connectCode = "gft1210";    break;
            case ConnectionCode.pnt1110:    connectCode = "pnt1110";    break;
            case ConnectionCode.pnt1111:    connectCode = "pnt1111";    break;
            case ConnectionCode.pnt1120:    connectCode = "pnt1120";    break;
            case ConnectionCode.pnt1130:    connectCode = "pnt1130";    break;
            case ConnectionCode.pnt1220:    connectCode = "pnt1220";    break;
            case ConnectionCode.pnt1230:    connectCode = "pnt1230";    break;
            case ConnectionCode.pnt1240:    connectCode = "pnt1240";    break;
            case ConnectionCode.shp1110:    connectCode = "shp1110";    break;
            case ConnectionCode.shp1120:    connectCode = "shp1120";    break;
            case ConnectionCode.shp1210:    connectCode = "shp1210";    break;
            case ConnectionCode.usr1220:    connectCode = "usr1220";    break;
            case ConnectionCode.usr1230:    connectCode = "usr1230";    break;
            
            // An unlisted code is sent with an empty code string after logging a warning.
            default:
                Debug.LogWarning($"MenuSceneManager ： ConnectAcceptance ： {someConnectionCode} ： Switch Case Not Found!!");
            break;
        }

        var node_param = new Dictionary<string, object>()
        {
            {"code", connectCode },
        };

        // Adds fields read from the current selection state, so callers set those fields before
        // this call.
        RequestDataSetting(someConnectionCode, ref node_param);

        var param = new Dictionary<string, object>()
        {
            {"node_param", node_param },
        };

        // The final argument to Connect is true.
        NetworkManager.Instance.Connect<T>(someConnectionCode, param, (T Success) =>
        {
            UserData.Instance.QID_OR++;
            if (!flagShopInit)
            {
                someSuccessAction(Success);
            }
        },true);
    }

    /// <summary>
    /// shp1110 adds the stored shop id. shp1210 adds the selected item's shop and object ids plus
    /// tradeCount as "num". pnt1240 adds the year and month fields. Other codes send only the code.
    /// </summary>
    void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam)
    {
        if (someConnectionCode == ConnectionCode.shp1110)
        {
            someParam.Add("spshop_id",      specialShopBaseData.spshop_id );
            return;
        }
        if (someConnectionCode == ConnectionCode.shp1210)
        {
            someParam.Add("spshop_id",      selectSpecialShopItemData.spshop_id);
            someParam.Add("object_id",      selectSpecialShopItemData.object_id);
            someParam.Add("num",            tradeCount);
            return;
        }

        if (someConnectionCode == ConnectionCode.pnt1240)
        {
            someParam.Add("year",      year);
            someParam.Add("month",      month);
            return;
        }
    }
#endregion
    /// <summary>
    /// Hides the image at once, loads the URL through the cache, and on success applies the texture
    /// with point filtering and clamping and fades it in over 0.5 seconds. On error the image stays
    /// transparent.
    /// </summary>
    IEnumerator LoadTextureCorutine(string someUrl, RawImage someRawImage)
    {
        someRawImage.CrossFadeAlpha(0, 0, true);

        yield return CachedWWWLoader.Load(someUrl, www => {
            if (string.IsNullOrEmpty(www.error))
            {
                someRawImage.texture = www.textureNonReadable;
                someRawImage.texture.filterMode = FilterMode.Point;
                someRawImage.texture.wrapMode = TextureWrapMode.Clamp;
                someRawImage.CrossFadeAlpha(1f, 0.5f, true);
            }
        });

    }

    /// <summary>
    /// Starts the birth-date request as a coroutine.
    /// </summary>
    void CalculateAge()
    {
        StartCoroutine(PNT1120Done());
    }

    /// <summary>
    /// Parses the dropdown captions into the year and month fields, sends pnt1240 with them, and on
    /// success refetches pnt1130. It then copies the server age into myage once ageInfo is
    /// non-null.
    /// </summary>
    IEnumerator PNT1120Done()
    {
        MenuShopAgeConfirmDisplay ageScript = ShopAgeConfirm.GetComponent<MenuShopAgeConfirmDisplay>();
        year = Int32.Parse(ageScript.dropDownYear.captionText.text);
        month = Int32.Parse(ageScript.dropDownMonth.captionText.text);

        ConnectAcceptance<NodeDataPNT1240>(ConnectionCode.pnt1240, (success) =>
        {
            PNT1130Done();
        });
        //ハコスコ更新用

        //ageInfoがnullでなければ次の処理
        yield return new WaitUntil(() => ageInfo != null);

        myage = ageInfo.age_info.age;
    }

    /// <summary>
    /// Shows an arrow for each direction the strip can still scroll, judged from the normalized
    /// horizontal position. If the icon count has dropped to five or fewer, it hides the arrows and
    /// removes every scroll listener.
    /// </summary>
    void ArrowSwitch(Vector2 value)
    {
        if (headerIconCount <= 5)
        {
            ArrowContainer.SetActive(false);
            headerIconScroll.onValueChanged.RemoveAllListeners();
            return;
        }

        // At 0.5 both arrows show. At 0 or below only the right arrow shows. Above 1, for example
        // in overscroll, the right arrow hides. At exactly 1.0 the right arrow keeps its previous
        // state.
        if(headerIconScroll.horizontalNormalizedPosition >= 0.0f){
            leftArrow.gameObject.SetActive(true);
        }
        if(headerIconScroll.horizontalNormalizedPosition > 1.0f){
            rightArrow.gameObject.SetActive(false);
        }
        if(headerIconScroll.horizontalNormalizedPosition < 1.0f){
            rightArrow.gameObject.SetActive(true);
        }

        if(headerIconScroll.horizontalNormalizedPosition <= 0.0f){
            rightArrow.gameObject.SetActive(true);
            leftArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Looks up the sprite for an item type and id through ItemDataManager.
    /// </summary>
    private Sprite GetItemSprite(string someItemType, int someItemId)
    {
        return ItemDataManager.Instance.GetImage(someItemType, someItemId);
    }

    /// <summary>
    /// True when the player holds at least someItemCount of the given currency or item. An unknown
    /// type, or a card or item the player doesn't own, gives false.
    /// </summary>
    private bool GetAlertFlag(string someItemType, int someItemId, int someItemCount)
    {
        switch (someItemType)
        {
            case "GOLD":
                return UserData.Instance.Nodehead.gold >= someItemCount ? true : false;
            
            case "CRAFT_POINT":
                return UserData.Instance.Nodehead.craft_point >= someItemCount ? true : false;
            
            case "C_TICKET":
                return UserData.Instance.Nodehead.challenge_ticket >= someItemCount ? true : false;
            
            case "CRYSTAL":
                // Paid and free gems count together.
                return UserData.Instance.Nodehead.crystal + UserData.Instance.Nodehead.crystal_free>= someItemCount ? true : false;

            case "CRYSTAL_SHARD":
                return UserData.Instance.Nodehead.crystal_shard >= someItemCount ? true : false;

            // Cards are matched by cardId and items by item_id; the held num is compared with the
            // cost.
            case "CARD":
                bool flag = false;
                if (UserData.Instance.Usercarddata.Find(data => data.cardId == someItemId) == null)
                {
                     flag = false ;
                }
                else
                {
                    flag = UserData.Instance.Usercarddata.Find(data => data.cardId == someItemId).num >= someItemCount ? true : false ;

                }

                return flag;
            
            case "ITEM":
                bool flagItem = false;
                if (UserData.Instance.Useritemdata.Find(data => data.item_id == someItemId) == null)
                {
                    Debug.Log(ItemType.GetItemName(someItemType,someItemId));
                    flagItem = false ;
                }
                else
                {
                    Debug.Log(ItemType.GetItemName(someItemType,someItemId) + ":" + UserData.Instance.Useritemdata.Find(data => data.item_id == someItemId).num);
                    flagItem = UserData.Instance.Useritemdata.Find(data => data.item_id == someItemId).num >= someItemCount ? true : false ;

                }

                return flagItem;
            case "CRAFT_POINT_1":
                return UserData.Instance.Nodehead.craft_point_1 >= someItemCount ? true : false;
        
            case "CRAFT_POINT_2":
                return UserData.Instance.Nodehead.craft_point_2 >= someItemCount ? true : false;
        
            case "CRAFT_POINT_3":
                return UserData.Instance.Nodehead.craft_point_3 >= someItemCount ? true : false;
        
            // Unknown types log a warning and fall through to false.
            default:
                Debug.LogWarning("MenuSceneManager ： GetAlertFlag ： Switch Case Not Found!!");
                break;
        }
        return false;
    }

    /// <summary>
    /// Returns how much of a currency or item the player holds. A missing item or an unknown type
    /// gives 0; CARD is not handled and counts as unknown.
    /// </summary>
    private int GetPersonItemCount(string tradeType, int tradeID)
    {
        switch (tradeType)
        {
            case "GOLD":
                return UserData.Instance.Nodehead.gold;
            case "CRAFT_POINT":
                return UserData.Instance.Nodehead.craft_point;
            case "C_TICKET":
                return UserData.Instance.Nodehead.challenge_ticket;
            case "CRYSTAL":
                return UserData.Instance.Nodehead.crystal + UserData.Instance.Nodehead.crystal_free;
            case "CRYSTAL_SHARD":
                return UserData.Instance.Nodehead.crystal_shard;
            case "ITEM":
                 int item = UserData.Instance.Useritemdata.Find(data =>data.item_id == tradeID) == null ? 0 :
                              UserData.Instance.Useritemdata.Find(data => data.item_id == tradeID).num;
                 return item;
            case "CRAFT_POINT_1":
                return UserData.Instance.Nodehead.craft_point_1;
            case "CRAFT_POINT_2":
                return UserData.Instance.Nodehead.craft_point_2;
            case "CRAFT_POINT_3":
                return UserData.Instance.Nodehead.craft_point_3;
            default:
                Debug.LogWarning("Not Found : " + tradeType);
                return 0;
        }
    }

    /// <summary>
    /// Starts the banner load as a coroutine; startAct runs first and endAct after a successful
    /// load.
    /// </summary>
    private void LoadTextureSetRaw(RawImage raw, string url, Action startAct = null, Action endAct = null)
    {
        StartCoroutine(LoadTextureSetting(raw, url, startAct, endAct));
    }

    /// <summary>
    /// Loads a special-shop banner by id. An empty id only runs endAct, and a failed load puts the
    /// previous texture back.
    /// </summary>
    IEnumerator LoadTextureSetting(RawImage rawImage, string url, Action startAct,Action endAct)
    {
        if (startAct != null)
        {
            startAct();
        }
        if (url != string.Empty)
        {
            rawImage.CrossFadeAlpha(0, 0, true);
            var oldtexture = rawImage.texture;
            // url holds a numeric banner id, padded to four digits: "12" becomes
            // sp_shop_banner_0012.png under the web root's resources folder. Convert.ToInt32
            // throws if it isn't numeric.
            string textureUrl = Config.WEBROOT + "resources/" +
                string.Format("sp_shop_banner_{0:0000}.png", Convert.ToInt32(url));
            yield return CachedWWWLoader.Load(textureUrl, www => {
                if (string.IsNullOrEmpty(www.error))
                {
                    rawImage.texture = www.textureNonReadable;
                    rawImage.texture.filterMode = FilterMode.Point;
                    rawImage.texture.wrapMode = TextureWrapMode.Clamp;
                    if (endAct != null){
                        endAct();
                    }
                    rawImage.CrossFadeAlpha(1f, 0.2f, true);
                }
                else
                {
                    // On error the previous texture is put back and the warning logs the full URL.
                    rawImage.texture = oldtexture;
                    rawImage.texture.filterMode = FilterMode.Point;
                    rawImage.texture.wrapMode = TextureWrapMode.Clamp;
                    Debug.LogWarningFormat("エラー内容 : {0} - URL : {1}",
                        www.error,
                        textureUrl);
                }
            });
        }
        else
        {
            if (endAct != null){
                endAct();
            }
        }
        yield break;
    }
    
}
