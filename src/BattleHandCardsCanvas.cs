/*
 * Lays out the battle's hand cards and the own side's energy display on one canvas. SetPlayer
 * stores both sides' hand lists, which BattleStart's coroutine deals out after a short wait.
 * ViewDrawCard adds single drawn cards later. Each card is created through AddCard, which flies it
 * from the side's draw point to a hand slot. GetCardTransform computes that slot by interpolating
 * between three editor-placed anchor rects per side. Energy updates go to the energy UI and to
 * every own hand card, each scaled by that card's cost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleHandCardsCanvas : MonoBehaviour {

    BattleMain battleMain;

    #region serialize

    [Tooltip("カードprefab")]
    [SerializeField]
    GameObject battleHandCardUIObject;
    [Tooltip("エネルギーprefab")]
    [SerializeField]
    GameObject battleEnergyUI;

    [Header("カード、プレイヤー配置")]
    [Tooltip("カード配置 transform.SetParent 用")]
    [SerializeField]
    RectTransform mainRect;

    [Header("エネルギー、ダメージ、SP矢印")]
    [Tooltip("UI配置 transform.SetParent 用")]
    [SerializeField]
    RectTransform mainUIRect;

    [Header("自分のドロー座標 RectTransform")]
    [Tooltip("山札>プール")]
    [SerializeField]
    RectTransform playerDrawRect;

    [Header("相手のドロー座標 RectTransform")]
    [Tooltip("山札>プール")]
    [SerializeField]
    RectTransform enemyDrawRect;

    [Header("手札座標 RectTransform")]
    [Tooltip("自分の左")]
    [SerializeField]
    RectTransform small1CardRect;
    [Tooltip("自分の中")]
    [SerializeField]
    RectTransform small2CardRect;
    [Tooltip("自分の右")]
    [SerializeField]
    RectTransform small3CardRect;
    [Tooltip("相手の左")]
    [SerializeField]
    RectTransform enemy1CardRect;
    [Tooltip("相手の中")]
    [SerializeField]
    RectTransform enemy2CardRect;
    [Tooltip("相手の右")]
    [SerializeField]
    RectTransform enemy3CardRect;

    [Header("エネルギー座標 RectTransform")]
    [SerializeField]
    RectTransform energy1Rect;
    [SerializeField]
    RectTransform energy2Rect;
#endregion serialize

    BattleEnergyUI energy1UI;
    List<BattleMain.BattleCard> playerHandCards;
    List<BattleMain.BattleCard> enemyHandCards;

    public RectTransform MainRect { get { return mainRect; } }
    public RectTransform MainUIRect { get { return mainUIRect; } }

    /// <summary>
    /// カードビューのタップ有功・無効
    /// </summary>
    public bool CanvasRaycasterEnabled {
        // Toggling the GraphicRaycaster switches taps and drags on every card on this canvas on or
        // off at once.
        get { return GetComponent <UnityEngine.UI.GraphicRaycaster>().enabled; }
        set { GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = value; }
    }

    public void Initialize(BattleMain script) {

        battleMain = script;

        // Clears the reservation shared by all hand cards so a new battle doesn't start with a
        // card blocked.
        BattleHandCardUI.PutReserveCardIndex = 0;

        // Energy1
        var en1 = Instantiate(battleEnergyUI);
        en1.transform.SetParent(MainUIRect, false);
        en1.transform.position = energy1Rect.position;
        energy1UI = en1.GetComponent<BattleEnergyUI>();
        energy1UI.Initialize(true);


    }

    /// <summary>
    /// Only the own side updates anything here.
    /// </summary>
    public void ViewEnergyFloat(BattleMain.BattlePlayer player) {

        if (player.isThisSide) {
            energy1UI.ViewEnergyFloatValue(player.energy_f, player.energy_up);

            // カード更新
            foreach (var c in player.handCards) {
                if (c.battleCardObject != null) {
                    var bucs = c.battleCardObject.GetComponent<BattleHandCardUI>();
                    if (bucs != null) {

                        float cost = c.Cost;

                        // 現在値
                        float e1 = Mathf.Min(1, player.energy_f / cost);
                        // ターンアップ分
                        float e2 = player.energy_up / cost;

                        bucs.ViewEnergyFloatValue(e1, e2);
                    }
                }
            }
        } else {

        }
    }
    /// <summary>
    /// エネルギー表示
    /// </summary>
    /// <param name="isThisSide"></param>
    /// <param name="num"></param>
    public void ViewUseEnergy(bool isThisSide, int num) {

        if (isThisSide) {
            energy1UI.ViewEnergyUseValue(num);
        } else {

        }
    }

    /// <summary>
    /// プレイヤーの初期カードをUI化
    /// </summary>
    /// <param name="player"></param>
    public void SetPlayerCards(BattleMain.BattlePlayer player) {

    }
    /// <summary>
    /// プレイヤー情報を格納
    /// </summary>
    /// <param name="player"></param>
    public void SetPlayer(BattleMain.BattlePlayer player) {

        // Must run for both sides before BattleStart, whose coroutine iterates both stored lists.
        if (player.isThisSide) {
            playerHandCards = player.handCards;
        } else {
            enemyHandCards = player.handCards;
        }
    }
    /// <summary>
    /// バトル開始演出。使用したテンション(秒)を返す
    /// </summary>
    /// <param name="isSkip"></param>
    /// <returns></returns>
    public float BattleStart(bool isSkip) {

        // Returns 1.0 at once while the coroutine keeps running; isSkip does not change the
        // timing.
        StartCoroutine(CoroutineBattleStart());

        return 1.0f;
    }

    IEnumerator CoroutineBattleStart() {

        // After the 0.74 s wait the panel background is hidden and cards are dealt, each side
        // starting at delay 0 and adding 0.08 s per card.
        yield return new BattleWait(0.74f);

        // 背景消去
        mainRect.GetComponent<Image>().enabled = false;

        // 自分の
        var delay = 0f;
        foreach (var c in playerHandCards) {
            // handPosition is 1-based and the layout index is 0-based, so hand position 1 becomes
            // index 0.
            AddCard(true, c, 0, c.handPosition - 1, delay);
            delay += 0.08f;
        }
        delay = 0f;
        foreach (var c in enemyHandCards) {
            AddCard(false, c, 0, c.handPosition - 1, delay);
            delay += 0.08f;
        }

    }

    /// <summary>
    /// ドローカード演出
    /// </summary>
    /// <param name="drawPlayer"></param>
    /// <param name="drawCard"></param>
    /// <returns></returns>
    public float ViewDrawCard(bool isSkip, BattleMain.BattlePlayer drawPlayer, BattleMain.BattleCard drawCard) {

        float ret = 1.0f;

        StartCoroutine(DrawCard2(drawPlayer, drawCard));

        return ret;
    }

    IEnumerator DrawCard2(BattleMain.BattlePlayer drawPlayer, BattleMain.BattleCard drawCard) {

        // Returns 1.0 to the caller regardless of the 0.5 s that AddCard reports.
        var time1 = AddCard(drawPlayer.isThisSide, drawCard, 2, drawCard.handPosition - 1);

        yield return new BattleWait(time1);
    }

    /// <summary>
    /// 手札生成とアニメーション
    /// </summary>
    /// <param name="isThisSide"></param>
    /// <param name="card"></param>
    /// <param name="animationType">アニメ（0：カード一覧。2：ドロー）</param>
    /// <returns></returns>
    float AddCard(bool isThisSide, BattleMain.BattleCard card, int animationType, int index = 0, float delay = 0f) {

        // カードを生成
        var cardObj = Instantiate(battleHandCardUIObject);
        
        float ret = 0f;


        cardObj.transform.SetParent(mainRect, false);


        var cardUI = cardObj.GetComponent<BattleHandCardUI>();

        cardUI.Initialize(battleMain);
        cardUI.SetBattleCardStatus(card);
        card.battleCardObject = cardObj;

        // 開始のカードアニメーション

        if (animationType == 0) {

            // カードUIタイプ
            cardUI.CardImageUI.Type = CARD_IMAGE_TYPE.BATTLE_HAND;

            var rt = cardObj.GetComponent<RectTransform>();

            CARD_TRANSFORM csta, cend;


            if (isThisSide) {

                csta = CARD_TRANSFORM.YOUR_STOCK;
                cend = CARD_TRANSFORM.YOUR_HAND;
            } else {
                csta = CARD_TRANSFORM.ENEMY_STOCK;
                cend = CARD_TRANSFORM.ENEMY_HAND;

            }

            ret = 0.5f ;


            CardTransform sta, end;

            GetCardTransform(csta, index, out sta);
            GetCardTransform(cend, index, out end);



            // The card is placed at the draw point before the tween starts, so it never shows at
            // its prefab position.
            rt.localPosition = sta.position;
            rt.localScale = sta.scale;
            rt.localRotation = sta.rotation;



            GoTweenConfig config1 = new GoTweenConfig()
                .localPosition(end.position, false)
                .scale(end.scale, false)
                .localRotation(end.rotation, false)
                .setEaseType(GoEaseType.QuadInOut);
            GoTween tween1 = new GoTween(rt, 0.5f, config1);

            GoTweenChain chain1 = new GoTweenChain();

            // A delay only exists for the opening deal; the draw branch below appends none.
            if (delay > 0) {
                chain1.appendDelay(delay);
                ret += delay;
            }

            chain1.append(tween1);

            chain1.autoRemoveOnComplete = true;


            chain1.timeScale = BattleWait.timeScale;
            chain1.play();


        } else if (animationType == 2) {

            // カードUIタイプ
            cardUI.CardImageUI.Type = CARD_IMAGE_TYPE.BATTLE_HAND;

            var rt = cardObj.GetComponent<RectTransform>();

            CARD_TRANSFORM csta, cend;


            if (isThisSide) {

                csta = CARD_TRANSFORM.YOUR_STOCK;
                cend = CARD_TRANSFORM.YOUR_HAND;
            } else {
                csta = CARD_TRANSFORM.ENEMY_STOCK;
                cend = CARD_TRANSFORM.ENEMY_HAND;

            }

            ret = 0.5f;


            CardTransform sta, end;

            GetCardTransform(csta, index, out sta);
            GetCardTransform(cend, index, out end);



            rt.localPosition = sta.position;
            rt.localScale = sta.scale;
            rt.localRotation = sta.rotation;


            GoTweenConfig config1 = new GoTweenConfig()
                .localPosition(end.position, false)
                .scale(end.scale, false)
                .localRotation(end.rotation, false)
                .setEaseType(GoEaseType.QuadInOut);
            GoTween tween1 = new GoTween(cardObj.transform, 0.5f, config1);

            GoTweenChain chain1 = new GoTweenChain();
            chain1.append(tween1);

            chain1.autoRemoveOnComplete = true;

            chain1.timeScale = BattleWait.timeScale;
            chain1.play();

        }

        return ret;
    }
    private void Update() {
    }

    /// <summary>
    /// Plain holder for a target local position, scale and rotation.
    /// </summary>
    class CardTransform {
        public Vector3 position;
        public Vector3 scale;
        public Quaternion rotation;
    }
    public enum CARD_TRANSFORM {
        YOUR_STOCK = 0,
        ENEMY_STOCK = 1,
        YOUR_HAND = 2,
        ENEMY_HAND = 3,
    }
    /// <summary>
    /// Stock types copy the side's draw rect. Hand types map index num to a point along two
    /// segments, left to middle and middle to right.
    /// </summary>
    void GetCardTransform(CARD_TRANSFORM type, int num, out CardTransform cardTransform) {
        
        if (type == CARD_TRANSFORM.YOUR_STOCK) {

            cardTransform = new CardTransform();
            cardTransform.position = playerDrawRect.localPosition;
            cardTransform.scale = playerDrawRect.localScale;
            cardTransform.rotation = playerDrawRect.localRotation;

            return;
        }

        if (type == CARD_TRANSFORM.ENEMY_STOCK) {

            cardTransform = new CardTransform();
            cardTransform.position = enemyDrawRect.localPosition;
            cardTransform.scale = enemyDrawRect.localScale;
            cardTransform.rotation = enemyDrawRect.localRotation;

            return;
        }


        int num1 = 4;
        float ratio;
        float ratioCount = Math.Max(num1 - 1, 3);


        // With num1 fixed at 4, ratioCount is 3 and ratio reduces to num / 3: 0, 0.33, 0.67 and 1
        // for indices 0 to 3.
        ratio = 0.5f - (num1 - 1) / (ratioCount * 2) + num / ratioCount;

        RectTransform rect1 = small1CardRect;
        RectTransform rect2 = small2CardRect;
        RectTransform rect3 = small3CardRect;

        if (type == CARD_TRANSFORM.YOUR_HAND) {

            rect1 = small1CardRect;
            rect2 = small2CardRect;
            rect3 = small3CardRect;
        } else if (type == CARD_TRANSFORM.ENEMY_HAND) {

            rect1 = enemy1CardRect;
            rect2 = enemy2CardRect;
            rect3 = enemy3CardRect;
        }

        cardTransform = new CardTransform();

        // Each half of the range is stretched to 0..1. For index 1, ratio 0.33 becomes 0.67, so
        // the slot is two thirds of the way from left to middle. For index 2, ratio 0.67 becomes
        // 0.33 from middle toward right.
        if (ratio < 0.5) {

            ratio = ratio * 2;

            cardTransform.position = rect1.localPosition * (1 - ratio) + rect2.localPosition * ratio;
            cardTransform.scale = rect1.localScale * (1 - ratio) + rect2.localScale * ratio;
            cardTransform.rotation = Quaternion.Lerp(rect1.localRotation, rect2.localRotation, ratio);


        } else {

            ratio = (ratio - 0.5f) * 2;

            cardTransform.position = rect2.localPosition * (1 - ratio) + rect3.localPosition * ratio;
            cardTransform.scale = rect2.localScale * (1 - ratio) + rect3.localScale * ratio;
            cardTransform.rotation = Quaternion.Lerp(rect2.localRotation, rect3.localRotation, ratio);


        }
    }
}
