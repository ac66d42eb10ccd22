/*
 * Drives a collapsible deck picker: when collapsed, slot 0 shows the currently selected deck, and
 * when opened the panel grows and lists the user's decks for one of four job tabs. Init must run
 * first, because it loads the selected deck, groups all decks into per-job lists and wires the tab
 * buttons. Every button goes through ButtonEventAcceptance, which lets only one event run at a
 * time through flagBtnEventRun, and Open, Close and ChangeView release that lock when they finish.
 * Picking a different deck sends a server request, stores the new NowSelectDeckID in UserData,
 * rebuilds the slots and collapses the panel with a tween.
 */
using PrideTor;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DeckSelectModule : MonoBehaviour
{
    /// <summary>
    /// Keys of the handler table in ButtonEventAcceptance; None has no entry there, so it only
    /// produces the warning log.
    /// </summary>
    private enum ButtonType
    {
        None = -1,
        Open = 0,
        Close = 1,
        ChangeViewForFighter = 2,
        ChangeViewForNinjya = 3,
        ChangeViewForElf = 4,
        ChangeViewForPriest = 5,
        DeckSelect = 6,
    }

    /// <summary>
    /// Each value is both an index into userDeckDataList and a job_id band: value v covers job_id
    /// v*10+10 through v*10+19, so Elf (2) covers 30 to 39. None means no band matched and is not a
    /// valid list index.
    /// </summary>
    public enum ViewType
    {
        None = -1,
        Fighter = 0,
        Ninjya = 1,
        Elf = 2,
        Priest = 3
    }

    /// <summary>
    /// Panel whose RectTransform height is tweened between 240 when collapsed and 585 when open.
    /// </summary>
    [SerializeField]
    private GameObject deckSelectModuleRootObject = null;

    /// <summary>
    /// Title bar whose anchored y is tweened between 0 when collapsed and 68 when open.
    /// </summary>
    [SerializeField]
    private GameObject deckSelectModuleTitleObject = null;

    /// <summary>
    /// Receives the job name from OnViewTypeChanged, not a deck name.
    /// </summary>
    [SerializeField]
    private Text txtDeckName = null;

    [SerializeField]
    private Image jobIcon = null;

    /// <summary>
    /// Its listener and label are swapped by SettingTitleObject between opening the panel and
    /// cancelling.
    /// </summary>
    [SerializeField]
    private Button btnModeChange = null;

    [SerializeField]
    private Text txtModeChange = null;

    /// <summary>
    /// Active only while the panel is in its open state.
    /// </summary>
    [SerializeField]
    private GameObject objBackGround = null;

    [SerializeField]
    private ScrollRect scrollRect = null;

    [SerializeField]
    private GameObject scrollContent = null;

    /// <summary>
    /// Deck slots, each of which needs a DeckSelectModuleItem; indices 0 to 3 are addressed
    /// directly, so at least four are required, and slot 0 also serves as the collapsed display of
    /// the current deck.
    /// </summary>
    [SerializeField]
    private List<GameObject> deckDataObjectList = null;

    [SerializeField]
    private Button btnFighterView = null;

    [SerializeField]
    private Button btnNinjyaView = null;

    [SerializeField]
    private Button btnElfView = null;

    [SerializeField]
    private Button btnPriestView = null;

    [SerializeField]
    private Sprite spriteCharaDefaultIcon = null;

    /// <summary>
    /// Duration shared by both tweens of every open and close animation, which also use
    /// paramAnimationType as their ease.
    /// </summary>
    [SerializeField]
    private float paramAnimationTime;

    [SerializeField]
    private GoEaseType paramAnimationType;

    /// <summary>
    /// Busy lock set by ButtonEventAcceptance; while it is true, further button events are
    /// rejected, so every handler path has to clear it when its work, including any tween or server
    /// reply, has ended, or the module stops reacting to clicks.
    /// </summary>
    public bool flagBtnEventRun = false;

    /// <summary>
    /// Becomes true only when the open tween finishes and false only when the close tween finishes;
    /// DeckSelect uses it to tell a click on the collapsed top slot from a pick in the open list.
    /// </summary>
    private bool flagOpenOrClose = false;

    /// <summary>
    /// Selects the prm server calls for opening, cancelling and picking, instead of the local-only
    /// open and cancel and the dec1250 pick.
    /// </summary>
    private bool flagPrivateRoom = false;

    private Action openAction;

    private Action closeAction;

    /// <summary>
    /// The deck matching UserData.NowSelectDeckID; it decides the initial tab, the deck shown in
    /// slot 0 and which list slot is highlighted.
    /// </summary>
    private UserDeckData nowUserDeckData = new UserDeckData();

    /// <summary>
    /// Four lists indexed by (int)ViewType, each holding that job's decks in descending deck_id
    /// order.
    /// </summary>
    private List<List<UserDeckData>> userDeckDataList = new List<List<UserDeckData>>();

    private ViewType nowViewType = ViewType.None;

    /// <summary>
    /// List.Find returns null when no deck's deck_id equals NowSelectDeckID.
    /// </summary>
    private UserDeckData GetNowSelectDeckData()
    {
        return SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find((UserDeckData data) => data.deck_id == SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID);
    }

    /// <summary>
    /// Appends one list per ViewType value 0 to 3; FindAll runs its lambda during the same
    /// iteration, so each list is filtered with that iteration's i.
    /// </summary>
    private void GetAndSortUserDeckData()
    {
        for (int i = 0; i < 4; i++)
        {
            var list = new List<UserDeckData>();
            // For example, i = 1 keeps job_id 20 to 29, the Ninjya band.
            list.AddRange(SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll((UserDeckData data) => data.job_id >= i * 10 + 10 && data.job_id < i * 10 + 20));
            // The subtraction comparator sorts ascending and Reverse then puts the highest deck_id
            // first: ids 5, 2, 9 become 2, 5, 9 and then 9, 5, 2.
            list.Sort((a, b) => a.deck_id - b.deck_id);
            list.Reverse();

            this.userDeckDataList.Add(list);
        }
    }

    /// <summary>
    /// 現在表示されているデッキの職業判定.
    /// </summary>
    private void SetViewType()
    {
        // Checks the same bands as ViewType: a job_id of 27 falls in 20 to 29 and selects Ninjya.
        // A job_id outside 10 to 49 leaves nowViewType as it was.
        if (nowUserDeckData.job_id >= (int)ViewType.Fighter * 10 + 10 && nowUserDeckData.job_id < (int)ViewType.Fighter * 10 + 20)
        {
            this.nowViewType = ViewType.Fighter;
        }
        else if (nowUserDeckData.job_id >= (int)ViewType.Ninjya * 10 + 10 && nowUserDeckData.job_id < (int)ViewType.Ninjya * 10 + 20)
        {
            this.nowViewType = ViewType.Ninjya;
        }
        else if (nowUserDeckData.job_id >= (int)ViewType.Elf * 10 + 10 && nowUserDeckData.job_id < (int)ViewType.Elf * 10 + 20)
        {
            this.nowViewType = ViewType.Elf;
        }
        else if (nowUserDeckData.job_id >= (int)ViewType.Priest * 10 + 10 && nowUserDeckData.job_id < (int)ViewType.Priest * 10 + 20)
        {
            this.nowViewType = ViewType.Priest;
        }

        // The icon and label are refreshed from whatever nowViewType holds after the checks,
        // including an unchanged value.
        OnViewTypeChanged(this.nowViewType);
    }

    /// <summary>
    /// 現在開けているかどうか.
    /// </summary>
    public bool GetModuleState()
    {
        return this.flagOpenOrClose;
    }

    /// <summary>
    /// 初期化関数.
    /// </summary>
    public void Init(bool somePrivateRoom = false, Action someOpenAction = null, Action someCloseAction = null)
    {
        // All button paths read the state set here, so Init has to run before the first click.
        this.flagPrivateRoom = somePrivateRoom;

        this.openAction = someOpenAction == null ? null : someOpenAction;
        this.closeAction = someCloseAction == null ? null : someCloseAction;

        // 必要な基本情報取得.
        this.nowUserDeckData = GetNowSelectDeckData();
        // The selected deck and the grouped lists must both exist before SetViewType and Setting,
        // which read job_id and index userDeckDataList with the resulting view.
        GetAndSortUserDeckData();

        // 初回表示用の職業判定.
        SetViewType();

        // 各種ボタンのインタラブル情報の設定.
        SettingTabButtonInteractable();

        // 初回表示用のデータを取得.
        Setting();

        // 上部バーの表示情報を上書き.
        SettingForTop();

        // 各表示情報の設定.
        SettingTitleObject(false);

        // 各種ボタンの初期化と設定.
        btnFighterView.onClick.RemoveAllListeners();
        // Removing listeners before adding keeps repeated Init calls from stacking handlers on the
        // tab buttons.
        btnFighterView.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ChangeViewForFighter);
        });

        btnNinjyaView.onClick.RemoveAllListeners();
        btnNinjyaView.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ChangeViewForNinjya);
        });

        btnElfView.onClick.RemoveAllListeners();
        btnElfView.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ChangeViewForElf);
        });

        btnPriestView.onClick.RemoveAllListeners();
        btnPriestView.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.ChangeViewForPriest);
        });

        // Rootオブジェクトの初期化.
        deckSelectModuleRootObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 240f);
        // Snaps straight to the collapsed pose, the same 240 height and 0 offset the close tween
        // targets, without animating.
        deckSelectModuleTitleObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

        // 各フラグの初期化.
        this.flagOpenOrClose = false;
        // With both flags cleared, the first mode-button click is accepted and DeckSelect treats a
        // slot click as a request to open.
        this.flagBtnEventRun = false;
    }

    /// <summary>
    /// 情報の設定.
    /// </summary>
    private void Setting()
    {
        // 全デッキアイテムの初期化.
        foreach (var deckDateObj in this.deckDataObjectList)
        {
            // Item Init blanks each slot and turns its grey-out on, and hiding the icon leaves
            // unused slots empty.
            deckDateObj.GetComponent<DeckSelectModuleItem>().Init();
            deckDateObj.GetComponent<DeckSelectModuleItem>().imgIcon.gameObject.SetActive(false);
        }

        // 表示データ.
        var count = this.userDeckDataList[(int)this.nowViewType].Count;

        // デッキが一つもない時.
        if (count == 0)
        {
            // With no decks for this job, every slot keeps the blank, grayed state set above.
            return;
        }

        // デッキが一つしかない時.
        if (count == 1)
        {
            // A single deck goes to slot 0 and is highlighted whether or not it is the selected
            // deck.
            var item = this.deckDataObjectList[0].GetComponent<DeckSelectModuleItem>();

            item.userDeckData = this.userDeckDataList[(int)this.nowViewType][0];
            item.txtName.SetText(item.userDeckData.deck_name);

            item.btnSelect.gameObject.SetActive(true);
            item.btnSelect.onClick.RemoveAllListeners();

            // Only a deck holding exactly 10 cards gets a click handler; any other count grays the
            // slot out with the 未完成 warning and adds no listener.
            if (item.userDeckData.NowCardNumber() == 10)
            {
                item.btnSelect.onClick.AddListener(() =>
                {
                    ButtonEventAcceptance(ButtonType.DeckSelect, new object[] { item.userDeckData });
                });
                item.imgGrayout.gameObject.SetActive(false);
                item.txtWarning.SetText(string.Empty);
            }
            else
            {
                item.imgGrayout.gameObject.SetActive(true);
                item.txtWarning.SetText("未完成");
            }

            SettingSprite(ref item.imgIcon, this.userDeckDataList[(int)this.nowViewType][0]);

            item.flagSelected = true;

            return;
        }

        // デッキが複数ある時.
        int roopCount = 0;
        // Slots are filled in order from deck 0, but the last deck always goes to slot 3. With 3
        // decks: deck 0 to slot 0, deck 1 to slot 1, then roopCount 2 equals count-1, so deck 2
        // goes to slot 3 and slot 2 stays blank; with 2 decks, slots 0 and 3 are used. With more
        // decks than slots, the loop ends once every slot is filled and later decks are not shown.
        foreach (var deckDateObj in this.deckDataObjectList)
        {
            // デッキの最大個数より、表示データが少ない場合.
            if (roopCount == count - 1)
            {
                // Slot 3 is used instead of the current slot, and the break stops the loop after
                // the last deck.
                var item = this.deckDataObjectList[3].GetComponent<DeckSelectModuleItem>();

                item.userDeckData = this.userDeckDataList[(int)this.nowViewType][roopCount];
                item.txtName.SetText(item.userDeckData.deck_name);

                item.btnSelect.gameObject.SetActive(true);
                item.btnSelect.onClick.RemoveAllListeners();

                if (item.userDeckData.NowCardNumber() == 10)
                {
                    item.btnSelect.onClick.AddListener(() =>
                    {
                        ButtonEventAcceptance(ButtonType.DeckSelect, new object[] { item.userDeckData });
                    });
                    item.imgGrayout.gameObject.SetActive(false);
                    item.txtWarning.SetText(string.Empty);
                }
                else
                {
                    item.imgGrayout.gameObject.SetActive(true);
                    item.txtWarning.SetText("未完成");
                }

                SettingSprite(ref item.imgIcon, this.userDeckDataList[(int)this.nowViewType][roopCount]);

                // Highlights the slot whose deck_id matches the stored selected deck.
                if (this.userDeckDataList[(int)this.nowViewType][roopCount].deck_id == this.nowUserDeckData.deck_id)
                {
                    item.flagSelected = true;
                }
                else
                {
                    item.flagSelected = false;
                }

                break;
            }

            // 表示するデータを集めていく.
            {
                var item = deckDateObj.GetComponent<DeckSelectModuleItem>();

                item.userDeckData = this.userDeckDataList[(int)this.nowViewType][roopCount];
                item.txtName.SetText(item.userDeckData.deck_name);

                item.btnSelect.gameObject.SetActive(true);
                item.btnSelect.onClick.RemoveAllListeners();

                if (item.userDeckData.NowCardNumber() == 10)
                {
                    item.btnSelect.onClick.AddListener(() =>
                    {
                        ButtonEventAcceptance(ButtonType.DeckSelect, new object[] { item.userDeckData });
                    });
                    item.imgGrayout.gameObject.SetActive(false);
                    item.txtWarning.SetText(string.Empty);
                }
                else
                {
                    item.imgGrayout.gameObject.SetActive(true);
                    item.txtWarning.SetText("未完成");
                }

                SettingSprite(ref item.imgIcon, this.userDeckDataList[(int)this.nowViewType][roopCount]);

                if (this.userDeckDataList[(int)this.nowViewType][roopCount].deck_id == this.nowUserDeckData.deck_id)
                {
                    item.flagSelected = true;
                }
                else
                {
                    item.flagSelected = false;
                }

                // roopCount advances only here, so it counts filled slots and is also the index of
                // the next deck to place.
                roopCount++;
            }
        }
    }

    /// <summary>
    /// Puts the current deck in slot 0 for the collapsed view; its click handler is bound whatever
    /// its card count and goes to DeckSelect, which opens the panel while it is closed.
    /// </summary>
    private void SettingForTop()
    {
        var item = this.deckDataObjectList[0].GetComponent<DeckSelectModuleItem>();

        item.userDeckData = this.nowUserDeckData;
        item.txtName.SetText(item.userDeckData.deck_name);

        item.btnSelect.onClick.RemoveAllListeners();
        item.btnSelect.onClick.AddListener(() =>
        {
            ButtonEventAcceptance(ButtonType.DeckSelect, new object[] { item.userDeckData });
        });

        item.imgGrayout.gameObject.SetActive(false);

        SettingSprite(ref item.imgIcon, this.nowUserDeckData);

        // Clears highlights on slots 0 to 3, overriding any that Setting set, so the collapsed
        // view shows none.
        this.deckDataObjectList[0].GetComponent<DeckSelectModuleItem>().flagSelected = false;
        this.deckDataObjectList[1].GetComponent<DeckSelectModuleItem>().flagSelected = false;
        this.deckDataObjectList[2].GetComponent<DeckSelectModuleItem>().flagSelected = false;
        this.deckDataObjectList[3].GetComponent<DeckSelectModuleItem>().flagSelected = false;
    }

    /// <summary>
    /// Shows the image only when the deck has a card found in the user's card data; the sprite is
    /// loaded from the card bundle under u followed by that card's mainImageName. A null deck or no
    /// matching card hides the image.
    /// </summary>
    private void SettingSprite(ref Image someImage, UserDeckData userDeckData)
    {
        if (userDeckData != null)
        {
            CardStatus cardStatus = GetLerderCardStatus(userDeckData);

            if (cardStatus != null)
            {
                someImage.gameObject.SetActive(true);
                string assetFile = string.Format("u{0}", cardStatus.mainImageName);
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", assetFile);

                return;
            }
        }

        someImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Walks card_map in order and returns the first entry whose index exists in Usercarddata, or
    /// null when none does, which includes an empty card_map.
    /// </summary>
    private static CardStatus GetLerderCardStatus(UserDeckData userDeckData)
    {
        foreach (var index in userDeckData.card_map)
        {
            CardStatus card = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.FirstOrDefault((CardStatus x) => x.index == index);
            if (card != null)
            {
                return card;
            }
        }

        return null;
    }

    /// <summary>
    /// 各ボタンのインタラブル情報の設定.
    /// </summary>
    private void SettingTabButtonInteractable()
    {
        // Enables all four tabs, then disables only the tab of the current view so it cannot be
        // clicked again; with None every tab stays enabled.
        this.btnFighterView.interactable = true;
        this.btnNinjyaView.interactable = true;
        this.btnElfView.interactable = true;
        this.btnPriestView.interactable = true;

        if (this.nowViewType == ViewType.Fighter)
        {
            this.btnFighterView.interactable = false;
        }
        else if (this.nowViewType == ViewType.Ninjya)
        {
            this.btnNinjyaView.interactable = false;
        }
        else if (this.nowViewType == ViewType.Elf)
        {
            this.btnElfView.interactable = false;
        }
        else if (this.nowViewType == ViewType.Priest)
        {
            this.btnPriestView.interactable = false;
        }
    }

    /// <summary>
    /// true gives the open state, with the background shown and the mode button acting as a cancel;
    /// false gives the collapsed state, where the same button opens the panel.
    /// </summary>
    private void SettingTitleObject(bool someOpneOrClose)
    {
        if (someOpneOrClose)
        {
            this.objBackGround.SetActive(true);

            this.btnModeChange.onClick.RemoveAllListeners();
            this.btnModeChange.onClick.AddListener(() =>
            {
                // false marks a cancel, which in a private room sends prm1264 before collapsing.
                ButtonEventAcceptance(ButtonType.Close, new object[] { false });
            });

            this.txtModeChange.SetText("キャンセル");
        }
        else
        {
            this.objBackGround.SetActive(false);

            this.btnModeChange.onClick.RemoveAllListeners();
            this.btnModeChange.onClick.AddListener(() =>
            {
                ButtonEventAcceptance(ButtonType.Open);
            });

            this.txtModeChange.SetText("デッキ選択");
        }
    }

    /// <summary>
    /// ビュータイプ判定用の関数.
    /// </summary>
    private void OnViewTypeChanged(ViewType viewType)
    {
        // Loads the job face icon from the job bundle and writes the job name into txtDeckName;
        // None clears both.
        Sprite sprite;
        string name;
        switch (viewType)
        {
            case ViewType.Fighter:
                sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico11");
                name = "ファイター";
                break;
            case ViewType.Ninjya:
                sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico21");
                name = "ニンジャ";
                break;
            case ViewType.Elf:
                sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico31");
                name = "エルフ";
                break;
            case ViewType.Priest:
                sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico41");
                name = "プリースト";
                break;
            default:
                sprite = null;
                name = string.Empty;
                break;
        }

        // Unity's Object-to-bool conversion hides the icon when the sprite is null, as in the None
        // case.
        this.jobIcon.gameObject.SetActive(sprite);
        this.jobIcon.sprite = sprite;
        this.txtDeckName.text = name;
    }

    /// <summary>
    /// ボタンイベント受付関数.
    /// 実際の処理は各関数で行う.
    /// </summary>
    /// <param name="someType"></param>
    /// <param name="someParams"></param>
    private void ButtonEventAcceptance(ButtonType someType, object[] someParams = null)
    {
        // The table is rebuilt on each call and its lambdas capture someParams; the casts run only
        // when the chosen entry is invoked, so Open and the tab events may pass null, while Close
        // and DeckSelect need an array whose first element is the bool or deck.
        var dict = new Dictionary<ButtonType, Action>();

        dict.Add(ButtonType.Open, () => { Open(); });
        dict.Add(ButtonType.Close, () => { Close((bool)someParams[0]); });

        dict.Add(ButtonType.ChangeViewForFighter, () => { ChangeView(ViewType.Fighter); });
        dict.Add(ButtonType.ChangeViewForNinjya, () => { ChangeView(ViewType.Ninjya); });
        dict.Add(ButtonType.ChangeViewForElf, () => { ChangeView(ViewType.Elf); });
        dict.Add(ButtonType.ChangeViewForPriest, () => { ChangeView(ViewType.Priest); });

        dict.Add(ButtonType.DeckSelect, () => { DeckSelect((UserDeckData)someParams[0]); });

        // Every ButtonType except None has an entry, so the warning is reached only for None.
        if (dict.ContainsKey(someType))
        {
            // Rejects any event while another is still running, including one that is waiting for
            // a server reply or a tween.
            if (this.flagBtnEventRun)
            {
                Debug.Log(StringExtensions.Yellow("DeckSelectModule ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!"));
                return;
            }

            Debug.Log("DeckSelectModule ： ButtonEventAcceptance ： " + someType);
            // Set before invoking, so the handler or its callbacks decide when the lock is
            // released.
            flagBtnEventRun = true;
            dict[someType]();
        }
        else
        {
            Debug.LogWarning("DeckSelectModule ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
        }
    }

    /// <summary>
    /// Runs openAction first, then sets the tab states, the slot list and the open title state
    /// before tweening; in a private room those steps wait for the prm1260 reply. The module counts
    /// as open and accepts clicks again only after both tweens end.
    /// </summary>
    private void Open()
    {
        if (this.openAction != null)
        {
            this.openAction();
        }

        if (this.flagPrivateRoom)
        {
            this.ConnectPrm1260(
                (response) =>
                {
                    SettingTabButtonInteractable();
                    Setting();
                    SettingTitleObject(true);

                    AnimationDeckSelectModule(true, () =>
                    {
                        this.flagOpenOrClose = true;
                        flagBtnEventRun = false;
                    });
                });
        }
        else
        {
            SettingTabButtonInteractable();
            Setting();
            SettingTitleObject(true);

            AnimationDeckSelectModule(true, () =>
            {
                this.flagOpenOrClose = true;
                flagBtnEventRun = false;
            });
        }
    }

    /// <summary>
    /// Collapses the panel and recomputes the tab from nowUserDeckData, so a tab switched while
    /// open goes back to the selected deck's job. A cancel (someDeckChange false) in a private room
    /// first sends prm1264. closeAction runs after the close tween, once both flags are cleared.
    /// </summary>
    private void Close(bool someDeckChange = true)
    {
        if (this.flagPrivateRoom && someDeckChange == false)
        {
            ConnectPrm1264(
                (response) =>
                {
                    SetViewType();
                    SettingForTop();
                    SettingTitleObject(false);

                    AnimationDeckSelectModule(false, () =>
                    {
                        this.flagOpenOrClose = false;
                        flagBtnEventRun = false;
                        if (this.closeAction != null)
                        {
                            closeAction();
                        }
                    });
                });
        }
        else
        {
            SetViewType();
            SettingForTop();
            SettingTitleObject(false);

            AnimationDeckSelectModule(false, () =>
            {
                this.flagOpenOrClose = false;
                flagBtnEventRun = false;
                if (closeAction != null)
                {
                    closeAction();
                }
            });
        }
    }

    /// <summary>
    /// Clicking the current tab only releases the lock; otherwise the icon, tab states and slots
    /// are rebuilt for the new job. No tween runs here, so the lock is released before returning.
    /// </summary>
    private void ChangeView(ViewType someViewType)
    {
        if (this.nowViewType == someViewType)
        {
            flagBtnEventRun = false;
            return;
        }

        this.nowViewType = someViewType;
        OnViewTypeChanged(someViewType);
        SettingTabButtonInteractable();
        Setting();

        flagBtnEventRun = false;
    }

    /// <summary>
    /// デッキ選択.
    /// </summary>
    /// <param name="someUserDeckData"></param>
    private void DeckSelect(UserDeckData someUserDeckData)
    {
        // While closed, a slot click opens the panel; in the collapsed view this is the click on
        // slot 0.
        if (this.flagOpenOrClose)
        {
            if (this.flagPrivateRoom)
            {
                // Picking the already selected deck is handled as a cancel and sends no request.
                if (SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID == someUserDeckData.deck_id)
                {
                    Close(false);
                    return;
                }

                ConnectPrm1262(someUserDeckData.deck_id,
                    (success) =>
                    {
                        // A result of 3 leaves NowSelectDeckID unchanged and closes as a cancel.
                        if (success.result == 3)
                        {

                            Close(false);
                            return;
                        }

                        // The new ID is stored before nowUserDeckData is re-read, because
                        // GetNowSelectDeckData looks the deck up by that ID; Close then shows it
                        // in slot 0 and picks its tab.
                        SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = someUserDeckData.deck_id;

                        this.nowUserDeckData = GetNowSelectDeckData();
                        Setting();
                        // Close is called directly, not through ButtonEventAcceptance, because the
                        // lock is still held from the DeckSelect event; the end of its tween
                        // releases it.
                        Close();
                    });
            }
            else
            {
                if (SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID == someUserDeckData.deck_id)
                {
                    Close(false);
                    return;
                }

                // Outside a private room the same flow uses the dec1250 request.
                ConnectDec1250(someUserDeckData.deck_id,
                    (success) =>
                    {
                        if (success.result == 3)
                        {

                            Close(false);
                            return;
                        }

                        SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = someUserDeckData.deck_id;

                        this.nowUserDeckData = GetNowSelectDeckData();
                        Setting();
                        Close();
                    });
            }
        }
        else
        {
            Open();
        }
    }

    /// <summary>
    /// Each Connect helper nests the request code, plus deck_id where one is given, under
    /// node_param and passes the reply to the supplied callback.
    /// </summary>
    private void ConnectDec1250(int someSelectDeckID, Action<NodeDataDEC1250> someSuccessAction)
    {
        Dictionary<string, object> node_param = new Dictionary<string, object>
        {
            { "code", "dec1250" },
            { "deck_id", someSelectDeckID }
        };

        Dictionary<string, object> param = new Dictionary<string, object>
        {
            { "node_param", node_param }
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataDEC1250>(ConnectionCode.dec1250, param, (Success) =>
         {
             someSuccessAction(Success);
         }, true);
    }

    /// <summary>
    /// Sends prm1260 with only its code; Open continues in the callback.
    /// </summary>
    private void ConnectPrm1260(Action<NodeDataPRM1260> someConnectEndAction = null)
    {
        Dictionary<string, object> node_param = new Dictionary<string, object>
        {
            { "code", "prm1260" }
        };

        Dictionary<string, object> param = new Dictionary<string, object>
        {
            { "node_param", node_param }
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataPRM1260>(ConnectionCode.prm1260, param, (Success) =>
        {
            someConnectEndAction(Success);
        }, true);
    }

    private void ConnectPrm1262(int someSelectDeckID, Action<NodeDataPRM1262> someConnectEndAction = null)
    {
        Dictionary<string, object> node_param = new Dictionary<string, object>
        {
            { "code", "prm1262" },
            { "deck_id", someSelectDeckID }
        };

        Dictionary<string, object> param = new Dictionary<string, object>
        {
            { "node_param", node_param }
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataPRM1262>(ConnectionCode.prm1262, param, (Success) =>
        {
            someConnectEndAction(Success);
        }, true);
    }

    private void ConnectPrm1264(Action<NodeDataPRM1264> someConnectEndAction = null)
    {
        Dictionary<string, object> node_param = new Dictionary<string, object>
        {
            { "code", "prm1264" }
        };

        Dictionary<string, object> param = new Dictionary<string, object>
        {
            { "node_param", node_param }
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataPRM1264>(ConnectionCode.prm1264, param, (Success) =>
        {
            someConnectEndAction(Success);
        }, true);
    }

    /// <summary>
    /// Runs two tweens with the same duration and ease; each completion sets its own flag, and
    /// someEndAction runs once, from whichever completion finds both flags set.
    /// </summary>
    private void AnimationDeckSelectModule(bool someOpenOrClose, Action someEndAction = null)
    {
        // Locals captured and shared by both onComplete closures.
        bool flagRootAnim = false;
        bool flagTitleAnim = false;

        if (someOpenOrClose)
        {
            // ルートオブジェクトアニメ.
            Go.to(
                this.deckSelectModuleRootObject.transform,
                this.paramAnimationTime,
                new GoTweenConfig()
                    .sizeDelta(new Vector2(0f, 585f))
                    .setEaseType(this.paramAnimationType)
                    .onComplete(rootEndAction =>
                    {
                        flagRootAnim = true;
                        if (flagRootAnim == true && flagTitleAnim == true)
                        {
                            if (someEndAction != null)
                            {
                                someEndAction();
                            }
                        }
                    }));

            // タイトルオブジェクトアニメ.
            Go.to(
                this.deckSelectModuleTitleObject.transform,
                paramAnimationTime,
                new GoTweenConfig()
                    .anchoredPosition(new Vector2(0f, 68f))
                    .setEaseType(this.paramAnimationType)
                    .onComplete(titleEndAction =>
                    {
                        flagTitleAnim = true;
                        if (flagRootAnim == true && flagTitleAnim == true)
                        {
                            if (someEndAction != null)
                            {
                                someEndAction();
                            }
                        }
                    }));
        }
        else
        {
            // ルートオブジェクトアニメ.
            Go.to(
                this.deckSelectModuleRootObject.transform,
                this.paramAnimationTime,
                new GoTweenConfig()
                    .sizeDelta(new Vector2(0f, 240f))
                    .setEaseType(this.paramAnimationType)
                    .onComplete(rootEndAction =>
                    {
                        flagRootAnim = true;
                        if (flagRootAnim == true && flagTitleAnim == true)
                        {
                            if (someEndAction != null)
                            {
                                someEndAction();
                            }
                        }
                    }));

            // タイトルオブジェクトアニメ.
            Go.to(
                this.deckSelectModuleTitleObject.transform,
                paramAnimationTime,
                new GoTweenConfig()
                    .anchoredPosition(new Vector2(0f, 0f))
                    .setEaseType(this.paramAnimationType)
                    .onComplete(titleEndAction =>
                    {
                        flagTitleAnim = true;
                        if (flagRootAnim == true && flagTitleAnim == true)
                        {
                            if (someEndAction != null)
                            {
                                someEndAction();
                            }
                        }
                    }));
        }
    }
}
