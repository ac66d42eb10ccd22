/*
 * Runs the arena scene. On start it reads shared user data and picks one entry path: resume a
 * match after reconnecting, collect a finished battle's result, report an AI battle result, or
 * load the arena top data. It then shows one of ten display panels, or a popup. Panels are
 * GameObjects chosen by DisplayType index, and popups are modal prefabs tracked per PopupType in
 * createModalList. Every tap passes through ButtonEventAcceptance, which lets one event run at a
 * time through flagBtnEventRun; the display setup, popup setup or network callback that finishes
 * the event clears it. Server calls go through ConnectAcceptance, three polls are timed from
 * Update by FlagState and timer field pairs, and every private-room answer is merged into
 * nodeDataPRM1280 by ConnectPrmCommon, which decides whether to start battle, keep polling or
 * leave the room.
 */
using PrideTor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ArenaSceneManager : SceneRoot
{
    #region: Inspector

    /// <summary>
    /// Indexed by the integer value of DisplayType, so the list order must follow the enum, with
    /// Top at index 0 through Room at index 9. DisplayControlBase activates and hides entries by
    /// that index, and each display setup reads its component from the same slot.
    /// </summary>
    [Header("ディスプレイオブジェクトリスト")]
    [SerializeField] private List<GameObject> displayObjectList;

    /// <summary>
    /// Indexed by the slot number from GetPopupListNumber, not by PopupType. Slot 0 serves all
    /// one-button notices and slot 1 all two-button confirms, so five prefabs, slots 0 to 4, are
    /// needed.
    /// </summary>
    [Header("ポップアップオブジェクトリスト")]
    [SerializeField] private List<GameObject> popupObjectList;
    /// <summary>
    /// Cloned under each reward entry whose item type is "CARD", both in the arena reward list and
    /// in the battle result reward list.
    /// </summary>
    [SerializeField] private GameObject cardImageUi;
    /// <summary>
    /// Loaded as a standalone modal when a replay entry's profile button is tapped. It is not added
    /// to createModalList.
    /// </summary>
    [SerializeField] private GameObject profileModal;

    [Header("シーン背景オブジェクト")]
    [SerializeField] private Image imgSceneBG;

    [Header("トランジション")]
    [SerializeField] private Transition transition;
    /// <summary>
    /// The result screen reads element 9 for the grade-11 trophy icon and element 8 for any other
    /// grade, so this list needs at least ten sprites.
    /// </summary>
    [SerializeField] private List<Sprite> spriteItem;
    /// <summary>
    /// Indexed by grade minus one on both the top and result screens, so it needs one sprite for
    /// every grade from 1 up to the highest grade the server returns.
    /// </summary>
    [SerializeField] private List<Sprite> spriteGrade;
    /// <summary>
    /// Nothing is stored here. Each access reads the back button owned by the shared Header
    /// singleton, so listeners and interactable state set through it stay on that header object
    /// across displays.
    /// </summary>
    [SerializeField] private Button btnBack
    {
        get
        {
            return SingletonMonoBehaviour<Header>.Instance.BackButton;
        }
    }

    /// <summary>
    /// Turned on when the reconnect path enters the socket branch. It is turned off again when a
    /// match-start answer leads to the opponent display or when mch1220 returns to the room or top
    /// display.
    /// </summary>
    [SerializeField] private GameObject sceneForemostBlack;
    /// <summary>
    /// Shown before the result screen continues, but only when the battle result reports gold_limit
    /// 1.
    /// </summary>
    [SerializeField] private GameObject goldLimitPopup;

    /// <summary>
    /// Each non-negative value is also the index of its panel in displayObjectList. None means no
    /// panel, and nowDisplayType starts at None, so the first DisplayControlBase call has nothing
    /// to hide.
    /// </summary>
    private enum DisplayType
    {
        None = -1,
        Top = 0,
        Ranking = 1,
        Reward = 2,
        Matching = 3,
        Opponent = 4,
        Result = 5,
        ResultReward = 6,
        RoomSelect = 7,
        RoomIDInput = 8,
        Room = 9
    }

    /// <summary>
    /// Keys of createModalList and of the popup setup map in SettingAcceptance. GetPopupListNumber
    /// maps each value to a prefab slot, and several values share a slot.
    /// </summary>
    private enum PopupType
    {
        None = -1,
        RoomMatchErrorReport = 0,
        RoomMatchNoVacancy = 1,
        RoomExitConfirm = 2,
        RoomDissolutionConfirm = 3,
        RoomDissolutionReport = 4,
        RoomExpelConfirm = 5,
        RoomExpelReportForOwner = 6,
        RoomExpelReportForGuest = 7,
        MessageSelect = 8,
        DeckSelect = 9,
        RoomCreateFailure = 10,
        ReplaySelect = 11
    }

    #endregion

    #region: Private Fields

    /// <summary>
    /// Declaration order matters: the cancel check and FlagAdvanceSetting compare states with &lt;
    /// and &gt;=, so None sorts below Stop, and Stop sorts below Start, Run, End and Complete.
    /// </summary>
    private enum FlagState
    {
        None = -1,
        Stop = 0,
        Start = 1,
        Run = 2,
        End = 3,
        Complete = 4
    };

    /// <summary>
    /// Each value needs an entry in the map built inside ButtonEventAcceptance, or taps of that
    /// type are rejected with a warning.
    /// </summary>
    private enum ButtonType
    {
        Common_Back,

        Top_GotoRanking,
        Top_GotoReward,
        Top_GotoFreeMatcing,
        Top_GotoClassMatcing,
        Top_GotoPrivateMatcing,
        Top_OpenReplayPopup,

        Ranking_TopPlayerView,
        Ranking_MyselfView,
        Ranking_AfterView,
        Ranking_FarAfterView,
        Ranking_BeforeView,
        Ranking_FarBeforeView,

        Reward_GradeReaching,
        Reward_Ranking,
        Reward_GradeEvaluation,

        Matching_Cancel,
        Result_Display,
        ResultReward_Display,

        RoomSelect_Entry,
        RoomSelect_Create,

        RoomIDInput_InputNumber,
        RoomIDInput_Clear,
        RoomIDInput_Decision,

        Room_FacebookCooperation,
        Room_LineCooperation,
        Room_TwitterCooperation,
        Room_OpenRoomExpelConfirm,
        Room_ChangePreparation,
        Room_OpenMessageSelect,
        Room_OpenDeckSelect,

        RoomMatchErrorReport_OK,

        RoomMatchNoVacancy_OK,

        RoomExitConfirm_Exit,
        RoomExitConfirm_Cancel,

        RoomDissolutionConfirm_Dissolution,
        RoomDissolutionConfirm_Cancel,

        RoomDissolutionReport_OK,

        RoomExpelConfirm_Expel,
        RoomExpelConfirm_Cancel,

        RoomExpelReportForOwner_OK,

        RoomExpelReportForGuest_OK,

        MessageSelect_Select,
        MessageSelect_Close,

        DeckSelect_Select,
        DeckSelect_StructureDeck,
        DeckSelect_BasicDeck,
        DeckSelect_Close,

        RoomCreateFailure_OK,

        ReplaySelect_Select,
        ReplaySelect_Myself,
        ReplaySelect_TopPlayer,
        ReplaySelect_Close,
        ReplaySelect_Profile
    }

    /// <summary>
    /// Its values equal the battle_scene numbers 10, 20 and 30 that the reconnect branches compare
    /// as plain integer literals.
    /// </summary>
    private enum BattleSceneState
    {
        None = -1,
        Wait = 10,
        Match = 20,
        Battle = 30,
    }

    /// <summary>
    /// State of the lobby matching poll (lby1220). Update sends a request only while it is Run.
    /// </summary>
    private FlagState flagLby1220Event;
    /// <summary>
    /// State of the matching cancel request. The cancel button sets Start, Lby1220Check moves it to
    /// Run and sends lby1230, and lobby polling pauses while it is Run.
    /// </summary>
    private FlagState flagLby1230Event;
    /// <summary>
    /// State of the private room poll (prm1280), read by Prm1280Check each frame.
    /// </summary>
    private FlagState flagPrm1280Event;
    /// <summary>
    /// State of the match-start poll (mch1110), read by Mch1110Check each frame.
    /// </summary>
    private FlagState flagMch1110Event;
    /// <summary>
    /// Gates the matching cancel button. It is Stop until lby1210 answers and again once a match
    /// starts or a cancel fails, Start while a cancel is allowed, and Run once one has been
    /// requested.
    /// </summary>
    private FlagState flagMatchingCancelEvent;

    /// <summary>
    /// Single lock shared by every button event, transition and many network callbacks. While it is
    /// true, ButtonEventAcceptance drops new taps.
    /// </summary>
    private bool flagBtnEventRun;
    /// <summary>
    /// Set by DisplaySettingAfter once a display is shown. SceneStart and the coroutine display
    /// setups yield each frame until it is set.
    /// </summary>
    private bool flagDisplaySetup;
    /// <summary>
    /// Set when prm1230 (room leave) is sent and cleared when acd1110 answers. This lets each room
    /// be left at most once, and room polling does not restart on a room that was already left.
    /// </summary>
    private bool flagPrm1230After;
    /// <summary>
    /// One-shot guard so SocketConnectCompleteBranchPoint runs at most once per scene instance. The
    /// reconnect path, the lobby poll and the room start can each reach it, and only the first one
    /// gets through.
    /// </summary>
    private bool flagSocketConnectComplete;

    /// <summary>
    /// Open modals keyed by popup type. ModalControl adds an entry on open and removes it on close,
    /// and the three scene exits close whatever is left.
    /// </summary>
    private Dictionary<PopupType, GameObject> createModalList = new Dictionary<PopupType, GameObject>();
    /// <summary>
    /// Last match-start poll answer. The opponent display reads its lobby to find the other player.
    /// </summary>
    private MCH1110 nodeDataMch1110 = new MCH1110();
    /// <summary>
    /// Top data from acd1110: grade, points, ranking, open period and the reward tables read by the
    /// top, ranking and reward displays. It is replaced only when acd1110 answers with a non-zero
    /// result.
    /// </summary>
    private NodeDataACD1110 nodeDataACD1110 = new NodeDataACD1110();
    /// <summary>
    /// Current ranking page from acd1120. Its total_num also sets rankingViewMaxPage.
    /// </summary>
    private NodeDataACD1120 nodeDataACD1120 = new NodeDataACD1120();
    /// <summary>
    /// Battle result from mbt1240 or abt1220, read by the result display, the reward display and
    /// CheckReward.
    /// </summary>
    private NodeDataMBT1240 nodeDataMBT1240 = new NodeDataMBT1240();
    /// <summary>
    /// Shared private-room state. Every prm answer, including room creation and joining, is copied
    /// into it before any decision is made, so checks such as CheckRoom read only this object.
    /// </summary>
    private NodeDataPRM1280 nodeDataPRM1280 = new NodeDataPRM1280();

    /// <summary>
    /// Each timer grows by Time.deltaTime on every frame while its poll is Run, and is compared
    /// with the interval constants further down.
    /// </summary>
    private float checkIntervalTimeLby1220;
    private float checkIntervalTimeMch1110;
    private float checkIntervalTimePrm1280;
    /// <summary>
    /// Total time spent polling mch1110 since the last reset. Reaching limitTimeMch1110 switches
    /// from polling to mch1220.
    /// </summary>
    private float checkLimitTimeMch1110;

    /// <summary>
    /// Panel currently shown. It changes only inside the SettingAcceptance callback, after the
    /// previous panel has been hidden.
    /// </summary>
    private DisplayType nowDisplayType = DisplayType.None;

    /// <summary>
    /// Which replay list the popup last loaded. It is also restored from UserData on return to this
    /// scene, so the popup reopens on the same tab.
    /// </summary>
    private ReplayType replayType = ReplayType.None;
    /// <summary>
    /// Grade group index used when a replay is picked from the Others list. Nothing in this class
    /// assigns it, so it stays 0, which matches the popup listing only grade group 0.
    /// </summary>
    private int nowOtherReplayGradeNumber;
    private NodeDataReplayAllData nodeDataReplayAllData = new NodeDataReplayAllData();

    /// <summary>
    /// Ranking request parameters sent with acd1120: type 0 for the top players or 1 for the
    /// player's own position, and a zero-based page.
    /// </summary>
    private int rankingViewRequestType;
    private int rankingViewRequestPage;
    /// <summary>
    /// Page count computed from the last acd1120 total. The page clamp, the page label and the
    /// next-page button state all use it.
    /// </summary>
    private int rankingViewMaxPage;

    /// <summary>
    /// Digits typed on the room ID keypad, oldest first, never more than inputRoomIdMaxCount of
    /// them.
    /// </summary>
    private List<int> inputRoomId = new List<int>();
    /// <summary>
    /// Deck chosen in the deck popup. prm1262 sends its deck_id, and on answer the deck becomes the
    /// current deck.
    /// </summary>
    private UserDeckData selectDeckdata = new UserDeckData();
    /// <summary>
    /// Index of the chosen fixed message, sent as message_id with prm1250.
    /// </summary>
    private int messageSelectNumber;
    private List<string> _messageList;
    /// <summary>
    /// Built on first use and then reused, so the message popup and the room view get the same six
    /// phrases in the same order, and a message_id indexes that list.
    /// </summary>
    private List<string> messageList
    {
        get
        {
            if (_messageList == null)
            {
                _messageList = new List<string>
                {
                    "よろしくお願いします",
                    "もう一戦お願いします",
                    "ありがとうございました",
                    "お疲れ様でした",
                    "ナイスゲーム！",
                    "本気でいきます"
                };
            }

            return _messageList;
        }
    }

    /// <summary>
    /// Handle and name of the effect started last. EffectEnd with no name ends this one.
    /// </summary>
    private GameObject effectObject = null;
    private string effectName = string.Empty;

    #endregion

    #region: Life Cycle

    /// <summary>
    /// Sets up the footer and header for this scene, picks the entry path in FirstBranchPoint, then
    /// yields each frame until a display has finished its setup before running the one-time modal
    /// check.
    /// </summary>
    public override IEnumerator SceneStart()
    {
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().Init
            (FooterVer2.ButtonType.Arcade);
        SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().flagFooterButtonStop = true;
        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
        // The back button belongs to the shared header and may still be disabled from a room
        // state, so it is enabled before any display wires it.
        btnBack.interactable = true;

        // Several branches finish their setup only after a network answer, and some go through a
        // fade, so the wait below can last many frames.
        FirstBranchPoint();

        // The scene reports started only after the first display has finished its setup.
        while (!flagDisplaySetup)
        {
            yield return null;
        }

        // Runs after the first display is visible, so the one-time modal opens over it.
        Onetime.checkOnetimeWithOpenModal(SceneName.ARCADE, null, null);
	
        yield return null;
    }

    /// <summary>
    /// Yields once and tears nothing down; the polls, modals and flags are not reset here.
    /// </summary>
    public override IEnumerator SceneEnd()
    {
        yield return null;
    }

    /// <summary>
    /// Network polling is driven from Update; the back button is also moved to the front of its
    /// siblings every frame.
    /// </summary>
    private void Update()
    {
        btnBack.transform.SetAsFirstSibling();

        PersonalUpdateForNetwork();
    }

    #endregion

    #region: Control Method

    /// <summary>
    /// Every transition holds the button lock for the whole fade and releases it only in the end
    /// callback.
    /// </summary>
    private void Transition(Action action)
    {
        flagBtnEventRun = true;
        transition.Fade(action, () => { flagBtnEventRun = false; });
    }

    /// <summary>
    /// Same as the Action overload but hands Fade a coroutine. The display coroutines wait on
    /// flagDisplaySetup, so their work can span several frames inside the fade.
    /// </summary>
    private void Transition(IEnumerator action)
    {
        flagBtnEventRun = true;
        transition.Fade(action, () => { flagBtnEventRun = false; });
    }

    private void Transition(IEnumerator action, Action endAction)
    {
        flagBtnEventRun = true;
        // endAction runs before the lock is released, so it cannot start another button event
        // through ButtonEventAcceptance.
        transition.Fade(action, () => { endAction(); flagBtnEventRun = false; });
    }

    /// <summary>
    /// Branches are tried in order. The reconnect flag wins over everything, then a finished arcade
    /// or friend battle whose battle data is set up, then a finished AI battle, and only then a
    /// normal entry through acd1110. The reconnect and AI paths return before Battledata.SetUp is
    /// cleared at the end, so only the battle-return and normal paths reset it.
    /// </summary>
    private void FirstBranchPoint()
    {
        if (SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect)
        {
            ReconnectBranchPoint();
            return;
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp && SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.ARCADE ||
                 SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp && SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.FRIEND)
        {
            // The socket shutdown is started as a coroutine on this scene, and the result request
            // below is sent in the same frame without waiting for it to finish.
            StartCoroutine(SingletonMonoBehaviour<SocketManager>.Instance.SocketFullEnd(null));

            // The result answer decides where the scene goes: the result display, the top display
            // for result 12, or, for private battles, the room display.
            ConnectMbt1240();
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.ArcadeAIBattle)
        {
            // The AI flag and the clear code are reset before the request so a return to this
            // scene does not send the same result twice.
            SingletonMonoBehaviour<UserData>.Instance.ArcadeAIBattle = false;
            // IsClear is copied before it is reset to -1, so a later visit reads -1 and skips this
            // request.
            int battle_result = SingletonMonoBehaviour<UserData>.Instance.IsClear;
            SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;
            // Only win codes 0, 1 and 2 are sent; any other value skips the request, so no result
            // screen appears.
            if (battle_result == 0 || battle_result == 1 || battle_result == 2)
            {
                Dictionary<string, object> subParam = new Dictionary<string, object>()
                {
                    { "code", "abt1220" },
                    { "win", battle_result },
                    { "battle_log", SingletonMonoBehaviour<UserData>.Instance.BattleLog },
                    { "inputarray", SingletonMonoBehaviour<UserData>.Instance.BattleInputarray },
                    { "actarray", SingletonMonoBehaviour<UserData>.Instance.BattleActarray }
                };
                Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        { "node_param", subParam }
                    };
                // Built by hand instead of through ConnectAcceptance because it carries the battle
                // log and input arrays; RequestDataSetting adds nothing to it.
                SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataMBT1240>(ConnectionCode.abt1220, param,
                (NodeDataMBT1240 Success) =>
                {
                    nodeDataMBT1240 = Success;
                    // Any missing reward group is replaced by an empty list so the result screens
                    // and CheckReward can read Count without null checks.
                    if (nodeDataMBT1240.reward == null)
                    {
                        nodeDataMBT1240.reward = new RewardMBT1240();
                    }
                    if (nodeDataMBT1240.reward.j_reward == null)
                    {
                        nodeDataMBT1240.reward.j_reward = new List<RewardDefault>();
                    }
                    if (nodeDataMBT1240.reward.w_reward == null)
                    {
                        nodeDataMBT1240.reward.w_reward = new List<RewardDefault>();
                    }
                    if (nodeDataMBT1240.reward.s_reward == null)
                    {
                        nodeDataMBT1240.reward.s_reward = new List<RewardDefault>();
                    }
                    if (nodeDataMBT1240.reward.p_reward == null)
                    {
                        nodeDataMBT1240.reward.p_reward = new List<RewardDefault>();
                    }
                    if (nodeDataMBT1240.reward.g_reward == null)
                    {
                        nodeDataMBT1240.reward.g_reward = new List<RewardDefault>();
                    }
                    if (nodeDataMBT1240.reward.dw_reward == null)
                    {
                        nodeDataMBT1240.reward.dw_reward = new List<RewardDefault>();
                    }
                    // Opens the result display directly. Its setup reads nodeDataMBT1240,
                    // including the reward lists filled in just above.
                    SettingAcceptance(DisplayType.Result);

                },true);
            }
            return;
        }
        else
        {
            // onError runs only when acd1110 answers with result 0. The scene object is hidden
            // and, once the notice is closed, the main page loads.
            ConnectAcd1110(onError: () =>
            {
                gameObject.SetActive(false);
                ModalWindow.ModalOk("アリーナ", "現在アリーナは実施されていません\n詳細はお知らせを御覧下さい",
                () =>
                {
                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true, false);
                });
            });

            // A replay type left by the previous scene reopens the replay popup once, then is
            // cleared.
            if (SingletonMonoBehaviour<UserData>.Instance.replayType != ReplayType.None)
            {
                replayType = SingletonMonoBehaviour<UserData>.Instance.replayType;
                SingletonMonoBehaviour<UserData>.Instance.replayType = ReplayType.None;

                // Called in the same frame as the acd1110 request. It passes through the button
                // lock like any tap and is dropped if the lock is already held.
                ButtonEventAcceptance(ButtonType.Top_OpenReplayPopup);
            }
        }
        // Cleared so the next visit to this scene does not take the battle-return branch again
        // with the same data.
        SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp = false;
        return;
    }

    /// <summary>
    /// Called only when the reconnect flag is set, and reads the battle type and scene from the
    /// user header. Type 34 in scene 30 with a stopped battle fetches the result. Scene 10 reopens
    /// the matching display for types 31 and 32 and the room display for type 34. Any other case
    /// goes once through the socket branch, behind a black cover and with the footer hidden.
    /// </summary>
    private void ReconnectBranchPoint()
    {
        int battle_type = SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type;
        int battle_scene = SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene;
        // Reconnect inside a running private battle (type 34, scene 30) with a stopped battle
        // fetches the battle result; scene 10 reopens the waiting screen for that battle type.
        if (battle_type == 34 && battle_scene == 30 && SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop)
        {
            ConnectMbt1240(delegate ()
            {
                // The stop flag is cleared only after the result answer has been routed, through
                // ConnectMbt1240's end action.
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop = false;
            });
        }
        else if (battle_scene == 10)
        {
            switch (battle_type)
            {
                case 31:
                    // The matching display sees the reconnect flag still set, so it resumes lobby
                    // polling with cancel allowed instead of sending a new match request.
                    DisplayControlTransition(DisplayType.Matching);
                    break;

                case 32:
                    DisplayControlTransition(DisplayType.Matching);
                    break;

                case 34:
                    // The room display starts room polling on its setup unless flagPrm1230After
                    // shows this room was already left.
                    DisplayControlTransition(DisplayType.Room);
                    break;
            }
        }
        else if (!flagSocketConnectComplete)
        {
            flagSocketConnectComplete = true;

            // The black cover hides the arena while the match state is re-established. It is
            // lifted when a match-start answer or mch1220 moves to the next display.
            sceneForemostBlack.SetActive(true);
            SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().SettingFooterActive(false);

            SocketConnectCompleteBranchPoint();
        }
    }

    private void SocketConnectCompleteBranchPoint()
    {
        // Sets the battle mode to arcade for every caller, including the room start path, which
        // has just set the battle data type to private. The two are separate fields, so the room's
        // private type is kept.
        SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.ARCADE;
        // Scene 20 resumes match polling with a new limit, and scene 30 goes straight to battle;
        // from any other scene mch1211 is sent first and polling starts after it answers.
        if ((SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect && SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == 20)
            || SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == 30)
        {
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == 20)
            {
                // Both the interval and the limit restart, so the first mch1110 poll goes out on
                // the next frame with a full 30 seconds ahead.
                Mch1110CheckSetting(FlagState.Run, true, true);
            }
            else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == 30)
            {
                GotoBattleScene();
            }
        }
        else
        {
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == 20)
            {
                Mch1110CheckSetting(FlagState.Run, true, true);
            }
            else
            {
                // mch1211's answer content is not read; its arrival alone starts match-start
                // polling.
                ConnectMch1211(delegate ()
                {
                    Mch1110CheckSetting(FlagState.Run, true, true);
                });
            }
        }
    }

    /// <summary>
    /// The three checks are independent. Each returns at once unless its own flag is Run, so more
    /// than one poll can be active in the same frame.
    /// </summary>
    private void PersonalUpdateForNetwork()
    {
        Lby1220Check();
        Mch1110Check();
        Prm1280Check();
    }

    /// <summary>
    /// A first run starts the wait at 4 seconds, equal to intervalTimeLby1220, so the first lby1220
    /// poll goes out on the next frame instead of after a full interval.
    /// </summary>
    private void Lby1220CheckSetting(FlagState someFlagState, bool someFirstRun = false)
    {
        FlagDirectSetting(ref flagLby1220Event, someFlagState);
        checkIntervalTimeLby1220 = someFirstRun ? 4f : 0f;
    }
    /// <summary>
    /// While a cancel request (lby1230) is pending, polling pauses; the check is moved to Stop
    /// before each request so only one lby1220 is in flight, and the callback puts it back to Run.
    /// </summary>
    private void Lby1220Check()
    {
        if (flagLby1220Event == FlagState.Run)
        {
            // A cancel requested by the button is started from here on the next frame, not inside
            // the button handler.
            if (flagLby1230Event == FlagState.Start)
            {
                // ConnectLby1230 is sent here with someAuto false, so a cancel requested by the
                // button never leads to an AI battle.
                FlagDirectSetting(ref flagLby1230Event, FlagState.Run);
                ConnectLby1230();
            }
            if (flagLby1230Event == FlagState.Run)
            {
                return;
            }

            // Each lby1220 request waits 4 seconds from when polling resumed.
            checkIntervalTimeLby1220 += Time.deltaTime;
            if (checkIntervalTimeLby1220 >= intervalTimeLby1220)
            {
                Lby1220CheckSetting(FlagState.Stop);
                ConnectLby1220();
            }
        }
    }

    /// <summary>
    /// someFirstRun fills the interval so the first poll is immediate; someLimitCountSetup restarts
    /// the 30 second limit, and otherwise the limit carries on across polls.
    /// </summary>
    private void Mch1110CheckSetting(FlagState someFlagState, bool someFirstRun = false, bool someLimitCountSetup = false)
    {
        FlagDirectSetting(ref flagMch1110Event, someFlagState);
        checkIntervalTimeMch1110 = someFirstRun ? intervalTimeMch1110 : 0;
        checkLimitTimeMch1110 = someLimitCountSetup ? 0f : checkLimitTimeMch1110;
    }
    private void Mch1110Check()
    {
        if (flagMch1110Event == FlagState.Run)
        {
            checkIntervalTimeMch1110 += Time.deltaTime;
            // Both timers grow only on frames while this poll is Run, and it is Stop while a
            // request is pending, so time spent waiting for answers does not count toward the 30
            // seconds.
            checkLimitTimeMch1110 += Time.deltaTime;

            // The limit is checked before the interval: after 30 seconds in total, mch1220 is sent
            // in place of another mch1110 poll.
            if (checkLimitTimeMch1110 >= limitTimeMch1110)
            {
                Mch1110CheckSetting(FlagState.Stop);
                ConnectMch1220();
            }
            else if (checkIntervalTimeMch1110 >= intervalTimeMch1110)
            {
                Mch1110CheckSetting(FlagState.Stop);
                ConnectMch1110();
            }
        }
    }

    /// <summary>
    /// Same pattern as the other polls: the first run fires on the next frame, and later polls come
    /// every 4 seconds.
    /// </summary>
    private void Prm1280CheckSetting(FlagState someFlagState, bool someFirstRun = false)
    {
        FlagDirectSetting(ref flagPrm1280Event, someFlagState);
        checkIntervalTimePrm1280 = someFirstRun ? intervalTimePrm1280 : 0f;
    }
    private void Prm1280Check()
    {
        if (flagPrm1280Event == FlagState.Run)
        {
            checkIntervalTimePrm1280 += Time.deltaTime;
            if (checkIntervalTimePrm1280 >= intervalTimePrm1280)
            {
                // Stop before sending, so the room poll resumes only when ConnectPrmCommon sets
                // Run again for an answer that keeps the room open.
                Prm1280CheckSetting(FlagState.Stop);
                ConnectPrm1280();
            }
        }
    }

    /// <summary>
    /// Seconds between polls: 4 for the lobby and room polls and 1 for the match-start poll.
    /// </summary>
    private const float intervalTimeLby1220 = 4f;
    private const float intervalTimeMch1110 = 1f;
    private const float intervalTimePrm1280 = 4f;
    /// <summary>
    /// Seconds of match-start polling, counted only while that poll is Run, before mch1220 is sent.
    /// </summary>
    private const float limitTimeMch1110 = 30f;

    /// <summary>
    /// A room ID is exactly this many digits. The decision key sends nothing with fewer, and the
    /// keypad accepts no more.
    /// </summary>
    private const int inputRoomIdMaxCount = 6;

    /// <summary>
    /// Highest grade, used for the legend labels and the separate point counter. The same constant
    /// is also compared with result codes in lobby and room answers, where it means result 11.
    /// </summary>
    private const int gradeL = 11;

    #endregion

    #region: ButtonEvent

    /// <summary>
    /// Central entry for all UI events. The map is rebuilt on every call so each lambda captures
    /// this call's someType and someParams. Only one event runs at a time: flagBtnEventRun is set
    /// here and each handler, or the network callback it starts, must clear it, or every later
    /// button is ignored.
    /// </summary>
    private void ButtonEventAcceptance(ButtonType someType, params object[] someParams)
    {
        // Handlers that read someParams cast its first element, so callers must pass the right
        // type for those buttons: a DisplayType for Common_Back, an int for digits, messages and
        // replays, a UserDeckData for deck select, and a string for profiles.
        Dictionary<ButtonType, Action> buttonEventList = new Dictionary<ButtonType, Action>
        {
            { ButtonType.Common_Back, () => CommonButtonEventBack((DisplayType)someParams[0]) },

            { ButtonType.Top_GotoRanking, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_GotoReward, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_GotoFreeMatcing, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_GotoClassMatcing, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_GotoPrivateMatcing, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Top_OpenReplayPopup, () => DisplayButtonEventReplayPopupOpen()},

            { ButtonType.Ranking_TopPlayerView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_MyselfView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_AfterView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_FarAfterView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_BeforeView, () => DisplayButtonEventRankingViewUpdate(someType) },
            { ButtonType.Ranking_FarBeforeView, () => DisplayButtonEventRankingViewUpdate(someType) },

            { ButtonType.Reward_GradeReaching, () => DisplayButtonEventRewardViewUpdate(someType) },
            { ButtonType.Reward_Ranking, () => DisplayButtonEventRewardViewUpdate(someType) },
            { ButtonType.Reward_GradeEvaluation, () => DisplayButtonEventRewardViewUpdate(someType) },

            { ButtonType.Matching_Cancel, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.Result_Display, () => DisplayButtonEventResultViewProgress() },
            { ButtonType.ResultReward_Display, () => DisplayButtonEventResultRewardViewProgress() },

            { ButtonType.RoomSelect_Entry, () => DisplayButtonEventGotoOtherDisplay(someType) },
            { ButtonType.RoomSelect_Create, () => DisplayButtonEventCreateRoom() },

            { ButtonType.RoomIDInput_InputNumber, () => DisplayButtonEventRoomIDInput((int)someParams[0]) },
            { ButtonType.RoomIDInput_Clear, () => DisplayButtonEventRoomIDInput(-1) },
            { ButtonType.RoomIDInput_Decision, () => DisplayButtonEventRoomIDInput(-2) },

            { ButtonType.Room_FacebookCooperation, () => DisplayButtonEventCooperation(someType) },
            { ButtonType.Room_LineCooperation, () => DisplayButtonEventCooperation(someType) },
            { ButtonType.Room_TwitterCooperation, () => DisplayButtonEventCooperation(someType) },
            { ButtonType.Room_OpenRoomExpelConfirm, () => DisplayButtonEventOpenPopup(someType) },
            { ButtonType.Room_ChangePreparation, () => DisplayButtonEventChangePreparation() },
            { ButtonType.Room_OpenMessageSelect, () => DisplayButtonEventOpenPopup(someType)  },
            { ButtonType.Room_OpenDeckSelect, () => DisplayButtonEventOpenDeckSelectPopup() },
            { ButtonType.RoomMatchErrorReport_OK, () => PopupButtonEventClose(someType) },
            { ButtonType.RoomMatchNoVacancy_OK, () => PopupButtonEventClose(someType) },
            { ButtonType.RoomExitConfirm_Exit, () => PopupButtonEventRoomExit() },
            { ButtonType.RoomExitConfirm_Cancel, () => PopupButtonEventClose(someType) },
            { ButtonType.RoomDissolutionConfirm_Dissolution, () => PopupButtonEventRoomDissolution() },
            { ButtonType.RoomDissolutionConfirm_Cancel, () => PopupButtonEventClose(someType) },
            { ButtonType.RoomDissolutionReport_OK, () => PopupButtonEventClose(someType) },
            { ButtonType.RoomExpelConfirm_Expel, () => PopupButtonEventRoomExpel() },
            { ButtonType.RoomExpelConfirm_Cancel, () => PopupButtonEventClose(someType) },
            { ButtonType.RoomExpelReportForOwner_OK, () => PopupButtonEventClose(someType) },
            { ButtonType.RoomExpelReportForGuest_OK, () => PopupButtonEventClose(someType) },
            { ButtonType.MessageSelect_Select, () => PopupButtonEventMessageSelect((int)someParams[0]) },
            { ButtonType.MessageSelect_Close, () => PopupButtonEventClose(someType) },
            { ButtonType.DeckSelect_StructureDeck, () => PopupButtonEventDeckTypeChange(0) },
            { ButtonType.DeckSelect_BasicDeck, () => PopupButtonEventDeckTypeChange(1) },
            { ButtonType.DeckSelect_Select, () => PopupButtonEventDeckSelect((UserDeckData)someParams[0]) },
            { ButtonType.DeckSelect_Close, () => PopupButtonEventDeckSelectClose() },
            { ButtonType.RoomCreateFailure_OK, () => PopupButtonEventClose(someType) },
            { ButtonType.ReplaySelect_Close, () => PopupButtonEventClose(someType) },
            { ButtonType.ReplaySelect_Myself, () => PopupButtonEventReplayTypeChange(0) },
            { ButtonType.ReplaySelect_TopPlayer, () => PopupButtonEventReplayTypeChange(1) },
            { ButtonType.ReplaySelect_Select, () => PopupButtonEventReplaySelect((int)someParams[0]) },
            { ButtonType.ReplaySelect_Profile, () => PopupButtonEventReplayProfile((string)someParams[0]) }
        };

        // Unknown types are rejected before the busy check so they never set the lock.
        if (!buttonEventList.ContainsKey(someType))
        {
            Debug.LogWarning("ArcadeVer2Manager ： ButtonEventAcceptance ： " + someType + " ： Dictionary Key Not Found!!");
            return;
        }
        // A second tap while an event or transition is still in progress is dropped rather than
        // queued.
        if (flagBtnEventRun)
        {
            Debug.Log("ArcadeVer2Manager ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!");
            return;
        }

        Debug.Log("ArcadeVer2Manager ： ButtonEventAcceptance ： " + someType);
        flagBtnEventRun = true;
        // The handler runs synchronously here. Handlers that finish at once clear the lock
        // themselves, and the others leave that to a display setup, a popup setup or a network
        // answer.
        buttonEventList[someType]();
    }

    #region: 共通

    /// <summary>
    /// In the room, back opens a confirm popup instead of moving, and the passed target is ignored.
    /// Elsewhere, None leaves for the main page and any other value moves to that display. The
    /// popup setups and DisplaySettingAfter release the lock.
    /// </summary>
    private void CommonButtonEventBack(DisplayType someDisplayType)
    {
        if(nowDisplayType == DisplayType.Room)
        {
			// The host's back action offers dissolution and a guest's offers exiting; this throws
			// if the player is missing from lobby.
			if (nodeDataPRM1280.lobby.Find(data => data.guid == SingletonMonoBehaviour<UserData>.Instance.UserID).is_host == 1)
			{
				// 解散
				SettingAcceptance(DisplayType.None, PopupType.RoomDissolutionConfirm);
			}
			else
			{
				SettingAcceptance(DisplayType.None, PopupType.RoomExitConfirm);
			}
        }
		else
		{
			if (someDisplayType == DisplayType.None)
			{
				SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true, false);
			}
			else
			{
				DisplayControlTransition(someDisplayType);
			}
		}
    }

    #endregion

    #region: Display

    /// <summary>
    /// Most cases move to another display, whose DisplaySettingAfter releases the lock. Ranking
    /// first waits for acd1120, and an accepted cancel keeps the lock until lby1230 answers.
    /// </summary>
    private void DisplayButtonEventGotoOtherDisplay(ButtonType someType)
    {
        switch (someType)
        {
            case ButtonType.Top_GotoRanking:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se123", 0f, false);
                ConnectAcd1120();
                break;
            case ButtonType.Top_GotoReward:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se123", 0f, false);
                DisplayControlTransition(DisplayType.Reward);
                break;
            case ButtonType.Top_GotoFreeMatcing:
                // The battle data type set here is what RequestDataSetting turns into battle type
                // 31 or 32 when the matching display sends lby1210.
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype = BattleType.CASUAL;
                DisplayControlTransition(DisplayType.Matching);
                break;
            case ButtonType.Top_GotoClassMatcing:
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype = BattleType.TOURNAMENT;
                DisplayControlTransition(DisplayType.Matching);
                break;
            case ButtonType.Top_GotoPrivateMatcing:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se123", 0f, false);
                DisplayControlTransition(DisplayType.RoomSelect);
                break;

            case ButtonType.Matching_Cancel:
                // Cancel is accepted only while the state is Start, which is set once the matching
                // request has been answered; before that (Stop) or after a cancel has begun (Run)
                // the tap only releases the lock.
                if (flagMatchingCancelEvent >= FlagState.Run || flagMatchingCancelEvent == FlagState.Stop)
                {
                    flagBtnEventRun = false;
                    break;
                }

                // Run blocks further cancel taps. Start on the lobby cancel flag is picked up by
                // Lby1220Check on a later frame, and only while the lobby poll is Run; while a
                // poll request is pending, the cancel waits for its answer.
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Run);
                FlagDirectSetting(ref flagLby1230Event, FlagState.Start);

                break;

            case ButtonType.RoomSelect_Entry:
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se123", 0f, false);

                DisplayControlTransition(DisplayType.RoomIDInput);
                break;

            default:
                Debug.LogWarning("ArcadeVer2Manager ： DisplayButtonEventGotoOtherDisplay ： " + someType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /// <summary>
    /// Updates the request type or page, clamps the page, updates the page label at once, then
    /// requests acd1120. That answer rebuilds the ranking display and releases the lock.
    /// </summary>
    private void DisplayButtonEventRankingViewUpdate(ButtonType someType)
    {
        var arcadeVer2Ranking = displayObjectList[(int)DisplayType.Ranking].GetComponent<ArcadeVer2Ranking>();

        switch (someType)
        {
            case ButtonType.Ranking_TopPlayerView:
                rankingViewRequestType = 0;
                rankingViewRequestPage = 0;
                // Only the alert text is set here. Its visibility is decided after the display is
                // rebuilt, from total_num.
                arcadeVer2Ranking.txtAlert.SetText("LEGENDグレードに該当者がいません");
                break;

            case ButtonType.Ranking_MyselfView:
                // Switching to the own-rank view also resets the page offset to 0.
                rankingViewRequestType = 1;
                rankingViewRequestPage = 0;
                break;

            case ButtonType.Ranking_AfterView:
                // Page movement is only clamped below, after the switch, so the request sent to
                // acd1120 always carries an in-range offset.
                rankingViewRequestPage++;
                break;

            case ButtonType.Ranking_FarAfterView:
                // The far jumps move ten pages at once; from page 3 of 5, +10 lands on 13 and is
                // then clamped to page index 4.
                rankingViewRequestPage += 10;
                break;

            case ButtonType.Ranking_BeforeView:
                // From index 0, a step back gives -1, which the clamp below turns into 0. With 5
                // pages, a step forward from index 4 gives 5, which is clamped back to 4.
                rankingViewRequestPage--;
                break;

            case ButtonType.Ranking_FarBeforeView:
                rankingViewRequestPage -= 10;
                break;

            default:
                Debug.LogWarning("ArcadeVer2Manager ： DisplayButtonEventRankingViewUpdate ： " + someType + " ： Switch Case Not Found!!");
                break;
        }

        // Clamp the requested page into [0, rankingViewMaxPage-1]; the upper bound is checked
        // first, so if the max page is ever 0 the lower branch is skipped and the page becomes -1.
        if (rankingViewRequestPage >= rankingViewMaxPage - 1)
        {
            rankingViewRequestPage = rankingViewMaxPage - 1;
        }
        else if (rankingViewRequestPage <= 0)
        {
            rankingViewRequestPage = 0;
        }

        // The label is 1-based: page index 2 of 5 pages reads "3 / 5".
        arcadeVer2Ranking.txtPage.text = string.Format("{0} / {1}", rankingViewRequestPage + 1, rankingViewMaxPage);

        ConnectAcd1120();
    }

    /// <summary>
    /// Reward tabs are redrawn from the acd1110 data already held, with no request, so the lock is
    /// released right away.
    /// </summary>
    private void DisplayButtonEventRewardViewUpdate(ButtonType someType)
    {
        PartsSettingRewardScrollItem(someType);
        flagBtnEventRun = false;
    }


    /// <summary>
    /// The popup setup loads the replay list for the tab recorded in replayType.
    /// </summary>
    private void DisplayButtonEventReplayPopupOpen()
    {
        SettingAcceptance(DisplayType.None, PopupType.ReplaySelect);
    }
    /// <summary>
    /// The lock is released by the top display, which acd1110's answer opens, or by the reward
    /// display setup.
    /// </summary>
    private void DisplayButtonEventResultViewProgress()
    {
        // With no battle rewards the reward screen is skipped and the top data is reloaded
        // directly.
        if (!CheckReward())
        {
            ConnectAcd1110();
        }
        else
        {
            DisplayControlTransition(DisplayType.ResultReward);
        }
    }
    /// <summary>
    /// After the reward list, acd1110 reloads the top data, and its answer shows the top display.
    /// </summary>
    private void DisplayButtonEventResultRewardViewProgress()
    {
        ConnectAcd1110();
    }

    /// <summary>
    /// Sends the room creation request. Its answer opens the room or shows the busy popup over the
    /// top display.
    /// </summary>
    private void DisplayButtonEventCreateRoom()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se123", 0f, false);

        ConnectPrm1210();
    }

    private void DisplayButtonEventRoomIDInput(int someOperationNumber)
    {
        // Negative operation numbers are control codes sharing this method with the digit keys: -1
        // removes the last digit and -2 submits; 0-9 are digits.
        if (someOperationNumber == -1)
        {
            if (inputRoomId.Count != 0)
            {
                inputRoomId.RemoveAt(inputRoomId.Count - 1);

                RoomIdInputDisplayViewUpdate();
            }
        }
        else if (someOperationNumber == -2)
        {
            // The decision key only sends the room number once all six digits are entered; with
            // fewer digits it does nothing but release the button lock.
            if (inputRoomId.Count >= inputRoomIdMaxCount)
            {
                // The six digits are combined into one integer by GetInputRoomNumber when
                // RequestDataSetting builds the request.
                ConnectPrm1220();
            }
        }
        else
        {
            // Digits past the sixth are ignored, so the list never holds more than
            // inputRoomIdMaxCount entries.
            if (inputRoomId.Count < inputRoomIdMaxCount)
            {
                inputRoomId.Add(someOperationNumber);

                RoomIdInputDisplayViewUpdate();
            }
        }

        // The lock is released here even when prm1220 has just been sent, so keypad taps are still
        // accepted while it is pending.
        flagBtnEventRun = false;
    }

    /// <summary>
    /// Opens the requested popup. Each popup setup releases the lock once its buttons are wired.
    /// </summary>
    private void DisplayButtonEventOpenPopup(ButtonType someType)
    {
        switch (someType)
        {
            case ButtonType.Room_OpenRoomExpelConfirm:
                SettingAcceptance(DisplayType.None, PopupType.RoomExpelConfirm);
                break;

            case ButtonType.Room_OpenMessageSelect:
                SettingAcceptance(DisplayType.None, PopupType.MessageSelect);
                break;

            case ButtonType.Room_OpenDeckSelect:
                SettingAcceptance(DisplayType.None, PopupType.DeckSelect);
                break;

            default:
                Debug.LogWarning("ArcadeVer2Manager ： DisplayButtonEventOpenPopup ： " + someType + " ： Switch Case Not Found!!");
                break;
        }
    }

    /// <summary>
    /// Each of the three share buttons first stores the current room number in a static setter. Two
    /// of them open an external share page with a fixed invitation text containing the URL-escaped
    /// number; the Facebook button only logs.
    /// </summary>
    private void DisplayButtonEventCooperation(ButtonType someType)
    {
        RecpeIDSetter.RecipeidStatic = nodeDataPRM1280.room_num.ToString();

        if (someType == ButtonType.Room_FacebookCooperation)
        {
            Debug.Log("Facebook連携は現状未実装");
        }
        else if (someType == ButtonType.Room_LineCooperation)
        {
            Application.OpenURL("http://line.naver.jp/R/msg/text/?" +
                    string.Format("『カード＆ダークネス』で戦ってくれる人を募集しています！ルームIDは「{0}」です。" +
                                  "プライベートマッチで一緒に遊ぼう！", WWW.EscapeURL(RecpeIDSetter.RecipeidStatic, System.Text.Encoding.UTF8)));
        }
        else if (someType == ButtonType.Room_TwitterCooperation)
        {
            Application.OpenURL("http://twitter.com/intent/tweet?text=" +
                    string.Format("『カード＆ダークネス』で戦ってくれる人を募集しています！ルームIDは「{0}」です。" +
                                  "プライベートマッチで一緒に遊ぼう！", WWW.EscapeURL(RecpeIDSetter.RecipeidStatic, System.Text.Encoding.UTF8)));
        }

        // Nothing here waits for the external page, so the lock is released at once.
        flagBtnEventRun = false;
    }

    /// <summary>
    /// The lock is released by the end action, which ConnectPrm1240 runs for every answer except
    /// result 12.
    /// </summary>
    private void DisplayButtonEventChangePreparation()
    {
        ConnectPrm1240(() =>
        {
            flagBtnEventRun = false;
        });
    }

    /// <summary>
    /// The deck popup opens only after prm1260's answer passes the room checks in ConnectPrmCommon.
    /// </summary>
    private void DisplayButtonEventOpenDeckSelectPopup()
    {
        ConnectPrm1260();
    }

    #endregion

    #region: Popup

    /// <summary>
    /// Maps the button to the popup it belongs to and closes that modal if it is open. The lock is
    /// released for every case, including unmapped ones.
    /// </summary>
    private void PopupButtonEventClose(ButtonType someType)
    {
        switch (someType)
        {
            case ButtonType.RoomMatchErrorReport_OK:
                ModalControl(false, PopupType.RoomMatchErrorReport);
                break;

            case ButtonType.RoomMatchNoVacancy_OK:
                ModalControl(false, PopupType.RoomMatchNoVacancy);
                break;

            case ButtonType.RoomExitConfirm_Cancel:
                ModalControl(false, PopupType.RoomExitConfirm);
                break;

            case ButtonType.RoomDissolutionConfirm_Cancel:
                ModalControl(false, PopupType.RoomDissolutionConfirm);
                break;

            case ButtonType.RoomDissolutionReport_OK:
                ModalControl(false, PopupType.RoomDissolutionReport);
                break;

            case ButtonType.RoomExpelConfirm_Cancel:
                ModalControl(false, PopupType.RoomExpelConfirm);
                break;

            case ButtonType.RoomExpelReportForOwner_OK:
                ModalControl(false, PopupType.RoomExpelReportForOwner);
                break;

            case ButtonType.RoomExpelReportForGuest_OK:
                ModalControl(false, PopupType.RoomExpelReportForGuest);
                break;

            case ButtonType.MessageSelect_Close:
                ModalControl(false, PopupType.MessageSelect);
                break;

            case ButtonType.RoomCreateFailure_OK:
                ModalControl(false, PopupType.RoomCreateFailure);
                break;

            case ButtonType.ReplaySelect_Close:
                ModalControl(false, PopupType.ReplaySelect);
                break;

            default:
                Debug.Log("ArenaSceneManager : PopupButtonEventClose : " + someType + " : Switch Case Not Found!!");
                break;
        }

        flagBtnEventRun = false;
    }

    /// <summary>
    /// Checks the room with a fresh prm1280 before leaving. ConnectPrmCommon handles that answer
    /// before the callback below, so for results 11 and 12 it has already begun leaving, and for a
    /// normal answer it has already restarted room polling.
    /// </summary>
    private void PopupButtonEventRoomExit()
    {
        // The poll is stopped so no poll response changes the room while this fresh check is in
        // flight.
        Prm1280CheckSetting(FlagState.Stop);

        ConnectPrm1280(() =>
        {
            // A guest leaves only when the room still exists (result not 11 or 12) and the player
            // is still listed; otherwise only the confirm is closed.
            if (nodeDataPRM1280.result != gradeL && nodeDataPRM1280.result != 12 && CheckRoom(true))
            {
                // Self
                ConnectPrm1230();
            }
            else
            {
                // Other
                ModalControl(false, PopupType.RoomExpelConfirm);
            }
        });
    }

    /// <summary>
    /// Host counterpart of the exit path. After a fresh prm1280, prm1230 is sent unless the room is
    /// already gone, and ConnectPrm1230 shows the dissolution report because the host's lobby entry
    /// has is_host 1.
    /// </summary>
    private void PopupButtonEventRoomDissolution()
    {
        Prm1280CheckSetting(FlagState.Stop);

        ConnectPrm1280(() =>
        {
            if (nodeDataPRM1280.result != gradeL && nodeDataPRM1280.result != 12)
            {
                ConnectPrm1230();
            }
            else
            {
                ModalControl(false, PopupType.RoomDissolutionConfirm);
            }
        });
    }

    /// <summary>
    /// Expel also rechecks the room with prm1280 first, and prm1270 takes its target from the
    /// refreshed lobby.
    /// </summary>
    private void PopupButtonEventRoomExpel()
    {
        Prm1280CheckSetting(FlagState.Stop);

        ConnectPrm1280(() =>
        {
            // Expel goes ahead only if someone other than this player is still in the lobby;
            // otherwise the popup is closed and the lock released here.
            if (CheckRoom(false))
            {
                // 追い出そうとしている対象が存在しているので
                ConnectPrm1270();
            }
            else
            {
                // 搭乗していないので
                ModalControl(false, PopupType.RoomExpelConfirm);
                flagBtnEventRun = false;
            }
        });
    }

    private void PopupButtonEventMessageSelect(int someMessageNumber)
    {
        // Stored in a field because RequestDataSetting reads it when building the prm1250 request.
        messageSelectNumber = someMessageNumber;

        ConnectPrm1250();
    }

    private void PopupButtonEventDeckTypeChange(int someDeckType)
    {
        // Deck type 0, from the structure deck tab, maps to true and 1 maps to false. The update
        // returns early if that tab is already shown.
        DeckSelectPopupViewUpdate(someDeckType == 0 ? true : false, false);
        flagBtnEventRun = false;
    }
    private void PopupButtonEventDeckSelect(UserDeckData someSelectDeckData)
    {
        // Stored before the request because both prm1262's parameters and its answer read
        // selectDeckdata.
        selectDeckdata = someSelectDeckData;

        ConnectPrm1262();
    }
    private void PopupButtonEventDeckSelectClose()
    {
        // The close waits for prm1264. The popup closes and the lock is released in its answer.
        ConnectPrm1264();
    }

    /// <summary>
    /// 現在表示しているリプレイとは別のリプレイを取得して表示する
    /// </summary>
    private void PopupButtonEventReplayTypeChange(int someReplayType)
    {
        // Type 0 (own replays) maps to false and 1 (top players) to true. The list request and the
        // lock release happen inside ReplaySelectPopupViewUpdate.
        ReplaySelectPopupViewUpdate(someReplayType == 0 ? false : true, false);
    }
    /// <summary>
    /// The chosen replay's id and list type are written to UserData before the battle scene loads.
    /// On return, FirstBranchPoint reads the type back and reopens this popup.
    /// </summary>
    private void PopupButtonEventReplaySelect(int someSelectReplayNum)
    {
        RepReplayList repReplayList;
        // The selection index is looked up in the list matching the tab that loaded last; Others
        // reads the grade group at nowOtherReplayGradeNumber.
        if (replayType == ReplayType.Myself)
        {
            repReplayList = nodeDataReplayAllData.nodeDataREP1110.replay_list[someSelectReplayNum];
        }
        else if (replayType == ReplayType.Others)
        {
            repReplayList = nodeDataReplayAllData.nodeDataREP1130.grade_list[nowOtherReplayGradeNumber].replay_list[someSelectReplayNum];
        }
        else
        {
            // Any replayType other than Myself or Others reads the rep1140 list.
            repReplayList = nodeDataReplayAllData.nodeDataREP1140.replay_list[someSelectReplayNum];
        }
        SingletonMonoBehaviour<UserData>.Instance.replayId = repReplayList.replay_id;
        SingletonMonoBehaviour<UserData>.Instance.replayType = replayType;
        SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.REPLAY;

        ModalControl(false, PopupType.ReplaySelect);

        GotoBattleScene();
    }

    private void PopupButtonEventReplayProfile(string someUserCode)
    {
        // Opened through ModalWindow directly and kept out of createModalList, so ModalControl and
        // the scene exits do not close it. The lock is released at once.
        GameObject modal = ModalWindow.ModalObjectLoad(profileModal, "Modal BG", "Modal Main", null, null);
        modal.GetComponent<ProfileModal>().Init(someUserCode);
        flagBtnEventRun = false;
    }

    #endregion

    #endregion

    #region: View Setting

    /// <summary>
    /// Takes exactly one of a display or a popup; both set or both None is rejected. For a display,
    /// someBeforeAction runs inside the display setup, before nowDisplayType changes, which lets
    /// the caller hide the old display first. For a popup it runs before the popup opens.
    /// </summary>
    private void SettingAcceptance(DisplayType someDisplayType = DisplayType.None, PopupType somePopupType = PopupType.None, Action someBeforeAction = null)
    {
        if ((someDisplayType == DisplayType.None && somePopupType == PopupType.None) ||
            (someDisplayType != DisplayType.None && somePopupType != PopupType.None))
        {
            Debug.Log("ArcadeVer2Manager ： SettingAcceptance ： Argument is invalid!!");
            return;
        }

        bool displayFlag = someDisplayType != DisplayType.None ? true : false;

        if (displayFlag)
        {
            // Rebuilt on every call. Each entry receives the wrapper below, which runs the
            // before-action and then records the new display type.
            Dictionary<DisplayType, Action<Action>> viewSettingDisplayList = new Dictionary<DisplayType, Action<Action>>
            {
                { DisplayType.Top, (Action action) => DisplaySettingForTop(action) },
                { DisplayType.Ranking, (Action action) => DisplaySettingForRanking(action) },
                { DisplayType.Reward, (Action action) => DisplaySettingForReward(action) },
                { DisplayType.Matching, (Action action) => DisplaySettingForMatching(action) },
                { DisplayType.Opponent, (Action action) => DisplaySettingForOpponent(action) },
                { DisplayType.Result, (Action action) => DisplaySettingForResult(action) },
                { DisplayType.ResultReward, (Action action) => DisplaySettingForResultReward(action) },
                { DisplayType.RoomSelect, (Action action) => DisplaySettingForRoomSelect(action) },
                { DisplayType.RoomIDInput, (Action action) => DisplaySettingForRoomIDInput(action) },
                { DisplayType.Room, (Action action) => DisplaySettingForRoom(action) }
            };

            if (!viewSettingDisplayList.ContainsKey(someDisplayType))
            {
                Debug.LogWarning("ArcadeVer2Manager ： SettingAcceptance ： " + someDisplayType + " ： Dictionary Key Not Found!!");

                if (someBeforeAction != null)
                {
                    someBeforeAction();
                }
            }
            else
            {
                // Cleared here and set again by DisplaySettingAfter, so SceneStart and the
                // coroutine setups wait until the new display is active.
                flagDisplaySetup = false;
                // Setups that use Transition run this callback later, inside the fade, so until
                // then nowDisplayType still names the old panel.
                viewSettingDisplayList[someDisplayType](delegate ()
                {
                    if (someBeforeAction != null)
                    {
                        someBeforeAction();
                    }

                    // nowDisplayType changes only after the before-action, so DisplayControlBase
                    // with no argument hides the display that was on screen, not the new one.
                    nowDisplayType = someDisplayType;
                });

                Debug.Log("ArcadeVer2Manager ： SettingAcceptance ： " + someDisplayType);
            }
        }
        else
        {
            if (someBeforeAction != null)
            {
                someBeforeAction();
            }

            // Popup setups take no before-action of their own; it has already run above.
            Dictionary<PopupType, Action> viewSettingPopupList = new Dictionary<PopupType, Action>
            {
                { PopupType.RoomMatchErrorReport, () => PopupSettingForRoomMatchErrorReport() },
                { PopupType.RoomMatchNoVacancy, () => PopupSettingForRoomMatchNoVacancy() },
                { PopupType.RoomExitConfirm, () => PopupSettingForRoomExitConfirm() },
                { PopupType.RoomDissolutionConfirm, () => PopupSettingForRoomDissolutionConfirm() },
                { PopupType.RoomDissolutionReport, () => PopupSettingForRoomDissolutionReport() },
                { PopupType.RoomExpelConfirm, () => PopupSettingForRoomExpelConfirm() },
                { PopupType.RoomExpelReportForOwner, () => PopupSettingForRoomExpelReportForOwner() },
                { PopupType.RoomExpelReportForGuest, () => PopupSettingForRoomExpelReportForGuest() },
                { PopupType.MessageSelect, () => PopupSettingForMessageSelect()  },
                { PopupType.DeckSelect, () => PopupSettingForDeckSelect() },
                { PopupType.RoomCreateFailure, () => PopupSettingForRoomCreateFailure()},
                { PopupType.ReplaySelect, () => PopupSettingForReplaySelect()  }
            };

            if (!viewSettingPopupList.ContainsKey(somePopupType))
            {
                Debug.LogWarning("ArcadeVer2Manager ： SettingAcceptance ： " + somePopupType + " ： Dictionary Key Not Found!!");
            }
            else
            {
                viewSettingPopupList[somePopupType]();

                Debug.Log("ArcadeVer2Manager ： SettingAcceptance ： " + somePopupType);
            }
        }
    }

    /// <summary>
    /// Sets the title text shown in the shared header.
    /// </summary>
    private void CommonSettingSceneTitle(string someSceneTitle)
    {
        SingletonMonoBehaviour<Header>.Instance.SettingTitleView(someSceneTitle);
    }

    /// <summary>
    /// The header's back button is shared by every display, so the old listeners are removed before
    /// one new listener is added.
    /// </summary>
    private void CommonSettingBackButton(DisplayType someDisplayType)
    {
        btnBack.onClick.RemoveAllListeners();

        // For None, back reloads the arena scene itself instead of running a back event.
        if (someDisplayType == DisplayType.None)
        {
            btnBack.onClick.AddListener(() =>
            {
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCADE, true, false);
            });
        }
        else
        {
            // The lambda captures someDisplayType, so back goes to the display named when this
            // display was set up, not to whichever display was shown before.
            btnBack.onClick.AddListener(() =>
            {
                ButtonEventAcceptance(ButtonType.Common_Back, someDisplayType);
            });
        }
    }

    /// <summary>
    /// Applies the shared header and footer setup in a fixed order: title, back target, back
    /// visibility, footer visibility. It then runs the display-specific setup, which ends with
    /// DisplaySettingAfter.
    /// </summary>
    private void DisplaySettingAbridgedEdition(string someSceneTitle, DisplayType someBackBtnDisplayType, bool someBackBtnActive, bool someFooterActive, Action someSettingAction)
    {
        CommonSettingSceneTitle(someSceneTitle);
        CommonSettingBackButton(someBackBtnDisplayType);

        // SetActive is called only when the state actually changes.
        if (btnBack.gameObject.activeSelf != someBackBtnActive)
        {
            btnBack.gameObject.SetActive(someBackBtnActive);
        }

        if (SingletonMonoBehaviour<SceneController>.Instance.Footer.activeSelf != someFooterActive)
        {
            SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(someFooterActive);
        }

        someSettingAction();
    }

    /// <summary>
    /// Shows nowDisplayType, then marks setup complete and releases the button lock; every display
    /// setup must end by calling this.
    /// </summary>
    private void DisplaySettingAfter()
    {
        // nowDisplayType was set by the SettingAcceptance wrapper before the specific setup began,
        // so this shows the new panel.
        DisplayControlBase(nowDisplayType, null, delegate ()
        {
            flagDisplaySetup = true;
            flagBtnEventRun = false;
        });
    }

    /// <summary>
    /// Runs the before-action, which hides the old panel and records Top, synchronously and with no
    /// fade. It then wires the six top buttons and fills in the period, grade, rank, trophy and
    /// module fields from the acd1110 data.
    /// </summary>
    private void DisplaySettingForTop(Action someBeforeAction)
    {
        if (someBeforeAction != null)
        {
            someBeforeAction();
        }

        DisplaySettingAbridgedEdition("アリーナ", DisplayType.None, false, true, delegate ()
        {
            var arcadeVer2Top = displayObjectList[(int)DisplayType.Top].GetComponent<ArcadeVer2Top>();

            arcadeVer2Top.SettingBtnRankingEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Top_GotoRanking);
            });
            arcadeVer2Top.SettingBtnRewardEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Top_GotoReward);
            });
            arcadeVer2Top.SettingBtnFreeMatchEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Top_GotoFreeMatcing);
            });
            arcadeVer2Top.SettingBtnClassMatchEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Top_GotoClassMatcing);
            });
            arcadeVer2Top.SettingBtnPrivateMatchEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Top_GotoPrivateMatcing);
            });
            arcadeVer2Top.SettingBtnReplayEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Top_OpenReplayPopup);
            });

            // Open and close times arrive as Unix times. The text shows month, day, hour and
            // minute, so month 3, day 1, hour 9, minute 5 reads "03/01/09:05".
            System.DateTime firstDate = UnixTime.FromUnixTime(nodeDataACD1110.open_date);
            System.DateTime secondDate = UnixTime.FromUnixTime(nodeDataACD1110.close_date);
            arcadeVer2Top.txtPeriod.text = string.Format("{0:D2}/{1:D2}/{2:D2}:{3:D2} ~ {4:D2}/{5:D2}/{6:D2}:{7:D2}",
                firstDate.Month, firstDate.Day, firstDate.Hour, firstDate.Minute, secondDate.Month, secondDate.Day, secondDate.Hour, secondDate.Minute);

            // Grade is 1-based, so grade 1 uses sprite 0; a grade of 0 or one above the sprite
            // count would index out of range.
            arcadeVer2Top.imgGrade.sprite = spriteGrade[nodeDataACD1110.grade - 1];
            List<string> gradeNumberString = new List<string>
            {
                "１０", "９", "８", "７", "６", "５", "４", "３", "２", "１", "LEGEND"
            };
            // Countdown number shown for each grade: grade 1 shows 10, grade 4 shows 7, grade 10
            // shows 1, and grade 11 gets 0.
            List<int> gradeNumber = new List<int>
            {
                10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0
            };
            // Rich-text colours written as RGBA hex and chosen by colorIndex below; grade 4 uses
            // the second entry.
            List<string> colorCode = new List<string>
            {
                "#AE7C6AFF", "#96A3ABFF", "#D3C500FF", "#FF9800FF", "#5BDFA3FF"
            };
            // Maps grade to a colour bucket: grades 1-3 use index 0, 4-6 index 1, 7-9 index 2,
            // grade 10 index 3, and everything else, including grade 11, uses index 4.
            int colorIndex = (nodeDataACD1110.grade >= 1 && nodeDataACD1110.grade <= 3) ? 0 :
                             (nodeDataACD1110.grade >= 4 && nodeDataACD1110.grade <= 6) ? 1 :
                             (nodeDataACD1110.grade >= 7 && nodeDataACD1110.grade <= 9) ? 2 :
                             (nodeDataACD1110.grade == 10) ? 3 : 4;
            // The grade list holds 0 in its last slot (grade 11), which selects the legend badge
            // in place of a number.
            if (gradeNumber[nodeDataACD1110.grade - 1] != 0)
            {
                arcadeVer2Top.gradeNumber.Number = gradeNumber[nodeDataACD1110.grade - 1];
                arcadeVer2Top.gradeNumber.gameObject.SetActive(true);
                arcadeVer2Top.gradeLegend.SetActive(false);
            }
            else
            {
                arcadeVer2Top.gradeNumber.gameObject.SetActive(false);
                arcadeVer2Top.gradeLegend.SetActive(true);
            }
            // The label is wrapped in a rich-text colour tag, for example <color=#96A3ABFF> at
            // grade 4.
            arcadeVer2Top.txtRankMatchBase.text = string.Format("<color={0}>{1}</color>", colorCode[colorIndex], "ランクマッチ");
            // A ranking of 0 means the player is not ranked, so a label is shown in place of a
            // place number.
            arcadeVer2Top.txtRanking.text = nodeDataACD1110.ranking == 0 ? "圏外" : nodeDataACD1110.ranking + "位";
            // Grade 11 (gradeL) tracks its own point counter, point_l, so both the label and the
            // value switch on it.
            arcadeVer2Top.txtTrophyBase.text = string.Format("{0}", nodeDataACD1110.grade == gradeL ? "獲得Ｌトロフィー" : "獲得トロフィー");
            arcadeVer2Top.SettingTrophyIcon(nodeDataACD1110.grade);
            arcadeVer2Top.txtTrophy.text = string.Format("{0}個", nodeDataACD1110.grade == gradeL ? nodeDataACD1110.point_l : nodeDataACD1110.point);

            arcadeVer2Top.deckSelectModule.GetComponent<DeckSelectModule>().Init(false, null, null);
            // The next-grade module receives the regular point count even at grade 11.
            arcadeVer2Top.nextGradeInfoModule.Init(nodeDataACD1110.point, nodeDataACD1110.grade);

            DisplaySettingAfter();
            // Header buttons are enabled again here after the matching or room display disabled
            // them.
            SingletonMonoBehaviour<Header>.Instance.SettingHeaderButtonInteractable(true);
        });
    }

    /// <summary>
    /// Built inside a fade. acd1120 must have answered already, because the setup reads
    /// nodeDataACD1120 and rankingViewMaxPage.
    /// </summary>
    private void DisplaySettingForRanking(Action someBeforeAction = null)
    {
        Transition(DisplayRankingSet(someBeforeAction));
    }
    /// <summary>
    /// After the setup finishes and the panel is shown, the coroutine sets the alert for the
    /// current request type.
    /// </summary>
    private IEnumerator DisplayRankingSet(Action someBeforeAction)
    {
        if (someBeforeAction != null)
        {
            someBeforeAction();
        }

        var arcadeVer2Ranking = displayObjectList[(int)DisplayType.Ranking].GetComponent<ArcadeVer2Ranking>();

        DisplaySettingAbridgedEdition("ランキング", DisplayType.Top, true, true, delegate ()
        {
            arcadeVer2Ranking.SettingBtnTopPlayerRankingEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Ranking_TopPlayerView);
                // Runs right after the event call returns, even if the tap was dropped by the
                // lock.
                arcadeVer2Ranking.txtAlert.gameObject.SetActive(false);
            });
            arcadeVer2Ranking.SettingBtnMyRankingEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Ranking_MyselfView);
            });
            arcadeVer2Ranking.SettingBtnAfterPageEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Ranking_AfterView);
            });
            arcadeVer2Ranking.SettingBtnBeforePageEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Ranking_BeforeView);
            });

            // 無効にしなくてもタップしても何も起こらないので実質、状態管理
            arcadeVer2Ranking.btnBeforePage.interactable = rankingViewRequestPage == 0 ? false : true;
            // With a single page both page buttons are disabled, because index 0 is also the last
            // index.
            arcadeVer2Ranking.btnAfterPage.interactable = rankingViewRequestPage == rankingViewMaxPage - 1 ? false : true;
            // The two view buttons are exclusive: the button for the view now shown is disabled.
            arcadeVer2Ranking.btnTopPlayerRanking.interactable = rankingViewRequestType == 0 ? false : true;
            arcadeVer2Ranking.btnMyRanking.interactable = rankingViewRequestType == 0 ? true : false;


            arcadeVer2Ranking.txtPage.text = string.Format("{0} / {1}", rankingViewRequestPage + 1, rankingViewMaxPage);

            // Rows are built by a separate coroutine that waits one frame, so they appear a frame
            // after the panel is shown.
            StartCoroutine(PartsSettingRankingScrollItem());

            DisplaySettingAfter();
        });
        while (!flagDisplaySetup)
        {
            yield return null;
        }

        if (rankingViewRequestType == 1)
        {
            arcadeVer2Ranking.txtAlert.SetText("LEGENDグレードに到達した場合のみ表示されます");
            // For the own view the alert shows below grade 11 and hides at grade 11. Any returned
            // rows hide it anyway.
            arcadeVer2Ranking.txtAlert.gameObject.SetActive(nodeDataACD1110.grade == gradeL ? false : true);

            if (nodeDataACD1120.arcade_ranking.Count != 0)
            {
                arcadeVer2Ranking.txtAlert.gameObject.SetActive(false);
            }
        }
        else if (rankingViewRequestType == 0)
        {
            // Rewritten only when different, because the own view may have replaced the text.
            if (arcadeVer2Ranking.txtAlert.text != "LEGENDグレードに該当者がいません")
            {
                arcadeVer2Ranking.txtAlert.SetText("LEGENDグレードに該当者がいません");
            }
            // For the top-player view the alert shows only when the server reports no entries.
            arcadeVer2Ranking.txtAlert.gameObject.SetActive(nodeDataACD1120.total_num == 0 ? true : false);
        }
    }

    /// <summary>
    /// Reward display, built inside a fade; it opens on the grade-reaching tab.
    /// </summary>
    private void DisplaySettingForReward(Action someBeforeAction = null)
    {
        Transition(DisplayRewardSet(someBeforeAction));
    }
    private IEnumerator DisplayRewardSet(Action action = null)
    {
        if (action != null)
        {
            action();
        }

        DisplaySettingAbridgedEdition("報酬", DisplayType.Top, true, true, delegate ()
        {
            var arcadeVer2Reward = displayObjectList[(int)DisplayType.Reward].GetComponent<ArcadeVer2Reward>();

            arcadeVer2Reward.SettingBtnGradeReachingRewardEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Reward_GradeReaching);
            });
            arcadeVer2Reward.SettingBtnRankingRewardEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Reward_Ranking);
            });
            arcadeVer2Reward.SettingBtnGradeEvaluationRewardEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Reward_GradeEvaluation);
            });

            // The grade-reaching tab is shown first each time the display opens.
            PartsSettingRewardScrollItem(ButtonType.Reward_GradeReaching);

            DisplaySettingAfter();
        });
        while (!flagDisplaySetup)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Matching display: no back button and no footer, so the cancel button is the only way out.
    /// </summary>
    private void DisplaySettingForMatching(Action someBeforeAction = null)
    {
        if (someBeforeAction != null)
        {
            someBeforeAction();
        }

        DisplaySettingAbridgedEdition("マッチング中", DisplayType.Top, false, false, delegate ()
        {
            var arcadeVer2Matching = displayObjectList[(int)DisplayType.Matching].GetComponent<ArcadeVer2Matching>();

            arcadeVer2Matching.SettingBtnCancelEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.Matching_Cancel);
            });

            // The lock is released here, before the match request is answered. The cancel button
            // does nothing until flagMatchingCancelEvent reaches Start.
            DisplaySettingAfter();

            // On reconnect the match request is already on the server, so polling resumes with
            // cancel allowed; a fresh entry sends the match request first and enables cancel when
            // it answers.
            if (SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect)
            {
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Start);
                Lby1220CheckSetting(FlagState.Run, true);
            }
            else
            {
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);
                ConnectLby1210();
            }

            // Header buttons are disabled while matching; the top display turns them back on.
            SingletonMonoBehaviour<Header>.Instance.SettingHeaderButtonInteractable(false);

            // The looping effect is ended by EffectEnd when lby1230 completes a cancel or when
            // mch1110 reports the start.
            EffectStart("effect600", arcadeVer2Matching.effect.position, true);
        });
    }

    /// <summary>
    /// Opponent display. It shows the AI opponent parsed from the abt1210 answer, or the other
    /// player from the last mch1110 answer, then loads the battle scene after a delay.
    /// </summary>
    private void DisplaySettingForOpponent(Action someBeforeAction = null)
    {
        if (someBeforeAction != null)
        {
            someBeforeAction();
        }

        DisplaySettingAbridgedEdition("対戦相手決定", DisplayType.Top, false, false, delegate ()
        {
            var arcadeVer2Opponent = displayObjectList[(int)DisplayType.Opponent].GetComponent<ArcadeVer2Opponent>();

            if (SingletonMonoBehaviour<UserData>.Instance.ArcadeAIBattle)
            {
                string name;
                int level;
                int job_id;
                ToEnemyDataFromQst1210(out name, out level, out job_id);
                arcadeVer2Opponent.txtName.text = name;
                // The fallback values from a failed parse, level 0 and job 0, leave the existing
                // level text and icon untouched.
                if (level > 0)
                {
                    arcadeVer2Opponent.txtJobRank.text = level.ToString();
                }
                if (job_id != 0)
                {
                    SetCharaSprite(ref arcadeVer2Opponent.imgChara, 3, job_id);
                }
                // The AI marker is shown only for AI opponents and hidden for real players.
                arcadeVer2Opponent.objAIIcon.SetActive(true);
            }
            else
            {
                // Picks the first lobby member who is not this player; Find returns null when no
                // other member is listed, and the next lines then throw.
                var lobby = nodeDataMch1110.lobby.Find(x => x.guid != SingletonMonoBehaviour<UserData>.Instance.UserID);

                arcadeVer2Opponent.txtName.text = lobby.name;
                arcadeVer2Opponent.txtJobRank.text = lobby.lv.ToString();
                SetCharaSprite(ref arcadeVer2Opponent.imgChara, 3, lobby.job_id);
                arcadeVer2Opponent.objAIIcon.SetActive(false);
            }

            DisplaySettingAfter();

            // The opponent card stays for 3 seconds before the battle scene loads.
            StartCoroutine(DelayMethod(3f, () =>
            {
                GotoBattleScene();
            }));
        });
    }

    private void ToEnemyDataFromQst1210(out string name, out int level, out int job_id)
    {
        try
        {
            // Any parse failure, missing key or type mismatch falls back to an empty name, level 0
            // and job 0, which the caller treats as nothing to show.
            Dictionary<string, object> Fromjson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210);
            Dictionary<string, object> npc_status = (Dictionary<string, object>)Fromjson["npc_status"];
            string nameStr = (string)npc_status["name"];
            // MiniJSON yields whole numbers as long, so the value is unboxed as Int64 before it is
            // narrowed to int.
            int levelInt = (Int32)(Int64)npc_status["lv"];
            int job_idInt = (Int32)(Int64)npc_status["job_id"];
            name = nameStr;
            level = levelInt;
            job_id = job_idInt;
        }
        catch
        {
            name = string.Empty;
            level = 0;
            job_id = 0;
        }
    }

    /// <summary>
    /// Result display. It fills the title, grade emblem, win or lose image, gold and trophy
    /// changes, grade change announcement, trophy icon and streak from nodeDataMBT1240. The
    /// continue button may show the gold-limit notice first.
    /// </summary>
    private void DisplaySettingForResult(Action someBeforeAction = null)
    {
        if (someBeforeAction != null)
        {
            someBeforeAction();
        }

        DisplaySettingAbridgedEdition("バトルリザルト", DisplayType.Top, false, false, delegate ()
        {
            var arcadeVer2Result = displayObjectList[(int)DisplayType.Result].GetComponent<ArcadeVer2Result>();
            arcadeVer2Result.SettingBtnDisplayEvent(() =>
            {
                // With gold_limit 1, a notice is shown first and the result proceeds when it is
                // closed.
                if (nodeDataMBT1240.gold_limit == 1)
                {
                    GameObject modal = null;
                    modal = ModalWindow.ModalObject(goldLimitPopup
                            , "Modal BG"
                            , "Modal Main"
                            , "CloseButton",
                            () =>
                            {
                                ModalWindow.SetClose(modal);
                                ButtonEventAcceptance(ButtonType.Result_Display);
                            });
                }
                else
                {
                    ButtonEventAcceptance(ButtonType.Result_Display);
                }
            });

            // Casual battles get the free-match title; any other battle type gets the ranked
            // title.
            arcadeVer2Result.txtTitle.text = (int)SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == (int)BattleType.CASUAL ? "フリーマッチ" : "ランクマッチ";
            arcadeVer2Result.imgEmblem.sprite = spriteGrade[nodeDataMBT1240.grade - 1];
            // win 1 shows the win image and win 2 the lose image; any other value leaves both
            // hidden.
            arcadeVer2Result.objWinImage.SetActive(nodeDataMBT1240.win == 1 ? true : false);
            arcadeVer2Result.objLoseImage.SetActive(nodeDataMBT1240.win == 2 ? true : false);

            int gold = nodeDataMBT1240.gold;
            int rewardgold = nodeDataMBT1240.reward.gold;
            // Trophies shown are point_l at grade 11 and point otherwise, matching the top screen.
            int trophy = nodeDataMBT1240.grade == gradeL ? nodeDataMBT1240.point_l : nodeDataMBT1240.point;
            int rewardpoint = nodeDataMBT1240.reward.point;

            if(rewardgold == 0)
            {
                arcadeVer2Result.txtGold.text = " 0";
                arcadeVer2Result.txtGoldResultBefore.text = string.Empty;
                arcadeVer2Result.txtGoldArrow.text = string.Empty;
                arcadeVer2Result.txtGoldResultAfter.text = string.Empty;
                // With no gold reward only the current total is shown, capped: 12000000 gold
                // displays as "9999999+".
                arcadeVer2Result.txtGoldValue.SetText( (gold <= 9999999) ? gold.ToString() : "9999999+" );
                arcadeVer2Result.txtGoldValue.gameObject.SetActive(true);
            }
            else
            {
                arcadeVer2Result.txtGold.text = "+" + (rewardgold);
                // The before-value is reconstructed as current minus reward; both sides cap at
                // 9999999 and show "9999999+" above that.
                arcadeVer2Result.txtGoldResultBefore.text = ( (gold-rewardgold) <= 9999999) ? (gold - rewardgold).ToString() : "9999999+";
                arcadeVer2Result.txtGoldArrow.text = ">";
                // Example: 10000500 gold after a 1000 reward shows 9999500 before and "9999999+"
                // after.
                arcadeVer2Result.txtGoldResultAfter.text = ( gold <= 9999999) ? gold.ToString() : "9999999+";
            }

            if (rewardpoint == 0)
            {
                arcadeVer2Result.txtTrophy.text = " 0";
                arcadeVer2Result.txtTrophyResultBefore.text = string.Empty;
                arcadeVer2Result.txtTrophyArrow.text = string.Empty;
                arcadeVer2Result.txtTrophyResultAfter.text = string.Empty;
                arcadeVer2Result.txtTrophyValue.SetText(trophy.ToString());
                arcadeVer2Result.txtTrophyValue.gameObject.SetActive(true);
            }
            else if (rewardpoint > 0)
            {
                arcadeVer2Result.txtTrophy.text = "+" + rewardpoint;
                // Before-value for a gain: with 120 trophies now and +20 earned, shows 100 > 120.
                arcadeVer2Result.txtTrophyResultBefore.text = (trophy - rewardpoint).ToString();
                arcadeVer2Result.txtTrophyArrow.text = ">";
                arcadeVer2Result.txtTrophyResultAfter.text = trophy.ToString();
            }
            else
            {
                // A loss is shown with an explicit minus and the before-value is trophy plus the
                // loss: 80 now after losing 20 shows -20 and 100 > 80.
                arcadeVer2Result.txtTrophy.text = "-" + -(rewardpoint);
                arcadeVer2Result.txtTrophyResultBefore.text = (trophy + -(rewardpoint)).ToString();
                arcadeVer2Result.txtTrophyArrow.text = ">";
                arcadeVer2Result.txtTrophyResultAfter.text = trophy.ToString();
            }

            // Short grade labels for the result; the last slot, for grade 11, holds "L".
            List<string> gradeNumberString = new List<string>
            {
                "10", "9", "8", "7", "6", "5", "4", "3", "2", "1", "L"
            };
            List<int> gradeNumber = new List<int>
            {
                10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0
            };
            // Grades are 1-based, so these are list indexes: gradeOld is the current grade,
            // gradeOne the grade below in the list and gradeTwo the grade above; for grade 1,
            // gradeOne is -1.
            int gradeOld = nodeDataMBT1240.grade - 1;
            int gradeOne = gradeOld - 1;
            int gradeTwo = gradeOld + 1;
            // A promotion (grade_promote 1) from list index 0 has no previous grade to name, so
            // the announcement is hidden instead of indexing at -1.
            if (nodeDataMBT1240.grade_promote == 1 && gradeOne < 0)
            {
                arcadeVer2Result.txtAnnounce.text = string.Empty;
                arcadeVer2Result.txtAnnounce.gameObject.SetActive(false);
            }
            else if (nodeDataMBT1240.grade_promote == 2 && gradeTwo >= gradeNumberString.Count)
            {
                arcadeVer2Result.txtAnnounce.text = string.Empty;
                arcadeVer2Result.txtAnnounce.gameObject.SetActive(false);
            }
            else
            {
                // Example: a promotion to grade 5 reads gradeOld 4 and gradeOne 3, so
                // SettingGradeIco receives 7 then 6. A demotion to grade 5 uses gradeTwo 5 and
                // passes 5 then 6.
                arcadeVer2Result.txtAnnounce.text = nodeDataMBT1240.grade_promote == 0 ? string.Empty :
                    nodeDataMBT1240.grade_promote == 1 ? string.Format("グレード           →           に昇格", gradeNumberString[gradeOne], gradeNumberString[gradeOld]) :
                    string.Format("グレード           →           に降格", gradeNumberString[gradeTwo], gradeNumberString[gradeOld]);
                if (nodeDataMBT1240.grade_promote == 0)
                {
                    // With no grade change, the next-grade announcement is shown and the text line
                    // is hidden.
                    arcadeVer2Result.SettingNextGradeAnnounce(nodeDataMBT1240);
                    arcadeVer2Result.txtAnnounce.gameObject.SetActive(false);
                }
                else if (nodeDataMBT1240.grade_promote == 1)
                {
                    arcadeVer2Result.SettingGradeIco(gradeNumber[gradeOne], gradeNumber[gradeOld]);
                }
                else
                {
                    arcadeVer2Result.SettingGradeIco(gradeNumber[gradeTwo], gradeNumber[gradeOld]);
                }
            }

            arcadeVer2Result.txtTrophyTitle.SetText(nodeDataMBT1240.grade == gradeL ? "獲得Ｌトロフィー" : "獲得トロフィー");
            // The trophy title and icon follow the same grade-11 switch as the trophy count.
            arcadeVer2Result.imgTrophyIcon.sprite = nodeDataMBT1240.grade == gradeL ? spriteItem[9] : spriteItem[8];

            arcadeVer2Result.objStreak.gameObject.SetActive(false);
            if (SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == BattleType.TOURNAMENT)
            {
                // The streak badge appears only in ranked matches and only from a streak of 3
                // upward.
                arcadeVer2Result.objStreak.gameObject.SetActive(nodeDataMBT1240.streak >= 3 ? true : false);
                // The count text is updated for every ranked result, even when the badge stays
                // hidden.
                arcadeVer2Result.txtStreak.text = nodeDataMBT1240.streak.ToString();
            }

            DisplaySettingAfter();
        });
    }

    /// <summary>
    /// Reward result display. It adds one row per non-empty reward group, each listing its items
    /// with a card image or icon and a count; continuing reloads the top data.
    /// </summary>
    private void DisplaySettingForResultReward(Action someBeforeAction = null)
    {
        if (someBeforeAction != null)
        {
            someBeforeAction();
        }

        DisplaySettingAbridgedEdition("バトルリザルト", DisplayType.Top, false, false, delegate ()
        {
            var arcadeVer2ResultReward = displayObjectList[(int)DisplayType.ResultReward].GetComponent<ArcadeVer2ResultReward>();

            arcadeVer2ResultReward.SettingBtnDisplayEvent(delegate ()
            {
                ButtonEventAcceptance(ButtonType.ResultReward_Display);
            });

            // This order must match itemEvaluation below; the two lists are paired by index.
            List<List<RewardDefault>> rewardList = new List<List<RewardDefault>>
            {
                nodeDataMBT1240.reward.j_reward,
                nodeDataMBT1240.reward.w_reward,
                nodeDataMBT1240.reward.s_reward,
                nodeDataMBT1240.reward.p_reward,
                nodeDataMBT1240.reward.g_reward,
                nodeDataMBT1240.reward.dw_reward
            };
            List<string> itemEvaluation = new List<string>
            {
                "ジョブＬＶアップ",
                "勝敗報酬",
                "連勝報酬",
                "ポイント報酬",
                "グレード達成報酬" ,
                "デイリー勝利数報酬"
            };

            // Rows from an earlier result are queued for destruction first and disappear at frame
            // end.
            DestroyChildObject(arcadeVer2ResultReward.scrollContent);

            int itemEvaluationNumber = 0;
            foreach (var itemList in rewardList)
            {
                // Empty reward groups still advance the label index so each non-empty group keeps
                // the label that matches its position in rewardList.
                if (itemList.Count == 0)
                {
                    itemEvaluationNumber++;
                }
                else
                {
                    var scrollItem = Instantiate(arcadeVer2ResultReward.prefabScrollItem);
                    scrollItem.SetActive(true);
                    scrollItem.transform.SetParent(arcadeVer2ResultReward.scrollContent.transform, false);
                    scrollItem.GetComponent<ArcadeVer2ResultRewardScrollItem>().txtRewardType.text = itemEvaluation[itemEvaluationNumber];

                    foreach (var item in itemList)
                    {
                        var rewardItemChild = Instantiate(arcadeVer2ResultReward.prefabScrollItemChild);
                        rewardItemChild.SetActive(true);
                        rewardItemChild.transform.SetParent(scrollItem.GetComponent<ArcadeVer2ResultRewardScrollItem>().rewardCase.transform, false);

                        var rewardItemChildScript = rewardItemChild.GetComponent<ArcadeVer2ResultRewardScrollItemChild>();

                        if (item.type == "CARD")
                        {
                            rewardItemChildScript.cardObjectParent.SetActive(true);
                            rewardItemChildScript.imgItemIcon.gameObject.SetActive(false);
                            GameObject cardImageUiClone = Instantiate(cardImageUi);
                            cardImageUiClone.transform.SetParent(rewardItemChildScript.cardObjectParent.transform, false);
                            cardImageUiClone.transform.localPosition = new Vector3(0f, 0f, 0f);
                            cardImageUiClone.transform.localScale = new Vector3(1f, 1f, 1f);

                            // The card is looked up by the reward id in CardStatusDic, so an id
                            // not in the dictionary throws here.
                            cardImageUiClone.GetComponent<CardImageUI>().SetStatus(new CardStatus(CardStatus.CardStatusDic[item.id].card_id, 1, 0, 0, 0, 0), CARD_IMAGE_TYPE.DEFAULT);
                        }
                        else
                        {
                            rewardItemChildScript.cardObjectParent.SetActive(false);
                            rewardItemChildScript.imgItemIcon.gameObject.SetActive(true);
                            SetItemSprite(ref rewardItemChildScript.imgItemIcon, item.type, item.id, item.status);
                        }

                        // Sets the item icon a second time for every reward, including cards,
                        // whose icon object was just hidden.
                        SetItemSprite(ref rewardItemChild.GetComponent<ArcadeVer2ResultRewardScrollItemChild>().imgItemIcon, item.type, item.id, item.status);

                        // Counts are shown as a bare number here, unlike the "×" prefix on the
                        // arena reward display.
                        rewardItemChild.GetComponent<ArcadeVer2ResultRewardScrollItemChild>().txtCount.text = item.num.ToString();
                    }

                    itemEvaluationNumber++;
                }
            }

            DisplaySettingAfter();
        });
    }

    /// <summary>
    /// Room select display, built inside a fade. Entry moves to the keypad and create sends
    /// prm1210.
    /// </summary>
    private void DisplaySettingForRoomSelect(Action someBeforeAction = null)
    {
        Transition(delegate ()
        {
            if (someBeforeAction != null)
            {
                someBeforeAction();
            }

            DisplaySettingAbridgedEdition("プライベート", DisplayType.Top, true, true, delegate ()
            {
                var arcadeVer2RoomSelect = displayObjectList[(int)DisplayType.RoomSelect].GetComponent<ArcadeVer2RoomSelect>();

                arcadeVer2RoomSelect.SettingBtnRoomEntryEvent(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomSelect_Entry);
                });
                arcadeVer2RoomSelect.SettingBtnRoomCreateEvent(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomSelect_Create);
                });

                DisplaySettingAfter();
            });
        });
    }

    /// <summary>
    /// Room ID keypad display, built inside a fade. The ten digit keys, clear and decision are each
    /// wired to their own button event.
    /// </summary>
    private void DisplaySettingForRoomIDInput(Action someBeforeAction = null)
    {
        Transition(delegate ()
        {
            if (someBeforeAction != null)
            {
                someBeforeAction();
            }

            DisplaySettingAbridgedEdition("ルームＩＤ入力", DisplayType.RoomSelect, true, true, delegate ()
            {
                var arcadeVer2RoomIDInput = displayObjectList[(int)DisplayType.RoomIDInput].GetComponent<ArcadeVer2RoomIDInput>();

                arcadeVer2RoomIDInput.SettingBtnInput0Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 0);
                });
                arcadeVer2RoomIDInput.SettingBtnInput1Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 1);
                });
                arcadeVer2RoomIDInput.SettingBtnInput2Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 2);
                });
                arcadeVer2RoomIDInput.SettingBtnInput3Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 3);
                });
                arcadeVer2RoomIDInput.SettingBtnInput4Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 4);
                });
                arcadeVer2RoomIDInput.SettingBtnInput5Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 5);
                });
                arcadeVer2RoomIDInput.SettingBtnInput6Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 6);
                });
                arcadeVer2RoomIDInput.SettingBtnInput7Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 7);
                });
                arcadeVer2RoomIDInput.SettingBtnInput8Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 8);
                });
                arcadeVer2RoomIDInput.SettingBtnInput9Event(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_InputNumber, 9);
                });
                arcadeVer2RoomIDInput.SettingBtnClearEvent(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_Clear);
                });
                arcadeVer2RoomIDInput.SettingBtnDecisionEvent(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.RoomIDInput_Decision);
                });

                // Earlier input is dropped each time the keypad opens, and the text is reset to
                // match.
                inputRoomId.Clear();
                inputRoomId = new List<int>();
                arcadeVer2RoomIDInput.ResetText();

                DisplaySettingAfter();
            });
        });
    }

    /// <summary>
    /// Room display. The setup runs inside a fade and waits for flagDisplaySetup. Listeners are
    /// added only once, while the deck module and room polling are set up on every visit.
    /// </summary>
    private void DisplaySettingForRoom(Action someBeforeAction = null)
    {
        Transition(DisplayRoomSet(someBeforeAction));
    }
    private IEnumerator DisplayRoomSet(Action someBeforeAction = null)
    {
        if (someBeforeAction != null)
        {
            someBeforeAction();
        }

        DisplaySettingAbridgedEdition("対戦ルーム", DisplayType.RoomSelect, true, false, delegate ()
        {
            var arcadeVer2Room = displayObjectList[(int)DisplayType.Room].GetComponent<ArcadeVer2Room>();

            // Button handlers are wired only on the first visit, so returning to the room does not
            // stack duplicate listeners.
            if (!arcadeVer2Room.flagInit)
            {
                arcadeVer2Room.flagInit = true;

                arcadeVer2Room.SettingBtnLineLinkEvent(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.Room_LineCooperation);
                });
                arcadeVer2Room.SettingBtnTwitterLinkEvent(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.Room_TwitterCooperation);
                });
                arcadeVer2Room.SettingBtnExpelEvent(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.Room_OpenRoomExpelConfirm);
                });
                arcadeVer2Room.SettingBtnChangePreparationEvent(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.Room_ChangePreparation);
                });
                arcadeVer2Room.SettingBtnMessageSelectEvent(delegate ()
                {
                    ButtonEventAcceptance(ButtonType.Room_OpenMessageSelect);
                });
            }

            // The first callback disables the room buttons and the back button, and the second
            // enables them again.
            arcadeVer2Room.deckSelectModule.GetComponent<DeckSelectModule>().Init(true, delegate ()
            {
                arcadeVer2Room.PrivateRoomButtonsIntractable(false);
                btnBack.interactable = false;
            },
            delegate ()
            {
                arcadeVer2Room.PrivateRoomButtonsIntractable(true);
                btnBack.interactable = true;
            });

            // Room polling starts only if this room has not already been left with prm1230.
            if (!flagPrm1230After)
            {
                Prm1280CheckSetting(FlagState.Run, true);
            }

            DisplaySettingAfter();

            // Header buttons stay disabled while in the room.
            SingletonMonoBehaviour<Header>.Instance.SettingHeaderButtonInteractable(false);
        });
        while (!flagDisplaySetup)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Each popup setup opens its modal, reads its script from the open modal, wires its buttons to
    /// button events, sets the texts and releases the lock, because the popup ends the event that
    /// opened it.
    /// </summary>
    private void PopupSettingForRoomMatchErrorReport()
    {
        ModalControl(true, PopupType.RoomMatchErrorReport);

        var arcadeVer2CommonUsePopupAtOneButton = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomMatchErrorReport);

        arcadeVer2CommonUsePopupAtOneButton.SettingBtn1Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomMatchErrorReport_OK);
        });

        arcadeVer2CommonUsePopupAtOneButton.ViewSetting(
            "ルームマッチエラー",
            "ルームが見つかりませんでした\n\n" +
            "存在しないルームＩＤか\n" +
            "既にルームが解散されています",
            "OK"
        );

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomMatchNoVacancy()
    {
        ModalControl(true, PopupType.RoomMatchNoVacancy);

        var arcadeVer2CommonUsePopupAtOneButton = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomMatchNoVacancy);

        arcadeVer2CommonUsePopupAtOneButton.SettingBtn1Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomMatchNoVacancy_OK);
        });

        arcadeVer2CommonUsePopupAtOneButton.ViewSetting(
            "ルーム満室",
            "入力された番号のルームは\n満員のようです\n\n" +
            "お時間をあけて再度お試し頂くか\n別のルームをお探し下さい",
            "OK"
        );

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomExitConfirm()
    {
        ModalControl(true, PopupType.RoomExitConfirm);

        var arcadeVer2CommonUsePopupAtTwoButton = GetModalScript<ArcadeVer2CommonUsePopupAtTwoButton>(PopupType.RoomExitConfirm);

        // In the two-button popups the first button cancels and the second confirms.
        arcadeVer2CommonUsePopupAtTwoButton.SettingBtn1Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomExitConfirm_Cancel);
        });
        arcadeVer2CommonUsePopupAtTwoButton.SettingBtn2Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomExitConfirm_Exit);
        });

        arcadeVer2CommonUsePopupAtTwoButton.ViewSetting(
            "ルーム退室",
            "ルームから退室しても\nよろしいでしょうか？",
            "キャンセル", "OK"
        );

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomDissolutionConfirm()
    {
        ModalControl(true, PopupType.RoomDissolutionConfirm);

        var arcadeVer2CommonUsePopupAtTwoButton = GetModalScript<ArcadeVer2CommonUsePopupAtTwoButton>(PopupType.RoomDissolutionConfirm);

        arcadeVer2CommonUsePopupAtTwoButton.SettingBtn1Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomDissolutionConfirm_Cancel);
        });
        arcadeVer2CommonUsePopupAtTwoButton.SettingBtn2Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomDissolutionConfirm_Dissolution);
        });

        arcadeVer2CommonUsePopupAtTwoButton.ViewSetting(
            "ルーム解散",
            "ルームを解散しても\nよろしいでしょうか？",
            "キャンセル", "OK"
        );

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomDissolutionReport()
    {
        ModalControl(true, PopupType.RoomDissolutionReport);

        var arcadeVer2CommonUsePopupAtOneButton = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomDissolutionReport);

        arcadeVer2CommonUsePopupAtOneButton.SettingBtn1Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomDissolutionReport_OK);
        });

        arcadeVer2CommonUsePopupAtOneButton.ViewSetting(
            "確認",
            "ルームが解散されました",
            "OK"
        );

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomExpelConfirm()
    {
        ModalControl(true, PopupType.RoomExpelConfirm);

        var arcadeVer2CommonUsePopupAtTwoButton = GetModalScript<ArcadeVer2CommonUsePopupAtTwoButton>(PopupType.RoomExpelConfirm);

        arcadeVer2CommonUsePopupAtTwoButton.SettingBtn1Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomExpelConfirm_Cancel);
        });
        arcadeVer2CommonUsePopupAtTwoButton.SettingBtn2Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomExpelConfirm_Expel);
        });

        arcadeVer2CommonUsePopupAtTwoButton.ViewSetting(
            "追い出し",
            "ゲストをルームから追い出しても\nよろしいでしょうか？",
            "キャンセル", "OK"
        );

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomExpelReportForOwner()
    {
        ModalControl(true, PopupType.RoomExpelReportForOwner);

        var arcadeVer2CommonUsePopupAtOneButton = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomExpelReportForOwner);

        arcadeVer2CommonUsePopupAtOneButton.SettingBtn1Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomExpelReportForOwner_OK);
        });

        arcadeVer2CommonUsePopupAtOneButton.ViewSetting(
            "確認",
            "ゲストをルームから追い出しました",
            "OK"
        );

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomExpelReportForGuest()
    {
        ModalControl(true, PopupType.RoomExpelReportForGuest);

        var arcadeVer2CommonUsePopupAtOneButton = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomExpelReportForGuest);

        arcadeVer2CommonUsePopupAtOneButton.SettingBtn1Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomExpelReportForGuest_OK);
        });

        arcadeVer2CommonUsePopupAtOneButton.ViewSetting(
            "確認",
            "ルームから追い出されました",
            "OK"
        );

        flagBtnEventRun = false;
    }

    private void PopupSettingForMessageSelect()
    {
        ModalControl(true, PopupType.MessageSelect);

        var arcadeVer2MessagePopup = GetModalScript<ArcadeVer2MessagePopup>(PopupType.MessageSelect);

        arcadeVer2MessagePopup.SettingBtnCloseEvent(delegate ()
        {
            ButtonEventAcceptance(ButtonType.MessageSelect_Close);
        });
        // The selected index is passed on as the event parameter and later sent as message_id.
        arcadeVer2MessagePopup.ViewSetting("メッセージ", messageList, delegate (int selectNumber)
        {
            ButtonEventAcceptance(ButtonType.MessageSelect_Select, selectNumber);
        });

        flagBtnEventRun = false;
    }

    private void PopupSettingForDeckSelect()
    {
        ModalControl(true, PopupType.DeckSelect);

        var arcadeVer2DeckSelectPopup = GetModalScript<ArcadeVer2DeckSelectPopup>(PopupType.DeckSelect);

        arcadeVer2DeckSelectPopup.SettingBtnStructureDeckEvent(delegate ()
        {
            ButtonEventAcceptance(ButtonType.DeckSelect_StructureDeck);
        });
        arcadeVer2DeckSelectPopup.SettingBtnBasicDeckEvent(delegate ()
        {
            ButtonEventAcceptance(ButtonType.DeckSelect_BasicDeck);
        });
        arcadeVer2DeckSelectPopup.SettingBtnCloseEvent(delegate ()
        {
            ButtonEventAcceptance(ButtonType.DeckSelect_Close);
        });

        // Built with someInit true, so the tab check is skipped and the list is built on first
        // open.
        DeckSelectPopupViewUpdate(false, true);

        flagBtnEventRun = false;
    }

    private void PopupSettingForRoomCreateFailure()
    {
        ModalControl(true, PopupType.RoomCreateFailure);

        var arcadeVer2CommonUsePopupAtOneButton = GetModalScript<ArcadeVer2CommonUsePopupAtOneButton>(PopupType.RoomCreateFailure);

        arcadeVer2CommonUsePopupAtOneButton.SettingBtn1Event(delegate ()
        {
            ButtonEventAcceptance(ButtonType.RoomCreateFailure_OK);
        });

        arcadeVer2CommonUsePopupAtOneButton.ViewSetting(
            "確認",
            "現在混雑しています\n少し時間を置いてから再度お試し下さい",
            "OK"
        );

        flagBtnEventRun = false;
    }

    private void PopupSettingForReplaySelect()
    {
        ModalControl(true, PopupType.ReplaySelect);

        var arcadeVer2ReplaySelectPopup = GetModalScript<ArcadeVer2ReplaySelectPopup>(PopupType.ReplaySelect);

        // Init takes the close, own-replay and top-player callbacks, in that order.
        arcadeVer2ReplaySelectPopup.Init(
            delegate ()
            {
                ButtonEventAcceptance(ButtonType.ReplaySelect_Close);
            },
            delegate ()
            {
                ButtonEventAcceptance(ButtonType.ReplaySelect_Myself);
            },
            delegate ()
            {
                ButtonEventAcceptance(ButtonType.ReplaySelect_TopPlayer);
            }
        );
        // Opens on the top-player tab only if the last loaded list was Others; otherwise it loads
        // the player's own replays.
        ReplaySelectPopupViewUpdate(replayType == ReplayType.Others ? true : false, true);
        flagBtnEventRun = false;
    }

    /// <summary>
    /// Rebuilds the ranking rows from nodeDataACD1120, then sets the player's rank and trophy
    /// summary. The summary starts from the top data and is overridden by the player's own row if
    /// the page contains it.
    /// </summary>
    private IEnumerator PartsSettingRankingScrollItem()
    {
        var arcadeVer2Ranking = displayObjectList[(int)DisplayType.Ranking].GetComponent<ArcadeVer2Ranking>();

        // Waits one frame so the destroyed rows are gone before the new rows are added.
        DestroyChildObject(arcadeVer2Ranking.scrollContent);
        yield return null;

        var myRank = nodeDataACD1110.ranking;
        // The default trophy figure is the grade-11 counter, point_l.
        var myPoint = nodeDataACD1110.point_l;

        foreach (var tRank in nodeDataACD1120.arcade_ranking)
        {
            var scrollItem = Instantiate(arcadeVer2Ranking.prefabScrollItem);
            scrollItem.SetActive(true);
            scrollItem.transform.SetParent(arcadeVer2Ranking.scrollContent.transform, false);

            var scrollItemScript = scrollItem.GetComponent<ArcadeVer2RankingScrollItem>();
            scrollItemScript.txtRanking.text = string.Format("{0}", tRank.ranking);
            scrollItemScript.txtName.text = string.Format("{0}", tRank.name);
            scrollItemScript.txtLevel.text = string.Format("LV.{0}", tRank.lv);
            scrollItemScript.txtTrophy.text = string.Format("{0}個", tRank.point);
            scrollItemScript.InitTrophyIcon(tRank.ranking);
            SetCharaSprite(ref scrollItemScript.imgCharaIcon, 5, tRank.job_id);

            // The player's own row, if returned, overrides the rank and points taken from the top
            // data.
            if (tRank.own_type == 1)
            {
                myRank = tRank.ranking;
                myPoint = tRank.point;

                scrollItemScript.SetMyScrollBG();
            }
        }

        if (myRank == 0)
        {
            arcadeVer2Ranking.txtRanking.text = string.Format("獲得 Lトロフィー", myRank);
        }
        else
        {
            arcadeVer2Ranking.txtRanking.text = string.Format("獲得 Lトロフィー", myRank);
        }
        // Shows the player's trophy count, taken from their own row when the page holds it.
        arcadeVer2Ranking.txtTrophy.text = string.Format("{0}個", myPoint);
    }

    /// <summary>
    /// Redraws the reward list for the tab the button names. All three tabs are enabled and the
    /// chosen one disabled, old rows are cleared, and rows are rebuilt from the matching acd1110
    /// reward table; an empty table leaves the list empty.
    /// </summary>
    private void PartsSettingRewardScrollItem(ButtonType someButtonType)
    {
        var arcadeVer2Reward = displayObjectList[(int)DisplayType.Reward].GetComponent<ArcadeVer2Reward>();
        arcadeVer2Reward.btnGradeReachingReward.interactable = true;
        arcadeVer2Reward.btnRankingReward.interactable = true;
        arcadeVer2Reward.btnGradeEvaluationReward.interactable = true;

        DestroyChildObject(arcadeVer2Reward.scrollContent);

        if (someButtonType == ButtonType.Reward_GradeReaching)
        {
            arcadeVer2Reward.btnGradeReachingReward.interactable = false;
            if (nodeDataACD1110.reward.g_reward.Count == 0)
            {
                return;
            }

            // Grade rewards are listed as those above the player's grade in reverse order,
            // followed by those at or below it in stored order; entries at or below the grade are
            // marked as reached.
            var forwardEnumerable = nodeDataACD1110.reward.g_reward.AsEnumerable().Reverse();

            // SkipWhile stops at the first element that fails the test, so this split relies on
            // g_reward being sorted by grade; unsorted data would drop or repeat entries.
            var forwardList = forwardEnumerable.SkipWhile(x => x.grade <= nodeDataACD1110.grade);
            var backList = nodeDataACD1110.reward.g_reward.AsEnumerable().SkipWhile(x => x.grade > nodeDataACD1110.grade);

            // Example: with g_reward stored from grade 11 down to grade 1 and the player at grade
            // 4, forwardList is 5 up to 11 and backList is 4 down to 1, so the list runs 5 to 11,
            // then 4 down to 1.
            var concatEnumerable = forwardList.Concat(backList);
            foreach (var itemList in concatEnumerable)
            {
                // itemHide marks rewards for grades the player has already reached; it drives the
                // check icon on each child.
                bool itemHide = itemList.grade <= nodeDataACD1110.grade ? true : false;

                var scrollItem = Instantiate(arcadeVer2Reward.prefabScrollItem);
                scrollItem.GetComponent<ArcadeVer2RewardScrollItem>().InitGradeRewardItem(itemList.grade, itemHide);
                scrollItem.SetActive(true);
                scrollItem.transform.SetParent(arcadeVer2Reward.scrollContent.transform, false);

                // grade_name is used as the format string itself, so a brace in it makes Format
                // throw.
                PartsSettingRewardScrollItemMain(ref scrollItem, string.Format(itemList.grade_name), itemList.reward, itemHide);
            }
        }
        else if (someButtonType == ButtonType.Reward_Ranking)
        {
            arcadeVer2Reward.btnRankingReward.interactable = false;
            if (nodeDataACD1110.reward.r_reward.Count == 0)
            {
                return;
            }

            foreach (var itemList in nodeDataACD1110.reward.r_reward)
            {
                var scrollItem = Instantiate(arcadeVer2Reward.prefabScrollItem);
                // upper is a string from the response and is parsed here; a non-numeric value
                // throws.
                scrollItem.GetComponent<ArcadeVer2RewardScrollItem>().InitRankItem(int.Parse(itemList.upper));
                scrollItem.SetActive(true);
                scrollItem.transform.SetParent(arcadeVer2Reward.scrollContent.transform, false);

                // lower and upper are compared as strings: "1" and "1" give "1位", and "4" and "10"
                // give "4位 ~ 10位".
                PartsSettingRewardScrollItemMain(ref scrollItem,
                    string.Format(itemList.lower == itemList.upper ? "{0}位" : "{0}位 ~ {1}位", itemList.lower, itemList.upper), itemList.reward);
            }
        }
        else if (someButtonType == ButtonType.Reward_GradeEvaluation)
        {
            arcadeVer2Reward.btnGradeEvaluationReward.interactable = false;
            if (nodeDataACD1110.reward.gr_reward.Count == 0)
            {
                return;
            }
            foreach (var itemList in nodeDataACD1110.reward.gr_reward)
            {
                var scrollItem = Instantiate(arcadeVer2Reward.prefabScrollItem);
                // Grade evaluation rows pass false for itemHide, so none of their items show the
                // reached check.
                scrollItem.GetComponent<ArcadeVer2RewardScrollItem>().InitGradeRewardItem(itemList.grade, false);
                scrollItem.SetActive(true);
                scrollItem.transform.SetParent(arcadeVer2Reward.scrollContent.transform, false);

                PartsSettingRewardScrollItemMain(ref scrollItem,
                    string.Format(itemList.grade_name), itemList.reward);
            }
        }
    }

    /// <summary>
    /// Adds one child per reward item under the row's reward case: a card image for "CARD" items
    /// and an item icon otherwise, a check icon when itemHide is set, and a "×" count. The row's
    /// condition text is set last.
    /// </summary>
    private void PartsSettingRewardScrollItemMain(ref GameObject someScrollItem, string someRewardTitle, List<RewardDefault> rewardList, bool itemHide = false)
    {
        var arcadeVer2Reward = displayObjectList[(int)DisplayType.Reward].GetComponent<ArcadeVer2Reward>();

        foreach (var item in rewardList)
        {
            var rewardItemChild = Instantiate(arcadeVer2Reward.prefabScrollItemChild);
            rewardItemChild.SetActive(true);
            rewardItemChild.transform.SetParent(someScrollItem.GetComponent<ArcadeVer2RewardScrollItem>().rewardCase.transform, false);

            var rewardItemChildScript = rewardItemChild.GetComponent<ArcadeVer2RewardScrollItemChild>();

            if (item.type == "CARD")
            {
                rewardItemChildScript.cardObjectParent.SetActive(true);
                rewardItemChildScript.imgItemIcon.gameObject.SetActive(false);
                GameObject cardImageUiClone = Instantiate(cardImageUi);
                cardImageUiClone.transform.SetParent(rewardItemChildScript.cardObjectParent.transform, false);
                cardImageUiClone.transform.localPosition = new Vector3(0f, 0f, 0f);
                cardImageUiClone.transform.localScale = new Vector3(1f, 1f, 1f);

                cardImageUiClone.GetComponent<CardImageUI>().SetStatus(new CardStatus(CardStatus.CardStatusDic[item.id].card_id, 1, 0, 0, 0, 0), CARD_IMAGE_TYPE.DEFAULT);
            }
            else
            {
                rewardItemChildScript.cardObjectParent.SetActive(false);
                rewardItemChildScript.imgItemIcon.gameObject.SetActive(true);
                SetItemSprite(ref rewardItemChildScript.imgItemIcon, item.type, item.id, item.status);
            }

            rewardItemChildScript.imgCheckIcon.gameObject.SetActive(itemHide);
            rewardItemChild.GetComponent<ArcadeVer2RewardScrollItemChild>().txtCount.text = "×" + item.num;
        }

        someScrollItem.GetComponent<ArcadeVer2RewardScrollItem>().txtCondition.text = someRewardTitle;
    }

    #endregion

    #region: Network Method

    /// <summary>
    /// 各通信メソッドに共通した処理を記述しています
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="someConnectionCode">通信コード(ConnectionCodeのenumより)</param>
    /// <param name="someSuccessAction">通信を終えた後に実行したい処理(引数：通信先から返却されたNodeData)</param>
    private void ConnectAcceptance<T>(ConnectionCode someConnectionCode, Action<T> someSuccessAction)
    {
        string codeString = string.Empty;

        switch (someConnectionCode)
        {
            case ConnectionCode.mch1110:
                codeString = "mch1110";
                break;
            case ConnectionCode.mch1211:
                codeString = "mch1211";
                break;
            case ConnectionCode.mch1220:
                codeString = "mch1220";
                break;
            case ConnectionCode.acd1110:
                codeString = "acd1110";
                break;
            case ConnectionCode.acd1120:
                codeString = "acd1120";
                break;
            case ConnectionCode.mbt1240:
                codeString = "mbt1240";
                break;
            case ConnectionCode.prm1210:
                codeString = "prm1210";
                break;
            case ConnectionCode.prm1220:
                codeString = "prm1220";
                break;
            case ConnectionCode.prm1230:
                codeString = "prm1230";
                break;
            case ConnectionCode.prm1240:
                codeString = "prm1240";
                break;
            case ConnectionCode.prm1250:
                codeString = "prm1250";
                break;
            case ConnectionCode.prm1260:
                codeString = "prm1260";
                break;
            case ConnectionCode.prm1262:
                codeString = "prm1262";
                break;
            case ConnectionCode.prm1264:
                codeString = "prm1264";
                break;
            case ConnectionCode.prm1270:
                codeString = "prm1270";
                break;
            case ConnectionCode.prm1280:
                codeString = "prm1280";
                break;
            case ConnectionCode.lby1210:
                codeString = "lby1210";
                break;
            case ConnectionCode.lby1220:
                codeString = "lby1220";
                break;
            case ConnectionCode.lby1230:
                codeString = "lby1230";
                break;
            case ConnectionCode.rep1110:
                codeString = "rep1110";
                break;
            case ConnectionCode.rep1130:
                codeString = "rep1130";
                break;
            default:
                Debug.LogWarning("ArenaSceneNetworkManager ： ConnectAcceptance ： " + someConnectionCode + " ： Switch Case Not Found!!");
                break;
        }

        Dictionary<string, object> node_params = new Dictionary<string, object>
        {
            { "code", codeString }
        };

        // Code-specific fields are added to the same dictionary before it is wrapped.
        RequestDataSetting(someConnectionCode, ref node_params);

        Dictionary<string, object> param = new Dictionary<string, object>
        {
            { "node_param", node_params }
        };

        // The request carries {"node_param": {"code": ..., extra fields}}; the extra fields are
        // added by RequestDataSetting based on the code.
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<T>(someConnectionCode, param, delegate (T Success)
        {
            someSuccessAction(Success);
        }, true);
    }
    /// <summary>
    /// Codes not listed here send only their code. The values are read from fields at send time, so
    /// those fields must be set before the request is made.
    /// </summary>
    private void RequestDataSetting(ConnectionCode someConnectionCode, ref Dictionary<string, object> someParam)
    {
        if (someConnectionCode == ConnectionCode.acd1120)
        {
            // Ranking page requests send the type (0 top players, 1 around self) and the
            // zero-based page offset.
            someParam.Add("type", rankingViewRequestType);
            someParam.Add("offset", rankingViewRequestPage);
        }
        else if (someConnectionCode == ConnectionCode.prm1220)
        {
            // Example: the digits 1, 2, 3, 4, 5, 6 are sent as 123456.
            someParam.Add("room_num", GetInputRoomNumber());
        }
        else if (someConnectionCode == ConnectionCode.prm1250)
        {
            someParam.Add("message_id", messageSelectNumber);
        }
        else if (someConnectionCode == ConnectionCode.prm1262)
        {
            someParam.Add("deck_id", selectDeckdata.deck_id);
        }
        else if (someConnectionCode == ConnectionCode.prm1270)
        {
            // The expel target is the first lobby member who is not this player.
            someParam.Add("tguid", nodeDataPRM1280.lobby.Find(data => data.guid != SingletonMonoBehaviour<UserData>.Instance.UserID).guid);
        }
        else if (someConnectionCode == ConnectionCode.lby1210)
        {
            // Battle type codes sent to the server: 31 free, 32 ranked, 34 otherwise.
            someParam.Add("battle_type", SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == BattleType.CASUAL ? 31 :
                                          SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == BattleType.TOURNAMENT ? 32 : 34);
            // The deck sent is the currently selected deck, which a prm1262 answer also updates.
            someParam.Add("deck_id", SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID);
        }
    }

    /// <summary>
    /// Returns the scene to the arena top. It stops every poll and cancel state, then requests
    /// acd1110. On success it stores the data, shows the top display, closes leftover room popups
    /// and allows prm1230 again; result 0 only runs onError.
    /// </summary>
    private void ConnectAcd1110(Action someConnectEndAction = null, Action onError = null)
    {
        // All polling and cancel states are stopped before going back to the top screen so no room
        // or match request fires afterward.
        FlagDirectSetting(ref flagLby1220Event, FlagState.Stop);
        FlagDirectSetting(ref flagLby1230Event, FlagState.Stop);
        FlagDirectSetting(ref flagMch1110Event, FlagState.Stop);
        FlagDirectSetting(ref flagPrm1280Event, FlagState.Stop);
        FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);

        ConnectAcceptance<NodeDataACD1110>(ConnectionCode.acd1110, delegate (NodeDataACD1110 Success)
        {
            // result 0 means the arena is closed: onError runs and the cached top data is kept as
            // it was.
            if (Success.result == 0)
            {
                if (onError != null)
                {
                    onError();
                }
                return;
            }
            nodeDataACD1110 = Success;

            DisplayControlTransition(DisplayType.Top);
            // The back button is enabled again, since room states may have disabled it.
            btnBack.interactable = true;

            SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine = SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type;

            // Room popups that may still be open are closed so they do not stay over the top
            // display. Each is checked first, because closing one that is not open would log a
            // warning.
            if (createModalList.ContainsKey(PopupType.RoomExitConfirm))
            {
                ModalControl(false, PopupType.RoomExitConfirm);
            }
            if (createModalList.ContainsKey(PopupType.DeckSelect))
            {
                ModalControl(false, PopupType.DeckSelect);
            }
            if (createModalList.ContainsKey(PopupType.MessageSelect))
            {
                ModalControl(false, PopupType.MessageSelect);
            }

            // Resetting this allows the next room to send prm1230 again and restarts room polling
            // when the room display opens.
            flagPrm1230After = false;

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// Requests the page described by rankingViewRequestType and rankingViewRequestPage, then
    /// rebuilds the ranking display from the answer.
    /// </summary>
    private void ConnectAcd1120()
    {
        ConnectAcceptance<NodeDataACD1120>(ConnectionCode.acd1120, delegate (NodeDataACD1120 Success)
        {
            nodeDataACD1120 = Success;
            // Page count from total_num with 30 entries per page, rounded up: 61 entries gives
            // (61-1)/30+1 = 3 pages, 60 gives 2, and 0 entries gives (0-1)/30+1 = 1 in integer
            // division, so the page label never shows "1 / 0".
            rankingViewMaxPage = (Success.total_num - 1) / 30 + 1;

            DisplayControlTransition(DisplayType.Ranking);
        });
    }

    /// <summary>
    /// Sends the match request with the battle type and deck. The answer content is not read; its
    /// arrival alone enables cancel and starts lobby polling on the next frame.
    /// </summary>
    private void ConnectLby1210()
    {
        ConnectAcceptance<NodeDataLBY1210>(ConnectionCode.lby1210, delegate (NodeDataLBY1210 Success)
        {
            FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Start);
            Lby1220CheckSetting(FlagState.Run, true);
        });
    }

    /// <summary>
    /// One lobby poll. A started match goes to the socket branch, result 11 or 16 ends matching
    /// with an automatic cancel, and anything else keeps polling.
    /// </summary>
    private void ConnectLby1220()
    {
        ConnectAcceptance<NodeDataLBY1220>(ConnectionCode.lby1220, delegate (NodeDataLBY1220 Success)
        {
            // Match found: matching polling and cancel both stop, and the socket branch runs at
            // most once per scene through flagSocketConnectComplete.
            if (Success.is_start == 1)
            {
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);
                Lby1220CheckSetting(FlagState.Stop);

                if (!flagSocketConnectComplete)
                {
                    flagSocketConnectComplete = true;

                    SocketConnectCompleteBranchPoint();
                }
            }
            else if (Success.result == gradeL || Success.result == 16)
            {
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);
                Lby1220CheckSetting(FlagState.Stop);

                FlagDirectSetting(ref flagLby1230Event, FlagState.Run);
                // someAuto true makes the cancel answer request an AI battle through abt1210 after
                // reloading the top data.
                ConnectLby1230(true);
            }
            else
            {
                // Any other result keeps polling, with a full 4 second wait before the next
                // request.
                Lby1220CheckSetting(FlagState.Run);
            }
        });
    }

    /// <summary>
    /// Cancels matching. Any answer other than 14 ends the matching effect, clears the reconnect
    /// flag and reloads the top data, and an automatic cancel then starts an AI battle.
    /// </summary>
    private void ConnectLby1230(bool someAuto = false)
    {
        ConnectAcceptance<NodeDataLBY1230>(ConnectionCode.lby1230, delegate (NodeDataLBY1230 Success)
        {
            // Result 14 is treated as a cancel that did not go through: the cancel state is reset,
            // the button lock released and polling resumed, and the screen stays on matching.
            if (Success.result == 14)
            {
                FlagDirectSetting(ref flagMatchingCancelEvent, FlagState.Stop);
                FlagDirectSetting(ref flagLby1230Event, FlagState.Stop);
                flagBtnEventRun = false;
            }
            else
            {
                EffectEnd("effect600");

                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se120", 0f, false); // 決定音

                SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;

                // The top data is reloaded before the AI battle request, so the AI opponent screen
                // replaces the top display once abt1210 answers.
                ConnectAcd1110();

                if (someAuto)
                {
                    ConnectAbt1210();
                }
            }
        });
    }

    /// <summary>
    /// Requests an AI battle with the current deck. The raw answer text is stored for
    /// ToEnemyDataFromQst1210, and the AI flag makes the next visit to this scene send the battle
    /// result through abt1220.
    /// </summary>
    private void ConnectAbt1210()
    {

        Dictionary<string, object> subParam = new Dictionary<string, object>()
        {
            { "code", "abt1210" },
            { "deck_id", SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID }
        };
        Dictionary<string, object> param = new Dictionary<string, object>
        {
            { "node_param", subParam }
        };
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.abt1210, param,
        (string Success) =>
        {
            SingletonMonoBehaviour<UserData>.Instance.ArcadeAIBattle = true;
            SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210 = Success;
            SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.AIARCADE;

            DisplayControlTransition(DisplayType.Opponent);

        }
        ,true);
    }

    /// <summary>
    /// One match-start poll. A start goes to battle or to the opponent display, result 12 clears
    /// the reconnect flag and ends the wait with mch1220, and anything else keeps polling with the
    /// 30-second limit still running.
    /// </summary>
    private void ConnectMch1110()
    {
        ConnectAcceptance<MCH1110>(ConnectionCode.mch1110, delegate (MCH1110 Success)
        {
            nodeDataMch1110 = Success;

            // Private matches go straight to battle; other matches show the opponent first and
            // start battle 3 seconds later.
            if (Success.is_start == 1)
            {
                EffectEnd("effect600");

                if (SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype == BattleType.PRIVATE)
                {
                    // 対戦相手と接続されました
                    GotoBattleScene();
                }
                else
                {
                    sceneForemostBlack.SetActive(false);
                    SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().SettingFooterActive(true);

                    DisplayControlTransition(DisplayType.Opponent);
                }
            }
            else if (Success.result == 12)
            {
                SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;

                ConnectMch1220();
            }
            else
            {
                // The limit is not reset here, so a run of answers that do not start the match
                // still ends with mch1220 after 30 seconds of polling.
                Mch1110CheckSetting(FlagState.Run);
            }
        });
    }

    /// <summary>
    /// The answer is not read; the end action runs as soon as it arrives.
    /// </summary>
    private void ConnectMch1211(Action someConnectEndAction)
    {
        ConnectAcceptance<NodeData>(ConnectionCode.mch1211, delegate (NodeData Success)
        {
            someConnectEndAction();
        });
    }

    /// <summary>
    /// Ends a match wait. Result 14 restarts polling with a fresh limit. Otherwise the black cover
    /// and footer are restored, and battle type 34 returns to the room while any other type reloads
    /// the top data.
    /// </summary>
    private void ConnectMch1220()
    {
        ConnectAcceptance<NodeData>(ConnectionCode.mch1220, delegate (NodeData Success)
        {
            // Result 14 restarts mch1110 polling with a new 30 second limit.
            if (Success.result == 14)
            {
                Mch1110CheckSetting(FlagState.Run, true, true);
            }
            else
            {
                if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 34)
                {
                    sceneForemostBlack.SetActive(false);
                    SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().SettingFooterActive(true);

                    DisplayControlTransition(DisplayType.Room);
                }
                else
                {
                    sceneForemostBlack.SetActive(false);
                    SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().SettingFooterActive(true);

                    ConnectAcd1110();
                }
            }
        });
    }

    /// <summary>
    /// The three replay loaders store their answer in nodeDataReplayAllData and then run the end
    /// action, which builds the popup list.
    /// </summary>
    private void ConnectRep1110(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataREP1110>(ConnectionCode.rep1110, delegate (NodeDataREP1110 Success)
        {
            nodeDataReplayAllData.nodeDataREP1110 = new NodeDataREP1110();
            nodeDataReplayAllData.nodeDataREP1110 = Success;

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }
    private void ConnectRep1130(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataREP1130>(ConnectionCode.rep1130, delegate (NodeDataREP1130 Success)
        {
            nodeDataReplayAllData.nodeDataREP1130 = new NodeDataREP1130();
            nodeDataReplayAllData.nodeDataREP1130 = Success;

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }
    private void ConnectRep1140(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataREP1140>(ConnectionCode.rep1140, delegate (NodeDataREP1140 Success)
        {
            nodeDataReplayAllData.nodeDataREP1140 = new NodeDataREP1140();
            nodeDataReplayAllData.nodeDataREP1140 = Success;

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// Fetches the battle result and retries on result 14. The end action runs once, after the
    /// answer has been routed; for private battles the room display still waits on prm1280.
    /// </summary>
    private void ConnectMbt1240(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataMBT1240>(ConnectionCode.mbt1240, delegate (NodeDataMBT1240 Success)
        {
            // Result 14 retries the same request after 2 seconds, with no limit on the number of
            // tries, passing the end action on so it runs once when a final answer comes.
            if (Success.result == 14)
            {

                Debug.Log("ArcadeVer2Manager : ConnectMbt1240 : result == 14 : 一定時間後に再度この通信を行う");

                StartCoroutine(DelayMethod(2f, () =>
                {
                    ConnectMbt1240(someConnectEndAction);
                }));
            }
            else
            {
                // Private battles return to the room after refreshing it; other battles store the
                // result and show it, except result 12, which goes back to the top screen.
                if (SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype != BattleType.PRIVATE)
                {
                    // Stored only for non-private battles; the result and reward displays read it.
                    nodeDataMBT1240 = Success;

                    if (Success.result == 12)
                    {
                        ConnectAcd1110();
                    }
                    else
                    {
                        SettingAcceptance(DisplayType.Result);
                    }
                }
                else
                {
                    // Private battles refresh the room before showing it, so the room view uses
                    // current members. nodeDataMBT1240 is not updated for them.
                    ConnectPrm1280(() =>
                    {
                        SettingAcceptance(DisplayType.Room);
                    });
                }

                if (someConnectEndAction != null)
                {
                    someConnectEndAction();
                }
            }
        });
    }

    /// <summary>
    /// Creates a room and copies the answer into the shared room state. Result 15 shows the busy
    /// popup over the top display, result 1 opens the room, and any other result changes no
    /// display.
    /// </summary>
    private void ConnectPrm1210(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1210>(ConnectionCode.prm1210, delegate (NodeDataPRM1210 Success)
        {
            // Creation and join answers are copied into the shared room state so later room
            // requests and checks read one place.
            nodeDataPRM1280.result = Success.result;
            nodeDataPRM1280.is_start = Success.is_start;
            nodeDataPRM1280.room_num = Success.room_num;
            nodeDataPRM1280.lobby = Success.lobby;

            // Result 15 shows the failure popup and returns to top; only result 1 opens the room.
            if (nodeDataPRM1280.result == 15)
            {
                SettingAcceptance(DisplayType.None, PopupType.RoomCreateFailure);
                DisplayControlTransition(DisplayType.Top);
            }
            else if (nodeDataPRM1280.result == 1)
            {
                DisplayControlTransition(DisplayType.Room);
            }

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// Joins the room numbered by the keypad digits and copies the answer into the shared room
    /// state. 16 and 15 show their popups over the top display, and 1 opens the room.
    /// </summary>
    private void ConnectPrm1220(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1220>(ConnectionCode.prm1220, delegate (NodeDataPRM1220 Success)
        {
            nodeDataPRM1280.result = Success.result;
            nodeDataPRM1280.is_start = Success.is_start;
            nodeDataPRM1280.room_num = Success.room_num;
            nodeDataPRM1280.lobby = Success.lobby;

            // 16 means no such room and 15 means full; both return to the top screen with a popup.
            if (nodeDataPRM1280.result == 16)
            {
                SettingAcceptance(DisplayType.None, PopupType.RoomMatchErrorReport);
                DisplayControlTransition(DisplayType.Top);
            }
            else if (nodeDataPRM1280.result == 15)
            {
                SettingAcceptance(DisplayType.None, PopupType.RoomMatchNoVacancy);
                DisplayControlTransition(DisplayType.Top);
            }
            else if (nodeDataPRM1280.result == 1)
            {
                DisplayControlTransition(DisplayType.Room);
            }

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// prm1230 is sent at most once per room; flagPrm1230After blocks repeats until acd1110 returns
    /// and clears it.
    /// </summary>
    private void ConnectPrm1230(bool someExpel = false, Action someConnectEndAction = null)
    {
        if (flagPrm1230After)
        {
            return;
        }

        // Set before the request goes out, so a second call made while it is pending returns at
        // the check above.
        flagPrm1230After = true;

        ConnectAcceptance<NodeDataPRM1230>(ConnectionCode.prm1230, delegate (NodeDataPRM1230 Success)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se120", 0f, false);

            // For a voluntary leave, the host's leave shows the dissolution report and a guest's
            // leave closes the exit confirm; in both cases the top is reloaded. Forced exits
            // (someExpel) leave that to the caller's end action.
            if (!someExpel)
            {
                // Find returns null when the player is missing from lobby, and reading is_host
                // then throws; the callers check CheckRoom(true) first only on the guest exit
                // path.
                if (nodeDataPRM1280.lobby.Find(data => data.guid == SingletonMonoBehaviour<UserData>.Instance.UserID).is_host == 1)
                {
                    // 自身が解散させた場合
                    ModalControl(false, PopupType.RoomDissolutionConfirm);
                    SettingAcceptance(DisplayType.None, PopupType.RoomDissolutionReport);
                }
                else
                {
                    ModalControl(false, PopupType.RoomExitConfirm);
                }
                ConnectAcd1110();
            }

            // The reconnect flag is cleared on every leave, voluntary or forced.
            SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// Result 12 leaves the room and shows the dissolution report. Other answers go through
    /// ConnectPrmCommon; unless the result is 14, the back button then follows this player's lobby
    /// status before the end action runs.
    /// </summary>
    private void ConnectPrm1240(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1240>(ConnectionCode.prm1240, delegate (NodeDataPRM1240 Success)
        {
            // Result 12 is treated as the room being dissolved: the player leaves and sees the
            // dissolution report.
            if (Success.result == 12)
            {
                ConnectPrm1230(true, () =>
                {
                    SettingAcceptance(DisplayType.None, PopupType.RoomDissolutionReport);
                    ConnectAcd1110();
                });
            }
            else
            {
                ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

                if (nodeDataPRM1280.result == 14)
                {
                    if (someConnectEndAction != null)
                    {
                        someConnectEndAction();
                    }
                }
                else
                {
                    // The back button is disabled while this player's status is 1 and enabled
                    // otherwise; the lookup throws if the player is missing from lobby.
                    btnBack.interactable = Success.lobby.Find(data => data.guid == SingletonMonoBehaviour<UserData>.Instance.UserID).status != 1 ? true : false;

                    if (someConnectEndAction != null)
                    {
                        someConnectEndAction();
                    }
                }
            }
        });
    }

    /// <summary>
    /// Sends the selected message. The room state is applied, the message popup closed and the lock
    /// released, whatever ConnectPrmCommon decided.
    /// </summary>
    private void ConnectPrm1250(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1250>(ConnectionCode.prm1250, delegate (NodeDataPRM1250 Success)
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            ModalControl(false, PopupType.MessageSelect);

            flagBtnEventRun = false;

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// Fetches room data before the deck popup. The popup opens as ConnectPrmCommon's success
    /// action, which runs only when the room is still open and this player is listed.
    /// </summary>
    private void ConnectPrm1260(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1260>(ConnectionCode.prm1260, delegate (NodeDataPRM1260 Success)
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby, delegate ()
            {
                SettingAcceptance(DisplayType.None, PopupType.DeckSelect);
            });

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// Sets the chosen deck. After the room state is applied, the deck becomes the current deck,
    /// the popup closes and the lock is released.
    /// </summary>
    private void ConnectPrm1262(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1262>(ConnectionCode.prm1262, delegate (NodeDataPRM1262 Success)
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = selectDeckdata.deck_id;

            ModalControl(false, PopupType.DeckSelect);

            flagBtnEventRun = false;

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// Closes the deck popup once prm1264 answers, applies the room state and releases the lock.
    /// </summary>
    private void ConnectPrm1264(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1264>(ConnectionCode.prm1264, delegate (NodeDataPRM1264 Success)
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            ModalControl(false, PopupType.DeckSelect);

            flagBtnEventRun = false;

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// Expels the other lobby member. Apart from result 14, the owner sees the expel report and the
    /// end action runs.
    /// </summary>
    private void ConnectPrm1270(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1270>(ConnectionCode.prm1270, delegate (NodeDataPRM1270 Success)
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            // Result 14 means the expel did not finish: only the confirm closes, with no report.
            if (Success.result == 14)
            {
                ModalControl(false, PopupType.RoomExpelConfirm);
                flagBtnEventRun = false;
            }
            else
            {
                ModalControl(false, PopupType.RoomExpelConfirm);
                SettingAcceptance(DisplayType.None, PopupType.RoomExpelReportForOwner);

                if (someConnectEndAction != null)
                {
                    someConnectEndAction();
                }
            }
        });
    }

    /// <summary>
    /// Used by the room poll and by the confirm handlers. Their end actions run after
    /// ConnectPrmCommon has applied the answer, so they read the updated room state.
    /// </summary>
    private void ConnectPrm1280(Action someConnectEndAction = null)
    {
        ConnectAcceptance<NodeDataPRM1280>(ConnectionCode.prm1280, delegate (NodeDataPRM1280 Success)
        {
            ConnectPrmCommon(Success.result, Success.is_start, Success.room_num, Success.lobby);

            if (someConnectEndAction != null)
            {
                someConnectEndAction();
            }
        });
    }

    /// <summary>
    /// Applies any room response to the shared room state and then moves on. In order: started, go
    /// to battle; 14, poll again right away; 11 or 12, the room is gone; the player no longer in
    /// the lobby, expelled; otherwise refresh the room and keep polling. Every branch except the
    /// last stops the room poll first.
    /// </summary>
    private void ConnectPrmCommon(int someResult, int someIsStart, int someRoomNum, List<PRMLobby> someLobbydata, Action someSuccessAction = null, Action<Action> someExpelAction = null)
    {
        // The lobby list from the answer is stored as the same list object, and the checks below
        // read it.
        nodeDataPRM1280.result = someResult;
        nodeDataPRM1280.is_start = someIsStart;
        nodeDataPRM1280.room_num = someRoomNum;
        nodeDataPRM1280.lobby = someLobbydata;

        // Start wins over every other result and sets the battle type to private before the socket
        // branch, which relies on it.
        if (nodeDataPRM1280.is_start == 1)
        {
            Prm1280CheckSetting(FlagState.Stop);

            btnBack.interactable = false;

            // The room view is redrawn with the start state, which also sets the opponent icon
            // from the lobby.
            RoomDisplayViewUpdate();

            SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype = BattleType.PRIVATE;

            if (!flagSocketConnectComplete)
            {
                flagSocketConnectComplete = true;

                SocketConnectCompleteBranchPoint();
            }
        }
        else if (nodeDataPRM1280.result == 14)
        {
            // The next poll goes out on the following frame.
            Prm1280CheckSetting(FlagState.Run, true);
        }
        else if (nodeDataPRM1280.result == 11)
        {
            Prm1280CheckSetting(FlagState.Stop);

            // Passing true skips ConnectPrm1230's own popup choice; the end action shows the
            // dissolution report and reloads the top data.
            ConnectPrm1230(true, () =>
            {
                SettingAcceptance(DisplayType.None, PopupType.RoomDissolutionReport);
                ConnectAcd1110();
            });
        }
        else if (nodeDataPRM1280.result == 12)
        {
            Prm1280CheckSetting(FlagState.Stop);

            if (someExpelAction != null)
            {
                // someExpelAction, if given, wraps the leave so the caller can run its own step
                // first; no caller shown here passes one.
                someExpelAction(() =>
                {
                    ConnectPrm1230(true, () =>
                    {
                        SettingAcceptance(DisplayType.None, PopupType.RoomDissolutionReport);
                        ConnectAcd1110();
                    });
                });
            }
            else
            {
                ConnectPrm1230(true, () =>
                {
                    SettingAcceptance(DisplayType.None, PopupType.RoomDissolutionReport);
                    ConnectAcd1110();
                });
            }
        }
        else if (!CheckRoom(true))
        {
            Prm1280CheckSetting(FlagState.Stop);

            if (someExpelAction != null)
            {
                someExpelAction(() =>
                {
                    ConnectPrm1230(true, () =>
                    {
                        SettingAcceptance(DisplayType.None, PopupType.RoomExpelReportForGuest);
                        ConnectAcd1110();
                    });
                });
            }
            else
            {
                ConnectPrm1230(true, () =>
                {
                    SettingAcceptance(DisplayType.None, PopupType.RoomExpelReportForGuest);
                    ConnectAcd1110();
                });
            }
        }
        else
        {
            // Normal answer: the room view is refreshed, and the success action, such as opening
            // the deck popup, runs before polling restarts.
            RoomDisplayViewUpdate();

            if (someSuccessAction != null)
            {
                someSuccessAction();
            }

            // Polling resumes with a full 4 second wait after each normal response.
            Prm1280CheckSetting(FlagState.Run);
        }
    }

    #endregion

    #region: Others Method

    /// <summary>
    /// Fills the room view from the shared room state and the message list. Once the match has
    /// started, the opponent icon comes from the first lobby member who is not this player, if
    /// there is one.
    /// </summary>
    private void RoomDisplayViewUpdate()
    {
        var arcadeVer2Room = displayObjectList[(int)DisplayType.Room].GetComponent<ArcadeVer2Room>();
        arcadeVer2Room.ViewSetting(nodeDataPRM1280, messageList);

        if (nodeDataPRM1280.is_start == 1)
        {
            if (nodeDataPRM1280.lobby.Find(data => data.guid != SingletonMonoBehaviour<UserData>.Instance.UserID) != null)
            {
                int jobId = nodeDataPRM1280.lobby.Find(data => data.guid != SingletonMonoBehaviour<UserData>.Instance.UserID).job_id;
                SetCharaSprite(ref arcadeVer2Room.imgOpponentCharaIcon, 5, jobId);
            }
        }
    }

    /// <summary>
    /// Clears the keypad text and redraws it from inputRoomId.
    /// </summary>
    private void RoomIdInputDisplayViewUpdate()
    {
        var arcadeVer2RoomIDInput = displayObjectList[(int)DisplayType.RoomIDInput].GetComponent<ArcadeVer2RoomIDInput>();

        arcadeVer2RoomIDInput.ResetText();
        arcadeVer2RoomIDInput.ViewSetting(inputRoomId);
    }

    /// <summary>
    /// Rebuilds the deck list in the open deck popup and sets a face icon on each entry from its
    /// deck's job id. GetModalObject returns null when the popup is not open, and the GetComponent
    /// call then throws.
    /// </summary>
    private void DeckSelectPopupViewUpdate(bool someType, bool someInit)
    {
        var arcadeVer2DeckSelectPopup = GetModalObject(PopupType.DeckSelect).GetComponent<ArcadeVer2DeckSelectPopup>();

        // A tab switch to the deck type already shown does nothing; the first open always builds
        // the list.
        if (!someInit)
        {
            if (arcadeVer2DeckSelectPopup.viewDeckType == someType)
            {
                return;
            }
            arcadeVer2DeckSelectPopup.viewDeckType = someType;
        }

        // Picking a deck inside the list sends prm1262 directly, without ButtonEventAcceptance and
        // without taking the lock.
        arcadeVer2DeckSelectPopup.ViewSetting("使用デッキ選択", someInit,
        (UserDeckData selectDeckData) =>
        {
            selectDeckdata = selectDeckData;

            ConnectPrm1262();
        });

        foreach (var scrollItemList in arcadeVer2DeckSelectPopup.scrollItemList)
        {
            var arcadeVer2DeckSelectPopupScrollItem = scrollItemList.GetComponent<ArcadeVer2DeckSelectPopupScrollItem>();
            SetCharaSprite(ref arcadeVer2DeckSelectPopupScrollItem.imgDeckSelect, 5, arcadeVer2DeckSelectPopupScrollItem.userDeckData.job_id);
        }
    }

    /// <summary>
    /// someType true loads the top-player list (rep1130) and false the player's own list (rep1110).
    /// The tab is recorded on the popup before the request; the list, icons, lock release and
    /// replayType update all happen in the answer.
    /// </summary>
    private void ReplaySelectPopupViewUpdate(bool someType, bool someInit)
    {
        var arcadeVer2ReplaySelectPopup = GetModalObject(PopupType.ReplaySelect).GetComponent<ArcadeVer2ReplaySelectPopup>();
        // Switching to the tab already shown does nothing except release the lock.
        if (!someInit && (arcadeVer2ReplaySelectPopup.viewType == someType))
        {
            flagBtnEventRun = false;
            return;
        }
        arcadeVer2ReplaySelectPopup.viewType = someType;

        // Counter shared by the icon loop of whichever branch runs; it walks the replay list in
        // step with the scroll items.
        int listNumber = 0;
        if (arcadeVer2ReplaySelectPopup.viewType == true)
        {
            ConnectRep1130(() =>
            {
                string viewTitle = "リプレイ";
                int viewResult = 14;
                List<RepReplayList> viewReplayList = new List<RepReplayList>();
                // With no grade groups, the list is left empty and the result falls back to 14;
                // otherwise only the first grade group's replays are shown.
                if (nodeDataReplayAllData.nodeDataREP1130.grade_list.Count != 0)
                {
                    viewReplayList = nodeDataReplayAllData.nodeDataREP1130.grade_list[0].replay_list;
                    viewResult = nodeDataReplayAllData.nodeDataREP1130.result;
                }

                arcadeVer2ReplaySelectPopup.ViewSetting(viewTitle, viewResult, viewReplayList,
                delegate (int selectReplayNumber)
                {
                    ButtonEventAcceptance(ButtonType.ReplaySelect_Select, selectReplayNumber);
                },
                delegate (string userCode)
                {
                    ButtonEventAcceptance(ButtonType.ReplaySelect_Profile, userCode);
                }
                );

                foreach (var scrollItemList in arcadeVer2ReplaySelectPopup.scrollItemList)
                {
                    var arcadeVer2ReplaySelectPopupScrollItem = scrollItemList.GetComponent<ArcadeVer2ReplaySelectPopupScrollItem>();
                    // Icons are paired with replays by position, so scrollItemList must be in the
                    // same order as viewReplayList and no longer than it.
                    RepReplayList replay = viewReplayList[listNumber];
                    // The first icon shows the first player of the home group, and the second the
                    // first player of any other group.
                    RepGroupList playerGroup1 = replay.group_list.Find(data => data.group == replay.home_group);
                    RepGroupList playerGroup2 = replay.group_list.Find(data => data.group != replay.home_group);

                    SetCharaSprite(ref arcadeVer2ReplaySelectPopupScrollItem.imgPlayer1Icon, 5, playerGroup1.player_list[0].job_id);
                    SetCharaSprite(ref arcadeVer2ReplaySelectPopupScrollItem.imgPlayer2Icon, 5, playerGroup2.player_list[0].job_id);

                    listNumber++;
                }
                flagBtnEventRun = false;
                // replayType is set only after the data arrives, so a selection made before then
                // reads the list of the previous tab.
                replayType = ReplayType.Others;
            }
            );
        }
        else
        {
            ConnectRep1110(() =>
            {
                string viewTitle = "リプレイ";
                List<RepReplayList> viewReplayList = nodeDataReplayAllData.nodeDataREP1110.replay_list;

                arcadeVer2ReplaySelectPopup.ViewSetting(viewTitle, nodeDataReplayAllData.nodeDataREP1110.result, viewReplayList,
                delegate (int selectReplayNumber)
                {
                    ButtonEventAcceptance(ButtonType.ReplaySelect_Select, selectReplayNumber);
                },
                delegate (string userCode)
                {
                    ButtonEventAcceptance(ButtonType.ReplaySelect_Profile, userCode);
                }
                );

                foreach (var scrollItemList in arcadeVer2ReplaySelectPopup.scrollItemList)
                {
                    var arcadeVer2ReplaySelectPopupScrollItem = scrollItemList.GetComponent<ArcadeVer2ReplaySelectPopupScrollItem>();

                    RepReplayList replay = viewReplayList[listNumber];
                    RepGroupList playerGroup1 = replay.group_list.Find(data => data.group == replay.home_group);
                    RepGroupList playerGroup2 = replay.group_list.Find(data => data.group != replay.home_group);

                    SetCharaSprite(ref arcadeVer2ReplaySelectPopupScrollItem.imgPlayer1Icon, 5, playerGroup1.player_list[0].job_id);
                    SetCharaSprite(ref arcadeVer2ReplaySelectPopupScrollItem.imgPlayer2Icon, 5, playerGroup2.player_list[0].job_id);

                    listNumber++;
                }
                flagBtnEventRun = false;
                replayType = ReplayType.Myself;
            }
            );
        }
    }

    private int GetInputRoomNumber()
    {
        // Builds the room number from the entered digits, most significant first: digits
        // [0,4,2,1,3,7] give 42137, so a leading zero is dropped and the value is not the same as
        // the typed text.
        int roomNumberResult = 0;

        int multiple = 1;
        var inputRoomIdReverse = new List<int>(inputRoomId);

        // Reverses a copy so the last digit typed is multiplied by 1, the one before it by 10, and
        // so on; the copy leaves inputRoomId untouched for the display.
        inputRoomIdReverse.Reverse();
        foreach (var eachNumber in inputRoomIdReverse)
        {
            roomNumberResult += eachNumber * multiple;
            multiple *= 10;
        }

        return roomNumberResult;
    }

    /// <summary>
    /// Several popups share one prefab slot: 0 one-button notices, 1 two-button confirms, 2
    /// messages, 3 deck select, 4 replay select.
    /// </summary>
    private int GetPopupListNumber(PopupType somePopupType)
    {
        // Types not listed fall back to slot 0 after a warning.
        int popuoListNumber = 0;

        switch (somePopupType)
        {
            case PopupType.RoomMatchErrorReport:
                popuoListNumber = 0;
                break;
            case PopupType.RoomMatchNoVacancy:
                popuoListNumber = 0;
                break;
            case PopupType.RoomExitConfirm:
                popuoListNumber = 1;
                break;
            case PopupType.RoomDissolutionConfirm:
                popuoListNumber = 1;
                break;
            case PopupType.RoomDissolutionReport:
                popuoListNumber = 0;
                break;
            case PopupType.RoomExpelConfirm:
                popuoListNumber = 1;
                break;
            case PopupType.RoomExpelReportForOwner:
                popuoListNumber = 0;
                break;
            case PopupType.RoomExpelReportForGuest:
                popuoListNumber = 0;
                break;
            case PopupType.MessageSelect:
                popuoListNumber = 2;
                break;
            case PopupType.DeckSelect:
                popuoListNumber = 3;
                break;
            case PopupType.RoomCreateFailure:
                popuoListNumber = 0;
                break;
            case PopupType.ReplaySelect:
                popuoListNumber = 4;
                break;

            default:
                Debug.LogWarning("ArcadeVer2Manager ： PopupTypeConvertListNumber ： " + somePopupType + " ： Switch Case Not Found!!");
                break;
        }

        return popuoListNumber;
    }

    /// <summary>
    /// Same slots as the PopupType version, keyed by each popup's close or OK button; unlisted
    /// buttons fall back to slot 0.
    /// </summary>
    private int GetPopupListNumber(ButtonType someButtonType)
    {
        int popuoListNumber = 0;

        switch (someButtonType)
        {
            case ButtonType.RoomMatchErrorReport_OK:
                popuoListNumber = 0;
                break;
            case ButtonType.RoomMatchNoVacancy_OK:
                popuoListNumber = 0;
                break;
            case ButtonType.RoomExitConfirm_Cancel:
                popuoListNumber = 1;
                break;
            case ButtonType.RoomDissolutionConfirm_Cancel:
                popuoListNumber = 1;
                break;
            case ButtonType.RoomDissolutionReport_OK:
                popuoListNumber = 0;
                break;
            case ButtonType.RoomExpelConfirm_Cancel:
                popuoListNumber = 1;
                break;
            case ButtonType.RoomExpelReportForOwner_OK:
                popuoListNumber = 0;
                break;
            case ButtonType.RoomExpelReportForGuest_OK:
                popuoListNumber = 0;
                break;
            case ButtonType.MessageSelect_Close:
                popuoListNumber = 2;
                break;
            case ButtonType.DeckSelect_Close:
                popuoListNumber = 3;
                break;
            case ButtonType.RoomCreateFailure_OK:
                popuoListNumber = 0;
                break;
            case ButtonType.ReplaySelect_Close:
                popuoListNumber = 4;
                break;
            default:
                Debug.LogWarning("ArcadeVer2Manager ： PopupTypeConvertListNumber ： " + someButtonType + " ： Switch Case Not Found!!");
                break;
        }

        return popuoListNumber;
    }

    /// <summary>
    /// Job ids share a face icon per tens digit, so 11-13 all use the 11 icon; unknown ids leave
    /// the image unchanged.
    /// </summary>
    private void SetCharaSprite(ref Image someImage, int someSpriteType, int someJobId)
    {
        switch (someJobId)
        {
            case 11:
            case 12:
            case 13:
                // Face sprites are loaded by name from the "job" asset bundle.
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico11");
                break;

            case 21:
            case 22:
            case 23:
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico21");
                break;

            case 31:
            case 32:
            case 33:
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico31");
                break;

            case 41:
            case 42:
            case 43:
                someImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico41");
                break;

            default:
                Debug.Log("ArcadeVer2Manager ： SetCharaSprite ： " + someJobId + " ： Switch Case Not Found!!");
                break;
        }
    }

    /// <summary>
    /// The icon is looked up by item type and id in ItemDataManager.
    /// </summary>
    private void SetItemSprite(ref Image someImage, string someItemType, int someItemID, int someStatus)
    {
        someImage.sprite = SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage(someItemType, someItemID);
    }

    /// <summary>
    /// With a display type it shows that display; with None it hides the current one, if any.
    /// </summary>
    private void DisplayControlBase(DisplayType someDisplayType = DisplayType.None, Action someBeforeAction = null, Action someAfterAction = null)
    {
        if (someBeforeAction != null)
        {
            someBeforeAction();
        }

        bool displayFlag = someDisplayType == DisplayType.None ? false : true;

        if (displayFlag)
        {
            displayObjectList[(int)someDisplayType].SetActive(true);
        }
        else if (nowDisplayType != DisplayType.None)
        {
            // Example: with nowDisplayType Ranking, DisplayControlBase() hides
            // displayObjectList[1]; with None it hides nothing.
            displayObjectList[(int)nowDisplayType].SetActive(false);
        }

        if (someAfterAction != null)
        {
            someAfterAction();
        }
    }

    /// <summary>
    /// For a real target the old display is hidden inside the setup callback, so the hide always
    /// happens right before the new one is built.
    /// </summary>
    private void DisplayControlTransition(DisplayType someDisplayType)
    {
        if (someDisplayType != DisplayType.None)
        {
            SettingAcceptance(someDisplayType, PopupType.None, delegate ()
            {
                DisplayControlBase();
            });
        }
        else
        {
            DisplayControlBase(DisplayType.None, null, delegate ()
            {
                SettingAcceptance(someDisplayType);
            });
        }
    }

    /// <summary>
    /// At most one modal per PopupType: a second open hits the duplicate key in Add and only logs a
    /// warning, and closing one that is not open only logs.
    /// </summary>
    private void ModalControl(bool someOpenOrClose, PopupType somePopupType)
    {
        int popuoListNumber = GetPopupListNumber(somePopupType);

        if (someOpenOrClose)
        {
            try
            {
                // The modal is built from the prefab slot for this type, using the named
                // background, body and close-button objects inside it.
                createModalList.Add(somePopupType, ModalWindow.ModalObject(popupObjectList[popuoListNumber], "Modal BG", "Modal Main", "Btn Close",
                delegate ()
                {
                    // The modal's own close button removes it from the list and releases the
                    // button lock.
                    ModalControl(false, somePopupType);
                    flagBtnEventRun = false;
                }));
            }
            catch (Exception)
            {
                Debug.LogWarning("ArenaSceneManager : ModalControl : " + somePopupType + " : Open : There Is Data Of Same Key!!");
            }
        }
        else
        {
            if (createModalList.ContainsKey(somePopupType))
            {
                ModalWindow.SetClose(createModalList[somePopupType]);
                createModalList.Remove(somePopupType);
            }
            else
            {
                Debug.LogWarning("ArenaSceneManager : ModalControl : " + somePopupType + " : Close : There Is Data Not Found!!");
            }
        }
    }

    /// <summary>
    /// Returns null, after a warning, when the popup is not open.
    /// </summary>
    private GameObject GetModalObject(PopupType somePopupType)
    {
        if (!createModalList.ContainsKey(somePopupType))
        {
            Debug.LogWarning("ArenaSceneManager : GetModalObject : " + somePopupType + " : There Is Data Not Found!!");
            return null;
        }

        return createModalList[somePopupType];
    }
    /// <summary>
    /// Returns default(T), null for component types, when the popup is not open or lacks the
    /// component. Callers that use the result at once throw in that case.
    /// </summary>
    private T GetModalScript<T>(PopupType somePopupType)
    {
        if (!createModalList.ContainsKey(somePopupType))
        {
            Debug.LogWarning("ArenaSceneManager : GetModalScript : " + somePopupType + " : There Is Data Not Found!!");
            return default(T);
        }
        if (createModalList[somePopupType].GetComponent<T>() == null)
        {
            Debug.LogWarning("ArenaSceneManager : GetModalScript : " + somePopupType + " : There Is Type Not Attach!!");
            return default(T);
        }

        return createModalList[somePopupType].GetComponent<T>();
    }

    /// <summary>
    /// Each of the three scene exits closes every tracked modal and clears the reconnect flag
    /// before loading the next scene.
    /// </summary>
    private void GotoTitleScene()
    {
        if (createModalList.Count != 0)
        {
            // The keys are copied with ToList because ModalControl removes entries from the
            // dictionary during the loop.
            foreach (var tModal in createModalList.Keys.ToList())
            {
                ModalControl(false, tModal);
            }
        }

        SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true, false);
    }

    private void GotoMainScene()
    {
        if (createModalList.Count != 0)
        {
            foreach (var tModal in createModalList.Keys.ToList())
            {
                ModalControl(false, tModal);
            }
        }

        SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true, false);
    }

    private void GotoBattleScene()
    {
        if (createModalList.Count != 0)
        {
            foreach (var tModal in createModalList.Keys.ToList())
            {
                ModalControl(false, tModal);
            }
        }

        SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = false;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.BATTLE, true, false);
    }

    /// <summary>
    /// true checks that this player is in the lobby, false that someone else is; a null lobby
    /// throws inside Find and is caught, so the result is false.
    /// </summary>
    private bool CheckRoom(bool someCheckTarget)
    {
        bool resultCheck;
        if (someCheckTarget)
        {
            try
            {
                resultCheck = nodeDataPRM1280.lobby.Find(data => data.guid == SingletonMonoBehaviour<UserData>.Instance.UserID) == null ? false : true;
            }
            catch (Exception forSelfError)
            {
                Debug.Log("ArenaSceneManager : CheckGuest : Myself : result False : error code = " + forSelfError.Message);
                return false;
            }
        }
        else
        {
            try
            {
                resultCheck = nodeDataPRM1280.lobby.Find(data => data.guid != SingletonMonoBehaviour<UserData>.Instance.UserID) == null ? false : true;
            }
            catch (Exception forOpponentError)
            {
                Debug.Log("ArenaSceneManager : CheckGuest : Opponent : result False : error code = " + forOpponentError.Message);
                return false;
            }
        }

        return resultCheck;
    }

    /// <summary>
    /// True when any of the six battle reward lists has entries; the lists are filled with empty
    /// ones after the AI battle response, so none of them is null on that path.
    /// </summary>
    private bool CheckReward()
    {
        if (nodeDataMBT1240.reward.j_reward.Count == 0 &&
            nodeDataMBT1240.reward.w_reward.Count == 0 &&
            nodeDataMBT1240.reward.s_reward.Count == 0 &&
            nodeDataMBT1240.reward.p_reward.Count == 0 &&
            nodeDataMBT1240.reward.g_reward.Count == 0 &&
            nodeDataMBT1240.reward.dw_reward.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Destroy takes effect at frame end, so old children are still under the parent for the rest
    /// of this frame.
    /// </summary>
    private void DestroyChildObject(GameObject someParent)
    {
        foreach (Transform eachChild in someParent.transform)
        {
            Destroy(eachChild.gameObject);
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled game time, so the 2- and 3-second delays stretch if the time
    /// scale is lowered.
    /// </summary>
    private IEnumerator DelayMethod(float someWaitTime, Action action)
    {
        yield return new WaitForSeconds(someWaitTime);
        action();
    }

    /// <summary>
    /// Runs the action after the current frame has finished rendering.
    /// </summary>
    private IEnumerator DelayMethod(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    /// <summary>
    /// Moves a flag forward only: it is set only when the new state is later in order than the
    /// current one, and the same or an earlier state only runs the matching callback.
    /// </summary>
    private void FlagAdvanceSetting(ref FlagState someTargetFlag, FlagState someSetFlagState, Action someSuccessAction = null, Action someSameAction = null, Action someFailureAction = null)
    {
        if (someTargetFlag < someSetFlagState)
        {
            someTargetFlag = someSetFlagState;

            if (someSuccessAction != null)
            {
                someSuccessAction();
            }
        }
        else if (someTargetFlag == someSetFlagState)
        {
            if (someSameAction != null)
            {
                someSameAction();
            }
        }
        else
        {
            if (someFailureAction != null)
            {
                someFailureAction();
            }
        }
    }
    /// <summary>
    /// Plain assignment, used wherever a state must change whatever its current value.
    /// </summary>
    private void FlagDirectSetting(ref FlagState someTargetFlag, FlagState someSetFlagState)
    {
        someTargetFlag = someSetFlagState;
    }

    /// <summary>
    /// Remembers the name so EffectEnd can end this effect without being told which one.
    /// </summary>
    private void EffectStart(string someEffectName, Vector3 somePosition, bool someLoopFlag = false)
    {
        effectName = someEffectName;
        effectObject = EffectController.Instance.PlayAnimations(effectName, somePosition, someLoopFlag);
    }
    /// <summary>
    /// An empty name ends the effect last started with EffectStart.
    /// </summary>
    private void EffectEnd(string someEffectName = "")
    {
        EffectController.Instance.DestroyEffect(someEffectName == string.Empty ? effectName : someEffectName);
    }

    #endregion
}
