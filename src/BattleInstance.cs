/*
 * Runs a turn-based card battle as a deterministic simulation and records every event as a
 * dictionary for BattleMain and for local logs. SetUp reads a node dictionary into two BIPlayer
 * slots, seeds the static generator and shuffles the decks. After that, each ActRun tick starts a
 * turn, applies inputs queued by ActManagerInput, lets the opponent AI act and then resolves
 * automatic attacks. Card effects travel as SkillTrigger lists through exeSkillTriggerList into
 * BICard.ExeSkillTrigger, which applies skills and queues follow-up triggers. Every act record is
 * built by an ODictionary method that bumps battleActNum and is emitted through ActManagerAdd. The
 * generator state, the card index counter and Instance are static, so the nested BIPlayer and
 * BICard classes share them with the running battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//　バトルインスタンス
public class BattleInstance : MonoBehaviour
{

      /// <summary>
      /// Sizes battlePlayers. Slot 0 holds the player named by nodeData["player"] and slot 1 holds
      /// the opponent, and many methods read those two slots directly.
      /// </summary>
      int PlayerNumber = 2;

      //乱数
      static int randomSeed = 123456;
      /// <summary>
      /// Count of turns started, raised once per ActTurnStart. It is stamped onto accepted inputs,
      /// reported as clear_time, and compared with battleEndTurn and with a monster's enemyEndTurn.
      /// </summary>
      int battleTurn;
      /// <summary>
      /// Turn limit read from nodeData["time"]. The battle ends at the turn start where battleTurn
      /// reaches it, and sudden death begins once 60 or fewer turns remain.
      /// </summary>
      int battleEndTurn;

      /// <summary>
      /// Shape of the generator function handed to other classes, matching random: for a positive n
      /// it yields an int in 0..n-1.
      /// </summary>
      public delegate int Random(int n);

      /// <summary>
      /// Linear congruential step shared by the whole battle. Every shuffle, AI choice and rolled
      /// skill value draws from here, so the same seed and the same inputs replay the same battle.
      /// </summary>
      static int random(int n)
      {
            // Counts draws since SetUp. Skill records report it next to the seed, so the position
            // in the sequence is known.
            randomIndex++;
            // The mask clears the sign bit after the multiply wraps, which keeps the seed in
            // 0..int.MaxValue.
            randomSeed = (randomSeed * 48828125 + 1) & int.MaxValue;
            // Shifting a value of at most 31 bits right by 17 leaves its top 14 bits, so x lies in
            // 0..16383.
            int x = randomSeed >> 17;
            // Scales x into 0..n-1. For example, x = 12000 and n = 3 give 36000 / 16384 = 2, while
            // x = 5000 gives 0.
            return x * n / 16384;
      }

      //システム用
      float actTime;
      /// <summary>
      /// Sequence number of act records. Each ODictionary builder increments it before building, so
      /// the numbers follow build order; SetUp restarts it at 0.
      /// </summary>
      private int battleActNum;
      /// <summary>
      /// Source of actIndex for cards entering the field through PutCard or SummonCard. Sorting by
      /// actIndex ascending makes earlier placed cards act, die and attack first.
      /// </summary>
      private int putActIndex;
      /// <summary>
      /// Static switch for a debug match. When set, the opponent's hand and deck are loaded,
      /// AIAction uses DebugAIGetPutCard, and the opponent also draws after a put.
      /// </summary>
      public static bool isDebugPCBattle = false;
      /// <summary>
      /// Latched when a b_end record is emitted. Turn start, auto attack, AI actions and most
      /// inputs return early once it is set, and only SetUp clears it.
      /// </summary>
      bool isBattleEndAct = false;

      /// <summary>
      /// Set by SuddenDeath so that the SP bonus is granted only once.
      /// </summary>
      bool suddenDeath = false;

      /// <summary>
      /// The two BIPlayer slots built by SetUp. Index 0 is the viewpoint used for put visibility,
      /// for the sub_skill, count_skill and a_end records, and for BattleLog.
      /// </summary>
      BIPlayer[] battlePlayers;

      /// <summary>
      /// On time-up with enableHPJudge set, the player with higher job card HP (clamped at 0) wins,
      /// and equal HP gives winner group 0. Without it, time-up goes to the opponent's group.
      /// </summary>
      [System.NonSerialized]
      public bool enableHPJudge = false;
      /// <summary>
      /// Makes slot 1 follow its scripted BattleAI list through AINextAct, one returned step per
      /// tick. It is checked after isDebugPCBattle.
      /// </summary>
      [System.NonSerialized]
      public bool useAIScenario = false;
      /// <summary>
      /// Loads the opponent's hand and deck in SetUp. It also lets BattlePlayerAI choose the
      /// opponent's puts and SP attacks when neither debug mode nor scenario mode is on.
      /// </summary>
      [System.NonSerialized]
      public bool useAIPlayer = false;

      BattlePlayerAI _playerAI = null;
      /// <summary>
      /// Created on first access and given random, so the AI's choices consume the same number
      /// sequence as the rest of the battle.
      /// </summary>
      BattlePlayerAI playerAI
      {
            get
            {
                  if (_playerAI == null)
                  {
                        _playerAI = new BattlePlayerAI(random);
                  }
                  return _playerAI;
            }
      }

      //シングルトンインスタンス
      static BattleInstance _instance;
      /// <summary>
      /// Set in Start. Nested classes reach putActIndex, AddDamageTrigger, ActManagerAdd and
      /// ODictionarySkill through it, so it must be assigned before any card is placed or any skill
      /// runs.
      /// </summary>
      public static BattleInstance Instance { get { return _instance; } }

      //　行動ログ取得
      public static Dictionary<string, object> BattleLog
      {
            // Builds the server summary for slot 0: kills, final job card HP, turns taken, SP uses
            // and placements per cost. For instance, two cost-3 placements and one cost-5
            // placement give summon {cost_3: 2, cost_5: 1}.
            get
            {
                  //サーバーログ用
                  BIPlayer player = _instance.battlePlayers[0];
                  Dictionary<string, object> costArray = new Dictionary<string, object>();
                  // logCost is indexed by card cost 0..10. Cost 0 is left out, and only costs with
                  // at least one placement are written.
                  for (int i = 1; i <= 10; i++)
                  {
                        if (player.logCost[i] > 0)
                        {
                              // Numbers are stored as long (energy as double) throughout,
                              // mirroring the (int)(long) casts used when nodeData and inputs are
                              // read back.
                              costArray.Add("cost_" + i, (long)player.logCost[i]);
                        }
                  }
                  Dictionary<string, object> oCost = new Dictionary<string, object>();
                  oCost.Add("kill", (long)player.logKill);
                  oCost.Add("player_hp", (long)player.jobCard.HP);
                  oCost.Add("clear_time", (long)_instance.battleTurn);
                  oCost.Add("sp_count", (long)player.logSPCount);
                  oCost.Add("summon", costArray);
                  return oCost;
            }
      }

      //　行動入力記録
      public static List<Dictionary<string, object>> BattleInputarray { get { return _instance.battleInputarray; } }
      /// <summary>
      /// Holds accepted inputs only, each wrapped under "input" with the turn number added.
      /// </summary>
      List<Dictionary<string, object>> battleInputarray;

      //　行動記録
      public static List<Dictionary<string, object>> BattleActarray { get { return _instance.battleActarray; } }
      /// <summary>
      /// Local copy of every act record in emission order, each wrapped under "act".
      /// </summary>
      List<Dictionary<string, object>> battleActarray;

      /// <summary>
      /// Reset to 0 in SetUp together with the seed.
      /// </summary>
      static int randomIndex = 0;

      /// <summary>
      /// Last input number handed out by ActManagerInput. The caller gets it at once and later sees
      /// the same number next to the result.
      /// </summary>
      int inputActNum;
      /// <summary>
      /// Inputs queued between ticks. ActRun applies them in arrival order and then clears the
      /// list.
      /// </summary>
      List<InputAct> inputActList;
      /// <summary>
      /// Pairs a raw input dictionary with the resolved player and its input number until the next
      /// tick.
      /// </summary>
      class InputAct
      {
            public BIPlayer actPlayer;
            public Dictionary<string, object> actDic;
            public int inputNum;
      }

      /// <summary>
      /// Unity calls Start once before the component's first update. If more than one component
      /// exists, the last one started becomes Instance.
      /// </summary>
      void Start()
      {
            _instance = this;
      }

      /// <summary>
      /// The SP setter caps the value at spMax, which is 600 for job cards after SetPlayer.
      /// </summary>
      public void SetPlayerSP(int num)
      {
            battlePlayers[0].jobCard.SP = num;
      }

      //スキル連結リスト整理
      void exeSkillTriggerList(List<SkillTrigger> stList)
      {
            // Processes triggers in generations. The first list is consumed front to back, and
            // each trigger's follow-ups form a new list at the end, so every trigger of one
            // generation runs before any trigger it caused. When a list empties, dead field cards
            // are trashed and alive skills are re-evaluated before the next list starts. The loop
            // ends when no lists remain or after 1000 steps.
            List<List<SkillTrigger>> stListList = new List<List<SkillTrigger>>();
            stListList.Add(stList);

            int count = 0;

            // The cap bounds chains in which triggers keep producing new triggers.
            while (count < 1000)
            {
                  if (stListList[0].Count <= 0)
                  {
                        stListList.RemoveAt(0);

                        //フィールドカードリスト取得（実行済みを除く）
                        List<BICard> fieldCards = new List<BICard>();
                        // Only field cards are gathered here, so job cards are never trashed by
                        // this cleanup.
                        foreach (BIPlayer player in battlePlayers)
                        {
                              fieldCards.AddRange(player.fieldCards);
                        }
                        // Cards that still own a pending trigger are left out. They stay on the
                        // field until their own triggers have run.
                        foreach (List<SkillTrigger> stList2 in stListList)
                        {
                              foreach (SkillTrigger st in stList2)
                              {
                                    fieldCards.Remove(st.card);
                              }
                        }
                        // Sorting by actIndex makes the trash records come out in placement order.
                        fieldCards.Sort((BICard a, BICard b) => { return a.actIndex - b.actIndex; });
                        foreach (BICard fieldCard in fieldCards)
                        {
                              // HP of 0 or below marks a card dead, whatever destroyed it. isTrash
                              // keeps a card from being trashed a second time.
                              if (fieldCard.HP <= 0 && !fieldCard.isTrash)
                              {
                                    //死亡処理
                                    BIPlayer cardPlayer = fieldCard.player;
                                    // ToTrash runs before the record is built; the record carries
                                    // only the card index.
                                    cardPlayer.ToTrash(fieldCard);
                                    Dictionary<string, object> iActDic = ODictionaryTrash(cardPlayer, fieldCard);
                                    ActManagerAdd(iActDic);
                              }
                        }

                        // After deaths, effects whose source has died are dropped first, and then
                        // the ALIVE skills of the survivors are applied again, in that order.
                        if (CheckAliveSkillAndActAdd())
                        {

                        }

                        if (ActManagerAddAliveSkill())
                        {

                        }


                        //トリガー発生なし
                        if (stListList.Count <= 0)
                        {
                              // Stops only once the last generation is empty and the cleanup above
                              // has run for it.
                              break;
                        }
                  }
                  else
                  {
                        //trigger発生
                        var stTrigger = stListList[0][0];
                        // Pops the front trigger. ExeSkillTrigger appends any follow-ups to
                        // triggerList.
                        stListList[0].RemoveAt(0);

                        List<SkillTrigger> triggerList = new List<SkillTrigger>();
                        stTrigger.card.ExeSkillTrigger(stTrigger, triggerList, battlePlayers);
                        // Example: put triggers [SUMMON, PUT]. If SUMMON deals damage, its DAMAGE
                        // trigger lands in a new list, so the queue becomes [[PUT], [DAMAGE]] and
                        // PUT runs before DAMAGE.
                        stListList.Add(triggerList);
                  }
                  count++;
            }
      }

      /// <summary>
      /// Appends DAMAGE when targetCard is on the field, lost HP (negative actValue) and survived.
      /// Appends DESTROY_SELF when it was destroyed. Clearing isDestroy afterwards stops a later
      /// call for the same card, such as the counter pass, from adding DESTROY_SELF again, so
      /// callers must read isDestroy before this call. Job cards are not in the list, so damage to
      /// a player adds nothing here.
      /// </summary>
      void AddDamageTrigger(BICard actCard, BICard targetCard, List<SkillTrigger> stList)
      {
            //ダメージトリガー
            //プレイヤー以外でダメージ
            List<BICard> destroyCards = new List<BICard>();

            List<BICard> fieldCards = new List<BICard>();
            foreach (BIPlayer player in battlePlayers)
            {
                  fieldCards.AddRange(player.fieldCards);
            }
            fieldCards.Sort((BICard a, BICard b) => { return a.actIndex - b.actIndex; });
            foreach (BICard fieldCard in fieldCards)
            {
                  if (fieldCard == targetCard)
                  {
                        // A negative actValue means the last HP change on this card was damage.
                        if (targetCard.actValue < 0 && !targetCard.isDestroy){
                              stList.Add(new SkillTrigger(fieldCard, SKILL_TRIGGER.DAMAGE));
                        }
                  }
            }

            foreach (BICard fieldCard in fieldCards){
                  if (fieldCard == targetCard)
                  {
                        if (targetCard.isDestroy)
                        {
                              stList.Add(new SkillTrigger(fieldCard, SKILL_TRIGGER.DESTROY_SELF));
                              destroyCards.Add(targetCard);
                        }
                  }
            }

            foreach (BICard card in destroyCards)
            {
                  card.isDestroy = false;
            }
      }

      //アクティブマネージャーにアクティブスキルを登録
      bool ActManagerAddAliveSkill()
      {
            // Goes through each field card with HP above 0 and each ALIVE skill it owns. It finds
            // the targets that meet the skill's conditions and attaches a cloned copy to each one
            // that does not yet hold this skill from this card. One skill record is emitted per
            // skill that reached a target, and the result is true when any record was emitted.
            // Repeating the call adds nothing to cards that already hold the effect.
            List<BICard> fieldCards = new List<BICard>();
            foreach (BIPlayer player in battlePlayers)
            {
                  fieldCards.AddRange(player.fieldCards);
            }

            bool isActAdd = false;
            foreach (BICard card in fieldCards)
            {
                  foreach (Skill skill in card.skillList){
                        if (card.HP > 0 && skill.continuation == SKILL_CONTINUE.ALIVE){
                              List<BICard> targetCards = new List<BICard>();
                              bool skillEffect = false;
                              List<BICard> conCards = card.SkillTargetCon(skill, fieldCards, null);
                              foreach (BICard targetCard in conCards)
                              {
                                    if (targetCard.isAddEffectSkill(card.index, skill))
                                    {
                                          // Each target gets its own clone, so the rolled
                                          // parameters and userIndex belong to each holder. The
                                          // roll consumes random draws.
                                          Skill ctSkill = skill.Clone();
                                          ctSkill.setEffP(random);
                                          // The source index stored here is what CheckAliveSkill
                                          // and isAddEffectSkill match later.
                                          targetCard.AddEffectSkill(card.index, ctSkill);
                                          skillEffect = true;
                                          targetCards.Add(targetCard);
                                    }
                              }
                              if (skillEffect)
                              {
                                    isActAdd = true;
                                    Dictionary<string, object> iActDic = ODictionarySkill(skill, card, targetCards);
                                    ActManagerAdd(iActDic);
                              }
                        }
                  }
            }

            return isActAdd;
      }

      //スキル持続条件参照
      List<BICard> CheckAliveSkill()
      {
            // Scans field cards and job cards for ALIVE effects to drop. An effect goes when a
            // listed card with the source's index has HP of 0 or below, or when its holder no
            // longer meets the skill's conditions. Only cards that lost an effect are returned,
            // and the source is looked up among field cards and job cards only.
            List<BICard> cardList = new List<BICard>();
            List<BICard> fieldCards = new List<BICard>();
            foreach (BIPlayer player in battlePlayers)
            {
                  fieldCards.AddRange(player.fieldCards);
                  fieldCards.Add(player.jobCard);
            }

            foreach (BICard card in fieldCards)
            {
                  int i = 0;
                  bool isCancel = false;
                  // The index advances only when nothing was removed, because RemoveAt shifts the
                  // next effect into slot i.
                  while (i < card.effectSkillList.Count){
                        Skill skill = card.effectSkillList[i];
                        bool isRemove = false;
                        switch(skill.continuation)
                        {
                              case SKILL_CONTINUE.ALIVE:
                                    foreach (BICard baseCard in fieldCards)
                                    {
                                    if (baseCard.index == skill.userIndex && baseCard.HP <= 0)
                                          {
                                    isRemove = true;
                                    break;
                                          }
                                    }

                                    // SkillCon checks the holder's current HPMax and HP against
                                    // the skill's conditions.
                                    if (!card.SkillCon(skill))
                                    {
                                          isRemove = true;
                                    }
                                    break;
                        }

                        if (isRemove)
                        {
                              card.effectSkillList.RemoveAt(i);
                              isCancel = true;
                        }
                        else
                        {
                              i++;
                        }
                  }

                  if (isCancel)
                  {
                        cardList.Add(card);
                  }
            }

            return cardList;
      }

      //ターン制限スキルのターン減少
      List<BICard> TurnCountSkill()
      {
            // Counts down ENERGY_STOP and SPEED_STOP effects on field cards and job cards by one
            // per turn, and drops each one at 0. A card holding such an effect is reported even
            // when nothing was removed, so the record carries the new counts. Example: a counter
            // of 2 reads 1 after the first turn start and is gone after the second.
            List<BICard> cardList = new List<BICard>();
            List<BICard> fieldCards = new List<BICard>();
            foreach (BIPlayer player in battlePlayers)
            {
                  fieldCards.AddRange(player.fieldCards);
                  fieldCards.Add(player.jobCard);
            }

            foreach (BICard card in fieldCards)
            {
                  int i = 0;
                  bool isCancel = false;
                  while (i < card.effectSkillList.Count){
                        Skill skill = card.effectSkillList[i];
                        bool isRemove = false;
                        if (skill.effect == SKILL_EFFECT.ENERGY_STOP){
                              isCancel = true;
                              skill.EffP1--;
                              if (skill.EffP1 <= 0)
                              {
                                    isRemove = true;
                              }
                        }
                        if (skill.effect == SKILL_EFFECT.SPEED_STOP){
                              isCancel = true;
                              skill.EffP1--;
                              if (skill.EffP1 <= 0)
                              {
                                    isRemove = true;
                              }
                        }

                        if (isRemove)
                        {
                              card.effectSkillList.RemoveAt(i);
                        }
                        else
                        {
                              i++;
                        }
                  }

                  if (isCancel)
                  {
                        cardList.Add(card);
                  }
            }

            return cardList;
      }

      /// <summary>
      /// Next card index to hand out. It is static, so it is shared across the battle, and
      /// SetStartIndex resets it.
      /// </summary>
      static int nextIndex = 1;
      /// <summary>
      /// Returns the current value, then increments it.
      /// </summary>
      static int NewNextIndex()
      {
            return nextIndex++;
      }

    /// <summary>
    /// Starts numbering after all initial hand cards. With hands of 4 and 4, the first drawn or
    /// summoned card gets index 9.
    /// </summary>
    static void SetStartIndex(BIPlayer[] players)
    {
        nextIndex = 1;
        foreach (BIPlayer player in players)
        {
            nextIndex += player.handCards.Count;
        }
    }

      //function

      Dictionary<string, object> OCard(string act, BICard card)
      {
            // Serializes one card for a given act. For puts, slot 0's group decides visibility:
            // cards of other groups expose less while in hand and more once placed. Every other
            // act returns a fixed subset of fields, and the default layout serves "atk" and
            // "skill".
            BIPlayer setPlayer = battlePlayers[0];

            // Active effects are listed with their source index, skill id and both rolled
            // parameters.
            List<object> skillArray = new List<object>();
            foreach (Skill skill in card.effectSkillList)
            {
                  skillArray.Add(new Dictionary<string, object>() {
                        { "effect", new Dictionary<string, object>(){
                              { "index", (long)skill.userIndex },
                              { "skill_id", (long)skill.skillId},
                              { "p1", (long)skill.EffP1 },
                              {"p2", (long)skill.EffP2 } }
                        }});
            }

            //行動によって出力内容を変更
            switch (act)
            {
                  // Only the card index.
                  case "target_index":
                        return new Dictionary<string, object> { { "index", (long)card.index } };
                  // Speed and its maximum, for the end-of-tick speed display.
                  case "a_end":
                        return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>{
                                    { "index", (long)card.index },
                                    {"speed", (long)card.actSpeed },
                                    {"speed_max", (long)card.actSpeedMax }
                              }
                              }
                        };
                  // Full data for a card created by a NEW_CARD skill, including its owner and card
                  // id.
                  case "skill_new_card":
                        return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>{
                                    { "index", (long)card.index },
                                    {"pos", (long)card.battlePosition},
                                    {"def", (long)card.HP},
                                    {"player", (long)card.player.playerNum},
                                    {"card_id", (long)card.CardStatus.cardId},
                                    {"lv", (long)card.CardStatus.lv},
                                    { "effectarray", skillArray }
                              }
                              }
                        };
                  case "put":
                        // Position 0 means the card is in hand, as a freshly drawn card is.
                        if (card.battlePosition == 0)
                        {
                              // The viewpoint's own group sees the drawn card's id and level;
                              // other groups get the index only.
                              if (card.player.group == setPlayer.group)
                              {
                                    return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>
                                    { { "index", (long)card.index },
                                    { "card_id", (long)card.CardStatus.cardId },
                                    { "lv", (long)card.CardStatus.lv } }
                              }
                              };
                              }
                              else
                              {
                                    return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>
                                    { { "index", (long)card.index } }
                              }
                              };
                              }
                        }
                        else
                        {
                              // Once placed, own-group cards are sent with position, HP and
                              // effects. Cards of other groups also carry card_id and lv.
                              if (card.player.group == setPlayer.group)
                              {
                                    return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>
                                    { { "index", (long)card.index },
                                    { "pos", (long)card.battlePosition},
                                    { "def", (long)card.HP},
                                    { "effectarray", skillArray } }
                              }
                              };
                              }
                              else
                              {
                                    return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>
                                    { { "index", (long)card.index },
                                    { "card_id", (long)card.CardStatus.cardId },
                                    { "lv", (long)card.CardStatus.lv },
                                    { "pos", (long)card.battlePosition},
                                    { "def", (long)card.HP},
                                    { "effectarray", skillArray } }
                              }
                              };
                              }
                        }
                  // GetActValue returns and clears actValue, so each change is reported once.
                  case "dd":
                        return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>
                                    { { "index", (long)card.index },
                                    { "value", (long)card.GetActValue},
                                    {"def", (long)card.HP} }
                              }
                        };
                  // HP and effects after alive-skill changes.
                  case "sub_skill":
                        return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>
                                    { { "index", (long)card.index },
                                    {"def", (long)card.HP},
                                    { "effectarray", skillArray }}
                              }
                        };
                  // Effects with their counters after TurnCountSkill.
                  case "count_skill":
                        return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>
                                    { { "index", (long)card.index },
                                    { "effectarray", skillArray }}
                              }
                        };
                  // GetActValue clears the pending change here as well.
                  default:
                        return new Dictionary<string, object> {
                              {"card",new Dictionary<string, object>
                              { { "index", (long)card.index },
                                    {"pos", (long)card.battlePosition},
                                    { "value", (long)card.GetActValue},
                                    {"def", (long)card.HP},
                                    { "effectarray", skillArray }
                              }}
                        };
            }
      }

      /// <summary>
      /// Keeps the order of the cards given.
      /// </summary>
      List<object> OCardList(string act, List<BICard> cards)
      {
            List<object> cardList = new List<object>();
            foreach (BICard card in cards)
            {
                  cardList.Add(OCard(act, card));
            }
            return cardList;
      }

      /// <summary>
      /// Each builder writes the acting player and the next battleActNum. Here energy goes out as a
      /// fraction: 5 energy and 3 quarter steps give 5.75.
      /// </summary>
      Dictionary<string, object> ODictionaryTurnStart(BIPlayer player, int turn)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            {"t_start", new Dictionary<string, object> {
                  { "turn", (long)turn },
                  { "energy", (double)player.EnergyFloat},
                  { "energy_up", (double)player.EnergyUp}
                  } }
            };
      }
      /// <summary>
      /// draw_card is 0 when nothing was drawn or the draw is hidden.
      /// </summary>
      Dictionary<string, object> ODictionaryPut(BIPlayer player, BICard putCard, BICard drawCard, List<BICard> cardArray, int message, int se)
      {
            battleActNum++;
            int drawIndex = 0;
            if (drawCard != null)
            {
                  drawIndex = drawCard.index;
            }
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            {"put", new Dictionary<string, object> {
                  { "put_card", (long)putCard.index },
                  { "energy", (double)player.EnergyFloat},
                  { "draw_card", (long)drawIndex },
                  { "cardarray", OCardList("put", cardArray) },
                  { "msg", (long)message },
                  {"se", (long)se}
                  } }
            };
      }
      /// <summary>
      /// cardArray holds the attacker and then the target, both after counter damage.
      /// </summary>
      Dictionary<string, object> ODictionaryAtk(BIPlayer player, BICard atkCard, BICard defCard, List<BICard> cardArray)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            {"atk", new Dictionary<string, object> {
                  { "atk_card", (long)atkCard.index },
                  { "def_card", (long)defCard.index },
                  { "cardarray", OCardList("atk", cardArray) }
                  } }
            };
      }
      /// <summary>
      /// New-card targets use the summon layout. The seed and draw count are read when the record
      /// is built, which comes after the skill's rolls.
      /// </summary>
      Dictionary<string, object> ODictionarySkill(Skill useSkill, BICard useCard, List<BICard> cardArray)
      {
            battleActNum++;
            if (useSkill.target == SKILL_TARGET.NEW_CARD
            || useSkill.target == SKILL_TARGET.NEW_CARD_R1
            || useSkill.target == SKILL_TARGET.NEW_CARD_R2){
                  return new Dictionary<string, object>() {
                        {"player", (long)useCard.player.playerNum },
                        {"num", (long)battleActNum},
                        {"skill", new Dictionary<string, object> {
                              { "skill_id", (long)useSkill.skillId },
                              { "use_card", (long)useCard.index },
                              { "seed", (long)randomSeed },
                              { "random", (long)randomIndex},
                              { "cardarray", OCardList("skill_new_card", cardArray) }
                              } }
                        };
            }
            else{
                  return new Dictionary<string, object>() {
                        {"player", (long)useCard.player.playerNum },
                        {"num", (long)battleActNum},
                        {"skill", new Dictionary<string, object> {
                              { "skill_id", (long)useSkill.skillId },
                              { "use_card", (long)useCard.index },
                              { "seed", (long)randomSeed },
                              { "random", (long)randomIndex},
                              { "cardarray", OCardList("skill", cardArray) }
                              } }
                        };
            }
      }

      /// <summary>
      /// Lists the cards that lost alive effects.
      /// </summary>
      Dictionary<string, object> ODictionarySubSkill(BIPlayer aPlayer, List<BICard> cardArray)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)aPlayer.playerNum },
            {"num", (long)battleActNum},
            {"sub_skill", new Dictionary<string, object> {
                  { "cardarray", OCardList("sub_skill", cardArray) }
                  } }
            };
      }

      /// <summary>
      /// Lists the cards whose timed effects were counted down.
      /// </summary>
      Dictionary<string, object> ODictionaryCountSkill(BIPlayer aPlayer, List<BICard> cardArray)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)aPlayer.playerNum },
            {"num", (long)battleActNum},
            {"count_skill", new Dictionary<string, object> {
                  { "cardarray", OCardList("count_skill", cardArray) }
                  } }
            };
      }

      /// <summary>
      /// Only the trashed card's index.
      /// </summary>
      Dictionary<string, object> ODictionaryTrash(BIPlayer player, BICard trashCard)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            { "trash", (long)trashCard.index}
            };
      }

      /// <summary>
      /// sp is the job card's SP after the cost was paid.
      /// </summary>
      Dictionary<string, object> ODictionarySP(BIPlayer player, SPAttack sp)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            {"sp", new Dictionary<string, object> {
                  { "sp_id", (long)sp.spId },
                  { "sp", (long)player.jobCard.SP }
                  } }
            };
      }

      /// <summary>
      /// Passes the stamp number and group through unchanged.
      /// </summary>
      Dictionary<string, object> ODictionaryStamp(BIPlayer player, int no, int group)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            {"stamp", new Dictionary<string, object> {
                  { "no", (long)no },
                  { "group", (long)group }
                  } }
            };
      }

      /// <summary>
      /// The scenario message number is passed through unchanged.
      /// </summary>
      Dictionary<string, object> ODictionaryMessage(BIPlayer player, int message)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            { "msg", (long)message }
            };
      }

      Dictionary<string, object> ODictionarySE(BIPlayer player, int se)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            { "se", (long)se }
            };
      }

      /// <summary>
      /// One record covers the field cards of both players and is sent under slot 0.
      /// </summary>
      Dictionary<string, object> ODictionaryAEnd(BIPlayer player, List<BICard> fieldCards)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
                        {"a_end", new Dictionary<string, object> {
                        {"cardarray", OCardList("a_end", fieldCards) }
                        } }
            };
      }

      /// <summary>
      /// spr is the count of turn starts spent at full energy.
      /// </summary>
      Dictionary<string, object> ODictionaryTurnEnd(BIPlayer player)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            {"t_end", new Dictionary<string, object> {
                  { "sp", (long)player.jobCard.SP},
                  { "spr", (long)player.energySPreserve}
                  } }
            };
      }


      /// <summary>
      /// win is the winning group, or 0 for a draw. time_up is 1 when the turn limit decided the
      /// result.
      /// </summary>
      Dictionary<string, object> ODictionaryBattleEnd(BIPlayer player, int winGroup, int timeUp = 0)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum}, 
            {"b_end", new Dictionary<string, object> { { "win", (long)winGroup}, { "time_up", (long)timeUp} } } 
            };
      }

      /// <summary>
      /// dn is the pile size read before any refill, so 0 means the deck ran out and was refilled.
      /// </summary>
      Dictionary<string, object> ODictionaryDeckDamage(BIPlayer player, List<BICard> cardArray, int deckNum)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
            {"player", (long)player.playerNum },
            {"num", (long)battleActNum},
            { "dd", new Dictionary<string, object> {
                  { "dn", (long)deckNum},
                  { "cardarray", OCardList("dd", cardArray)}
                  }}
            };
      }

      
      /// <summary>
      /// sp is the SP after the sudden death bonus.
      /// </summary>
      Dictionary<string, object> ODictionarySuddenDeath(BIPlayer player)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
                  {"player", (long)player.playerNum },
                  {"num", (long)battleActNum},
                  { "sudden_death", new Dictionary<string, object> {
                        { "sp", (long)player.jobCard.SP}
                        } }
            };
      }

      /// <summary>
      /// Debug trash record carrying only the card index.
      /// </summary>
      Dictionary<string, object> ODictionaryDebugTrash(BIPlayer player, BICard trashCard)
      {
            battleActNum++;
            return new Dictionary<string, object>() {
                  {"player", (long)player.playerNum },
                  { "num", (long)battleActNum},
                  { "dev_trash", (long)trashCard.index}
            };
      }

      /// <summary>
      /// Debug draw record. It uses the hand layout of "put", and draw_card is 0 when no card was
      /// drawn.
      /// </summary>
      Dictionary<string, object> ODictionaryDebugDraw(BIPlayer player, BICard drawCard, List<BICard> cardArray)
      {
            battleActNum++;
            int drawIndex = 0;
            if (drawCard != null)
            {
                  drawIndex = drawCard.index;
            }
            return new Dictionary<string, object>() {
                  {"player", (long)player.playerNum },
                  {"num", (long)battleActNum},
                  {"dev_draw_card", new Dictionary<string, object>{
                        {"draw_card", (long)drawIndex},
                        { "cardarray", OCardList("put", cardArray) }
                  }}
            };
      }

      /// <summary>
      /// Sends each record to BattleMain and then appends it under "act" to battleActarray, so the
      /// local log keeps the same order as the sends.
      /// </summary>
      void ActManagerAdd(Dictionary<string, object> oActDic)
      {
            //サーバー処理
            BattleMain.ActManagerAdd(oActDic);
            //ローカルログ処理
            battleActarray.Add(new Dictionary<string, object>() { { "act", oActDic } });
      }

      /// <summary>
      /// Resolves the player by number (the last match wins), hands the caller the new input number
      /// at once, and queues the input for the next tick. Nothing is validated until ActRun applies
      /// it.
      /// </summary>
      public void ActManagerInput(int playerNum, Dictionary<string, object> iActDic, Action<int> inputResponseAction)
      {
            BIPlayer setPlayer = null;
            foreach (BIPlayer player in battlePlayers)
            {
                  if (player.playerNum == playerNum)
                  {
                        setPlayer = player;
                  }
            }

            inputActNum++;
            inputResponseAction(this.inputActNum);


            InputAct inputAct = new InputAct();
            inputAct.actPlayer = setPlayer;
            inputAct.actDic = iActDic;
            inputAct.inputNum = inputActNum;
            inputActList.Add(inputAct);
      }


      //　アクティブマネージャー行動処理
      public void ActRun(float deltaTime)
      {
            // One act step per second of accumulated time.
            var actRunTime = 1f;

            // Example: starting from 0, a delta of 0.1 runs a step and leaves -0.9, so the next
            // step waits for another 0.9 seconds.
            actTime += deltaTime;
            //行動処理　一定時間ごとに行動
            if (actTime < 0f)
            {
                  return;
            }
            actTime -= actRunTime;

            //ターン開始
            ActTurnStart();


            // With a limit of 180, this fires when battleTurn reaches 120. The extra -2 delays the
            // next step by two seconds.
            if (suddenDeath == false && battleEndTurn - battleTurn <= 60)
            {
                  SuddenDeath();
                  actTime -= 2f;
            }


            // Inputs are dispatched by the first key present, in this order. An input with none of
            // these keys is reported as rejected.
            foreach (InputAct inputAct in inputActList)
            {
                  bool isAct = false;
                  var actDic = inputAct.actDic;
                  BIPlayer actPlayer = inputAct.actPlayer;

                  if (actDic.ContainsKey("put"))//基本
                  {
                        isAct = ActPut(actPlayer, actDic);
                  }
                  else if (actDic.ContainsKey("sp"))
                  {
                        isAct = ActSpecialAttack(actPlayer, actDic);
                  }
                  else if (actDic.ContainsKey("stamp"))
                  {
                        isAct = ActStamp(actPlayer, actDic);
                  }
                  else if (actDic.ContainsKey("retire"))
                  {
                        isAct = ActRetire(actPlayer, actDic);
                  }
                  else if (actDic.ContainsKey("dev_trash"))
                  {
                        isAct = DebugActTrash(actPlayer, actDic);
                  }
                  else if (actDic.ContainsKey("dev_speed"))
                  {
                        isAct = DebugSpeed(actPlayer, actDic);
                  }
                  else if (actDic.ContainsKey("dev_retire"))
                  {
                        isAct = DebugRetire(actPlayer, actDic);
                  }

                  if (isAct)
                  {
                        // The turn is added to the caller's own dictionary before it is logged.
                        actDic.Add("turn", (long)battleTurn);
                        battleInputarray.Add(new Dictionary<string, object>() { { "input", actDic } });
                  }
                  List<object> iActArray = new List<object>();
                  // Each input gets its own result message: 1 for accepted, 0 for rejected.
                  Dictionary<string, object> nInput = new Dictionary<string, object>{
                  {"player", (long)actPlayer.playerNum},
                  {"input_num", (long)inputAct.inputNum },
                  {"result", (long)(isAct ? 1 : 0)}
                  };
                  iActArray.Add(nInput);

                  BattleMain.ActManagerInputNum(iActArray);
            }
            // Each input is applied once; the queue is emptied, rejected inputs included.
            inputActList.Clear();

            // In every step, the AI acts after player inputs and before auto attacks.
            AIAction();

            AutoAttack();
      }

      //　行動情報のセットアップ
      public void SetUp(Dictionary<string, object> nodeData)
      {
            //システム
            actTime = 0;
            // Resets the per-battle counters, logs and input queue. It then builds both players
            // from nodeData, shuffles their piles, sets the index counter and draws opening hands.
            // It must run before ActRun, which reads battlePlayers.
            battleTurn = 0;
            battleActNum = 0;
            putActIndex = 0;
            randomIndex = 0;
            // Seeds the generator. Shuffles, AI picks and skill rolls all follow from this value.
            randomSeed = (int)(long)nodeData["seed"];

            inputActNum = 0;
            inputActList = new List<InputAct>();

            battleInputarray = new List<Dictionary<string, object>>();
            battleActarray = new List<Dictionary<string, object>>();

            isBattleEndAct = false;


            // pc_status entries fill slot 0 when their player matches and slot 1 otherwise, so a
            // later non-matching entry replaces an earlier one. An npc_status entry can replace
            // slot 1 again below.
            battlePlayers = new BIPlayer[PlayerNumber];
            List<object> pcStatusArray;

            //操作プレイヤー（左列）、プレイヤーステータス　プレイヤーID、グループID、職業ID、HP、SP、初期Index
            int playerNum = (int)(long)nodeData["player"];
            // Turn limit used for time-up and sudden death.
            battleEndTurn = (int)(long)nodeData["time"];
            pcStatusArray = (List<object>)nodeData["pc_status"];
            foreach (Dictionary<string, object> pcStatus in pcStatusArray)
            {
                  int pNum = (int)(long)pcStatus["player"];
                  int pGroup = (int)(long)pcStatus["group"];

                  int pJob = (int)(long)pcStatus["job_id"];
                  int pHP = (int)(long)pcStatus["def"];
                  int pSP = (int)(long)pcStatus["sp"];
                  int pIndex = (int)(long)pcStatus["index"];

                  float lv_const = 1;

                  //プレイヤー定数
                  object outValue;
                  if (pcStatus.TryGetValue("lv_const", out outValue)){
                        lv_const = (float)Convert.ToDouble(outValue);
                  }

                  int playerIndex;

                  //自プレイヤー
                  if (playerNum == pNum)
                  {
                        // The local player always gets its hand and deck template from nodeData.
                        battlePlayers[0] = new BIPlayer(pNum);
                        battlePlayers[0].group = pGroup;
                        battlePlayers[0].lv_const = lv_const;
                        battlePlayers[0].SetPlayer(pJob, pHP, pSP, lv_const);
                        battlePlayers[0].jobCard.index = pIndex;

                        //カードデッキ
                        List<object> deckArray = (List<object>)((Dictionary<string, object>)nodeData["hand_cards"])["cardarray"];
                        // hand_cards becomes the hand, and deck_cards becomes the deck template
                        // from which StartDeckShuffle builds the draw pile.
                        battlePlayers[0].handCards.AddRange(BICard.BICardList(battlePlayers[0], CardStatus.GetCardStatusList(deckArray)));
                        deckArray = (List<object>)((Dictionary<string, object>)nodeData["deck_cards"])["cardarray"];
                        battlePlayers[0].deck = BICard.BICardList(battlePlayers[0], CardStatus.GetCardStatusList(deckArray));
                  }
                  //敵プレイヤー
                  else
                  {
                        playerIndex = 1;
                        battlePlayers[playerIndex] = new BIPlayer(pNum);
                        battlePlayers[playerIndex].group = pGroup;
                        battlePlayers[playerIndex].lv_const = lv_const;
                        battlePlayers[playerIndex].SetPlayer(pJob, pHP, pSP, lv_const);
                        battlePlayers[playerIndex].jobCard.index = pIndex;

                        // Without AI or debug mode the opponent's deck stays null, so it is never
                        // shuffled and never draws.
                        if (useAIPlayer || isDebugPCBattle)
                        {
                              //手札
                              List<object> deckArray = (List<object>)((Dictionary<string, object>)nodeData["enemy_hand_cards"])["cardarray"];
                              battlePlayers[1].handCards.AddRange(BICard.BICardList(battlePlayers[playerIndex], CardStatus.GetCardStatusList(deckArray)));

                              //デッキ
                              deckArray = (List<object>)((Dictionary<string, object>)nodeData["enemy_deck_cards"])["cardarray"];
                              battlePlayers[1].deck = BICard.BICardList(battlePlayers[playerIndex], CardStatus.GetCardStatusList(deckArray));
                        }
                  }
            }

            // An NPC entry replaces slot 1 with a monster.
            if (nodeData.ContainsKey("npc_status"))
            {
                  //CPUプレイヤーの設定　プレイヤーID、グループID、NPCID、HP、ターン、Index
                  pcStatusArray = (List<object>)nodeData["npc_status"];
                  foreach (Dictionary<string, object> pcStatus in pcStatusArray)
                  {
                        int pNum = (int)(long)pcStatus["player"];
                        int pGroup = (int)(long)pcStatus["group"];

                        int pEnemyId = (int)(long)pcStatus["enemy_id"];
                        int pHP = (int)(long)pcStatus["def"];
                        // Passed as the monster's starting SP, so the monster starts at 0.
                        int pTurn = 0;

                        int pIndex = (int)(long)pcStatus["index"];

                        battlePlayers[1] = new BIPlayer(pNum);
                        battlePlayers[1].group = pGroup;

                        // SetMonster sets the card list and the AI script from the enemy table.
                        battlePlayers[1].SetMonster(pEnemyId, pHP, pTurn);
                        battlePlayers[1].jobCard.index = pIndex;

                        // When a deck exists for this enemy, it replaces the monster's card list
                        // and clears isEnemyNPC, so the monster gets a shuffled pile and can draw.
                        if (EnemyDeck.GetEnemyDeckCardArray(pEnemyId) != null)
                        {
                              List<BICard> deck = BICard.BICardList(battlePlayers[1], CardStatus.GetCardStatusList(EnemyDeck.GetEnemyDeckCardArray(pEnemyId)));
                              battlePlayers[1].SetMonsterDeck(deck);
                        }
                  }
            }

            // Builds each draw pile from its template; monsters without a deck are skipped.
            foreach (BIPlayer player in battlePlayers)
            {
                  player.StartDeckShuffle();
            }

            // Indexes for drawn cards start after the initial hands.
            SetStartIndex(battlePlayers);

            //デッキがあるならデッキを引く
            foreach (BIPlayer player in battlePlayers){
                  // Together the tests require a deck template and more than four cards in the
                  // pile. The hand is then topped up to four: one hand card means three draws, and
                  // four or more mean none.
                  if(player.deck != null && player.deckCards != null && player.deckCards.Count > 0 && player.deckCards.Count > 4){
                        int drawCount = 4 - player.handCards.Count;
                        for (int i = drawCount; i > 0; i--)
                        {
                              player.GetDrawCard();
                        }
                  }
            }
      }

      /// <summary>
      /// Lets every field card whose speed is full and that is not stopped attack, in actIndex
      /// order. The list is fixed at the start, so cards summoned during these attacks wait for the
      /// next step. It stops at once if an attack ends the battle; otherwise it closes the step
      /// with one a_end record and a t_end record per player.
      /// </summary>
      void AutoAttack()
      {
            if (isBattleEndAct)
            {
                  return;
            }

            //自動攻撃
            List<BICard> fieldCards = new List<BICard>();
            foreach (BIPlayer player in battlePlayers)
            {
                  fieldCards.AddRange(player.fieldCards);
            }
            fieldCards.Sort((BICard a, BICard b) => { return a.actIndex - b.actIndex; });
            foreach (BICard fieldCard in fieldCards)
            {
                  // Cards killed earlier in this loop are still in the list but are skipped by the
                  // HP test.
                  if (fieldCard.isAutoAttack && fieldCard.HP > 0)
                  {
                        ActAttack(fieldCard);
                  }
                  if (isBattleEndAct)
                  {
                        return;
                  }
            }

            // Rebuilt because the attacks may have trashed or summoned cards.
            fieldCards = new List<BICard>();
            foreach (BIPlayer player in battlePlayers)
            {
                  fieldCards.AddRange(player.fieldCards);
            }

            //ターン終了
            ActManagerAdd(ODictionaryAEnd(battlePlayers[0], fieldCards));
            foreach (BIPlayer player in battlePlayers)
            {
                  ActManagerAdd(ODictionaryTurnEnd(player));
            }
      }

        /// <summary>
        /// Only slot 1 acts. Debug mode takes priority over scenario mode, which takes priority
        /// over the AI player.
        /// </summary>
        void AIAction()
        {
            if (isBattleEndAct)
            {
                return;
            }

            //コンピュータ行動
            BIPlayer aiPlayer = battlePlayers[1];

            if (isDebugPCBattle)
            {
                  // The returned card already carries the chosen position, which is passed on as
                  // putPos.
                  BICard putCard = aiPlayer.DebugAIGetPutCard(battlePlayers);
                  if (putCard != null)
                  {
                        // putSelect 0 means no chosen target, which leads to a PUT trigger instead
                        // of PUT_SELECT.
                        BICard putSelectCard = aiPlayer.AIPutSelect(putCard, battlePlayers);

                        int putPos = putCard.battlePosition;
                        int putSelect = 0;
                        if (putSelectCard != null)
                        {
                              putSelect = putSelectCard.index;
                        }

                        ActPut(aiPlayer, putCard, putPos, putSelect);
                  }
            }
            else if (useAIScenario)
            {
                  // Advances the script. WAIT steps also come back here and match none of the
                  // branches below.
                  BattleAI battleAI = aiPlayer.AINextAct();
                  if (battleAI.act == AI_ACT.PUT)
                  {       //PUT
                        // The card is a clone of a deck template card with a fresh index, not a
                        // hand card, so no draw follows.
                        BICard putCard = aiPlayer.AIActPut(battleAI, battlePlayers);
                        if (putCard != null)
                        {
                              BICard putSelectCard = aiPlayer.AIPutSelect(putCard, battlePlayers);

                              int putSelect = 0;
                              if (putSelectCard != null)
                              {
                                    putSelect = putSelectCard.index;
                              }

                              // arg[3] and arg[4] become the put record's msg and se.
                              ActPut(aiPlayer, putCard, putCard.battlePosition, putSelect, battleAI.arg[3], battleAI.arg[4]);
                        }
                        else
                        {
                        }
                  }
                  else if (battleAI.act == AI_ACT.SP)
                  {   //SP
                        SPAttack spAttack;
                        BICard spSelectCard = aiPlayer.AISPAttack(battleAI, out spAttack);
                        if (spSelectCard != null)
                        {
                              ActSpecialAttack(aiPlayer, spAttack.spId, spSelectCard.index);
                        }
                  }
                  else if (battleAI.act == AI_ACT.MSG)
                  {
                        // arg[0] is the message number.
                        ActMessage(aiPlayer, battleAI.arg[0]);
                  }
                  else if (battleAI.act == AI_ACT.SE)
                  {
                        // arg[0] is the sound number.
                        ActSE(aiPlayer, battleAI.arg[0]);
                  }
                  else if (battleAI.act == AI_ACT.AUTO)
                  {
                        // Hands this step to BattlePlayerAI.
                        AIAuto(aiPlayer);
                  }
                  else
                  {
                  }
            }
            else if (useAIPlayer)
            {
                  // 敵プレイヤーAIによる自動プレイ
                  AIAuto(aiPlayer);
            }
      }

        // プレイヤー戦略によって実行しているアクション
        void AIAuto(BIPlayer actPlayer)
        {
            // Applies all planned puts before any SP attack. The puts go through ActPut with
            // fromNPCHand, so the opponent draws a replacement but the draw is hidden in the put
            // record.
            var response = playerAI.Calculate(this, actPlayer, battlePlayers);
            if (response.PutCardActions != null)
            {
                  foreach (var action in response.PutCardActions)
                  {
                        ActPut(actPlayer, action.PutCard, action.PutPosition, action.PutSelectIndex, 0, 0, true);
                  }
            }

            if (response.SPActions != null)
            {
                  foreach (var action in response.SPActions)
                  {
                        ActSpecialAttack(actPlayer, action.Id, action.SelectIndex);
                  }
            }
        }

        //クライマックス演出（仮）
        void SuddenDeath()
      {
            // Grants each player 300 SP, capped by the SP setter, and emits one sudden_death
            // record per player.
            foreach (BIPlayer player in battlePlayers)
            {
                  ActSuddenDeath(player);
            }
            suddenDeath = true;
      }

      //%%%行動定義　発生する行動を登録し、実行する。

      //スキル持続条件チェック、行動登録
      bool CheckAliveSkillAndActAdd()
      {
            // Emits one sub_skill record under slot 0 that lists every card which lost alive
            // effects.
            List<BICard> cardList = CheckAliveSkill();
            if (cardList.Count > 0)
            {
                  //行動アクティブマネージャーに登録、ターン開始処理
                  ActManagerAdd(ODictionarySubSkill(battlePlayers[0], cardList));
                  return true;
            }
            return false;
      }

      //スキル残りターン数チェック、行動登録
      bool TurnCountSkillAndActAdd()
      {
            // Emits a count_skill record under slot 0 whenever any card holds a timed effect.
            List<BICard> cardList = TurnCountSkill();
            if (cardList.Count > 0)
            {
                  //行動アクティブマネージャーに登録、ターン開始処理
                  ActManagerAdd(ODictionaryCountSkill(battlePlayers[0], cardList));
                  return true;
            }
            return false;
      }

      //勝敗が着いているか判定、行動登録
      bool CheckBattleEndAndActAdd()
      {
            // Decides the battle in this order: the opponent group wiped out, the own group wiped
            // out, a monster's turn limit passed, then the battle turn limit. Groups are counted
            // relative to slot 0's group. Once a result has been emitted, the latch makes further
            // calls return true without emitting again.
            if (isBattleEndAct)
            {
                  return true;
            }

            BIPlayer playerA = battlePlayers[0];
            BIPlayer playerB = null;
            // playerB ends up as the last player outside slot 0's group.
            int battlePlayerGroup = battlePlayers[0].group;

            //勝負に参加しているプレイヤーの死亡状況
            int groupAAllNum = 0;
            int groupBAllNum = 0;
            int groupADeadNum = 0;
            int groupBDeadNum = 0;

            foreach (BIPlayer player in battlePlayers)
            {
                  //グループA
                  if (player.group == battlePlayerGroup)
                  {
                        groupAAllNum++;
                        if (player.IsDead())
                        {
                              groupADeadNum++;
                        }
                  }
                  //グループB
                  else
                  {
                        playerB = player;
                        groupBAllNum++;
                        if (player.IsDead())
                        {
                              groupBDeadNum++;
                        }
                  }
            }

            // Checked first, so when both sides reach HP 0 in the same action, slot 0's group
            // wins.
            if (groupBAllNum == groupBDeadNum)
            {
                  //グループBが全滅
                  var battleEnd = ODictionaryBattleEnd(playerA, playerA.group);
                  ActManagerAdd(battleEnd);
                  isBattleEndAct = true;
            }
            else if (groupAAllNum == groupADeadNum)
            {
                  //グループAが全滅
                  var battleEnd = ODictionaryBattleEnd(playerB, playerB.group);
                  ActManagerAdd(battleEnd);
                  isBattleEndAct = true;
            }
            else if (0 < playerB.enemyEndTurn && playerB.enemyEndTurn < battleTurn)
            {
                  //グループAが生存
                  var battleEnd = ODictionaryBattleEnd(playerA, playerA.group);
                  // A monster with enemyEndTurn 30 ends the battle at turn 31 in slot 0's favor. A
                  // value of 0 disables this rule.
                  ActManagerAdd(battleEnd);
                  isBattleEndAct = true;
            }
            else if (battleEndTurn <= battleTurn)
            {
                  //時間切れ
                  if (enableHPJudge)
                  {
                        //HPで勝敗決定
                        int playerAHp = Math.Max(playerA.jobCard.HP, 0);
                        // HP below 0 counts as 0, so -5 and 0 tie and give winner group 0.
                        int playerBHp = Math.Max(playerB.jobCard.HP, 0);
                        if (playerAHp > playerBHp)
                        {
                              //Aの勝利
                              var battleEnd = ODictionaryBattleEnd(playerA, playerA.group, 1);
                              ActManagerAdd(battleEnd);
                        }
                        else if (playerBHp > playerAHp)
                        {
                              //Bの勝利
                              var battleEnd = ODictionaryBattleEnd(playerB, playerB.group, 1);
                              ActManagerAdd(battleEnd);
                        }
                        else
                        {
                              //引き分け
                              var battleEnd = ODictionaryBattleEnd(playerA, 0, 1);
                              ActManagerAdd(battleEnd);
                        }
                  }
                  else
                  {
                        //無条件でプレイヤー敗北　運営　
                        var battleEnd = ODictionaryBattleEnd(playerB, playerB.group, 1);
                        // Without the HP judge, a time-up goes to slot 1's group.
                        ActManagerAdd(battleEnd);
                  }
                  isBattleEndAct = true;
            }
            // True once any result has been emitted.
            return isBattleEndAct;
      }


      //%%%行動　行動を判定し、行動記録を作成

      bool ActPut(BIPlayer actPlayer, Dictionary<string, object> iActDic)
      {
            // Reads the hand index, the lane and an optional select index from the input.
            if (isBattleEndAct)
            {
                  return false;
            }

            //行動記録
            Dictionary<string, object> iActPut = (Dictionary<string, object>)iActDic["put"];
            int putIndex = (int)(long)iActPut["index"];
            int putPos = (int)(long)iActPut["pos"];
            int putSelect = 0;
            if (iActPut.ContainsKey("select"))
            {
                  putSelect = (int)(long)iActPut["select"];
            }

            BICard putCard = null;
            //手札カード参照

            foreach (BICard handCard in actPlayer.handCards)
            {
                  if (putIndex == handCard.index)
                  {
                        // The first hand card with this index decides. If it costs more than the
                        // current energy, the put is rejected.
                        if (actPlayer.Energy >= handCard.Cost)
                        {
                              putCard = handCard;
                        }
                        break;
                  }
            }

            if (putCard != null)
            {
                  return ActPut(actPlayer, putCard, putPos, putSelect);
            }
            else
            {
                  return false;
            }
      }
      bool ActPut(BIPlayer actPlayer, BICard putCard, int putPos, int putSelect, int message = 0, int se = 0, bool fromNPCHand = false)
      {
            // Rejects a full field of three cards or a lane already in use.
            if (!actPlayer.isPutCard(putCard, putPos))
            {
                  return false;
            }

            BICard putSelectCard = null;
            // A select index that names a missing or dead card is dropped, so PUT fires instead of
            // PUT_SELECT.
            if (putSelect > 0)
            {
                  putSelectCard = BIPlayer.GetPlayersCardWithIndex(battlePlayers, putSelect);
                  if (putSelectCard == null || putSelectCard.HP <= 0)
                  {
                        putSelect = 0;
                  }
            }

            //配置できるなら
            putCard.battlePosition = actPlayer.PutBattlePosition(putPos);

            //エネルギー消費
            actPlayer.Energy -= putCard.Cost;
            // Each placement gives 15 SP, capped at spMax; for example, 590 becomes 600.
            actPlayer.jobCard.SP += 15;
            // PutCard moves the card from hand to field, gives it the next actIndex and logs its
            // cost.
            actPlayer.PutCard(putCard);

            //手札から配置
            BICard drawCard = null;
            List<BICard> cardArray = new List<BICard>();
            cardArray.Add(putCard);
            bool isDeckDamage = true;
            // Slot 0, AI-player puts and debug battles draw a replacement and go through the deck
            // check. Scenario puts use template clones and skip both.
            if (actPlayer == battlePlayers[0] || fromNPCHand || isDebugPCBattle)
            {
                  isDeckDamage = false;
                  // GetDrawCard needs a non-empty pile and assigns the drawn card a new index.
                  drawCard = actPlayer.GetDrawCard();
                  cardArray.Add(drawCard);
            }
            // fromNPCHand keeps the draw index out of the record. The drawn card is still listed
            // in cardarray with the hand layout.
            ActManagerAdd(ODictionaryPut(actPlayer, putCard, fromNPCHand ? null : drawCard, cardArray, message, se));

            if (!isDeckDamage){
                  //デッキドロー
                  int deckNum = actPlayer.deckCards.Count;
                  // When this draw emptied the pile, two freshly shuffled copies of the template
                  // are added and the job card takes deck damage. The dd record is emitted either
                  // way, carrying the count from before the refill.
                  if (deckNum == 0)
                  {
                        //保管してシャッフル
                        actPlayer.AddDeckShuffle();

                        actPlayer.isDeckOut = true;

                        //デッキドロー
                        actPlayer.jobCard.DeckDamage();
                  }
                  cardArray = new List<BICard>();
                  cardArray.Add(drawCard.player.jobCard);
                  ActManagerAdd(ODictionaryDeckDamage(drawCard.player, cardArray, deckNum));
            }

            // Alive skills are re-evaluated before the new card's own triggers, so its ALIVE
            // skills are already in place when its SUMMON and PUT skills run.
            if (CheckAliveSkillAndActAdd())
            {
                  //スキル持続条件消失
            }

            if (ActManagerAddAliveSkill())
            {
            //持続スキル判定
            }

            //トリガー処理
            List<SkillTrigger> stList = new List<SkillTrigger>();
            // SUMMON always fires. PUT_SELECT replaces PUT when a valid select card was given.
            stList.Add(new SkillTrigger(putCard, SKILL_TRIGGER.SUMMON));
            if (putSelect > 0)
            {
                  SkillTrigger st = new SkillTrigger(putCard, SKILL_TRIGGER.PUT_SELECT);
                  st.selectCard = putSelectCard;
                  stList.Add(st);
            }
            else
            {
                  stList.Add(new SkillTrigger(putCard, SKILL_TRIGGER.PUT));
            }


            exeSkillTriggerList(stList);

            // The put counts as accepted once placed, whether or not it ended the battle.
            if (CheckBattleEndAndActAdd())
            {
                  return true;
            }
            return true;
      }

      /// <summary>
      /// Resolves one attack in this order: target choice, hit, overkill, damage triggers, counter,
      /// record, alive skills, end check, then the trigger chain and a second end check. Because
      /// the end check comes before the chain, a winning hit runs no further triggers.
      /// </summary>
      void ActAttack(BICard atkCard)
      {
            //アクティブマネージャーからカード取得
            BICard targetCard = atkCard.GetAttackCard(battlePlayers);
            // The attacker's speed restarts from 0 and refills by one at each turn start.
            atkCard.actSpeed = 0;

            //攻撃
            //トリガー処理
            List<SkillTrigger> stList = new List<SkillTrigger>();
            // A hit on a job card does not fire ATTACK_ENEMY.
            if (!targetCard.isPlayer)
            {
                  stList.Add(new SkillTrigger(atkCard, SKILL_TRIGGER.ATTACK_ENEMY));
            }

            atkCard.AttackCard(targetCard, false, atkCard.Atk);

            //ターゲットが破壊されていたら
            if (targetCard.isDestroy && targetCard.HP < 0){
                  // The overkill amount is the negative HP left over: a 5-damage hit on 3 HP
                  // leaves -2, so damage is 2. Destroy leaves negative HP as it is.
                  SkillTrigger overKill = new SkillTrigger(atkCard, SKILL_TRIGGER.ATTACK_OVER);
                  overKill.damage = -targetCard.HP;
                  stList.Add(overKill);
            }

            //プレイヤー以外でダメージ
            AddDamageTrigger(atkCard, targetCard, stList);

            //反撃処理
            if (targetCard.isCounterAttack){
                  // The target strikes back with its own Atk whether or not the hit destroyed it.
                  // Job cards and cards holding SPEED_STOP do not strike back, and COUNTER_DOWN on
                  // the attacker reduces this blow.
                  targetCard.AttackCard(atkCard, true, targetCard.Atk);

                  //プレイヤー以外でダメージ
                  AddDamageTrigger(targetCard, atkCard, stList);
            }

            //フィールドにダメージが入ったら
            if(targetCard.isPlayer && targetCard.actValue < 0){
                  // ATTACKED_DEP fires when the job card lost HP.
                  stList.Add(new SkillTrigger(atkCard, SKILL_TRIGGER.ATTACKED_DEP));
            }

            //生きているなら
            if(atkCard.HP > 0){
                  // ATTACKED_LIVE fires when the attacker survived the counter.
                  stList.Add(new SkillTrigger(atkCard, SKILL_TRIGGER.ATTACKED_LIVE));
            }

            List<BICard> cardArray = new List<BICard>();
            cardArray.Add(atkCard);
            cardArray.Add(targetCard);
            // Built after the counter, so both cards show their final HP and pending change.
            ActManagerAdd(ODictionaryAtk(atkCard.player, atkCard, targetCard, cardArray));

            if (CheckAliveSkillAndActAdd())
            {
                  //持続条件チェック
            }

            if (ActManagerAddAliveSkill())
            {
                  //持続スキル判定
            }

            //勝敗チェック
            if (CheckBattleEndAndActAdd()){
                  return;
            }

            //スキルトリガー処理
            exeSkillTriggerList(stList);

            //勝敗チェック
            if (CheckBattleEndAndActAdd()){
                  return;
            }
      }

      /// <summary>
      /// A recast time above 0 rejects the input.
      /// </summary>
      bool ActSpecialAttack(BIPlayer actPlayer, Dictionary<string, object> iActDic)
      {
            if (isBattleEndAct)
            {
                  return false;
            }

            //発動チェック
            Dictionary<string, object> iDicSP = (Dictionary<string, object>)iActDic["sp"];
            int spSelectIndex = (int)(long)iDicSP["index"];
            int spId = (int)(long)iDicSP["sp_id"];

            if (actPlayer.jobCard.spRecastTime <= 0)
            {
                  return ActSpecialAttack(actPlayer, spId, spSelectIndex);
            }
            return false;
      }
      /// <summary>
      /// Pays the SP cost, starts the recast, emits the sp record and runs the attack's skills
      /// through the job card. spSelectCard is null when the index matches nothing, and the
      /// select-based targets then find nothing.
      /// </summary>
      bool ActSpecialAttack(BIPlayer actPlayer, int spId, int spIndex)
      {
            BICard spSelectCard = BIPlayer.GetPlayersCardWithIndex(battlePlayers, spIndex);

            // The attack is built from the id and level constant, and its cost is compared with
            // the job card's SP before anything changes.
            SPAttack spAttack = new SPAttack(spId, actPlayer.lv_const);
            if (actPlayer.jobCard.SP < spAttack.spCost)
            {
                  return false;
            }

            actPlayer.jobCard.spRecastTime = spAttack.recast;
            actPlayer.UseSPAttack(spAttack);
            ActManagerAdd(ODictionarySP(actPlayer, spAttack));

            // The job card holds the SP attack's skills only while its trigger chain runs, and
            // gets an empty list afterwards.
            actPlayer.jobCard.skillList = spAttack.skillList;

            List<SkillTrigger> stList = new List<SkillTrigger>();
            SkillTrigger st = new SkillTrigger(actPlayer.jobCard, SKILL_TRIGGER.SP_ATTACK);
            st.selectCard = spSelectCard;
            stList.Add(st);

            exeSkillTriggerList(stList);
            actPlayer.jobCard.skillList = new List<Skill>();

            if (CheckBattleEndAndActAdd())
            {
                  return true;
            }
            return true;
      }

      /// <summary>
      /// Stamps are passed through and accepted even after the battle has ended.
      /// </summary>
      bool ActStamp(BIPlayer actPlayer, Dictionary<string, object> iActDic)
      {
            Dictionary<string, object> iDicStamp = (Dictionary<string, object>)iActDic["stamp"];
            int stampNo = (int)(long)iDicStamp["no"];
            int stampGroup = (int)(long)iDicStamp["group"];

            ActManagerAdd(ODictionaryStamp(actPlayer, stampNo, stampGroup));
            return true;
      }

      /// <summary>
      /// The winner is the last player outside the retiring player's group.
      /// </summary>
      bool ActRetire(BIPlayer actPlayer, Dictionary<string, object> iActDic)
      {
            if (isBattleEndAct)
            {
                  return false;
            }
            BIPlayer groupBPlayer = null;
            foreach (BIPlayer player in battlePlayers){
                  //行動プレイヤーではないプレイヤー判定
                  if (actPlayer.group != player.group)
                  {
                        groupBPlayer = player;
                  }
            }

            var battleEnd = ODictionaryBattleEnd(groupBPlayer, groupBPlayer.group);
            ActManagerAdd(battleEnd);
            isBattleEndAct = true;
            return true;
      }

      bool DebugActTrash(BIPlayer actPlayer, Dictionary<string, object> iActDic)
      {
            if (isBattleEndAct)
            {
                  return false;
            }

            // dev_trash names a card index. A field card with that index is trashed, and a hand
            // card of the acting player with that index is trashed and replaced by a draw that
            // goes through the usual deck check.
            var trash = (int)(long)iActDic["dev_trash"];
            List<BICard> fieldCards = new List<BICard>();
            foreach (BIPlayer player in battlePlayers)
            {
                  fieldCards.AddRange(player.fieldCards);
            }
            foreach (BICard fieldCard in fieldCards)
            {
                  if (fieldCard.index == trash)
                  {
                        if (!fieldCard.isTrash)
                        {
                              fieldCard.player.ToTrash(fieldCard);
                              var iActDicTrash = ODictionaryDebugTrash(fieldCard.player, fieldCard);
                              ActManagerAdd(iActDicTrash);
                        }
                        break;
                  }
            }

            foreach (BICard handCard in actPlayer.handCards){
                  if (handCard.index == trash){
                        if (!handCard.isTrash){
                              handCard.player.ToTrash(handCard);

                              //カード補充
                              BICard drawCard = null;
                              List<BICard> cardArray = new List<BICard>();
                              {
                                    // The replacement draw needs a non-empty pile; the deck check
                                    // below then works as it does in ActPut.
                                    drawCard = actPlayer.GetDrawCard();
                                    cardArray.Add(drawCard);
                              }

                              var iActDicTrash = ODictionaryDebugTrash(handCard.player, handCard);
                              var iActDicDraw = ODictionaryDebugDraw(drawCard.player, drawCard, cardArray);

                              ActManagerAdd(iActDicTrash);
                              ActManagerAdd(iActDicDraw);

                              //デッキドロー
                              int deckNum = actPlayer.deckCards.Count;
                              if (deckNum == 0)
                              {
                                    //保管してシャッフル
                                    actPlayer.AddDeckShuffle();

                                    actPlayer.isDeckOut = true;

                                    //デッキドロー
                                    actPlayer.jobCard.DeckDamage();
                              }
                              cardArray = new List<BICard>();
                              cardArray.Add(drawCard.player.jobCard);
                              ActManagerAdd(ODictionaryDeckDamage(drawCard.player, cardArray, deckNum));
                        }
                        break;
                  }
            }
            return true;
      }

      bool DebugSpeed(BIPlayer actPlayer, Dictionary<string, object> iActDic)
      {
            if (isBattleEndAct)
            {
                  return false;
            }

            // A stop value above 0 freezes the card's speed at the following turn starts, and 0
            // releases it.
            Dictionary<string, object> iActSpeed = (Dictionary<string, object>)iActDic["dev_speed"];
            var dIndex = (int)(long)iActSpeed["index"];
            var stop = (int)(long)iActSpeed["stop"];

            List<BICard> fieldCards = new List<BICard>();
            foreach (BIPlayer player in battlePlayers)
            {
                  fieldCards.AddRange(player.fieldCards);
            }

            foreach (BICard fieldCard in fieldCards)
            {
                  if (fieldCard.index == dIndex)
                  {
                        fieldCard.isDebugSpeedStop = (stop > 0);
                        break;
                  }
            }

            return true;
      }
      /// <summary>
      /// The retiring side is chosen by job card index, not by who sent the input.
      /// </summary>
      bool DebugRetire(BIPlayer actPlayer, Dictionary<string, object> iActDic)
      {
            if (isBattleEndAct)
            {
                  return false;
            }

            var devRetire = (int)(long)iActDic["dev_retire"];
            BIPlayer setPlayer = null;
            foreach (BIPlayer player in battlePlayers)
            {
                  if (player.jobCard.index == devRetire)
                  {
                        setPlayer = player;
                  }
            }

            BIPlayer groupBPlayer = null;
            foreach (BIPlayer player in battlePlayers)
            {
                  //行動プレイヤーではないプレイヤー判定
                  if (setPlayer.group != player.group)
                  {
                        groupBPlayer = player;
                  }
            }

            var battleEnd = ODictionaryBattleEnd(groupBPlayer, groupBPlayer.group);
            ActManagerAdd(battleEnd);
            isBattleEndAct = true;

            return true;
      }

      bool ActMessage(BIPlayer actPlayer, int message)
      {
            ActManagerAdd(ODictionaryMessage(actPlayer, message));

            return true;
      }

      bool ActSE(BIPlayer actPlayer, int se)
      {
            ActManagerAdd(ODictionarySE(actPlayer, se));

            return true;
      }


      /// <summary>
      /// Raises the turn and checks the end conditions before anything else. Then, for each player,
      /// it counts down the recast, raises speed, adds energy and emits t_start, and finally it
      /// counts down timed effects. With a limit of 180, the battle ends at the start of turn 180.
      /// Effects are checked before they are counted down, so an ENERGY_STOP counter of 2 blocks
      /// two energy gains.
      /// </summary>
      void ActTurnStart()
      {
            if (isBattleEndAct)
            {
                  return;
            }

            battleTurn++;

            //制限時間検査
            if (CheckBattleEndAndActAdd())
            {
                  //プレイヤーが行動できないならその時点でゲーム強制終了
                  return;
            }

            foreach (BIPlayer player in battlePlayers)
            {
                  //ターン開始 カウント開始
                  player.TurnStartWithAct();

                  //エネルギー
                  player.TurnStartWithEnergy();
                  ActManagerAdd(ODictionaryTurnStart(player, battleTurn));
            }

            //ターン制限スキルのターンカウント
            TurnCountSkillAndActAdd();
      }
      //　突然終了
      bool ActSuddenDeath(BIPlayer actPlayer)
      {
            //発動チェック
            actPlayer.jobCard.SP += 300;
            // The bonus is capped by the SP setter; for example, 400 becomes 600.
            ActManagerAdd(ODictionarySuddenDeath(actPlayer));

            return true;
      }


      /// <summary>
      /// A pending trigger: the card whose skills should run, the trigger kind, an optional chosen
      /// card for PUT_SELECT and SP triggers, and an overkill amount passed as the value to
      /// DAMAGE_OVER.
      /// </summary>
      public class SkillTrigger
      {
            public BICard card;                 //発動カード
            public SKILL_TRIGGER trigger;
            public BICard selectCard;
            public int damage;

            public SkillTrigger(BICard card, SKILL_TRIGGER trigger)
            {
                  this.card = card;
                  this.trigger = trigger;
            }
      }

      //　プレイヤー情報
      public class BIPlayer
      {
            /// <summary>
            /// Player number from nodeData, written as "player" on the records.
            /// </summary>
            public int playerNum;

            /// <summary>
            /// Players sharing a group are allies. Targeting, attack choice and the win checks all
            /// compare groups.
            /// </summary>
            public int group;       //プレイヤーのグループ　変動あり

            /// <summary>
            /// True after SetMonster until SetMonsterDeck. While it is set, StartDeckShuffle builds
            /// no pile.
            /// </summary>
            public bool isEnemyNPC;

            int _energy;
            /// <summary>
            /// Capped at 10 on every write; the setter sets no lower bound.
            /// </summary>
            public int Energy{
                  get { return _energy; }
                  set{
                        _energy = value;
                        if (_energy > 10)
                        {
                              _energy = 10;
                        }
                  }
                  }

            /// <summary>
            /// Quarter steps toward the next energy point.
            /// </summary>
            int energyCount = 0;
            /// <summary>
            /// Counts turn starts spent at 10 energy.
            /// </summary>
            public int energySPreserve;

            /// <summary>
            /// Example: energy 5 with a count of 3 gives 5.75.
            /// </summary>
            public float EnergyFloat{ get { return _energy + energyCount / 4.0f; } }

            /// <summary>
            /// Per-turn gain shown on t_start: 0.25 below the cap, 0 at it.
            /// </summary>
            public float EnergyUp
            {
                  get
                  {
                        if(Energy >= 10)
                        {
                              return 0f;
                        }
                        else
                        {
                              return 0.25f;
                        }
                  }
            }


            public BICard jobCard;
            /// <summary>
            /// Monster turn limit from the enemy table; 0 means no limit.
            /// </summary>
            public int enemyEndTurn;

            /// <summary>
            /// Scripted AI steps. aiStep is the current position, and aiWait is the number of calls
            /// left in a WAIT step.
            /// </summary>
            List<BattleAI> battleAIList;
            int aiStep;
            int aiWait;

            /// <summary>
            /// Draw pile built from the deck template; cards are drawn from the front.
            /// </summary>
            public List<BICard> deckCards = new List<BICard>();
            public List<BICard> trashCards = new List<BICard>();
            public List<BICard> handCards = new List<BICard>();
            public List<BICard> fieldCards = new List<BICard>();
            public bool isDeckOut;

            /// <summary>
            /// Deck template; the pile is built from clones of it.
            /// </summary>
            public List<BICard> deck;

            /// <summary>
            /// Level constant passed into SPAttack.
            /// </summary>
            public float lv_const;

            //ロガー用
            public int logKill;
            /// <summary>
            /// SP attacks used, reported by BattleLog.
            /// </summary>
            public int logSPCount;
            /// <summary>
            /// Largest single hit this player's cards dealt to another group.
            /// </summary>
            public int logMaxDamage;
            /// <summary>
            /// Placements per card cost, indexed 0..10.
            /// </summary>
            public int[] logCost;
            /// <summary>
            /// Every player starts at 5 energy with a blank job card that SetPlayer or SetMonster
            /// fills in.
            /// </summary>
            public BIPlayer(int pNum)
            {
                  playerNum = pNum;
                  Energy = 5;
                  jobCard = new BICard(this);
                  logCost = new int[11];
            }

            /// <summary>
            /// Fills the job card with HP and SP and builds its SP attack from the job table.
            /// </summary>
            public void SetPlayer(int jobId, int hp, int sp, float lv_const)
            {
                  jobCard.SetPlayer(hp, sp);
                  isEnemyNPC = false;

                  JobData playerJob = JOBSTATUS.JobDic[jobId];

                  
                  jobCard.spAttack1 = new SPAttack(playerJob.SP_ID_1, lv_const);
            }

            /// <summary>
            /// Builds a monster: a job card with HP and SP, an SP attack at constant 1, a turn
            /// limit, up to five template cards from the slots whose id is above 0, and the AI
            /// script.
            /// </summary>
            public void SetMonster(int enemyId, int hp, int sp)
            {
                  jobCard.SetPlayer(hp, sp);
                  isEnemyNPC = true;
                  EnemyData enemyData = BattleEnemy.EnemyDic[enemyId];
                  jobCard.spAttack1 = new SPAttack(enemyData.sp1, 1);
                  enemyEndTurn = enemyData.turn;

                  List<BICard> cardList = new List<BICard>();
                  if (enemyData.card1_id > 0)
                  {
                        BICard card1 = new BICard(this, new CardStatus(enemyData.card1_id, enemyData.card1_lv, 0, 0, 0, 0));
                        cardList.Add(card1);
                  }
                  if (enemyData.card2_id > 0)
                  {
                        BICard card2 = new BICard(this, new CardStatus(enemyData.card2_id, enemyData.card2_lv, 0, 0, 0, 0));
                        cardList.Add(card2);
                  }
                  if (enemyData.card3_id > 0)
                  {
                        BICard card3 = new BICard(this, new CardStatus(enemyData.card3_id, enemyData.card3_lv, 0, 0, 0, 0));
                        cardList.Add(card3);
                  }
                  if (enemyData.card4_id > 0)
                  {
                        BICard card4 = new BICard(this, new CardStatus(enemyData.card4_id, enemyData.card4_lv, 0, 0, 0, 0));
                        cardList.Add(card4);
                  }
                  if (enemyData.card5_id > 0)
                  {
                        BICard card5 = new BICard(this, new CardStatus(enemyData.card5_id, enemyData.card5_lv, 0, 0, 0, 0));
                        cardList.Add(card5);
                  }

                  deck = cardList;

                  battleAIList = BattleAI.BattleAIList(enemyData.ai);
            }

            //　デッキ　モンスター
            public void SetMonsterDeck(List<BICard> deck)
            {
                  // Having a real deck makes the monster shuffle and draw like a player.
                  isEnemyNPC = false;
                  this.deck = deck;
            }

            //デッキ　シャッフル
            private static List<BICard> GetDeckShuffle(List<BICard> cardlist)
            {
                  // Clones every card and then runs a Fisher–Yates shuffle with the battle
                  // generator, so the order depends only on the generator's position. With four
                  // cards: at i = 3 it swaps with random(4), at i = 2 with random(3), and at i = 1
                  // with random(2).
                  List<BICard> copyDeck = new List<BICard>();
                  foreach (BICard card in cardlist)
                  {
                        copyDeck.Add(card.Clone());
                  }


                  for (int i = (copyDeck.Count - 1); i > 0; i--) {
                        int randomInt = BattleInstance.random(i + 1);
                        
                        // ランダムに選ばれた要素と現在の要素を交換
                        BICard tmp = copyDeck[i];
                        copyDeck[i] =copyDeck[randomInt];
                        copyDeck[randomInt] = tmp;
                  }
                  return copyDeck;
            }

            //戦闘時のデッキシャッフル処理
            public void StartDeckShuffle()
            {
                  // Builds the pile from two copies of the template, shuffles it, and removes one
                  // copy for each hand card with the same card id. Example: template A, B, C and a
                  // hand holding A give a pile of five, with A once and B and C twice.
                  if (deck == null || isEnemyNPC)
                  {
                        return;
                  }
                  List<BICard> deckAdd = new List<BICard>();
                  deckAdd.AddRange(deck);
                  deckAdd.AddRange(deck);
                  deckAdd = GetDeckShuffle(deckAdd);

                  //手札重複処理（デッキから抜く）
                  foreach (BICard handCard in handCards){
                        int matchNum = -1;
                        for(int i = 0; i < deckAdd.Count; i++)
                        {
                              BICard refCard = deckAdd[i];
                              if (handCard.CardStatus.cardId == refCard.CardStatus.cardId){
                                    matchNum = i;
                                    break;
                              }
                        }

                        if(matchNum >= 0){
                              deckAdd.RemoveAt(matchNum);
                        }
                  }
                  deckCards = deckAdd;
            }

            //保存デッキ追加
            public void AddDeckShuffle()
            {
                  // Appends two shuffled copies of the template to whatever is left in the pile.
                  if (deck == null)
                  {
                        return;
                  }
                  List<BICard> deckAdd = new List<BICard>();
                  deckAdd.AddRange(deck);
                  deckAdd.AddRange(deck);
                  deckAdd = GetDeckShuffle(deckAdd);

                  deckCards.AddRange(deckAdd);
            }

            /// <summary>
            /// Gains a quarter step at each turn start while below 10 energy, so a full point takes
            /// four turns. At 10 energy the step count stays put and energySPreserve rises instead.
            /// ENERGY_STOP on the job card skips the whole turn. Example: energy 7 with a count of
            /// 3 becomes energy 8 with a count of 0.
            /// </summary>
            public void TurnStartWithEnergy()
            {
                  bool isCancel = false;
                  foreach(Skill skill in jobCard.effectSkillList)
                  {
                        if (skill.effect == SKILL_EFFECT.ENERGY_STOP)
                        {
                              isCancel = true;
                              break;
                        }
                  }

                  if (!isCancel)
                  {
                        if (Energy < 10)
                        {
                              energyCount++;
                        }
                        else
                        {
                              energySPreserve++;
                        }

                        if (energyCount >= 4)
                        {
                              energyCount = 0;
                              Energy++;
                        }
                  }
            }

            //　ターン開始エネルギー更新
            public void TurnStartWithAct()
            {
                  // Runs at each turn start. The SP recast counts down, and each field card gains
                  // one speed up to its maximum unless SPEED_STOP or the debug flag stops it;
                  // isPutTurn is cleared.
                  if (jobCard.spRecastTime > 0)
                  {
                        jobCard.spRecastTime--;
                  }
                  foreach (BICard card in fieldCards){
                        bool speedStop = card.isDebugSpeedStop;
                        foreach (Skill skill in card.effectSkillList){
                              if (skill.effect == SKILL_EFFECT.SPEED_STOP){
                                    speedStop = true;
                                    break;
                              }
                        }
                        if (!speedStop)
                        {
                              if (card.actSpeed < card.actSpeedMax)
                              {
                                    card.actSpeed++;
                              }
                        }

                        card.isPutTurn = false;
                  }
            }

            /// <summary>
            /// Searches pile, hand, field, trash and job card in that order, and returns the first
            /// match or null.
            /// </summary>
            public BICard GetCardWithIndex(int cardIndex)
            {
                  List<BICard> cardList = new List<BICard>();
                  cardList.AddRange(deckCards);
                  cardList.AddRange(handCards);
                  cardList.AddRange(fieldCards);
                  cardList.AddRange(trashCards);
                  cardList.Add(jobCard);

                  foreach(BICard card in cardList)
                  {
                        if(card.index == cardIndex)
                        {
                              return card;
                        }
                  }
                  return null;
            }
            /// <summary>
            /// Checks the players in slot order; the first match wins.
            /// </summary>
            public static BICard GetPlayersCardWithIndex(BIPlayer[] battlePlayers ,int cardIndex)
            {
                  foreach (BIPlayer player in battlePlayers)
                  {
                        BICard checkCard = player.GetCardWithIndex(cardIndex);
                        if (checkCard != null)
                        {
                              return checkCard;
                        }
                  }
                  return null;
            }

            /// <summary>
            /// Takes the front of the pile, which must not be empty, gives it a new index and adds
            /// it to the hand.
            /// </summary>
            public BICard GetDrawCard()
            {
                  //デッキからカードドロー
                  BICard drawCard = deckCards[0];
                  drawCard.index = NewNextIndex();
                  deckCards.RemoveAt(0);
                  handCards.Add(drawCard);

                  return drawCard;
            }

            /// <summary>
            /// Picks the first affordable hand card while fewer than three cards are on the field.
            /// It then copies the lane of the first enemy card (in actIndex order) whose lane this
            /// group does not yet hold, or else takes the first free lane from 1.
            /// </summary>
            public BICard DebugAIGetPutCard(BIPlayer[] battlePlayers)
            {
                  //プレイする行動
                  List<BICard> putCardList = new List<BICard>();
                  if (3 > fieldCards.Count)
                  {
                        foreach (BICard card in handCards){
                              if(Energy >= card.Cost){
                                    putCardList.Add(card);
                                    break;
                              }
                        }
                  }
                  if (putCardList.Count == 0)
                  {
                        return null;
                  }
                  BICard putCard = putCardList[0];

                  //プレイするサイド
                  List<BICard> myCardlist = new List<BICard>();
                  List<BICard> enemyCardlist = new List<BICard>();
                   foreach (BIPlayer checkBattlePlayer in battlePlayers)
                  {
                        if (group == checkBattlePlayer.group)
                        {
                              myCardlist.AddRange(checkBattlePlayer.fieldCards);
                        }
                        else
                        {
                              enemyCardlist.AddRange(checkBattlePlayer.fieldCards);
                        }
                  }
                  enemyCardlist.Sort((BICard a, BICard b) => { return a.actIndex - b.actIndex; });
                  bool isUsePos = false;
                  foreach (BICard card in enemyCardlist)
                  {
                        isUsePos = true;
                        foreach (BICard myCard in myCardlist)
                        {
                              if (card.battlePosition == myCard.battlePosition)
                              {
                                    isUsePos = false;
                              }
                        }
                        if (isUsePos)
                        {
                              putCard.battlePosition = card.battlePosition;
                              break;
                        }
                  }
                  if (!isUsePos)
                  {
                        putCard.battlePosition = PutBattlePosition();
                  }

                  return putCard;
            }
            /// <summary>
            /// Returns the first field card that is ready to attack, or null.
            /// </summary>
            public BICard DebugAIGetAtkCard()
            {
                  //プレイする行動
                  List<BICard> atkCardList = new List<BICard>();

                  foreach (BICard fieldCard in fieldCards)
                  {
                        if (fieldCard.isAutoAttack)
                        {
                              atkCardList.Add(fieldCard);
                              break;
                        }
                  }
                  if (atkCardList.Count == 0)
                  {
                        return null;
                  }
                  BICard atkCard = atkCardList[0];

                  return atkCard;
            }

            //　ターン進行
            int AIJump(int label)
            {
                  //ジャンプ先検索
                  int nextStep = 0;
                  // Returns the position of the first step with this label, or 0 when no step
                  // carries it.
                  for (int i = 0; i < battleAIList.Count; i++)
                  {
                        BattleAI battleAI = battleAIList[i];
                        if (battleAI.label == label)
                        {
                              nextStep = i;
                              break;
                        }
                  }
                  return nextStep;
            }
            /// <summary>
            /// Follows JUMP and HP_JUMP steps within one call and returns the first other step.
            /// HP_JUMP goes to label0 when arg[0] is at least the HP percent: HP 40 of 100 with
            /// arg[0] 50 takes label0. A WAIT with arg[0] 3 is returned on three calls in a row
            /// before the script moves on.
            /// </summary>
            public BattleAI AINextAct()
            {
                  while (true)
                  {
                        BattleAI battleAI = battleAIList[aiStep];
                        switch (battleAI.act)
                        {
                              case AI_ACT.JUMP:
                                    aiStep = AIJump(battleAI.arg[0]);
                                    break;
                              case AI_ACT.HP_JUMP:
                                    int hpPer = battleAI.arg[0];
                                    int label0 = battleAI.arg[1];
                                    int label1 = battleAI.arg[2];

                                    if (hpPer >= jobCard.HP * 100 / jobCard.HPMax)
                                    {
                                          aiStep = AIJump(label0);
                                    }
                                    else
                                    {
                                          aiStep = AIJump(label1);
                                    }

                                    break;
                              case AI_ACT.WAIT:
                                    if(aiWait <= 0)
                                    {
                                          aiWait = battleAI.arg[0];
                                    }

                                    aiWait--;

                                    if(aiWait <= 0)
                                    {
                                          aiStep++;
                                    }

                                    return battleAI;
                              default:
                                    aiStep++;
                                    return battleAI;
                        }
                  }
            }

            //　指定プレイカード作成
            public BICard AIActPut(BattleAI ai, BIPlayer[] battlePlayers)
            {
                  // arg[0] names template slots counted from 1. A single digit picks that slot,
                  // while a larger number picks one of its digits at random; for example, 135
                  // yields the digits 5, 3 and 1. A 0 digit gives -1, which means no put.
                  int rnd = ai.arg[0];
                  int card = -1;
                  if (rnd < 10)
                  {
                        card = rnd - 1;
                  }
                  else
                  {
                        List<int> useCardList = new List<int>();
                        for (int i = rnd; i > 0; i = i / 10)
                        {
                              useCardList.Add(i % 10);
                        }
                        card = (useCardList.Count > 0) ? useCardList[BattleInstance.random(useCardList.Count)] - 1 : -1;
                  }

                  // Slots beyond the template size give no put.
                  if (card < 0 || deck.Count <= card)
                  {
                        return null;
                  }

                  // A clone, so the template stays untouched and can be played again.
                  BICard putCard = deck[card].Clone();

                  //条件を満たさなければ使用しない
                  if (ai.arg[2] <= fieldCards.Count)
                  {
                        // arg[2] caps this player's field size; for example, 2 means no put while
                        // two cards are on the field.
                        return null;
                  }
                  // arg[1] of 0 means copy the lane of an unmatched enemy card, falling back to
                  // the first free lane from 1. Any other value is the lane where the search
                  // starts.
                  if (ai.arg[1] == 0)
                  {
                        //pos == 0 の場合は置けるところから使用
                      
                        //プレイするサイド
                        List<BICard> myCardlist = new List<BICard>();
                        List<BICard> enemyCardlist = new List<BICard>();
                        foreach (BIPlayer checkBattlePlayer in battlePlayers)
                        {
                              if (group == checkBattlePlayer.group)
                              {
                                    myCardlist.AddRange(checkBattlePlayer.fieldCards);
                              }
                              else
                              {
                                    enemyCardlist.AddRange(checkBattlePlayer.fieldCards);
                              }
                        }
                        enemyCardlist.Sort((BICard a, BICard b) => { return a.actIndex - b.actIndex; });
                        bool isUsePos = false;
                        foreach(BICard card1 in enemyCardlist){
                              isUsePos = true;
                              foreach (BICard card2 in myCardlist)
                              {
                                    if ((int)card1.battlePosition == (int)card2.battlePosition)
                                    {
                                          isUsePos = false;
                                    }
                              }
                              if (isUsePos)
                              {
                                    putCard.battlePosition = card1.battlePosition;
                                    break;
                              }
                        }
                        if (!isUsePos)
                        {
                              putCard.battlePosition = PutBattlePosition(1);
                        }
                  }
                  else
                  {
                        putCard.battlePosition = PutBattlePosition(ai.arg[1]);
                  }

                  // The index is assigned only after all checks have passed.
                  putCard.index = NewNextIndex();
                  return putCard;
            }
            /// <summary>
            /// Chooses a target for the first SELECT_ENEMY or SELECT skill. Among enemy or own
            /// field cards that meet the skill's conditions, it starts at the put card's lane and
            /// moves on through 1, 2, 3 with wrap-around. Example: a put in lane 3 with candidates
            /// in lanes 1 and 2 picks lane 1. It returns null when there is no such skill or no
            /// candidate.
            /// </summary>
            public BICard AIPutSelect(BICard putCard, BIPlayer[] battlePlayers)
            {
                  BICard spSelectCard = null;
                  Skill com1SpSelectSkill = null;

                  List<BICard> myCardlist = new List<BICard>();
                  List<BICard> enemyCardlist = new List<BICard>();
                  List<BICard> conCardList = new List<BICard>();

                  foreach (BIPlayer checkBattlePlayer in battlePlayers)
                  {
                        if (group == checkBattlePlayer.group)
                        {
                              myCardlist.AddRange(checkBattlePlayer.fieldCards);
                        }
                        else
                        {
                              enemyCardlist.AddRange(checkBattlePlayer.fieldCards);
                        }
                  }

                  //条件を満たす敵、味方リスト
                  foreach (Skill skill in putCard.skillList)
                  {
                        if (skill.target == SKILL_TARGET.SELECT_ENEMY)
                        {
                              foreach (BICard card in enemyCardlist)
                              {
                                    if (card.SkillCon(skill))
                                    {
                                          conCardList.Add(card);
                                    }
                              }
                              com1SpSelectSkill = skill;
                              break;
                        }
                        else if (skill.target == SKILL_TARGET.SELECT)
                        {
                              foreach (BICard card in myCardlist)
                              {
                                    if (card.SkillCon(skill))
                                    {
                                          conCardList.Add(card);
                                    }
                              }
                              com1SpSelectSkill = skill;
                              break;
                        }
                  }

                  //カードの位置での近さで選択
                  conCardList.Sort((BICard a, BICard b) => { return a.actIndex - b.actIndex; });

                  if (com1SpSelectSkill != null && conCardList.Count > 0)
                  {
                        int forNum = putCard.battlePosition;
                        for (int i = 0; i < 3; i++)
                        {
                              bool isFind = false;
                              foreach (BICard card in conCardList)
                              {
                                    if (forNum == (int)card.battlePosition)
                                    {
                                          isFind = true;
                                          spSelectCard = card;
                                          break;
                                    }
                              }
                              if (isFind)
                              {
                                    break;
                              }

                              forNum++;
                              if (forNum > 3)
                              {
                                    forNum = 1;
                              }
                        }
                  }

                  return spSelectCard;
            }
            public BICard AISPAttack(BattleAI ai, out SPAttack selectSP)
            {
                  selectSP = null;
                  if (ai.arg[0] == 1)
                  {
                        selectSP = jobCard.spAttack1;
                  }

                  List<BICard> spSelectCardList = new List<BICard>();

                  if (spSelectCardList.Count == 0)
                  {
                        selectSP = null;
                        return null;
                  }
                  return spSelectCardList[0];
            }

            /// <summary>
            /// Returns the first free lane from startPos, wrapping after 3, or 0 when all three
            /// lanes are taken. Example: with lanes 2 and 3 taken and startPos 2, the result is 1.
            /// </summary>
            public int PutBattlePosition(int startPos = 1)
            {

                  int putPos = 0;

                  //プレイした状態で
                  //プレイスペースを探す
                  int selectPos = startPos;
                  for (int i = 0; i < 3; i++)
                  {
                        bool isUse = true;
                        foreach (BICard card in fieldCards)
                        {
                              if ((int)card.battlePosition == selectPos)
                              {
                                    isUse = false;
                                    break;
                              }
                        }

                        if (isUse)
                        {
                              //プレイ場所が見つかった
                              putPos = selectPos;
                              break;
                        }

                        selectPos++;
                        if (selectPos > 3)
                        {
                              selectPos = 1;
                        }
                  }

                  return putPos;
            }

            //プレイ
            public int PutBattlePositionRand()
            {
                  // Picks a random free lane among 1 to 3. When the field is full it returns 0
                  // without drawing.
                  List<int> posList = new List<int>();

                  for (int pos = 1; pos <= 3; pos++)
                  {
                        bool use = false;
                        foreach (BICard sumCard in fieldCards)
                        {
                              if (pos == sumCard.battlePosition)
                              {
                                    use = true;
                                    break;
                              }
                        }
                        if (!use)
                        {
                              posList.Add(pos);
                        }
                  }

                  //プレイ位置が見つかれば結果を返す
                  return (posList.Count > 0) ? posList[BattleInstance.random(posList.Count)] : 0;
            }

            /// <summary>
            /// Moves a hand card onto the field, gives it the next actIndex and logs its cost. Cost
            /// must lie in 0..10 to index logCost.
            /// </summary>
            public void PutCard(BICard card)
            {
                  handCards.Remove(card);
                  fieldCards.Add(card);

                  card.actIndex = Instance.putActIndex++;
                  card.isPutTurn = true;

                  logCost[card.Cost]++;
            }
            /// <summary>
            /// Like PutCard, but for cards that were never in the hand; no cost is logged.
            /// </summary>
            public void SummonCard(BICard card)
            {
                  fieldCards.Add(card);
                  card.actIndex = Instance.putActIndex++;
                  card.isPutTurn = true;
            }
            /// <summary>
            /// Removes a summoned placeholder that could not be filled.
            /// </summary>
            public void CancelSummonCard(BICard card)
            {
                  fieldCards.Remove(card);
            }

            /// <summary>
            /// Dead means job card HP of 0 or below.
            /// </summary>
            public bool IsDead()
            {
                  if (jobCard.HP <= 0)
                  {
                        return true;
                  }
                  return false;
            }

            /// <summary>
            /// Removes the card from the field or the hand, marks it, and adds it to the trash.
            /// </summary>
            public void ToTrash(BICard trashCard)
            {
                  trashCard.isTrash = true;
                  fieldCards.Remove(trashCard);
                  handCards.Remove(trashCard);
                  trashCards.Add(trashCard);
            }

            /// <summary>
            /// Blocks a fourth field card and a lane that is already in use.
            /// </summary>
            public bool isPutCard(BICard putCard, int putPos)
            {
                  if (putCard == null)
                  {
                        return false;
                  }
                  if (3 <= fieldCards.Count)
                  {
                        return false;
                  }
                  foreach (BICard card in fieldCards)
                  {
                        if (card.battlePosition == putPos)
                        {
                              return false;
                        }
                  }
                  return true;
            }

            public bool isAttackCard(BICard atkCard)
            {
                  if (atkCard == null)
                  {
                        return false;
                  }
                  if (!atkCard.isAutoAttack)
                  {
                        return false;
                  }
                  return true;
            }

            /// <summary>
            /// Pays the SP cost and counts the use for BattleLog.
            /// </summary>
            public void UseSPAttack(SPAttack sp)
            {
                  jobCard.SP -= sp.spCost;
                  logSPCount++;
            }
      }

      //　カード詳細
      public class BICard
      {
            /// <summary>
            /// Owning player; its group decides friend and foe.
            /// </summary>
            public BIPlayer player;
            public GameObject battleCardObject;

            //カードステータス
            CardStatus cardStatus;

            //スペシャルピース
            int _sp;
            public int spMax;

            //設定カウント
            public SPAttack spAttack1;
            /// <summary>
            /// Turns left before the SP attack can be used again; counted down at each turn start.
            /// </summary>
            public int spRecastTime;

            /// <summary>
            /// Set by Destroy. AddDamageTrigger clears it after queuing DESTROY_SELF.
            /// </summary>
            public bool isDestroy;

            /// <summary>
            /// Set by ToTrash, and checked by the trash loops so a card is not trashed twice.
            /// </summary>
            public bool isTrash;

            //ステータス
            public int playerNum;
            /// <summary>
            /// Battle-wide card index used by inputs, records and lookups.
            /// </summary>
            public int index;

            //行動力
            public int actSpeed;
            /// <summary>
            /// Speed needed to attack, taken from Battle.SPEED_MAX.
            /// </summary>
            public int actSpeedMax;

            /// <summary>
            /// Ordering key: lower values act first, and SPEED_MOV lowers it by 1000.
            /// </summary>
            public int actIndex;

            /// <summary>
            /// Set when the card is placed and cleared at the next turn start.
            /// </summary>
            public bool isPutTurn;

            //プレイヤーID
            public bool isPlayer;

            //プレイポジション
            public int battlePosition;

            //行動変更値
            public int actValue;
            /// <summary>
            /// Reads and clears actValue. After a 4-damage hit, the first read gives -4 and the
            /// next gives 0.
            /// </summary>
            public int GetActValue { get { int av = actValue; actValue = 0; return av; } }

            //　変動値と合わせた値
            int _atk;
            /// <summary>
            /// Base attack plus STATUS_UP values minus STATUS_DOWN values, with a floor of 5
            /// applied after each effect. Example: base 10 with a -8 effect gives 5, and a later +3
            /// effect then gives 8. With no effects, the base is returned as it is.
            /// </summary>
            public int Atk { 
                  get {
                        int addAtk = 0;
                        foreach (Skill effectSkill in effectSkillList){
                              if (effectSkill.effect == SKILL_EFFECT.STATUS_UP)
                              {
                                    addAtk += effectSkill.EffP1;
                              }
                              if (effectSkill.effect == SKILL_EFFECT.STATUS_DOWN)
                              {
                                    addAtk -= effectSkill.EffP1;
                              }
                              if(_atk + addAtk < 5)
                              {
                                    addAtk = 5 - _atk;
                              }
                        }
                        return _atk + addAtk;
                  }
                  set{
                        _atk = value;
                  }
            }

            int _HP;
            /// <summary>
            /// Both the getter and the setter cap HP at HPMax, because effects can lower HPMax
            /// after the value was set. There is no lower bound.
            /// </summary>
            public int HP
            {
                  get
                  {
                        if (_HP > HPMax)
                        {
                              _HP = HPMax;
                        }
                        return _HP;
                  }
                  set
                  {
                        _HP = value;
                        if (_HP > HPMax)
                        {
                              _HP = HPMax;
                        }
                  }
            }

            int _HPMax;
            /// <summary>
            /// Base HP plus the second values of STATUS_UP minus those of STATUS_DOWN. HPM_MOV sets
            /// the total to its EffP1, and a floor of 1 is applied after each effect. Example: base
            /// 10 with HPM_MOV 4 gives 4.
            /// </summary>
            public int HPMax
            {
                  get
                  {
                        int addHP = 0;
                        foreach (Skill effectSkill in effectSkillList)
                        {
                              if (effectSkill.effect == SKILL_EFFECT.STATUS_UP)
                              {
                                    addHP += effectSkill.EffP2;
                              }
                              if (effectSkill.effect == SKILL_EFFECT.STATUS_DOWN)
                              {
                                    addHP -= effectSkill.EffP2;
                              }
                              if (effectSkill.effect == SKILL_EFFECT.HPM_MOV)
                              {
                                    addHP = effectSkill.EffP1 - _HPMax;
                              }
                              if (_HPMax + addHP < 1)
                              {
                                    addHP = 1 - _HPMax;
                              }
                        }
                        return _HPMax + addHP;
                  }
            }

            public int charge;

            int _cost;
            public int Cost { get
                  {
                        int addCost = 0;
                        return _cost + addCost;
                  } }

            /// <summary>
            /// Capped at spMax on write.
            /// </summary>
            public int SP { get {
                        return _sp;
                  }
                  set
                  {
                        _sp = value;
                        if(_sp > spMax)
                        {
                              _sp = spMax;
                        }
                  }
            }

            //スキル
            public List<Skill> skillList;
            /// <summary>
            /// Effects currently on this card, each tagged with its source index.
            /// </summary>
            public List<Skill> effectSkillList;

            /// <summary>
            /// Ready when speed has reached its maximum and no SPEED_STOP effect is present.
            /// </summary>
            public bool isAutoAttack
            {
                  get
                  {
                        foreach (Skill skill in effectSkillList)
                        {
                              if (skill.effect == SKILL_EFFECT.SPEED_STOP){
                                    return false;
                              }
                        }
                        return (actSpeed >= actSpeedMax);
                  }
            }
            /// <summary>
            /// Field cards strike back unless they hold SPEED_STOP; job cards never do.
            /// </summary>
            public bool isCounterAttack
            {
                  get
                  {
                        if (isPlayer)
                        {
                              return false;
                        }
                        foreach (Skill skill in effectSkillList)
                        {
                              if (skill.effect == SKILL_EFFECT.SPEED_STOP)
                              {
                                    return false;
                              }
                        }
                        return true;
                  }
            }
            /// <summary>
            /// Debug flag set by dev_speed; it freezes speed gain at turn start.
            /// </summary>
            public bool isDebugSpeedStop;
            /// <summary>
            /// Any CANCEL effect blocks all of this card's triggered skills.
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
                              }
                        }
                        return false;
                  }
            }



            public BICard(BIPlayer _player) : this(_player, new CardStatus()) { }
            /// <summary>
            /// Copies stats from the status and uses the status's own skill list. Effects start
            /// empty, and the card starts off the field at lane 0.
            /// </summary>
            public BICard(BIPlayer _player, CardStatus status)
            {
                  this.player = _player;
                  this.playerNum = _player.playerNum;

                  this.index = status.index;
                  this.actSpeedMax = Battle.SPEED_MAX;

                  cardStatus = status;
                  _atk = cardStatus.atk;
                  _HP = cardStatus.def;
                  _HPMax = cardStatus.def;
                  charge = cardStatus.charge;
                  this._cost = cardStatus.cost;
                  skillList = cardStatus.skillList;

                  battlePosition = 0;
                  effectSkillList = new List<Skill>();
            }

            /// <summary>
            /// Replacing the status resets the index and all stats. The summon effects use this to
            /// turn a blank card into a real one.
            /// </summary>
            public CardStatus CardStatus
            {
                  get
                  {
                        return cardStatus;
                  }
                  set
                  {
                        cardStatus = value;
                        index = cardStatus.index;
                        _atk = cardStatus.atk;
                        _HP = cardStatus.def;
                        _HPMax = cardStatus.def;
                        charge = cardStatus.charge;
                        this._cost = cardStatus.cost;
                        skillList = cardStatus.skillList;
                  }
            }

            /// <summary>
            /// Copies the state into a new card with new skill and effect lists that hold the same
            /// Skill objects; SP fields are copied only for job cards. actIndex and actValue are
            /// not copied and stay at 0.
            /// </summary>
            public BICard Clone()
            {
                  BICard clone = new BICard(player, cardStatus);

                  //行動処理
                  clone.battleCardObject = battleCardObject;
                  clone.skillList = new List<Skill>(skillList);
                  clone.effectSkillList = new List<Skill>(effectSkillList);

                  //ポジション
                  clone.index = index;
                  clone.actSpeed = actSpeed;
                  clone.actSpeedMax = actSpeedMax;
                  clone.isPutTurn = isPutTurn;

                  clone.isPlayer = isPlayer;
                  if (isPlayer){

                        clone._sp = this._sp;
                        clone.spMax = this.spMax;
                        clone.spAttack1 = spAttack1.Clone();
                        clone.spRecastTime = spRecastTime;
                  }

                  clone.isDestroy = isDestroy;

                  clone.isTrash = isTrash;

                  clone.battlePosition = battlePosition;

                  clone._atk = _atk;
                  clone._HP = _HP;
                  clone._HPMax = _HPMax;
                  clone.charge = charge;
                  clone._cost = _cost;

                  return clone;
            }

            /// <summary>
            /// Creates one card per status, in order.
            /// </summary>
            public static List<BICard> BICardList(BIPlayer _player, List<CardStatus> cardList)
            {
                  List<BICard> biCardlist = new List<BICard>();
                  foreach (CardStatus card in cardList)
                  {
                        BICard biCard = new BICard(_player, card);
                        biCardlist.Add(biCard);
                  }
                  return biCardlist;
            }

            //プレイヤーセットアップ
            public void SetPlayer(int hp, int sp = 0)
            {
                  // Turns the card into a job card. Lane 11 lies outside the field lanes 1 to 3,
                  // and spMax becomes 600, while the starting SP is stored without the cap.
                  isPlayer = true;

                  _atk = 0;
                  _HP = hp;
                  _HPMax = hp;
                  charge = 0;
                  _cost = 0;

                  battlePosition = 11;

                  _sp = sp;
                  spMax = 600;
            }

            /// <summary>
            /// Targets a living enemy card in the same lane, the last one found in player order.
            /// Without one, the first enemy job card is hit. At least one player must be in another
            /// group.
            /// </summary>
            public BICard GetAttackCard(BIPlayer[] battlePlayers)
            {
                  BICard checkCard = null;

                //自分と同じグループ以外の場所にあるカードと比較し、取得する
                List<BICard> enemyCardList = new List<BICard>();
                List<BICard> enemyPlayerCardList = new List<BICard>();
                  foreach (BIPlayer checkBattlePlayer in battlePlayers)
                  {
                        if (player.group != checkBattlePlayer.group)
                        {
                              enemyCardList.AddRange(checkBattlePlayer.fieldCards);
                              enemyPlayerCardList.Add(checkBattlePlayer.jobCard);
                        }
                  }
                  foreach (BICard card in enemyCardList)
                  {
                        if (battlePosition == card.battlePosition)
                        {
                              if (card.HP > 0)
                              {
                                    checkCard = card;
                              }
                        }
                  }

                  //同じポジションのものがなければ一番手前のプレイヤーを
                  if (checkCard == null)
                  {
                        checkCard = enemyPlayerCardList[0];
                  }
                  
                  return checkCard;
            }

            /// <summary>
            /// COUNTER_DOWN on the target reduces only counterblows, never below 0. For example, 6
            /// damage against a 4 effect leaves 2, and against an 8 effect leaves 0.
            /// </summary>
            public void AttackCard(BICard targetCard, bool counterblow, int damage)
            {
                //カウンター減少の場合
                foreach (Skill effectSkill in targetCard.effectSkillList){
                        if (counterblow && effectSkill.effect == SKILL_EFFECT.COUNTER_DOWN)
                        {
                              if (damage < effectSkill.EffP1)
                              {
                                    damage = 0;
                              }
                              else
                              {
                                    damage -= effectSkill.EffP1;
                              }
                        }
                  }

                  targetCard.Damage(damage, this);
            }

            /// <summary>
            /// The first SHIELD effect absorbs the whole hit and is used up. Job cards gain SP
            /// equal to the damage taken. The HP change is stored in actValue, HP of 0 or below
            /// destroys the card, and hits on another group raise the source player's logMaxDamage.
            /// </summary>
            public void Damage(int damage, BICard forCard)
            {
                  //シールド参照
                  int checkIndex = 0;
                  while (checkIndex < effectSkillList.Count)
                  {
                        var skill = effectSkillList[checkIndex];
                        if (skill.effect == SKILL_EFFECT.SHIELD)
                        {
                              damage = 0;
                              effectSkillList.RemoveAt(checkIndex);
                              break;
                        }
                        checkIndex++;
                  }

                  if (isPlayer && damage > 0)
                  {
                        SP += damage;
                  }

                  HP -= damage;
                  actValue = -damage;

                  if (HP <= 0)
                  {
                        Destroy(forCard);
                  }

                  //最大ダメージを記録
                  if (forCard.player.group != player.group && forCard.player.logMaxDamage < damage)
                  {
                        forCard.player.logMaxDamage = damage;
                  }
            }

            /// <summary>
            /// Takes 20 percent of HPMax but leaves at least 1 HP. With HPMax 100, HP 50 loses 20,
            /// while HP 10 loses 9.
            /// </summary>
            public void DeckDamage()
            {
                  //デッキドロー
                  int damage = Math.Min(2 * HPMax / 10, HP - 1);
                  HP -= damage;
                  actValue = -damage;

                  if (HP <= 0)
                  {
                        //プレイヤーなので破壊にならない　試合が終了するはず
                        Destroy(this);
                  }
            }

            //破壊処理
            public void Destroy(BICard forCard)
            {
                  // Clamps positive HP to 0 and marks the card destroyed. A kill is counted for
                  // the source when a non-job card of another group falls.
                  if (HP > 0)
                  {
                        HP = 0;
                  }

                  isDestroy = true;

                  //破壊したならキル数を加算
                  if (forCard.player.group != player.group && !isPlayer)
                  {
                        forCard.player.logKill++;
                  }
            }

            /// <summary>
            /// actValue is the real gain after the cap; for example, HP 8 of 10 healed by 5 records
            /// 2.
            /// </summary>
            public void Heal(int heal)
            {
                  int beforeHp = HP;
                  HP += heal;
                  int afterHp = HP;

                  actValue = afterHp - beforeHp;
            }

            //使え記す判定
            public bool isAddEffectSkill(int index, Skill addSkill)
            {
                  // An ALIVE effect may be held only once per skill id and source index; other
                  // kinds always stack.
                  if (addSkill.continuation == SKILL_CONTINUE.ALIVE)
                  {
                        foreach (Skill haveSkill in effectSkillList)
                        {
                              if (haveSkill.skillId == addSkill.skillId)
                              {
                                    if (haveSkill.userIndex == index)
                                    {
                                          return false;
                                    }
                              }
                        }
                  }

                  return true;
            }

            //使え技術追加
            public void AddEffectSkill(int index, Skill addSkill)
            {
                  // Tags the source. STATUS_UP then heals by its HP bonus so that current HP rises
                  // with the maximum, and CANCEL wipes every effect except itself.
                  addSkill.userIndex = index;
                  effectSkillList.Add(addSkill);

                  switch (addSkill.effect){
                        case SKILL_EFFECT.STATUS_UP:
                              //追加ステータス分回復
                              Heal(addSkill.EffP2);
                              break;
                        case SKILL_EFFECT.CANCEL:
                              //スキル上書き
                              effectSkillList.Clear();
                              effectSkillList.Add(addSkill);
                              break;
                  }
            }

            //スキル発動条件チェック
            public bool SkillCon(Skill useSkill)
            {
                  // Both conditions must pass. UPPER_HPM needs HPMax of at least conP, NON_DAMAGED
                  // needs full HP, and NONE or any unlisted condition always passes.
                  bool[] checkSkill = new bool[2];
                  for (int i = 0; i < 2; i++)
                  {
                        SKILL_CON con;
                        if (i == 0)
                        {
                              con = useSkill.con1;
                        }
                        else
                        {
                              con = useSkill.con2;
                        }

                        switch (con)
                        {
                              case SKILL_CON.UPPER_HPM:
                                    if (useSkill.conP <= HPMax)
                                    {
                                          checkSkill[i] = true;
                                    }
                                    break;
                              case SKILL_CON.NON_DAMAGED:
                                    //カード
                                    if (HPMax == HP)
                                    {
                                          checkSkill[i] = true;
                                    }
                                    break;
                              case SKILL_CON.NONE:
                              default:
                                    checkSkill[i] = true;
                                    break;
                        }

                        if (!checkSkill[i])
                        {
                              return false;
                        }
                  }

                  return true;
            }

            //対象者取得
            public List<BICard> SkillTargetCon(Skill useSkill, List<BICard> fieldCards, BICard selectCard = null)
            {
                  // Collects candidates for the skill's target kind, then keeps those that meet
                  // the skill's conditions. Candidates come from the fieldCards argument, which
                  // includes job cards when called from ExeSkillTrigger but not when called from
                  // ActManagerAddAliveSkill. The NEW_CARD kinds place blank cards on the field at
                  // once.
                  List<BICard> checkTargetCards = new List<BICard>();

                  switch (useSkill.target)
                  {
                        case SKILL_TARGET.SELECT:
                              foreach(BICard fieldCard in fieldCards)
                        {
                                    // Only the chosen card counts, and only if it is an allied
                                    // non-job card.
                                    if (player.group == fieldCard.player.group && !fieldCard.isPlayer)
                              {
                                          if (fieldCard == selectCard)
                                          {
                                          //指定相手、味方　プレイヤー以外
                                          checkTargetCards.Add(fieldCard);
                                    }
                              }
                        }
                              break;
                        case SKILL_TARGET.SELECT_ENEMY:
                              foreach (BICard fieldCard in fieldCards)
                        {
                                    if (player.group != fieldCard.player.group && !fieldCard.isPlayer)
                              {
                                          if (fieldCard == selectCard)
                                          {
                                          //指定相手、敵　プレイヤー以外
                                          checkTargetCards.Add(fieldCard);
                                    }
                              }
                        }
                              break;
                        case SKILL_TARGET.SELF:
                              //自身
                              checkTargetCards.Add(this);
                              break;
                        case SKILL_TARGET.FRIEND_ALL:
                              //味方全員
                              foreach (BICard fieldCard in fieldCards)
                        {
                                    if (player.group == fieldCard.player.group && !fieldCard.isPlayer)
                              {
                                    //味方プレイヤー以外
                                    checkTargetCards.Add(fieldCard);
                              }
                        }
                              break;
                        // One random enemy card; no draw is made when there are none.
                        case SKILL_TARGET.ENEMY_R1:
                              //敵ランダム1体
                              List<BICard> checkList = new List<BICard>();
                              foreach (BICard fieldCard in fieldCards)
                              {
                                    if (player.group != fieldCard.player.group && !fieldCard.isPlayer)
                                    {
                                          //敵プレイヤー以外
                                          checkList.Add(fieldCard);
                                    }
                              }
                              int cardNum = checkList.Count;
                              if (cardNum > 0)
                              {
                                    int targetIndex = BattleInstance.random(cardNum);
                                    checkTargetCards.Add(checkList[targetIndex]);
                              }
                              break;
                        // Only the first enemy card in this card's lane.
                        case SKILL_TARGET.ENEMY:
                              //オモテ（ポジション合わせ）
                              foreach (BICard fieldCard in fieldCards)
                              {
                                    if (player.group != fieldCard.player.group && !fieldCard.isPlayer && battlePosition == fieldCard.battlePosition)
                                    {
                                          checkTargetCards.Add(fieldCard);
                                          break;
                                    }
                              }
                              break;
                        case SKILL_TARGET.ENEMY_ALL:
                              //敵のカード
                              foreach (BICard fieldCard in fieldCards)
                              {
                                    if (player.group != fieldCard.player.group && !fieldCard.isPlayer)
                                    {
                                          checkTargetCards.Add(fieldCard);
                                    }
                              }
                              break;
                        // This card's lane and the two lanes next to it; from lane 2 that means
                        // lanes 1, 2 and 3.
                        case SKILL_TARGET.ENEMY_AD:
                              //オモテ・上下
                              int upNum = (int)battlePosition - 1;
                              int downNum = (int)battlePosition + 1;
                              foreach (BICard fieldCard in fieldCards)
                              {
                                    if (player.group != fieldCard.player.group && !fieldCard.isPlayer)
                                    {
                                          if (upNum == fieldCard.battlePosition || downNum == fieldCard.battlePosition || battlePosition == fieldCard.battlePosition)
                                          {
                                                checkTargetCards.Add(fieldCard);
                                          }
                                    }
                              }
                              break;

                        case SKILL_TARGET.PLAYER:
                              //自プレイヤー
                              checkTargetCards.Add(player.jobCard);
                              break;
                        // Every allied entry, including job cards when the list contains them.
                        case SKILL_TARGET.PLAYER_FRIEND_ALL:
                              //味方プレイヤー全員
                              foreach (BICard fieldCard in fieldCards)
                              {
                                    if (player.group == fieldCard.player.group)
                                    {
                                          checkTargetCards.Add(fieldCard);
                                    }
                              }
                              break;
                        case SKILL_TARGET.ENEMY_PLAYER:
                              //敵プレイヤー
                              foreach (BICard fieldCard in fieldCards)
                              {
                                    if (player.group != fieldCard.player.group && fieldCard.isPlayer)
                                    {
                                          checkTargetCards.Add(fieldCard);
                                    }
                              }
                              break;
                        case SKILL_TARGET.ENEMY_PLAYER_ENEMY_ALL:
                              //敵プレイヤー＋カード
                              foreach (BICard fieldCard in fieldCards)
                              {
                                    if (player.group != fieldCard.player.group)
                                    {
                                          checkTargetCards.Add(fieldCard);
                                    }
                              }
                              break;
                        // A blank card in the user's lane, summoned without a capacity check.
                        case SKILL_TARGET.NEW_CARD:
                              //プレイ　ポジション指定
                              BICard setCard = new BICard(player);

                              setCard.battlePosition = battlePosition;
                              player.SummonCard(setCard);

                              checkTargetCards.Add(setCard);
                              break;
                        case SKILL_TARGET.NEW_CARD_R1:
                        //プレイ　ランダム　1体
                        {
                                    // No card is created once three cards are on the field.
                                    if(player.fieldCards.Count >= 3)
                                    {
                                          break;
                                    }

                                    //空いているポジションからランダムで
                                    BICard new3Card = new BICard(player);

                                    new3Card.battlePosition = player.PutBattlePositionRand();
                                    player.SummonCard(new3Card);

                                    checkTargetCards.Add(new3Card);
                              }
                              break;
                        case SKILL_TARGET.NEW_CARD_R2:
                              //プレイ　ランダム　2体
                              for (int i = 0; i < 2; i++)
                              {
                                    // Up to two blank cards, stopping when the field fills.
                                    if (player.fieldCards.Count >= 3)
                                    {
                                          break;
                                    }

                                    BICard newCard = new BICard(player);

                                    //空いているポジションからランダムで
                                    newCard.battlePosition = player.PutBattlePositionRand();
                                    player.SummonCard(newCard);

                                    checkTargetCards.Add(newCard);
                              }
                              break;
                        default:
                              break;
                  }

                  // Created cards also pass through this filter.
                  List<BICard> conBICards = new List<BICard>();
                  //取得したカードから条件にあうカードのみにする
                  foreach (BICard card in checkTargetCards){
                        if (card.SkillCon(useSkill)){
                              conBICards.Add(card);
                        }
                  }

                  return conBICards;
            }

            //スキル効果対象者取得
            //条件外を除いて返す
            public List<BICard> SkillTargetEffect(Skill useSkill, List<BICard> conOutCards){
                  // Narrows the targets by effect. Damage and destroy effects skip cards already
                  // at 0 HP. Deck summons keep only as many placeholders as the pile has cards of
                  // the wanted cost and remove the rest from the field. Other effects keep the
                  // list.
                  List<BICard> effectTargetCards = new List<BICard>();
                  if (conOutCards.Count > 0){
                        switch (useSkill.effect){
                        case SKILL_EFFECT.DAMAGE://ダメージ
                        case SKILL_EFFECT.DAMAGE_OVER://over
                        case SKILL_EFFECT.DAMAGE_ATK://ダメージ
                        case SKILL_EFFECT.DESTROY://破壊
                              //０ですでに破壊されている場合は対象外
                              foreach (BICard card in conOutCards){
                                    if (card.HP > 0){
                                          effectTargetCards.Add(card);
                                    }
                              }
                              break;
                        case SKILL_EFFECT.SUMMON_DECK_R1COST_ADD:
                              //条件コスト以外のプレイ候補消去
                              int num = useSkill.EffP1;
                            
                              List<BICard> checkList = new List<BICard>();
                              List<BICard> targetDeck = player.deckCards;
                              foreach (BICard rightCard in targetDeck){
                                    if (rightCard.Cost == num){
                                          checkList.Add(rightCard);
                                    }
                              }

                              //プレイするカード数の分だけtargetに加える。余りはプレイ解消。
                              for (int index = conOutCards.Count - 1; index >= 0; index--){
                                    // Example: three placeholders and two matching cards cancel
                                    // the third placeholder and keep the first two, listed in
                                    // reverse order.
                                    int needNum = index + 1;
                                    BICard checkCard = conOutCards[index];

                                    if (checkList.Count < needNum){
                                          player.CancelSummonCard(checkCard);
                                    }
                                    else{
                                          effectTargetCards.Add(checkCard);
                                    }
                              }
                              break;
                        default:
                              effectTargetCards = conOutCards;
                              break;
            }
                  }

                  return effectTargetCards;
            }

            /// <summary>
            /// Applies one effect to all targets; value is the trigger's overkill amount. Lasting
            /// effects are cloned and rolled per target, while direct effects reroll the shared
            /// skill for each target.
            /// </summary>
            void UseSkillEffect(Skill useSkill, List<BICard> targetCards, int value)
            {
                  switch (useSkill.effect)
                  {
                        case SKILL_EFFECT.CANCEL:// スキル無効
                        case SKILL_EFFECT.STATUS_UP:// ステータス上昇
                        case SKILL_EFFECT.STATUS_DOWN:
                        case SKILL_EFFECT.COUNTER_DOWN:
                        case SKILL_EFFECT.SKILL_DUP:
                        case SKILL_EFFECT.ENERGY_STOP:
                        case SKILL_EFFECT.HPM_MOV:
                        case SKILL_EFFECT.SHIELD:
                        case SKILL_EFFECT.SPEED_STOP:
                              foreach (BICard card in targetCards)
                              {
                                          Skill skill = useSkill.Clone();
                                          skill.setEffP(BattleInstance.random);
                                          card.AddEffectSkill(index, skill);
                              }
                              break;
                        case SKILL_EFFECT.ENERGY_UP:
                              foreach (BICard card in targetCards)
                              {
                                          useSkill.setEffP(BattleInstance.random);
                                    // The energy cap of 10 applies through the setter.
                                    card.player.Energy += useSkill.EffP1;
                              }
                              break;
                        case SKILL_EFFECT.HEAL:
                              foreach (BICard card in targetCards)
                              {
                                          useSkill.setEffP(BattleInstance.random);
                                    card.Heal(useSkill.EffP1);
                              }
                              break;
                        // The user's SKILL_DUP effects add to every damage roll; for example, a
                        // roll of 3 plus a 2 effect deals 5.
                        case SKILL_EFFECT.DAMAGE:
                              foreach (BICard card in targetCards)
                              {
                                          useSkill.setEffP(BattleInstance.random);
                                    int damage = useSkill.EffP1;
                                    foreach (Skill skill in effectSkillList)
                                    {
                                          if (skill.effect == SKILL_EFFECT.SKILL_DUP)
                                          {
                                                damage += skill.EffP1;
                                          }
                                    }
                                    card.Damage(damage, this);
                              }
                              break;
                        case SKILL_EFFECT.DAMAGE_OVER:
                              foreach (BICard card in targetCards)
                              {
                                    int damage = value;
                                    card.Damage(damage, this);
                              }
                              break;
                        // Damage scales the user's current Atk and is truncated: Atk 12 with
                        // factor 1.5 deals 18.
                        case SKILL_EFFECT.DAMAGE_ATK:
                              foreach (BICard card in targetCards)
                              {
                                    
                                    int damage = (int)(Atk * useSkill._effP1);
                                    card.Damage(damage, this);
                              }
                              break;
                        // Turns the placeholder into card EffP1 at level 1 with a fresh index.
                        case SKILL_EFFECT.SUMMON:
                              foreach (BICard card in targetCards)
                              {
                                          int cardId = useSkill.EffP1;
                                    int cardLv = 1;
                                    int cardIndex = NewNextIndex();
                                    card.CardStatus = new CardStatus(cardId, cardLv, cardIndex, 0, 0, 0);
                              }
                              break;
                        case SKILL_EFFECT.SUMMON_ADD:
                              foreach (BICard card in targetCards)
                              {
                                          int cardId = useSkill.EffP1;
                                    int cardLv = 1;
                                    int cardIndex = NewNextIndex();
                                    card.CardStatus = new CardStatus(cardId, cardLv, cardIndex, 0, 0, 0);
                              }
                              break;
                        // Draws a random pile card of the wanted cost, removes it from the pile,
                        // and copies its id and level onto the placeholder.
                        case SKILL_EFFECT.SUMMON_DECK_R1COST_ADD:
                              foreach (BICard card in targetCards)
                              {
                                          int num = useSkill.EffP1;
                                    BICard deckCard = null;
                                          
                                    List<BICard> checkList = new List<BICard>();
                                          List<BICard> targetDeck = player.deckCards;

                                          foreach (BICard rightCard in targetDeck){
                                                if (rightCard.Cost == num)
                                                {
                                                            checkList.Add(rightCard);
                                                }
                                          }

                                          // SkillTargetEffect kept no more placeholders than there
                                          // were matching cards, so each pass finds one.
                                          deckCard = checkList[BattleInstance.random(checkList.Count)];
                                          

                                          int cardIdSe = deckCard.cardStatus.cardId;
                                          int cardLvSe = deckCard.cardStatus.lv;
                                          int cardIndexSe = NewNextIndex();
                                          targetDeck.Remove(deckCard);
                                          
                                          card.CardStatus = new CardStatus(cardIdSe, cardLvSe, cardIndexSe, 0, 0, 0);
                              }
                              break;
                        // EffP1 from 1 to 10 selects the summon pool for that cost (for example, 3
                        // picks COST3), and a random id from that pool is summoned at level 1.
                        case SKILL_EFFECT.SUMMON_R1COST_ADD:
                              foreach (BICard card in targetCards)
                              {
                                    SUMMON_TYPE[] summons = { SUMMON_TYPE.COST1, SUMMON_TYPE.COST2, SUMMON_TYPE.COST3, SUMMON_TYPE.COST4, SUMMON_TYPE.COST5, SUMMON_TYPE.COST6, SUMMON_TYPE.COST7, SUMMON_TYPE.COST8, SUMMON_TYPE.COST9, SUMMON_TYPE.COST10 };
                                    int summonIndex = useSkill.EffP1 - 1;

                                    List<int> cardIdList = BattleSummon.SummonDic[summons[summonIndex]].cardIDList;
                                    int extractIndex = BattleInstance.random(cardIdList.Count);

                                    int cardId = cardIdList[extractIndex];
                                    int cardLv = 1;
                                    int cardIndex = NewNextIndex();
                                    card.CardStatus = new CardStatus(cardId, cardLv, cardIndex, 0, 0, 0);
                              }
                              break;
                        case SKILL_EFFECT.DESTROY:
                              foreach (BICard card in targetCards)
                              {
                                    card.Destroy(this);
                              }
                              break;
                        // Speed is set to a share of the maximum, and actIndex drops by 1000 so
                        // the card comes first in sort order.
                        case SKILL_EFFECT.SPEED_MOV:
                              foreach (BICard card in targetCards)
                              {
                                    card.actSpeed = (int)(card.actSpeedMax * useSkill._effP1);
                                    card.actIndex -= 1000;
                              }
                              break;
                        case SKILL_EFFECT.SKILL_R1USE:
                        default:
                              break;
                  }
            }


            //スキルトリガー実行
            public bool ExeSkillTrigger(SkillTrigger skillTrigger, List<SkillTrigger> skillTriggerList, BIPlayer[] battlePlayers)
            {
                  // Runs every skill of this card that matches the trigger; PUT skills also answer
                  // PUT_SELECT. For each skill, a chain of linked skills is first resolved into
                  // target lists and then applied in order. Each applied link emits a skill record
                  // and adds damage or summon triggers to skillTriggerList, which the caller
                  // queues as the next generation.
                  SKILL_TRIGGER trigger = skillTrigger.trigger;
                  BICard selectCard = skillTrigger.selectCard;
                  int damage = skillTrigger.damage;

                  //配置したらプレイヤー全体から参照
                  bool isExecuted = false;
                  List<BICard> fieldCards = new List<BICard>();
                  foreach (BIPlayer player in battlePlayers)
                  {
                        fieldCards.AddRange(player.fieldCards);
                        fieldCards.Add(player.jobCard);
                  }
                  foreach (Skill skill in skillList)
                  {
                        // A CANCEL effect stops all further skills of this card.
                        if (IsSkillCancel)
                        {
                              //スキル無効状態
                              break;
                        }

                        //Skillトリガーとその前の行動
                        if (skill.trigger == trigger || (trigger == SKILL_TRIGGER.PUT_SELECT && skill.trigger == SKILL_TRIGGER.PUT))
                        {
                              // False until the first link has succeeded; after that, a link
                              // without targets ends the chain.
                              bool continuation = false;

                              List<Skill> useSkillList = new List<Skill>();
                              List<List<BICard>> useCardList = new List<List<BICard>>();

                              //条件チェック
                              Skill postSkill = skill;
                              // Each link's targets are resolved before any link is applied, so
                              // later links are chosen against the state before this chain acts.
                              // Collection stops at the first link without targets.
                              while (postSkill != null)
                              {
                                    bool ranSkill = false;
                                    Skill preSkill = null;
                                    if (postSkill.effect == SKILL_EFFECT.SKILL_R1USE)
                                    {
                                          ranSkill = true;
                                          // SKILL_R1USE picks a skill id uniformly from EffP1 to
                                          // EffP2 inclusive (for example, 3 to 5 uses 3 plus
                                          // random(3)) and continues the chain with that skill.
                                          int resultP = postSkill.EffP1 + BattleInstance.random(postSkill.EffP2 - postSkill.EffP1 +1);
                                          preSkill = new Skill(resultP, 1);
                                    }

                                    //トリガーが発動したので対象取得
                                    List<BICard> checkConCards = SkillTargetCon(postSkill, fieldCards, selectCard);

                                    //条件判み参照スキルから
                                    checkConCards = SkillTargetEffect(postSkill, checkConCards);

                                    if (checkConCards.Count > 0)
                                    {
                                          useSkillList.Add(postSkill);
                                          useCardList.Add(checkConCards);
                                          isExecuted = true;
                                    }
                                    else
                                    {
                                          //効果なければ次のスキルに行かない
                                          if (continuation)
                                          {
                                                isExecuted = false;
                                                break;
                                          }
                                          break;
                                    }

                                    //連鎖スキル
                                    if (ranSkill)
                                    {
                                          postSkill = preSkill;
                                    }
                                    else
                                    {
                                          // Otherwise the chain follows withSkill until it is
                                          // null.
                                          postSkill = postSkill.withSkill;
                                          continuation = true;
                                    }
                                    
                              }

                              // Applies one link and queues follow-up triggers for damaged or
                              // summoned cards. It emits the skill record after the effect so the
                              // record shows the results, and it runs the deck check after a deck
                              // summon.
                              Action<Skill, List<BICard>, int> addSkill = (_skill, _targetCards, _value) =>
                                {
                                      UseSkillEffect(_skill, _targetCards, _value);

                                    //データ追加
                                    switch (_skill.effect)
                                      {
                                          case SKILL_EFFECT.DAMAGE:
                                          case SKILL_EFFECT.DAMAGE_OVER:
                                          case SKILL_EFFECT.DAMAGE_ATK:
                                          case SKILL_EFFECT.DESTROY:
                                                foreach (BICard card in _targetCards)
                                            {
                                                      Instance.AddDamageTrigger(this, card, skillTriggerList);
                                    }
                                          break;
                                          case SKILL_EFFECT.SUMMON:
                                          case SKILL_EFFECT.SUMMON_ADD:
                                          case SKILL_EFFECT.SUMMON_DECK_R1COST_ADD:
                                          case SKILL_EFFECT.SUMMON_R1COST_ADD:
                                                foreach (BICard card in _targetCards){
                                                      skillTriggerList.Add(new SkillTrigger(card, SKILL_TRIGGER.SUMMON));
                              }
                                          break;
                                    }

                                    Instance.ActManagerAdd(Instance.ODictionarySkill(_skill, this,_targetCards));

                                    //スキル効果処理による追加処理
                                    if (_skill.effect == SKILL_EFFECT.SUMMON_DECK_R1COST_ADD)
                                    {
                                            //デッキドロー
                                            int deckNum = player.deckCards.Count;
                                            // A deck summon that empties the pile refills it and
                                            // costs the job card deck damage, which is reported
                                            // like a draw.
                                            if (deckNum == 0)
                                            {
                                                //保管してシャッフル
                                                player.AddDeckShuffle();

                                                player.isDeckOut = true;

                                                //デッキドロー
                                                player.jobCard.DeckDamage();
                                            }
                                            List<BICard> cardArray = new List<BICard>();
                                            cardArray.Add(player.jobCard);
                                            Instance.ActManagerAdd(Instance.ODictionaryDeckDamage(player, cardArray, deckNum));
                                        }
                                };

                              // Links are applied in chain order, and all of them receive the same
                              // trigger value.
                              while (useSkillList.Count > 0)
                              {
                                    addSkill(useSkillList[0], useCardList[0], damage);
                                    useSkillList.RemoveAt(0);
                                    useCardList.RemoveAt(0);
                              }
                        }
                  }
                  return isExecuted;
            }

      }
}
