/*
 * Chooses what a computer-controlled battle player does. Each Calculate call snapshots the battle,
 * splits field cards into friend and enemy sides, and derives the playable hand cards and the
 * unopposed attack totals. Calls alternate between deciding and acting: a call with no pending
 * intent sets the card and SP intents and returns an empty response. Later calls return one card
 * placement, then one SP action, clearing each intent as it is used. Placement scores each
 * playable card by its stats, its skills and a simulated trade against an enemy lane, and random
 * picks go through the injected delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattlePlayerStrategy : IBattlePlayerStrategy
{
    /// <summary>
    /// Evaluation of one card for PutCardAction: CardScore rates the card itself, StatusScore rates
    /// the chosen lane, and PutSelectIndex is the index of a card picked for a selecting skill, or
    /// 0 when there is none.
    /// </summary>
    public class PutCardScore
    {
        public BattleInstance.BICard Card;
        public bool CanPlay;
        public int CardScore;
        public int StatusScore;
        public int BattlePosition;
        public int PutSelectIndex;
    }

    private BattleInstance.Random _random;
    /// <summary>
    /// Intents set by one Calculate call and consumed by the calls that follow; the put-card intent
    /// takes precedence over SP.
    /// </summary>
    private bool _putCardMotivation;
    private bool _spMotivation;

    protected BattleInstance BattleInstance { get; private set; }
    protected BattleInstance.BIPlayer Player { get; private set; }
    protected BattleInstance.BIPlayer[] BattlePlayers { get; private set; }

    protected List<BattleInstance.BICard> FriendCards { get; private set; }
    protected List<BattleInstance.BICard> EnemyCards { get; private set; }
    protected List<BattleInstance.BICard> PlayableCards { get; private set; }

    protected int PlayerSP { get { return Player.jobCard.SP; } }
    protected float PlayerEnegy { get { return Player.EnergyFloat; } }
    protected int PlayerLife { get { return Player.jobCard.HP; } }
    protected int FriendAttack { get; private set; }
    protected int EnemyLife { get; private set; }
    protected int EnemyAttack { get; private set; }

    /// <summary>
    /// The extra rounds after the first that unopposed friendly attack needs to empty the enemy
    /// players' combined life. Example: life 10 and attack 3 give 9 / 3 = 3, so the fourth hit
    /// finishes it. The value is 0 when the enemies have no life left and int.MaxValue when no
    /// friendly attack is unopposed.
    /// </summary>
    protected int FriendDamageRace
    {
        get
        {
            if (EnemyLife > 0)
            {
                if (FriendAttack > 0)
                {
                    return (EnemyLife - 1) / FriendAttack;
                }
                return int.MaxValue;
            }
            return 0;
        }
    }

    /// <summary>
    /// Same measure against this player's own life using unopposed enemy attack, and int.MaxValue
    /// when there is none.
    /// </summary>
    protected int EnemyDamageRace
    {
        get
        {
            if (EnemyAttack > 0)
            {
                return (PlayerLife - 1) / EnemyAttack;
            }
            return int.MaxValue;
        }
    }

    public BattlePlayerStrategy(BattleInstance.Random random)
    {
        _random = random;
        _putCardMotivation = false;
        _spMotivation = false;
    }

    /// <summary>
    /// Draws from the injected delegate in the range 0 to max - 1; an out-of-range result is logged
    /// and still returned.
    /// </summary>
    protected int random(int max)
    {
        int result = _random(max);
        if (result < 0 || result >= max)
        {
            Debug.LogWarning("random");
        }
        return result;
    }

    /// <summary>
    /// The snapshot properties are assigned first because every scoring helper below reads them.
    /// </summary>
    public BattlePlayerStrategyResponse Calculate(BattleInstance battle, BattleInstance.BIPlayer player, BattleInstance.BIPlayer[] battlePlayers)
    {
        BattleInstance = battle;
        Player = player;
        BattlePlayers = battlePlayers;

        var friendCards = new List<BattleInstance.BICard>();
        var enemyCards = new List<BattleInstance.BICard>();
        // Players sharing this player's group, the player included, count as friends.
        foreach (var battlePlayer in battlePlayers)
        {
			if (player.group == battlePlayer.group)
                friendCards.AddRange(battlePlayer.fieldCards);
            else
                enemyCards.AddRange(battlePlayer.fieldCards);
        }
        FriendCards = friendCards;
        EnemyCards = enemyCards;

        var playableCards = new List<BattleInstance.BICard>();
        // Hand cards are playable only while fewer than three friendly cards are on the field and
        // energy covers the cost. Otherwise the list stays empty and MotivatePutCard returns
        // false.
        if (friendCards.Count < 3)
        {
            foreach (var card in player.handCards)
            {
                if (player.Energy >= card.Cost)
                    playableCards.Add(card);
            }
        }
        PlayableCards = playableCards;

        EnemyLife = battlePlayers
            .Where(x => x.group != player.group)
            .Sum(x => x.jobCard.HP);

        // 現在のフィールドにいるカードの攻撃力を合計する

        var friendAttack = 0;
        var enemyAttack = 0;
        // Only unopposed lanes count; a lane with cards on both sides, or on neither, adds
        // nothing. Example: a friend with Atk 4 facing an empty lane 1 and cards on both sides of
        // lane 2 give FriendAttack 4 and EnemyAttack 0.
        for (var position = 1; position <= 3; position++)
        {
            var myCard = friendCards.FirstOrDefault(x => x.battlePosition == position);
            var enemyCard = enemyCards.FirstOrDefault(x => x.battlePosition == position);

            if (myCard != null && enemyCard == null)
            {
                friendAttack += myCard.Atk;
            }
            else if (myCard == null && enemyCard != null)
            {
                enemyAttack += enemyCard.Atk;
            }
        }
        FriendAttack = friendAttack;
        EnemyAttack = enemyAttack;

        // With both intents raised, this call returns the placement, the next call returns the SP
        // action, and the call after that evaluates again.
        if (_putCardMotivation)
        {
            var response = new BattlePlayerStrategyResponse()
            {
                PutCardActions = PutCardAction(),
            };
            _putCardMotivation = false;
            return response;
        }
        else if (_spMotivation)
        {
            var response = new BattlePlayerStrategyResponse()
            {
                SPActions = SPAction(),
            };
            _spMotivation = false;
            return response;
        }
        else
        {
            // Both intents come from this call's snapshot, but acting calls rebuild the snapshot
            // first, which is why SPAction checks the SP cost again.
            _putCardMotivation = MotivatePutCard();
            _spMotivation = MotivateSPAction();
            return new BattlePlayerStrategyResponse();
        }
    }

    protected bool MotivatePutCard()
    {
        if (PlayableCards.Count <= 0)
            return false;

        var threshold = 1;
        var friendRace = FriendDamageRace;
        var enemyRace = EnemyDamageRace;
        // friendRace < enemyRace means friendly attack would finish first. Fewer playable cards
        // are required when the enemy race is short: friendRace 5 and enemyRace 1 give threshold
        // 1, while friendRace 1 and enemyRace 4 need four cards.
        if (friendRace < enemyRace)
        {
            if (enemyRace <= 2) threshold = 2;
            else threshold = 4;
        }
        else
        {
            if (enemyRace <= 2) threshold = 1;
            else threshold = 3;
        }

        return PlayableCards.Count >= threshold;
    }

    protected bool MotivateSPAction()
    {
        // Only spAttack1 is considered. It must be registered in SPAttack.SpDic and affordable,
        // and then the first skill's effect decides: DESTROY, SPEED_STOP and DAMAGE need any enemy
        // card, ENERGY_UP needs energy at or below 5, and other effects return false.
        if (Player.jobCard.spAttack1 != null)
        {
            if (SPAttack.SpDic.ContainsKey(Player.jobCard.spAttack1.spId))
            {
                if (PlayerSP >= Player.jobCard.spAttack1.spCost)
                {
                    var skill = Player.jobCard.spAttack1.skillList.FirstOrDefault();
                    if (skill == null)
                        return false;
                    switch (skill.effect)
                    {
                    case SKILL_EFFECT.DESTROY:
                        if (EnemyCards.Count > 0) return true;
                        break;
                    case SKILL_EFFECT.SPEED_STOP:
                        if (EnemyCards.Count > 0) return true;
                        break;
                    case SKILL_EFFECT.DAMAGE:
                        if (EnemyCards.Count > 0) return true;
                        break;
                    case SKILL_EFFECT.ENERGY_UP:
                        if (PlayerEnegy <= 5) return true;
                        break;
                    }
                }
            }
        }

        return false;
    }

    protected IEnumerable<BattlePlayerPutCardAction> PutCardAction()
    {
        var cardScoreList = new List<PutCardScore>();
        foreach (var playableCard in PlayableCards)
        {
            cardScoreList.Add(CalculatePutCardScore(BattleInstance, playableCard, Player, BattlePlayers, FriendCards, EnemyCards));
        }

        // Integer halving applies here: CardScore 15 and StatusScore 4 rank as 7 + 4 = 11.
        // OrderByDescending is stable, so ties keep hand order, and null is returned when no card
        // can be played.
        var putCardScore = cardScoreList
            .OrderByDescending(x => x.CardScore / 2 + x.StatusScore)
            .FirstOrDefault(x => x.CanPlay == true);
        if (putCardScore != null)
        {
            return new List<BattlePlayerPutCardAction>()
            {
                new BattlePlayerPutCardAction()
                {
                    PutCard = putCardScore.Card,
                    PutPosition = putCardScore.BattlePosition,
                    PutSelectIndex = putCardScore.PutSelectIndex
                },
            };
        }

        return null;
    }

    protected IEnumerable<BattlePlayerSPAction> SPAction()
    {
        if (Player.jobCard.spAttack1 != null)
        {
            if (SPAttack.SpDic.ContainsKey(Player.jobCard.spAttack1.spId))
            {
                if (PlayerSP >= Player.jobCard.spAttack1.spCost)
                {
                    // When several skills select a target, the last pick is kept. If any selecting
                    // skill finds no eligible card, SelectRandom gives 0 and no action is
                    // returned.
                    int selectIndex = 0;
                    foreach (var skill in Player.jobCard.spAttack1.skillList)
                    {
                        if (skill.target == SKILL_TARGET.SELECT_ENEMY)
                        {
                            // 対象が敵なら敵フィールド上にいるカードを全て選択対象とする
                            var tmpList = new List<int>();
                            foreach (var card in EnemyCards)
                            {
                                if (card.SkillCon(skill))
                                {
                                    tmpList.Add(card.index);
                                }
                            }
                            selectIndex = SelectRandom(tmpList);
                            if (selectIndex == 0)
                                return null;
                        }
                        else if (skill.target == SKILL_TARGET.SELECT)
                        {
                            // 対象が味方なら味方フィールド上にいるカードを全て選択対象とする
                            var tmpList = new List<int>();
                            foreach (var card in FriendCards)
                            {
                                if (card.SkillCon(skill))
                                {
                                    tmpList.Add(card.index);
                                }
                            }
                            selectIndex = SelectRandom(tmpList);
                            if (selectIndex == 0)
                                return null;
                        }
                    }

                    return new List<BattlePlayerSPAction>()
                    {
                        new BattlePlayerSPAction()
                        {
                            Id = Player.jobCard.spAttack1.spId,
                            SelectIndex = selectIndex,
                        },
                    };
                }
            }
        }

        return null;
    }

    protected PutCardScore CalculatePutCardScore(BattleInstance battle, BattleInstance.BICard card, BattleInstance.BIPlayer player, BattleInstance.BIPlayer[] battlePlayers, List<BattleInstance.BICard> friendCards, List<BattleInstance.BICard> enemyCards)
    {
        var putCardScore = new PutCardScore();

        putCardScore.Card = card;
        putCardScore.CanPlay = (player.Energy >= card.Cost);
        // Integer arithmetic: Atk 3 and HPMax 12 give 3 + 120 / 24 = 8. Hand skill value then
        // counts double.
        putCardScore.CardScore = card.Atk + 10 * card.HPMax / 24;

        var handSkillScore = 2 * GetHandCardSkillScore(card, player, battlePlayers, friendCards, enemyCards);


        putCardScore.CardScore += handSkillScore;

        // 空いている位置に置く

        BattleInstance.BICard tradeCard = null;
        var tradeScore = -10000;

        // Enemy cards in lanes with no friendly card are the trade candidates; the best
        // GetTradeScore wins, and ties go to the higher Atk.
        foreach (var enemyCard in enemyCards)
        {
            if (friendCards.Any(x => x.battlePosition == enemyCard.battlePosition))
                continue;

            var score = GetTradeScore(card, enemyCard);
            if (score > tradeScore)
            {
                tradeCard = enemyCard;
                tradeScore = score;
            }
            else if (score == tradeScore && tradeCard != null)
            {
                if (enemyCard.Atk > tradeCard.Atk)
                    tradeCard = enemyCard;
            }
        }

        // Balance of unopposed attack before this card is placed; a negative value means the enemy
        // deals more.
        var needValue = FriendAttack - EnemyAttack;

        if (tradeCard != null)
        {
            // The best enemy lane is blocked when the enemy field is full, the trade is
            // favourable, or this card's Atk cannot cover the deficit: FriendAttack 2, EnemyAttack
            // 6 and Atk 3 give -4 + 3 = -1, so it blocks. Otherwise the card takes a random free
            // lane, and the lane is rated by the card's Atk.
            if (enemyCards.Count == 3 ||
                tradeScore > 0 ||
                needValue + card.Atk < 0)
            {
                putCardScore.BattlePosition = tradeCard.battlePosition;
                putCardScore.StatusScore = tradeScore;
            }
            else
            {
                putCardScore.BattlePosition = GetRandomPosition(friendCards);
                putCardScore.StatusScore = card.Atk;
            }
        }
        else
        {
            putCardScore.BattlePosition = GetRandomPosition(friendCards);
            putCardScore.StatusScore = card.Atk;
        }

        putCardScore.PutSelectIndex = PutSelectRandom(battle, card, friendCards, enemyCards);

        return putCardScore;
    }

    /// <summary>
    /// Simulates a fight between the card at full HP and the target at current HP, with each Atk
    /// raised to at least 1. Both sides hit each round, but a side with shield charges spends one
    /// instead of taking damage. Example without shields: HPMax 5 and Atk 3 against HP 4 and Atk 2
    /// give 3 and 1 after round one, then 1 and -2, so the card survives.
    /// </summary>
    protected static int GetTradeScore(BattleInstance.BICard card, BattleInstance.BICard target)
    {
        var hp = card.HPMax; //キャラクターの最大HP
        var damage = System.Math.Max(card.Atk, 1); //キャラクターの攻撃力
        var thp = target.HP; //ターゲットの現在HP
        var tdamage = System.Math.Max(target.Atk, 1); //ターゲットの攻撃力

        if (thp == 0) return 0;

        // The card's charges are its self-targeted SHIELD placement skills; the target's charges
        // are its count of active SHIELD effects.
        var phase1 = card.skillList.Count(x => x.trigger == SKILL_TRIGGER.PUT && x.target == SKILL_TARGET.SELF && x.effect == SKILL_EFFECT.SHIELD);
        var tphase1 = target.effectSkillList.Count(x => x.effect == SKILL_EFFECT.SHIELD);

        while (hp > 0 && thp > 0)
        {
            if (phase1 > 0)
            {
                phase1 -= 1;
            }
            else
            {
                hp -= tdamage;
            }

            if (tphase1 > 0)
            {
                tphase1 -= 1;
            }
            else
            {
                thp -= damage;
            }
        }

        // If the card survives it gains the target's value, and if the card dies alone it loses
        // its own value. If both die, the value difference is scaled by target.Cost / card.Cost.
        if (hp > 0)
        {
            return GetFieldCardScore(target);
        }
        else if (thp > 0)
        {
            return -GetFieldCardScore(card);
        }
        else
        {
            return target.Cost * (GetFieldCardScore(target) - GetFieldCardScore(card)) / card.Cost;
        }
    }

    /// <summary>
    /// Mirrors the CardScore formula used in CalculatePutCardScore.
    /// </summary>
    protected static int GetHandCardScore(BattleInstance.BICard card, BattleInstance.BIPlayer player, BattleInstance.BIPlayer[] battlePlayers, List<BattleInstance.BICard> friendCards, List<BattleInstance.BICard> enemyCards)
    {
        return card.Atk + 10 * card.HPMax / 24 + 2 * GetHandCardSkillScore(card, player, battlePlayers, friendCards, enemyCards);
    }

    /// <summary>
    /// Same weighting as the hand score, but with current HP and only the skills and effects that
    /// persist on the field.
    /// </summary>
    protected static int GetFieldCardScore(BattleInstance.BICard card)
    {
        return card.Atk + 10 * card.HP / 24 + 2 * GetFieldCardSkillScore(card);
    }

    /// <summary>
    /// Sums skill.value for each skill that would find something to act on right now; targets not
    /// tested below count unconditionally.
    /// </summary>
    protected static int GetHandCardSkillScore(BattleInstance.BICard card, BattleInstance.BIPlayer player, BattleInstance.BIPlayer[] battlePlayers, List<BattleInstance.BICard> friendCards, List<BattleInstance.BICard> enemyCards)
    {
        var handSkillScore = 0;

        foreach (var skill in card.skillList)
        {
            // Selecting skills need at least one card on the matching side that passes SkillCon.
            if (skill.target == SKILL_TARGET.SELECT_ENEMY)
            {
                var con = false;
                foreach (var enemycard in enemyCards)
                {
                    if (enemycard.SkillCon(skill))
                    {
                        con = true;
                        break;
                    }
                }

                if (con == false) continue;
            }
            else if (skill.target == SKILL_TARGET.SELECT)
            {
                var con = false;
                foreach (var friendcard in friendCards)
                {
                    if (friendcard.SkillCon(skill))
                    {
                        con = true;
                        break;
                    }
                }

                if (con == false) continue;
            }
            else if (skill.target == SKILL_TARGET.ENEMY_R1 || 
                     skill.target == SKILL_TARGET.ENEMY ||
                     skill.target == SKILL_TARGET.ENEMY_ALL ||
                     skill.target == SKILL_TARGET.ENEMY_AD ||
                     skill.target == SKILL_TARGET.ENEMY_PLAYER_ENEMY_ALL)
            {
                if (skill.trigger == SKILL_TRIGGER.PUT || skill.trigger == SKILL_TRIGGER.PUT_SELECT || skill.trigger == SKILL_TRIGGER.SUMMON)
                {
                    var con = false;
                    foreach (var enemycard in enemyCards)
                    {
                        if (enemycard.SkillCon(skill))
                        {
                            con = true;
                            break;
                        }
                    }

                    if (con == false) continue;
                }
            }
            else if (skill.target == SKILL_TARGET.FRIEND_ALL || skill.target == SKILL_TARGET.PLAYER_FRIEND_ALL)
            {
                if (skill.trigger == SKILL_TRIGGER.PUT || skill.trigger == SKILL_TRIGGER.PUT_SELECT || skill.trigger == SKILL_TRIGGER.SUMMON)
                {
                    var con = false;
                    foreach (var friendcard in friendCards)
                    {
                        if (friendcard.SkillCon(skill))
                        {
                            con = true;
                            break;
                        }
                    }

                    if (con == false) continue;
                }
            }
            else if (skill.target == SKILL_TARGET.NEW_CARD_R1)
            {
                if (friendCards.Count <= 1)
                {
                }
                else
                    continue;
            }
            else if (skill.target == SKILL_TARGET.NEW_CARD_R2)
            {
                if (friendCards.Count == 0)
                {
                }
                else if (friendCards.Count == 1)
                {
                    handSkillScore += skill.value / 2;
                    continue;
                }
                else
                    continue;
            }

            handSkillScore += skill.value;
        }

        return handSkillScore;
    }

    protected static int GetFieldCardSkillScore(BattleInstance.BICard card)
    {
        var fieldSkillScore = 0;

        foreach (var skill in card.skillList)
        {
            // Placement and summon skills are left out of the field value.
            if (skill.trigger == SKILL_TRIGGER.PUT || skill.trigger == SKILL_TRIGGER.PUT_SELECT || skill.trigger == SKILL_TRIGGER.SUMMON)
            {
                continue;
            }

            fieldSkillScore += skill.value;
        }

        // Active COUNTER_DOWN and SHIELD effects add their value; other effects add nothing.
        foreach (var effect in card.effectSkillList)
        {
            switch (effect.effect)
            {
            case SKILL_EFFECT.COUNTER_DOWN:
            case SKILL_EFFECT.SHIELD:
                fieldSkillScore += effect.value;
                break;
            }
        }

        return fieldSkillScore;
    }

    /// <summary>
    /// Picks a random free lane from 1 to 3, or 0 when all three are taken.
    /// </summary>
    protected int GetRandomPosition(List<BattleInstance.BICard> friendCards)
    {
        var tmp = new List<int>();

        for (var position = 1; position <= 3; position++)
        {
            var myCard = friendCards.FirstOrDefault(x => x.battlePosition == position);
            if (myCard == null)
                tmp.Add(position);
        }

        return SelectRandom(tmp);
    }

    protected T SelectRandom<T>(IList<T> list)
    {
        // An empty or null list gives default(T), which is 0 for int indexes. A single entry is
        // returned without drawing from the random delegate.
        if (list == null || list.Count == 0)
            return default(T);
        if (list.Count == 1)
            return list[0];
        return list[random(list.Count)];
    }

    /// <summary>
    /// The first skill with a selecting target decides; the result is a random eligible card index,
    /// or 0 when none qualifies or no skill selects.
    /// </summary>
    protected int PutSelectRandom(BattleInstance battle, BattleInstance.BICard putCard, List<BattleInstance.BICard> friendCards, List<BattleInstance.BICard> enemyCards)
    {
        foreach (var skill in putCard.skillList)
        {
            if (skill.target == SKILL_TARGET.SELECT_ENEMY)
            {
                // 対象が敵なら敵フィールド上にいるカードを全て選択対象とする
                var tmpList = new List<int>();
                foreach (var card in enemyCards)
                {
                    if (card.SkillCon(skill))
                    {
                        tmpList.Add(card.index);
                    }
                }

                return SelectRandom(tmpList);
            }
            else if (skill.target == SKILL_TARGET.SELECT)
            {
                // 対象が味方なら味方フィールド上にいるカードを全て選択対象とする
                var tmpList = new List<int>();
                foreach (var card in friendCards)
                {
                    if (card.SkillCon(skill))
                    {
                        tmpList.Add(card.index);
                    }
                }

                return SelectRandom(tmpList);
            }
        }

        return 0;
    }
}
