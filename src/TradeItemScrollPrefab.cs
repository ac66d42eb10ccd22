/*
 * Drives one row of a trade item list. It holds the row's UI references and shop record. For card
 * items it wires the icon to open a card detail modal and shows a job icon. Callers can also react
 * each time the displayed trade count text changes.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


public class TradeItemScrollPrefab : MonoBehaviour
{
    public NodeDataSHP1110.SPShopData shopData = new NodeDataSHP1110.SPShopData();

    public Text txtItemName, txtItemPrice, txtItemNum;

    [SerializeField] Text txtItemCount;
    public Image imgItemIcon;
    [SerializeField] Image imgJobIcon;
    [SerializeField] Sprite[] jobImages;
    public Button btnBuy;
    public GameObject grayOut;

    public TradeCount tradeCount;

    [SerializeField] GameObject cardDetailModal; //カード詳細欄

    #region publicメソッド
    /// <summary>
    /// The count is read straight from the text, so this throws if the text is not an integer.
    /// </summary>
    public int itemTradeCount { get { return int.Parse(txtItemCount.text); } }

    private void OpenCardDetail(CardStatus somecardStatus)
    {
        //カード詳細欄
        GameObject modal = ModalWindow.ModalObjectLoad(cardDetailModal, "Modal BG", "Modal Main", null, null);
        var cardDetailModalScript = modal.GetComponent<CardDetailModal>();

        //カード詳細欄
        cardDetailModalScript.Init(somecardStatus, (cardDetailButton, cardStatus) =>
        {
            // Only Close is handled and closes the modal; any other button logs a warning and
            // leaves it open.
            switch (cardDetailButton)
            {
                // 閉じるボタン
                case CardDetailModal.ButtonType.Close:
                    ModalWindow.SetClose(modal);
                    return;
                default:
                    Debug.LogWarning("CardCollectionSceneManager ： PopupSettingDetail : eventNumber： Switch Case Not Found!!");
                    break;
            }
        });

        //レベルアップ告知を非表示
        cardDetailModalScript.TxtLevelUpAnnounce.gameObject.SetActive(false);
    }

    /// <summary>
    /// カードデータをもとに初期化します。
    /// </summary>
    /// <param name="someCardStatus"></param>
    public void CardItemInit(CardStatus someCardStatus)
    {
        // ButtonAddListener clears earlier icon listeners and allows one click per second, so
        // reinitialising a reused row does not stack handlers.
        imgItemIcon.GetComponent<Button>().ButtonAddListener(() => OpenCardDetail(someCardStatus));
        imgJobIcon.sprite = GetJobImage(someCardStatus.jobType);
        imgJobIcon.gameObject.SetActive(true);
    }

    private Sprite GetJobImage(JOB_TYPE job)
    {
        // jobImages needs at least five sprites in the order COMMON, FIGHTER, NINJA, ELF, PRIEST;
        // any other job gives null.
        switch (job)
        {
            case JOB_TYPE.COMMON: return jobImages[0];
            case JOB_TYPE.FIGHTER: return jobImages[1];
            case JOB_TYPE.NINJA: return jobImages[2];
            case JOB_TYPE.ELF: return jobImages[3];
            case JOB_TYPE.PRIEST: return jobImages[4];
            default: return null;
        }
    }

    /// <summary>
    /// 交換数を監視
    /// </summary>
    public void ObservTradeCount(Action action)
    {
        // The text is checked once per frame, and action runs whenever it changes. Each call adds
        // another subscription, which ends when this component is destroyed.
        txtItemCount.ObserveEveryValueChanged(x => x.text)
            .Subscribe(_ => action())
        .AddTo(this);
    }
    #endregion    
}
