/*
 * Plays a card battle from a stream of numbered act dictionaries and turns the local player's taps
 * into inputs. Acts arrive from the socket report, the mbt1270 gap request, the rebuild request,
 * the replay feed or the local BattleInstance, and all pass through ActManagerAdd into the static
 * oActList. ActManagerRun repeatedly calls CheckActList to order the list and find gaps, then
 * GetNextAct to pick an act that may start. It applies that act to the BattlePlayer and BattleCard
 * model at once and starts an Act coroutine for its animation; the coroutine removes the act from
 * PlayActList and oActList when done. Inputs go through ActManagerInput, and actInputDic pairs
 * each input's response with the server's later accept or reject report so a rejected input's
 * reserved UI can be undone.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// The canvases call back into the IAction methods below through the three UI interfaces. Every
/// input method checks selectMode, isReplay and isBattleSkip first, so taps made during a
/// selection, a replay or skip mode are ignored.
/// </summary>
public class BattleMain : SceneRoot, IBattleCardUI, IBattleHandCardUI, IBattleSPUI
{
    /// <summary>
    /// Set at the top of Start and cleared just before the scene is left. ActCard,
    /// GetSelectSkillTargets and isAreaSelectSP read the players and the field canvas through it,
    /// so they only work while this scene is live.
    /// </summary>
    private static BattleMain _instance;
    public static BattleMain Instance {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// The three canvases are set in the inspector. SetUp calls Initialize on each of them before
    /// any player is registered through SetPlayer, and the act coroutines use them to play every
    /// animation.
    /// </summary>
    [SerializeField] private BattleHandCardsCanvas battleHandCardsCanvas = null;
    public BattleHandCardsCanvas BattleHandCardsCanvas{
        get{
            return this.battleHandCardsCanvas;
        }
    }

    [SerializeField] private BattleFieldCanvas battleFieldCanvas = null;
    public BattleFieldCanvas BattleFieldCanvas {
        get {
            return this.battleFieldCanvas;
        }
    }

    [SerializeField] private BattleUICanvas battleUICanvas = null;
    public BattleUICanvas BattleUICanvas{
        get{
            return this.battleUICanvas;
        }
    }

    /// <summary>
    /// Shows the remaining battle time. SetUp starts it at the node data's "time", ActTurnStart
    /// only ever lowers it, and ActBattleEnd sets it to 0 when the battle ends by time up.
    /// </summary>
    [SerializeField] private BattleTimeUI battleTimeUI = null;

    /// <summary>
    /// The camera, parent and prefab are used only by the opening sequence in ActManagerRun. A copy
    /// of the prefab is made under the parent for the sequence, and the parent's children are
    /// destroyed when it ends.
    /// </summary>
    [SerializeField] private Camera hinokoCamera = null;
    [SerializeField] private Transform hinokoParent = null;
    [SerializeField] private GameObject hinoko = null;

    //Observer stuff
    private BattleObserver battleScript;

    //フラグ
    private bool isDebugMode;
    /// <summary>
    /// Set in Awake when the scene opens without a UserData object. Start then loads asset bundles
    /// locally, and at battle end the scene stays open instead of moving on.
    /// </summary>
    private bool isUnitTest;
    /// <summary>
    /// SceneStart polls this flag, so the scene transition finishes only once SetUp has run or
    /// cancelBattleCoroutine has given up on the battle.
    /// </summary>
    private bool isSetUp;
    /// <summary>
    /// Stays false until the opening sequence in ActManagerRun ends. No act is picked before then,
    /// and IActionPlayerTap refuses to open the stamp UI while it is false.
    /// </summary>
    private bool isBattleStart;
    /// <summary>
    /// Set for the tutorial, VSCPU, AIPLAYER and AIARCADE modes. It picks the NPC variants of the
    /// start and result voices and blocks stamps.
    /// </summary>
    private bool isQuest;
    /// <summary>
    /// While set, ActManagerRun and ReplayActRun only yield, and BattleWait.isPause follows it.
    /// Only IActionBattleStop changes it.
    /// </summary>
    private bool isBattleStop;
    private bool isReplay;
    private bool isReplayQuit;
    /// <summary>
    /// Set when the battle runs on the local BattleInstance. ActManagerRun then steps that
    /// simulation once per frame, and ActManagerInput sends inputs to it instead of the network.
    /// </summary>
    private bool isBattleInstance;
    /// <summary>
    /// Set by ActBattleEnd after all result effects. ActManagerRun leaves the scene once this is
    /// set and the act queue is empty.
    /// </summary>
    private bool isBattleEndAct;
    /// <summary>
    /// Turned on when playback falls more than 10 turns behind. The act coroutines pass it to the
    /// view methods, and all input checks refuse while it is set. An empty queue or a b_end act
    /// clears it again.
    /// </summary>
    private bool isBattleSkip;
    /// <summary>
    /// Set through IActionReplaySpeed. ActManagerRun uses it only during a replay and only when it
    /// is above 1.
    /// </summary>
    private float replaySpeed;

    //アクション管理
    private int battleActNum;
    /// <summary>
    /// The node data's "time". A turn start subtracts its "turn" value from this to get the time
    /// shown on the clock.
    /// </summary>
    private int battleStartTime;
    /// <summary>
    /// 0 for a draw, 1 for a win and 2 for a loss, taken from the b_end act. It is stored in
    /// UserData when the scene is left, raised by 10 in multi battles.
    /// </summary>
    private int winNum;

    /// <summary>
    /// Holds 2 until SetUp counts the pc_status and npc_status entries. SetUp sizes battlePlayers
    /// with it, and GetActTimeCount divides by it.
    /// </summary>
    private int PlayerNumber = 2; 

    /// <summary>
    /// Both come from the node data in SetUp. The background is applied to the field canvas at
    /// once, and the music starts after the opening sequence.
    /// </summary>
    private string battleBGI;
    private string battleBGM;
    /// <summary>
    /// Reset to false in SetUp, and set to true when a sudden death act concerns the local player.
    /// </summary>
    private bool additionalTime;

    /// <summary>
    /// Keyed by the input number the server returns. An entry holds either the cancel action, when
    /// the response arrived first, or a cancel mark, when a rejection report arrived first. The
    /// entry is removed once both sides have been seen.
    /// </summary>
    private Dictionary<int, ActInput> actInputDic;

    //カード選択
    private BattleFieldCanvas.SELECT_MODE selectMode;
    /// <summary>
    /// Recomputes the targets each time it is called, so RefreshActive sees the current board
    /// during a PUT_SKILL or SP_SKILL selection rather than a list taken when the selection began.
    /// </summary>
    private Func<List<BattleCard>> funcGetTargets;
    private bool isRefreshActiveSPSelectTargets;
    /// <summary>
    /// Holds the card and position between IActionPutCard, which enters PUT_SKILL mode, and
    /// IActionSelect, which sends the put once a target is chosen or returns the card to the hand.
    /// </summary>
    private BattleCard selectPutCard;
    private int selectPutCardPos;

    //プレイヤー
    private BattlePlayer[] battlePlayers;

    /// <summary>
    /// Grows by 0.25 with each attack started and goes back to 0 when the queue empties. Three
    /// attacks released together therefore start after 0, 0.25 and 0.5 seconds.
    /// </summary>
    private float attackDelay;

    /// <summary>
    /// Static so that the static ActManagerAdd can be called from network callbacks. PlayActList
    /// holds the same dictionary objects as oActList for the acts whose coroutine is running.
    /// ActManagerStart creates both lists anew.
    /// </summary>
    private static List<Dictionary<string, object>> oActList;       //全アクションリスト
    private static List<Dictionary<string, object>> PlayActList;    //再生されたリスト

    /// <summary>
    /// Holds the running ActManagerRun enumerator that ActManagerStart started.
    /// </summary>
    private IEnumerator coroutine;

    /// <summary>
    /// True while an mbt1270 request for missing acts is in flight. MBT1270Done sets it and its
    /// response clears it.
    /// </summary>
    private bool IsConnectMBT1270 = false;

    public ReConnectMode Reconnectmode = ReConnectMode.NORMAL;
    /// <summary>
    /// Filled by SetReplayActArray from the replay response. ReplayActRun feeds it into the act
    /// queue in chunks, removing each chunk once it has been added.
    /// </summary>
    private List<Dictionary<string,object>> replayActList;
    /// <summary>
    /// The tweens that IActionBattleStop paused, kept so the same tweens, and only they, are
    /// resumed.
    /// </summary>
    private List<AbstractGoTween> stopTweenList;
    /// <summary>
    /// Set to true in MBT1260Done when a battle is rebuilt with mode 12 or 22, and to false for the
    /// arcade and friend modes. It shifts the stored result by 10.
    /// </summary>
    private bool _IsMulti = false;
    /// <summary>
    /// The last input dictionary handed to MBT1220Done, compared by reference to stop the same
    /// object from being sent again.
    /// </summary>
    private Dictionary<string, object> _DicOR;

    /// <summary>
    /// One entry per input number in actInputDic. Either cancelAction is set, by the response
    /// callback, or isCancel is set, by a rejection report that came before the response.
    /// </summary>
    private class ActInput
    {
        public bool isCancel;
        public Action cancelAction;
    }

    //アクション管理
    #region "Action Manager"

    public void ActManagerStart()
    {
        // The counter starts at 0, so an act numbered 1 is the first that CheckActList can
        // release. SetUp calls this after the players and canvases exist.
        battleActNum = 0;
        oActList = new List<Dictionary<string, object>>();
        PlayActList = new List<Dictionary<string, object>>();
        // The enumerator is kept in a field, and the loop runs until the scene is left.
        coroutine = ActManagerRun();
        StartCoroutine(coroutine);
    }

    /// <summary>
    /// Counts queued turn-end acts per player. Example: 6 "t_end" entries with 2 players gives 3;
    /// integer division drops any half turn.
    /// </summary>
    private int GetActTimeCount()
    {
        // Only turn-end acts still in the list are counted. Acts leave the list when their
        // coroutine ends, so the count shrinks as playback catches up.
        int timeCount = 0;
        foreach (Dictionary<string, object> oActDic in oActList)
        {
            if (oActDic.ContainsKey("t_end"))
                timeCount++;
        }
        return timeCount / PlayerNumber;
    }

    /// <summary>
    /// Runs on every pass of ActManagerRun. It keeps oActList in number order, removes repeats and
    /// moves battleActNum up across the unbroken run of numbers. Any gaps it finds are requested
    /// from the server in one request.
    /// </summary>
    private void CheckActList()
    {
        // While a request for missing acts is in flight, the list is left alone so the same gap is
        // not requested twice.
        if (IsConnectMBT1270)
            return;
        
        // Sorts pending acts by "num" so the scan below sees them in sequence. Example:
        // battleActNum 3 with nums 2, 4, 4, 6 keeps 2, advances to 4, drops the second 4 and
        // requests 5.
        oActList.Sort(delegate (Dictionary<string, object> a, Dictionary<string, object> b) {return (int)(long)a["num"]-(int)(long)b["num"];});
        // ngNum is the last number seen; it starts at 0, which no act is expected to carry. actNum
        // follows the expected number while the list is scanned.
        bool isReq = false;
        int ngNum = 0;
        int actNum = battleActNum;
        List<object> actNumList = new List<object>();
        for (int i = 0;i < oActList.Count; i++)
        {
            Dictionary<string, object> oActDic = oActList[i];
            // Act fields are read as a boxed long and then narrowed. The act builders below box
            // their numbers as long for the same reason.
            int Num = (int)(long)oActDic["num"];
            // Sorting puts duplicates next to each other, so a number equal to the one just seen
            // is a repeat and is removed.
            if (Num == ngNum)
            {
                oActList.RemoveAt(i);
                i--;
                continue;
            }
            // Acts at or below the counter are already released and stay in the list until their
            // coroutine removes them; they are only recorded so a later duplicate of them is
            // dropped.
            if (Num <= battleActNum)
            {
                ngNum = Num;
                continue;
            }
            // The counter only advances across an unbroken run of numbers, so nothing after a gap
            // becomes playable until the gap is filled.
            if (Num == battleActNum + 1)
            {
                battleActNum++;
                actNum++;
            }
            else
            {
                // Every number between the last one seen and this one is missing and goes into the
                // request list. actNum keeps counting past the gap so a second gap is listed from
                // the right place.
                isReq = true;
                actNum++;
                for (; actNum < Num; actNum++)
                    actNumList.Add((long)actNum);
            }
            ngNum = Num;
        }
        // Every gap found in this pass goes out in one request. The in-flight flag set by
        // MBT1270Done then keeps this method from running again until the answer has been queued.
        if (isReq)
        {
            Debug.Log("<color=red> act num:" + battleActNum + "</color>");
            MBT1270Done(actNumList);
        }
    }

    /// <summary>
    /// Picks the next act to start, or null if none may start yet. Only acts numbered up to
    /// battleActNum are considered, in list order, and index counts the acts ahead of the current
    /// one.
    /// </summary>
    private Dictionary<string, object> GetNextAct()
    {
        // The result is the first act in list order that is not already playing and is allowed to
        // start next to the acts ahead of it. ActManagerRun calls this again right after starting
        // an act, so several acts can start in one frame.
        Dictionary<string, object> nextAct = null;

        // Collects the cards touched by every card act scanned so far, whether or not that act has
        // started.
        List<ActCard> actCardList = new List<ActCard>();
        int index = 0;
        int timeCount = 0;
        bool isTargetSelect = false;
        // Acts that are already playing still add their cards to actCardList, so a later act
        // touching the same card or slot waits for them.
        foreach (Dictionary<string, object> oActDic in oActList)
        {
            int Num = (int)(long)oActDic["num"];
            if (Num > battleActNum)
                break;
            
            bool isPlay = false;
            bool isThisAct = false;
            bool isTargetAttack = false;
            bool isAddCard = false;
            
            // Matched by reference, since the same dictionary is added to PlayActList when it
            // starts.
            foreach (Dictionary<string,object> playDic in PlayActList)
                if (playDic == oActDic)
                {
                    isPlay = true;
                    break;
                }
            
            // Turn starts, action ends, stamps and sudden death may start even while earlier acts
            // are still playing.
            if (oActDic.ContainsKey("t_start") == true)
            {
                isThisAct = true;
            }
            else if (oActDic.ContainsKey("a_end") == true)
            {
                isThisAct = true;
            }
            else if (oActDic.ContainsKey("t_end") == true)
            {
                // A turn end, battle end, message, sound or debug act starts only when it heads
                // the list, that is, when every earlier act has finished and been removed.
                timeCount++;
                if (index == 0)
                    isThisAct = true;
            }
            else if (oActDic.ContainsKey("b_end") == true)
            {
                if (index == 0)
                    isThisAct = true;
            }
            else if (oActDic.ContainsKey("msg") == true)
            {
                if (index == 0)
                    isThisAct = true;
            }
            else if (oActDic.ContainsKey("se") == true)
            {
                if (index == 0)
                    isThisAct = true;
            }
            else if (oActDic.ContainsKey("stamp") == true)
            {
                isThisAct = true;
            }
            else if (oActDic.ContainsKey("sudden_death") == true)
            {
                isThisAct = true;
            }
            else if (oActDic.ContainsKey("dev_trash") == true)
            {
                if (index == 0)
                    isThisAct = true;
            }
            else if (oActDic.ContainsKey("dev_draw_card") == true)
            {
                if (index == 0)
                    isThisAct = true;
            }
            else
            {
                // Card acts may run alongside earlier ones only if they share no card index and no
                // occupied battle position on the same side with any act ahead of them.
                List<ActCard> thisActCardList = new List<ActCard>();

                // playerNum stays 0 when the act carries no "player" key, and _player stays null
                // if no player has that number.
                int playerNum = 0;
                if (oActDic.ContainsKey("player"))
                    playerNum = (int)(long)oActDic["player"];
                BattlePlayer _player = null;
                foreach (BattlePlayer player in battlePlayers)
                    if (player.playerNum == playerNum)
                    {
                        _player = player;
                        break;
                    }

                Dictionary<string, object> actDic = null;
                // A put or an attack is a targeted act that an area skill ahead of it can hold
                // back. Deck damage is marked so it can be held until it leads the list.
                if (oActDic.ContainsKey("put"))
                {
                    isTargetAttack = true;
                    actDic = (Dictionary<string, object>)oActDic["put"];
                }
                else if (oActDic.ContainsKey("dd"))
                {
                    isAddCard = true;
                    actDic = (Dictionary<string, object>)oActDic["dd"];
                }
                else if (oActDic.ContainsKey("atk"))
                {
                    isTargetAttack = true;
                    actDic = (Dictionary<string, object>)oActDic["atk"];
                }
                else if (oActDic.ContainsKey("skill"))
                {
                    actDic = (Dictionary<string, object>)oActDic["skill"];
                    // A skill conflicts through the card that uses it, and its cardarray adds the
                    // affected cards below.
                    int useCardIndex = (int)(long)actDic["use_card"];
                    thisActCardList.Add(new ActCard(useCardIndex, _player));
                    int skillId = (int)(long)actDic["skill_id"];
                    Skill useSkill = new Skill(skillId);
                    // An area skill sets isTargetSelect for the rest of the scan, so any later put
                    // or attack is held back until that skill is gone from the list.
                    switch (useSkill.target)
                    {
                    case SKILL_TARGET.FRIEND_ALL:
                    case SKILL_TARGET.ENEMY_ALL:
                    case SKILL_TARGET.PLAYER_FRIEND_ALL:
                    case SKILL_TARGET.ENEMY_PLAYER_ENEMY_ALL:
                        isTargetSelect = true;
                        break;
                    }
                }
                else if (oActDic.ContainsKey("sub_skill"))
                {
                    actDic = (Dictionary<string, object>)oActDic["sub_skill"];
                }
                else if (oActDic.ContainsKey("count_skill"))
                {
                    actDic = (Dictionary<string, object>)oActDic["count_skill"];
                }
                else if (oActDic.ContainsKey("sp"))
                {
                    actDic = (Dictionary<string, object>)oActDic["sp"];
                    // A special move is tied to the player's job card, so it conflicts with
                    // anything else the job card is part of.
                    int jobCardNum = _player.jobCard.index;
                    thisActCardList.Add(new ActCard(jobCardNum, _player));
                }
                else if (oActDic.ContainsKey("trash"))
                {
                    //continue
                }
                else
                {
                    Debug.Log("err act");
                }

                //トラッシュチェック
                if (oActDic.ContainsKey("trash"))
                {
                    // A trash act names its one card directly. Other card acts list the cards they
                    // touch in their cardarray, with their field positions when given.
                    int trashCardIndex = (int)(long)oActDic["trash"];
                    thisActCardList.Add(new ActCard(trashCardIndex, _player));
                }
                else if (actDic.ContainsKey("cardarray"))
                {
                    List<object> cardArrayObj = (List<object>)actDic["cardarray"];
                    foreach (Dictionary<string, object> cardDic in cardArrayObj)
                    {
                        Dictionary<string, object> cardObj = (Dictionary<string, object>)cardDic["card"];
                        int cardIndex = (int)(long)cardObj["index"];
                        ActCard actCard = new ActCard(cardIndex, _player);
                        //バトルポジション
                        if (cardObj.ContainsKey("pos"))
                            actCard.pos = (int)(long)cardObj["pos"];
                        if (!thisActCardList.Contains(actCard))
                            thisActCardList.Add(actCard);
                    }
                }

                // Position 0 means not on the field, so only field cards can clash by position.
                Func<ActCard, ActCard, bool> isPosOverlap = delegate (ActCard actCardA, ActCard actCardB)
                {
                    //バトルポジションが同時で、同サイド時は被ってないか
                    if (actCardA.pos > 0)
                        if (actCardA.pos == actCardB.pos)
                            if (actCardA.isThisSide == actCardB.isThisSide)
                                return true;
                    return false;
                };

                // This act waits if any of its cards shares an index, or an occupied position on
                // the same side, with a card of an act ahead of it. For example, if an earlier
                // attack touched card 7 and this skill also touches card 7, the skill waits.
                bool isOverlap = false;
                foreach (ActCard actCard in thisActCardList)
                {
                    foreach (ActCard usedCard in actCardList)
                    {
                        //カード被りチェック
                        if (actCard.index == usedCard.index)
                            isOverlap = true;
                        //バトルポジションが被ってないか
                        else if (isPosOverlap(actCard, usedCard))
                            isOverlap = true;
                    }
                }
                if (isOverlap == false)
                    isThisAct = true;

                //カード追加
                foreach (ActCard actCard in thisActCardList)
                {
                    // The cards are added even if this act does not start now, so later acts also
                    // wait behind it.
                    bool isNewCard = true;
                    foreach (ActCard addCard in actCardList)
                    {
                        if (actCard.index == addCard.index)
                        {
                            isNewCard = false;
                            break;
                        }
                    }
                    if (isNewCard)
                        actCardList.Add(actCard);
                }
            }
            // An act already in PlayActList is passed over but still counted in index, so acts
            // after it are judged against it.
            if (isThisAct && !isPlay)
            {
                // A put or attack queued behind an area skill is skipped until the skill finishes.
                if (isTargetSelect && isTargetAttack)
                {
                    index++;
                    continue;
                }
                // Deck damage only starts when it is first in line.
                if (isAddCard && index > 0)
                {
                    index++;
                    continue;
                }
                nextAct = oActDic;
                break;
            }
            index++;
        }

        return nextAct;
    }

    /// <summary>
    /// Applies a "cardarray" from the server to the local cards and returns them in the given
    /// order. Unknown indexes are skipped unless isAddCard is set, in which case the card is
    /// created: with a "player" key it goes straight to the field, otherwise into the hand.
    /// </summary>
    private static List<BattleCard> SetCardArray(List<object> cardArrayObj, BattlePlayer[] players, BattlePlayer actPlayer, bool isAddCard = false)
    {
        // Cards are looked up by index across all players. The returned list follows the order of
        // the cardarray, so callers can pair it with the server's targets.
        List<BattleCard> setCards = new List<BattleCard>();
        foreach (Dictionary<string, object> cardDic in cardArrayObj)
        {
            Dictionary<string, object> cardObj = (Dictionary<string, object>)cardDic["card"];
            int index = (int)(long)cardObj["index"];
            BattleCard battleCard = BattlePlayer.GetPlayersCardWithIndex(players, index);
            // A new card is created only for acts that allow it: put, skill and debug draw. It is
            // owned by the acting player.
            if (isAddCard && battleCard == null)
            {
                Debug.Log("add new card index:" + index);
                if (cardObj.ContainsKey("card_id"))
                {
                    int cardId = (int)(long)cardObj["card_id"];
                    int cardLv = (int)(long)cardObj["lv"];
                    battleCard = new BattleCard(actPlayer, new CardStatus(cardId, cardLv, index));
                }
                else
                {
                    battleCard = new BattleCard(actPlayer);
                    battleCard.index = index;
                }
                // Where the new card goes is decided by the presence of the "player" key, not by
                // its value.
                if (cardObj.ContainsKey("player"))
                    actPlayer.SummonCard(battleCard);
                else
                    actPlayer.DrawCard(battleCard);
            }
            else
            {
                if (battleCard == null)
                {
                    Debug.Log("<color=red> null index:" + index + "</color>");
                    continue;
                }
                // A "card_id" resets the whole card status, which also resets HP and attack before
                // the fields below are applied on top.
                if (cardObj.ContainsKey("card_id"))
                {
                    int cardId = (int)(long)cardObj["card_id"];
                    int cardLv = (int)(long)cardObj["lv"];
                    battleCard.CardStatus = new CardStatus(cardId, cardLv, index);
                }
            }
            // "speed" and "speed_max" come as a pair, and both are read when "speed" is present.
            if (cardObj.ContainsKey("speed"))
            {
                battleCard.actSpeed = (int)(long)cardObj["speed"];
                battleCard.actSpeedMax = (int)(long)cardObj["speed_max"];
            }
            if (cardObj.ContainsKey("pos"))
            {
                battleCard.battlePosition = (int)(long)cardObj["pos"];
            }
            // The effect list is replaced, not merged, whenever "effectarray" is sent.
            if (cardObj.ContainsKey("effectarray"))
            {
                battleCard.effectSkillList.Clear();
                List<object> effectArrayObj = (List<object>)cardObj["effectarray"];
                foreach (Dictionary<string,object> effectDic in effectArrayObj)
                {
                    Dictionary<string,object> effect = (Dictionary<string,object>)effectDic["effect"];
                    int effectIndex = (int)(long)effect["index"];
                    int skillId = (int)(long)effect["skill_id"];
                    int EffP1 = (int)(long)effect["p1"];
                    int EffP2 = (int)(long)effect["p2"];
                    Skill effectSkill = new Skill(skillId);
                    effectSkill.EffP1 = EffP1;
                    effectSkill.EffP2 = EffP2;
                    battleCard.AddEffectSkill(effectIndex, effectSkill);
                }
            }
            // actValue falls back to 0 when the key is absent, so a value shown for a previous act
            // does not carry over.
            if (cardObj.ContainsKey("value"))
                battleCard.actValue = (int)(long)cardObj["value"];
            else
                battleCard.actValue = 0;
            // HP is set after the effects so that the HP setter clamps it against a max HP that
            // already includes the new effects.
            if (cardObj.ContainsKey("def"))
                battleCard.HP = (int)(long)cardObj["def"];
            setCards.Add(battleCard);
        }
        return setCards;
    }

    /// <summary>
    /// Main playback loop. It steps the local simulation at most once per frame, applies pending
    /// acts to the model at once and starts a coroutine per act for the animation. When an act
    /// starts it loops again without yielding, so several non-conflicting acts can start in the
    /// same frame.
    /// </summary>
    private IEnumerator ActManagerRun()
    {
        // BattleSpeed starts at 1, which matches the BattleWait.timeScale that Start resets, so no
        // speed change is pushed until the pace differs.
        bool frameWait = true;
        float BattleSpeed = 1f;
        while (true)
        {
            // While the battle is stopped, the loop does not step the simulation, check the list
            // or start any act.
            if (isBattleStop)
            {
                yield return null;
            }
            else
            {
                // frameWait is cleared after one simulation step and set again only after a yield,
                // which keeps the simulation to one step per frame however many acts start.
                if (frameWait)
                {
                    if (isBattleInstance)
                    {
                        frameWait = false;
                        // With a tutorial script observing, the simulation is held while the
                        // script reports it is stopped.
                        if (battleScript.isObserve)
                        {
                            battleScript.Run(Time.deltaTime);
                            if (!battleScript.isStop)
                            {
                                BattleInstance.Instance.ActRun(Time.deltaTime);
                            }
                        }
                        else
                        {
                            BattleInstance.Instance.ActRun(Time.deltaTime);
                        }
                    }
                }

                // The list is checked on every pass, so acts added by network callbacks between
                // frames are ordered before the next pick.
                CheckActList();

                // The previous speed is kept so SetBattleSpeed runs only on a change.
                float oldBattleSpeed = BattleSpeed;
                int actTimeCount = GetActTimeCount();
                // More than 10 turns behind switches to skip mode at 100x with the skip mask
                // shown. Between 2 and 10 the speed grows by 0.1 per turn, e.g. 5 turns gives
                // 1.4x.
                if (10 < actTimeCount)
                {
                    isBattleSkip = true;
                    battleUICanvas.SkipMask(true);
                    BattleSpeed = 100f;
                }
                else if (isBattleSkip)
                {
                }
                else if (actTimeCount > 1)
                {
                    BattleSpeed = 1f + (actTimeCount - 1) * 0.1f;
                }
                // Only an empty queue brings the speed back to 1x, and attackDelay is reset in the
                // same case further down.
                if (oActList.Count == 0)
                {
                    isBattleSkip = false;
                    battleUICanvas.SkipMask(false);
                    BattleSpeed = 1f;
                }
                //リプレイ時は常にスピード変更を許可
                if (isReplay)
                {
                    if (replaySpeed > 1f)
                        BattleSpeed = replaySpeed;
                }
                // Speed is pushed to effects and tweens only when it changes.
                if (oldBattleSpeed != BattleSpeed)
                    SetBattleSpeed(BattleSpeed);

                // The opening sequence runs once, before any act is played, and its visuals are
                // skipped when the battle starts already far behind.
                if (!isBattleStart)
                {
                    if (!isBattleSkip)
                    {
                        // Hinoko
                        battleFieldCanvas.HidePlayers();
                        hinokoCamera.enabled = true;
 
                        // The copy is put under the dedicated parent and given the prefab's local
                        // position and scale.
                        GameObject hinoko = Instantiate(this.hinoko);
                        hinoko.transform.SetParent(hinokoParent);
                        hinoko.transform.localPosition = this.hinoko.transform.localPosition;
                        hinoko.transform.localScale = this.hinoko.transform.localScale;
                        int highUILayer = LayerMask.NameToLayer("HighUI");
                        hinoko.layer = highUILayer;
                        // The copied object and all its children are moved to the HighUI layer so
                        // the dedicated camera renders them above the board.
                        foreach (Transform child in hinoko.GetComponentsInChildren<Transform>())
                        {
                            child.gameObject.layer = highUILayer;
                        }

                        hinokoParent.gameObject.SetActive(true);
                        // The opening music plays during the sequence and is replaced by the
                        // battle's own music once the sequence ends.
                        SoundManager.Instance.PlayBGM("bgm012", 0);
                        battleFieldCanvas.ViewBattleVSEffect();
                        EffectController.Instance.PlayEffect("effect904", BattleWait.timeScale, 0f, this.battleFieldCanvas.MainRect.position);

                        yield return new BattleWait(3f);
                        battleFieldCanvas.ShowPlayers();

                        // Switch battle AI arcade UI
                        if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.AIARCADE)
                        {
                            // The AI icon is shown only for AIARCADE and is hidden for every other
                            // mode.
                            battleFieldCanvas.SetAIIcon(true);
                        }
                        else
                        {
                            battleFieldCanvas.SetAIIcon(false);
                        }

                        hinokoCamera.enabled = false;

                        // Every spawned child is destroyed so the parent is empty for the next
                        // battle.
                        foreach (Transform n in hinokoParent)
                        {
                            GameObject.Destroy(n.gameObject);
                        }
                        hinokoParent.gameObject.SetActive(false);
                        EffectController.Instance.PlayEffect("effect900", BattleWait.timeScale, 0f, this.battleFieldCanvas.MainRect.position);
                        yield return new BattleWait(1f);

                        // The start voice uses the local player's job type and picks the NPC or
                        // PvP event by isQuest.
                        Battle.EventVoice(isQuest ? Battle.EVENT.BATTLE_START_NPC : Battle.EVENT.BATTLE_START_PVP, battlePlayers[0].jobType, 0f);
                    }
                    // The hand canvas deals the opening hand and returns how long that takes; in
                    // skip mode its animation is shortened.
                    float time = battleHandCardsCanvas.BattleStart(isBattleSkip);
                    yield return new BattleWait(time);
                    // The opening waits spanned many frames, so the simulation may step again.
                    frameWait = true;
                    SoundManager.Instance.PlayBGM(battleBGM, 0f, true);
                    isBattleStart = true;
                }
                // The scene is only left once the queue is empty and the battle end animation has
                // finished, or when a replay is quit.
                if ( oActList.Count == 0 || isReplayQuit)
                {
                    if (isBattleEndAct || isReplayQuit)
                    {
                        // Music stops before any scene change in every exit path.
                        SoundManager.Instance.StopBGM(true);
                        // Cleared first so nothing reaches this scene through the static accessor
                        // after it is left.
                        _instance = null;
                        // A unit-test scene stays open, though the loop still ends below.
                        if (isUnitTest)
                        {
                        }
                        //チュートリアル
                        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.TUTORIAL){
                            // The tutorial gets the result as IsClear and moves to the tutorial
                            // scene.
                            SingletonMonoBehaviour<UserData>.Instance.IsClear = winNum;
                            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TUTORIAL, true);
                        }
                        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.ARCADE ||
                            SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.FRIEND)
                        {
                            // The socket listener is removed before leaving the arena or friend
                            // battle, so reports stop reaching this scene.
                            SocketOff();
                            SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp = true;
                            SingletonMonoBehaviour<UserData>.Instance.Battledata.Win = winNum;
                            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCADE, true);
                        }
                        //ゴーレムバトル/その他クエストバトル/アリーナバトル
                        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.VSCPU ||
                            SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.MULTI ||
                            SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.AIPLAYER ||
                            SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.AIARCADE)
                        {
                            // Multi battles report results shifted by 10, e.g. a win of 1 becomes
                            // 11.
                            if (_IsMulti)   //MULTI時は番号をずらして行く
                            {
                                winNum += 10;
                            }
                            SingletonMonoBehaviour<UserData>.Instance.IsClear = winNum;

                            // The local modes copy BattleInstance's log, inputs and acts into
                            // UserData before going back to the previous scene.
                            SingletonMonoBehaviour<UserData>.Instance.BattleLog = BattleInstance.BattleLog;
                            SingletonMonoBehaviour<UserData>.Instance.BattleInputarray = BattleInstance.BattleInputarray;
                            SingletonMonoBehaviour<UserData>.Instance.BattleActarray = BattleInstance.BattleActarray;
                            SingletonMonoBehaviour<SceneController>.Instance.BackScene();
                        }
                        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.REPLAY)
                        {
                            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCADE, true);
                        }
                        // Leaving the loop ends the playback coroutine for this battle.
                        break;
                    }
                    else
                    {
                        // Nothing is queued, so attacks that come later start without a stagger.
                        attackDelay = 0f;
                        yield return null;
                        frameWait = true;
                        continue;
                    }
                }

                Dictionary<string, object> oActDic = GetNextAct();

                if (oActDic == null)
                {
                    yield return null;
                    frameWait = true;
                }
                else
                {
                    // Recorded before the model is changed so the next GetNextAct call treats this
                    // act as playing.
                    PlayActList.Add(oActDic);

                    // The acting player is found by number, as in GetNextAct. An act without
                    // "player" maps to player number 0.
                    int playerNum = 0;
                    if (oActDic.ContainsKey("player"))
                        playerNum = (int)(long)oActDic["player"];
                    BattlePlayer actPlayer = null;
                    foreach (BattlePlayer player in battlePlayers)
                        if (player.playerNum == playerNum)
                        {
                            actPlayer = player;
                            break;
                        }

                    if (oActDic.ContainsKey("t_start"))
                    {
                        Dictionary<string, object> turnStartDic = (Dictionary<string, object>)oActDic["t_start"];
                        // Energy values may come as whole or fractional numbers, so they go
                        // through objectToFloat.
                        actPlayer.energy_f = objectToFloat(turnStartDic["energy"]);
                        actPlayer.energy_up = objectToFloat(turnStartDic["energy_up"]);
                        int battleTime = (int)(long)turnStartDic["turn"];

                        // Remaining time on the battle clock. Example: start time 180 and turn 30
                        // gives 150.
                        int time = battleStartTime - battleTime;

                        // The job card's special move recast counts down by one on each of that
                        // player's turn starts. IActionSPEnabled refuses the move while it is
                        // above 0.
                        if (actPlayer.jobCard.spRecastTime > 0)
                            actPlayer.jobCard.spRecastTime--;

                        StartCoroutine(ActTurnStart(oActDic, actPlayer, time));
                    }
                    else if (oActDic.ContainsKey("put"))
                    {
                        Dictionary<string, object> putDic = (Dictionary<string, object>)oActDic["put"];
                        int putCardIndex = (int)(long)putDic["put_card"];
                        int drawCardIndex = (int)(long)putDic["draw_card"];
                        int message = 0;
                        int se = 0;
                        if (putDic.ContainsKey("msg"))
                            message = (int)(long)putDic["msg"];
                        if (putDic.ContainsKey("se"))
                            se = (int)(long)putDic["se"];
                        BattleCard putCard = null;
                        BattleCard drawCard = null;
                        // A draw index of 0 means nothing is drawn. The card array is applied
                        // first so a put card the server creates exists before it is looked up.
                        if (drawCardIndex == 0)
                        {
                            SetCardArray((List<object>)putDic["cardarray"], battlePlayers, actPlayer, true);
                            putCard = actPlayer.GetCardWithIndex(putCardIndex);
                            actPlayer.PutCard(putCard);
                        }
                        else
                        {
                            // The put card leaves the hand before the array is applied, so the
                            // drawn card takes a hand slot that is already free.
                            putCard = actPlayer.GetCardWithIndex(putCardIndex);
                            actPlayer.PutCard(putCard);
                            SetCardArray((List<object>)putDic["cardarray"], battlePlayers, actPlayer, true);
                            drawCard = actPlayer.GetCardWithIndex(drawCardIndex);
                        }

                        // The energy left after the put replaces the local value.
                        actPlayer.energy_f = objectToFloat(putDic["energy"]);

                        StartCoroutine(ActPutCard(oActDic, actPlayer, putCard, drawCard, message, se));
                    }
                    else if (oActDic.ContainsKey("dd"))
                    {
                        Dictionary<string, object> deckDamageDic = (Dictionary<string, object>)oActDic["dd"];
                        // "dn" is the deck count after the damage. ActDeckDamage plays the
                        // animation only when it has reached 0.
                        actPlayer.deckNum = (int)(long)deckDamageDic["dn"];
                        SetCardArray((List<object>)deckDamageDic["cardarray"], battlePlayers, actPlayer);

                        StartCoroutine(ActDeckDamage(oActDic, actPlayer));
                    }
                    else if (oActDic.ContainsKey("atk"))
                    {
                        Dictionary<string, object> attackDic = (Dictionary<string, object>)oActDic["atk"];
                        int atkCardIndex = (int)(long)attackDic["atk_card"];
                        int defCardIndex = (int)(long)attackDic["def_card"];
                        // The attacker is looked up among the acting player's cards and the
                        // defender among all players' cards.
                        BattleCard atkCard = actPlayer.GetCardWithIndex(atkCardIndex);
                        BattleCard defCard = BattlePlayer.GetPlayersCardWithIndex(battlePlayers, defCardIndex);

                        List<BattleCard> TargetCards = SetCardArray((List<object>)attackDic["cardarray"], battlePlayers, actPlayer);

                        StartCoroutine(ActAttack(oActDic, atkCard, defCard, TargetCards, attackDelay));
                        // Each attack started before the queue next empties begins 0.25 seconds
                        // after the previous one.
                        attackDelay += 0.25f;
                    }
                    else if (oActDic.ContainsKey("skill"))
                    {
                        Dictionary<string, object> skillDic = (Dictionary<string, object>)oActDic["skill"];
                        int skillId = (int)(long)skillDic["skill_id"];
                        int useCardIndex = (int)(long)skillDic["use_card"];
                        BattleCard useCard = BattlePlayer.GetPlayersCardWithIndex(battlePlayers, useCardIndex);
                        // A skill may create new cards, so unknown indexes in its cardarray are
                        // added instead of skipped.
                        List<BattleCard> cardArray = SetCardArray((List<object>)skillDic["cardarray"], battlePlayers, actPlayer, true);
                        Skill useSkill = new Skill(skillId);
                        StartCoroutine(ActSkill(oActDic, useCard, useSkill, cardArray));
                    }
                    else if (oActDic.ContainsKey("sub_skill"))
                    {
                        Dictionary<string, object> subSkillDic = (Dictionary<string, object>)oActDic["sub_skill"];
                        List<BattleCard> cardArray = SetCardArray((List<object>)subSkillDic["cardarray"], battlePlayers, actPlayer);
                        StartCoroutine(ActSubSkill(oActDic, cardArray));
                    }
                    else if (oActDic.ContainsKey("count_skill"))
                    {
                        Dictionary<string, object> subSkillDic = (Dictionary<string, object>)oActDic["count_skill"];
                        List<BattleCard> cardArray = SetCardArray((List<object>)subSkillDic["cardarray"], battlePlayers, actPlayer);
                        StartCoroutine(ActCountSkill(oActDic, cardArray));
                    }
                    else if (oActDic.ContainsKey("sp"))
                    {
                        Dictionary<string, object> spDic = (Dictionary<string, object>)oActDic["sp"];
                        int spId = (int)(long)spDic["sp_id"];
                        SPAttack usedSp = null;
                        // The id is matched against the job card's one special move, spAttack1.
                        if (actPlayer.jobCard.spAttack1.spId == spId)
                            usedSp = actPlayer.jobCard.spAttack1;

                        // Any special move selection highlight still shown is ended before the
                        // move is played.
                        UseSPStart();

                        // The recast starts at the move's own value and drops by one on each later
                        // turn start of this player.
                        actPlayer.jobCard.spRecastTime = usedSp.recast;
                        BattleJobCardUI battleJobCardUI = actPlayer.jobCard.battleCardObject.GetComponent<BattleJobCardUI>();
                        battleJobCardUI.SetSPCoolDown();

                        StartCoroutine(ActSPAttack(oActDic, actPlayer, usedSp));
                    }
                    else if (oActDic.ContainsKey("trash"))
                    {
                        int trashCardIndex = (int)(long)oActDic["trash"];
                        BattleCard trashCard = BattlePlayer.GetPlayersCardWithIndex(battlePlayers, trashCardIndex);

                        // The model is updated before the animation starts, so GetNextAct and the
                        // put checks already see the card in the trash.
                        actPlayer.fieldCards.Remove(trashCard);
                        actPlayer.handCards.Remove(trashCard);
                        actPlayer.trashCards.Add(trashCard);

                        StartCoroutine(ActTrash(oActDic, actPlayer, trashCard));
                    }
                    else if (oActDic.ContainsKey("msg"))
                    {
                        int message = (int)(long)oActDic["msg"];

                        StartCoroutine(ActMessage(oActDic, message));
                    }
                    else if (oActDic.ContainsKey("se"))
                    {
                        int se = (int)(long)oActDic["se"];

                        StartCoroutine(ActSE(oActDic, se));
                    }
                    else if (oActDic.ContainsKey("stamp"))
                    {
                        Dictionary<string, object> stampDic = (Dictionary<string, object>)oActDic["stamp"];
                        int no = (int)(long)stampDic["no"];
                        int group = (int)(long)stampDic["group"];

                        StartCoroutine(ActStamp(oActDic, actPlayer, no, group));
                    }
                    else if (oActDic.ContainsKey("a_end"))
                    {
                        Dictionary<string, object> aEndDic = (Dictionary<string, object>)oActDic["a_end"];

                        List<BattleCard> cardArray = new List<BattleCard>();
                        if (aEndDic.ContainsKey("cardarray"))
                            cardArray = SetCardArray((List<object>)aEndDic["cardarray"], battlePlayers, actPlayer);

                        StartCoroutine(ActAEnd(oActDic, cardArray));
                    }
                    else if (oActDic.ContainsKey("t_end"))
                    {
                        Dictionary<string, object> TurnEnd = (Dictionary<string, object>)oActDic["t_end"];
                        // The turn end carries the job card's special gauge and the reserve value
                        // "spr".
                        actPlayer.jobCard.sp = (int)(long)TurnEnd["sp"];
                        actPlayer.energySPreserve = (int)(long)TurnEnd["spr"];

                        StartCoroutine(ActTurnEnd(oActDic, actPlayer));
                    }
                    else if (oActDic.ContainsKey("b_end"))
                    {
                        // Skip mode is turned off so the result animation plays in full.
                        isBattleSkip = false;
                        battleUICanvas.SkipMask(false);

                        Dictionary<string, object> battleEnd = (Dictionary<string, object>)oActDic["b_end"];
                        int win = (int)(long)battleEnd["win"];
                        // Any nonzero "time_up" counts as a battle ended by time up.
                        bool isTimeUp = ((int)(long)battleEnd["time_up"] != 0);
                        
                        // win holds a group: 0 is a draw, the local player's group is a win (1),
                        // any other group is a loss (2).
                        if (win == 0)
                            winNum = 0;
                        else if (win == battlePlayers[0].group)
                            winNum = 1;
                        else
                            winNum = 2;

                        StartCoroutine(ActBattleEnd(oActDic, winNum, isTimeUp));
                    }
                    else if (oActDic.ContainsKey("sudden_death"))
                    {
                        Dictionary<string, object> suddenDic = (Dictionary<string, object>)oActDic["sudden_death"];
                        actPlayer.jobCard.sp = (int)(long)suddenDic["sp"];
                        
                        StartCoroutine(ActSuddenDeath(oActDic, actPlayer));
                    }
                    else if (oActDic.ContainsKey("dev_trash"))
                    {
                        int trashCardIndex = (int)(long)oActDic["dev_trash"];
                        BattleCard trashCard = BattlePlayer.GetPlayersCardWithIndex(battlePlayers, trashCardIndex);

                        actPlayer.fieldCards.Remove(trashCard);
                        actPlayer.handCards.Remove(trashCard);
                        actPlayer.trashCards.Add(trashCard);

                        StartCoroutine(ActTrash(oActDic, actPlayer, trashCard));
                    }
                    else if (oActDic.ContainsKey("dev_draw_card"))
                    {
                        Dictionary<string, object> putDic = (Dictionary<string, object>)oActDic["dev_draw_card"];
                        int drawCardIndex = (int)(long)putDic["draw_card"];
                        SetCardArray((List<object>)putDic["cardarray"], battlePlayers, actPlayer, true);
                        BattleCard drawCard = actPlayer.GetCardWithIndex(drawCardIndex);

                        StartCoroutine(DebugDraw(oActDic, actPlayer, drawCard));
                    }
                }
            }
        }
    }
    /// <summary>
    /// MiniJSON yields a double for numbers with a fraction and a long for whole numbers, so both
    /// are accepted.
    /// </summary>
    private float objectToFloat(object obj)
    {
        // A boxed double is unboxed straight away. Unboxing a boxed long as a double throws, which
        // falls through to the long branch. Example: 2.5 gives 2.5f, and 3L gives 3f.
        try {
            return (float) (double) obj;
        } catch {
            return (long) obj;
        }
    }

    /// <summary>
    /// Card key used by GetNextAct to detect conflicts. When the card already exists its position
    /// and side come from the card itself, which needs BattleMain._instance to be set.
    /// </summary>
    private class ActCard
    {
        /// <summary>
        /// index identifies the card, pos its field position (0 when not on the field), and
        /// isThisSide which side it belongs to.
        /// </summary>
        public int index;
        public int pos;
        public bool isThisSide;
        public ActCard(int newIndex, BattlePlayer player = null)
        {
            index = newIndex;
            if (player != null)
                isThisSide = player.isThisSide;
            // When the card exists, its own side replaces the player's side. A card not yet
            // created keeps pos 0, so it can clash only by index.
            BattleCard actCard = BattlePlayer.GetPlayersCardWithIndex(BattleMain._instance.battlePlayers, newIndex);
            if (actCard != null)
            {
                pos = actCard.battlePosition;
                isThisSide = actCard.isThisSide;
            }
        }
    }

    /// <summary>
    /// Builds a put input. putSelect carries the chosen skill target's index, 0 when there is none.
    /// </summary>
    public static Dictionary<string, object> IDictionaryPut(int indexNum, int putPos, int putSelect)
    {
        // Numbers are boxed as long, the type MiniJSON produces for whole numbers, so code that
        // reads them with a long cast handles input built here and data parsed from JSON alike.
        Dictionary<string, object> oActDic = new Dictionary<string, object>();
        oActDic.Add("put", new Dictionary<string, object>(){
            {"index", (long)indexNum},{"pos", (long)putPos},{"select", (long)putSelect}});
        return oActDic;
    }

    /// <summary>
    /// A special move input carries the move id and the target card's index.
    /// </summary>
    public static Dictionary<string, object> IDictionarySP(int spID, int indexNum)
    {
        Dictionary<string, object> oActDic = new Dictionary<string, object>();
        oActDic.Add("sp", new Dictionary<string, object>(){
            {"sp_id", (long)spID},{"index", (long)indexNum}});
        return oActDic;
    }

    /// <summary>
    /// A stamp input carries the stamp number and its group.
    /// </summary>
    public static Dictionary<string, object> IDictionaryStamp(int no, int group)
    {
        Dictionary<string, object> oActDic = new Dictionary<string, object>();
        oActDic.Add("stamp", new Dictionary<string, object>(){
            {"no", (long)no},{"group", (long)group}});
        return oActDic;
    }

    /// <summary>
    /// A retire input has no parameters beyond its marker value of 1.
    /// </summary>
    public static Dictionary<string, object> IDictionaryRetire()
    {
        Dictionary<string, object> oActDic = new Dictionary<string, object>();
        oActDic.Add("retire", 1L);
        return oActDic;
    }

    /// <summary>
    /// Debug trash and debug retire carry only the card index.
    /// </summary>
    public static Dictionary<string, object> IDictionaryDebugTrash(int indexNum)
    {
        Dictionary<string, object> oActDic = new Dictionary<string, object>();
        oActDic.Add("dev_trash", (long)indexNum);
        return oActDic;
    }

    public static Dictionary<string, object> IDictionaryDebugRetire(int indexNum)
    {
        Dictionary<string, object> oActDic = new Dictionary<string, object>();
        oActDic.Add("dev_retire", (long)indexNum);
        return oActDic;
    }

    /// <summary>
    /// The "stop" value is 1 to stop the card's action value and 0 to let it run again, as set by
    /// OpenDebugCard.
    /// </summary>
    public static Dictionary<string, object> IDictionaryDebugSpeed(int indexNum, int speed)
    {
        Dictionary<string, object> oActDic = new Dictionary<string, object>();
        oActDic.Add("dev_speed", new Dictionary<string, object>() {
            { "index", (long)indexNum }, { "stop", (long)speed } });
        return oActDic;
    }

    /// <summary>
    /// Acts may arrive in any order or more than once; CheckActList sorts them and drops
    /// duplicates.
    /// </summary>
    public static void ActManagerAdd(Dictionary<string, object> oActDic)
    {
        // Appends to the static list that ActManagerStart created. Ordering, repeat removal and
        // release all happen later in CheckActList.
        oActList.Add(oActDic);
    }

    /// <summary>
    /// Applies the server's report on inputs. A result of 0 for the local player marks a rejected
    /// input whose reserved UI action must be undone.
    /// </summary>
    private void ActSetInputNum(List<object> iInputArray)
    {
        // Each report entry names a player, an input number and a result.
        foreach (Dictionary<string, object> iDic in iInputArray)
        {
            int iPlayerNum = (int)(long)iDic["player"];
            int inputNum = (int)(long)iDic["input_num"];
            int iResult = (int)(long)iDic["result"];
            bool isRemove = true;
            // Entries for accepted inputs or for other players are only removed from actInputDic.
            if (iPlayerNum == battlePlayers[0].playerNum && iResult == 0)
            {
                // The input's response arrived first, so its stored cancel action runs now.
                if (actInputDic.ContainsKey(inputNum))
                {
                    Action cancelAction = actInputDic[inputNum].cancelAction;
                    cancelAction();
                }
                else
                {
                    // The report arrived before the response, so a cancel mark is left for the
                    // response callback to act on and the entry is kept.
                    isRemove = false;
                    ActInput actInput = new ActInput();
                    actInput.isCancel = true;
                    actInputDic[inputNum] = actInput;
                }
            }
            if (isRemove)
                actInputDic.Remove(inputNum);
        }
    }

    /// <summary>
    /// Static entry point for network code, forwarded to the live instance.
    /// </summary>
    public static void ActManagerInputNum(List<object> iInputArray)
    {
        _instance.ActSetInputNum(iInputArray);
    }

    /// <summary>
    /// Sends a local input and keeps its cancel action until the report says whether it was
    /// accepted. Replays accept no input.
    /// </summary>
    public void ActManagerInput(Dictionary<string, object> iActDic, Action cancelAction)
    {
        // Replays take no input, and the cancel action is not called in that case.
        if (isReplay)
        {
            return;
        }
        Action<int> inputResponseAction = (_inputNum) =>
        {
            // A negative number means the request failed, so the input is undone at once.
            if (_inputNum < 0)
            {
                cancelAction();
            }
            else if (actInputDic.ContainsKey(_inputNum) && actInputDic[_inputNum].isCancel)
            {
                cancelAction();
                actInputDic.Remove(_inputNum);
            }
            else
            {
                // The response came first, so the cancel action waits here for the report.
                ActInput actInput = new ActInput();
                actInput.cancelAction = cancelAction;
                actInputDic[_inputNum] = actInput;
            }
        };

        // Local simulation battles hand the input to BattleInstance. Arcade, friend and multi
        // battles send it through mbt1220, and other modes send nothing.
        if (isBattleInstance)
        {
            BattleInstance.Instance.ActManagerInput(battlePlayers[0].playerNum, iActDic, inputResponseAction);
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.ARCADE ||
            SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.FRIEND ||
            SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.MULTI)
        {
            MBT1220Done(iActDic, inputResponseAction);
        }
    }

    /// <summary>
    /// Each replay entry wraps its act under "act". Only the inner act dictionary is kept, in the
    /// recorded order.
    /// </summary>
    private void SetReplayActArray(List<object> actArray)
    {
        replayActList = new List<Dictionary<string, object>>();
        for (int i = 0; i < actArray.Count; i++)
        {
            Dictionary<string, object> hisDic = (Dictionary<string, object>)actArray[i];
            Dictionary<string, object> aDetailDic = (Dictionary<string, object>)hisDic["act"];
            replayActList.Add(aDetailDic);
        }
    }

    /// <summary>
    /// Feeds recorded acts in chunks, each up to and including the next action end or battle end,
    /// with a second between chunks and a five second wait at the start.
    /// </summary>
    private IEnumerator ReplayActRun()
    {
        yield return new BattleWait(5f);

        int removeCount = 0;
        while (replayActList.Count > 0)
        {
            if (isBattleStop)
            {
                yield return null;
            }
            else
            {
                // Example: a list of put, atk, a_end, t_end, b_end gives a first chunk of put, atk
                // and a_end (removeCount 3) and then a second chunk of t_end and b_end.
                for (int i = 0; i < replayActList.Count; i++)
                {
                    Dictionary<string, object> oActDetailDic = replayActList[i];
                    ActManagerAdd(oActDetailDic);
                    removeCount = i + 1;
                    if (oActDetailDic.ContainsKey("a_end") || oActDetailDic.ContainsKey("b_end"))
                        break;
                }
                // If no action end or battle end is left, everything that remains goes out in one
                // chunk.
                replayActList.RemoveRange(0, removeCount);
                float turnWait = 1f;
                yield return new BattleWait(turnWait);
            }
        }
    }

    #endregion

    /// <summary>
    /// Runs before Start, so the UserData object and battle type exist when Start reads them.
    /// </summary>
    void Awake()
    {
        // Without a UserData object the scene was opened on its own, so it runs as a unit test in
        // arcade mode.
        if(GameObject.Find("UserData") == null)
        {
            GameObject loadObject = (GameObject)Instantiate(Resources.Load("UserData"));
            loadObject.name = "UserData";
            SoundManager.Instance.Init();
            isUnitTest = true;
            SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.ARCADE;
        }
    }

    /// <summary>
    /// The scene controller waits on this until SetUp or the cancel path sets isSetUp.
    /// </summary>
    public override IEnumerator SceneStart()
    {
        while(!isSetUp)
        {
            yield return null;
        }
        yield break;
    }

    public override IEnumerator SceneEnd()
    {
        yield return null;
    }

    /// <summary>
    /// Runs as a coroutine. _instance is set first so that later code reaching the instance finds
    /// it.
    /// </summary>
    IEnumerator Start(){
        _instance = this;

        if(isUnitTest){
            // A standalone scene loads its asset bundles from local data one by one before its
            // sounds are registered.
            AssetBundleManager.Instance.IsLocalTest = true;
            yield return StartCoroutine(AssetBundleManager.Instance.DownloadAssetBundleCoroutine());
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("csv"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("text"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("card"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("job"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("enemy"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("image"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("bgm"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("se"));
            yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundleCoroutine("voice"));
            SoundManager.Instance.AddSoundsFromAssetBundle();
        }

        // Waits one frame before the flags are reset and the battle type is read.
        yield return null;

        // Every flag is reset here and not in field initializers, so each battle starts from the
        // same state.
        Reconnectmode = ReConnectMode.NORMAL;
        isDebugMode = false;
        isBattleStart = false;
        isQuest = false;
        isBattleStop = false;
        isReplay = false;
        isReplayQuit = false;
        isBattleInstance = false;
        isBattleEndAct = false;
        isBattleSkip = false;
        isRefreshActiveSPSelectTargets = false;
        replaySpeed = 1f;
        battleStartTime = 0;
        winNum = 0;
        // BattleWait's pause and scale are static and would otherwise keep values from an earlier
        // battle.
        BattleWait.isPause = false;
        BattleWait.timeScale = 1f;
        selectMode = BattleFieldCanvas.SELECT_MODE.NONE;

        //リロード表示の場合
        if (SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine != 0 && SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == 30)
        {
            // The rebuild asks the server for the running battle. The wake marker is then cleared
            // so a later load does not rebuild again.
            RebuildBattleScene(SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine);
            SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine = 0;
        }
        //クエストの場合
        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.TUTORIAL){
            // The tutorial runs on the local simulation with the AI scenario, no AI player and no
            // HP judgement, from a script text picked by the tutorial count.
            isQuest = true;
            isBattleInstance = true;
            BattleInstance.Instance.enableHPJudge = false;
            BattleInstance.Instance.useAIScenario = true;
            BattleInstance.Instance.useAIPlayer = false;
            // The text's "node_data" is the same node data shape SetUp reads from the server.
            string textName = Battle.GetTutorialTextName(SingletonMonoBehaviour<UserData>.Instance.TutorialCount);

            TextAsset sceneText = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<TextAsset>("text", textName);
            var dic = Json.Deserialize(sceneText.text) as Dictionary<string, object>;
            var json = (Dictionary<string, object>)dic["node_data"];
            SetUp(json);
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.VSCPU){
            isQuest = true;
            isBattleInstance = true;
            BattleInstance.Instance.enableHPJudge = false;
            BattleInstance.Instance.useAIScenario = true;
            BattleInstance.Instance.useAIPlayer = false;
            //json入力デバッグ
            Dictionary<string, object> json = null;
            if (isUnitTest)
            {
            }
            else
            {
                json = Json.Deserialize(SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210) as Dictionary<string, object>;
            }
            SetUp(json);
        }
        //AIデバッグ(職業ランダム)
        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.AIPLAYER ||
            SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.AIARCADE)
        {
            isQuest = true;
            isBattleInstance = true;
            // HP judgement is turned on only for AIARCADE, and both modes drive the opponent with
            // the AI player.
            BattleInstance.Instance.enableHPJudge = (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.AIARCADE);
            BattleInstance.Instance.useAIScenario = false;
            BattleInstance.Instance.useAIPlayer = true;
            Dictionary<string, object> json = Json.Deserialize(SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210) as Dictionary<string, object>;

            // Convert players
            Dictionary<string, object> pcSource = json["pc_status"] as Dictionary<string, object>;
            // SetUp reads "def" as a long, so the value is converted from whatever number type the
            // data holds.
            pcSource["def"] = System.Convert.ToInt64( pcSource["def"]);
            pcSource["sp"] = 0L;
            Dictionary<string, object> npcSource = json["npc_status"] as Dictionary<string, object>;
            npcSource["def"] = System.Convert.ToInt64( npcSource["def"]);
            npcSource["sp"] = 0L;
            // The opponent is moved into pc_status, so SetUp builds it like a player from its
            // job_id rather than as a monster.
            json["pc_status"] = new List<object>(){pcSource, npcSource};
            
            // Remove obsolete key-value pair
            json.Remove("npc_status");            
            SetUp(json);
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.MULTI)
        {
            //Do nothing
        }

        //アリーナ/ライバルバトル
        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.ARCADE ||
            SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.FRIEND)
        {
            if (isUnitTest)
            {
                //マッチングしない＆AIにする場合はこちらを使用
                BattleInstance.isDebugPCBattle = true;
                isBattleInstance = true;
            }
            else
            {
                // The arena setup requests the battle with mbt1210, and SetUp runs when the answer
                // arrives.
                SetUpArena();
            }
        }
        //リプレイ
        else if (SingletonMonoBehaviour<UserData>.Instance.Battletype == BattleMode.REPLAY)
        {
            isReplay = true;
            if (isUnitTest)
            {
                yield break;
            }
            else
            {
                SetUpReplay();
            }
        }
    }

    /// <summary>
    /// After the socket connects, this sends mbt2110 and listens on mbt3110 for act reports.
    /// SocketOff removes the same handler.
    /// </summary>
    private void SocketRestartProcessing()
    {
        SingletonMonoBehaviour<SocketManager>.Instance.ConnectDone(
            () => {
                SingletonMonoBehaviour<SocketManager>.Instance.SocketEmit("mbt2110", new Dictionary<string, string>() { { "a", "1" } });
                SingletonMonoBehaviour<SocketManager>.Instance.SocketOn("mbt3110", OnReceiveReport);
            });
    }
    private void SocketOff()
    {
        SingletonMonoBehaviour<SocketManager>.Instance.SocketOff("mbt3110", OnReceiveReport);
    }

    /// <summary>
    /// Builds the whole battle from node data. battlePlayers[0] is always the local player, the one
    /// whose number matches "player"; others follow in the order given.
    /// </summary>
    private void SetUp(Dictionary<string, object> nodeData)
    {
        // The effect controller's instance is dropped before a new battle is built.
        EffectController.removeInstance();

        // A new input table for each setup, so no cancel action is left over from a previous
        // battle.
        actInputDic = new Dictionary<int, ActInput>();

        //乱数シード初期化
        Battle.SetRandomSeed((int)(long)nodeData["seed"]);

        //プレイヤー情報
        List<object> pcStatus = (List<object>)nodeData["pc_status"];
        // The player count covers both lists, and it is also the divisor for the turn count used
        // for speeding up.
        PlayerNumber = pcStatus.Count;
        if(nodeData.ContainsKey("npc_status"))
        {
            List<object> npcStatus = (List<object>)nodeData["npc_status"];
            PlayerNumber += npcStatus.Count;
        }
        
        battlePlayers = new BattlePlayer[PlayerNumber];
        // "player" is the local player's number. The pc_status entry with that number goes into
        // slot 0.
        int playerNum = (int)(long)nodeData["player"];
        battleStartTime = (int)(long)nodeData["time"];
        // The maximum attack speed is stored on Battle as a static value for every card.
        Battle.SPEED_MAX = (int)(long)nodeData["attack_speed"];
        battleBGI = (string)nodeData["bg"];
        battleBGM = (string)nodeData["bgm"];

        //Initialize Battle Observer (for tutorial)
        battleScript = new BattleObserver();
        // battleScript exists after every SetUp, which lets the input checks read isObserve;
        // "script" only configures it for a tutorial.
        if (nodeData.ContainsKey("script"))
        {
            battleScript.Initialize(this, (string)nodeData["script"]);
        }

        if (nodeData.ContainsKey("debug"))
        {
            if ((int)(long)nodeData["debug"] == 1)
                isDebugMode = true;
        }

        // Slot 0 is kept for the local player, so other players fill from 1. Example: pc_status
        // for players 2 and 1 with local player 1 gives slot 0 player 1 and slot 1 player 2.
        int battlePlayerNum = 1;
        foreach (Dictionary<string, object> dic in pcStatus)
        {
            int num = (int)(long)dic["player"];
            int group = (int)(long)dic["group"];
            string name = (string)dic["name"];
            int jobId = (int)(long)dic["job_id"];
            int def = (int)(long)dic["def"];
            int index = (int)(long)dic["index"];
            int lv = 0;
            object tmp;
            // "lv" and "lv_const" are optional and go through Convert, so whole or fractional
            // numbers both work.
            if (dic.TryGetValue("lv", out tmp))
            {
                lv = Convert.ToInt32(tmp);
            }
            float lv_const = 1f;
            if (dic.TryGetValue("lv_const", out tmp))
            {
                lv_const = (float)Convert.ToDouble(tmp);
            }
            
            if (playerNum == num)
            {
                // A level of 0 falls back to the level of the job on the selected deck; if that
                // lookup throws, the level stays 0.
                if (lv == 0)
                {
                    //クエスト進行度が低いと0が返ってくるので、仮対処
                    try
                    {
                        int nowJobID = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID).job_id;
                        NowJOBStatus status = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.Find(x => x.Jobid == nowJobID);
                        lv = status.Joblevel;
                    }
                    catch
                    {
                    }
                }
                battlePlayers[0] = new BattlePlayer(num, true);
                battlePlayers[0].group = group;
                battlePlayers[0].lv = lv;
                battlePlayers[0].lv_const = lv_const;
                battlePlayers[0].jobCard.SetPlayer(jobId,def, name, lv_const);
                battlePlayers[0].jobCard.index = index;
            }
            else
            {
                battlePlayers[battlePlayerNum] = new BattlePlayer(num, false);
                battlePlayers[battlePlayerNum].group = group;
                battlePlayers[battlePlayerNum].lv = lv;
                battlePlayers[battlePlayerNum].lv_const = lv_const;
                battlePlayers[battlePlayerNum].jobCard.SetPlayer(jobId, def, name, lv_const);
                battlePlayers[battlePlayerNum].jobCard.index = index;
                battlePlayerNum++;
            }
        }

        //対戦者を加えてあげている
        if(nodeData.ContainsKey("npc_status"))
        {
            // NPC entries follow the pc_status players and are built with SetMonster from
            // enemy_id, which marks them as COMMON with enemy data.
            pcStatus = (List<object>)nodeData["npc_status"];
            foreach (Dictionary<string, object> dic in pcStatus)
            {
                int num = (int)(long)dic["player"];
                int group = (int)(long)dic["group"];
                int enemyId = (int)(long)dic["enemy_id"];
                int def = (int)(long)dic["def"];
                int index = (int)(long)dic["index"];
                int lv = 0;
                object tmp;
                if (dic.TryGetValue("lv", out tmp))
                {
                    lv = Convert.ToInt32(tmp);
                }
                float lv_const = 1f;
                if (dic.TryGetValue("lv_const", out tmp))
                {
                    lv_const = (float)Convert.ToDouble(tmp);
                }
                battlePlayers[battlePlayerNum] = new BattlePlayer(num, false);
                battlePlayers[battlePlayerNum].group = group;
                battlePlayers[battlePlayerNum].lv = lv;
                battlePlayers[battlePlayerNum].lv_const = lv_const;
                battlePlayers[battlePlayerNum].jobCard.SetMonster(enemyId, def);
                battlePlayers[battlePlayerNum].jobCard.index = index;
                battlePlayerNum++;
            }
        }

        //手札
        List<object> handCards  = (List<object>)((Dictionary<string, object>)nodeData["hand_cards"])["cardarray"];
        // The local hand is built with isThisSide true. The opponent's hand, when sent, is drawn
        // into slot 1.
        battlePlayers[0].DrawCards(BattleCard.BattleCardList(battlePlayers[0], CardStatus.GetCardStatusList(handCards),true));
        //対戦者の手札は隠されているはず..
        if(nodeData.ContainsKey("enemy_hand_cards"))
        {
            handCards  = (List<object>)((Dictionary<string, object>)nodeData["enemy_hand_cards"])["cardarray"];
            // The second slot gets the opponent's hand, so this relies on the opponent being the
            // first player added after the local one.
            battlePlayers[1].DrawCards(BattleCard.BattleCardList(battlePlayers[1], CardStatus.GetCardStatusList(handCards),false));
        }

        //BOARD
        battleFieldCanvas.Initialize(this);
        battleHandCardsCanvas.Initialize(this);
        battleUICanvas.Initialize(this);
        battleFieldCanvas.SetBG(battleBGI);

        //Time
        battleTimeUI.BattleTime = battleStartTime;
        battleUICanvas.SetQuest(isQuest);
        battleUICanvas.SetReplay(isReplay);
        battleUICanvas.SetDebugMode(isDebugMode);
        additionalTime = false;

        //Player
        foreach (BattlePlayer player in battlePlayers)
        {
            // Each player is registered with all three canvases so they can create its card
            // objects.
            battleFieldCanvas.SetPlayer(player);
            battleHandCardsCanvas.SetPlayer(player);
            battleUICanvas.SetPlayer(player);
        }

        // Board input stays off while the canvases and players are set up, so nothing is tapped on
        // a half built board.
        battleFieldCanvas.CanvasRaycasterEnabled = false;

        // Picks the act source: the timed replay feed, the local simulation, or the socket report
        // for server battles.
        if (isReplay)
        {
            StartCoroutine(ReplayActRun());
        }
        else if (isBattleInstance)
        {
            BattleInstance.Instance.SetUp(nodeData);
        }
        else
        {
            SocketRestartProcessing();
        }

        // Starts the playback loop last, once players and canvases exist.
        ActManagerStart();

        isSetUp = true;
        Debug.Log("SetUp end");

        battleFieldCanvas.CanvasRaycasterEnabled = true;
    }

    /// <summary>
    /// Hides the battle canvases and marks setup done so the scene transition can finish, then
    /// leaves for the arcade scene with the battle flagged as stopped.
    /// </summary>
    private IEnumerator cancelBattleCoroutine(){
        this.battleFieldCanvas.gameObject.SetActive(false);
        this.battleHandCardsCanvas.gameObject.SetActive(false);
        this.battleUICanvas.gameObject.SetActive(false);
        isSetUp = true;
        yield return new WaitForSeconds(0.4f);
        SingletonMonoBehaviour<UserData>.Instance.Battledata.SetUp = true;
        SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop = true;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCADE, true);
    }
    #region "Interface"
    ///////////////////////////////
    //Callbacks from InterfaceUI //
    ///////////////////////////////

    public void IActionBeginHoldCard(BattleCard battleCard)
    {
        // A hold shows the card's skills only when no selection is in progress and a card was
        // actually held.
        if (selectMode != BattleFieldCanvas.SELECT_MODE.NONE)
            return;
        if (battleCard == null)
            return;
        battleUICanvas.ViewSkill(battleCard);
    }

    public void IActionEndHoldCard(BattleCard battleCard)
    {
        if (selectMode != BattleFieldCanvas.SELECT_MODE.NONE)
            return;
        battleUICanvas.ViewSkillClose();
    }

    /// <summary>
    /// The special move preview may also open while a special move selection is running.
    /// </summary>
    public void IActionBeginHoldSP(SPAttack sp)
    {
        if (selectMode != BattleFieldCanvas.SELECT_MODE.NONE && selectMode != BattleFieldCanvas.SELECT_MODE.SP_SKILL)
            return;
        battleUICanvas.ViewSPAttack(sp);
    }

    public void IActionEndHoldSP(SPAttack sp)
    {
        if (selectMode != BattleFieldCanvas.SELECT_MODE.NONE && selectMode != BattleFieldCanvas.SELECT_MODE.SP_SKILL)
            return;
        battleUICanvas.ViewSPAttackClose();
    }

    /// <summary>
    /// Debug menus are offered only outside replays and when the node data enabled debug mode. The
    /// job card gets close and surrender; any other card gets close, trash and a speed toggle.
    /// </summary>
    public void OpenDebugCard(BattleCard battleCard)
    {
        if (isReplay)
            return;
        if (isDebugMode)
        {
            List<string> strings = new List<string>();
            List<Action> actions = new List<Action>();
            if (battleCard.isPlayer)
            {
                strings.Add("閉じる");
                actions.Add(() => { });
                strings.Add("サレンダー");
                actions.Add(() => {
                    ActManagerInput(IDictionaryDebugRetire(battleCard.index), DebugCancel);
                });
            }
            else
            {
                strings.Add("閉じる");
                actions.Add(() => { });
                strings.Add("トラッシュ");
                actions.Add(() => {
                    ActManagerInput(IDictionaryDebugTrash(battleCard.index), DebugCancel);
                });
                strings.Add(battleCard.isDebugSpeedStop ? "行動値再開" : "行動値停止");
                actions.Add(() => {
                    bool isStop = true;
                    // XOR with true flips the flag, and the input sends the new state: 1 to stop
                    // and 0 to resume.
                    battleCard.isDebugSpeedStop ^= isStop;
                    ActManagerInput(IDictionaryDebugSpeed(battleCard.index, battleCard.isDebugSpeedStop ? 1 : 0), DebugCancel);
                });
            }
            battleUICanvas.DebugWindow(battleCard, strings, actions);
        }
    }

    /// <summary>
    /// Dragging may start outside replays and skip mode, with no selection open. In a tutorial the
    /// observer decides which card may be dragged.
    /// </summary>
    public bool IActionPutStartEnabled(BattleCard battleCard)
    {
        //リプレイ
        if (isReplay || isBattleSkip)
            return false;
        if (selectMode != BattleFieldCanvas.SELECT_MODE.NONE)
            return false;

        if (battleScript.isObserve)
        {
            return battleScript.isEventPutCard(battleCard);
        }
        else
        {
            return true;
        }
    }

    public bool IActionPutEnabled(BattleCard battleCard, out List<int> battlePositions)
    {
        // Only the local player puts cards, so its field and energy are checked.
        BattlePlayer player = battlePlayers[0];

        battlePositions = new List<int>();
        //リプレイ
        if (isReplay || isBattleSkip)
            return false;
        if (selectMode != BattleFieldCanvas.SELECT_MODE.NONE)
            return false;
        
        // A full field of three cards leaves no position, so the put is refused.
        if (player.fieldCards.Count >= 3)
            return false;
        // Allows a put up to 0.4 energy short. Example: a cost 3 card is allowed at 2.6 energy.
        // The highlight in RefreshActive needs the full cost.
        if (player.energy_f + 0.4f < battleCard.Cost)
            return false;


        // In a tutorial the observer names the one allowed position.
        if (battleScript.isObserve)
        {
            int battlePosition = battleScript.getEventPutPosition();
            battlePositions.Add(battlePosition);
        }
        else
        {
            // Cards that queued trash acts will remove do not block their positions. Example:
            // field cards at 1 and 2 with a queued trash of the card at 2 give positions 2 and 3.
            List<int> trashCards = new List<int>();
            //デバッグトラッシュ中はスキップ
            foreach (Dictionary<string, object> actDic in oActList)
            {
                if (actDic.ContainsKey("trash"))
                    trashCards.Add((int)(long)actDic["trash"]);
            }
            List<BattleCard> positonCheckCards = new List<BattleCard>();
            foreach (BattleCard fieldCard in player.fieldCards)
            {
                bool isTrash = false;
                foreach (int trashIndex in trashCards)
                {
                    if (fieldCard.index == trashIndex)
                    {
                        isTrash = true;
                        break;
                    }
                }
                if (!isTrash)
                    positonCheckCards.Add(fieldCard);
            }
            // Battle positions are 1 to 3; only the free ones are offered.
            for (int i = 1;i <= 3;i++)
            {
                bool isOk = true;
                foreach (BattleCard fieldCard in positonCheckCards)
                {
                    if (fieldCard.battlePosition == i)
                    {
                        isOk = false;
                        break;
                    }
                }
                if (isOk)
                    battlePositions.Add(i);
            }
        }
        return true;
    }

    public bool IActionSPEnabled(BattlePlayer player, SPAttack sp)
    {
        //リプレイ
        if (isReplay || isBattleSkip)
            return false;
        if (selectMode != BattleFieldCanvas.SELECT_MODE.NONE)
            return false;
        
        if (!player.jobCard.isThisSide)
            return false;
        if (player.jobCard.spRecastTime > 0)
            return false;

        if (battleScript.isObserve)
        {
            return battleScript.isEventUseSP(sp);
        }

        return true;
    }

    /// <summary>
    /// Starting a drag previews the energy the card costs and shows its skill for a possible target
    /// choice.
    /// </summary>
    public void IActionPutStart(BattleCard battleCard)
    {
        battleHandCardsCanvas.ViewUseEnergy(battleCard.isThisSide, battleCard.Cost);
        battleUICanvas.ViewPutSelectSkillCard(battleCard);
    }

    public void IActionPutSelect(bool isPutDrag, BattleCard battleCard, int position)
    {
        if (isPutDrag)
        {
            battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.START, battleCard.isThisSide, position);
        }
        else
        {
            battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.END, false);
        }
    }

    /// <summary>
    /// Called when the drop is accepted. The special move preview closes first so it does not
    /// overlap the target message.
    /// </summary>
    public void IActionPutCard(BattleCard battleCard, int position)
    {
        battleUICanvas.ViewSPAttackClose();

        List<BattleCard> selectTargets;
        // isSelect is true only for a first skill whose target is SELECT or SELECT_ENEMY, and
        // selectTargets holds the candidates that pass SkillCon.
        bool isSelect = battleCard.player.GetSelectSkillTargets(battleCard.skillList, out selectTargets);

        BattleHandCardUI battleHandCardUI = battleCard.battleCardObject.GetComponent<BattleHandCardUI>();
        // selectMode is reset before the branch, so a put without a selection leaves no mode
        // behind.
        selectMode = BattleFieldCanvas.SELECT_MODE.NONE;

        // A card whose first skill needs a chosen target enters target mode, and the put is sent
        // only after a target is picked.
        if (isSelect && selectTargets.Count > 0)
        {
            selectMode = BattleFieldCanvas.SELECT_MODE.PUT_SKILL;
            funcGetTargets = () => {
                List<BattleCard> selectTargetsInner;
                battleCard.player.GetSelectSkillTargets(battleCard.skillList, out selectTargetsInner);
                return selectTargetsInner;
            };
            RefreshActive();

            selectPutCard = battleCard;
            selectPutCardPos = position;
            battleHandCardUI.PutSelectHoldStart(position);
            battleUICanvas.ViewSkill(battleCard);

            battleUICanvas.ViewPutSelectMessage(true);
        }
        else
        {
            // With no choice to make, or no valid target, the put is sent at once with a select
            // value of 0.
            battleHandCardUI.PutReserve(position);
            battleHandCardsCanvas.ViewUseEnergy(true, 0);
            battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.END, false);
            // The card is shown as reserved until the server answers, and the cancel action puts
            // it back if the input is rejected.
            ActManagerInput(IDictionaryPut(battleCard.index, position, 0), () => { battleHandCardUI.PutReserveCancel(); });

            // The tutorial observer is told about the put so its script can move on.
            battleScript.EventPutCard(battleCard);
        }
    }

    public void IActionPutCancel()
    {
        battleUICanvas.ViewSPAttackClose();
        battleHandCardsCanvas.ViewUseEnergy(true, 0);
        battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.END, false);
    }

    /// <summary>
    /// The caller gets the same target function that RefreshActive uses, so the canvas and the
    /// highlight agree on the targets.
    /// </summary>
    public void IActionSPStart(BattlePlayer player, SPAttack sp, out Func<List<BattleCard>> GetTargets)
    {
        funcGetTargets = () =>
        {
            List<BattleCard> selectTargetsInner;
            player.GetSelectSPTargets(sp, out selectTargetsInner);
            return selectTargetsInner;
        };
        GetTargets = funcGetTargets;

        isRefreshActiveSPSelectTargets = false;
        selectMode = BattleFieldCanvas.SELECT_MODE.SP_SKILL;
        battleFieldCanvas.ViewSPSelect(true);
        battleUICanvas.ViewSPSelectMessage(true);
        RefreshActive();
    }

    public void IActionSPSelect(BattlePlayer player, SPAttack sp, bool isSelect, BattleCard targetCard)
    {
        isRefreshActiveSPSelectTargets = false;
        // A true result from GetSelectSPTargets means a single-target move, so only the card under
        // the finger is highlighted.
        if (isSelect)
        {
            List<BattleCard> selectTargets;
            if (player.GetSelectSPTargets(sp, out selectTargets))
            {
                battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.START, new List<BattleCard>() { targetCard });
            }
            else
            {
                // With an area move the whole target set is highlighted, and RefreshActive keeps
                // that highlight up to date while the flag is set.
                isRefreshActiveSPSelectTargets = true;
                battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.START, selectTargets);
            }
        }
        else
        {
            battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.END, null);
        }
    }

    /// <summary>
    /// The move is sent with the target's index, and the cancel action clears the highlight if the
    /// server rejects it. The selection mode ends at once, without waiting for the answer.
    /// </summary>
    public void IActionSPAttack(BattlePlayer player, SPAttack sp, BattleCard targetCard)
    {
        UseSPReserve();
        ActManagerInput( IDictionarySP(sp.spId, targetCard.index), () => { UseSPReserveCancel(); });

        battleScript.EventUseSP(sp);
        selectMode = BattleFieldCanvas.SELECT_MODE.NONE;
        battleFieldCanvas.ViewSPSelect(false);
        battleUICanvas.ViewSPSelectMessage(false);
        RefreshActive();
    }

    public void IActionSPCancel()
    {
        // Cancelling ends the mode and removes the effects, the selection view and the message,
        // then refreshes the highlights.
        selectMode = BattleFieldCanvas.SELECT_MODE.NONE;
        battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.END, null);
        battleFieldCanvas.ViewSPSelect(false);
        battleUICanvas.ViewSPSelectMessage(false);
        RefreshActive();
    }

    /// <summary>
    /// Ends target mode for a pending put; a selection sends the put with the chosen target's
    /// index, no selection returns the card to the hand.
    /// </summary>
    public void IActionSelect(BattleFieldCanvas.SELECT_MODE mode, bool isSelect, BattleCard target)
    {
        // Reached only after IActionPutCard entered PUT_SKILL mode, so selectPutCard is set. The
        // mode is reset before RefreshActive so normal hand highlights return.
        selectMode = BattleFieldCanvas.SELECT_MODE.NONE;
        BattleHandCardUI battleHandCardUI = selectPutCard.battleCardObject.GetComponent<BattleHandCardUI>();
        RefreshActive();
        battleHandCardsCanvas.ViewUseEnergy(true, 0);
        battleFieldCanvas.ViewPutEffect(BattleFieldCanvas.EFFECT_ANIMATION.END, false);
        battleUICanvas.ViewSkillClose();

        if (isSelect)
        {
            if (mode == BattleFieldCanvas.SELECT_MODE.PUT_SKILL)
            {
                battleHandCardUI.PutSelectHoldEnd();
                battleHandCardUI.PutReserve(selectPutCardPos);
                // The chosen target's index is the put's select value, and the cancel action
                // undoes the reserved put if it is rejected.
                ActManagerInput( IDictionaryPut(selectPutCard.index, selectPutCardPos, target.index), () => { battleHandCardUI.PutReserveCancel(); });

                battleScript.EventPutCard(selectPutCard);
            }
        }
        else
        {
            if (mode == BattleFieldCanvas.SELECT_MODE.PUT_SKILL)
            {
                battleHandCardUI.PutSelectHoldCancel();
            }
        }
        battleUICanvas.ViewPutSelectMessage(false);
    }

    /// <summary>
    /// Ends any special move highlight when a special move act starts to play.
    /// </summary>
    private void UseSPStart()
    {
        battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.END, null);
    }

    private void UseSPReserve()
    {
    }

    /// <summary>
    /// The cancel action for a special move input clears the target highlight the selection left.
    /// </summary>
    private void UseSPReserveCancel()
    {
        battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.END, null);
    }

    /// <summary>
    /// The stamp menu opens only for the local side's job card, outside quests and replays, once
    /// the battle has started.
    /// </summary>
    public void IActionPlayerTap(BattlePlayer player)
    {
        //リプレイ
        if (isReplay || isBattleSkip)
            return;
        if (selectMode != BattleFieldCanvas.SELECT_MODE.NONE)
            return;
        //相手か、スタンプ不可の時は停止
        if ((isQuest)||(!isBattleStart))
            return;
        if (!player.jobCard.isThisSide)
            return;
        battleUICanvas.StampUI(player);
    }

    /// <summary>
    /// Stamps go out like any other input; their cancel action does nothing.
    /// </summary>
    public void IActionStamp(BattlePlayer player, int no, int group)
    {
        ActManagerInput( IDictionaryStamp(no, group), () => { StampCancel(); });
    }

    private void StampCancel()
    {
    }

    /// <summary>
    /// Quest retire is sent as an input; its cancel action does nothing.
    /// </summary>
    public void IActionQuestRetire()
    {
        ActManagerInput( IDictionaryRetire(), () => { RetireCancel(); });
    }

    private void RetireCancel()
    {
    }

    /// <summary>
    /// Has an effect only in a replay; ActManagerRun then leaves the scene at its next exit check.
    /// </summary>
    public void IActionReplayQuit()
    {
        if (isReplay)
        {
            isReplayQuit = true;
        }
    }

    private void DebugCancel()
    {
    }

    #endregion

    /////////////////////////
    //Act Controller       //
    /////////////////////////

    #region "Act Controller"
    public void IActionBattleStop(bool isStop)
    {
        // Repeated calls with the same state do nothing, so tweens are not paused or resumed
        // twice.
        if (isBattleStop == isStop)
            return;
        // The static pause flag is set with the field so that BattleWait instances see the same
        // state.
        isBattleStop = isStop;
        BattleWait.isPause = isBattleStop;
        if (isBattleStop)
        {
            EffectController.Instance.SuspendEffect (null);
            stopTweenList = new List<AbstractGoTween>();
            // Only running tweens with id 0 are paused, and only those are resumed later.
            List<AbstractGoTween> tweens = Go.tweensWithId(0);
            if (tweens != null)
            {
                foreach (AbstractGoTween t in tweens)
                {
                    if (t.state == GoTweenState.Running)
                    {
                        t.pause();
                        stopTweenList.Add(t);
                    }
                }
            }
        }
        else
        {
            // Only tweens recorded at the last stop are resumed; any tween paused by other code
            // stays paused.
            EffectController.Instance.ResumeEffect (null);
            if (stopTweenList != null)
            {
                foreach (AbstractGoTween t in stopTweenList)
                {
                    t.play();
                }
            }
        }
    }

    public void IActionReplaySpeed(float speed)
    {
        replaySpeed = speed;
    }

    /// <summary>
    /// Scales waits, effects and the running id 0 tweens together so the animations stay in step.
    /// </summary>
    private void SetBattleSpeed(float speed)
    {
        // The new speed goes to BattleWait, to effects, and to tweens running now. A tween started
        // later does not get the new scale from this call.
        BattleWait.timeScale = speed;
        EffectController.Instance.RateSpeed (speed, null);
        List<AbstractGoTween> tweens = Go.tweensWithId(0);
        if (tweens != null)
        {
            foreach (AbstractGoTween t in tweens)
            {
                if (t.state == GoTweenState.Running)
                {
                    t.timeScale = speed;
                }
            }
        }
    }

    #endregion

    /////////////////////////
    //Act Action Function  //
    /////////////////////////

    #region "ActAction"

    private IEnumerator ActPutCard(Dictionary<string, object> actDic, BattlePlayer player, BattleCard putCard, BattleCard drawCard, int message, int se)
    {
        // The put is logged first, and with debug mode on it also goes into the battle log view.
        Debug.Log("put:" + putCard.index);
        if (isDebugMode)
            BattleLogUI.AddLog(string.Format("[{0}][{1}]配置[{2}]", battleTimeUI.BattleTimeString, player.jobCard.name, putCard.name));
        if (!isBattleSkip)
        {
            // The put voice depends on cost: 5 or more gives PUT2, 1 to 4 gives PUT1, and a cost
            // of 0 gives no voice.
            if (putCard.Cost >= 5)
                Battle.EventVoice(Battle.EVENT.PUT2, player.jobType, 0f);
            else if (putCard.Cost >= 1)
                Battle.EventVoice(Battle.EVENT.PUT1, player.jobType, 0f);
        }

        float PutTime = 0f;
        float DrawTime = 0f;
        int deckNum = player.deckNum;
        {
            PutTime = battleFieldCanvas.ViewPutCard(isBattleSkip, player, putCard);
            if (drawCard != null)
                DrawTime = battleHandCardsCanvas.ViewDrawCard(isBattleSkip, player, drawCard);
        }
        // Waits for the longer of the put and draw animations. Example: a put of 0.8 and a draw of
        // 1.2 seconds waits 1.2.
        float time = Math.Max(PutTime, DrawTime);
        yield return new BattleWait(time);
        if (!isBattleSkip)
        {
            battleFieldCanvas.ViewCardLevel(putCard);
        }

        if (!isBattleSkip)
        {
            // Put messages and sounds come from the opponent's enemy data in slot 1.
            BattlePlayer enemyPlayer = battlePlayers[1];
            if (message > 0)
            {
                // Message and sound numbers are 1-based indexes into the enemy data, and an entry
                // of "0" means none.
                if (enemyPlayer.enemyData.messageArray[message - 1] != "0")
                {
                    battleUICanvas.ViewMessage(putCard, enemyPlayer.enemyData.messageArray[message - 1]);
                }
            }
            if (se > 0)
            {
                if (enemyPlayer.enemyData.seArray[se - 1] != "0")
                {
                    SoundManager.Instance.PlaySE(enemyPlayer.enemyData.seArray[se - 1]);
                }
            }
        }

        // Highlights are refreshed after each act because energy, hand and field may have changed.
        RefreshActive();
        // Each act coroutine removes its act from both lists when done; an empty act list is what
        // lets the run loop end the battle.
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActDeckDamage(Dictionary<string, object> actDic, BattlePlayer player)
    {
        Debug.Log("deck:" + player.jobCard.index);
        int deckNum = player.deckNum;
        // Only the local player's deck count is shown on the UI.
        if (player.isThisSide)
        {
            battleUICanvas.ViewMainPlayerDeckCount(deckNum);
        }
        // The deck damage animation only plays once the deck is empty.
        if (player.deckNum == 0)
        {
            float time = battleFieldCanvas.ViewDeckDamage(isBattleSkip, player);
            yield return new BattleWait(time);
        }

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActAttack(Dictionary<string, object> actDic, BattleCard atkCard, BattleCard defCard, List<BattleCard> targetCards ,float delay)
    {
        Debug.Log("attack:" + atkCard.index + " def:" + defCard.index);
        if (isDebugMode)
            BattleLogUI.AddLog(string.Format("[{0}][{1}]攻撃[{2}({3})]>[{4}({5})]", battleTimeUI.BattleTimeString, atkCard.player.jobCard.name, atkCard.name, atkCard.actValue, defCard.name, defCard.actValue));

        // The view method gets the delay and returns the total time, which this coroutine waits
        // before releasing the act.
        float time = battleFieldCanvas.ViewAttack(isBattleSkip, atkCard, defCard, delay);
        yield return new BattleWait(time);

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActSkill(Dictionary<string, object> actDic, BattleCard useCard, Skill useSkill, List<BattleCard> cardArray)
    {
        Debug.Log("skill:" + useCard.index + " :" + useSkill.name);
        if (isDebugMode)
        {
            string defCardString = string.Empty;
            foreach (BattleCard defCard in cardArray)
                defCardString += string.Format("[{0}({1})]", defCard.name, defCard.actValue);
            BattleLogUI.AddLog(string.Format("[{0}][{1}]{2}[{3}]>{4}]", battleTimeUI.BattleTimeString, useCard.player.jobCard.name, useSkill.name, useCard.name, defCardString));
        }
        // The animation time comes from the field canvas. The used-skill display is added only
        // outside skip mode.
        float time = battleFieldCanvas.ViewSkill(isBattleSkip, useCard, useSkill, cardArray);
        if (!isBattleSkip)
        {
            battleUICanvas.AddUseSkill(useCard, useSkill);
        }
        yield return new BattleWait(time);

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActSubSkill(Dictionary<string, object> actDic, List<BattleCard> cardArray)
    {
        Debug.Log("SubSkill");
        foreach (BattleCard card in cardArray)
        {
            // Sub skills show the changed numbers of each affected card and then wait a fixed 0.3.
            battleFieldCanvas.ViewCardNumber(card, 0f);
        }
        yield return new BattleWait(0.3f);

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActCountSkill(Dictionary<string, object> actDic, List<BattleCard> cardArray)
    {
        foreach (BattleCard card in cardArray)
        {
            battleFieldCanvas.ViewCardNumber(card, 0f);
        }
        yield return new BattleWait(0.3f);

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActSPAttack(Dictionary<string, object> actDic, BattlePlayer usePlayer, SPAttack useSp)
    {
        Debug.Log("sp:" + useSp.name);
        // The special move animation time is returned by the field canvas and waited for before
        // the act is released.
        float time = battleFieldCanvas.ViewSPAttack(isBattleSkip, usePlayer, useSp);
        yield return new BattleWait(time);

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActTurnStart(Dictionary<string, object> actDic, BattlePlayer player, int battleTime)
    {
        battleFieldCanvas.ViewTurnStart(player);
        // The clock only ever moves down, so a late turn start does not rewind it.
        if (battleTimeUI.BattleTime > battleTime)
        {
            battleTimeUI.BattleTime = battleTime;
        }
        // The 60 voice plays only for the local player's turn start, outside skip mode, when the
        // remaining time is exactly 60.
        if ((isBattleSkip == false) && player.isThisSide == true && battleTime == 60)
        {
            Battle.EventVoice(Battle.EVENT.TIME_60, player.jobType, 0f);
        }

        RefreshActive();

        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
        yield break;
    }

    private IEnumerator ActTrash(Dictionary<string, object> actDic, BattlePlayer player, BattleCard trashCard)
    {
        Debug.Log("trash:" + trashCard.index);
        if (isDebugMode)
            BattleLogUI.AddLog(string.Format("[{0}][{1}]トラッシュ[{2}]", battleTimeUI.BattleTimeString, player.jobCard.name, trashCard.name));
        float time = battleFieldCanvas.ViewMoveTrash(isBattleSkip, trashCard);
        yield return new BattleWait(time);

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActStamp(Dictionary<string, object> actDic, BattlePlayer player, int no, int group)
    {
        Debug.Log("stamp");
        // A stamp is shown and its act released on the next frame.
        battleUICanvas.ViewStamp(player, no);
        yield return null;
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActMessage(Dictionary<string, object> actDic, int message)
    {
        // Messages belong to the opponent in slot 1. The number indexes its message array from 1,
        // so 3 reads element 2.
        BattlePlayer enemyPlayer = battlePlayers[1];
        if (message > 0)
        {
            //0はセリフなし
            if (enemyPlayer.enemyData.messageArray[message - 1] != "0")
            {
                battleUICanvas.ViewMessage(enemyPlayer.jobCard, enemyPlayer.enemyData.messageArray[message - 1]);
            }
        }
        yield return null;
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActSE(Dictionary<string, object> actDic, int se)
    {
        // Sound acts are silent in skip mode but still release their act after a frame.
        if (!isBattleSkip)
        {
            BattlePlayer enemyPlayer = battlePlayers[1];
            if (se > 0)
            {
                //0はSEなし
                if (enemyPlayer.enemyData.seArray[se - 1] != "0")
                {
                    SoundManager.Instance.PlaySE(enemyPlayer.enemyData.seArray[se - 1]);
                }
            }
        }

        yield return null;
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }
  
    private IEnumerator ActAEnd(Dictionary<string, object> actDic, List<BattleCard> cardArray)
    {
        // An action end only shows the new action speeds and finishes in the same frame.
        battleFieldCanvas.ViewCardsSpeed(isBattleSkip, cardArray);

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
        yield break;
    }

    private IEnumerator ActTurnEnd(Dictionary<string, object> actDic, BattlePlayer player)
    {
        // A turn end shows the job card's numbers and finishes in the same frame.
        battleFieldCanvas.ViewCardNumber(player.jobCard, 0f);

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
        yield break;
    }
    
    /// <summary>
    /// Plays the result in order: time-up effect, the opponent's remark, the lose effect, the
    /// result effect and music, then 3 more seconds before isBattleEndAct is set.
    /// </summary>
    private IEnumerator ActBattleEnd(Dictionary<string, object> actDic, int win, bool isTimeUp)
    {
        Debug.Log("battle_end");
        if (isDebugMode)
        {
            string resultString = string.Empty;
            if (isTimeUp)
                resultString += "タイムアップ ";
            if (win == 1)
                resultString += "勝ち";
            else if (win == 2)
                resultString += "負け";
            else
                resultString += "引き分け";
            BattleLogUI.AddLog(string.Format("[{0}]{1}", battleTimeUI.BattleTimeString, resultString));
        }

        BattlePlayer mainPlayer = battlePlayers[0];
        {
            // On time up the clock is forced to 0 before the time-up effect and voice.
            if (isTimeUp)
            {
                battleTimeUI.BattleTime = 0;
                EffectController.Instance.PlayEffect("effect905", BattleWait.timeScale, 0f, this.battleFieldCanvas.MainRect.position);
                yield return new BattleWait(EffectController.Instance.EffectTime("effect905", 0));

                Battle.EventVoice(Battle.EVENT.TIME_OUT, mainPlayer.jobType, 0f);
            }
        }

        BattlePlayer enemyPlayer = battlePlayers[1];
        // Only an opponent built by SetMonster has the COMMON job type and enemy data, so remarks
        // are looked up only then.
        if (enemyPlayer.jobType == JOB_TYPE.COMMON)
        {
            bool isMessageSEWait = false;
            if ((win == 1))
            {
                if (enemyPlayer.enemyData.winMessage != "0")
                {
                    isMessageSEWait = true;
                    battleUICanvas.ViewMessage(enemyPlayer.jobCard, enemyPlayer.enemyData.winMessage);
                }
                if (enemyPlayer.enemyData.winSE != "0")
                {
                    isMessageSEWait = true;
                    SoundManager.Instance.PlaySE(enemyPlayer.enemyData.winSE);
                }
            }
            if ((win == 2))
            {
                if (enemyPlayer.enemyData.loseMessage != "0")
                {
                    isMessageSEWait = true;
                    battleUICanvas.ViewMessage(enemyPlayer.jobCard , enemyPlayer.enemyData.loseMessage);
                }
                if (enemyPlayer.enemyData.loseSE != "0")
                {
                    isMessageSEWait = true;
                    SoundManager.Instance.PlaySE(enemyPlayer.enemyData.loseSE);
                }
            }
            if (isMessageSEWait)
            {
                yield return new BattleWait(2f);
            }
        }

        // Each result uses its own effect and music, and the code waits for the effect's length
        // before the voice.
        if (win == 1)
        {
            // The lose effect is shown with 2 when the local player wins and with 1 when the local
            // player loses; a draw shows none.
            yield return LoseEffect(2);
            EffectController.Instance.PlayEffect("effect901", BattleWait.timeScale, 0f, this.battleFieldCanvas.MainRect.position);
            SoundManager.Instance.PlayBGM("bgm009");
            yield return new BattleWait(EffectController.Instance.EffectTime("effect901", 0));

            Battle.EventVoice(isQuest ? Battle.EVENT.BATTLE_RESULT_WIN_NPC : Battle.EVENT.BATTLE_RESULT_WIN_PVP, mainPlayer.jobType, 0f);
        }
        else if (win == 2)
        {
            yield return LoseEffect(1);

            EffectController.Instance.PlayEffect("effect902", BattleWait.timeScale, 0f, this.battleFieldCanvas.MainRect.position);
            SoundManager.Instance.PlayBGM("bgm010");
            yield return new BattleWait(EffectController.Instance.EffectTime("effect902", 0));

            Battle.EventVoice(isQuest ? Battle.EVENT.BATTLE_RESULT_LOSE_NPC : Battle.EVENT.BATTLE_RESULT_LOSE_PVP, mainPlayer.jobType, 0f);
        }
        else
        {
            EffectController.Instance.PlayEffect("effect903", BattleWait.timeScale, 0f, this.battleFieldCanvas.MainRect.position);
            SoundManager.Instance.PlayBGM("bgm011");
            yield return new BattleWait(EffectController.Instance.EffectTime("effect903", 0));

            Battle.EventVoice(Battle.EVENT.DRAW, mainPlayer.jobType, 0f);
        }

        // A final 3 second pause before the result allows the scene to be left.
        yield return new BattleWait(3f);

        // Set only after all result effects, so the scene is not left while they are still
        // playing.
        isBattleEndAct = true;
        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    private IEnumerator ActSuddenDeath(Dictionary<string, object> actDic, BattlePlayer player)
    {
        // Sudden death is shown only for the local player's act, and it also sets additionalTime.
        if (player.playerNum == battlePlayers[0].playerNum)
        {
            if (!isBattleSkip)
            {
                battleFieldCanvas.ViewSuddenDeath();
            }
            additionalTime = true;
        }
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
        yield break;
    }

    private IEnumerator LoseEffect(int playerNumber)
    {
        // Plays one sound and the lose view for the given player number, then waits 1.5.
        SoundManager.Instance.PlaySE("se113b");
        battleFieldCanvas.ViewLoseEffect(playerNumber);
        yield return new BattleWait(1.5f);
    }

    private IEnumerator DebugDraw(Dictionary<string, object> actDic, BattlePlayer player, BattleCard drawCard)
    {
        Debug.Log("dev draw:" + drawCard.index);
        int deckNum = player.deckNum;
        // A debug draw only animates; the card was already placed in the hand by SetCardArray.
        float time = battleHandCardsCanvas.ViewDrawCard(isBattleSkip, player, drawCard);
        yield return new BattleWait(time);

        RefreshActive();
        PlayActList.Remove(actDic);
        oActList.Remove(actDic);
    }

    #endregion

    public void debugButtonOn()
    {
    }

    #region "Network"

    /// <summary>
    /// Arena and friend battles are set up from the server's mbt1210 answer.
    /// </summary>
    private void SetUpArena()
    {
        MBT1210Done();
    }

    private void SetUpReplay()
    {
        // The replay type picks the request; both code and connection code stay on rep1120 unless
        // the type is Others.
        string code = string.Empty;
        ConnectionCode connectionCode = ConnectionCode.rep1120;
        if (SingletonMonoBehaviour<UserData>.Instance.replayType == ReplayType.Myself)
        {
            code = "rep1120";
            connectionCode = ConnectionCode.rep1120;
        }
        else if (SingletonMonoBehaviour<UserData>.Instance.replayType == ReplayType.Others)
        {
            code = "rep1210";
            connectionCode = ConnectionCode.rep1210;
        }
        Dictionary<string, object> nodeParam = new Dictionary<string, object>() {
            { "code", code }, { "replay_id", SingletonMonoBehaviour<UserData>.Instance.replayId } };
        Dictionary<string, object> param = new Dictionary<string, object>() {
            { "node_param", nodeParam } };
        // The card array is applied in SetUp first, and the replay acts are fed later by
        // ReplayActRun.
        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect(connectionCode, param, (response) => {
            Dictionary<string, object> json = Json.Deserialize(response) as Dictionary<string, object>;
            SetUp(json);
            SetReplayActArray((List<object>)json["actarray"]);
        }, true);
    }

    /// <summary>
    /// Requests the battle for the current matching id, and the answer's node data goes straight
    /// into SetUp.
    /// </summary>
    private void MBT1210Done()
    {
        Debug.Log("MBT1210 Done");
        Debug.Log("mid:" + SingletonMonoBehaviour<UserData>.Instance.MatchingID);
        Dictionary<string, object> nodeParam = new Dictionary<string, object>() {
            { "code", "mbt1210" }, { "mid", SingletonMonoBehaviour<UserData>.Instance.MatchingID } };
        Dictionary<string, object> param = new Dictionary<string, object>() {
            { "node_param", nodeParam } };
        // The trailing argument is true here, as for the replay and rebuild requests, and false
        // for the act requests.
        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect(ConnectionCode.mbt1210, param, (response) => {
            Dictionary<string, object> json = Json.Deserialize(response) as Dictionary<string, object>;
            SetUp(json);
        }, true);
    }

    /// <summary>
    /// The act numbers are sent as boxed longs, collected by CheckActList.
    /// </summary>
    private void MBT1270Done(List<object> actNumList)
    {
        Debug.Log("MBT1270 Done");
        // Holds CheckActList off until the missing acts have been added.
        IsConnectMBT1270 = true;
        Dictionary<string, object> nodeParam = new Dictionary<string, object>() {
            { "code", "mbt1270" }, { "act_nums", actNumList } };
        Dictionary<string, object> param = new Dictionary<string, object>() {
            { "node_param", nodeParam } };
        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect(ConnectionCode.mbt1270, param, (response) => {
            Dictionary<string, object> json = Json.Deserialize(response) as Dictionary<string, object>;
            List<object> actArray = (List<object>)json["actarray"];
            for (int i = 0; i < actArray.Count; i++)
            {
                Dictionary<string, object> hisDic = (Dictionary<string, object>)actArray[i];
                Dictionary<string, object> actDic = (Dictionary<string, object>)hisDic["act"];
                ActManagerAdd(actDic);
            }
            // Clearing the flag after the acts are queued lets the next CheckActList sort them in
            // and release the filled gap.
            IsConnectMBT1270 = false;
        }, false);
    }

    /// <summary>
    /// Handler for mbt3110 reports. The input array goes to ActManagerInputNum, and each act entry
    /// is unwrapped from "act" and queued.
    /// </summary>
    public void OnReceiveReport(string e)
    {
        Debug.Log("[SocketIO] Update state confirmation: " + e);
        Dictionary<string, object> json = Json.Deserialize(e) as Dictionary<string, object>;
        List<object> actArray = (List<object>)json["actarray"];
        // Input results are handled before the error check, so rejected inputs are undone even in
        // an error report.
        if (json.ContainsKey("input_array"))
        {
            List<object> inputArray = (List<object>)json["input_array"];
            ActManagerInputNum(inputArray);
        }
        // Input reports are applied even when the report carries an error, but its acts are not.
        int error = Convert.ToInt32(json["error"]);
        if (error != 0)
            return;
        // The acts are queued in report order; CheckActList puts them in number order afterwards.
        for (int i = 0; i < actArray.Count; i++)
        {
            Dictionary<string, object> hisDic = (Dictionary<string, object>)actArray[i];
            Dictionary<string, object> actDic = (Dictionary<string, object>)hisDic["act"];
            ActManagerAdd(actDic);
        }
    }

    private void MBT1220Done(Dictionary<string, object> input, Action<int> inputResponseAction)
    {
        // The same input dictionary is not sent twice in a row.
        if (_DicOR != null && _DicOR == input)
            return;
        _DicOR = input;
        Debug.Log("MBT1220 Done!!");
        Debug.Log("mid:" + SingletonMonoBehaviour<UserData>.Instance.MatchingID);
        Dictionary<string, object> nodeParam = new Dictionary<string, object>() {
            { "code", "mbt1220" }, { "mid", SingletonMonoBehaviour<UserData>.Instance.MatchingID }, { "input", input } };
        Dictionary<string, object> param = new Dictionary<string, object>() {
            { "node_param", nodeParam } };
        // A failed connection reports -1, which makes the response callback run the cancel action
        // at once.
        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect_Battle(ConnectionCode.mbt1220, param, (success, data) => {
            Debug.Log(data);
            if (success)
            {
                Dictionary<string, object> json = Json.Deserialize(data) as Dictionary<string, object>;
                int result = Convert.ToInt32(json["result"]);
                // A result of 12 returns without calling back, so the input stays reserved.
                if (result == 12)
                    return;
                int inputNum = Convert.ToInt32(json["input_num"]);
                inputResponseAction(inputNum);
            }
            else
            {
                inputResponseAction(-1);
            }
        }, false);
    }

    /// <summary>
    /// Public entry point for rebuilding a battle after the app wakes; the mode comes from
    /// UserData.AwakeFromLine.
    /// </summary>
    public void RebuildBattleScene(int mode)
    {
        MBT1260Done(mode);
    }

    private void MBT1260Done(int mode)
    {
        Debug.Log("MBT1260 Done!!");
        Dictionary<string, object> nodeParam = new Dictionary<string, object>() {
            { "code", "mbt1260" }, { "mid", SingletonMonoBehaviour<UserData>.Instance.MatchingID } };
        Dictionary<string, object> param = new Dictionary<string, object>() {
            { "node_param", nodeParam } };
        SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect(ConnectionCode.mbt1260, param, (response) => {
            // The counter goes up on every response, before the result is checked.
            SingletonMonoBehaviour<UserData>.Instance.QID_OR++;
            Debug.Log(response);
            Dictionary<string, object> json = Json.Deserialize(response) as Dictionary<string, object>;
            int result = Convert.ToInt32(json["result"]);
            // A result of 12 means there is no battle to rebuild, so the scene is left.
            if (result == 12)
            {
                // The cancel coroutine hides the canvases and sets isSetUp, so the waiting scene
                // transition completes before the scene is left.
                StartCoroutine(cancelBattleCoroutine());
                return;
            }
            Dictionary<string, object> initData = (Dictionary<string, object>)json["init_data"];
            // The mode picks which battle type the rebuilt battle takes; any other value sets
            // nothing up, but the acts are still queued.
            switch (mode)
            {
            // Modes 12 and 22 rebuild a multi battle, recording the quest and challenge ids and
            // the stage name.
            case 12:
            case 22:
                SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = Convert.ToInt32(json["quest_id"]);
                SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = Convert.ToInt32(json["challenge_id"]);
                if (mode == 12)
                {
                    foreach (QuestData questData in QUESTSTATUS.QuestDic.Values)
                    {
                        if (questData.QUEST_ID == SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID)
                        {
                            SingletonMonoBehaviour<UserData>.Instance.SelectedSymbolID = questData.SYMBOL_ID;
                            SingletonMonoBehaviour<UserData>.Instance.StageName = questData.NAME;
                            break;
                        }
                    }
                }
                else
                {
                    SingletonMonoBehaviour<UserData>.Instance.StageName = CHALLENGEQUESTSTATUS.ChallengeQuest.Find(x => x.CHALLENGE_ID == SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID).NAME;
                }
                // Marks the battle as multi so the stored result is shifted by 10.
                _IsMulti = true;
                SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.MULTI;
                SetUp(initData);
                break;
            // Modes 31 to 34 rebuild an arena or friend battle and clear the multi flag.
            case 31:
            case 32:
                _IsMulti = false;
                SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.ARCADE;
                SetUp(initData);
                break;
            case 33:
            case 34:
                _IsMulti = false;
                SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.FRIEND;
                SetUp(initData);
                break;
            }
            // The played acts in the answer are queued so that playback replays the battle up to
            // its current state.
            List<object> actArray = (List<object>)json["actarray"];
            for (int i = 0; i < actArray.Count; i++)
            {
                Dictionary<string, object> hisDic = (Dictionary<string, object>)actArray[i];
                Dictionary<string, object> actDic = (Dictionary<string, object>)hisDic["act"];
                ActManagerAdd(actDic);
            }
        }, true);
    }

    #endregion
    
    /// <summary>
    /// Refreshes card highlights. With no selection, hand cards that fit on the field and are
    /// affordable glow; in target mode, the current targets are marked as selectable.
    /// </summary>
    private void RefreshActive()
    {
        // Called after every act and selection change. It works out which cards to mark, then
        // pushes select and active flags to every job card and to every hand or field card object.
        List<BattleCard> canActiveCards;
        bool isTargetMode = true;
        // With no selection, the playable hand cards are marked active; in target mode the targets
        // are marked selectable instead.
        if (selectMode == BattleFieldCanvas.SELECT_MODE.NONE)
        {
            isTargetMode = false;
            canActiveCards = new List<BattleCard>();
            foreach (BattleCard handCard in battlePlayers[0].handCards)
            {
                bool isActive = true;
                // Three field cards fill every battle position, so no hand card is playable.
                if (battlePlayers[0].fieldCards.Count >= 3)
                    isActive = false;
                else if (battlePlayers[0].energy_f < handCard.Cost)
                    isActive = false;
                if (isActive)
                    canActiveCards.Add(handCard);
            }
        }
        else if (selectMode == BattleFieldCanvas.SELECT_MODE.PUT_SKILL)
        {
            // In put target mode, the field canvas also gets the target list to set up its
            // selection.
            canActiveCards = funcGetTargets();
            battleFieldCanvas.SelectTarget(selectMode, canActiveCards);
        }
        else if (selectMode == BattleFieldCanvas.SELECT_MODE.SP_SKILL)
        {
            canActiveCards = funcGetTargets();

            //動作を出さない場合は出す
            if (isRefreshActiveSPSelectTargets)
            {
                battleFieldCanvas.ViewSPEffects(BattleFieldCanvas.EFFECT_ANIMATION.START, canActiveCards);
            }
        }
        else
        {
            canActiveCards = new List<BattleCard>();
        }

        //対象判定アニメーション
        List<BattleCard> jobCards = new List<BattleCard>();
        // Job cards and summon cards are handled separately because they use different UI
        // components.
        List<BattleCard> summonCards = new List<BattleCard>();
        foreach (BattlePlayer player in battlePlayers)
        {
            jobCards.Add(player.jobCard);
            summonCards.AddRange(player.handCards);
            summonCards.AddRange(player.fieldCards);
        }
        // Every job card gets its select flag and a refresh of its special move state, including
        // the opponents' cards.
        foreach (BattleCard jobCard in jobCards)
        {
            bool isViewSelect = false;
            if (canActiveCards.Contains(jobCard))
            {
                isViewSelect = true;
            }
            BattleJobCardUI battleCardUI = jobCard.battleCardObject.GetComponent<BattleJobCardUI>();
            battleCardUI.ViewSelect = isViewSelect;
            battleCardUI.RefreshSPActive();
        }
        // Hand and field cards of all players are updated, so marks left on the opponent's cards
        // are cleared too.
        foreach (BattleCard summonCard in summonCards)
        {
            bool isViewSelect = false;
            bool isViewActive = false;
            if (canActiveCards.Contains(summonCard))
            {
                if (isTargetMode)
                {
                    isViewSelect = true;
                }
                else
                {
                    isViewActive = true;
                }
            }
            // Cards without an object or without a BattleCardUI are skipped.
            if (summonCard.battleCardObject != null)
            {
                BattleCardUI battleCardUI = summonCard.battleCardObject.GetComponent<BattleCardUI>();
                if (battleCardUI != null)
                {
                    // In target mode the active glow is turned off; otherwise the select mark is
                    // turned off, so a card never shows both.
                    if (isTargetMode)
                    {
                        battleCardUI.CardImageUI.ViewSelect = isViewSelect;
                        battleCardUI.CardImageUI.ViewActive = false;
                    }
                    else
                    {
                        battleCardUI.CardImageUI.ViewSelect = false;
                        battleCardUI.CardImageUI.ViewActive = isViewActive;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Model of one player: its job card, its hand, field and trash lists, and the energy and level
    /// values sent by the server.
    /// </summary>
    public class BattlePlayer
    {
        public bool isThisSide;
        public int playerNum;
        public int group;
        /// <summary>
        /// energy_f is the current energy compared with card costs. energy_up comes from each turn
        /// start. energySPreserve comes from the turn end "spr" value.
        /// </summary>
        public float energy_f;
        public float energy_up;
        public int energySPreserve;
        public BattleCard jobCard;
        public List<BattleCard> trashCards = new List<BattleCard>();
        public List<BattleCard> handCards = new List<BattleCard>();
        public List<BattleCard> fieldCards = new List<BattleCard>();
        public int deckNum;
        public int lv;
        public float lv_const;
        public JOB_TYPE jobType;
        public EnemyData enemyData;
        public BattlePlayer(int num, bool isThisSide)
        {
            this.isThisSide = isThisSide;
            this.playerNum = num;
            jobCard = new BattleCard(this);
        }

        /// <summary>
        /// Looks through hand, field, trash and the job card; returns null if the index is not
        /// found.
        /// </summary>
        public BattleCard GetCardWithIndex(int cardIndex)
        {
            // Searches hand, field and trash first and the job card last, returning the first card
            // with the index.
            List<BattleCard> checkCards = new List<BattleCard>();
            checkCards.AddRange(handCards);
            checkCards.AddRange(fieldCards);
            checkCards.AddRange(trashCards);
            checkCards.Add(jobCard);

            foreach (BattleCard checkCard in checkCards)
            {
                if (checkCard.index == cardIndex)
                {
                    return checkCard;
                }
            }
            return null;
        }

        /// <summary>
        /// Players are searched in array order, so a duplicate index would resolve to the earlier
        /// player.
        /// </summary>
        public static BattleCard GetPlayersCardWithIndex(BattlePlayer[] players, int cardIndex)
        {
            foreach (BattlePlayer player in players)
            {
                BattleCard checkCard = player.GetCardWithIndex(cardIndex);
                if (checkCard != null)
                    return checkCard;
            }
            return null;
        }

        public void DrawCards(List<BattleCard> cards)
        {
            foreach (BattleCard card in cards)
            {
                DrawCard(card);
            }
        }

        /// <summary>
        /// Hand slots are numbered from 1 and the new card takes the first gap. Example: slots 1,
        /// 2, 4 give slot 3, inserted at list index 2. The hand list must stay sorted by slot.
        /// </summary>
        public void DrawCard(BattleCard card)
        {
            // Example: an empty hand gives slot 1. A hand at slots 1 and 2 gives slot 3, appended
            // at list index 2.
            int insertIndex = 1;
            foreach (BattleCard handCard in handCards)
            {
                if (insertIndex < handCard.handPosition)
                {
                    break;
                }
                insertIndex++;
            }
            card.handPosition = insertIndex;
            handCards.Insert(insertIndex - 1, card);
        }

        /// <summary>
        /// Moves the card from the hand list to the field list; its battle position is set
        /// separately from the server's cardarray.
        /// </summary>
        public void PutCard(BattleCard card)
        {
            // Slot 0 marks a card as no longer in hand.
            card.handPosition = 0;
            handCards.Remove(card);
            fieldCards.Add(card);
        }

        /// <summary>
        /// Summoned cards go straight to the field without touching the hand list.
        /// </summary>
        public void SummonCard(BattleCard card)
        {
            card.handPosition = 0;
            fieldCards.Add(card);
        }

        /// <summary>
        /// Finds the first free position from startPos, wrapping from 3 to 1. Example: start 2 with
        /// 2 and 3 taken gives 1. Returns 0 when all three are taken.
        /// </summary>
        public int PutBattlePosition(int startPos = 1)
        {
            // At most three positions are tried, so the loop ends even when the field is full.
            int returnPosition = 0;
            int checkPosition = startPos;
            for (int i = 0; i < 3; i++)
            {
                bool isOk = true;
                foreach (BattleCard fieldCard in fieldCards)
                {
                    if (fieldCard.battlePosition == checkPosition)
                    {
                        isOk = false;
                        break;
                    }
                }
                if (isOk)
                {
                    returnPosition = checkPosition;
                    break;
                }
                else
                {
                    checkPosition++;
                    if (checkPosition > 3)
                        checkPosition = 1;
                    continue;
                }
            }
            return returnPosition;
        }

        //スキル選択
        public bool GetSelectSkillTargets(List<Skill> skills, out List<BattleCard> skillTargets)
        {
            // The candidates are the field cards and job cards of every player; hand cards are
            // never targets.
            BattlePlayer[] mainPlayers = BattleMain._instance.battlePlayers;
            bool isSelect = false;
            Skill useSkill = null;
            skillTargets = new List<BattleCard>();
            List<BattleCard> skillCards = new List<BattleCard>();
            foreach (BattlePlayer player in mainPlayers)
            {
                skillCards.AddRange(player.fieldCards);
                skillCards.Add(player.jobCard);
            }

            List<BattleCard> TargetCards = new List<BattleCard>();
            //1個目のスキルのターゲットを参照する
            if (skills.Count > 0)
                useSkill = skills[0];

            // Only the first skill is used. With no skills the target list stays empty and the
            // result is false.
            if(useSkill != null) 
            {
                switch(useSkill.target)
                {
                    // SELECT and SELECT_ENEMY are the only cases that ask the player to choose;
                    // they take non-job cards of the own or the other group.
                    case SKILL_TARGET.SELECT:
                    isSelect = true;
                    foreach (BattleCard skillCard in skillCards)
                    {
                        if ((this.group == skillCard.player.group) && (!skillCard.isPlayer))
                        {
                            TargetCards.Add(skillCard);
                        }
                    }
                    break;
                case SKILL_TARGET.SELECT_ENEMY:
                    isSelect = true;
                    foreach (BattleCard skillCard in skillCards)
                    {
                        if ((this.group != skillCard.player.group) && (!skillCard.isPlayer))
                        {
                            TargetCards.Add(skillCard);
                        }
                    }
                    break;
                case SKILL_TARGET.FRIEND_ALL:
                    foreach (BattleCard Card in skillCards)
                    {
                        if ((this.group == Card.player.group) && (!Card.isPlayer))
                        {
                            TargetCards.Add(Card);
                        }
                    }
                    break;
                case SKILL_TARGET.ENEMY_ALL:
                    foreach (BattleCard Card in skillCards)
                    {
                        if((this.group != Card.player.group) && (!Card.isPlayer))
                        {
                            TargetCards.Add(Card);
                        }
                    }
                    break;
                // PLAYER takes this player's job card. The *_ALL and ENEMY_PLAYER cases pick by
                // group, and only some include job cards.
                case SKILL_TARGET.PLAYER:
                    TargetCards.Add(this.jobCard);
                    break;
                case SKILL_TARGET.PLAYER_FRIEND_ALL:
                    foreach (BattleCard Card in skillCards)
                    {
                        if (this.group == Card.player.group)
                        {
                            TargetCards.Add(Card);
                        }
                    }
                    break;
                case SKILL_TARGET.ENEMY_PLAYER:
                    foreach (BattleCard Card in skillCards)
                    {
                        if ((this.group != Card.player.group) && (Card.isPlayer))
                        {
                            TargetCards.Add(Card);
                        }
                    }
                    break;
                case SKILL_TARGET.ENEMY_PLAYER_ENEMY_ALL:
                    foreach (BattleCard Card in skillCards)
                    {
                        if(this.group != Card.player.group)
                        {
                            TargetCards.Add(Card);
                        }
                    }
                    break;
                }
                // The chosen candidates are filtered through SkillCon, so a card failing the
                // skill's conditions cannot be targeted.
                foreach(BattleCard TargetCard in TargetCards)
                {
                    if(TargetCard.SkillCon(useSkill))
                    {
                        skillTargets.Add(TargetCard);
                    }
                }
            }
            return isSelect;
        }

        //SP攻撃
        public bool GetSelectSPTargets(SPAttack useSp, out List<BattleCard> spTargets)
        {
            // A special move uses the same target rules as a skill, based on its first skill.
            return GetSelectSkillTargets(useSp.skillList, out spTargets);
        }

        //SP確認
        public bool isAreaSelectSP(SPAttack useSp, out List<RectTransform> spAreaRects)
        {
            // Returns true for the four area targets along with the rectangles to highlight: the
            // three positions on the target side, plus the job card slot for the variants that
            // include the player.
            spAreaRects = new List<RectTransform>();
            BattleFieldCanvas battleFieldCanvas = BattleMain.Instance.battleFieldCanvas;

            bool isSelect = false;
            // Reads the first skill, so a move must have at least one.
            Skill useSkill = useSp.skillList[0];
            switch (useSkill.target)
            {
            case SKILL_TARGET.FRIEND_ALL:
                isSelect = true;
                for (int i = 0; i < 3; i++)
                {
                    spAreaRects.Add(battleFieldCanvas.GetBattlePositionTransform(this.jobCard.isThisSide, i + 1));
                }
                break;
            case SKILL_TARGET.ENEMY_ALL:
                isSelect = true;
                for (int i = 0; i < 3; i++)
                {
                    spAreaRects.Add(battleFieldCanvas.GetBattlePositionTransform(!this.jobCard.isThisSide, i+1));
                }
                break;
            case SKILL_TARGET.PLAYER_FRIEND_ALL:
                //プレイヤーも追加
                spAreaRects.Add(battleFieldCanvas.GetBattlePositionTransform(this.jobCard.isThisSide, this.jobCard.battlePosition));
                isSelect = true;
                for (int i = 0; i < 3; i++)
                {
                    spAreaRects.Add(battleFieldCanvas.GetBattlePositionTransform(this.jobCard.isThisSide, i + 1));
                }
                break;
            case SKILL_TARGET.ENEMY_PLAYER_ENEMY_ALL:
                //プレイヤーも追加
                spAreaRects.Add(battleFieldCanvas.GetBattlePositionTransform(!this.jobCard.isThisSide, this.jobCard.battlePosition));
                isSelect = true;
                for (int i = 0; i < 3; i++)
                {
                    spAreaRects.Add(battleFieldCanvas.GetBattlePositionTransform(!this.jobCard.isThisSide, i+1));
                }
                break;
            case SKILL_TARGET.SELECT:
            case SKILL_TARGET.SELECT_ENEMY:
            case SKILL_TARGET.SELF:
            case SKILL_TARGET.ENEMY_R1:
            case SKILL_TARGET.ENEMY:
            case SKILL_TARGET.ENEMY_AD:
            case SKILL_TARGET.PLAYER:
            case SKILL_TARGET.ENEMY_PLAYER:
            case SKILL_TARGET.NEW_CARD:
            case SKILL_TARGET.NEW_CARD_R1:
            case SKILL_TARGET.NEW_CARD_R2:
                break;
            }
            return isSelect;
        }
    }


    /// <summary>
    /// Model of one card: hand cards, field cards and the job card all use this type, and isPlayer
    /// marks the job card.
    /// </summary>
    public class BattleCard
    {
        public BattlePlayer player;
        public GameObject battleCardObject;
        /// <summary>
        /// The base status; Atk, HP, cost and skills are copied from it and refreshed when
        /// CardStatus is set.
        /// </summary>
        private CardStatus cardStatus;

        public int idNum;
        public int sp;
        public int spMax;
        public string name;
        public SPAttack spAttack1;
        public int spRecastTime;

        public bool isThisSide;
        public int index;
        public int actSpeed;
        /// <summary>
        /// actSpeedMax starts at 1 so a fresh card with speed 0 is not ready to act.
        /// </summary>
        public int actSpeedMax = 1;

        public bool isPlayer;
        public int handPosition;
        /// <summary>
        /// handPosition is 1 or more while in hand and 0 otherwise. battlePosition is 1 to 3 on the
        /// field, 11 for a job card and 0 elsewhere.
        /// </summary>
        public int battlePosition;

        public int actValue;
        private int _atk;
        private int _HP;
        private int _HPMax;
        public int charge;
        private int _cost;
        public List<Skill> skillList;
        public List<Skill> effectSkillList;
        public bool isDebugSpeedStop;
        

        /// <summary>
        /// An empty status is used when the server gives only an index.
        /// </summary>
        public BattleCard(BattlePlayer _player)
            : this(_player, new CardStatus())
        { }

        public BattleCard(BattlePlayer _player,CardStatus status)
        {
            this.player = _player;
            // The side is copied from the owner at construction.
            isThisSide = _player.isThisSide;

            index = status.index;

            cardStatus = status;
            name = cardStatus.name;
            _atk = cardStatus.atk;
            _HP = cardStatus.def;
            _HPMax = cardStatus.def;
            charge = cardStatus.charge;
            _cost = cardStatus.cost;
            skillList = cardStatus.skillList;
            //field
            battlePosition = 0;

            // Effects start empty and are filled by SetCardArray through AddEffectSkill.
            effectSkillList = new List<Skill>();
        }

        public int AddAtk
        {
            get
            {
                int addAtk = 0;
                foreach(Skill effSkill in effectSkillList)
                {
                    if(effSkill.effect == SKILL_EFFECT.STATUS_UP)
                    {
                        addAtk += effSkill.EffP1;
                    }
                    if(effSkill.effect == SKILL_EFFECT.STATUS_DOWN)
                    {
                        addAtk += -effSkill.EffP1;
                    }
                    // The floor is applied after each effect, keeping Atk at 5 or more once any
                    // effect is present. Example: base 6 with a down of 3 gives -1. With no
                    // effects the base is returned as it is.
                    if (_atk + addAtk < 5)
                        addAtk = 5 - _atk;
                }
                return addAtk;
            }
        }

        public int Atk
        {
            get
            {
                return _atk + AddAtk;
            }
            set
            {
                _atk = value;
            }
        }

        /// <summary>
        /// Example: base max HP 10, a STATUS_UP with P2 3 and then an HPM_MOV with P1 8 give 3 and
        /// then -2, so HPMax is 8.
        /// </summary>
        public int AddHP
        {
            get
            {
                int addHP = 0;
                foreach(Skill effSkill in effectSkillList)
                {
                    if(effSkill.effect == SKILL_EFFECT.STATUS_UP)
                    {
                         addHP += effSkill.EffP2;
                    }
                    if(effSkill.effect == SKILL_EFFECT.STATUS_DOWN)
                    {
                        addHP += -effSkill.EffP2;
                    }
                    if(effSkill.effect == SKILL_EFFECT.HPM_MOV)
                    {
                        // An HPM_MOV effect sets the max HP absolutely, which discards the sum of
                        // any earlier effects in the list.
                        addHP = effSkill.EffP1 - _HPMax;
                    }
                    // Keeps HPMax at 1 or more. Example: base 3 with a down of 5 gives -2.
                    if (_HPMax + addHP < 1)
                        addHP = 1 - _HPMax;
                }
                return addHP;
            }
        }

        public int HP
        {
            get
            {
                return _HP;
            }
            set
            {
                // HP never goes above the current HPMax, effects included.
                _HP = value;
                if (_HP > HPMax)
                    _HP = HPMax;
            }
        }

        /// <summary>
        /// Max HP is recomputed from the effects on every read, so it changes as soon as the effect
        /// list changes.
        /// </summary>
        public int HPMax
        {
            get
            {
                return _HPMax + AddHP;
            }
        }

        /// <summary>
        /// The cost bonus is 0, so Cost equals the base cost.
        /// </summary>
        public int AddCost
        {
            get
            {
                int addCost = 0;
                return addCost;
            }
        }

        public int Cost
        {
            get
            {
                return _cost + AddCost;
            }
        }

        /// <summary>
        /// Ready to act once actSpeed reaches actSpeedMax.
        /// </summary>
        public bool isAct
        {
            get
            {
                return actSpeed >= actSpeedMax;
            }
        }

        /// <summary>
        /// True only while the card sits in a hand slot.
        /// </summary>
        public bool isHandCard
        {
            get
            {
                return handPosition > 0;
            }
        }

        /// <summary>
        /// True when any effect on the card is CANCEL.
        /// </summary>
        public bool IsSkillCancel
        {
            get
            {
                foreach (Skill skill in effectSkillList)
                {
                    switch (skill.effect)
                    {
                        case SKILL_EFFECT.CANCEL:
                            return true;
                        default:
                            break;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// SetCardArray replaces the status when the server sends a "card_id", for example when a
        /// hidden card is revealed.
        /// </summary>
        public CardStatus CardStatus
        {
            get
            {
                return cardStatus;
            }
            // Replacing the status resets index, name, stats and skills, and HP goes back to full
            // base HP.
            set
            {
                cardStatus = value;
                index = cardStatus.index;
                name = cardStatus.name;
                _atk = cardStatus.atk;
                _HP = cardStatus.def;
                _HPMax = cardStatus.def;
                charge = cardStatus.charge;
                _cost = cardStatus.cost;
                skillList = cardStatus.skillList;
            }
        }

        /// <summary>
        /// Wraps each status in a card owned by player. The isThisSide argument is not read; the
        /// side comes from the player.
        /// </summary>
        public static List<BattleCard> BattleCardList(BattlePlayer player, List<CardStatus> cardList, bool isThisSide)
        {
            List<BattleCard> battleCards = new List<BattleCard>();
            foreach (CardStatus cardStatus in cardList)
            {
                BattleCard card = new BattleCard(player,cardStatus);
                battleCards.Add(card);

            }
            return battleCards;
        }

        /// <summary>
        /// Position 11 marks the job card as outside the 1 to 3 field positions.
        /// </summary>
        public void SetPlayer(int jobId, int hp, string name = "no name", float lv_const = 1f)
        {
            isPlayer = true;
            _atk = 0;
            _HP = hp;
            _HPMax = hp;
            charge = 0;
            _cost = 0;
            battlePosition = 11;
            sp = 0;
            spMax = 600;

            // The job data must contain jobId. Its special move is built with the level constant,
            // and the owner's job type is set from it.
            JobData jobData = JOBSTATUS.JobDic[jobId];
            idNum = jobId;
            this.name = name;
            spAttack1 = new SPAttack(jobData.SP_ID_1, lv_const);

            player.jobType = jobData.JOB_TYPE;
        }

        /// <summary>
        /// Sets the job card up as a monster: same base values as a player, data from the enemy
        /// table.
        /// </summary>
        public void SetMonster(int enemyId, int hp)
        {
            isPlayer = true;
            _atk = 0;
            _HP = hp;
            _HPMax = hp;
            charge = 0;
            _cost = 0;
            battlePosition = 11;
            sp = 0;
            spMax = 600;

            EnemyData enemyData = BattleEnemy.EnemyDic[enemyId];
            idNum = enemyId;
            name = enemyData.name;
            // A special move is created only for a positive sp1, so spAttack1 may stay null for a
            // monster.
            if (enemyData.sp1 > 0)
                spAttack1 = new SPAttack(enemyData.sp1);

            player.jobType = JOB_TYPE.COMMON;
            player.enemyData = enemyData;
        }

        /// <summary>
        /// Returns the given player's field card at this card's position; if several match, the
        /// last one. With no match, the player's job card is the target.
        /// </summary>
        public BattleCard GetAttackCard(BattlePlayer player)
        {
            BattleCard attackCard = null;
            // Every field card of the player is checked, and a later match replaces an earlier
            // one.
            foreach (BattleCard fieldCard in player.fieldCards)
            {
                if (this.battlePosition == fieldCard.battlePosition)
                {
                    attackCard = fieldCard;
                }
            }
            //味方が素材「カード最下部中央」の場合はプレイヤーが対象
            if (attackCard == null)
            {
                attackCard = player.jobCard;
            }
            return attackCard;
        }

        public bool AddEffectSkill(int index, Skill addSkill)
        {
            //重複なし
            if (addSkill.continuation == SKILL_CONTINUE.ALIVE)
            {
                // An ALIVE effect is not added again for the same skill and user. The method then
                // returns false, and the list stays as it was.
                foreach (Skill effectSkill in effectSkillList)
                {
                    if (effectSkill.skillId == addSkill.skillId && effectSkill.userIndex == index)
                    {
                        return false;
                    }
                }
            }
            // The index of the card that gave the effect is stored on the skill before it is
            // added.
            addSkill.userIndex = index;
            effectSkillList.Add(addSkill);
            switch (addSkill.effect)
            {
                // A CANCEL effect wipes every other effect and stays as the only one.
                case SKILL_EFFECT.CANCEL:
                    effectSkillList.Clear();
                    effectSkillList.Add(addSkill);
                    break;
                case SKILL_EFFECT.STATUS_UP:
                case SKILL_EFFECT.STATUS_DOWN:
                case SKILL_EFFECT.COUNTER_DOWN:
                case SKILL_EFFECT.SKILL_DUP:
                case SKILL_EFFECT.ENERGY_STOP:
                case SKILL_EFFECT.HPM_MOV:
                case SKILL_EFFECT.SHIELD:
                case SKILL_EFFECT.SPEED_STOP:
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Both conditions of the skill must pass; NONE or an unknown condition always passes.
        /// </summary>
        public bool SkillCon(Skill useSkill)
        {
            // Each slot starts false and is set to true only by a passing check; the first failing
            // slot returns false at once.
            bool[] isSkillAdds = new bool[2] { false, false };
            SKILL_CON checkSkil;
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                    checkSkil = useSkill.con1;
                else
                    checkSkil = useSkill.con2;

                // Example: UPPER_HPM with conP 5 on a card with HPMax 4 fails, while NON_DAMAGED
                // passes only at full HP.
                switch (checkSkil)
                {
                    case SKILL_CON.UPPER_HPM:
                        if (useSkill.conP <= this.HPMax)
                        {
                            isSkillAdds[i] = true;
                        }
                        break;
                    case SKILL_CON.NON_DAMAGED:
                        if (this.HPMax == this.HP)
                        {
                            isSkillAdds[i] = true;
                        }
                        break;
                    case SKILL_CON.NONE:
                    default:
                        isSkillAdds[i] = true;
                        break;
                }
                if (isSkillAdds[i] == false)
                    return false;
            }
            return true;
        }
    }
}
