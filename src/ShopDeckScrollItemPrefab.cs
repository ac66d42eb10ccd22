/*
 * One deck entry in the shop list, exposing its image, texts and purchase buttons. The detail
 * action opens a modal and loads the given deck into it.
 */
using UnityEngine;                            //MonoBehaviour使いたいので
using UnityEngine.UI;                         //UI使いたいので
using UniRx;
using UniRx.Triggers;

/// <summary>
/// ショップのデッキ項目
/// </summary>
public class ShopDeckScrollItemPrefab : MonoBehaviour
{
    public Image imgDeck;
    public Text txtDeckName;
    public Text txtDeckDetail;
    public Button btnDeckDetail;//詳しく見るボタン
    public Button btnGem;//ジェムで買うボタン
    public Button btnGold;//ゴールドで買うボタン
    public Button btnTicket;//チケットで買うボタン

    public GameObject DeckdetailModal;

    /// <summary>
    /// A call without an argument shows deck 201.
    /// </summary>
    public void OnClickDetail(int deckID = 201)
    {
        GameObject DeckdetailModal1 = ModalWindow.ModalObject(DeckdetailModal, "Modal BG", "Modal Main", null, null);
        // DeckConfirmation must sit on the root object that ModalObject returns, or GetComponent
        // yields null.
        DeckConfirmation DeckConfirm = DeckdetailModal1.GetComponent<DeckConfirmation>();
        DeckConfirm.CreateDeckList(deckID);
    }


}
