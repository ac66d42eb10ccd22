/*
 * Runs the menu scene. SceneStart sets up the header and background, opens the first page chosen
 * by UserData.mMenuDirectTransition, and then waits until that page reports that its setup is
 * done. SettingAcceptance opens every page and modal: it records nowDisplayType or nowModalType
 * and then calls the matching setup method. Every button press goes through ButtonEventAcceptance,
 * which uses flagBtnEventRun as a single busy lock; a handler, a network callback, a modal close
 * callback or DisplaySettingAfter must clear that lock later. Requests go through
 * ConnectAcceptance, which wraps the connection code in a node_param dictionary and lets
 * RequestDataSetting add fields from shared state such as selectPresentData, flagReceiveType and
 * newPlayerName. Shop pages are handed over to another scene, while the present, config and
 * purchase-log pages are built here from server replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using PrideTor;
using System.Runtime.CompilerServices;
using System.Linq;
using UnityEngine.Purchasing;

public class MenuSceneManager2 : SceneRoot
{
    /// <summary>
    /// The property reads the Header singleton on every access, so all changes to listeners and to
    /// interactable apply to the one shared header button. CommonSettingBackButton rebinds that
    /// button each time a page is set up, and several popup setups disable it while their modal is
    /// open.
    /// </summary>
    private Button btnBack { get => SingletonMonoBehaviour<Header>.Instance.BackButton; }

    /// <summary>
    /// Every value from Entrance upward is also an index into displayObjectList (cast to int). The
    /// order of this enum must therefore match the order of the serialized page list. None (-1) is
    /// a sentinel: DisplayControlBase reads it as "hide the current page", and
    /// CommonButtonEventBack reads it as "leave for the main page scene".
    /// </summary>
    private enum DisplayType
    {
        None = -1,
        Entrance,
        Present,
        PresentHistory,
        Shop,
        ShopAgeConfirm,
        ShopGem,
        ShopGold,
        ShopSpecial,
        Config,
        Purchaselog,
        PurchaselogDetail,
    }

    /// <summary>
    /// Modal types are keys in createModalList, and GetModalListNumber maps each one to a prefab
    /// slot in popupObjectList. Several types share a slot and differ only in the text that the
    /// shared setup picks by nowModalType. The blank lines group the types by slot, with one
    /// exception: ShopGoldBuyComplete is listed among the two-button types but maps to the
    /// one-button slot 0.
    /// </summary>
    private enum ModalType
    {
        None = -1,
        ShopAgeConfirmSuccess,
        ShopAgeConfirmFailure,
        ShopRecoveryComplete,
        ShopRecoveryUnnecessary,
        ShopBuyComplete,
        ShopExchangeComplete,
        ConfigPLNameChangeError,

        ShopExchangeConfirm,
        ShopGoldBuyConfirm,
        ShopGoldBuyComplete,
        ShopRecoveryMoveToBuy,
        ShopAgeConfirm,
        ConfigPLNameChangeConfirm,

        PresentReceive,
        ShopBuy,
        ShopRecovery,
        ConfigPLNameChange,
        ConfigInheritingConfirm,
        ConfigInheritingComplete,

        SpecialShopSelect,
    }

    /// <summary>
    /// Sent by the entrance page buttons as someParams[0] and turned into a DisplayType by
    /// EntranceDisplayButtonEventGotoPage.
    /// </summary>
    private enum MenuType
    {
        None = -1,
        Present,
        Shop,
        Config,
        Purchaselog,
    }

    /// <summary>
    /// Selects which of the info, help and rule modal prefabs EntranceDisplayButtonEventOpenWeb
    /// opens.
    /// </summary>
    private enum WebType
    {
        None = -1,
        Info,
        Help,
        Rule,
    }

    private enum ShopType
    {
        None = -1,
        Gem,
        Gold,
        Special,
    }
    /// <summary>
    /// Selects which current/max point pair ShopDisplayButtonEventRecovery compares, and whether
    /// ShopRecoveryPopupButtonEvent sends pnt1220 or pnt1230. It also changes the wording of the
    /// recovery result popups.
    /// </summary>
    private enum RecoveryType
    {
        None = -1,
        Action,
        Challenge,
    }

    /// <summary>
    /// Tells which popup button was pressed. Popup listeners pass it as someParams[0], and each
    /// popup's button handler switches on it.
    /// </summary>
    private enum OperationType
    {
        None = -1,
        Close,
        Cancel,
        Ok,
        Login,
        Registration,
    }

    /// <summary>
    /// These are the keys of the dispatch dictionary in ButtonEventAcceptance. Each key expects its
    /// own parameter array: for example, Config_Notification needs a NotificationType followed by a
    /// bool, and Purchaselog_Top_Select needs an int index.
    /// </summary>
    private enum ButtonType
    {
        None = -1,
        Common_Back,
        CommonOneBtnPopup,
        CommonTwoBtnPopup,

        Entrance_GotoPage,
        Entrance_OpenModal,
        Entrance_OpenWeb,
        Entrance_GotoWeb,

        Present_Receive,
        Present_BulkReceive,
        Present_GotoHistory,
        PresentReceivePopup,

        Shop_Top_GotoShop,
        Shop_Top_OpenModal,
        Shop_Top_Recovery,
        ShopRecoveryPopup,
        Shop_AgeConfirm_Ok,
        Shop_Gem_Select,
        Shop_Gold_Select,
        ShopBuyPopup,
        Shop_Special_Select,

        Config_OpenPopup,
        ConfigPLNameChangePopup,
        ConfigInheritingConfirmPopup,
        ConfigInheritingCompletePopup,
        Config_Notification,

        Purchaselog_Top_Select,
        SpecialShopSelect_Select,
    }

    private enum ConfigPopupType
    {
        None = -1,
        PLNameChange,
        Coop,
        Inheriting,
    }

    private enum NotificationType
    {
        None = -1,
        Action,
        Challenge,
        Official,
    }

    /// <summary>
    /// The single busy lock for button handling. ButtonEventAcceptance sets it before calling a
    /// handler and drops any press while it is true. It is cleared by the handler itself, by a
    /// network success callback, by a modal's close callback from ModalControl, by a popup setup
    /// once its modal is shown, or by DisplaySettingAfter. A path that clears none of these leaves
    /// every later press ignored.
    /// </summary>
    private bool flagBtnEventRun;

    /// <summary>
    /// True for a bulk receive and false for a single receive. RequestDataSetting reads it when it
    /// builds the gift_id list for gft1210, so it must be set before ConnectAcceptance is called.
    /// </summary>
    private bool flagReceiveType;

    /// <summary>
    /// False while a page is being set up and true once DisplaySettingAfter has run. SceneStart and
    /// the page coroutines (PresentDisplaySet, PresentHistorySet, PurchaseLogSet) poll it to know
    /// when a page, including its network round trip, has finished.
    /// </summary>
    private bool flagDisplaySetup;

    /// <summary>
    /// The page most recently requested through SettingAcceptance. DisplayControlBase hides this
    /// page when it is given None, and shows it when DisplaySettingAfter passes it back in.
    /// </summary>
    private DisplayType nowDisplayType;

    /// <summary>
    /// Opening a modal overwrites this value, so close handlers and the shared popup setups always
    /// act on the most recently opened modal type. When a handler opens a follow-up modal, it
    /// closes the previous one first, while nowModalType still names it.
    /// </summary>
    private ModalType nowModalType;

    private ShopType nowShopType;

    /// <summary>
    /// Set by ShopDisplayButtonEventRecovery before any recovery modal opens. The recovery result
    /// texts and ShopRecoveryPopupButtonEvent read it later.
    /// </summary>
    private RecoveryType nowRecoveryType;

    /// <summary>
    /// A Unity IAP product. ShopBuyPopupSetting reads its localized title and
    /// ShopBuyPopupButtonEvent reads its store-specific id.
    /// </summary>
    private Product selectProductData;

    /// <summary>
    /// Reflects the current presentDataList. Each gft1110 reply, and the gift field of each gft1210
    /// reply, replaces that list, so the count changes after every receive.
    /// </summary>
    public int presentCount { get => presentDataList.Count; }

    /// <summary>
    /// Indexed by (int)DisplayType. Each slot must hold the page object whose component the setup
    /// code fetches there: MenuEntranceDisplay at Entrance, MenuPresentDisplay at Present, and so
    /// on.
    /// </summary>
    [SerializeField] private List<GameObject> displayObjectList;

    /// <summary>
    /// Prefabs indexed by the slot number from GetModalListNumber, from 0 (one-button) and 1
    /// (two-button) up to 8. ModalControl instantiates from this list.
    /// </summary>
    [SerializeField] private List<GameObject> popupObjectList;

    /// <summary>
    /// Init overwrites this serialized reference with a lookup by the Header tag.
    /// </summary>
    [SerializeField] private GameObject headerObject;

    [SerializeField] private GameObject cardImageUi;

    [SerializeField] private Image imgSceneBG;

    [SerializeField] private Transition transition;

    [SerializeField] private GameObject webViewModal;

    /// <summary>
    /// Prefab that EntranceDisplayButtonEventOpenWeb opens for WebType.Info. The help and rule
    /// prefabs below serve the other two web types.
    /// </summary>
    [SerializeField] private GameObject infoMenuModal;

    /// <summary>
    /// Prefab that EntranceDisplayButtonEventOpenModal loads. Its ProfileModal component is
    /// initialized right after loading.
    /// </summary>
    [SerializeField] private GameObject profileModal;

    [SerializeField] private GameObject HelpMenuModal;

    [SerializeField] private GameObject RuleMenuModal;

    [SerializeField] private List<Sprite> itemSpriteList = new List<Sprite>();

    /// <summary>
    /// Unreceived presents. The list comes from gft1110 on page setup and from the gift field of
    /// gft1210 after a receive. SetPresentDataItem indexes it, and RequestDataSetting takes up to
    /// its first 30 ids for a bulk receive.
    /// </summary>
    private List<PresentData> presentDataList = new List<PresentData>();

    /// <summary>
    /// Receive history from gft1120. SetPresentHistoryDateItem reads it by index for the history
    /// scroll.
    /// </summary>
    private List<PresentData> presentHistoryDataList = new List<PresentData>();

    private NodeDataUSR1231 passMainData = new NodeDataUSR1231();

    /// <summary>
    /// Filled from the name input when the name-change popup's Ok is pressed. RequestDataSetting
    /// Base64-encodes it for usr1220. It is written into UserData only when the reply result is 1,
    /// and then cleared.
    /// </summary>
    private string newPlayerName = string.Empty;

    /// <summary>
    /// Besides being shown in the link-complete popup, this is the value RequestDataSetting sends
    /// under "password" for usr1230. That field therefore carries whatever the last usr1231 reply
    /// stored here.
    /// </summary>
    private string newPassword = string.Empty;

    /// <summary>
    /// The link ID from the last usr1231 reply. ConfigInheritingCompletePopupSetting shows it.
    /// </summary>
    private string newID = string.Empty;

    /// <summary>
    /// Hides the image at once and fades it in over 0.5 s only if loading succeeded. On error it
    /// stays invisible.
    /// </summary>
    private IEnumerator LoadTextureCorutine(string someUrl, RawImage someRawImage) {
        // A duration of 0 makes the hide immediate. The true argument makes the fade ignore
        // Time.timeScale, so the later fade-in also runs while the game is paused.
        someRawImage.CrossFadeAlpha(0f, 0f, true);

        // The callback decides the result: only an empty or null error string counts as success.
        // On failure the texture is left unchanged and the image stays at alpha 0.
        yield return CachedWWWLoader.Load(someUrl, (www) =>
        {
            if (string.IsNullOrEmpty(www.error)) {
                someRawImage.texture = www.textureNonReadable;
                // Bilinear filtering smooths the texture when it is scaled. Clamp stops edge
                // pixels from wrapping to the opposite side.
                someRawImage.texture.filterMode = FilterMode.Bilinear;
                someRawImage.texture.wrapMode = TextureWrapMode.Clamp;

                someRawImage.CrossFadeAlpha(1f, 0.5f, true);
            }
        });
    }

    /// <summary>
    /// A flat record of one purchase: the calendar date split into year, month and day, plus a
    /// crystal count. PurchaseDateConvert sorts and groups these records by year and month.
    /// </summary>
    public class PurchaseDateAndCount
    {
        public PurchaseDateAndCount(int someYear, int someMonth, int someDay, int someCount) {
            year = someYear;
            month = someMonth;
            day = someDay;
            count = someCount;
        }
        public int year { get; set; }
        public int month { get; set; }
        public int day { get; set; }
        public int count { get; set; }
    }

    /// <summary>
    /// One month group of the purchase log. monthDate supplies the year and month shown in the
    /// header, dailyPurchaseDataList holds that month's rows, and listNumber is the group's own
    /// index in monthlyPurchaseDataList.
    /// </summary>
    public class MonthlyPurchaseData
    {
        public DateTime monthDate;
        public List<DailyPurchaseData> dailyPurchaseDataList;
        public int listNumber;

        public MonthlyPurchaseData() {
            dailyPurchaseDataList = new List<DailyPurchaseData>();
        }
    }
    /// <summary>
    /// One row of the purchase-log detail page: a label, a count and the purchase date.
    /// </summary>
    public class DailyPurchaseData
    {
        public string itemName;
        public int itemCount;
        public DateTime dateData;
    }

    /// <summary>
    /// Builds monthlyPurchaseDataList from purchaseDataList: one entry per calendar month, newest
    /// month first. Each purchase counts as paid plus free crystals. With an empty purchase list it
    /// returns early, so monthlyPurchaseDataList keeps its previous contents.
    /// </summary>
    private void PurchaseDateConvert() {
        // lsit holds one record per purchase, converted from Unix time. seperateGroup holds one
        // list per calendar month, in the order the groups are created.
        List<PurchaseDateAndCount> lsit = new List<PurchaseDateAndCount>();

        List<List<PurchaseDateAndCount>> seperateGroup = new List<List<PurchaseDateAndCount>>();

        if (purchaseDataList.Count == 0) { return; }

        foreach (var find in this.purchaseDataList) {
            var date = UnixTime.FromUnixTime(find.purchase_date);
            // The count is paid plus free crystals. Example: crystal 100 and crystal_free 10 give
            // a row of 110.
            lsit.Add(new PurchaseDateAndCount(date.Year, date.Month, date.Day, find.crystal + find.crystal_free));
        }

        // Sort then Reverse. Because of the comparer's mixed day direction, this yields newest
        // month first but ascending days within a month. Grouping below depends on this order.
        lsit.Sort(PurchaseDateCompare);
        lsit.Reverse();

        // countx is the index of the newest group in seperateGroup. After the first purchase it
        // always equals seperateGroup.Count - 1.
        int countx = 0;

        // Purchases from the same month are contiguous after sorting. So a purchase only has to be
        // compared with the first entry of the latest group (countx). A month change always opens
        // a new group at index countx + 1.
        foreach (var date in lsit) {

            // The first purchase starts group 0 without any comparison, because there is no group
            // to compare it with yet.
            if (seperateGroup.Count == 0) {
                seperateGroup.Add(new List<PurchaseDateAndCount>());
                seperateGroup[0].Add(new PurchaseDateAndCount(date.year, date.month, date.day, date.count));
                continue;
            }

            // Only year and month are compared, so the day never splits a group. Example: sorted
            // 05-03, 05-20, 04-10 gives group 0 = [05-03, 05-20] and group 1 = [04-10], with
            // countx ending at 1.
            if (seperateGroup[countx][0].year == date.year && seperateGroup[countx][0].month == date.month) {
                seperateGroup[countx].Add(new PurchaseDateAndCount(date.year, date.month, date.day, date.count));
            }
            else {
                // The new group is appended at Count - 1, which is countx + 1, because countx has
                // tracked the last index so far.
                seperateGroup.Add(new List<PurchaseDateAndCount>());
                seperateGroup[countx + 1].Add(new PurchaseDateAndCount(date.year, date.month, date.day, date.count));
                countx += 1;
            }
        }

        // The list is built fresh here, so months from earlier conversions are dropped once a
        // non-empty purchase list arrives.
        monthlyPurchaseDataList = new List<MonthlyPurchaseData>();

        MonthlyPurchaseData monthlyPurchaseData;

        foreach (List<PurchaseDateAndCount> groups in seperateGroup) {
            monthlyPurchaseData = new MonthlyPurchaseData();

            // The month header date takes the day of the group's first purchase. Only Year and
            // Month are shown from it.
            monthlyPurchaseData.monthDate = new DateTime(groups[0].year, groups[0].month, groups[0].day);

            foreach (var find in groups) {
                // Every row gets the same fixed gem label. Only the count and the date differ from
                // row to row.
                monthlyPurchaseData.dailyPurchaseDataList.Add(new DailyPurchaseData {
                    itemName = "ジェム",
                    itemCount = find.count,
                    dateData = new DateTime(find.year, find.month, find.day),
                });
            }
            // listNumber equals this entry's index in monthlyPurchaseDataList.
            // PurchaselogDisplayButtonEventSelect indexes the list with it directly, so the two
            // must stay in step.
            monthlyPurchaseData.listNumber = monthlyPurchaseDataList.Count;
            monthlyPurchaseDataList.Add(monthlyPurchaseData);
        }
    }

    /// <summary>
    /// Subtracts the entered year from the current one, minus 1 if the entered month is later than
    /// now. Example: entered 2000/08, now 2020/05, gives 19. int.Parse throws on non-numeric input.
    /// </summary>
    private int CalculateAge() {
        // Reads the year and month that the player typed into the age-confirm page's input fields.
        // The shop age check and the two-button confirmation text both use this value.
        MenuShopAgeConfirmDisplay ageConfirm = displayObjectList[(int)DisplayType.ShopAgeConfirm].GetComponent<MenuShopAgeConfirmDisplay>();

        DateTime now = DateTime.Now;

        // The day is never entered, so it plays no part. When the entered month equals the current
        // month, no year is subtracted. Example: entered 2000/05, now 2020/05, gives 20.
        int age = now.Year - int.Parse(ageConfirm.inputFieldYear.text);

        if (now.Month < int.Parse(ageConfirm.inputFieldMonth.text)) {
            age--;
        }

        return age;
    }


    private Sprite GetItemSprite(string someItemType, int someItemId) {
        // Delegates to the ItemDataManager singleton, which looks the image up by item type and
        // id.
        return SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage(someItemType, someItemId);
    }

    /// <summary>
    /// Returns true when the player holds less than someItemCount. CRYSTAL counts paid plus free.
    /// For CARD and ITEM, an entry that does not exist yields false. Unknown types also return
    /// false.
    /// </summary>
    private bool GetAlertFlag(string someItemType, int someItemId, int someItemCount) {
        // Each case compares a held amount with someItemCount. Holding at least that much returns
        // false, and holding less returns true. Example: gold 500 against a count of 600 returns
        // true.
        switch (someItemType) {
            case "GOLD":
                return (SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold >= someItemCount) ? false : true;
            case "CRAFT_POINT":
                return (SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point >= someItemCount) ? false : true;
            case "C_TICKET":
                return (SingletonMonoBehaviour<UserData>.Instance.Nodehead.challenge_ticket >= someItemCount) ? false : true;
            case "CRYSTAL":
                return (SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free >= someItemCount) ? false : true;
            case "CRYSTAL_SHARD":
                return (SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_shard >= someItemCount) ? false : true;
            case "CARD":
                bool resultCard = false;
                if (SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(data => data.cardId == someItemId) == null) {
                    resultCard = false;
                }
                else {
                    // This reads num from the player's entry for the card, so a count of 0 in that
                    // entry still yields true.
                    resultCard = (SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(data => data.cardId == someItemId).num >= someItemCount) ? false : true;
                }
                return resultCard;
            case "ITEM":
                bool resultItem = false;
                if (SingletonMonoBehaviour<UserData>.Instance.Useritemdata.Find(data => data.item_id == someItemId) == null) {
                    resultItem = false;
                }
                else {
                    resultItem = (SingletonMonoBehaviour<UserData>.Instance.Useritemdata.Find(data => data.item_id == someItemId).num >= someItemCount) ? false : true;
                }
                return resultItem;
            case "CRAFT_POINT_1":
                return (SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_1 >= someItemCount) ? false : true;
            case "CRAFT_POINT_2":
                return (SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_2 >= someItemCount) ? false : true;
            case "CRAFT_POINT_3":
                return (SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point_3 >= someItemCount) ? false : true;

            // Unknown types are only logged and then fall through to the final return false.
            default:
                Debug.LogWarning("MenuSceneManager ： GetAlertFlag ： Switch Case Not Found!!");
                break;
        }
        return false;
    }

    #region SCENEPROCESS

    /*シーンの開始*/
    public override IEnumerator SceneStart() {
        //フッターを押せないように
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop = true;

        // Init runs synchronously, but the page it opens may finish later inside a network
        // callback. SettingAcceptance clears flagDisplaySetup before that, so the loop below waits
        // for the real result.
        Init();

        // Waits until the first page has finished its setup, which may include a network round
        // trip.
        while (!flagDisplaySetup) {
            yield return null;
        }

        // Yields one extra frame after the page setup is done, before the scene start counts as
        // finished.
        yield return null;
    }

    /*シーンの終了*/
    public override IEnumerator SceneEnd() {
        // Nothing is torn down here. The method yields one frame and returns.
        yield return null;
    }

    #endregion

    #region TRANSITION

    /*フェードアニメーション*/
    private void Transition(Action action) {
        // The fade receives the setup as its action and an empty completion callback. Anything the
        // page needs after setup happens inside the action, through DisplaySettingAfter.
        transition.Fade(action, () => { });
    }

    /*フェードアニメーション*/
    private void Transition(IEnumerator action) {
        // This overload takes a coroutine, which the Present, PresentHistory and purchase-log
        // pages use. Their coroutines poll flagDisplaySetup, so the fade can span their network
        // round trip.
        transition.Fade(action, () => { });
    }
    #endregion

    #region INIT

    /*初期化*/
    private void Init() {
        headerObject = GameObject.FindGameObjectWithTag("Header");
        // The header starts with the current Nodehead and an empty title. Each page sets its own
        // title later through CommonSettingTitleText.
        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);

        // The background sprite is loaded by asset bundle name and asset name before any page is
        // shown.
        imgSceneBG.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "common_bg_01");

        SingletonMonoBehaviour<PerticleEffectController>.Instance.PlayPerticleEffect("BluePageEffect");
        // Must run after the header is initialized, because page setup rebinds the header's back
        // button and sets its title.
        InitPage();
    }

    /// <summary>
    /// mMenuDirectTransition selects the first page. It is read here and always reset to 0
    /// afterwards, so a later menu entry starts at the entrance. Value 7 opens the shop page and
    /// the special-shop modal together.
    /// </summary>
    private void InitPage() {
        // Cases 0 to 6, 8 and 9 send SettingAcceptance the DisplayType with the same numeric
        // value. Case 7 is the exception: ShopSpecial is enum value 7, but case 7 opens Shop and
        // then requests the special-shop modal.
        switch (SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition) {
            case 0:
                SettingAcceptance(DisplayType.Entrance);
                break;
            case 1:
                SettingAcceptance(DisplayType.Present);
                break;
            case 2:
                SettingAcceptance(DisplayType.PresentHistory);
                break;
            case 3:
                SettingAcceptance(DisplayType.Shop);
                break;
            case 4:
                SettingAcceptance(DisplayType.ShopAgeConfirm);
                break;
            case 5:
                SettingAcceptance(DisplayType.ShopGem);
                break;
            case 6:
                SettingAcceptance(DisplayType.ShopGold);
                break;
            case 7:
                SettingAcceptance(DisplayType.Shop);
                // Goes through the same dispatcher as a real press, so it sets flagBtnEventRun, or
                // is dropped if the lock is already held.
                ButtonEventAcceptance(ButtonType.Shop_Top_OpenModal);
                break;
            case 8:
                SettingAcceptance(DisplayType.Config);
                break;
            case 9:
                SettingAcceptance(DisplayType.Purchaselog);
                break;
            default:
                Debug.Log(StringExtensions.Red("MenuSceneManager : InitPage : mMenuDirectTransition Case Not Found!!"));
                SettingAcceptance(DisplayType.Entrance);
                break;
        }

        //ページ初期化設定の完了
        SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 0;
    }

    #endregion

    #region SETTING

    /*表示の設定受付者*/
    private void SettingAcceptance(
        DisplayType someDisplayType = DisplayType.None,
        ModalType somePopupType = ModalType.None
    ) {
        // Exactly one of the two arguments must be set. Both None, or both set, is rejected: the
        // call logs a message and changes no state.
        if (
            (someDisplayType == DisplayType.None && somePopupType == ModalType.None) ||
            (someDisplayType != DisplayType.None && somePopupType != ModalType.None)
        ) {
            Debug.Log(StringExtensions.Yellow("MenuSceneManager ： SettingAcceptance ： Argument is invalid!!"));
            return;
        }

        if (someDisplayType != DisplayType.None) {
            // The map is rebuilt on every call. A type that is not listed only logs a warning, and
            // nowDisplayType and flagDisplaySetup stay as they were.
            Dictionary<DisplayType, Action> settingAction = new Dictionary<DisplayType, Action>
            {
                { DisplayType.Entrance,()=> { EntranceDisplaySetting(); }},
                { DisplayType.Present,()=> { PresentDisplaySetting(); }},
                { DisplayType.PresentHistory,()=> { PresentHistoryDisplaySetting(); }},
                { DisplayType.Shop,()=> { ShopDisplaySetting(); } },
                { DisplayType.ShopAgeConfirm,()=> { ShopAgeConfirmDisplaySetting(); } },
                { DisplayType.ShopGem,()=> { ShopGemDisplaySetting(); } },
                { DisplayType.ShopGold,()=> { ShopGoldDisplaySetting(); } },
                { DisplayType.ShopSpecial,()=> { ShopSpecialDisplaySetting(); } },
                { DisplayType.Config,()=> { ConfigDisplaySetting(); }},
                { DisplayType.Purchaselog,()=> { PurchaselogDisplaySetting(); }},
                { DisplayType.PurchaselogDetail,()=> { PurchaselogDetailDisplaySetting(); }},
            };
            // nowDisplayType is updated before the setup runs. DisplaySettingAfter and
            // DisplayControlBase read it to decide which object to show or hide.
            if (settingAction.ContainsKey(someDisplayType)) {
                // Cleared so that SceneStart and the page coroutines wait for this new page rather
                // than reading the previous page's completion.
                flagDisplaySetup = false;
                nowDisplayType = someDisplayType;
                settingAction[nowDisplayType]();

                Debug.Log("MenuSceneManager ： SettingAcceptance ： " + someDisplayType);
            }
            else {
                Debug.LogWarning("MenuSceneManager ： SettingAcceptance ： " + someDisplayType + " ： Dictionary Key Not Found!!");
            }
        }
        else {
            // Types that share CommonOneBtnPopupSetting or CommonTwoBtnPopupSetting differ only in
            // the text those methods choose by nowModalType, and in what their button handlers do.
            Dictionary<ModalType, Action> settingAction = new Dictionary<ModalType, Action>
            {
                { ModalType.ShopAgeConfirmSuccess,()=> { CommonOneBtnPopupSetting(); }},
                { ModalType.ShopAgeConfirmFailure,()=> { CommonOneBtnPopupSetting(); }},

                { ModalType.ShopRecoveryComplete,()=> { CommonOneBtnPopupSetting(); } },
                { ModalType.ShopRecoveryUnnecessary,()=> { CommonOneBtnPopupSetting(); }},

                { ModalType.ShopBuyComplete,()=> { CommonOneBtnPopupSetting(); }},
                { ModalType.ShopExchangeComplete,()=> { CommonOneBtnPopupSetting(); } },
                { ModalType.ConfigPLNameChangeError,()=> { CommonOneBtnPopupSetting(); }},


                { ModalType.ShopExchangeConfirm,()=> { CommonTwoBtnPopupSetting(); } },
                { ModalType.ShopGoldBuyConfirm,()=> { CommonTwoBtnPopupSetting(); } },
                { ModalType.ShopGoldBuyComplete,()=> { CommonOneBtnPopupSetting(); } },
                { ModalType.ShopRecoveryMoveToBuy,()=> { CommonTwoBtnPopupSetting(); } },
                { ModalType.ShopAgeConfirm,()=> { CommonTwoBtnPopupSetting(); } },
                { ModalType.ConfigPLNameChangeConfirm,()=> { CommonTwoBtnPopupSetting(); } },

                { ModalType.PresentReceive,()=> { PresentReceivePopupSetting(); } },
                { ModalType.ShopBuy,()=> { ShopBuyPopupSetting(); } },
                { ModalType.ShopRecovery,()=> { ShopRecoveryPopupSetting(); } },
                { ModalType.ConfigPLNameChange,()=> { ConfigPLNameChangePopupSetting(); } },
                { ModalType.ConfigInheritingConfirm,()=> { ConfigInheritingConfirmPopupSettingNew(); } },
                { ModalType.ConfigInheritingComplete,()=> { ConfigInheritingCompletePopupSetting(); } },
            };
            if (settingAction.ContainsKey(somePopupType)) {
                // nowModalType must be set before the popup setup. The shared one- and two-button
                // setups and their button handlers choose text and behaviour by it.
                nowModalType = somePopupType;
                settingAction[somePopupType]();

                Debug.Log("MenuSceneManager ： SettingAcceptance ： " + somePopupType);
            }
            else {
                Debug.LogWarning("MenuSceneManager ： SettingAcceptance ： " + somePopupType + " ： Dictionary Key Not Found!!");
            }
        }
    }
    /*共通・戻るボタンの設定*/
    private void CommonSettingBackButton(DisplayType someDisplayType) {
        // Listeners are removed first so that the back button fires only for the current page.
        // Without this, each page visit would add another handler, and one press would run several
        // back actions.
        btnBack.onClick.RemoveAllListeners();
        btnBack.onClick.AddListener(() =>
        {
            // The target page is captured when the page is set up. CommonButtonEventBack reads
            // None as "leave for the main page scene" and Entrance as "reload the menu scene"; any
            // other value switches page within this scene.
            ButtonEventAcceptance(ButtonType.Common_Back, new object[] { someDisplayType });
        });
    }

    /*共通・タイトルの設定*/
    private void CommonSettingTitleText(string someNewTitleText) {
        // Delegates the title text to the Header singleton. Pages call this from their setup,
        // often only after their network reply.
        SingletonMonoBehaviour<Header>.Instance.SettingTitleView(someNewTitleText);
    }

    /*ひな形・画面表示の設定*/
    private void DisplaySettingAbridgedEdition(
        DisplayType someBackBtnDisplayType,
        bool someBackBtnActive,
        bool someSceneTitleActive,
        bool someHeaderActive,
        bool someFooterActive,
        Action someSettingAction
    ) {
        // The back target is rebound on every page setup, even when the button is hidden, so a
        // later show never fires an old target.
        CommonSettingBackButton(someBackBtnDisplayType);
        // SetActive is called only when the state actually changes, for the back button and the
        // footer alike.
        if (btnBack.gameObject.activeSelf != someBackBtnActive) {
            btnBack.gameObject.SetActive(someBackBtnActive);
        }
        if (SingletonMonoBehaviour<SceneController>.Instance.Footer.activeSelf != someFooterActive) {
            SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(someFooterActive);
        }
        // The page-specific action runs synchronously. Pages that make a request finish later,
        // inside the request's success callback, where they call DisplaySettingAfter.
        someSettingAction();
    }

    /*ひな形・画面表示の設定終了後の処理*/
    private void DisplaySettingAfter() {
        // Passes nowDisplayType instead of None, so DisplayControlBase activates the page that was
        // just built. The after action then marks setup as done and releases the button lock; this
        // is where a page transition ends.
        DisplayControlBase(nowDisplayType,null, () => 
        {
            flagDisplaySetup = true;
            flagBtnEventRun = false;
        });
    }

    /*画面表示の設定・入り口*/
    private void EntranceDisplaySetting() {
        #region EntranceDisplaySetting
        // The page component is fetched from the slot whose index equals the DisplayType value.
        MenuEntranceDisplay display = displayObjectList[(int)DisplayType.Entrance].GetComponent<MenuEntranceDisplay>();

        // None as the back target means back would leave for the main page scene. On this page the
        // back button is hidden anyway.
        DisplaySettingAbridgedEdition(DisplayType.None, false, true, true, true, () =>
        {
            // Pages are reused. flagInit stops listeners from being added again each time the page
            // is revisited.
            if (display.flagInit == false) {
                display.flagInit = true;
                // Each listener sends ButtonEventAcceptance a parameter array whose first element
                // is the enum the dispatcher casts for that ButtonType.
                display.btnGotoPresent.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Entrance_GotoPage, new object[] { MenuType.Present });
                });
                display.btnGotoShop.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Entrance_GotoPage, new object[] { MenuType.Shop });

                });
                display.btnGotoConfig.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Entrance_GotoPage, new object[] { MenuType.Config });
                });

                display.btnOpenProfile.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Entrance_OpenModal);
                });
                display.btnOpenInfo.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Entrance_OpenWeb, new object[] { WebType.Info });
                });
                display.btnOpenHelp.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Entrance_OpenWeb, new object[] { WebType.Help });
                });
                display.btnOpenRule.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Entrance_OpenWeb, new object[] { WebType.Rule });
                });
                display.btnOpenEnquiry.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Entrance_GotoWeb);
                });
            }

            // The title and the page are shown only after gft1110 succeeds. Until then
            // flagDisplaySetup stays false.
            this.ConnectAcceptance<NodeDataGFT1110>(ConnectionCode.gft1110, Success =>
            {
                // The present list fetched here also serves the entrance page, so presentCount is
                // current before the player opens the present page.
                presentDataList = Success.list;

                // Passes the number of unreceived presents and 0 to the entrance page.
                display.SettingAttension(presentDataList.Count, 0);

                CommonSettingTitleText("メニュー");
                DisplaySettingAfter();
            });
        });
        #endregion
    }

    /*画面表示の設定・プレゼント*/
    private void PresentDisplaySetting() {
        // The coroutine overload lets the fade wait until the gft1110 reply has been applied.
        this.Transition(PresentDisplaySet());
    }
    /// <summary>
    /// Runs inside the fade. It keeps the coroutine alive until the page setup completes, so the
    /// fade waits for the network result.
    /// </summary>
    private IEnumerator PresentDisplaySet() {
        #region PresentDisplaySetting
        MenuPresentDisplay display = displayObjectList[(int)DisplayType.Present].GetComponent<MenuPresentDisplay>();

        // Back returns to the entrance, which is handled by reloading the menu scene.
        DisplaySettingAbridgedEdition(DisplayType.Entrance, true, true, true, true, () =>
        {
            if (display.flagInit == false) {
                display.flagInit = true;
                display.btnBulkReceive.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Present_BulkReceive);
                });
                display.btnGotoHistory.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.Present_GotoHistory);
                });
            }

            // The present list is fetched again on every visit, so receives made elsewhere show up
            // here.
            this.ConnectAcceptance<NodeDataGFT1110>(ConnectionCode.gft1110, Success =>
            {
                presentDataList = Success.list;

                CommonSettingTitleText("プレゼント");
                // The scroll is rebuilt from the new list before DisplaySettingAfter shows the
                // page.
                SettingPresentScrolls();
                DisplaySettingAfter();
            });
        });

        while (!flagDisplaySetup) {
            yield return null;
        }
        #endregion
    }

    /*画面表示の設定・プレゼント受取履歴*/
    private void PresentHistoryDisplaySetting() {
        this.Transition(PresentHistorySet());
    }
    private IEnumerator PresentHistorySet() {
        #region PresentHistoryDisplaySetting
        // The history page wires no buttons of its own. Back returns to the present page through
        // DisplayControlTransition.
        DisplaySettingAbridgedEdition(DisplayType.Present, true, true, true, true, () =>
        {
            // gft1120 supplies the receive history that presentHistoryDataList holds for the
            // scroll.
            this.ConnectAcceptance<NodeDataGFT1120>(ConnectionCode.gft1120, Success =>
            {
                presentHistoryDataList = Success.list;

                CommonSettingTitleText("受取履歴");
                SettingPresentHistoryScrolls();
                DisplaySettingAfter();
            });
        });

        while (!flagDisplaySetup) {
            yield return null;
        }
        #endregion
    }

    /*画面表示の設定・ショップ*/
    private void ShopDisplaySetting() {
        // Shop pages live in another scene. This only hands over, and never calls
        // DisplaySettingAfter here.
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.SHOP,true,false);
    }

    /*画面表示の設定・ショップ年齢確認*/
    private void ShopAgeConfirmDisplaySetting() {
        // These values are written for the shop scene to read on its own start. They are not the
        // menu's own codes: 5 here is not DisplayType.ShopGem as in InitPage.
        SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 5;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.SHOP,true,false);
    }

    /*画面表示の設定・ショップジェム*/
    private void ShopGemDisplaySetting() {
        // The same hand-off as ShopAgeConfirmDisplaySetting; only the value written for the shop
        // scene differs (1 here, 2 for gold, 3 for special).
        SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 1;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.SHOP,true,false);
    }

    /*画面表示の設定・ショップゴールド*/
    private void ShopGoldDisplaySetting() {
        SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 2;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.SHOP,true,false);
    }

    /*画面表示の設定・ショップスペシャル*/
    private void ShopSpecialDisplaySetting() {
        SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 3;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.SHOP,true,false);
    }

    /*画面表示の設定・コンフィグ*/
    private void ConfigDisplaySetting() {
        #region ConfigDisplaySetting
        // Config uses the Action overload because its setup makes no request. DisplaySettingAfter
        // is therefore reached within the fade action itself.
        this.Transition(() =>
        {
            MenuConfigDisplay display = displayObjectList[(int)DisplayType.Config].GetComponent<MenuConfigDisplay>();

            DisplaySettingAbridgedEdition(DisplayType.Entrance, true, true, true, true, () =>
            {
                if (display.flagInit == false) {
                    display.flagInit = true;
                    // The two popup buttons send a ConfigPopupType. The four notification buttons
                    // below send a NotificationType followed by the ON/OFF bool.
                    display.btnPlayerNameChange.onClick.AddListener(() =>
                    {
                        ButtonEventAcceptance(ButtonType.Config_OpenPopup, new object[] { ConfigPopupType.PLNameChange });
                    });
                    display.btnInheriting.onClick.AddListener(() =>
                    {
                        ButtonEventAcceptance(ButtonType.Config_OpenPopup, new object[] { ConfigPopupType.Inheriting });
                    });
                    display.btnLPON.onClick.AddListener(() =>
                     {
                         ButtonEventAcceptance(ButtonType.Config_Notification, new object[] { NotificationType.Action, true });
                     });
                    display.btnLPOFF.onClick.AddListener(() =>
                     {
                         ButtonEventAcceptance(ButtonType.Config_Notification, new object[] { NotificationType.Action, false });
                     });
                    display.btnOfficialON.onClick.AddListener(() =>
                     {
                         ButtonEventAcceptance(ButtonType.Config_Notification, new object[] { NotificationType.Official, true });
                     });
                    display.btnOfficialOFF.onClick.AddListener(() =>
                     {
                         ButtonEventAcceptance(ButtonType.Config_Notification, new object[] { NotificationType.Official, false });
                     });
                    // The BGM change is applied at once through BgmVolumSet. The SE and VOICE
                    // listeners below only update soundVolume and store the value.
                    display.sliderForBGM.onValueChanged.AddListener(value =>
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.soundVolume.BGM = value;
                        EncryptedPlayerPrefs.SetFloat("bgmVol", value);
                        SingletonMonoBehaviour<SoundManager>.Instance.BgmVolumSet();
                    });
                    display.sliderForSE.onValueChanged.AddListener(value =>
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.soundVolume.SE = value;
                        EncryptedPlayerPrefs.SetFloat("seVol", value);
                    });
                    display.sliderForVOICE.onValueChanged.AddListener(value =>
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.soundVolume.VOICE = value;
                        EncryptedPlayerPrefs.SetFloat("voiceVol", value);
                    });
                }

                // The player name is refreshed on every visit, so a change made through usr1220
                // shows up here.
                display.txtPlayerName.SetText(SingletonMonoBehaviour<UserData>.Instance.UserName);

                // Assigning Slider.value raises onValueChanged when the value differs. That writes
                // the current volume back to EncryptedPlayerPrefs through the listeners above.
                display.sliderForBGM.GetComponent<Slider>().value = SingletonMonoBehaviour<SoundManager>.Instance.soundVolume.BGM;
                display.sliderForSE.GetComponent<Slider>().value = SingletonMonoBehaviour<SoundManager>.Instance.soundVolume.SE;
                display.sliderForVOICE.GetComponent<Slider>().value = SingletonMonoBehaviour<SoundManager>.Instance.soundVolume.VOICE;

                // Stored notice values are 1 for ON and 2 for OFF, as written by
                // ConfigDisplayButtonEventNotification. 0 (never set) is treated like ON, so the
                // ON button starts disabled.
                var action = EncryptedPlayerPrefs.GetInt("ActionNotice");
                display.btnLPON.interactable = (action == 0 || action == 1) ? false : true;
                display.btnLPOFF.interactable = (action == 0 || action == 1) ? true : false;
                // The official notice uses the same mapping as the action notice above. Example: a
                // stored 2 enables ON and disables OFF.
                var official = EncryptedPlayerPrefs.GetInt("OfficialNotice");
                display.btnOfficialON.interactable = (official == 0 || official == 1) ? false : true;
                display.btnOfficialOFF.interactable = (official == 0 || official == 1) ? true : false;

                CommonSettingTitleText("設定");
                DisplaySettingAfter();
            });
        });
        #endregion
    }

    /*画面表示の設定・購入履歴*/
    private void PurchaselogDisplaySetting() {
        #region PurchaselogDisplaySetting
        // The coroutine overload keeps the fade running until the pnt1120 reply has been handled.
        this.Transition(PurchaseLogSet());
        #endregion
    }
    private IEnumerator PurchaseLogSet() {
        MenuPurchaselogDisplay display = displayObjectList[(int)DisplayType.Purchaselog].GetComponent<MenuPurchaselogDisplay>();
        DisplaySettingAbridgedEdition(DisplayType.Entrance, true, true, true, true, () =>
        {
            // The purchase history is fetched again on every visit to this page.
            this.ConnectAcceptance<NodeDataPNT1120>(ConnectionCode.pnt1120, Success =>
            {
                CommonSettingTitleText("購入履歴");
                // The announce object is hidden first, so it is visible only when the result-16
                // branch below shows it again.
                display.objAnnounce.SetActive(false);
                // Result 16 shows the announce object over an emptied list instead of building
                // entries.
                if (Success.result == 16) {
                    DeleteChildObject(display.objScrollContent);
                    display.objAnnounce.SetActive(true);
                    DisplaySettingAfter();
                    return;
                }
                // The order matters: PurchaseDateConvert reads purchaseDataList, and
                // CreatePurchaselogScrollItem then reads the monthlyPurchaseDataList it built.
                this.purchaseDataList = Success.list;
                PurchaseDateConvert();
                CreatePurchaselogScrollItem();
                DisplaySettingAfter();
            });
        });

        while (!flagDisplaySetup) {
            yield return null;
        }
    }

    /*画面表示の設定・購入履歴詳細*/
    private void PurchaselogDetailDisplaySetting() {
        #region PurchaselogDetailDisplaySetting
        // The detail page makes no request. It is built from selectMonthlyPurchaseData, and back
        // returns to the purchase-log page, which fetches its data again.
        DisplaySettingAbridgedEdition(DisplayType.Purchaselog, true, true, true, true, () =>
        {
            CommonSettingTitleText("購入履歴詳細");
            CreatePurchaselogDetailScrollItem();
            DisplaySettingAfter();
        });
        #endregion
    }

    /*ポップアップ画面表示の設定・ワンボタン確認*/
    private void CommonOneBtnPopupSetting() {
        #region CommonOneBtnPopupSetting
        // ModalControl must run first. It creates the modal and registers it under nowModalType in
        // createModalList, and GetModalScript only finds modals that are registered there.
        ModalControl(true, nowModalType);

        MenuCommonOneBtnPopup display = GetModalScript<MenuCommonOneBtnPopup>(nowModalType);

        // Close and Ok both lead into CommonOneBtnPopupButtonEvent, which decides what to do from
        // nowModalType.
        display.btnClose.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.CommonOneBtnPopup, new object[] { OperationType.Close });
        });
        display.btnOk.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.CommonOneBtnPopup, new object[] { OperationType.Ok });
        });
        // The back button stays disabled while the modal is open. ButtonEventAcceptance re-enables
        // it on the next press.
        btnBack.interactable = false;

        switch (nowModalType) {
            case ModalType.ShopAgeConfirmSuccess:
                display.txtTitle.SetText("設定完了");
                display.txtMain.SetText("年齢登録が完了しました");

                // Success is what stores AgeCheck = 1. A failure stores 2 elsewhere.
                EncryptedPlayerPrefs.SetInt("AgeCheck", 1);
                break;
            case ModalType.ShopAgeConfirmFailure:
                display.txtTitle.SetText("年齢制限");
                display.txtMain.SetText("20歳未満のユーザーは\n購入にはご両親の許可が必要です\n購入にはお許しを得てください");
                break;
            case ModalType.ShopRecoveryComplete:
                display.txtTitle.SetText("回復完了");
                // With the Action recovery type, the text gains an extra red note. The other type
                // shows the base text only.
                display.txtMain.SetText(
                    nowRecoveryType == RecoveryType.Action ?
                    "ジェムを５個消費して\nLPを全回復させました\n" + StringExtensions.Red("※残っていたLP分も加算されています") :
                    "ジェムを５個消費して\nLPを全回復させました"
                );
                break;
            case ModalType.ShopRecoveryUnnecessary:
                display.txtTitle.SetText("回復不要");
                display.txtMain.SetText(nowRecoveryType == RecoveryType.Action ? "LPはこれ以上回復できません。" : "チャレンジポイントは最大値です\n回復の必要はありません");
                break;


            case ModalType.ShopBuyComplete:
                display.txtTitle.SetText("購入完了");
                display.txtMain.SetText("購入しました");
                break;
            case ModalType.ConfigPLNameChangeError:
                display.txtTitle.SetText("プレイヤー名変更失敗");
                display.txtMain.SetText("入力されたプレイヤー名に\n不適切な文字列が含まれている可能性があります");
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： CommonOneBtnPopupSetting ： " + nowModalType + " ： Switch Case Not Found!!");
                break;
        }

        // The lock is released once the modal is shown, so the modal's own buttons can be pressed.
        flagBtnEventRun = false;
        #endregion
    }

    /// <summary>
    /// Serves every two-button modal type through popupObjectList[1]. Ok behaviour is decided later
    /// in CommonTwoBtnPopupButtonEvent by nowModalType.
    /// </summary>
    private void CommonTwoBtnPopupSetting() {
        #region CommonTwoBtnPopupSetting
        ModalControl(true, nowModalType);

        // Every two-button type uses the same prefab slot, so the text below is the only visible
        // difference between them.
        MenuCommonTwoBtnPopup display = GetModalScript<MenuCommonTwoBtnPopup>(nowModalType);

        display.btnClose.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.CommonTwoBtnPopup, new object[] { OperationType.Close });
        });
        display.btnCancel.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.CommonTwoBtnPopup, new object[] { OperationType.Cancel });
        });
        display.btnOk.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.CommonTwoBtnPopup, new object[] { OperationType.Ok });
        });

        switch (nowModalType) {
            case ModalType.ShopRecoveryMoveToBuy:
                display.txtTitle.SetText("ジェム不足");
                display.txtMain.SetText("回復に必要なジェムを所持していません\nジェム購入画面に遷移しますか？");
                break;
            case ModalType.ShopAgeConfirm:
                // Reads the same input fields as CalculateAge, so the confirmation repeats exactly
                // what was typed.
                MenuShopAgeConfirmDisplay ageConfirm = displayObjectList[(int)DisplayType.ShopAgeConfirm].GetComponent<MenuShopAgeConfirmDisplay>();
                display.txtTitle.SetText("年齢確認");
                // The shown age comes from the same inputs and CalculateAge as the 20-year check.
                // int.Parse throws on empty or non-numeric input.
                display.txtMain.SetText(StringExtensions.Yellow("{0}年{1}月") + "\n\n{2}歳でよろしいでしょうか？", int.Parse(ageConfirm.inputFieldYear.text), int.Parse(ageConfirm.inputFieldMonth.text), CalculateAge());
                break;
            case ModalType.ConfigPLNameChangeConfirm:
                display.txtTitle.SetText("プレイヤー名変更確認");
                // newPlayerName was set from the input field by ConfigPLNameChangePopupButtonEvent
                // just before this modal opened.
                display.txtMain.SetText("プレイヤー名を\n{0}\nに変更してもよろしいですか？", newPlayerName);
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： CommonTwoBtnPopupSetting ： " + nowModalType + " ： Switch Case Not Found!!");
                break;
        }

        flagBtnEventRun = false;
        #endregion
    }

    /*ポップアップ画面表示の設定・プレゼント受取*/
    private void PresentReceivePopupSetting() {
        #region PresentReceivePopupSetting
        ModalControl(true, nowModalType);

        // The popup text comes from genericString, which the receive handlers fill before they
        // request this modal.
        MenuPresentReceivePopup display = GetModalScript<MenuPresentReceivePopup>(nowModalType);

        display.btnClose.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.PresentReceivePopup, new object[] { OperationType.Close });
        });
        display.btnOk.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.PresentReceivePopup, new object[] { OperationType.Ok });
        });

        display.txtTitle.SetText("受取結果");
        // genericString must already hold the result lines. Both receive handlers build it before
        // they call SettingAcceptance.
        CreatePresentReceivePopupScrollItem();

        flagBtnEventRun = false;
        #endregion
    }
    
    /*ポップアップ画面表示の設定・ショップ購入*/
    private void ShopBuyPopupSetting() {
        #region ShopBuyPopupSetting
        // The back button is disabled before the modal opens, so the page behind cannot change
        // while a purchase is pending.
        btnBack.interactable = false;
        ModalControl(true, nowModalType);

        MenuShopBuyPopup display = GetModalScript<MenuShopBuyPopup>(nowModalType);

        display.btnClose.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ShopBuyPopup, new object[] { OperationType.Close });
        });
        display.btnCancel.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ShopBuyPopup, new object[] { OperationType.Cancel });
        });
        display.btnOk.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ShopBuyPopup, new object[] { OperationType.Ok });
        });

        display.txtTitle.SetText("購入確認");
        // Shows the localized product title taken from the store metadata of selectProductData.
        display.txtCrystal.SetText(selectProductData.metadata.localizedTitle);
        display.txtMain.SetText("購入します" + "\nよろしいですか？");

        flagBtnEventRun = false;
        #endregion
    }
    /*ポップアップ画面表示の設定・ショップ回復*/
    private void ShopRecoveryPopupSetting() {
        #region ShopRecoveryPopupSetting
        btnBack.interactable = false;
        ModalControl(true, nowModalType);

        MenuShopRecoveryPopup display = GetModalScript<MenuShopRecoveryPopup>(nowModalType);

        display.btnClose.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ShopRecoveryPopup, new object[] { OperationType.Close });
        });
        display.btnCancel.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ShopRecoveryPopup, new object[] { OperationType.Cancel });
        });
        display.btnOk.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ShopRecoveryPopup, new object[] { OperationType.Ok });
        });

        display.txtTitle.SetText("回復確認");
        // Paid and free gems are summed for the display.
        int crystalNow = SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free;
        display.txtGemBefore.SetText(crystalNow);
        // The before and after figures are computed here for display only. Nothing is sent until
        // Ok is pressed.
        display.txtGemAfter.SetText(crystalNow - 1);
        display.txtLpBefore.SetText(SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point);
        // The shown LP after recovery is current plus maximum. Example: 30 current and 100 maximum
        // show 130.
        display.txtLpAfter.SetText("<color=#0ed49d>{0}</color>", (SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point + SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_max));
        display.txtMain.SetText("ジェムを５個消費して\nLPを全回復しますか？" + "\n\n" + string.Format("<color=#0ed49d>※現在残っているLPは\n回復後に持ち越されます</color>"));

        flagBtnEventRun = false;
        #endregion
    }
    /*ポップアップ画面表示の設定・コンフィグプレイヤー名変更*/
    private void ConfigPLNameChangePopupSetting() {
        #region ConfigPLNameChangePopupSetting
        btnBack.interactable = false;
        ModalControl(true, nowModalType);

        MenuConfigPLNameChangePopup display = GetModalScript<MenuConfigPLNameChangePopup>(nowModalType);

        display.btnClose.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ConfigPLNameChangePopup, new object[] { OperationType.Close });
        });
        display.btnOk.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ConfigPLNameChangePopup, new object[] { OperationType.Ok });
        });

        // Replaces the text with surrogate pairs removed, before the name can be sent.
        display.nameInputField.onValueChanged.AddListener((string text) => {
            display.nameInputField.text = text.StripSurrogate();
        });
        display.nameInputField.onEndEdit.AddListener((string input) =>
        {
            // An empty name disables Ok when editing ends.
            display.btnOk.interactable = (display.nameInputField.text == string.Empty) ? false : true;
        });
        display.txtTitle.SetText("プレイヤー名変更");
        display.txtMain.SetText("プレイヤー名を入力してください");
        // The input starts with the current name. Ok is enabled even though the name has not been
        // edited yet.
        display.nameInputField.text = SingletonMonoBehaviour<UserData>.Instance.UserName;
        // Cleared here and filled only when Ok is pressed, from the input field.
        newPlayerName = string.Empty;
        display.btnOk.interactable = true;

        flagBtnEventRun = false;
        #endregion
    }
    /// <summary>
    /// 連携ポップアップ：連携確認：表示設定（パスワード入力なし）
    /// </summary>
    private void ConfigInheritingConfirmPopupSettingNew()
    {
        // The back button is disabled while the confirmation is open.
        btnBack.interactable = false;
        ModalControl(true, nowModalType);

        MenuConfigInheritingConfirmPopup display = GetModalScript<MenuConfigInheritingConfirmPopup>(nowModalType);

        display.btnClose.onClick.AddListener(()=>
        {
            ButtonEventAcceptance(ButtonType.ConfigInheritingConfirmPopup, new object[] { OperationType.Close });
        });

        display.btnOk.onClick.AddListener(()=>
        {
            ButtonEventAcceptance(ButtonType.ConfigInheritingConfirmPopup, new object[] { OperationType.Ok });
        });

        // The password input is hidden and cleared, and Ok is enabled, because this confirmation
        // needs no input before usr1231 is sent.
        display.passwordInputField.gameObject.SetActive(false);
        display.btnOk.interactable = true;

        display.txtTitle.SetText("連携確認");
        display.txtMain.SetText("連携用ＩＤの発行をします\n\n連携用ＩＤを入力することで\n他の端末にデータを引き継ぐことができます\n\n" + 
                                StringExtensions.Red("※異なるＯＳに引き継ぐ場合\n有償ジェムを引き継ぐことは出来ません\n\n"));
        // Paid and free gem counts are shown separately.
        display.txtGemCount.SetText(SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal.ToString());
        display.txtFreeGemCount.SetText(SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free.ToString());
        display.passwordInputField.text = string.Empty;

        flagBtnEventRun = false;
    }
    /*ポップアップ画面表示の設定・コンフィグ引継ぎ完了*/
    private void ConfigInheritingCompletePopupSetting() {
        #region ConfigInheritingCompletePopupSetting
        // Opened only after a usr1231 reply with result 1, so newID and newPassword hold that
        // reply's values.
        btnBack.interactable = false;
        ModalControl(true, nowModalType);

        MenuConfigInheritingCompletePopup display = GetModalScript<MenuConfigInheritingCompletePopup>(nowModalType);

        display.btnClose.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ConfigInheritingCompletePopup, new object[] { OperationType.Close });
        });
        display.btnOk.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ConfigInheritingCompletePopup, new object[] { OperationType.Ok });
        });

        display.txtTitle.SetText("連携準備完了");
        // newPassword holds the expiration date and newID the ID, as stored from usr1231. Hence
        // the order of the format arguments.
        display.txtMain.SetText("有効期限\n{0}\n連携用ID\n{1}", newPassword, newID);
        display.txtAnnounce.SetText("連携用ＩＤを入力することで\n他の端末にデータを引き継ぐことができます\n\n" + StringExtensions.Red("※異なるＯＳに引き継ぐ場合\n有償ジェムを引き継ぐことは出来ません\n\n") + StringExtensions.Red("※有効期限は明日いっぱいまでです"));

        flagBtnEventRun = false;
        #endregion
    }
    #endregion



    #region BUTTONEVENT

    /*ボタンイベントの受付者*/
    private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null) {
        // Runs before the busy check, so even a rejected press re-enables the header back button.
        btnBack.interactable = true;
        // Each lambda casts someParams by position. Callers must pass the matching enum or value
        // in the order shown here, or the cast throws.
        Dictionary<ButtonType, Action> buttonAction = new Dictionary<ButtonType, Action>
        {
            { ButtonType.Common_Back,()=> { CommonButtonEventBack((DisplayType)someParams[0]); }},
            { ButtonType.CommonOneBtnPopup,()=> { CommonOneBtnPopupButtonEvent((OperationType)someParams[0]); }},
            { ButtonType.CommonTwoBtnPopup,()=> { CommonTwoBtnPopupButtonEvent((OperationType)someParams[0]); }},

            { ButtonType.Entrance_GotoPage,()=> { EntranceDisplayButtonEventGotoPage((MenuType)someParams[0]); }},

            { ButtonType.Entrance_OpenModal,()=> { EntranceDisplayButtonEventOpenModal(); }},
            { ButtonType.Entrance_OpenWeb,()=> { EntranceDisplayButtonEventOpenWeb((WebType)someParams[0]); }},
            { ButtonType.Entrance_GotoWeb,()=> { EntranceDisplayButtonEventGotoWeb(); }},

            { ButtonType.Present_Receive,()=> { PresentDisplayButtonEventReceive((PresentData)someParams[0]); }},
            { ButtonType.Present_BulkReceive,()=> { PresentDisplayButtonEventBulkReceive(); }},
            { ButtonType.Present_GotoHistory,()=> { PresentDisplayButtonEventGotoHistory(); }},
            { ButtonType.PresentReceivePopup,()=> { PresentReceivePopupButtonEvent((OperationType)someParams[0]); }},

            { ButtonType.Shop_Top_GotoShop,()=> { ShopDisplayButtonEventGotoShop((ShopType)someParams[0]); }},
            { ButtonType.Shop_Top_Recovery,()=> { ShopDisplayButtonEventRecovery((RecoveryType)someParams[0]); }},
            { ButtonType.Shop_Top_OpenModal,()=> { ShopDisplayButtonEventSpecialShopSelectModalOpen(); }},
            { ButtonType.ShopRecoveryPopup,()=> { ShopRecoveryPopupButtonEvent((OperationType)someParams[0]); }},
            { ButtonType.Shop_AgeConfirm_Ok,()=> { ShopDisplayButtonEventAgeConfirmOk(); }},


            { ButtonType.ShopBuyPopup,()=> { ShopBuyPopupButtonEvent((OperationType)someParams[0]); }},

            { ButtonType.Config_OpenPopup,()=> { ConfigDisplayButtonEventOpenPopup((ConfigPopupType)someParams[0]); }},
            { ButtonType.ConfigPLNameChangePopup,()=> { ConfigPLNameChangePopupButtonEvent((OperationType)someParams[0]); }},
            { ButtonType.ConfigInheritingConfirmPopup,()=> { ConfigInheritingConfirmPopupButtonEventNew((OperationType)someParams[0]); }},
            { ButtonType.ConfigInheritingCompletePopup,()=> { ConfigInheritingCompletePopupButtonEvent((OperationType)someParams[0]); }},
            { ButtonType.Config_Notification,()=> { ConfigDisplayButtonEventNotification((NotificationType)someParams[0],(bool)someParams[1]); }},

            { ButtonType.Purchaselog_Top_Select,()=> { PurchaselogDisplayButtonEventSelect((int)someParams[0]); }},
        };
        if (buttonAction.ContainsKey(someType)) {
            // A key that is missing from buttonAction is only logged and does not set the busy
            // flag.
            if (flagBtnEventRun) {
                Debug.Log(StringExtensions.Yellow("MenuSceneManager ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!"));
                return;
            }
            // The lock is set before the handler runs. Presses that arrive while the handler waits
            // on a request or a modal are dropped until the lock is cleared.
            flagBtnEventRun = true;
            buttonAction[someType]();

            Debug.Log("MenuSceneManager ： ButtonEventAcceptance ： " + someType);

        }
        else {
            Debug.LogWarning("MenuSceneManager ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
        }
    }

    /*共通・戻るボタンイベント*/
    private void CommonButtonEventBack(DisplayType someDisplayType) {
        // The Entrance case reloads the menu scene. InitPage then starts at the entrance, because
        // mMenuDirectTransition was reset to 0.
        if (someDisplayType == DisplayType.None) {
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true, false);
        }
        else if (someDisplayType == DisplayType.Entrance) {
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MENU, true, false);
        }
        else {
            // Other targets stay in this scene. The current page is hidden, and SettingAcceptance
            // then builds the target page.
            DisplayControlTransition(someDisplayType);
        }
    }

    /*ボタンイベント・メニュー入り口画面：各ページボタン押下*/
    private void EntranceDisplayButtonEventGotoPage(MenuType someMenuType) {
        // Purchaselog is reached through this same switch. Each case only maps the menu entry to
        // its page.
        switch (someMenuType) {
            case MenuType.Present:
                DisplayControlTransition(DisplayType.Present);
                break;
            case MenuType.Shop:
                DisplayControlTransition(DisplayType.Shop);
                break;
            case MenuType.Config:
                DisplayControlTransition(DisplayType.Config);
                break;
            case MenuType.Purchaselog:
                DisplayControlTransition(DisplayType.Purchaselog);
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： EntranceDisplayButtonEventGotoPage ： " + someMenuType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /*ボタンイベント・メニュー入り口画面*/
    private void EntranceDisplayButtonEventOpenModal()
    {
        // The profile modal has no close callback, so the lock is released right away.
        GameObject profileDisplay = ModalWindow.ModalObjectLoad(profileModal, "Modal BG", "Modal Main", null, null);
        // The profile modal is initialized with an empty string straight after loading.
        profileDisplay.GetComponent<ProfileModal>().Init("");
        flagBtnEventRun = false;
    }

    /*ボタンイベント・メニュー入り口画面*/
    private void EntranceDisplayButtonEventOpenWeb(WebType someWebType) {
        string titleMsg = string.Empty;
        string urlMsg = string.Empty;
        switch (someWebType) {
            case WebType.Info:
                // These modals release the lock through their close callback, not here.
                GameObject infoMenuDisplay = ModalWindow.ModalObject(infoMenuModal, "Modal BG", "Modal Main", "Btn Close", () =>
                {
                    flagBtnEventRun = false;
                });

                infoMenuDisplay.GetComponent<InfoMenuScrollModal>().InfoMenuInit(null, null);
                break;
            case WebType.Help:
                titleMsg = "ヘルプ";
                // The help modal receives its title and the help URL from Config.
                urlMsg = Config.HELP;

                GameObject helpDisplay = ModalWindow.ModalObject(HelpMenuModal, "Modal BG", "Modal Main", "Btn Close", () =>
                {
                    flagBtnEventRun = false;
                });

                helpDisplay.GetComponent<HelpMenuModal>().HelpInit(titleMsg,urlMsg);
                break;
            case WebType.Rule:
                titleMsg = "利用規約等";
                urlMsg = Config.RULE;

                GameObject ruleDisplay = ModalWindow.ModalObject(RuleMenuModal, "Modal BG", "Modal Main", "Btn Close", () =>
                {
                    flagBtnEventRun = false;
                });

                ruleDisplay.GetComponent<RuleMenuModal>().RuleInit(titleMsg, null);
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： EntranceDisplayButtonEventOpenWeb ： " + someWebType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /*ボタンイベント・メニュー入り口画面*/
    private void EntranceDisplayButtonEventGotoWeb() {
        // The OK callback opens the external contact page. The cancel callback does nothing.
        ModalWindow.ModalOkCancel("お問い合わせ", "お問い合わせのページを起動します。\nよろしいですか？\n※外部ページを表示します", () =>
        {
            string urlGameBilling = string.Empty;

            // Appends the stored support code to the contact URL when present. Otherwise the URL
            // is used as is.
            if (PlayerPrefs.HasKey("support_code")) {
                urlGameBilling = EncryptedPlayerPrefs.GetString("support_code");
            }

            // The support code is appended directly to the contact URL, with no separator added
            // here.
            Application.OpenURL(Config.CONTACT + urlGameBilling);
        }, () =>
             {
             });
        // Released immediately, because the confirmation runs on its own.
        flagBtnEventRun = false;
    }

    /*ボタンイベント・プレゼント画面：受取ボタン押下*/
    private void PresentDisplayButtonEventReceive(PresentData somePresentData) {
        // Stored for RequestDataSetting, which sends this present's id when flagReceiveType is
        // false.
        selectPresentData = somePresentData;

        flagReceiveType = false;

        // flagReceiveType is false at this point, so RequestDataSetting sends only
        // selectPresentData's id.
        this.ConnectAcceptance<NodeDataGFT1210>(ConnectionCode.gft1210, Success =>
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se120b", 0f, false);
            // Cards and items from the reply are applied to UserData before the result message is
            // built.
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(Success.user_card_data);
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems(Success.user_item_data);

            // Reset before each receive, so the popup shows only this request's result.
            genericString = new List<string>();

            // An empty receive_id means the server refused the item. The message then says no more
            // can be received.
            if (Success.receive_id.Count != 0) {
                genericString.Add(
                    string.Format("{0}×{1}\n受け取りました",
                        ItemType.GetItemName(selectPresentData.item_type, selectPresentData.item_id),
                        selectPresentData.item_num)
                );
            }
            else {
                genericString.Add(
                    string.Format("{0}はこれ以上受け取れません", ItemType.GetItemName(selectPresentData.item_type, selectPresentData.item_id))
                );
            }

            // The single-receive path releases its lock here: PresentReceivePopupSetting clears
            // flagBtnEventRun once the popup is shown.
            SettingAcceptance(DisplayType.None, ModalType.PresentReceive);

            // The server's remaining gift list replaces the local one before the list is redrawn.
            presentDataList = Success.gift;

            // The list is redrawn from the server's remaining gifts.
            SettingPresentScrolls();

            // The footer alert icon is refreshed because the number of unreceived presents has
            // changed.
            SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().InitMenuButtonAlertIcon();
        });
    }

    /*ボタンイベント・プレゼント画面：一括受取ボタン押下*/
    private void PresentDisplayButtonEventBulkReceive() {
        // Cleared so that the single-receive id is not used in a bulk request.
        selectPresentData = new PresentData();

        // With nothing to receive, no request is sent and the lock is released here.
        if (presentDataList.Count == 0) {
            flagBtnEventRun = false;
            return;
        }

        // Must be set before ConnectAcceptance, so that RequestDataSetting sends up to the first
        // 30 ids instead of a single id.
        flagReceiveType = true;
        this.ConnectAcceptance<NodeDataGFT1210>(ConnectionCode.gft1210, Success =>
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se120b", 0f, false);
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(Success.user_card_data);
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems(Success.user_item_data);

            genericString = new List<string>();
            List<string> getList = new List<string>();
            List<string> noGetList = new List<string>();
            // A success line appears only when something was received. Example: 3 receive ids give
            // a line reporting 3 items.
            if (Success.receive_id.Count != 0) {
                getList.Add(
                    string.Format("{0}個のアイテムを受け取りました\n", Success.receive_id.Count)
                );
            }

            List<string> countList = new List<string>();

            // error_id refers to the list as it was before this reply. presentDataList is replaced
            // only later, after this lookup. Duplicate item names are reported once.
            foreach (int receiveNgId in Success.error_id) {
                PresentData resultNoGetItem = presentDataList.Find(find =>
                {
                    return find.id == receiveNgId;
                });
                var getItemName = ItemType.GetItemName(resultNoGetItem.item_type, resultNoGetItem.item_id);
                if (!countList.Contains(getItemName)) {
                    countList.Add(getItemName);
                }
            }

            foreach (var itemName in countList) {
                noGetList.Add(
                    string.Format("{0}はこれ以上受け取れません\n", itemName)
                );
            }
            if (Success.receive_id.Count != 0) {
                genericString.AddRange(getList);
            }
            if (Success.error_id.Count != 0) {
                genericString.AddRange(noGetList);
            }
            // The note about receiving 30 at a time is always appended, whatever the result.
            genericString.Add("<color=#c5bd9e>プレゼントは1度に30件受け取れます</color>");

            SettingAcceptance(DisplayType.None, ModalType.PresentReceive);
            // The local list is replaced only after the error_id lookups above, which needed the
            // previous list.
            presentDataList = Success.gift;

            SettingPresentScrolls();

            SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().InitMenuButtonAlertIcon();
        });
    }

    /*ボタンイベント・プレゼント画面：受取履歴ボタン押下*/
    private void PresentDisplayButtonEventGotoHistory() {
        // Switches to the history page inside this scene. That page fetches gft1120 itself.
        DisplayControlTransition(DisplayType.PresentHistory);
    }

    /*ボタンイベント・ショップ画面：各商品タブ押下*/
    private void ShopDisplayButtonEventGotoShop(ShopType someShopType) {
        switch (someShopType) {
            case ShopType.Gem:
                // Any stored AgeCheck value skips the age page here, including the failure value
                // 2.
                DisplayControlTransition((EncryptedPlayerPrefs.HasKey("AgeCheck")) ? DisplayType.ShopGem : DisplayType.ShopAgeConfirm);

                break;
            case ShopType.Gold:
                // Gold and special purchases go to their shop pages directly, with no age check.
                DisplayControlTransition(DisplayType.ShopGold);

                break;
            case ShopType.Special:
                DisplayControlTransition(DisplayType.ShopSpecial);

                break;
            default:
                Debug.LogWarning("MenuSceneManager ： ShopDisplayButtonEventGotoShop ： " + someShopType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /*ボタンイベント・ショップ画面：各回復ボタン押下*/
    private void ShopDisplayButtonEventRecovery(RecoveryType someRecoveryType) {
        // Stored first, so the modal texts and the Ok handler see the type chosen here.
        nowRecoveryType = someRecoveryType;
        // With zero gems in total (paid plus free), the gem-purchase prompt opens instead.
        if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free <= 0) {
            SettingAcceptance(DisplayType.None, ModalType.ShopRecoveryMoveToBuy);
            return;
        }
        // The point type selects which current/max pair is compared. At or above max, only the
        // "unnecessary" modal is shown and no request is sent.
        if (
            (nowRecoveryType == RecoveryType.Action) ?
            (SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point >= SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_max) :
            (SingletonMonoBehaviour<UserData>.Instance.Nodehead.arcade_point >= SingletonMonoBehaviour<UserData>.Instance.Nodehead.arcade_point_max)
        ) {
            SettingAcceptance(DisplayType.None, ModalType.ShopRecoveryUnnecessary);
            return;
        }

        SettingAcceptance(DisplayType.None, ModalType.ShopRecovery);
    }

    /*ボタンイベント・ショップ年齢確認画面：決定ボタン押下*/
    private void ShopDisplayButtonEventAgeConfirmOk() {
        // 20 is the age threshold. At 20 or over, the confirm modal opens. Below, the failure
        // modal opens and 2 is stored.
        if (CalculateAge() >= 20) {
            // The modal is requested before the page switch. The Shop target then hands over to
            // the shop scene.
            SettingAcceptance(DisplayType.None, ModalType.ShopAgeConfirm);
            DisplayControlTransition(DisplayType.Shop);
        }
        else {
            SettingAcceptance(DisplayType.None, ModalType.ShopAgeConfirmFailure);
            DisplayControlTransition(DisplayType.Shop);
            EncryptedPlayerPrefs.SetInt("AgeCheck", 2);
        }
    }

    /*ボタンイベント・ショップ画面：ジェム特売選択ボタン押下*/
    private void ShopDisplayButtonEventSpecialShopSelectModalOpen() {
        // The back button is disabled while the special-shop selection modal is meant to be open.
        SettingAcceptance(DisplayType.None, ModalType.SpecialShopSelect);
        btnBack.interactable = false;
    }

    /*ボタンイベント・コンフィグ画面：ポップアップボタン押下*/
    private void ConfigDisplayButtonEventOpenPopup(ConfigPopupType someConfigPopupType) {
        switch (someConfigPopupType) {
            case ConfigPopupType.PLNameChange:
                SettingAcceptance(DisplayType.None, ModalType.ConfigPLNameChange);
                break;
            case ConfigPopupType.Inheriting:
                SettingAcceptance(DisplayType.None, ModalType.ConfigInheritingConfirm);
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： ConfigDisplayButtonEventOpenPopup ： " + someConfigPopupType + " ： Switch Case Not Found!!");
                break;
        }
    }
    /*ボタンイベント・コンフィグ画面：通知ボタン押下*/
    private void ConfigDisplayButtonEventNotification(NotificationType someNotificationType, bool someType) {
        // Plays the button sound first, then updates the buttons and the stored setting.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se118", 0f, false);
        MenuConfigDisplay display = displayObjectList[(int)DisplayType.Config].GetComponent<MenuConfigDisplay>();

        // Maps true to 1 (ON) and false to 2 (OFF). The button for the current state is disabled,
        // and the value is stored under the same key that the config page reads.
        int intType = (someType) ? 1 : 2;
        if (someNotificationType == NotificationType.Action) {
            display.btnLPON.interactable = (intType == 1) ? false : true;
            display.btnLPOFF.interactable = (intType == 2) ? false : true;
            EncryptedPlayerPrefs.SetInt("ActionNotice",intType);
        }
        else if (someNotificationType == NotificationType.Official){
            display.btnOfficialON.interactable = (intType == 1) ? false : true;
            display.btnOfficialOFF.interactable = (intType == 2) ? false : true;
            EncryptedPlayerPrefs.SetInt("OfficialNotice",intType);
        }

        // The lock is released at once, because this handler opens no modal and makes no request.
        this.flagBtnEventRun = false;
    }


    /*ボタンイベント・購入履歴画面：月選択ボタン押下*/
    private void PurchaselogDisplayButtonEventSelect(int someListNumber) {
        // someListNumber must be a valid index, as set from listNumber.
        selectMonthlyPurchaseData = monthlyPurchaseDataList[someListNumber];
        // The detail page is then built from selectMonthlyPurchaseData.
        DisplayControlTransition(DisplayType.PurchaselogDetail);
    }
    /*ボタンイベント・ポップアップ画面：ワンボタン確認*/
    private void CommonOneBtnPopupButtonEvent(OperationType someOperationType) {
        // Close, and Ok on any listed type, both close the modal and release the lock. Ok on a
        // type that is not listed only logs, so the modal stays open and the lock stays set.
        switch (someOperationType) {
            case OperationType.Close:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Ok:
                switch (nowModalType) {
                    case ModalType.ShopAgeConfirmSuccess:
                        ModalControl(false, nowModalType);
                        flagBtnEventRun = false;
                        break;
                    case ModalType.ShopAgeConfirmFailure:
                        ModalControl(false, nowModalType);
                        flagBtnEventRun = false;
                        break;
                    case ModalType.ShopRecoveryComplete:
                        ModalControl(false, nowModalType);
                        flagBtnEventRun = false;
                        break;
                    case ModalType.ShopRecoveryUnnecessary:
                        ModalControl(false, nowModalType);
                        flagBtnEventRun = false;
                        break;
                    case ModalType.ShopBuyComplete:
                        ModalControl(false, nowModalType);
                        flagBtnEventRun = false;
                        break;
                    case ModalType.ShopExchangeComplete:
                        ModalControl(false, nowModalType);
                        flagBtnEventRun = false;
                        break;
                    case ModalType.ShopGoldBuyComplete:
                        ModalControl(false, nowModalType);
                        flagBtnEventRun = false;
                        break;
                    case ModalType.ConfigPLNameChangeError:
                        ModalControl(false, nowModalType);
                        flagBtnEventRun = false;
                        break;
                    default:
                        Debug.LogWarning("MenuSceneManager ： CommonOneBtnPopupButtonEvent ： " + nowModalType + " ： Switch Case Not Found!!");
                        break;
                }
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： CommonOneBtnPopupButtonEvent ： " + someOperationType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /*ボタンイベント・ポップアップ画面：ツーボタン確認*/
    private void CommonTwoBtnPopupButtonEvent(OperationType someOperationType) {
        switch (someOperationType) {
            case OperationType.Close:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Cancel:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Ok:
                switch (nowModalType) {
                    case ModalType.ShopGoldBuyConfirm:
                        // The gold purchase is sent as shp1210. Only its success callback closes
                        // this modal and opens the complete modal.
                        this.ConnectAcceptance<NodeDataSHP1210>(ConnectionCode.shp1210, Success =>
                        {
                            ModalControl(false, nowModalType);
                            SettingAcceptance(DisplayType.None, ModalType.ShopGoldBuyComplete);
                            SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().InitMenuButtonAlertIcon();
                            flagBtnEventRun = false;
                        });
                        break;
                    case ModalType.ShopRecoveryMoveToBuy:
                        // Only AgeCheck == 1 goes straight to the gem page. Any other value goes
                        // to age confirmation.
                        DisplayControlTransition((EncryptedPlayerPrefs.GetInt("AgeCheck") == 1) ? DisplayType.ShopGem : DisplayType.ShopAgeConfirm);
                        // The transition is requested before the confirmation modal is closed.
                        ModalControl(false, nowModalType);
                        flagBtnEventRun = false;
                        break;
                    case ModalType.ShopAgeConfirm:
                        ModalControl(false, nowModalType);
                        // Opening ShopAgeConfirmSuccess is what stores AgeCheck = 1, in
                        // CommonOneBtnPopupSetting.
                        SettingAcceptance(DisplayType.None, ModalType.ShopAgeConfirmSuccess);
                        flagBtnEventRun = false;
                        break;
                    case ModalType.ConfigPLNameChangeConfirm:
                        // usr1220 sends newPlayerName as Base64, through RequestDataSetting.
                        this.ConnectAcceptance<NodeDataUSR1220>(ConnectionCode.usr1220, Success =>
                        {
                            ModalControl(false, nowModalType);

                            // 1 means the name was accepted and is applied locally. 3 opens the
                            // error popup. Only the 1 path clears the button lock here.
                            if (Success.result == 1) {
                                SingletonMonoBehaviour<UserData>.Instance.UserName = newPlayerName;
                                MenuConfigDisplay display = displayObjectList[(int)DisplayType.Config].GetComponent<MenuConfigDisplay>();
                                display.txtPlayerName.SetText(SingletonMonoBehaviour<UserData>.Instance.UserName);
                                newPlayerName = string.Empty;
                                flagBtnEventRun = false;
                            }
                            else if (Success.result == 3) {
                                SettingAcceptance(DisplayType.None, ModalType.ConfigPLNameChangeError);
                            }
                        });
                        break;
                    default:
                        Debug.LogWarning("MenuSceneManager ： CommonTwoBtnPopupButtonEvent ： " + nowModalType + " ： Switch Case Not Found!!");
                        break;
                }
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： CommonTwoBtnPopupButtonEvent ： " + someOperationType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /*ボタンイベント・ポップアップ画面：プレゼント受取*/
    private void PresentReceivePopupButtonEvent(OperationType someOperationType) {
        // Both buttons do the same thing: close the result popup and release the lock.
        switch (someOperationType) {
            case OperationType.Close:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Ok:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： PresentReceivePopupButtonEvent ： " + someOperationType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /*ボタンイベント・ポップアップ：ショップ購入*/
    private void ShopBuyPopupButtonEvent(OperationType someOperationType) {
        switch (someOperationType) {
            case OperationType.Close:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Cancel:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Ok:
                // Buys by the store-specific id of selectProductData, which must be set before
                // this popup opens.
                SingletonMonoBehaviour<ZalrovelPurchaseManager>.Instance.Buy(selectProductData.definition.storeSpecificId, (product) =>
                {
                    // On success, the buy popup is closed before the complete modal opens, so
                    // nowModalType still names the buy popup when it is closed.
                    ModalControl(false, nowModalType);
                    SettingAcceptance(DisplayType.None, ModalType.ShopBuyComplete);
                    flagBtnEventRun = false;

                    Decimal.TryParse(product.metadata.localizedPriceString, out var price);
                }, (product, reason) =>
                {
                    // User cancel and unavailable purchasing just close the popup. The other
                    // listed failures close all modals and return to the title scene.
                    switch (reason) {
                        case PurchaseFailureReason.PurchasingUnavailable:
                            ModalControl(false, nowModalType);
                            flagBtnEventRun = false;
                            break;
                        case PurchaseFailureReason.ExistingPurchasePending:
                            // GotoTitleScene closes every tracked modal before it changes scene.
                            GotoTitleScene();
                            break;
                        case PurchaseFailureReason.ProductUnavailable:
                            GotoTitleScene();
                            break;
                        case PurchaseFailureReason.SignatureInvalid:
                            GotoTitleScene();
                            break;
                        case PurchaseFailureReason.UserCancelled:
                            //Xボタンキャンセル時はバック
                            ModalControl(false, nowModalType);
                            flagBtnEventRun = false;
                            break;
                        case PurchaseFailureReason.PaymentDeclined:
                            GotoTitleScene();
                            break;
                        case PurchaseFailureReason.Unknown:
                            GotoTitleScene();
                            break;
                        default:
                            Debug.Log("MenuSceneManager : ShopBuyPopupButtonEvent : Buy : Failure : Switch Case Not Found!!");
                            break;
                    }
                });
                break;
            default:
                Debug.Log("MenuSceneManager ： ShopBuyPopupButtonEvent ： " + someOperationType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /*ボタンイベント・ポップアップ：ショップ回復*/
    private void ShopRecoveryPopupButtonEvent(OperationType someOperationType) {
        switch (someOperationType) {
            case OperationType.Close:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Cancel:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Ok:
                // Action recovery uses pnt1220 and the other type pnt1230. Both handle results
                // alike: 1 complete, 3 not needed, 7 not enough gems. Other results only close the
                // popup.
                if (nowRecoveryType == RecoveryType.Action) {
                    this.ConnectAcceptance<NodeDataPNT1220>(ConnectionCode.pnt1220, Success =>
                    {
                        ModalControl(false, nowModalType);
                        // Each follow-up modal's setup clears flagBtnEventRun when it is shown.
                        if (Success.result == 1) {
                            SettingAcceptance(DisplayType.None, ModalType.ShopRecoveryComplete);
                        }
                        else if (Success.result == 3) {
                            SettingAcceptance(DisplayType.None, ModalType.ShopRecoveryUnnecessary);
                        }
                        else if (Success.result == 7) {
                            SettingAcceptance(DisplayType.None, ModalType.ShopRecoveryMoveToBuy);
                        }
                    });
                }
                else {
                    this.ConnectAcceptance<NodeDataPNT1230>(ConnectionCode.pnt1230, Success =>
                    {
                        ModalControl(false, nowModalType);
                        if (Success.result == 1) {
                            SettingAcceptance(DisplayType.None, ModalType.ShopRecoveryComplete);
                        }
                        else if (Success.result == 3) {
                            SettingAcceptance(DisplayType.None, ModalType.ShopRecoveryUnnecessary);
                        }
                        else if (Success.result == 7) {
                            SettingAcceptance(DisplayType.None, ModalType.ShopRecoveryMoveToBuy);
                        }
                    });
                }
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： ShopRecoveryPopupButtonEvent ： " + someOperationType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /*ボタンイベント・ポップアップ：コンフィグプレイヤー名変更*/
    private void ConfigPLNameChangePopupButtonEvent(OperationType someOperationType) {
        switch (someOperationType) {
            case OperationType.Close:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Ok:
                // The name is read before the modal is closed, because GetModalScript finds the
                // modal only while it is still registered in createModalList.
                newPlayerName = GetModalScript<MenuConfigPLNameChangePopup>(ModalType.ConfigPLNameChange).nameInputField.text;
                ModalControl(false, nowModalType);
                // Opens the two-button confirmation. The name is sent only when that modal's Ok is
                // pressed.
                SettingAcceptance(DisplayType.None, ModalType.ConfigPLNameChangeConfirm);
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： ConfigPLNameChangePopupButtonEvent ： " + someOperationType + " ： Switch Case Not Found!!");
                break;
        }
    }
    /// <summary>
    /// 連携ポップアップ：連携確認：ボタンアクション
    /// </summary>
    private void ConfigInheritingConfirmPopupButtonEventNew(OperationType someOperationType)
    {
        switch (someOperationType)
        {
            case OperationType.Close:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;

            case OperationType.Ok:
                //ユーザー用データ を 要求 通信_success時
                this.ConnectAcceptance<NodeDataUSR1231>(ConnectionCode.usr1231, Success =>
                {
                    // The ID arrives in password_info.password and the expiry in expiration_date.
                    // They are stored into newID and newPassword respectively.
                    newID = Success.password_info.password;
                    newPassword = Success.password_info.expiration_date;
                    Debug.LogWarning(string.Format("有効期限：{0}", Success.password_info.expiration_date));
                    // The confirm popup is closed before the result is checked, so nowModalType
                    // still names it.
                    ModalControl(false, nowModalType);

                    // The complete popup opens only on result 1. Otherwise only the lock is
                    // released.
                    if(Success.result == 1)
                    {
                        SettingAcceptance(DisplayType.None, ModalType.ConfigInheritingComplete);
                    }
                    else
                    {
                        flagBtnEventRun = false;
                    }
                });
                break;

            default:
                Debug.LogWarning("MenuSceneManager ： ConfigInheritingConfirmPopupButtonEvent ： " + someOperationType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /*ボタンイベント・ポップアップ：コンフィグ引継ぎ完了*/
    private void ConfigInheritingCompletePopupButtonEvent(OperationType someOperationType) {
        switch (someOperationType) {
            // Close and Ok do the same thing: close the popup and release the lock.
            case OperationType.Close:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            case OperationType.Ok:
                ModalControl(false, nowModalType);
                flagBtnEventRun = false;
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： ConfigInheritingCompletePopupButtonEvent ： " + someOperationType + " ： Switch Case Not Found!!");
                break;
        }
    }
    #endregion


    #region PURCHASELOG

    /// <summary>
    /// Filled from pnt1120 in PurchaseLogSet, then converted by PurchaseDateConvert into the
    /// monthly groups below.
    /// </summary>
    private List<NodeDataPNT1120.purchaseList> purchaseDataList = new List<NodeDataPNT1120.purchaseList>();
    /// <summary>
    /// Each entry's listNumber equals its index here. Month buttons index this list directly.
    /// </summary>
    private List<MonthlyPurchaseData> monthlyPurchaseDataList = new List<MonthlyPurchaseData>();
    /// <summary>
    /// Set by PurchaselogDisplayButtonEventSelect before the detail page is built from it.
    /// </summary>
    private MonthlyPurchaseData selectMonthlyPurchaseData = new MonthlyPurchaseData();

    private void CreatePurchaselogScrollItem() {
        // Rebuilds the month list: old children are cleared, then one prefab instance is created
        // per month group, newest first.
        MenuPurchaselogDisplay display = displayObjectList[(int)DisplayType.Purchaselog].GetComponent<MenuPurchaselogDisplay>();

        DeleteChildObject(display.objScrollContent);

        foreach (var find in this.monthlyPurchaseDataList) {

            var scrollItem = UnityEngine.Object.Instantiate(display.prefabScrollItem);
            // Passing false keeps the prefab's local layout values when it is attached under the
            // scroll content.
            scrollItem.transform.SetParent(display.objScrollContent.transform, false);
            MenuPurchaselogTopScrollItemPrefab scrollItemPrefab = scrollItem.GetComponent<MenuPurchaselogTopScrollItemPrefab>();

            // The listener below reads listNumber from the prefab when it is pressed, so each
            // button sends its own month index.
            scrollItemPrefab.listNumber = find.listNumber;
            scrollItemPrefab.dateTime = find.monthDate;

            scrollItemPrefab.txtDate.SetText("{0}年 {1}月", find.monthDate.Year, find.monthDate.Month);

            scrollItemPrefab.btnSelect.onClick.AddListener(() =>
            {
                ButtonEventAcceptance(ButtonType.Purchaselog_Top_Select, new object[] { scrollItemPrefab.listNumber });
            });
            // Each instance is activated explicitly, after its text and listener are in place.
            scrollItem.SetActive(true);
        }
    }

    private void CreatePurchaselogDetailScrollItem() {
        // Rebuilds the detail rows for the month held in selectMonthlyPurchaseData.
        MenuPurchaselogDetailDisplay display = displayObjectList[(int)DisplayType.PurchaselogDetail].GetComponent<MenuPurchaselogDetailDisplay>();

        DeleteChildObject(display.objScrollContent);

        // The title shows only the year and month of monthDate.
        display.txtDetailTitle.SetText("{0}年 {1}月", selectMonthlyPurchaseData.monthDate.Year, selectMonthlyPurchaseData.monthDate.Month);

        foreach (var find in selectMonthlyPurchaseData.dailyPurchaseDataList) {
            var scrollItem = UnityEngine.Object.Instantiate(display.prefabScrollItem);
            scrollItem.transform.SetParent(display.objScrollContent.transform, false);
            MenuPurchaselogDetailScrollItemPrefab scrollItemPrefab = scrollItem.GetComponent<MenuPurchaselogDetailScrollItemPrefab>();

            scrollItemPrefab.txtName.SetText("{0} {1}個購入", find.itemName, find.itemCount);
            scrollItemPrefab.txtDate.SetText("{0,4}年{1,2}月{2,2}日", find.dateData.Year, find.dateData.Month, find.dateData.Day);
            scrollItem.SetActive(true);
        }
    }


    /*プレゼント画面：ポップアップ項目の追加*/
    private void CreatePresentReceivePopupScrollItem() {
        // Joins genericString without separators. The entries carry their own newlines.
        MenuPresentReceivePopup display = GetModalScript<MenuPresentReceivePopup>(ModalType.PresentReceive);

        // The lines are concatenated in the order the receive handlers added them.
        string itemViewText = string.Empty;

        foreach (string str in genericString) {
            itemViewText += str;
        }

        display.txtMain.SetText(itemViewText);
    }

    /// <summary>
    /// Shared between the receive handlers and the receive popup. A handler fills it just before it
    /// opens the popup.
    /// </summary>
    private List<string> genericString = new List<string>() { };

    /*プレゼント画面：項目の追加*/
    private void SettingPresentScrolls(int page = 0) {
        // Prepares the infinite scroll for the present list. The items themselves are filled
        // through the SetPresentDataItem callback.
        MenuPresentDisplay display = displayObjectList[(int)DisplayType.Present].GetComponent<MenuPresentDisplay>();
        InfiniteScroll scrollContents = display.ScrollContent;

        // Old children are cleared before the scroll is set up again.
        DeleteChildObject(display.objScrollContent);

        display.txtUnopendCount.SetText("未開封 : {0}件", presentDataList.Count);
        var controller = scrollContents.gameObject.GetComponent<PresentInfinitItemController>();

        if (this.presentDataList.Count == 0) {
            // With no presents, the scroll object is deactivated.
            scrollContents.gameObject.SetActive(false);
        }

        // The callback is assigned only once, so repeated redraws do not replace it.
        if (controller.UpdateItem == null) {
            controller.UpdateItem = SetPresentDataItem;
        }

        controller.IndexPage = page;
        // maxPage is set to the number of presents, so the controller asks for indices within the
        // list.
        controller.maxPage = this.presentDataList.Count;

        var view = 7;

        scrollContents.Init(view);
    }


    /*プレゼント画面：項目の追加*/
    private void CreatePresentTopScrollItemInfinit() {
        // Sets up the infinite scroll first, then clears the content again and creates one item
        // per present directly.
        SettingPresentScrolls();

        MenuPresentDisplay display = displayObjectList[(int)DisplayType.Present].GetComponent<MenuPresentDisplay>();

        DeleteChildObject(display.objScrollContent);

        display.txtUnopendCount.SetText("未開封 : {0}件", presentDataList.Count);

        for (int i = 0; i < presentDataList.Count; i++) {
            CreateInfinitScrollItem(i, display);
        }
    }

    /*プレゼント画面：項目の追加*/
    public void CreateInfinitScrollItem(int presentDataCount, MenuPresentDisplay display) {
        // Each item is created under the scroll content and named after its index.
        var scrollItem = Instantiate(display.prefabScrollItem, display.objScrollContent.transform, false);
        scrollItem.name = presentDataCount.ToString();

        SetPresentDataItem(presentDataCount, scrollItem);

        scrollItem.SetActive(true);
    }

    private PresentData selectPresentData = new PresentData();

    /*プレゼント画面：項目に表示するデータの設定*/
    public void SetPresentDataItem(int presentDataCount, GameObject item) {

        // An index at or beyond the list end returns without changing the item. Assigning the
        // parameter only affects this call's local copy.
        if (presentDataCount >= this.presentDataList.Count) {
            presentDataCount = 0;//未設定の場合はリセット
            return;
        }
        else if (0 > presentDataCount) {
            presentDataCount = presentDataList.Count;
        }

        MenuPresentScrollItemPrefab scrollItem = item.GetComponent<MenuPresentScrollItemPrefab>();

        // The item keeps a reference to its present, which the receive listener reads when
        // pressed.
        scrollItem.presentData = presentDataList[presentDataCount];

        // CARD presents show a card image, and all others show a sprite.
        if (scrollItem.presentData.item_type == "CARD") {
            // The card image container is shown and the sprite is hidden. A card image instance is
            // then created inside the container.
            scrollItem.cardObjectParent.SetActive(true);
            scrollItem.imgPresent.gameObject.SetActive(false);

            GameObject cardImage = Instantiate(cardImageUi, scrollItem.cardObjectParent.transform, false);
            CardImageUI cardImageScript = cardImage.GetComponent<CardImageUI>();

            cardImageScript.SetStatus(new CardStatus(scrollItem.presentData.item_id, 1,0,0,0,0), CARD_IMAGE_TYPE.DEFAULT);
        }
        else {
            scrollItem.cardObjectParent.SetActive(false);
            scrollItem.imgPresent.gameObject.SetActive(true);
            // For other types, the sprite comes from ItemDataManager by item type and id.
            scrollItem.imgPresent.sprite = GetItemSprite(scrollItem.presentData.item_type, scrollItem.presentData.item_id);
        }

        scrollItem.txtItemData.SetText("{0}×{1}", ItemType.GetItemName(scrollItem.presentData.item_type, scrollItem.presentData.item_id), scrollItem.presentData.item_num);
        scrollItem.txtDetailData.SetText(scrollItem.presentData.subject);

        // A storage limit of 0 means the present never expires.
        if (scrollItem.presentData.storage_limitation == 0) {
            scrollItem.txtDateData.SetText("保存期間 : 無期限");
        }
        else {
            var time = UnixTime.FromUnixTime(scrollItem.presentData.storage_limitation);
            // Each field is zero-padded. Example: month 3 renders as 03, and minute 5 as 05.
            scrollItem.txtDateData.SetText("保存期間 : {0:D4}/{1:D2}/{2:D2}/{3:D2}:{4:D2}まで", time.Year, time.Month, time.Day, time.Hour, time.Minute);
        }

        // The listener captures the item's presentData, so the press sends the data shown at that
        // moment.
        scrollItem.btnReceive.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.Present_Receive, new object[] { scrollItem.presentData });
        });
    }

    public void CreatePresentHistoryInfinitScrollItem() {
        // Builds one history item per entry, directly, without the infinite scroll.
        MenuPresentHistoryDisplay display = displayObjectList[(int)DisplayType.PresentHistory].GetComponent<MenuPresentHistoryDisplay>();

        DeleteChildObject(display.objScrollContent);

        for (int i = 0; i < presentHistoryDataList.Count; i++) {
            var scrollItem = Instantiate(display.prefabScrollItem, display.objScrollContent.transform, false);

            SetPresentHistoryDateItem(i, scrollItem);

            Debug.Log(i + scrollItem.name);
        }
    }

    private void SetPresentHistoryDateItem(int presentDataCount, GameObject item) {

        if (presentDataCount >= this.presentHistoryDataList.Count) {
            presentDataCount = 0;//未設定の場合はリセット
            return;
        }
        else if (0 > presentHistoryDataList.Count) {
            presentDataCount = presentHistoryDataList.Count;
        }

        MenuPresentScrollItemPrefab scrollItem = item.GetComponent<MenuPresentScrollItemPrefab>();

        // Fills the item from the history entry at this index.
        scrollItem.presentData = presentHistoryDataList[presentDataCount];

        scrollItem.imgPresent.sprite = GetItemSprite(scrollItem.presentData.item_type, scrollItem.presentData.item_id);

        var time = UnixTime.FromUnixTime(scrollItem.presentData.close_date);

        scrollItem.txtItemData.SetText("{0}×{1}", ItemType.GetItemName(scrollItem.presentData.item_type, scrollItem.presentData.item_id), scrollItem.presentData.item_num);
        scrollItem.txtDetailData.SetText(scrollItem.presentData.subject);
        // The date shown is close_date, with the same zero-padded layout as the present list.
        scrollItem.txtDateData.SetText("受取日時 : {0:D4}/{1:D2}/{2:D2}/{3:D2}:{4:D2}", time.Year, time.Month, time.Day, time.Hour, time.Minute);

        // The receive button is hidden, because history entries are already received.
        scrollItem.btnReceive.gameObject.SetActive(false);
        item.SetActive(true);
    }

    /*プレゼント履歴画面：項目の追加*/
    private void SettingPresentHistoryScrolls(int page = 0) {
        // Mirrors SettingPresentScrolls for the history list, except that it does not deactivate
        // the scroll when the list is empty.
        MenuPresentHistoryDisplay display = displayObjectList[(int)DisplayType.PresentHistory].GetComponent<MenuPresentHistoryDisplay>();
        InfiniteScroll scrollContents = display.ScrollContent;

        DeleteChildObject(display.objScrollContent);
        var controller = scrollContents.gameObject.GetComponent<PresentHisInfinitItemController>();

        if (controller.UpdateItem == null) {
            // SetPresentHistoryDateItem becomes the fill callback only when none is set yet.
            controller.UpdateItem = SetPresentHistoryDateItem;
        }

        controller.IndexPage = page;
        controller.maxPage = presentHistoryDataList.Count;
        var view = 7;

        scrollContents.Init(view);
    }


    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old children still exist during the
    /// current frame.
    /// </summary>
    private void DeleteChildObject(GameObject someParentObject) {
        // Calling Destroy while enumerating the transform works because children are only removed
        // at the end of the frame.
        foreach (Transform eachObject in someParentObject.transform) {
            Destroy(eachObject.gameObject);
        }
    }
    #endregion

    #region CONNECTION

    /*通信受付者*/
    private void ConnectAcceptance<T>(ConnectionCode someConnectionCode, Action<T> someSuccessAction) {
        string stringConnection = string.Empty;
        // Maps the enum to the code string the server expects. An unknown code is logged and sent
        // with an empty code.
        switch (someConnectionCode) {
            case ConnectionCode.gft1110:
                stringConnection = "gft1110";
                break;
            case ConnectionCode.gft1120:
                stringConnection = "gft1120";
                break;
            case ConnectionCode.gft1210:
                stringConnection = "gft1210";
                break;
            case ConnectionCode.pnt1110:
                stringConnection = "pnt1110";
                break;
            case ConnectionCode.pnt1111:
                stringConnection = "pnt1111";
                break;
            case ConnectionCode.pnt1120:
                stringConnection = "pnt1120";
                break;
            case ConnectionCode.pnt1220:
                stringConnection = "pnt1220";
                break;
            case ConnectionCode.pnt1230:
                stringConnection = "pnt1230";
                break;
            case ConnectionCode.shp1110:
                stringConnection = "shp1110";
                break;
            case ConnectionCode.shp1120:
                stringConnection = "shp1120";
                break;
            case ConnectionCode.shp1210:
                stringConnection = "shp1210";
                break;
            case ConnectionCode.usr1220:
                stringConnection = "usr1220";
                break;
            case ConnectionCode.usr1230:
                stringConnection = "usr1230";
                break;
            case ConnectionCode.usr1231:
                stringConnection = "usr1231";
                break;
            case ConnectionCode.cnt1210:
                stringConnection = "cnt1210";
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： ConnectAcceptance ： " + someConnectionCode + " ： Switch Case Not Found!!");
                break;
        }
        // The payload starts with the code only. RequestDataSetting adds the per-code fields, and
        // the whole dictionary is then wrapped under node_param.
        Dictionary<string, object> mainDataKey = new Dictionary<string, object> {
            {"code",stringConnection},
        };

        this.RequestDataSetting(someConnectionCode, ref mainDataKey);

        Dictionary<string, object> request = new Dictionary<string, object> {
            {"node_param",mainDataKey},
        };

        // Only the success path is handled here. Counting and the caller's callback run in that
        // order.
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<T>(someConnectionCode, request, Success =>
        {
            // Counter incremented once per successful request, ahead of the callback.
            SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
            someSuccessAction(Success);
        }, true);
    }

    /// <summary>
    /// Base64 helper over the named text encoding.
    /// </summary>
    public class MyBase64str {
        System.Text.Encoding enc;

        public MyBase64str(string encStr) {
            // Encoding.GetEncoding throws ArgumentException for a name it does not know.
            enc = Encoding.GetEncoding(encStr);
        }

        public string Encode(string str) {
            // Converts text to bytes in the chosen encoding, then to a Base64 string.
            return Convert.ToBase64String(enc.GetBytes(str));
        }
        public string Decode(string str) {
            // The reverse conversion. Convert.FromBase64String throws FormatException on invalid
            // Base64.
            return enc.GetString(Convert.FromBase64String(str));
        }
    }

    /*通信内容の設定*/
    private void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam) {
        // Codes not handled below send only their code string.
        if (someConnectionCode == ConnectionCode.gft1210) {
            List<int> giftIdList = new List<int>();
            // Bulk receive sends at most the first 30 ids in list order. Example: with 45
            // presents, ids 0 to 29 go now and 15 stay. This matches the 30-item note in the
            // receive popup.
            if (flagReceiveType) {
                // count is the smaller of 30 and the list size. Example: 12 presents send 12 ids.
                int count = 30;
                if (presentDataList.Count < 30) { count = presentDataList.Count; }
                for (int i = 0; i < count; i++) {
                    giftIdList.Add(presentDataList[i].id);
                }
            }
            else {
                giftIdList.Add(selectPresentData.id);
            }
            someParam.Add("gift_id", giftIdList);
            return;
        }
        else if (someConnectionCode == ConnectionCode.usr1220) {
            // The name is sent as Base64 of its UTF-8 bytes. Example: "AB" becomes "QUI=".
            MyBase64str base64str = new MyBase64str("UTF-8");
            string encodedPlayerName = base64str.Encode(newPlayerName);
            someParam.Add("name", encodedPlayerName);
            return;
        }
        else if (someConnectionCode == ConnectionCode.usr1230) {
            // Sends whatever newPassword currently holds.
            someParam.Add("password", newPassword);
            return;
        }
        else if (someConnectionCode == ConnectionCode.usr1231) {
            // The guid comes from UserData.UserID.
            someParam.Add("guid", SingletonMonoBehaviour<UserData>.Instance.UserID);
            Debug.Log(SingletonMonoBehaviour<UserData>.Instance.UserID);
            return;
        }
    }
    #endregion

    #region DISPLAYCONTROL

    /*表示の制御基礎・どの表示オブジェクトを出すのかを制御する*/
    private void DisplayControlBase(DisplayType someDisplayType = DisplayType.None, Action someBeforeAction = null, Action someAfterAction = null) {
        // Runs in a fixed order: before action, show or hide, after action.
        if (someBeforeAction != null) { someBeforeAction(); }

        bool flagOpen = (someDisplayType == DisplayType.None) ? false : true;

        // With None, the current page (nowDisplayType) is hidden; otherwise the given page is
        // shown. Example: going from Entrance to Present hides Entrance here, then
        // SettingAcceptance makes Present current, and DisplaySettingAfter later shows it.
        displayObjectList[(int)((flagOpen) ? someDisplayType : nowDisplayType)].SetActive((flagOpen) ? true : false);

        if (someAfterAction != null) { someAfterAction(); }
    }

    /*表示の制御・別の表示に遷移させる、遷移用*/
    private void DisplayControlTransition(DisplayType someDisplayType) {
        // Hides the current page first; SettingAcceptance for the target runs in the after action.
        DisplayControlBase(DisplayType.None, null, () =>
        {
            SettingAcceptance(someDisplayType);
        });
    }
    #endregion

    #region MODALCONTROL

    /// <summary>
    /// Live modal instances keyed by type. Each type can be registered once at a time, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<ModalType, GameObject> createModalList = new Dictionary<ModalType, GameObject>();

    /*連想配列・モーダルに指定したリストナンバー*/
    private int GetModalListNumber(ModalType someModalType) {
        // Unknown types log a warning and fall back to slot 0.
        int result = 0;

        switch (someModalType) {
            case ModalType.ShopAgeConfirmSuccess:
                result = 0;
                break;
            case ModalType.ShopAgeConfirmFailure:
                result = 0;
                break;
            case ModalType.ShopRecoveryComplete:
                result = 0;
                break;
            case ModalType.ShopRecoveryUnnecessary:
                result = 0;
                break;
            case ModalType.ShopBuyComplete:
                result = 0;
                break;
            case ModalType.ShopExchangeComplete:
                result = 0;
                break;
            case ModalType.ConfigPLNameChangeError:
                result = 0;
                break;

            case ModalType.ShopExchangeConfirm:
                result = 1;
                break;
            case ModalType.ShopGoldBuyConfirm:
                result = 1;
                break;
            case ModalType.ShopGoldBuyComplete:
                result = 0;
                break;
            case ModalType.ShopRecoveryMoveToBuy:
                result = 1;
                break;
            case ModalType.ShopAgeConfirm:
                result = 1;
                break;
            case ModalType.ConfigPLNameChangeConfirm:
                result = 1;
                break;

            case ModalType.PresentReceive:
                result = 2;
                break;
            case ModalType.ShopBuy:
                result = 3;
                break;
            case ModalType.ShopRecovery:
                result = 4;
                break;
            case ModalType.ConfigPLNameChange:
                result = 5;
                break;
            case ModalType.ConfigInheritingConfirm:
                result = 6;
                break;
            case ModalType.ConfigInheritingComplete:
                result = 7;
                break;
            case ModalType.SpecialShopSelect:
                result = 8;
                break;
            default:
                Debug.LogWarning("MenuSceneManager ： GetModalListNumber ： " + someModalType + " ： Switch Case Not Found!!");
                break;
        }
        return result;
    }

    /*オブジェクトの制御・開閉を制御する*/
    private void ModalControl(bool someOpenOrClose, ModalType someModalType, bool someDelay = false) {
        int objectListNumber = GetModalListNumber(someModalType);

        if (someOpenOrClose) {
            // The catch handles the duplicate-key exception that Dictionary.Add throws when the
            // type is already registered.
            try {
                if (!someDelay) {
                    createModalList.Add(someModalType,
                    ModalWindow.ModalObject(popupObjectList[objectListNumber], "Modal BG", "Modal Main", "Btn Close", () =>
                    {
                        // Closing through the modal's Btn Close releases the lock, even if no
                        // button handler ran.
                        flagBtnEventRun = false;
                    })
                    );
                }
                else {
                    createModalList.Add(someModalType,
                    ModalWindow.ModalObjectLoad(popupObjectList[objectListNumber], "Modal BG", "Modal Main", "Btn Close", () =>
                    {
                        flagBtnEventRun = false;
                    })
                    );
                }
            }
            catch (Exception) {
                Debug.LogWarning(StringExtensions.Yellow("MenuSceneManager : ModalControl : Open : There Is Data Of Same Key!!"));
            }
        }
        else {
            // Closes the registered instance and removes it, so the same type can be opened again.
            if (createModalList.ContainsKey(someModalType)) {
                ModalWindow.SetClose(createModalList[someModalType]);
                createModalList.Remove(someModalType);
            }
            else { Debug.LogWarning(StringExtensions.Yellow("MenuSceneManager : ModalControl : Close : There Is Data Not Found!!")); }
        }
    }

    /*オブジェクトの取得・ゲームオブジェクトを取得*/
    private GameObject GetModalObject(ModalType someModalType) {
        // Returns the registered instance, or null after logging when the type is not open.
        if (createModalList.ContainsKey(someModalType)) {
            return createModalList[someModalType];
        }

        Debug.LogWarning("MenuSceneManager : GetModalObject : " + someModalType + StringExtensions.Yellow(" : There Is Data Not Found!!"));
        return null;
    }

    /*オブジェクトの取得・ジェネリック型で取得したゲームオブジェクトに設定しているスクリプトを取得*/
    private T GetModalScript<T>(ModalType someModalType) {
        // Returns default(T), which is null for component types, when the modal is not open or the
        // component is missing.
        if (createModalList.ContainsKey(someModalType)) {
            if (createModalList[someModalType].GetComponent<T>() != null) {
                return createModalList[someModalType].GetComponent<T>();
            }

            Debug.LogWarning("MenuSceneManager : GetModalScript : " + someModalType + StringExtensions.Yellow(" : There Is Type Not Attach!!"));
            return default(T);
        }

        Debug.LogWarning("MenuSceneManager : GetModalScript : " + someModalType + StringExtensions.Yellow(" : There Is Data Not Found!!"));
        return default(T);
    }

    #endregion

    #region TEMPMETHOD

    #region UTILITY

    /// <summary>
    /// Closes every tracked modal before it changes scene.
    /// </summary>
    void GotoTitleScene() {
        if (createModalList.Count != 0) {
            // Keys are copied first because ModalControl removes entries while the loop runs.
            foreach (ModalType modalType in new List<ModalType>(createModalList.Keys)) {
                ModalControl(false, modalType);
            }
        }
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true, false);
    }

    /// <summary>
    /// The same as GotoTitleScene, but the target is the main page scene.
    /// </summary>
    void GotoMainScene() {
        if (createModalList.Count != 0) {
            foreach (ModalType modalType in new List<ModalType>(createModalList.Keys)) {
                ModalControl(false, modalType);
            }
        }
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true, false);
    }
    #endregion

    #region SORT

    /// <summary>
    /// Orders by year, then month, both ascending, and by day descending. PurchaseDateConvert
    /// reverses the sorted list, so the final order is newest month first with days ascending
    /// inside each month. Example: 2023-05-03, 2023-05-20 and 2023-04-10 end up as 05-03, 05-20,
    /// 04-10.
    /// </summary>
    private static int PurchaseDateCompare(PurchaseDateAndCount a, PurchaseDateAndCount b) {
        // Subtraction gives the sign directly; year, month and day values are small enough for
        // int. Example: day 3 against day 20 in the same month returns 17, so the day-3 entry
        // sorts after the day-20 entry.
        if (a.year - b.year != 0) {
            return a.year - b.year;
        }
        if (a.month - b.month != 0) {
            return a.month - b.month;
        }
        else {
            return b.day - a.day;
        }
    }
    #endregion
    #endregion
}
