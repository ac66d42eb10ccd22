/*
 * Runs the quest map screen. On scene start it waits for the qst1220 battle report, sent only when
 * UserData.IsClear is 0, 1 or 2, and then for the qst1110 map data. It builds the map pages
 * through MapRoot and uses IsClear to choose what to show: the battle result, the story check, the
 * new-area effect or the animated main buttons. Map pages are keyed 1 to N in pageMapDic, and
 * NowPageID drives the left/right arrows, the cloud page-swap effect and the page IDs saved to
 * UserData on scene end. Sub-screens opened over the map are pushed onto backBtnTypeLst, and the
 * header back button pops them one at a time, leaving the scene once the list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrideTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestMainController : SceneRoot {

    [SerializeField] CanvasGroup buttonCanvasGroup;
    [SerializeField] Button hardButton;
    [SerializeField] Button normalButton;
    [SerializeField] Button subEpiBtn;
    [SerializeField] Button leftBtn;
    [SerializeField] Button rightBtn;
    [SerializeField] GameObject subEpisodeNew;

    [SerializeField] Image newMapOpenLogoImg;
    [SerializeField] ParticleSystem cloudParticle;

    [SerializeField] GameObject OBTQstEndAlertPopUp;

    public MapRoot Maproot;
    public GameObject Storycheck;
    public GameObject ChallengeSelect;
    public GameObject ChallengeQuestSelect;

    /// <summary>
    /// Filled by the qst1110 response callback; SceneStart polls until it is non-null, so it is
    /// cleared before each request.
    /// </summary>
    NodeDataQST1110 Nodedataqst1110;
    /// <summary>
    /// Holds the qst1220 response. It stays null unless the scene was entered with IsClear 0, 1 or
    /// 2, and InitQuestReturn reads it only on that path.
    /// </summary>
    public NodeDataQST1220 Nodedataqst1220;
    public NodeDataCHL1220 Nodedatachl1220;

    public SubEpisode Subepisode;

    public bool IsChallenge;
    bool isChallengeOpen;

    public bool ChallengeAppear;

    /// <summary>
    /// Battle records from qst1110; InitQuestReturn overwrites matching entries with the newer
    /// qst1220 records.
    /// </summary>
    public List<BattleRecordList> Battlerecordlist = new List<BattleRecordList>();
    public List<BattleRecordListChallenge> Battlerecordlistchallenge = new List<BattleRecordListChallenge>();

    /// <summary>
    /// Content IDs of unread sub-episode memories, replaced as a whole by UpdateUnreadSubquest.
    /// </summary>
    public List<int> SubQuestUnReadList = new List<int>();

    [SerializeField, Tooltip("デッキ選択画面の親オブジェクト")]
    RectTransform playStyleSelectBase;
    [SerializeField, Tooltip("デッキ選択画面のプレハブ")]
    PlayStyleSelect playStyleSelectPrefab;

    [SerializeField, Tooltip("バトルリザルト画面の親オブジェクト")]
    RectTransform battleResultBase;
    [SerializeField, Tooltip("バトルリザルト画面のプレハブ")]
    BattleResult battleResultPrefab;
    [SerializeField, Tooltip("バトルリザルト画面のプレハブ")]
    BattleResult2 battleResultPrefab2;
    [SerializeField, Tooltip("バトルリザルト画面のタップ検出用のボタン")]
    Button screenButtonForBattleResult;

    [SerializeField] Image fadeImg = null;
    [SerializeField] Transition transition;

    [SerializeField, Tooltip("ノーマルボタンのテキスト")]
    Text normalButtonText;
    [SerializeField, Tooltip("ハードボタンのテキスト")]
    Text hardButtonText;

    private bool isInitEnd;
    private bool isChallengeBack;
    /// <summary>
    /// Set by GetSaveDataOfMapPageID when a newer map page exists than on the last visit;
    /// InitQuestReturn reads it to play the new-area effect.
    /// </summary>
    private bool isLatestMapOpen;
    /// <summary>
    /// Stack of opened sub-screens: the last element is the screen on top, which the back button
    /// closes first. Entries are unique because SetBackBtnType ignores duplicates.
    /// </summary>
    List<BackBtnType> backBtnTypeLst = new List<BackBtnType>();
    /// <summary>
    /// Map pages keyed by page number; the paging code assumes the keys run 1..Count, so the entry
    /// at key Count is the newest page.
    /// </summary>
    Dictionary<int, MapParts> pageMapDic = new Dictionary<int, MapParts>();
    int nowPageID;

    /// <summary>
    /// The header's shared back button; Transition disables it during fades so a second press can't
    /// start another transition.
    /// </summary>
    UnityEngine.UI.Button backBtn {
        get { return SingletonMonoBehaviour<Header>.Instance.BackButton; }
    }

    public GameObject Playstyleselect { get; private set; }

    public GameObject BattleResult { get; private set; }

    public int NowPageID {
        get { return nowPageID; }
        set { nowPageID = value; }
    }

    public Dictionary<int, MapParts> GetPageMapDataDic {
        get { return pageMapDic; }
    }

    /// <summary>
    /// Requests are chained: the battle report (qst1220) must finish before qst1110 is sent, and
    /// each loop yields one frame at a time until its response callback assigns the field. Init and
    /// InitQuestReturn both read IsClear, so it is reset to -1 only after both have run.
    /// </summary>
    public override IEnumerator SceneStart() {
        // デッキセレクト画面のインスタンス生成、準備
        var playStyleSelect = Instantiate(playStyleSelectPrefab);
        // Passing false keeps the prefab's local layout under the new parent instead of preserving
        // its world position.
        playStyleSelect.transform.SetParent(playStyleSelectBase, false);
        playStyleSelect.gameObject.SetActive(false);
        Playstyleselect = playStyleSelect.gameObject;

        // バトルリザルト画面のインスタンス生成、準備
        var battleResult = Instantiate(battleResultPrefab2);
        battleResult.transform.SetParent(battleResultBase, false);
        // Gives the result screen this controller and the full-screen tap button; it stays hidden
        // until InitQuestReturn shows it.
        battleResult.SetController(this);
        battleResult.SetScreenButton(screenButtonForBattleResult);
        battleResult.gameObject.SetActive(false);
        BattleResult = battleResult.gameObject;

        isInitEnd = false;
        isLatestMapOpen = false;

        //サーバーに問い合わせ
        Nodedataqst1110 = null;
        // Both fields are cleared so the polling loops below wait for fresh responses instead of
        // data left from an earlier visit.
        Nodedataqst1220 = null;

        //クリアの記憶ヒントを得たのか
        if (SingletonMonoBehaviour<UserData>.Instance.IsClear == 0 || SingletonMonoBehaviour<UserData>.Instance.IsClear == 1 || SingletonMonoBehaviour<UserData>.Instance.IsClear == 2)//1バトル
        {
            //勝敗結果
            ConnectQst1220(SingletonMonoBehaviour<UserData>.Instance.IsClear);

            while (Nodedataqst1220 == null) {
                yield return null;
            }
        }

        //クエスト画面準備
        ConnectQst1110();
        while (Nodedataqst1110 == null) {
            yield return null;
        }
        Init();
        InitQuestReturn();
        SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;

        Onetime.checkOnetimeWithOpenModal(SceneName.QUEST);
        isInitEnd = false;

        yield return null;
    }

    public override IEnumerator SceneEnd() {
        // The newest page is the entry at key Count; with pages 1, 2 and 3, page 3's ID is stored
        // as LastMapPageID, which GetSaveDataOfMapPageID compares on the next visit to detect a
        // newly opened area.
        SingletonMonoBehaviour<UserData>.Instance.LastMapPageID = GetPageMapDataDic[GetPageMapDataDic.Values.Count].GetPageID;
        Debug.Log("latestPageID::" + SingletonMonoBehaviour<UserData>.Instance.LastMapPageID);
        // Remembers the page being viewed so that Init rebuilds the map on it next time.
        SingletonMonoBehaviour<UserData>.Instance.LastSelectMapPageID = NowPageID;

        yield return null;
    }

    void Awake() {
        backBtn.onClick.AddListener(PushBackBtn);
        // Both difficulty buttons share one handler that toggles IsHard; SetDifficulty keeps the
        // selected button non-interactable, so each press switches to the other difficulty.
        hardButton.onClick.AddListener(PushDifficulityBtn);
        normalButton.onClick.AddListener(PushDifficulityBtn);
        subEpiBtn.onClick.AddListener(PushSubEpisodeBtn);
        leftBtn.onClick.AddListener(PushMapChangeLeftBtn);
        rightBtn.onClick.AddListener(PushMapChangeRightBtn);

        // Pulses the unread badge toward scale 1.08 and back every second, forever (-1 iterations,
        // ping-pong); UpdateUnreadSubquest only toggles its visibility.
        Go.addTween(new GoTween(subEpisodeNew.transform, 1f, new GoTweenConfig().scale(1.08f).setEaseType(GoEaseType.Linear).setIterations(-1, GoLoopType.PingPong)));
    }

    //初期化
    void Init() {

        fadeImg.gameObject.SetActive(false);
        backBtn.gameObject.SetActive(true);
        SingletonMonoBehaviour<Header>.Instance.SettingTitleView("クエスト");
        SetDiffBtnInteractable();

        // Requests the last selected page, or -1 when none was saved (LastSelectMapPageID 0). The
        // callback ignores the returned page and takes NowPageID from saved data, then shows that
        // page and its arrows.
        Maproot.CreateMapData((int res) => {
            GetSaveDataOfMapPageID();
            EndCreateMapRoot();
        }, SingletonMonoBehaviour<UserData>.Instance.LastSelectMapPageID != 0 ? SingletonMonoBehaviour<UserData>.Instance.LastSelectMapPageID : -1);

        // Arrivals from a battle result hide the footer; InitQuestReturn (IsClear 2) or
        // BackFromResult turns it back on.
        if (SingletonMonoBehaviour<UserData>.Instance.IsClear == 0 || SingletonMonoBehaviour<UserData>.Instance.IsClear == 1 || SingletonMonoBehaviour<UserData>.Instance.IsClear == 2) {
            SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(false);
        }

        SetBtnActive(false);
        // The qst1110 record list is the base that a later qst1220 result is merged into.
        Battlerecordlist = Nodedataqst1110.battle_record_list;
        UpdateUnreadSubquest(Nodedataqst1110.memory_unread_list);
    }

    public void UpdateUnreadSubquest(IEnumerable<MemoryUnreadList> list) {
        // A null list counts as empty, which clears SubQuestUnReadList and hides the badge.
        UpdateUnreadSubquest(list != null ? list.Select(x => x.content_id) : new int[0]);
    }

    public void UpdateUnreadSubquest(IEnumerable<MemoryUnreadListData> list) {
        UpdateUnreadSubquest(list != null ? list.Select(x => x.content_id) : new int[0]);
    }

    public void UpdateUnreadSubquest(IEnumerable<int> list) {
        SubQuestUnReadList.Clear();
        foreach (var id in list) {
            SubQuestUnReadList.Add(id);
        }
        // The badge shows only for unread content whose open_quest_id is already cleared. With
        // ClearQuestID 5, unread content opening at quest 3 turns it on, while unread content
        // opening at quest 8 does not.
        var res = WORLDMEMORYCONTENTSTATUS.MemoryWorldContent.Any(x => x.open_quest_id <= SingletonMonoBehaviour<UserData>.Instance.ClearQuestID && SubQuestUnReadList.Contains(x.content_id));
        subEpisodeNew.SetActive(res);
    }

    /// <summary>
    /// マップページ関わるデータの取得
    /// </summary>
    private void GetSaveDataOfMapPageID() {
        NowPageID = SingletonMonoBehaviour<UserData>.Instance.LastSelectMapPageID;
        // The newest page is the entry keyed by the page count.
        int latestPageID = GetPageMapDataDic[GetPageMapDataDic.Values.Count].GetPageID;

        // A new area is flagged only when there was an earlier visit (LastMapPageID not 0), the
        // player returns with IsClear 3, and the newest page lies beyond the stored one. For
        // example, stored 2 and newest 3 sets the flag.
        if (SingletonMonoBehaviour<UserData>.Instance.LastMapPageID != 0 && SingletonMonoBehaviour<UserData>.Instance.IsClear == 3 && latestPageID > SingletonMonoBehaviour<UserData>.Instance.LastMapPageID) {
            isLatestMapOpen = true;
            Debug.Log("新エリア開放！::" + latestPageID);
        }

        // 0 means no page was ever selected, so the view starts on the newest page and that choice
        // is saved.
        if (NowPageID == 0) {
            NowPageID = GetPageMapDataDic[GetPageMapDataDic.Values.Count].GetPageID;
            SingletonMonoBehaviour<UserData>.Instance.LastSelectMapPageID = NowPageID;
        }
    }


    public void InitQuestReturn() {

        isChallengeOpen = false;
        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead);
        Debug.Log("IsClear::" + SingletonMonoBehaviour<UserData>.Instance.IsClear);

        //難易度選択の切り替え
        SetDifficulty(!SingletonMonoBehaviour<UserData>.Instance.IsHard);

        //クリアの記憶ヒントを得るか
        if (SingletonMonoBehaviour<UserData>.Instance.IsClear == 0
            || SingletonMonoBehaviour<UserData>.Instance.IsClear == 1
            || SingletonMonoBehaviour<UserData>.Instance.IsClear == 2) {
            SetBtnActive(false);

            // Both result flows below run only when the last clear was not a challenge
            // (LastClearChallengeID 0). Otherwise the buttons stay hidden and nothing else is
            // shown here.
            if (SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID == 0) {
                // IsClear 2 skips the result screen and reopens the story check for the selected
                // symbol directly, then restores the footer and resets IsClear.
                if (SingletonMonoBehaviour<UserData>.Instance.IsClear == 2) {

                    SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(true);
                    //ストーリー表示
                    if (SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID == 0) {
                        ShowStoryCheck(SingletonMonoBehaviour<UserData>.Instance.SelectedSymbolID, false);
                    }
                    SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = 0;
                    SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead);
                    SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;

                } else {
                    // IsClear 0 or 1: the new progress from qst1220 goes into the hard or normal
                    // counter matching the current difficulty. Hard may unlock here, since
                    // ClearQuestID could have just reached 1.
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se104");
                    //バトルリザルト画面表示
                    if (SingletonMonoBehaviour<UserData>.Instance.IsHard) {
                        SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard = Nodedataqst1220.clear_quest_id;
                    } else {
                        SingletonMonoBehaviour<UserData>.Instance.ClearQuestID = Nodedataqst1220.clear_quest_id;
                    }
                    SetDiffBtnInteractable();

                    // Only records already present with the same quest_id, difficulty_id and name
                    // are replaced; records with no match are not added.
                    for (int i = 0; i < Nodedataqst1220.battle_record_list.Count; i++) {
                        var recordData = Nodedataqst1220.battle_record_list[i];
                        int matchIndex = Battlerecordlist.FindIndex(data => data.quest_id == recordData.quest_id && data.difficulty_id == recordData.difficulty_id && data.name == recordData.name);
                        if (matchIndex != -1) {
                            Battlerecordlist[matchIndex] = recordData;
                        }
                    }

                    // The back button is hidden while the result screen is up; BackFromResult
                    // later opens the story check, and showStoryCheck shows the button again.
                    backBtn.gameObject.SetActive(false);
                    BattleResult.SetActive(true);
                    this.BattleResult.GetComponent<BattleResult2>().Init(Nodedataqst1220, SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID);
                }
            }
        } else if (SingletonMonoBehaviour<UserData>.Instance.IsClear == 3) {
            // IsClear 3: the buttons appear without animation, followed by the final-quest popup
            // and, when a newer page opened, the new-area effect. The effect's callback runs only
            // if the player confirms its modal.
            isInitEnd = true;
            SetBtnActive(true);
            StartQstEndPopUp();
            if (isLatestMapOpen) {
                StartOpenLatestMapEff(() => {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se103");
                    // Swaps straight to the newest page, which has no next page, so only the left
                    // arrow stays.
                    GetPageMapDataDic[NowPageID].gameObject.SetActive(false);
                    NowPageID = GetPageMapDataDic[GetPageMapDataDic.Values.Count].GetPageID;
                    Maproot.MapContentSizeSet(NowPageID);
                    Maproot.MapContentPositionSet(NowPageID);
                    GetPageMapDataDic[NowPageID].gameObject.SetActive(true);
                    leftBtn.gameObject.SetActive(true);
                    rightBtn.gameObject.SetActive(false);
                });
            }
        } else {
            // Any other IsClear, such as -1 on a normal entry, slides the main buttons in.
            SetBtnActive(true, true);
            isInitEnd = true;
        }
    }

    /// <summary>
    /// With animation, activeSelf of the button group decides the tween: a shown group can only
    /// slide out, a hidden one can only slide in, and a request matching the current state does
    /// nothing. Without animation the objects toggle at once, and the hard button appears only when
    /// unlocked (hardButton.enabled).
    /// </summary>
    void SetBtnActive(bool active, bool animation = false) {
        if (animation) {
            if (buttonCanvasGroup.gameObject.activeSelf) {
                if (active) {
                    // 前にいた場所に戻る場合は表示してあったボタンでアニメーションしないように...
                } else {
                    SlideOutButtons();
                }
            } else {
                if (active) {
                    SlideInButtons();
                } else {
                    // ボタン表示してないから消しに行かないように
                }
            }
        } else {
            buttonCanvasGroup.gameObject.SetActive(active);
            hardButton.gameObject.SetActive(active && hardButton.enabled);
            normalButton.gameObject.SetActive(active);
            subEpiBtn.gameObject.SetActive(active);
        }
        // The arrows follow active and are then clamped to the page range: with 3 pages, page 3
        // hides the right arrow and page 1 hides the left one.
        leftBtn.gameObject.SetActive(active);
        rightBtn.gameObject.SetActive(active);

        if (NowPageID >= GetPageMapDataDic.Count) {     //クエストムービー
            rightBtn.gameObject.SetActive(false);
        }
        if (NowPageID <= 1) {     //かいせいエリア
            leftBtn.gameObject.SetActive(false);
        }
    }

    // トップが降りてくるアニメーション
    void SlideInButtons() {
        normalButton.gameObject.SetActive(true);
        hardButton.gameObject.SetActive(hardButton.enabled);
        subEpiBtn.gameObject.SetActive(true);
        buttonCanvasGroup.gameObject.SetActive(true);

        // The buttons start at scale 0 and grow to 1 over 0.15 s; raycasts stay blocked until the
        // flow completes, so taps can't land on half-grown buttons.
        normalButton.transform.localScale = Vector3.zero;
        subEpiBtn.transform.localScale = Vector3.zero;
        buttonCanvasGroup.alpha = 1f;
        buttonCanvasGroup.blocksRaycasts = false;

        var normalTween = new GoTween(normalButton.transform, 0.15f, new GoTweenConfig().scale(1f).setEaseType(GoEaseType.QuadOut));
        var subEpiTween = new GoTween(subEpiBtn.transform, 0.15f, new GoTweenConfig().scale(1f).setEaseType(GoEaseType.QuadOut));
        var canvasGroupTween = new GoTween(buttonCanvasGroup, 0.15f, new GoTweenConfig().floatProp("alpha", 1f).setEaseType(GoEaseType.Linear));
        var tween = new GoTweenFlow()
            .insert(0, normalTween)
            .insert(0, subEpiTween)
            .insert(0, canvasGroupTween);
        tween.autoRemoveOnComplete = true;

        // A locked hard button stays hidden and is left out of the flow.
        if (hardButton.enabled) {
            hardButton.transform.localScale = Vector3.zero;
            var hardTween = new GoTween(hardButton.transform, 0.15f, new GoTweenConfig().scale(1f).setEaseType(GoEaseType.QuadOut));
            tween.insert(0, hardTween);
        }

        tween.setOnCompleteHandler((cmp) => {
            buttonCanvasGroup.alpha = 1f;
            buttonCanvasGroup.blocksRaycasts = true;
        });
        tween.play();
    }

    //トップが離れていくアニメーション
    void SlideOutButtons() {
        // Input is cut first so nothing can be pressed during the 0.15 s shrink.
        buttonCanvasGroup.blocksRaycasts = false;

        var normalTween = new GoTween(normalButton.transform, 0.15f, new GoTweenConfig().scale(0f).setEaseType(GoEaseType.QuadOut));
        var subEpiTween = new GoTween(subEpiBtn.transform, 0.15f, new GoTweenConfig().scale(0f).setEaseType(GoEaseType.QuadOut));
        var canvasGroupTween = new GoTween(buttonCanvasGroup, 0.15f, new GoTweenConfig().floatProp("alpha", 0f).setEaseType(GoEaseType.Linear));
        var tween = new GoTweenFlow()
            .insert(0, normalTween)
            .insert(0, subEpiTween)
            .insert(0, canvasGroupTween);
        tween.autoRemoveOnComplete = true;

        // The hard button is tweened only when it is currently shown, which means it is unlocked.
        if (hardButton.gameObject.activeSelf) {
            var hardTween = new GoTween(hardButton.transform, 0.15f, new GoTweenConfig().scale(0f).setEaseType(GoEaseType.QuadOut));
            tween.insert(0, hardTween);
        }

        // Deactivating the group at the end makes activeSelf false, which tells SetBtnActive to
        // slide the buttons back in next time.
        tween.setOnCompleteHandler((cmp) => {
            buttonCanvasGroup.gameObject.SetActive(false);
        });
        tween.play();
    }

    void PushDifficulityBtn() {
        // The toggle and the map rebuild happen inside the fade; the rebuild requests the current
        // NowPageID and then adopts the page the callback reports.
        Transition(() => {
            SingletonMonoBehaviour<UserData>.Instance.IsHard = !SingletonMonoBehaviour<UserData>.Instance.IsHard;
            SetDifficulty(!SingletonMonoBehaviour<UserData>.Instance.IsHard);
            Maproot.CreateMapData((int res) => {
                NowPageID = res;
                EndCreateMapRoot();
            }, NowPageID);
        });
    }

    void PushSubEpisodeBtn() {
        // The buttons slide out, and the sub-episode background is aligned with the map's current
        // content position.
        SetBtnActive(false, true);
        Subepisode.Show();
        Subepisode.GetComponent<SubEpisode>().CreateRoot();
        Subepisode.GetComponent<SubEpisode>().SetBGPosition(Maproot.ContentPosition);
    }

    /// <summary>
    /// The selected difficulty's button is disabled and drawn white; the other one is pressable and
    /// drawn gray.
    /// </summary>
    private void SetDifficulty(bool normal) {
        if (normal) {
            normalButton.interactable = false;
            normalButtonText.color = Color.white;
            hardButton.interactable = true;
            hardButtonText.color = Color.gray;
        } else {
            normalButton.interactable = true;
            normalButtonText.color = Color.gray;
            hardButton.interactable = false;
            hardButtonText.color = Color.white;
        }
    }

    private void SetDiffBtnInteractable() {
        // Hard mode unlocks once at least one quest is cleared; hardButton.enabled doubles as the
        // unlock flag read by SetBtnActive and SlideInButtons.
        bool hardUnlock = SingletonMonoBehaviour<UserData>.Instance.ClearQuestID >= 1;
        hardButton.gameObject.SetActive(hardUnlock);
        hardButton.enabled = hardUnlock;
    }

    private void PushMapChangeLeftBtn() {
        // Ignored when there is only one page or when already on page 1.
        if (GetPageMapDataDic.Count <= 1) return;
        if (NowPageID <= 1) return;

        // The page swap runs inside the cloud effect, after the screen has faded to white.
        StartCloudParticleEff(() => {
            GetPageMapDataDic[NowPageID].gameObject.SetActive(false);
            NowPageID -= 1;
            Maproot.MapContentSizeSet(NowPageID);
            Maproot.MapContentPositionSet(NowPageID);
            GetPageMapDataDic[NowPageID].gameObject.SetActive(true);
            if (NowPageID <= 1) {
                leftBtn.gameObject.SetActive(false);
            }
            // Moving left always leaves a page to the right, so the right arrow is restored.
            if (!rightBtn.gameObject.activeSelf) {
                rightBtn.gameObject.SetActive(true);
            }
        });
    }

    private void PushMapChangeRightBtn() {
        if (GetPageMapDataDic.Count <= 1) return;
        // Ignored when already on the last page (NowPageID equals the page count).
        if (NowPageID >= GetPageMapDataDic.Count) return;

        StartCloudParticleEff(() => {
            GetPageMapDataDic[NowPageID].gameObject.SetActive(false);
            NowPageID += 1;
            Maproot.MapContentSizeSet(NowPageID);
            Maproot.MapContentPositionSet(NowPageID);
            GetPageMapDataDic[NowPageID].gameObject.SetActive(true);
            if (NowPageID >= GetPageMapDataDic.Count) {
                rightBtn.gameObject.SetActive(false);
            }
            if (!leftBtn.gameObject.activeSelf) {
                leftBtn.gameObject.SetActive(true);
            }
        });
    }

    private void EndCreateMapRoot() {
        // The arrows show only when there is more than one page and are then clamped, so with one
        // page both stay hidden.
        bool active = GetPageMapDataDic.Count > 1 ? true : false;

        leftBtn.gameObject.SetActive(active);
        rightBtn.gameObject.SetActive(active);
        if (NowPageID >= GetPageMapDataDic.Count) {     //クエストムービー
            rightBtn.gameObject.SetActive(false);
        }
        if (NowPageID <= 1) {     //かいせいエリア
            leftBtn.gameObject.SetActive(false);
        }
        // NowPageID must be a key of pageMapDic here, otherwise the indexer throws
        // KeyNotFoundException.
        GetPageMapDataDic[NowPageID].gameObject.SetActive(true);
    }

    void PushBackBtn() {
        // With nothing stacked, the back button leaves the quest scene.
        if (backBtnTypeLst.Count <= 0) {
            SingletonMonoBehaviour<SceneController>.Instance.BackScene();
        } else {
            // The sub-episode screen closes at once; every other screen closes inside a fade.
            var type = backBtnTypeLst[backBtnTypeLst.Count - 1];
            if (type == BackBtnType.SubEpisode) {
                // ストーリー画面はトランジション表示は無い
                OnBackBtn();
            } else {
                Transition(() => { OnBackBtn(); });
            }
        }
    }

    void OnBackBtn() {
        // Pops the top screen: it is hidden and removed, then the map view is restored with its
        // buttons, or the screen now on top is shown again with its title. Remove drops the first
        // equal entry, which is the top one because entries are unique.
        var currentType = backBtnTypeLst[backBtnTypeLst.Count - 1];
        SetPageActive(currentType, false);
        backBtnTypeLst.Remove(currentType);
        if (backBtnTypeLst.Count <= 0) {
            SingletonMonoBehaviour<Header>.Instance.SettingTitleView("クエスト");
            SetBtnActive(true, true);
        } else {
            var nextType = backBtnTypeLst[backBtnTypeLst.Count - 1];
            SetPageActive(nextType, true);
            SetHeaderTitleName(nextType);
        }
    }

    public void SetBackBtnType(BackBtnType nowType) {
        // A type already in the stack is not pushed again or moved to the top, and the title stays
        // unchanged.
        if (!backBtnTypeLst.Contains(nowType)) {
            backBtnTypeLst.Add(nowType);
            SetHeaderTitleName(nowType);
        }
    }

    void SetHeaderTitleName(BackBtnType nowType) {
        // Types not listed leave an empty title.
        string title = string.Empty;
        switch (nowType) {
            case BackBtnType.None:
                title = "クエスト";
                break;
            case BackBtnType.ChallengeQuestSelect:
                title = "チャレンジ";
                break;
            case BackBtnType.ChallengeQuestLst:
                title = "チャレンジバトル選択";
                break;
            case BackBtnType.QuestSelect:
                title = "クエストバトル選択";
                break;
            case BackBtnType.QuestChalenge:
                title = "デッキ選択";
                break;
            case BackBtnType.SubEpisode:
                title = "真世界の記憶";
                break;
            default:
                break;
        }
        SingletonMonoBehaviour<Header>.Instance.SettingTitleView(title);
    }

    void SetPageActive(BackBtnType nowType, bool active) {
        switch (nowType) {
            case BackBtnType.None:
                break;
            case BackBtnType.ChallengeQuestSelect:
                ChallengeSelect.SetActive(active);
                break;
            case BackBtnType.ChallengeQuestLst:
                ChallengeQuestSelect.SetActive(active);
                break;
            case BackBtnType.QuestSelect:
                Storycheck.SetActive(active);
                break;
            case BackBtnType.QuestChalenge:
                Playstyleselect.SetActive(active);
                break;
            case BackBtnType.SubEpisode:
                Subepisode.SetActive(active);
                break;
            default:
                break;
        }
    }

    void SetHeaderData() {
        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead);
    }

    private void SetFooterBtnInteractable(bool isStop) {
        // true stops the footer buttons; the effect coroutines set it for their duration and clear
        // it when they end or when the modal is cancelled.
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop = isStop;
    }

    /// <summary>
    /// Leaves the battle result screen inside a fade. The footer comes back with refreshed alert
    /// icons, the story check reopens for the selected symbol unless the result was a challenge,
    /// and IsClear is reset to -1.
    /// </summary>
    public void BackFromResult() {
        Transition(() => {
            SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(true);
            SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().InitMenuButtonAlertIcon();
            if (SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID == 0) {
                ShowStoryCheck(SingletonMonoBehaviour<UserData>.Instance.SelectedSymbolID, false);
            }
            BattleResult.SetActive(false);
            SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead);
            SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;
        });
    }

    public void Transition(Action action) {
        // The back button stays disabled for the whole fade; action runs in the first callback
        // given to transition.Fade, and the button is re-enabled in the second.
        backBtn.enabled = false;
        transition.Fade(() => { action(); }, () => {
            backBtn.enabled = true;
        });
    }

    public static string GetEpisodeNumber(string origin) {
        string episode = string.Empty;

        // Returns the text before the full-width slash with its first three characters dropped, so
        // "Ep.12／Title" gives "12". Without a slash the result is empty; a prefix shorter than
        // three characters makes Substring throw ArgumentOutOfRangeException.
        int idx = origin.IndexOf("／");
        if (idx >= 0) {
            episode = origin.Substring(0, idx);
            return episode.Substring(3);
        }

        return episode;
    }

    public static string GetEpisodeText(string origin) {
        // Returns the text after the full-width slash, so "Ep.12／Title" gives "Title"; without a
        // slash the whole string is returned.
        int idx = origin.IndexOf("／");
        if (idx >= 0) {
            return origin.Substring(idx + 1);
        }

        return origin;
    }

    public void ShowStoryCheck(int symbolid, bool animation = true) {
        // Without animation the story check opens at once; the result flows use this because they
        // already run inside a fade or during scene start.
        if (animation) {
            Transition(() => { showStoryCheck(symbolid); });
        } else {
            showStoryCheck(symbolid);
        }
    }

    void showStoryCheck(int symbolid) {
        // The main buttons are hidden without animation, the back button is shown, and the story
        // check is initialised with the symbol and this controller.
        SetBtnActive(false);
        backBtn.gameObject.SetActive(true);
        IsChallenge = false;
        Storycheck.SetActive(true);
        Storycheck.GetComponent<StoryCheck>().Init(symbolid, this);
    }

    void StartOpenLatestMapEff(Action endCallBack) {
        StartCoroutine(PlayOpenLatestMapEff(endCallBack));
    }

    IEnumerator PlayOpenLatestMapEff(Action endCallBack) {
        // The footer stays blocked until the cloud effect ends or the modal is cancelled.
        SetFooterBtnInteractable(true);

        var initColor = fadeImg.color;
        // An almost transparent overlay (alpha 3/255) is shown for half a second before the effect
        // starts.
        fadeImg.color = new Color(initColor.r, initColor.g, initColor.b, 3f / 255);
        fadeImg.gameObject.SetActive(true);
        yield return new WaitForSeconds(.5f);
        // The effect controller instance is reset before the effect is played, and the effect is
        // shrunk to 1% scale.
        EffectController.removeInstance();
        var effect = EffectController.Instance.PlayEffect("effect320", 1f, 0, new Vector3(0, 0, 0));
        effect.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        StartCoroutine(PlayNewMapOpenLogoEff(endCallBack));
    }

    IEnumerator PlayNewMapOpenLogoEff(Action endCallBack) {
        SetFooterBtnInteractable(true);

        // The logo fades to white and scales to 1 while the overlay sits at half alpha.
        newMapOpenLogoImg.gameObject.SetActive(true);
        var initColor = fadeImg.color;
        fadeImg.color = new Color(initColor.r, initColor.g, initColor.b, .5f);
        fadeImg.gameObject.SetActive(true);

        var tween = new GoTweenFlow();
        tween.insert(0, new GoTween(newMapOpenLogoImg, .3f, new GoTweenConfig().colorProp("color", Color.white)));
        tween.insert(0, new GoTween(newMapOpenLogoImg.transform, .2f, new GoTweenConfig().scale(1f)))
            .setOnCompleteHandler(cmp => {
                if (tween != null) {
                    tween.destroy();
                    tween = null;
                }
            });
        tween.play();
        // Yields a bool, which the coroutine treats as a one-frame wait; the tween keeps playing
        // through the 0.5 s wait that follows.
        yield return tween != null;

        yield return new WaitForSeconds(.5f);

        // The logo slides up to y 350 over 0.2 s before the modal opens.
        Go.to(newMapOpenLogoImg.transform, .2f, new GoTweenConfig().localPosition(new Vector3(0, 350, 0)));

        yield return new WaitForSeconds(.2f);
        // OK runs the cloud effect with endCallBack, which swaps to the newest page and ends by
        // unblocking the footer; Cancel only unblocks the footer.
        var modalObj = ModalWindow.ModalOkCancel(
            "新エリアが解放されました",
            "次のエリアに移動しますか？",
            () => StartCloudParticleEff(endCallBack),
            () => SetFooterBtnInteractable(false)
        );
        // The logo is reparented under the modal so it is drawn as part of the modal's hierarchy.
        newMapOpenLogoImg.transform.SetParent(modalObj.transform, false);

        // The dim overlay fades out and gets its original color back for the next effect.
        Go.to(fadeImg, 0.2f, new GoTweenConfig().colorProp("color", Color.clear).onComplete(cmp => {
            fadeImg.gameObject.SetActive(false);
            fadeImg.color = initColor;
        }));

    }

    void StartCloudParticleEff(Action endCallBack) {
        StartCoroutine(PlayCloudParticleEff(endCallBack));
    }

    IEnumerator PlayCloudParticleEff(Action endCallBack) {
        var initColor = fadeImg.color;
        // Sequence: fade to white over 0.5 s with clouds playing, pause the clouds after 1 s and
        // run endCallBack while the screen is covered, hold for 1 s, then resume the clouds and
        // fade out over 0.5 s. At the end the overlay color is restored and the footer unblocked.
        fadeImg.color = Color.clear;
        fadeImg.gameObject.SetActive(true);
        Go.to(fadeImg, 0.5f, new GoTweenConfig().colorProp("color", Color.white));

        cloudParticle.Play();
        yield return new WaitForSeconds(1f);
        cloudParticle.Pause();

        // endCallBack may be null.
        if (endCallBack != null) {
            endCallBack();
        }

        yield return new WaitForSeconds(1f);

        cloudParticle.Play();
        Go.to(fadeImg, 0.5f, new GoTweenConfig().colorProp("color", Color.clear).onComplete(cmp => {
            fadeImg.gameObject.SetActive(false);
            fadeImg.color = initColor;
            SetFooterBtnInteractable(false);
        }));
    }

    void StartQstEndPopUp() {
        // The final quest is the entry keyed by the quest count. The popup opens only when that
        // quest is cleared and was also the last quest played (LastClearQuestID, which
        // ConnectQst1210 sets for story quests).
        int questEndID = QUESTSTATUS.QuestDic[QUESTSTATUS.QuestDic.Values.Count].QUEST_ID;
        if (SingletonMonoBehaviour<UserData>.Instance.ClearQuestID >= questEndID && SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID == questEndID) {
            StartCoroutine(OpenQstEndPopUp());
        }
    }

    IEnumerator OpenQstEndPopUp() {
        // Uses the same faint overlay and footer block as the new-area effect; the modal's close
        // callback undoes both.
        SetFooterBtnInteractable(true);

        var initColor = fadeImg.color;
        fadeImg.color = new Color(initColor.r, initColor.g, initColor.b, 3f / 255);
        fadeImg.gameObject.SetActive(true);
        yield return new WaitForSeconds(.3f);

        ModalWindow.ModalObject(OBTQstEndAlertPopUp, "OBTQuestEndAlertPopuUp", "BG", "CloseBtn", () => {
            fadeImg.gameObject.SetActive(false);
            fadeImg.color = initColor;
            SetFooterBtnInteractable(false);
        });
    }

    /// <summary>
    /// QST1110(クエスト画面の初期化(マップ画面への移動))
    /// </summary>
    void ConnectQst1110() {
        Debug.Log("QST1110 Done!!");
        var node_param = new Dictionary<string, object> {
            {"code", "qst1110"}
        };
        var parameter = new Dictionary<string, object> {
            {"node_param",node_param},
        };
        // Sends qst1110 with only its code; the callback stores the result, which releases the
        // wait in SceneStart.
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.qst1110, parameter, (NodeDataQST1110 Success) => {
            Nodedataqst1110 = Success;
        });
    }

    /// <summary>
    /// QST1210(クエスト開始情報送信)
    /// </summary>
    public void ConnectQst1210(int deckID, int questID, SelectQuestMode gamemode, int storyindex = -1) {
        Debug.Log("QST1210 Done!!");

        // difficulty_id is 0 for normal and 1 for hard.
        int diffid = 0;
        if (SingletonMonoBehaviour<UserData>.Instance.IsHard) {
            diffid = 1;
        }

        var node_param = new Dictionary<string, object> {
            {"code", "qst1210"},
            {"deck_id", deckID},
            {"quest_id", questID},
            {"difficulty_id", diffid},
        };
        var parameter = new Dictionary<string, object> {
            {"node_param",node_param},
        };
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.qst1210, parameter, (string Success) => {
            // Story mode records the quest as LastClearQuestID and goes to story playback; battle
            // mode keeps the raw response string for the battle scene. Other modes do nothing
            // after the response.
            if (gamemode == SelectQuestMode.Story) {
                SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = questID;
                SingletonMonoBehaviour<UserData>.Instance.FromQuestMode = true;
                SingletonMonoBehaviour<UserData>.Instance.StoryIndex = storyindex;
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.STORYPLAYBACK);
            } else if (gamemode == SelectQuestMode.Battle) {
                SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210 = Success;
                SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.VSCPU;
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.BATTLE);
            }
        });
    }

    /// <summary>
    /// QST1220(クエスト終了情報送信)
    /// </summary>
    void ConnectQst1220(int cleardata) {
        Debug.Log("QST1220 Done!!");
        // Reports the battle outcome: win carries the IsClear value (0, 1 or 2), sent together
        // with the stored session value, user and login IDs, the QID_OR counter and the battle
        // logs.
        var node_param = new Dictionary<string, object> {
            {"code", "qst1220"},
            {"sid", EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey)},
            {"guid", SingletonMonoBehaviour<UserData>.Instance.UserID},
            {"lid", SingletonMonoBehaviour<UserData>.Instance.LoginID},
            {"qid", SingletonMonoBehaviour<UserData>.Instance.QID_OR},
            {"win", cleardata},
            {"battle_log", SingletonMonoBehaviour<UserData>.Instance.BattleLog},
            {"inputarray", SingletonMonoBehaviour<UserData>.Instance.BattleInputarray},
            {"actarray", SingletonMonoBehaviour<UserData>.Instance.BattleActarray}
        };

        var parameter = new Dictionary<string, object> {
            {"node_param",node_param},
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.qst1220, parameter, (NodeDataQST1220 Success) => {
            // QID_OR is incremented only after a successful response, so the next report sends the
            // next value; storing Nodedataqst1220 releases the wait in SceneStart.
            SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
            SetHeaderData();
            Nodedataqst1220 = Success;
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(Success.user_card_data);

            // Sends a level-achieved analytics event with the cleared quest and difficulty.
            AppsFlyerTracking.TrackLevelAchievedEvent(Success.clear_quest_id, Success.clear_difficulty_id);
        });
    }
}
