/*
 * Runs on each step of a sell-count picker. It moves the sell count by one, enables or disables
 * the step buttons and OK against the cards held, and recomputes the gold and soul rewards.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カードコレクションの売却確認ポップアップクラス
/// </summary>
public class CardCollectionSellConfirmPopup : PopupBase
{
    [SerializeField] public Button btnClose;
    [SerializeField] public GameObject cardObjectParent;
    [SerializeField] public Button btnIncrement;
    [SerializeField] public Button btnDecrement;
    [SerializeField] public Text txtNowCount;
    [SerializeField] public Text txtSellCount;
    [SerializeField] public Text txtGetGold;
    [SerializeField] public Text txtGetSoul;
    [SerializeField] public Button btnCancel;
    [SerializeField] public Button btnOk;

    public CardStatus cardStatus = new CardStatus();
    public int sellCount = 0;
    public bool flagInit = false;

    /// <summary>
    /// 表示設定
    /// </summary>
    public void ViewSetting(CardStatus someCardStatus, bool someSellCountUpDown, int someConsumptionCount)
    {
        cardStatus = someCardStatus;
        // sellCount is kept between calls and moves by exactly one per call. Example: from 0, one
        // up-step gives 1.
        sellCount = someSellCountUpDown == true ? sellCount + 1 : sellCount - 1;

        // 画面表示初期化
        btnIncrement.interactable = true;
        // Everything is enabled first so that each call decides the button states afresh.
        btnDecrement.interactable = true;
        btnOk.interactable = true;

        // カード表示制御
        if (cardStatus.index <= 30)
        {
            // アイテム普通カードなら手持ちが0になるとボタンが押せなくなる
            if (cardStatus.num == 1)
            {
                // In this branch holding a single card disables the step buttons and OK.
                btnIncrement.interactable = false;
                btnDecrement.interactable = false;
                btnOk.interactable = false;
            }
            else
            {
                // 増加ボタン
                if (sellCount >= cardStatus.num - 1)
                {
                    // The cap is num - 1, so at least one card is kept. Example: with num 5, a
                    // count of 4 disables increment.
                    btnIncrement.interactable = false;
                }

                // 減少ボタン
                if (sellCount <= 1)
                {
                    btnDecrement.interactable = false;
                }
            }
        }
        else
        {
            // ジェムカードなら手持ち0になってもボタンが押せる
            if (cardStatus.num == 1)
            {
                // In this branch a single card disables only the step buttons, and OK remains
                // usable.
                btnIncrement.interactable = false;
                btnDecrement.interactable = false;
            }
            else
            {
                // 増加ボタン
                if (sellCount >= cardStatus.num)
                {
                    // Here the cap is num, so every held card can be sold.
                    btnIncrement.interactable = false;
                }

                // 減少ボタン
                if (sellCount <= 1)
                {
                    btnDecrement.interactable = false;
                }
            }
        }

        // テキスト・カード枚数制御
        txtNowCount.SetText(cardStatus.num);

        int sellGold = cardStatus.sellG * sellCount;
        int sellSoul = cardStatus.sellS * sellCount;

        // デッキからのカード枚数加算処理
        if (sellCount >= cardStatus.num)
        {
            // Selling everything adds the deck-consumed cards to the reward. Example: sellG 100,
            // count 3, num 3 and consumption 2 give 300 + 200 = 500 gold.
            sellGold += cardStatus.sellG * someConsumptionCount;
            sellSoul += cardStatus.sellS * someConsumptionCount;
        }

        txtGetGold.SetText("{0}", sellGold);
        txtGetSoul.SetText("{0}", sellSoul);
        txtSellCount.SetText(sellCount);
    }
}
