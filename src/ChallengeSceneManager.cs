/*
 * Drives the challenge screens: the challenge list, each challenge's quest list, deck selection,
 * battle result, ranking and reward pages. Awake subscribes one set of handlers to the events of
 * the child views, and SceneStart builds the deck-select and result views from prefabs. SceneStart
 * then reports any battle outcome left in UserData (chl1220), loads the challenge list (chl1110),
 * and can jump straight to one challenge's quests and the result page. Navigation runs on a page
 * stack: PageSetting pushes a page, UpdatePage hides every panel and shows the one on top, and
 * back pops it. Each server call sets a done flag on success, and coroutines poll that flag to
 * wait for the reply.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrideTor;

public class ChallengeSceneManager : SceneRoot, IEmblemIconAccessor
{
    /// <summary>
    /// Sent as the chl1130 "type" for the top-player tab; the first ranking load passes the literal
    /// 0 with the same meaning.
    /// </summary>
    public const int TopPlayerRankingType = 0;

    /// <summary>
    /// Sent as the chl1130 "type" when the ranking view asks for the player's own ranking tab.
    /// </summary>
    public const int MyRankingType = 1;

    // Type
    public enum PageType
    {
        /// <summary>
        /// None is never pushed onto pageHistory by this class; every other value is pushed by
        /// exactly one Show method.
        /// </summary>
        None,
        ChallengeSelect,
        ChallengeQuestSelect,
        PlayStyleSelect,
        BattleResult,
        ChallengeRanking,
        ChallengeReward,
    }

    #region 画像の参照

    [Header("画像の参照")]

    [SerializeField, Tooltip("アイテムのアイコン画像")] private Sprite[] itemIcons = new Sprite[0];

    /// <summary>
    /// GetEmblemIcon reads indices 0 to 2, so this array needs at least three sprites or ranks 1 to
    /// 3 will throw.
    /// </summary>
    [SerializeField, Tooltip("エンブレムのアイコン画像")] private Sprite[] emblemIcons = new Sprite[0];

    #endregion

    // 通信中フラグ
    private bool doneChl1110;
    /// <summary>
    /// Set false when chl1220 is sent and true after its success callback has run; SendBattleResult
    /// polls it.
    /// </summary>
    private bool doneChl1220;
    /// <summary>
    /// Shared by the first ranking load and by later tab or page updates, because both go through
    /// ConnectCHL1130.
    /// </summary>
    private bool doneChallengeRanking;

    // データ
    Dictionary<int, ChallengeDataHolder> challenges;
    /// <summary>
    /// The top entry is the page on screen. BackPage never pops the last entry, so the bottom page,
    /// normally ChallengeSelect, stays.
    /// </summary>
    Stack<PageType> pageHistory;
    /// <summary>
    /// Written in ShowChallengeQuestSelect and read by UpdatePage, so going back to the quest page
    /// reopens the panel for the same challenge kind.
    /// </summary>
    ChallengeType challengeType;

    // 参照
    [SerializeField]
    ChallengeSelect2 challengeSelect;
    [SerializeField]
    CollectionChallengeQuestSelect collectionChallengeQuestSelect;
    [SerializeField]
    RankingChallengeQuestSelect rankingChallengeQuestSelect;
    [SerializeField]
    BattleRecordChallengeQuestSelect battleRecordChallengeQuestSelect;
    [SerializeField]
    TimeLimitChallengeQuestSelect timeLimitChallengeQuestSelect;
    [SerializeField]
    NormalChallengeQuestSelect normalChallengeQuestSelect;
    /// <summary>
    /// Not serialized; SceneStart creates it from playStyleSelectPrefab before any page is pushed,
    /// and UpdatePage expects it to exist.
    /// </summary>
    PlayStyleSelect playStyleSelect;
    [SerializeField]
    ChallengeRanking challengeRanking;
    [SerializeField]
    ChallengeReward challengeReward;
    [SerializeField]
    RectTransform playStyleSelectBase;
    [SerializeField]
    PlayStyleSelect playStyleSelectPrefab;
    [SerializeField]
    RectTransform battleResultBase;
    [SerializeField]
    BattleResult battleResultPrefab;
    /// <summary>
    /// This prefab, not battleResultPrefab, is the one SceneStart instantiates for the result page.
    /// </summary>
    [SerializeField]
    BattleResult2 battleResultPrefab2;
    [SerializeField, Tooltip("バトルリザルト画面のタップ検出用のボタン")]
    Button screenButtonForBattleResult;
    BattleResult2 battleResult;

    [SerializeField]
    Image fadeImg;
    [SerializeField]
    Transition transition;

    [SerializeField]
    GameObject webViewModal;
    [SerializeField]
    GameObject detailModal;
    [SerializeField]
    GameObject cardDetailModal;
    [SerializeField]
    GameObject missionModal;

    /// <summary>
    /// Prefix joined to every banner path in DownloadTextures.
    /// </summary>
    public static string UrlBase
    {
        get { return Config.WEBROOT + "resources/"; }
    }
    
    /// <summary>
    /// Several quest-select views share the same handlers, so the handlers take the challenge or
    /// quest holder as an argument instead of knowing the sender. The normal quest select only
    /// raises quest selection.
    /// </summary>
    void Awake()
    {
        // Starts empty so SceneStart's TryGetValue works; ShowChallengeSelect later replaces the
        // whole dictionary.
        challenges = new Dictionary<int, ChallengeDataHolder>();

        pageHistory = new Stack<PageType>();

        // チャレンジデータ選択
        challengeSelect.MainQuestSelected += this.OnMainQuestSelected;
        challengeSelect.ChallengeSelected += this.OnChallengeSelected;

        // コレクションチャレンジ
        collectionChallengeQuestSelect.ChallengeQuestSelected += this.OnChallengeQuestSelected;
        collectionChallengeQuestSelect.ChallengeDetailSelected += this.OnChallengeDetailSelected;

        // ランキングチャレンジ
        rankingChallengeQuestSelect.ChallengeQuestSelected += this.OnChallengeQuestSelected;
        rankingChallengeQuestSelect.ChallengeDetailSelected += this.OnChallengeDetailSelected;
        rankingChallengeQuestSelect.ChallengeRewardSelected += this.OnChallengeRewardSelected;
        rankingChallengeQuestSelect.ChallengeRankingSelected += this.OnChallengeRankingSelected;
        rankingChallengeQuestSelect.MissionSelected += this.OnMissionSelected;

        // バトル記録チャレンジ
        battleRecordChallengeQuestSelect.ChallengeQuestSelected += this.OnChallengeQuestSelected;
        battleRecordChallengeQuestSelect.ChallengeDetailSelected += this.OnChallengeDetailSelected;
        battleRecordChallengeQuestSelect.RewardCardSelected += this.OnRewardCardSelected;

        // タイムリミットチャレンジ
        timeLimitChallengeQuestSelect.ChallengeQuestSelected += this.OnChallengeQuestSelected;
        timeLimitChallengeQuestSelect.ChallengeDetailSelected += this.OnChallengeDetailSelected;
        timeLimitChallengeQuestSelect.MissionSelected += this.OnMissionSelected;

        // ノーマルチャレンジ
        normalChallengeQuestSelect.ChallengeQuestSelected += this.OnChallengeQuestSelected;

        // チャレンジランキング
        challengeRanking.Updated += this.OnChallengeRankingUpdated;
        // The ranking view fetches emblem sprites through this class's explicit
        // IEmblemIconAccessor implementation.
        challengeRanking.EmblemIconAccessor = this;

        // チャレンジ報酬
        challengeReward.RewardItemSelected += this.OnRewardItemSelected;
    }

    // 初期化処理
    public override IEnumerator SceneStart()
    {
        // プレイスタイルセレクトの生成
        playStyleSelect = Instantiate(playStyleSelectPrefab);
        // Passing false keeps the prefab's local layout under the base instead of keeping its
        // world position.
        playStyleSelect.transform.SetParent(playStyleSelectBase, false);
        playStyleSelect.gameObject.SetActive(false);

        // バトルリザルトの生成
        battleResult = Instantiate(battleResultPrefab2);
        battleResult.transform.SetParent(battleResultBase, false);
        // Gives the result view a reference to this manager.
        battleResult.SetController(this);

        // バトルリザルトの画面タッチ受付設定
        battleResult.SetScreenButton(screenButtonForBattleResult);

        // Stays hidden until ShowBattleResult activates it; UpdatePage only ever hides it.
        battleResult.gameObject.SetActive(false);

        // バックボタン設定
        SingletonMonoBehaviour<Header>.Instance.SetBackButtonAction(OnBackButton);

        #region アドベンチャー

        // クリア表示する為のID
        int showChallengeId = 0;

        // アドベンチャーでのクリア処理
        int cleardata = SingletonMonoBehaviour<UserData>.Instance.IsClear;
        // The outcome is read once and reset to -1, which matches none of the three outcomes
        // tested below, so re-entering the scene does not send the same result again.
        SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;

        NodeDataCHL1220 nodeDataCHL1220 = null;

        // Only Win, Lose or Surrended trigger a result upload; any other value, including the
        // reset value, skips this block.
        if (cleardata == (int)BattleResultType.Win || cleardata == (int)BattleResultType.Lose || cleardata == (int)BattleResultType.Surrended)
        {
            // Sets the challenge whose quest list and result are shown after loading, and keeps
            // the menu fallback below from being used.
            showChallengeId = SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID;

            // Waits until chl1220 has replied before the challenge list is requested.
            yield return StartCoroutine(SendBattleResult(cleardata, (chl1220) =>
            {
                // After a surrender the user challenge data in UserData is left as it was; the
                // reply is still kept.
                if (cleardata != (int)BattleResultType.Surrended)
                {
                    SingletonMonoBehaviour<UserData>.Instance.Userchallangedata = chl1220.user_challenge_data;
                }

                // リザルトを保持
                nodeDataCHL1220 = chl1220;
            }));
        }

        #endregion

        //チャレンジの一覧を表示
        yield return StartCoroutine(ShowChallengeSelect());

        #region メニュー処理

        //アドベンチャーで値が取れなかったらメニューから取る
        if (showChallengeId == 0)
        {
            // The menu's direct-jump challenge id is used only when no battle outcome supplied
            // one.
            showChallengeId = SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition;
        }

        // Cleared at once so a later entry into the scene does not jump again.
        SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 0;

        #endregion

        if (showChallengeId != 0)
        {
            // 該当チャレンジのクエスト選択を表示
            ChallengeDataHolder holder;
            // An id that is missing from the freshly loaded list is ignored, and the scene stays
            // on the challenge list.
            if (challenges.TryGetValue(showChallengeId, out holder) && holder != null)
            {
                ShowChallengeQuestSelect(holder);
            }
        }

        if (nodeDataCHL1220 != null)
        {
            // 途中で中断
            if (cleardata == (int)BattleResultType.Surrended)
            {
                // A surrender is reported to the server, but no result page is shown.
                yield break;
            }

            // Pushed after the quest-select page, so the result sits on top of the history. With
            // no challenge id, ShowBattleResult passes 1 instead.
            ShowBattleResult(nodeDataCHL1220, showChallengeId);
        }
    }

    public override IEnumerator SceneEnd()
    {
        yield break;
    }

    /// <summary>
    /// Loads the URLs one after another. The completion callback is empty, so the loop only waits
    /// for each load in turn.
    /// </summary>
    IEnumerator DownloadTextures(IEnumerable<string> urls)
    {
        foreach (var url in urls)
        {
            yield return CachedWWWLoader.Load(UrlBase + url, www => { }, null);
        }
    }

    IEnumerator ShowChallengeSelect()
    {
        // The callback runs only on success. It rebuilds the challenge data and pushes the first
        // page before doneChl1110 becomes true.
        ConnectChl1110((data) =>
        {
            // chl1110のchallenge_listを辞書にして保持しておく
            int order = 0;
            // Order counts from 1 in server order. For ids [7,3,9] that gives 1,2,3. If an id
            // repeats, as in [7,3,7], the later entry wins with Order 3, so the list shows 3
            // before 7.
            challenges = new Dictionary<int, ChallengeDataHolder>();

            foreach (var challenge in data.challenge_list)
            {
                var challengeId = challenge.challenge_id;
                // Each holder gets only the battle records whose challenge_id matches its own.
                challenges[challengeId] = new ChallengeDataHolder
                (
                    challenge,
                    new ChallengeData(),
                    data.battle_record_list.Where(x => x.challenge_id == challengeId).ToList()
                )
                {
                    Order = ++order
                };
            }

            // チャレンジセレクトを表示
            challengeSelect.gameObject.SetActive(true);
            // Sorting by Order restores server order, since Dictionary enumeration order is not
            // guaranteed.
            challengeSelect.Initialize(challenges.Values.OrderBy(x => x.Order));
            PageSetting(PageType.ChallengeSelect);
        });

        // Polled once per frame, so banner downloads start only after the dictionary has been
        // rebuilt.
        while (!doneChl1110)
        {
            yield return null;
        }

        // バナー画像をダウンロードする
        var urls = new HashSet<string>();
        // The HashSet makes a banner shared by several challenges download only once; empty or
        // null paths are skipped.
        foreach (var challenge in challenges.Values)
        {
            if (!string.IsNullOrEmpty(challenge.BannerImage))
            {
                urls.Add(challenge.BannerImage);
            }
        }
        yield return StartCoroutine(DownloadTextures(urls));
    }

    void ShowChallengeQuestSelect(ChallengeDataHolder data)
    {
        // Assigning inside the switch records the kind that UpdatePage uses later to pick the same
        // panel.
        switch (challengeType = data.Type)
        {
            // コレクション
            case ChallengeType.Collection:
                collectionChallengeQuestSelect.gameObject.SetActive(true);
                collectionChallengeQuestSelect.Initialize(data);
                break;

            // ランキング
            case ChallengeType.Ranking:
                rankingChallengeQuestSelect.gameObject.SetActive(true);
                rankingChallengeQuestSelect.Initialize(data);
                break;

            // バトル記録
            case ChallengeType.BattleRecord:
                battleRecordChallengeQuestSelect.gameObject.SetActive(true);
                battleRecordChallengeQuestSelect.Initialize(data);
                break;

            // タイムリミット
            case ChallengeType.TimeLimit:
                timeLimitChallengeQuestSelect.gameObject.SetActive(true);
                timeLimitChallengeQuestSelect.Initialize(data);
                break;

            // ノーマル
            case ChallengeType.Normal:
            // Any type not listed above falls back to the normal panel; UpdatePage uses the same
            // fallback, so both stay in step.
            default:
                normalChallengeQuestSelect.gameObject.SetActive(true);
                normalChallengeQuestSelect.Initialize(data);
                break;
        }

        PageSetting(PageType.ChallengeQuestSelect);
    }

    void ShowPlayStyleSelect(ChallengeQuestDataHolder holder)
    {
        var holderData = holder.ChallengeQuestData;
        var battleRecordList = holder.BattleRecordList;

        playStyleSelect.gameObject.SetActive(true);
        // The completion flag is computed from the quest's challenge id, quest id and the holder's
        // battle records before the view is set up.
        playStyleSelect.Init(this,
                             QuestUtility.GetBattleRecordCompleteFlag(holderData.CHALLENGE_ID, holderData.QUEST_ID, battleRecordList),
                             holderData,
                             battleRecordList,
                             holder.Name);
        PageSetting(PageType.PlayStyleSelect);
    }

    void ShowBattleResult(NodeDataCHL1220 nodeDataCHL1220, int challengeId)
    {
        battleResult.gameObject.SetActive(true);
        // A challenge id of 0 becomes 1 for the result view; for example, an outcome with no
        // recorded id and no menu jump shows challenge 1.
        battleResult.Init(nodeDataCHL1220, challengeId != 0 ? challengeId : 1);
        PageSetting(PageType.BattleResult);
    }

    /// <summary>
    /// Requests the first ranking page (type 0, offset 0), fills the view and pushes the page in
    /// the callback, then yields each frame until the reply arrives.
    /// </summary>
    IEnumerator ShowChallengeRanking(ChallengeDataHolder holder)
    {
        int challenge_id = holder.Id;

        ConnectCHL1130(challenge_id, 0, 0, (data) =>
        {
            challengeRanking.gameObject.SetActive(true);
            // The view starts on the top-player tab at page 0 with the player's own rank and total
            // points taken from the holder.
            challengeRanking.Initialize(
                challenge_id,
                ChallengeRanking.TabType.TopPlayerRanking,
                0,
                holder.Ranking,
                holder.TotalPoint,
                data.challenge_ranking,
                data.total_num);
            PageSetting(PageType.ChallengeRanking);
        });

        while (!doneChallengeRanking)
        {
            yield return null;
        }
    }

    void ShowChallengeReward(ChallengeDataHolder data)
    {
        challengeReward.gameObject.SetActive(true);
        challengeReward.Initialize(ChallengeReward.TabType.RankingReward, data);
        PageSetting(PageType.ChallengeReward);
    }

    /// <summary>
    /// Called after chl1110 and chl1210 replies to refresh the header from UserData.Nodehead.
    /// </summary>
    void SetHeaderData()
    {
        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);

    }

    /// <summary>
    /// The back button stays disabled from the start of the fade until its out phase, so a back
    /// press cannot pop the history while a page change is under way.
    /// </summary>
    void Transition(System.Action action)
    {
        SingletonMonoBehaviour<Header>.Instance.BackButton.enabled = false;

        transition.Fade(
            // in で action
            action,
            // out でバックボタンを有効化
            () => { SingletonMonoBehaviour<Header>.Instance.BackButton.enabled = true; }
        );
    }

    /// <summary>
    /// Same as the Action overload, but hands the fade a coroutine; used for the ranking page,
    /// which has to wait for a server reply.
    /// </summary>
    void Transition(IEnumerator action)
    {
        SingletonMonoBehaviour<Header>.Instance.BackButton.enabled = false;

        transition.Fade(
            // in で action
            action,
            // out でバックボタンを有効化
            () => { SingletonMonoBehaviour<Header>.Instance.BackButton.enabled = true; }
        );
    }

    /// <summary>
    /// There is no duplicate check, so pushing the page already on top adds a second entry that
    /// back will also have to pop.
    /// </summary>
    void PageSetting(PageType pageType)
    {
        pageHistory.Push(pageType);

        // ページ更新
        UpdatePage();
    }

    /// <summary>
    /// Every panel is hidden first, so exactly one panel is visible afterwards, chosen from the
    /// page on top of the history.
    /// </summary>
    void UpdatePage()
    {
        var titleText = string.Empty;
        var isEnabledFooter = true;
        var isEnabledBackButton = true;

        challengeSelect.gameObject.SetActive(false);
        collectionChallengeQuestSelect.gameObject.SetActive(false);
        rankingChallengeQuestSelect.gameObject.SetActive(false);
        battleRecordChallengeQuestSelect.gameObject.SetActive(false);
        timeLimitChallengeQuestSelect.gameObject.SetActive(false);
        normalChallengeQuestSelect.gameObject.SetActive(false);
        playStyleSelect.gameObject.SetActive(false);
        challengeRanking.gameObject.SetActive(false);
        challengeReward.gameObject.SetActive(false);

        // Only reached with an empty history; PageSetting pushes before calling here, and BackPage
        // always leaves one entry.
        if (pageHistory.Count > 0)
        {
            var currentPage = pageHistory.Peek();
            // The result view is never activated here. ShowBattleResult activates it, and it is
            // hidden as soon as another page comes to the top.
            if (currentPage != PageType.BattleResult)
            {
                battleResult.gameObject.SetActive(false);
            }

            switch (currentPage)
            {
                case PageType.ChallengeSelect:
                    challengeSelect.gameObject.SetActive(true);
                    titleText = "クエスト";
                    // The challenge list is the bottom page, so back is hidden there.
                    isEnabledBackButton = false;
                    break;

                case PageType.ChallengeQuestSelect:
                    switch (challengeType)
                    {
                        // コレクション
                        case ChallengeType.Collection:
                            collectionChallengeQuestSelect.gameObject.SetActive(true);
                            break;

                        // ランキング
                        case ChallengeType.Ranking:
                            rankingChallengeQuestSelect.gameObject.SetActive(true);
                            break;

                        // バトル記録
                        case ChallengeType.BattleRecord:
                            battleRecordChallengeQuestSelect.gameObject.SetActive(true);
                            break;

                        // タイムリミット
                        case ChallengeType.TimeLimit:
                            timeLimitChallengeQuestSelect.gameObject.SetActive(true);
                            break;

                        // ノーマル
                        case ChallengeType.Normal:
                        default:
                            normalChallengeQuestSelect.gameObject.SetActive(true);
                            break;
                    }
                    titleText = "チャレンジバトル選択";
                    break;

                case PageType.PlayStyleSelect:
                    playStyleSelect.gameObject.SetActive(true);
                    titleText = "デッキ選択";
                    break;

                case PageType.BattleResult:
                    titleText = "バトルリザルト";
                    // The result page hides both the footer and back; other pages are reached from
                    // here only through the result view.
                    isEnabledFooter = false;
                    isEnabledBackButton = false;
                    break;

                case PageType.ChallengeRanking:
                    challengeRanking.gameObject.SetActive(true);
                    titleText = "ランキング";
                    break;

                case PageType.ChallengeReward:
                    challengeReward.gameObject.SetActive(true);
                    titleText = "報酬一覧";
                    break;
            }
        }
        // Historyがなくなったら、クエストの画面へ戻る
        else
        {
            SceneController.Instance.GotoNextScene(SceneName.QUEST, true, false);
            return;
        }
        // Title, footer and back button are applied only when a page is shown, not when leaving
        // for the quest scene.
        SingletonMonoBehaviour<Header>.Instance.SettingTitleView(titleText);

        SceneController.Instance.Footer.SetActive(isEnabledFooter);
        SingletonMonoBehaviour<Header>.Instance.BackButton.gameObject.SetActive(isEnabledBackButton);
    }

    /// <summary>
    /// Keeps at least one page; with a single entry nothing changes.
    /// </summary>
    void BackPage()
    {
        if (pageHistory.Count > 1)
        {
            pageHistory.Pop();

            // ページ更新
            UpdatePage();
        }
    }

    #region OnClick

    /// <summary>
    /// The count is checked before the fade starts, so pressing back on the bottom page does not
    /// play a fade.
    /// </summary>
    public void OnBackButton()
    {
        if (pageHistory.Count > 1)
        {
            Transition(() =>
            {
                BackPage();
            });
        }
    }

    /// <summary>
    /// Leaves for the quest scene without touching the page history.
    /// </summary>
    void OnMainQuestSelected()
    {
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.QUEST, true, false);
    }

    void OnChallengeSelected(ChallengeDataHolder data)
    {
        Transition(() =>
        {
            ShowChallengeQuestSelect(data);
        });
    }

    // アドベンチャー画面へ移動
    public void OnAdventurerChallengeButton()
    {
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ADVENTURER, true, false);
    }

    void OnChallengeQuestSelected(ChallengeQuestDataHolder data)
    {
        Transition(() =>
        {
            ShowPlayStyleSelect(data);
        });
    }

    void OnChallengeDetailSelected(ChallengeDataHolder data)
    {
        // The modal is given an empty close action, so closing it has no further effect here.
        Action onClose = delegate { };
        var modal = ModalWindow.ModalObject(detailModal, "Modal BG", "Modal Main", "Btn Close", onClose);

        modal.GetComponent<RuleMenuModal>().Init("チャレンジ詳細", data.Summary);
    }

    void OnChallengeRewardSelected(ChallengeDataHolder data)
    {
        Transition(() =>
        {
            ShowChallengeReward(data);
        });
    }

    void OnChallengeRankingSelected(ChallengeDataHolder data)
    {
        Transition(ShowChallengeRanking(data));
    }

    void OnMissionSelected(ChallengeDataHolder data)
    {
        Action onClose = delegate { };
        var modal = ModalWindow.ModalObject(missionModal, "Modal BG", "Modal Main", "CloseButton", onClose);

        // The challenge holder is not used; the mission window always opens on its event tab with
        // null data.
        modal.GetComponent<MissionWindow>().Initialize(null, MissionWindow.TabType.Event);
    }

    void OnRewardCardSelected(ChallengeDataHolder data)
    {
        // A reward card id that is missing from CardStatusDic, or maps to null, opens nothing.
        int cardId = data.RewardCardId;
        CardData cardData = null;
        if (CardStatus.CardStatusDic.TryGetValue(cardId, out cardData) && cardData != null)
        {
            var cardObj = new CardStatus(cardId, 1, 0, 0, 1, 0);
            // No close button name is given; the modal closes only through the Close button type
            // in the callback below.
            var modal = ModalWindow.ModalObject(cardDetailModal, "Modal BG", "Modal Main", null, null);
            modal.GetComponent<CardDetailModal>().Init(cardObj,
                (buttontype, cardStatus) =>
                {
                    if (buttontype == CardDetailModal.ButtonType.Close)
                    {
                        ModalWindow.SetClose(modal);
                    }
                },
                true, false);
        }
    }

    /// <summary>
    /// Only the "CARD" reward type opens a detail modal; other types are ignored.
    /// </summary>
    void OnRewardItemSelected(string type, int id)
    {
        if (type == "CARD")
        {
            CardData cardData = null;
            if (CardStatus.CardStatusDic.TryGetValue(id, out cardData) && cardData != null)
            {
                var cardObj = new CardStatus(id, 1, 0, 0, 1, 0);
                var modal = ModalWindow.ModalObject(cardDetailModal, "Modal BG", "Modal Main", null, null);
                modal.GetComponent<CardDetailModal>().Init(cardObj,
                    (buttontype, cardStatus) =>
                    {
                        if (buttontype == CardDetailModal.ButtonType.Close)
                        {
                            ModalWindow.SetClose(modal);
                        }
                    },
                    true, false);
            }
        }
    }

    void OnChallengeRankingUpdated(int challenge_id, ChallengeRanking.TabType tab, int page)
    {
        // A tab that is not handled below keeps 0, the top-player type.
        int _tab = 0;
        switch (tab)
        {
            case ChallengeRanking.TabType.TopPlayerRanking:
                _tab = TopPlayerRankingType;
                break;
            case ChallengeRanking.TabType.MyRanking:
                _tab = MyRankingType;
                break;
        }

        // The page number is sent as chl1130's "offset" as it is; the reply goes to
        // UpdateRankingList, not to a new page push.
        ConnectCHL1130(challenge_id, _tab, page, (data) =>
        {
            challengeRanking.UpdateRankingList(tab, page, data.challenge_ranking, data.total_num);
        });
    }
    #endregion

    #region 通信

    /// <summary>
    /// The log message is written before the request is sent, not when it finishes. The request
    /// carries the session from EncryptedPlayerPrefs and the user, QID_OR and login ids.
    /// </summary>
    void ConnectChl1110(Action<NodeDataCHL1110> onSucceeded)
    {
        Debug.Log("chl1110 Done!!");

        var node_param = new Dictionary<string, object>
        {
            {"code", "chl1110"},
            {"sid", EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey)},
            {"guid", SingletonMonoBehaviour<UserData>.Instance.UserID},
            {"qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR},
            {"lid", SingletonMonoBehaviour<UserData>.Instance.LoginID}
        };

        var send = new Dictionary<string, object>
        {
            {"node_param", node_param}
        };

        // Reset before sending so the waiting loop in ShowChallengeSelect cannot pass on a flag
        // left true by an earlier call.
        doneChl1110 = false;

        NetworkManager.Instance.Connect<NodeDataCHL1110>(ConnectionCode.chl1110, send, (Success) => {
            // QID_OR goes up after each successful chl1110 and chl1220, so the next request sends
            // the next value.
            SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
            SetHeaderData();

            if (onSucceeded != null)
            {
                onSucceeded(Success);
            }

            // Set after the callback so the waiting coroutine resumes only once the challenges and
            // first page are ready.
            doneChl1110 = true;
        }, true);

    }

    /// <summary>
    /// Unlike chl1110 and chl1220, this request sends no sid, guid, qid or lid, does not advance
    /// QID_OR and sets no done flag. In any mode other than Battle, only the header is refreshed.
    /// </summary>
    public void ConnectChl1210(int challengeID, int questID, int deckID, SelectQuestMode gamemode)
    {
        Debug.Log("chl1210 Done!!");

        var node_param = new Dictionary<string, object>
        {
            {"code", "chl1210"},
            {"challenge_id",challengeID},
            {"deck_id",deckID},
            {"quest_id",questID},

        };

        var send = new Dictionary<string, object>
        {
            {"node_param", node_param}
        };


        NetworkManager.Instance.Connect(ConnectionCode.chl1210, send, (Success) => {
            SetHeaderData();

            if (gamemode == SelectQuestMode.Battle)
            {
                // The reply is stored in UserData before the battle scene loads; the match is set
                // up as a battle against the CPU.
                SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210 = Success;
                SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.VSCPU;

                SceneController.Instance.GotoNextScene(SceneName.BATTLE, true, false);
            }
        }, true);
    }

    /// <summary>
    /// The outcome goes in the "win" field, along with the battle log, input and action arrays held
    /// in UserData.
    /// </summary>
    void ConnectChl1220(int cleardata, Action<NodeDataCHL1220> onSucceeded)
    {
        Debug.Log("CHL1220 Done!!");

        var node_param = new Dictionary<string, object>
        {
            {"code", "chl1220"},
            {"sid", EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey)},
            {"guid", SingletonMonoBehaviour<UserData>.Instance.UserID},
            {"lid", SingletonMonoBehaviour<UserData>.Instance.LoginID},
            {"qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR},
            {"win", cleardata},
            {"battle_log", SingletonMonoBehaviour<UserData>.Instance.BattleLog},
            {"inputarray", SingletonMonoBehaviour<UserData>.Instance.BattleInputarray},
            {"actarray", SingletonMonoBehaviour<UserData>.Instance.BattleActarray}
        };

        var send = new Dictionary<string, object>
        {
            {"node_param", node_param}
        };

        doneChl1220 = false;

        NetworkManager.Instance.Connect<NodeDataCHL1220>(ConnectionCode.chl1220, send, (Success) => {
            SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
            // Item data is updated before the caller's callback, so code in the callback already
            // sees the new items.
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems(Success.user_item_data);

            if (onSucceeded != null)
            {
                onSucceeded(Success);
            }

            doneChl1220 = true;
        }, true);
    }

    void ConnectCHL1130(int challenge_id, int type, int page, Action<NodeDataCHL1130> onSucceeded)
    {
        var node_param = new Dictionary<string, object>
        {
            {"code", "chl1130"},
            {"challenge_id", challenge_id},
            {"type", type},
            {"offset", page}
        };

        var send = new Dictionary<string, object>
        {
            {"node_param", node_param}
        };

        // Cleared here for both the first ranking load and later updates; only
        // ShowChallengeRanking waits on it.
        doneChallengeRanking = false;

        NetworkManager.Instance.Connect<NodeDataCHL1130>(ConnectionCode.chl1130, send, (l_Data) => {
            if (onSucceeded != null)
            {
                onSucceeded(l_Data);
            }
            doneChallengeRanking = true;
        }, true);
    }

    #endregion

    /// <summary>
    /// バトル結果を送信し、完了まで待つ
    /// </summary>
    /// <param name="cleardata">バトル結果</param>
    IEnumerator SendBattleResult(int cleardata, Action<NodeDataCHL1220> action)
    {
        // ConnectChl1220 clears doneChl1220 before this loop runs, so a true value left from an
        // earlier upload cannot end the wait early.
        ConnectChl1220(cleardata, action);

        while (!doneChl1220)
        {
            yield return null;
        }
    }

    #region Implementaton of IEmblemIconAccessor

    /// <summary>
    /// Ranks 1, 2 and 3 map to sprites 0, 1 and 2; any other rank, such as 4 or 0, gets null.
    /// </summary>
    Sprite IEmblemIconAccessor.GetEmblemIcon(int rank)
    {
        switch (rank)
        {
            case 1:
                return emblemIcons[0];
            case 2:
                return emblemIcons[1];
            case 3:
                return emblemIcons[2];
            default:
                return null;
        }
    }

    #endregion
}
