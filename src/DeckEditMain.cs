/*
 * Runs a deck-editing screen where owned cards are dragged between a fixed set of deck slots and a
 * paged scroll list, then sent through the network manager or taken into an AR scene. Two
 * dictionaries map each slot GameObject of the deck and scroll DragArea to a CardAccessor, and a
 * card's status lives on that accessor's CardImageUI, so moving a card means reassigning
 * cardStatus and then calling SetActiveForCardStatus. Drags share two floating accessors: one
 * follows the pointer and one animates the card a drop displaces, and both hide themselves when
 * their tween ends. Initialize must run before any handler because it builds those dictionaries;
 * it is reached through SceneStart, or through Start when Awake had to create its own UserData.
 * After a sell, level up or craft, UserCardList is rebuilt first and the deck and scroll areas are
 * then resolved again from it.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleARCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Implements the IDragObjectHandler callbacks for both DragArea instances. A handler tells the two
/// areas apart by comparing the object's parent with deckBaseObject or scrollBaseObject, so every
/// slot must be a direct child of one of them.
/// </summary>
public class DeckEditMain : SceneRoot, IDragObjectHandler {

    //元カード関連
    
    [Header("元カード"), SerializeField, Tooltip("prefab")]
    private GameObject cardImageUIPrefab;

    //ドラッグカード関連

    [Header("ドラッグカード"), SerializeField, Tooltip("GameObject")]
    private GameObject dragCardPrefab;

    //Root関連

    [Header("メイン Transform"), SerializeField, Tooltip("Transform")]
    private RectTransform rootTransform;

    //エリア関連

    [Header("デッキエリア"), SerializeField, Tooltip("GameObject")]
    private GameObject deckBaseObject;

    [Header("スクロールエリア"), SerializeField, Tooltip("GameObject")]
    private GameObject scrollBaseObject;

    /// <summary>
    /// Shown only while an earlier page exists; see SetTexts.
    /// </summary>
    [SerializeField, Tooltip("左矢印 GameObject")]
    private GameObject scrollLeftObject;

    /// <summary>
    /// Shown only while a later page exists; see SetTexts.
    /// </summary>
    [SerializeField, Tooltip("右矢印 GameObject")]
    private GameObject scrollRightObject;

    //簡易テキスト表示

    [Header("カード簡易テキスト表示"), SerializeField, Tooltip("GameObject")]
    private GameObject cardTextObject;

    //デッキコスト表示

    [Header("コスト表示"), SerializeField, Tooltip("NumberUI")]
    private NumberUI costNumberUI;

    //スイッチボタンやボタン類
    [Header("スイッチとボタン"), SerializeField, Tooltip("SwithButton")]
    private SwithButton jobSwitchButton;

    [SerializeField, Tooltip("SwithButton")]
    private SwithButton modeSwitchButton;

    [SerializeField, Tooltip("Button")]
    private Button sortButton;

    [SerializeField, Tooltip("GameObject")]
    private GameObject sortModalPrefab;

    [SerializeField, Tooltip("Button")]
    private Button okButton;

    [SerializeField, Tooltip("Button")]
    private Button autoButton;

    [SerializeField, Tooltip("Button")]
    private Button backButton;

    /// <summary>
    /// Deactivated in Awake when ARCore reports an unsupported configuration or the OS API level is
    /// below 24.
    /// </summary>
    [SerializeField, Tooltip("Button")]
    private Button arKitButton;

    [Header("テキスト"), SerializeField, Tooltip("ページ Text")]
    private Text pageText;

    [SerializeField, Tooltip("クラフトポイント Text")]
    private Text pointText;

    //カード詳細

    [Header("カード詳細モーダル"), SerializeField, Tooltip("GameObject")]
    private GameObject cardDetilModalPrefab;

    [SerializeField, Tooltip("GameObject")]
    private GameObject cardSellModalPrefab;

    /// <summary>
    /// One prefab serves both level up and craft; the bool passed to its Init selects which.
    /// </summary>
    [SerializeField, Tooltip("GameObject")]
    private GameObject cardVarietyModalPrefab;

    /// <summary>
    /// Set only when Awake had to create UserData itself; it makes Start load asset bundles and
    /// call Initialize, and makes Initialize grant one copy of every card.
    /// </summary>
    private bool isUnitTest;
    private bool isConnect;

    /// <summary>
    /// Copied from UserData in Initialize; picks the Userdeckdata entry that SetUpDeckCards loads
    /// and the deck_id that DeckSaveDone sends.
    /// </summary>
    private int SelectedDeckID;
    /// <summary>
    /// Drives the job filter in refreshScrollStatus, the auto deck, the job switch label and the
    /// job_id sent on save.
    /// </summary>
    private JOB_TYPE DeckJobType;
    /// <summary>
    /// Taken from the saved deck, or from the job's name for a new deck, and sent unchanged on
    /// save.
    /// </summary>
    private string DeckName;

    //開始時に読み込んだデッキ
    private List<int> StartDeckCardIndexList;

    //デッキエリア
    private DragArea deckArea;

    //スクロールエリア
    private DragArea scrollArea;

    //ドラッグ中のカード用
    private CardAccessor dragCardAccessor;

    //ドラッグ終了時に入れ替える
    private CardAccessor swapCardAccessor;

    //drag系のアクセッサ
    private Dictionary<GameObject, CardAccessor> deckAccessorDic;

    //スクロール系　反則　わざわざcardstatusもっている
    private Dictionary<GameObject, CardAccessor> scrollAccessorDic;

    //所持カードリスト
    private List<CardStatus> UserCardList;

    //選択中カードリスト
    private List<CardStatus> selectCardList;

    void Awake()
    {
        // When no object named UserData exists, one is created from Resources with the fighter job
        // and an unused deck ID. isUnitTest is then set so that Start loads the assets and
        // initializes the scene on its own.
        if (GameObject.Find("UserData") == null)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("UserData"));
            obj.name = "UserData";
            SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = JOB_TYPE.FIGHTER;
            SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = SingletonMonoBehaviour<UserData>.Instance.GetUnusedDeckID();
            isUnitTest = true;
        }

        //AR非対応端末回避用
        if ((Session.Status == SessionStatus.ErrorSessionConfigurationNotSupported) || GetVersion() < 24)
        {
            // Hiding the button also cuts off OnClickArButton from it. GetVersion returns 23 when
            // the Java class cannot be queried, so in that case the button is hidden too.
            arKitButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Initialize is awaited, so the scene is fully set up before SceneStart finishes.
    /// </summary>
    public override IEnumerator SceneStart()
    {
        yield return StartCoroutine(Initialize());
    }

    public override IEnumerator SceneEnd()
    {
        yield break;
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Only the self-created UserData case does work here; otherwise Initialize comes through
        // SceneStart. Each bundle load is awaited in turn, and sounds are registered only after
        // the last load has finished.
        if (isUnitTest)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Init();
            SingletonMonoBehaviour<AssetBundleManager>.Instance.IsLocalTest = true;
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.DownloadAssetBundleCoroutine());
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("csv"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("text"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("card"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("job"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("enemy"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("image"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("bgm"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("se"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("voice"));
            SingletonMonoBehaviour<SoundManager>.Instance.AddSoundsFromAssetBundle();

            // Initialize runs last, after every load above has completed.
            yield return StartCoroutine(Initialize());
        }
    }

    IEnumerator Initialize()
    {
        // Deck ID and job are read once here; later code uses these copies rather than UserData.
        SelectedDeckID = SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID;
        DeckJobType = SingletonMonoBehaviour<UserData>.Instance.SelectedJobType;

        //ローカルテストでは全カードを表示可能にする
        //サーバテストではインデックスが発行されている＆所持数１枚以上のカードのみ
        if (isUnitTest)
        {
            // Every id in CardStatusDic becomes one CardStatus, and num counts 1, 2, 3 and so on,
            // so that argument differs for each card.
            int num = 1;
            UserCardList = new List<CardStatus>();
            foreach (int id in CardStatus.CardStatusDic.Keys)
            {
                UserCardList.Add(new CardStatus(id, 1, num, 0, 1));
                num++;
            }
        }
        else
        {
            // Only cards with num above zero are offered. UpdateUserCardData applies the same
            // filter again after a sell, level up or craft.
            UserCardList = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Where(x => x.num > 0).ToList();
        }

        //アクセッサ初期化
        swapCardAccessor = CreateDragChildCardImageUI(dragCardPrefab);
        // Two separate floating cards are made. This one follows the pointer and swapCardAccessor
        // animates a displaced card, so a swap can show both at once.
        dragCardAccessor = CreateDragChildCardImageUI(dragCardPrefab);

        //デッキエリア初期化
        deckArea = deckBaseObject.GetComponent<DragArea>();
        deckArea.Initialize(false);
        deckArea.iDragObjectHandler = this;
        // deckAccessorDic must exist before SetUpDeckCards, which writes statuses through it.
        deckAccessorDic = CreateChildCardImageUI(new List<GameObject>(deckArea.dragObjectDic.Values));
        //デッキにセットする
        yield return StartCoroutine(SetUpDeckCards());

        //スクロールエリア初期化
        scrollArea = scrollBaseObject.GetComponent<DragArea>();
        scrollArea.Initialize(true);
        scrollArea.iDragObjectHandler = this;
        // Built before the first refreshScrollStatus, because SetChildCardImageUI looks up this
        // dictionary by slot object.
        scrollAccessorDic = CreateChildCardImageUI(new List<GameObject>(scrollArea.dragObjectDic.Values));

        // The switches take their buttons in their Start, which an empty new deck has not waited for.
        yield return null;

        //職業スイッチ
        jobSwitchButton.SetButtonText(0, "全体");
        jobSwitchButton.SetButtonText(1, CardStatus.GetNameJobType(DeckJobType));
        jobSwitchButton.SetButtonText(2, "共通");
        // Select is set to 0 before the first refreshScrollStatus, which reads it as the filter
        // for common cards plus the deck's job.
        jobSwitchButton.Select = 0;
        jobSwitchButton.SetButtonAction(0, () =>
        {
            refreshScrollStatus();
        });
        jobSwitchButton.SetButtonAction(1, () =>
        {
            refreshScrollStatus();
        });
        jobSwitchButton.SetButtonAction(2, () =>
        {
            refreshScrollStatus();
        });
        
        //一覧モード
        modeSwitchButton.SetButtonText(0, "一覧モード");
        modeSwitchButton.SetButtonText(1, "生成モード");
        // Mode 0 lists owned cards and allows dragging. Mode 1 lists craftable cards, DragEnabled
        // refuses every drag, and SetColorCard leaves colors alone.
        modeSwitchButton.Select = 0;
        modeSwitchButton.SetButtonAction(0, () =>
        {
            refreshScrollStatus();
        });
        modeSwitchButton.SetButtonAction(1, () =>
        {
            refreshScrollStatus();
        });

        //ボタンの設定
        sortButton.onClick.AddListener(() => OnClikSortButton());
        okButton.onClick.AddListener(() => OnClickOKButton());
        backButton.onClick.AddListener(() => OnClickBackButton());
        autoButton.onClick.AddListener(() => OnClickAutoButton());
        arKitButton.onClick.AddListener(() => OnClickArButton());

        //実行が遅いので一度だけ実行する        
        refreshScrollStatus();

        // Cost is computed after SetUpDeckCards has filled the slots; it also decides whether OK
        // can be clicked.
        RefreshDeckCost();

        //隠したテキストを一番手前にもってくる
        cardTextObject.SetActive(false);
        cardTextObject.transform.SetAsLastSibling();

        //粉吹きエフェクト
        SingletonMonoBehaviour<PerticleEffectController>.Instance.PlayPerticleEffect("BluePageEffect");
    }

    /// <summary>
    /// 画面上のテキストをセットする
    /// </summary>
    void SetTexts()
    {
        // Shows text such as "2/5". The left arrow appears only when Page > 1 and the right one
        // only when Page < PageMax, so a single page hides both.
        pageText.text = scrollArea.Page + "/" + scrollArea.PageMax;
        pointText.text = SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point.ToString();

        scrollLeftObject.SetActive(scrollArea.Page > 1);
        scrollRightObject.SetActive(scrollArea.Page < scrollArea.PageMax);
    }

    /// <summary>
    /// Builds a hidden floating card: an instance of p under rootTransform, with a card image child
    /// at its origin. Only the drag and swap cards are made this way; they are shown on demand and
    /// hide themselves when their tween ends.
    /// </summary>
    private CardAccessor CreateDragChildCardImageUI(GameObject p)
    {
        GameObject cardObject = Instantiate(p);
        cardObject.transform.SetParent(rootTransform, false);
        cardObject.SetActive(false);

        GameObject cardUIObject = Instantiate(cardImageUIPrefab);
        cardUIObject.transform.SetParent(cardObject.transform, false);
        cardUIObject.transform.localPosition = Vector3.zero;

        return new CardAccessor(cardObject, cardUIObject);
    }

    /// <summary>
    /// DragObject用のカードイメージ配置
    /// 初回１回の実行のみ
    /// </summary>
    /// <param name="objectList"></param>
    private Dictionary<GameObject, CardAccessor> CreateChildCardImageUI(List<GameObject> objectList)
    {
        // The keys are the slot GameObjects themselves, which is how the handlers map a dragged or
        // clicked object back to its accessor. Each image starts hidden until a status is bound.
        Dictionary<GameObject, CardAccessor> accessorDic = new Dictionary<GameObject, CardAccessor>();
        foreach (GameObject cardRoot in objectList)
        {
            GameObject scrollImageUI = Instantiate(cardImageUIPrefab);
            scrollImageUI.transform.SetParent(cardRoot.transform, false);
            scrollImageUI.transform.localPosition = Vector3.zero;
            scrollImageUI.SetActive(false);

            accessorDic[cardRoot] = new CardAccessor(cardRoot, scrollImageUI);
        }

        return accessorDic;
    }

    /// <summary>
    /// デッキのコスト表示
    /// </summary>
    void RefreshDeckCost()
    {
        // Averages over filled slots only and scales by ten with integer division: costs 3, 4 and
        // 4 give 11 * 10 / 3 = 36. An empty deck shows 0 and disables OK, which also keeps the
        // division from running with a zero count.
        int costSum = 0;
        int count = 0;
        foreach (int index in deckArea.dragObjectDic.Keys)
        {
            GameObject cardRoot = deckArea.dragObjectDic[index];
            CardStatus card = deckAccessorDic[cardRoot].cardStatus;
            if (card != null)
            {
                costSum += card.cost;
                count++;
            }
        }

        if (count == 0)
        {
            costNumberUI.Number = 0;
            okButton.interactable = false;
        }
        else
        {
            costNumberUI.Number = (costSum * 10) / count;
            okButton.interactable = true;
        }

    }

    /// <summary>
    /// カードの表示を更新
    /// </summary>
    /// <param name="card"></param>
    /// <param name="isUse"></param>
    void SetColorCard(CardAccessor card, bool isUse)
    {
        // Gray (0.5) marks a scroll card that is already in the deck. In create mode (Select 1)
        // the color is left as it is.
        if (modeSwitchButton.Select == 0)
        {
            if (isUse)
            {
                card.cardImageUI.cardImage.color = new Color(0.5f, 0.5f, 0.5f);
            }
            else
            {
                card.cardImageUI.cardImage.color = Color.white;
            }
        }
        else
        {
            //生成モード時何もなし
        }
    }

    /// <summary>
    /// Finds the scroll card with the same card index as a deck card, looking only at scroll slots
    /// whose image is visible. A card on another page is therefore not found, and an empty deck
    /// slot also gives null. The drop animations use the result to fly a card back to that slot.
    /// </summary>
    private CardAccessor GetScrollCardForDeckCard(CardAccessor deckCard)
    {
        if (deckCard.cardStatus == null)
        {
            return null;
        }

        int index = deckCard.cardStatus.index;
        foreach (CardAccessor scrollCard in scrollAccessorDic.Values)
        {
            if (!scrollCard.cardImageUIObject.activeSelf) continue;
            if (scrollCard.cardStatus == null) continue;
            if (index == scrollCard.cardStatus.index) return scrollCard;
        }
        return null;
    }

    /// <summary>
    /// Un-grays the scroll copy of a deck card that is leaving the deck, stopping at the first
    /// match. Unlike GetScrollCardForDeckCard, it does not look at visibility.
    /// </summary>
    void SetUseDeckOutCard(CardAccessor deckCard)
    {
        if (deckCard.cardStatus == null)
        {
            return;
        }

        int index = deckCard.cardStatus.index;
        foreach (CardAccessor scrollCard in scrollAccessorDic.Values)
        {
            if (scrollCard.cardStatus == null) continue;
            if (index == scrollCard.cardStatus.index)
            {
                SetColorCard(scrollCard, false);
                break;
            }
        }
    }

    /// <summary>
    /// Grays a scroll card when any deck slot holds the same card index. A scroll card with no
    /// status is compared as index 0.
    /// </summary>
    private void SetUseDeckForScrollCard(CardAccessor scrollCard)
    {
        //使用中のカードかどうかは
        //スクロールカードをインデックスとして捜査対象は
        bool isUse = false;

        int index = 0;
        if (scrollCard.cardStatus != null) index = scrollCard.cardStatus.index;
        //デッキカードの見る
        foreach (CardAccessor deckCard in deckAccessorDic.Values)
        {
            if (deckCard.cardStatus == null) continue;
            if (index == deckCard.cardStatus.index)
            {
                isUse = true;
                break;
            }
        }
        SetColorCard(scrollCard, isUse);
    }

    /// <summary>
    /// スクロールカード配置
    /// スクロール時にスクロールカード用に子のGameObjectを生成する
    /// 描画があるのでコルーチンでスクロールさせよう
    /// </summary>
    /// <param name="objectDic">childGameObjectのimageUIのオブジェクトを取得する辞書</param>
    private IEnumerator SetChildCardImageUI(Dictionary<int, GameObject> objectDic, List<CardStatus> cardStatusList)
    {
        // Every slot image is hidden first and a frame passes; then each key is used directly as
        // an index into cardStatusList. Keys outside 0..Count-1 stay hidden: with 13 cards, a key
        // of 15 shows nothing. One card is bound per frame, so a page fills in over several
        // frames.
        foreach (GameObject cardRoot in objectDic.Values)
        {
            scrollAccessorDic[cardRoot].cardImageUIObject.SetActive(false);
        }

        yield return null;

        List<int> numList = new List<int>(objectDic.Keys);
        foreach (int num in numList)
        {
            GameObject cardRoot = objectDic[num];
            if (0 <= num && num < cardStatusList.Count)
            {
                scrollAccessorDic[cardRoot].cardImageUIObject.SetActive(true);
                scrollAccessorDic[cardRoot].cardImageUI.SetStatus(cardStatusList[num], CARD_IMAGE_TYPE.DEFAULT);
                // The color is set after SetStatus, so the gray in-use mark matches the deck at
                // the moment of binding.
                SetUseDeckForScrollCard(scrollAccessorDic[cardRoot]);
                yield return null;
            }
        }
    }

    /// <summary>
    /// On drag start the floating card takes the source's status. A deck slot hides its own image
    /// because the card is lifted out. A scroll slot stays visible but gray, because the card it
    /// offers stays listed.
    /// </summary>
    void DragStartDragCardObject(GameObject dragObject)
    {
        if (deckBaseObject == dragObject.transform.parent.gameObject)
        {
            deckAccessorDic[dragObject].cardImageUIObject.SetActive(false);
            dragCardAccessor.cardImageUI.SetStatus(deckAccessorDic[dragObject].cardImageUI.cardStatus, CARD_IMAGE_TYPE.DEFAULT);
        }
        else
        {
            SetColorCard(scrollAccessorDic[dragObject], true);
            dragCardAccessor.cardImageUI.SetStatus(scrollAccessorDic[dragObject].cardImageUI.cardStatus, CARD_IMAGE_TYPE.DEFAULT);
        }
    }

    /// <summary>
    /// ドロップ時のページないのカード交換を行う
    /// </summary>
    /// <param name="dropObject"></param>
    /// <param name="screenPosition"></param>
    void DragEndDropCard(GameObject dropObject, Vector2 screenPosition)
    {
        // Handles three cases: a drag from the scroll list, a drag from the deck released inside
        // the deck area, and a drag from the deck released anywhere else. Slot statuses change
        // only in tween completion handlers, so code that runs right after a SetMoveTween call
        // still sees the old values.
        if (scrollBaseObject == dropObject.transform.parent.gameObject)
        {
            //スクロールからデッキに移動したとき
            GameObject deckObject = deckArea.GetGameObjectFromPoint(screenPosition);
            // Dropped on a deck slot: the floating card flies there, and the slot takes the scroll
            // card's status when it lands. The scroll card stays gray because it is now in the
            // deck.
            if (deckObject != null)
            {
                //デッキの座標
                Vector3 deckPosition = deckArea.GetScreenPositionDragObject(deckObject);

                //ドラッグに移動
                dragCardAccessor.SetMoveTween(deckPosition, 0.15f, () =>
                {
                    //完了時
                    SetUseDeckOutCard(deckAccessorDic[deckObject]);
                    // The line above has already un-grayed the scroll copy of the card being
                    // replaced. Cost is refreshed because the set of deck cards has changed.
                    deckAccessorDic[deckObject].cardStatus = scrollAccessorDic[dropObject].cardStatus;
                    deckAccessorDic[deckObject].SetActiveForCardStatus();
                    RefreshDeckCost();
                });

                //それぞれの状態で動作を変える
                CardAccessor scrollCard = GetScrollCardForDeckCard(deckAccessorDic[deckObject]);
                // This lookup runs before the tween finishes, so it reads the card still in the
                // slot, which is the one being displaced. When that card is visible in the scroll
                // list, the swap card carries it back to its scroll slot.
                if (scrollCard != null)
                {
                    //空でないのでスワップを行う。

                    //IDにデータがあるときはデッキにはあるがスワップカードにそのIDのスクロールカードが存在している
                    //スワップカード表示
                    swapCardAccessor.gameObject.SetActive(true);
                    swapCardAccessor.gameObject.transform.localPosition = deckPosition;
                    swapCardAccessor.cardImageUI.SetStatus(scrollCard.cardStatus, CARD_IMAGE_TYPE.DEFAULT);
                    //スクロールカードの該当カードに移動して終了

                    //戻りポジション
                    Vector3 scrollPosition = scrollArea.GetScreenPositionDragObject(scrollCard.gameObject);
                    // Targets far to either side are pulled in to a fixed point. x = 450 becomes
                    // (525, -250) with a 0.3 s flight, x = -420 becomes (-525, -250), and x = 100
                    // keeps its position with a shorter 0.2 s flight.
                    float time = 0.3f;
                    if (scrollPosition.x >= 400)
                    {
                        scrollPosition = new Vector3(525, -250, 0);
                    }
                    else if(scrollPosition.x <= -400)
                    {
                        scrollPosition = new Vector3(-525, -250, 0);
                    }
                    else
                    {
                        time = 0.2f;
                    }

                    swapCardAccessor.SetMoveTween(scrollPosition, time);
                }
                else
                {
                    // With no visible scroll copy, the slot's image child is checked directly. A
                    // card with a nonzero cardId is flown to (525, -250); an empty slot gets no
                    // swap animation.
                    CardImageUI[] cardImageUIs = deckObject.GetComponentsInChildren<CardImageUI>();
                    if (cardImageUIs.Length > 0 && cardImageUIs[0].cardStatus.cardId != 0)
                    {
                        //選択エリアではないので該当のカードはいない

                        //スワップカード表示
                        swapCardAccessor.gameObject.SetActive(true);
                        swapCardAccessor.gameObject.transform.localPosition = deckPosition;
                        swapCardAccessor.cardImageUI.SetStatus(cardImageUIs[0].cardStatus, CARD_IMAGE_TYPE.DEFAULT);
                        //スクロールカードの該当カードに移動して終了
                        swapCardAccessor.SetMoveTween(new Vector3(525, -250), 0.3f);
                    }                    
                }
            }
            else
            {
                //ないので戻りポジションを探す
                Vector3 dragPosition = scrollArea.GetScreenPositionDragObject(dropObject);

                // Released outside every deck slot: the floating card returns to its own scroll
                // slot, which is shown again and un-grayed on arrival.
                dragCardAccessor.SetMoveTween(dragPosition, 0.15f, () =>
                {
                    scrollAccessorDic[dropObject].SetActiveForCardStatus();
                    SetColorCard(scrollAccessorDic[dropObject], false);
                });
            }
        }
        else if (deckArea.isAreaContainsPoint(screenPosition))
        {
            //デッキから移動したとき
            GameObject deckObject = deckArea.GetGameObjectFromPoint(screenPosition);
            // Moves from deck to deck keep the same set of cards, so this branch needs no cost
            // refresh.
            float time = 0.15f;
            if (deckObject != null && deckObject != dropObject)
            {
                // Target slot occupied, so the cards swap. Both statuses are captured before the
                // tweens start, so neither completion handler reads a value the other has already
                // changed.
                if (deckAccessorDic[deckObject].cardStatus != null)
                {
                    //スワップ系
                    CardStatus dropCardStatus = deckAccessorDic[dropObject].cardStatus;
                    CardStatus deckCardStatus = deckAccessorDic[deckObject].cardStatus;

                    dragCardAccessor.SetMoveTween(deckArea.GetScreenPositionDragObject(deckObject), time, () =>
                    {
                        deckAccessorDic[deckObject].cardStatus = dropCardStatus;
                        deckAccessorDic[deckObject].SetActiveForCardStatus();
                    });

                    swapCardAccessor.gameObject.SetActive(true);
                    swapCardAccessor.gameObject.transform.localPosition = deckArea.GetScreenPositionDragObject(deckObject);
                    swapCardAccessor.cardImageUI.SetStatus(deckCardStatus, CARD_IMAGE_TYPE.DEFAULT);
                    swapCardAccessor.SetMoveTween(deckArea.GetScreenPositionDragObject(dropObject), time, () =>
                    {
                        deckAccessorDic[dropObject].cardStatus = deckCardStatus;
                        deckAccessorDic[dropObject].SetActiveForCardStatus();                        
                    });
                    // The target's image is hidden at once, so while both cards fly the card being
                    // swapped out is drawn only by the swap card.
                    deckAccessorDic[deckObject].cardImageUIObject.SetActive(false);
                }
                else
                {
                    //デッキのカードを選択したドロップオブジェクトの場所に移動
                    dragCardAccessor.SetMoveTween(deckArea.GetScreenPositionDragObject(deckObject), time, () =>
                    {
                        // Target empty: the card moves there and its source slot is cleared,
                        // leaving a gap.
                        deckAccessorDic[deckObject].cardStatus = deckAccessorDic[dropObject].cardStatus;
                        deckAccessorDic[deckObject].SetActiveForCardStatus();
                        deckAccessorDic[dropObject].cardStatus = null;
                        deckAccessorDic[dropObject].SetActiveForCardStatus();
                    });
                }
            }
            else
            {
                //ないので戻りポジションを探す
                Vector3 dragPosition = deckArea.GetScreenPositionDragObject(dropObject);

                // Dropped on its own slot or between slots: the card returns and its slot image is
                // shown again.
                dragCardAccessor.SetMoveTween(dragPosition, time, () =>
                {
                    deckAccessorDic[dropObject].SetActiveForCardStatus();
                });
            }
        }
        else
        {
            //デッキからスクロールにも戻らなかった場合
            CardAccessor scrollCard = GetScrollCardForDeckCard(deckAccessorDic[dropObject]);

            // The card leaves the deck. It flies to its scroll copy if that copy is on the current
            // page, and otherwise to a fixed point. In both cases, on arrival the scroll copy is
            // un-grayed, the slot is cleared and the cost is refreshed.
            if (scrollCard != null)
            {
                //空でないのでスワップを行う。

                //戻りポジション
                Vector3 scrollPosition = scrollArea.GetScreenPositionDragObject(scrollCard.gameObject);
                // Same pull-in rule as the scroll-to-deck swap: beyond ±400 on x the target
                // becomes (±525, -250) with 0.3 s, otherwise the real position with 0.2 s.
                float time = 0.3f;
                if (scrollPosition.x >= 400)
                {
                    scrollPosition = new Vector3(525, -250, 0);
                }
                else if (scrollPosition.x <= -400)
                {
                    scrollPosition = new Vector3(-525, -250, 0);
                }
                else
                {
                    time = 0.2f;
                }

                //スクロールカードの該当カードに移動して終了
                dragCardAccessor.SetMoveTween(scrollPosition, time, () =>
                {
                    SetUseDeckOutCard(deckAccessorDic[dropObject]);
                    deckAccessorDic[dropObject].cardStatus = null;
                    deckAccessorDic[dropObject].SetActiveForCardStatus();
                    dragCardAccessor.gameObject.SetActive(false);
                    RefreshDeckCost();
                });
            }
            else
            {
                //空
                dragCardAccessor.SetMoveTween(new Vector3(525, -250), 0.3f, () =>
                {
                    SetUseDeckOutCard(deckAccessorDic[dropObject]);
                    deckAccessorDic[dropObject].cardStatus = null;
                    deckAccessorDic[dropObject].SetActiveForCardStatus();
                    dragCardAccessor.gameObject.SetActive(false);
                    RefreshDeckCost();
                });
            }
        }
    }

    /// <summary>
    /// クリックしたら詳細を表示
    /// </summary>
    /// <param name="clicObject"></param>
    public void ClicObject(GameObject clicObject)
    {
        // The status comes from whichever area the object's parent belongs to. A click on an empty
        // slot does nothing; otherwise the detail modal opens for that card.
        CardStatus cardStatus;
        if (deckBaseObject == clicObject.transform.parent.gameObject)
        {
            cardStatus = deckAccessorDic[clicObject].cardStatus;
        }
        else
        {
            cardStatus = scrollAccessorDic[clicObject].cardStatus;
        }

        if (cardStatus == null)
        {
            return;
        }

        var modal = ModalWindow.ModalObjectLoad(cardDetilModalPrefab, "Modal BG", "Modal Main", null, null);
        CardDetailModal cardModal = modal.GetComponent<CardDetailModal>();

        // Local function handed to the detail modal. It closes that modal and opens the sell,
        // level up or craft modal chosen by buttontype; each of these, on completion, closes
        // itself and refreshes the same three things in the same order.
        void ButtonAction(CardDetailModal.ButtonType buttontype, CardStatus selectedCardStatus)
        {
            //モーダルを閉じてモードに入る
            ModalWindow.SetClose(modal);

            switch (buttontype)
            {
                //売却
                case CardDetailModal.ButtonType.OpenSell:

                    ModalWindow.SetClose(modal);
                    var modal2 = ModalWindow.ModalObject(cardSellModalPrefab, "Modal BG", "Modal Main", null, null);
                    CardSellModal cardModal2 = modal2.GetComponent<CardSellModal>();
                    // UpdateUserCardData must run before refreshDeckStatus, which finds each deck
                    // card again in the rebuilt UserCardList. refreshScrollStatus(false) then
                    // keeps the current page, lowered to the last page if the list became shorter.
                    cardModal2.Init(selectedCardStatus, () =>
                    {
                        //売却したのでカードデータを更新する
                        ModalWindow.SetClose(modal2);

                        //売却したので消去
                        //キャッシュデータも更新する
                        UpdateUserCardData();
                        //デッキの情報を更新する
                        refreshDeckStatus();
                        //スクロールのその情報を更新する
                        refreshScrollStatus(false);
                    });
                    break;
                //レベルアップ
                case CardDetailModal.ButtonType.OpenLevelup:

                    var modal3 = ModalWindow.ModalObject(cardVarietyModalPrefab, "Modal BG", "Modal Main", null, null);
                    CardVarietyModal cardModal3 = modal3.GetComponent<CardVarietyModal>();
                    // true opens this prefab for level up; the craft case below passes false to
                    // the same prefab.
                    cardModal3.Init(selectedCardStatus, true, () =>
                    {
                        //モーダルを閉じる
                        ModalWindow.SetClose(modal3);

                        //強化したのでキャッシュデータも更新する
                        UpdateUserCardData();
                        //デッキの情報を更新する
                        refreshDeckStatus();
                        //スクロールのその情報を更新する
                        refreshScrollStatus(false);
                    });
                    break;
                //クラフト
                case CardDetailModal.ButtonType.OpenCraft:

                    var modal4 = ModalWindow.ModalObject(cardVarietyModalPrefab, "Modal BG", "Modal Main", null, null);
                    CardVarietyModal cardModal4 = modal4.GetComponent<CardVarietyModal>();
                    cardModal4.Init(selectedCardStatus, false, () =>
                    {
                        //モーダルを閉じる
                        ModalWindow.SetClose(modal4);

                        //クラフトしたのでキャッシュデータも更新する
                        UpdateUserCardData();
                        //デッキの情報を更新する
                        refreshDeckStatus();
                        //スクロールのその情報を更新する
                        refreshScrollStatus(false);
                    });
                    break;
            }
        }

        cardModal.Init(cardStatus, ButtonAction, false, true);
    } 

    /// <summary>
    /// 所持カードリストを更新する
    /// </summary>
    private void UpdateUserCardData()
    {
        //Userdataのデータとスクロールのデータはこちら側で保持しておくため
        UserCardList = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Where(x => x.num > 0).ToList();
    }

    /// <summary>
    /// 要素を長押し、または離したときのイベント
    /// </summary>
    /// <param name="holdObject"></param>
    public void BeginHoldObject(GameObject holdObject)
    {
        //だいたいCardDetailObjectと同じ動き
        CardStatus cardStatus;
        if (deckBaseObject == holdObject.transform.parent.gameObject)
        {
            cardStatus = deckAccessorDic[holdObject].cardStatus;
        }
        else
        {
            cardStatus = scrollAccessorDic[holdObject].cardStatus;
        }

        if (cardStatus == null)
        {
            return;
        }
    }

    public void EndHoldObject(GameObject holdObject)
    {
        // Hides the text panel when a hold ends.
        cardTextObject.SetActive(false);
    }

    /// <summary>
    /// ドラッグ開始のコールバック処理
    /// </summary>
    /// <param name="dragObject"></param>
    public bool DragEnabled(GameObject dragObject)
    {
        //生成モードのときはドラッグできない
        if(modeSwitchButton.Select == 1)
        {
            return false;
        }

        //ドラッグ可能
        if (scrollBaseObject == dragObject.transform.parent.gameObject)
        {
            // A scroll card may be dragged only when its image is visible, its num is above zero
            // and no deck slot already holds its index. This keeps each card to one place in the
            // deck.
            CardAccessor scroll = scrollAccessorDic[dragObject];
            if (scroll.cardImageUIObject.activeSelf)
            {
                //所持数がそもそもない場合は無理
                if (scroll.cardStatus.num <= 0) return false;

                //無い場合はそもそも動かないので出さないようにする
                //使用中もぼかしのだけ　つけると　主観的いドラッグに見えないことがある
                int index = scroll.cardStatus.index;
                foreach (CardAccessor deck in deckAccessorDic.Values)
                {
                    if (deck.cardStatus == null) continue;
                    if (deck.cardStatus.index == index) return false;
                }
                return true;
            }
            return false;
        }
        else
        {
            // A deck slot may be dragged whenever it shows a card; empty slots keep their image
            // hidden and so refuse.
            CardAccessor deck = deckAccessorDic[dragObject];
            if(deck.cardImageUIObject.activeSelf)
            {
                return true;
            }
            return false;
        }
    }
    
    public void DragStart(GameObject dragObject, Vector2 screenPosition)
    {
        // The floating card appears at the pointer. Positions from the handler are written
        // directly as localPosition under rootTransform.
        dragCardAccessor.gameObject.SetActive(true);
        dragCardAccessor.gameObject.transform.localPosition = screenPosition;

        DragStartDragCardObject(dragObject);
    }

    /// <summary>
    /// ドラッグ時のコールバック処理
    /// </summary>
    /// <param name="dragObject"></param>
    /// <param name="screenPosition"></param>
    public void DragObject(GameObject dragObject, Vector2 screenPosition)
    {
        dragCardAccessor.gameObject.transform.localPosition = screenPosition;
    }

    /// <summary>
    /// ドラッグ終了のコールバック処理
    /// </summary>
    /// <param name="dragObject"></param>
    /// <param name="screenPosition"></param>
    public void DragEnd(GameObject dragObject, Vector2 screenPosition)
    {
        // Snaps to the release point first, so the return and drop tweens start from where the
        // pointer let go.
        dragCardAccessor.gameObject.transform.localPosition = screenPosition;

        //あとはそのまま実行
        DragEndDropCard(dragObject, screenPosition);
    }

    /// <summary>
    /// スクロールで更新する際のオブジェクト反映
    /// </summary>
    /// <param name="updateObjectDic"></param>
    public void ScrollUpdateObjectDic(Dictionary<int, GameObject> updateObjectDic)
    {
        // Binding runs as a coroutine against selectCardList, the list that refreshScrollStatus
        // built most recently; the page text updates at once.
        StartCoroutine(SetChildCardImageUI(updateObjectDic, selectCardList));

        //テキスト変更
        SetTexts();
    }

	private void Update()
    {
        
    }

    /// <summary>
    /// Looks up each filled deck slot again by card id in UserCardList; empty slots are skipped and
    /// stay empty. Cost is refreshed because a card that was lost or changed can change the
    /// average.
    /// </summary>
    void refreshDeckStatus()
    {
        //デッキ配置
        foreach(CardAccessor deckAcsessor in deckAccessorDic.Values)
        {
            if(deckAcsessor.cardStatus != null)
            {
                int cardId = deckAcsessor.cardStatus.cardId;
                // Statuses are looked up again by card id after sell, level up or craft, because
                // UserCardList was rebuilt with new objects. A card whose count fell to zero is
                // not found, so its slot becomes null and its image is hidden.
                deckAcsessor.cardStatus = UserCardList.Find(card => card.cardId == cardId);
                deckAcsessor.SetActiveForCardStatus();
            }
        }
        RefreshDeckCost();
    } 

    /// <summary>
    /// スクロールエリアを更新する
    /// </summary>
    /// <param name="isPageReset"></param>
    void refreshScrollStatus(bool isPageReset = true)
    {

        //パターンに一致したカード一覧を取得する
        selectCardList = new List<CardStatus>();
        //全体

        selectCardList.AddRange(UserCardList);

        //生成モードでは生成可能なカードを対象にする
        if (modeSwitchButton.Select == 1)
        {
            // Create mode does not start from UserCardList. It takes every UserData card whose
            // craft is not zero, so unowned craftable cards appear too.
            selectCardList = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Where(x => x.craft != 0).ToList();
        }

        //タイプで絞る(0:全体 1:職業 2:共通)
        switch (jobSwitchButton.Select)
        {
            //全体                
            case 0:
                // Filter 0 keeps common cards plus the deck's job, 1 keeps only the deck's job and
                // 2 keeps only common cards. Any other Select value leaves the list unfiltered.
                selectCardList = selectCardList.FindAll(card => (card.jobType == JOB_TYPE.COMMON || card.jobType == DeckJobType));
                break;
            //職業
            case 1:
                selectCardList = selectCardList.FindAll(card => card.jobType == DeckJobType);
                break;
            //共通
            case 2:
                selectCardList = selectCardList.FindAll(card => card.jobType == JOB_TYPE.COMMON);
                break;
        }
        // SortManager decides the order. OnClikSortButton runs this refresh again only when its
        // modal reports GetSortRunFlag.
        selectCardList =  SortManager.Sort(selectCardList);

        //スクロール
        int maxpage = 1 + (selectCardList.Count - 1) / 10;
        // Ten cards per page by this formula: 1 to 10 cards give one page, 11 give two, 25 give
        // three. A reset goes to page 1; otherwise the current page is kept unless it now exceeds
        // the last page, e.g. page 3 drops to 2 when the list shrinks to 15 cards.
        int targetpage = scrollArea.Page;
        if(isPageReset)
        {
            targetpage = 1;
        }

        if (targetpage > maxpage)
        {
            targetpage = maxpage;
        }
        //ページ数は0(か選択カードリストが0)の場合でも1(1ページ目)を返却
        scrollArea.PageMax = 1 + (selectCardList.Count - 1) / 10;

        scrollArea.ResetPage(targetpage);
    }

    /// <summary>
    /// ソートボタンを押したとき
    /// </summary>
    private void OnClikSortButton()
    {
        // The modal's callback refreshes only when the modal reports a sort run, and then closes
        // the modal; that refresh returns to page 1.
        var modal = ModalWindow.ModalObject(sortModalPrefab, "Modal BG", "Modal Main", null, null);
        SortModal sortModal = modal.GetComponent<SortModal>();
        sortModal.Init(null, () =>
        {
            if (sortModal.GetSortRunFlag())
            {
                refreshScrollStatus();
            }
            ModalWindow.SetClose(modal);
        });
    }

    /// <summary>
    /// Backボタンを押したとき
    /// </summary>
    public void OnClickBackButton()
    {
        // An empty deck leaves without asking. An edited deck asks: yes goes through the OK flow
        // and no leaves without saving. An unchanged deck leaves at once.
        if (isCardEmpty())
        {
            SingletonMonoBehaviour<SceneController>.Instance.BackScene();
        }
        else if (isEditDeck())
        {
            ModalWindow.ModalYesNo(
                "確認",
                "デッキの内容が変更されています.\nこれまでの編集を保存しますか？",
                () =>
                {
                    // The OK flow may ask again, for example when some slots are still empty.
                    OnClickOKButton();
                },
                () =>
                {
                    SingletonMonoBehaviour<SceneController>.Instance.BackScene();
                });
        }
        else
        {
            SingletonMonoBehaviour<SceneController>.Instance.BackScene();
        }
    }

    /// <summary>
    /// OKボタンを押したとき
    /// </summary>
    public void OnClickOKButton()
    {
        // Empty is checked before partial, because an empty deck would also fail isCardCountError.
        // An empty deck is never saved, a partial deck is saved only after confirmation, and a
        // full deck is saved at once. Each save leaves the scene only from the save's success
        // callback.
        if (isCardEmpty())
        {
            ModalWindow.ModalYesNo(
                "デッキセット確認",
                "デッキにカードがセットされていません.\n変更を破棄しますか？",
                () =>
                {
                    //全部未セットなら素直に戻る
                    //BackSceneと同じ内容
                    SingletonMonoBehaviour<SceneController>.Instance.BackScene();
                },
                null);
        }
        else if (isCardCountError())
        {
            ModalWindow.ModalYesNo(
                "デッキセット確認",
                "デッキに必要な枚数がセットされていません.\n途中で保存しますか？",
                () =>
                {
                    DeckSaveDone(() =>
                    {
                        //BackSceneと同じ内容
                        SingletonMonoBehaviour<SceneController>.Instance.BackScene();
                    });
                },
                null);
        }
        else
        {
            DeckSaveDone(() =>
            {
                //BackSceneと同じ内容
                SingletonMonoBehaviour<SceneController>.Instance.BackScene();
            });
        }
    }

    /// <summary>
    /// 左矢印ボタンを押したとき
    /// 右にスクロール
    /// </summary>
    public void OnClickLeftArrowButton()
    {
        //右にスクロール
        scrollArea.RightScroll();
    }

    /// <summary>
    /// 右矢印ボタンを押したとき
    /// 左にスクロール
    /// </summary>
    public void OnClickRightArrowButton()
    {
        //左にスクロール
        scrollArea.LeftScroll();
    }

    /// <summary>
    /// ARモード
    /// </summary>
    public void OnClickArButton()
    {
        // AR needs every slot filled. An edited full deck is saved first, and GoARmode runs from
        // the save's success callback.
        if (isCardCountError())
        {
            ModalWindow.ModalOk(
                "ARモード確認",
                "ARモードに必要な枚数がセットされていません.",
                null);
        }
        else if (isEditDeck())
        {
            ModalWindow.ModalYesNo(
                "確認",
                "デッキの内容が変更されています。\n変更を保存してARモードに移行しますか？",
                () =>
                {
                    DeckSaveDone(() =>
                    {
                        GoARmode();
                    });
                },
                null);
        }
        else
        {
            ModalWindow.ModalYesNo(
                "ARモード確認",
                "ARモードに移行しますか？",
                () =>
                {
                    GoARmode();
                },
                null);
        }
    }

    /// <summary>
    /// 初期デッキ作成
    /// </summary>
    IEnumerator SetUpDeckCards()
    {
        // Reset before loading, so that isEditDeck compares against this deck only.
        StartDeckCardIndexList = new List<int>();

        //SelectedDeckIDを元に生成する
        UserDeckData Deckdata = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == SelectedDeckID);

        List<int> cardList;
        // No saved deck has this ID. DeckEditType 1 builds an auto deck, and 2 copies card_map
        // from a deck with this job's ID and deck_id below 200. Any other value leaves every slot
        // empty and the start list empty.
        if (Deckdata == null)
        {
            //ない場合はおそらく新規作成なのでデフォルトデッキ作成
            DeckName = CardStatus.GetNameJobType(DeckJobType);

            //DeckEditType参照から
            if (SingletonMonoBehaviour<UserData>.Instance.DeckEditType == 1)
            {
                cardList = DeckEdit.GetAutoDeck(UserCardList, DeckJobType);
            }
            else if (SingletonMonoBehaviour<UserData>.Instance.DeckEditType == 2)
            {
                //別職業から引用(つまり指定IDの職業を出力)
                UserDeckData Orderdata = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.job_id == CardStatus.GetIDJobType(DeckJobType) && x.deck_id < 200);
                cardList = Orderdata.card_map;
            }
            else
            {
                yield break;
            }
        }
        else
        {
            //ある場合
            DeckName = Deckdata.deck_name;
            cardList = Deckdata.card_map;
        }

        int arrayNumber = 0;
        foreach (int cardIndex in cardList)
        {
            // Entry i of the card list fills slot key i, so the list order is the slot order.
            GameObject cardRoot = deckArea.dragObjectDic[arrayNumber];

            // An index of 0 marks an empty slot and binds nothing. The slot's visibility then
            // follows whatever status its CardImageUI holds.
            if (cardIndex > 0)
            {
                //インデックスが0出ない場合カードがセットされている
                CardStatus card = UserCardList.Find(tempcard => tempcard.index == cardIndex);
                deckAccessorDic[cardRoot].cardImageUI.SetStatus(card, CARD_IMAGE_TYPE.DEFAULT);
            }
            deckAccessorDic[cardRoot].SetActiveForCardStatus();
            arrayNumber++;
            // One slot per frame; Initialize waits for all of them before it builds the scroll
            // area.
            yield return null;
        }

        //編集変更チェック用
        if (SingletonMonoBehaviour<UserData>.Instance.DeckEditType != 1)
        {
            // An auto-built deck (type 1) records nothing here. Its empty start list then differs
            // in length from the slots, so isEditDeck reports it as edited and the back button
            // offers to save.
            StartDeckCardIndexList.AddRange(cardList);
        }
    }

    /// <summary>
    /// おまかせしてもらう
    /// </summary>
    public void OnClickAutoButton()
    {
        // Runs as a coroutine, so the deck fills over several frames.
        StartCoroutine(OnClickAutoButtonMainMethod());
    }

    /// <summary>
    /// 自動生成
    /// </summary>
    /// <returns></returns>
    private IEnumerator OnClickAutoButtonMainMethod()
    {
        // Writes straight into the slot images; every slot in the auto list is overwritten, and an
        // index of 0 clears that slot.
        int arrayNumber = 0;
        List<int> cardList = DeckEdit.GetAutoDeck(UserCardList, DeckJobType);
        foreach (int cardIndex in cardList)
        {
            GameObject cardRoot = deckArea.dragObjectDic[arrayNumber];
            if (cardIndex > 0)
            {
                CardStatus card = UserCardList.Find(CreateCard => CreateCard.index == cardIndex);
                deckAccessorDic[cardRoot].cardImageUI.SetStatus(card, CARD_IMAGE_TYPE.DEFAULT);
            }
            else
            {
                deckAccessorDic[cardRoot].cardStatus = null;
            }
            deckAccessorDic[cardRoot].SetActiveForCardStatus();
            arrayNumber++;
            yield return null;
        }
        // The scroll list is rebuilt from page 1 so that the gray in-use marks match the new deck;
        // the cost follows.
        refreshScrollStatus();
        RefreshDeckCost();
    }

    /// <summary>
    /// 現在のデッキのカードIndexをリストで取得する。
    /// </summary>
    /// <returns></returns>
    private List<int> GetDeckCardIndexList()
    {
        List<int> indexList = new List<int>();
        // The order follows the key enumeration of dragObjectDic, and empty slots become 0: slots
        // holding card 5 and nothing give [5, 0].
        foreach (int index in deckArea.dragObjectDic.Keys)
        {
            GameObject cardRoot = deckArea.dragObjectDic[index];
            CardStatus card = deckAccessorDic[cardRoot].cardStatus;
            if(card == null)
            {
                indexList.Add(0);
            }
            else
            {
                indexList.Add(card.index);
            }
                        
        }
        return indexList;
    }

    /// <summary>
    /// デッキを編集したかどうか
    /// </summary>
    /// <returns></returns>
    private bool isEditDeck()
    {
        List<int> nowCardList = GetDeckCardIndexList();
        // The comparison is by position, so simply swapping two cards counts as an edit: [5, 7]
        // against [7, 5] is an edit.
        if(StartDeckCardIndexList.Count != nowCardList.Count)
        {
            //オブジェクトとしてそもそも違う
            return true;
        }
        for(int i = 0; i < nowCardList.Count; i++)
        {
            if(StartDeckCardIndexList[i] != nowCardList[i])
            {
                //オブジェクトとしてそもなかみが違う(入れ替えていることもある)
                return true;
            }
        }
        //同じだった。
        return false;
    }

    /// <summary>
    /// カードがひとつもセットされていないかどうか
    /// </summary>
    /// <returns></returns>
    private bool isCardEmpty()
    {
        // True only when every slot is 0; having no slots at all also counts as empty.
        List<int> nowCardList = GetDeckCardIndexList();
        for (int i = 0; i < nowCardList.Count; i++)
        {
            //1枚でもカードが配置されていた場合
            if (nowCardList[i] != 0)
            {
                return false;
            }
        }
        //空だった
        return true;
    }

    /// <summary>
    /// カードの枚数がおかしいか
    /// </summary>
    /// <returns></returns>
    private bool isCardCountError()
    {
        // True when any slot is 0: [5, 0, 7] fails and [5, 6, 7] passes.
        List<int> nowCardList = GetDeckCardIndexList();
        for (int i = 0; i < nowCardList.Count; i++)
        {
            //1枚でもカードが配置されていない場合
            if (nowCardList[i] == 0)
            {
                return true;
            }
        }
        //全て配置されていた
        return false;
    }

    /// <summary>
    /// デッキを完了する
    /// </summary>
    void DeckSaveDone(Action onCompleted = null)
    {
        Debug.Log("Dec1210 Done!!");

        //デッキ決定
        //デッキに配置したカードをリストに入れて取得する
        List<int> deckList = new List<int>();
        // Slots 0 to 9 are read in order, and each becomes its card index, or 0 when empty;
        // card_map is sent in that order.
        for (int i = 0; i < 10; i ++)
        {
            GameObject deckRoot = deckArea.dragObjectDic[i];
            CardStatus card = deckAccessorDic[deckRoot].cardStatus;
            int index = 0;
            if (card != null)
            {
                index = card.index;
            }
            deckList.Add(index);
        }

        //先頭のカードをリーダーとする
        int leaderId = deckList[0];

        // Slot 0's index becomes leader_id, which is 0 when that slot is empty. The whole payload
        // is wrapped under node_param.
        var nodehead = new Dictionary<string, object>
        {
             { "code", "dec1210"},
            { "deck_id", SelectedDeckID },
            { "name", DeckName },
            { "job_id", CardStatus.GetIDJobType(DeckJobType) },
            { "card_map", deckList },
            { "leader_id", leaderId },
        };

        var param = new Dictionary<string, object>
        {
            { "node_param", nodehead}
        };

        //通信する
        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataDEC1240>(ConnectionCode.dec1210,param,(NodeDataDEC1240 Success) =>
        {
            //データを更新
            SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = Success.user_deck_data;
            // On success the returned deck list replaces UserData's copy, together with the
            // selected deck ID, and only then does onCompleted run. Nothing else here calls it.
            SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = Success.deck_display;
            if (onCompleted != null)
            {
                onCompleted();
            }
        },true);
    }

    /// <summary>
    /// ARモードに移行する
    /// </summary>
    private void GoARmode()
    {
        // An API level below 24 shows a notice whose OK button opens the ARCore page in a browser.
        // Otherwise the ARCore install state is checked.
        if (GetVersion() < 24)
        {
            ModalWindow.ModalOk(
                "ARモード確認", 
                "お使いの端末のOSバージョンには対応していません。\nARモードの使用にはAndroid7.0以上のARCore対応端末が必要です。",
                () =>
                {
                    Application.OpenURL("https://developers.google.com/ar/discover/");
                });
        }
        else
        {
            //ARコアが入っていなかったら警告
            StartCoroutine(CheckARCoreAvailability());
        }
    }

    /// <summary>
    /// OSのバージョンを取得する
    /// バージョンAPI:API23-> Android6.0　API24-> Android7.0
    /// -> API24以上のみサービスの使用が可能
    /// </summary>
    /// <returns></returns>
    private int GetVersion()
    {
        // Reads Build.VERSION.SDK_INT through the Java bridge. If that throws, 23 is returned,
        // which is below the threshold of 24 used by Awake and GoARmode.
        try
        {
            AndroidJavaClass c = new AndroidJavaClass("android.os.Build$VERSION");
            int sdkInt = c.GetStatic<int>("SDK_INT");
            return sdkInt;
        }
        catch
        {
            //PCモード
            return 23;
        }
    }

    // ARCoreの対応状況を確認する
    private IEnumerator CheckARCoreAvailability()
    {
        var task = Session.CheckApkAvailability();
        // The ARCore availability check completes asynchronously; the coroutine waits for it
        // before reading Result.
        yield return task.WaitForCompletion(); 

        // An unknown error quits the app on OK, and an incapable device opens the ARCore page. A
        // too-old APK only shows a notice, an installed one moves to the AR scene, and a missing
        // one asks for installation on OK. Any other status ends with no message.
        switch (task.Result)
        {
            case ApkAvailabilityStatus.UnknownError:
                ModalWindow.ModalOk(
                    "ARモード確認",
                    "予期せぬエラーが発生しました。\nアプリケーションを終了します。",
                    () => {
                        Application.Quit();
                });
                yield break;

            case ApkAvailabilityStatus.UnsupportedDeviceNotCapable:
                ModalWindow.ModalOk(
                    "ARモード確認",
                    "サポートされていない端末です。\nARモードの使用にはARCore対応端末が必要です。",
                    () => {
                        Application.OpenURL("https://developers.google.com/ar/discover/");
                });
                yield break;

            case ApkAvailabilityStatus.SupportedApkTooOld:
                ModalWindow.ModalOk("ARモード確認", "サポートされているapkが古いです",null);
                yield break;

            case ApkAvailabilityStatus.SupportedInstalled:
                //ARモードは作成したので、インストールされていたら遷移する。
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCORE, true, false);
                yield break;

            case ApkAvailabilityStatus.SupportedNotInstalled:
                //インストールされていなかったら警告を出してストアへのリンクを張る

                ModalWindow.ModalOk("ARモード確認", "ARCoreがインストールされていません", () =>
                {
                    // The result of this installation request is not read here.
                    Session.RequestApkInstallation(false);
                });

                yield break;
        }
    }

    private bool IsSupportedArKit()
    {
        return true;
    }

    //アクセッサ
    private class CardAccessor
    {
        /// <summary>
        /// Pairs a root object, either a slot or a floating card, with its card image child; the
        /// CardImageUI component is fetched once here.
        /// </summary>
        public CardAccessor(GameObject gameObj , GameObject cardObj)
        {
            gameObject = gameObj;
            cardImageUIObject = cardObj;
            cardImageUI = cardObj.GetComponent<CardImageUI>();
        }

        public GameObject gameObject { get; private set; }
        public GameObject cardImageUIObject { get; private set; }
        public CardImageUI cardImageUI { get; private set; }

        /// <summary>
        /// The status has no field of its own. Reads and writes go to cardImageUI.cardStatus, so
        /// anything that sets the status on the image also changes this property.
        /// </summary>
        public CardStatus cardStatus
        {
            get { return cardImageUI.cardStatus; }
            set
            { 
                // Writes only when the new value differs by !=; assigning null empties the slot.
                if (cardImageUI.cardStatus != value)
                {
                     cardImageUI.cardStatus = value;
                }
            }
        }

        /// <summary>
        /// カードステータスに合わせて活発する
        /// </summary>
        public void SetActiveForCardStatus()
        {
            // The image is shown exactly when a status is held, so clearing cardStatus and then
            // calling this hides the card.
            cardImageUIObject.SetActive(cardStatus != null);
        }

        /// <summary>
        /// Tweens the root's localPosition over time seconds (default 0.1) through Go.addTween. On
        /// completion the callback runs first and the root is then deactivated, so the floating
        /// card disappears when it lands.
        /// </summary>
        public void SetMoveTween(Vector3 pos,float time = 0.1f,Action completeAction = null)
        {
            GoTween tween = new GoTween(gameObject.transform, time, new GoTweenConfig().localPosition(pos));

            tween.setOnCompleteHandler(action =>
            {
                if (completeAction != null)
                {
                    completeAction();
                }
                gameObject.SetActive(false);
            });

            Go.addTween(tween);
        }
    }
}
