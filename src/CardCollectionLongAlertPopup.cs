/*
 * Builds the warning text for selling a group of cards. It writes one line for each condition that
 * is true, between a fixed header and a closing "really sell?" question, so it also shows with
 * none of the lines.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カードコレクションの警告ポップアップクラス
/// </summary>
public class CardCollectionLongAlertPopup : PopupBase
{
    [SerializeField] public Button btnClose;
    [SerializeField] public Text txtMain;
    [SerializeField] public Button btnCancel;
    [SerializeField] public Button btnOk;

    public bool flagInit = false;

    /// <summary>
    /// ポップアップの設定
    /// </summary>
    public void Setting(bool someDeckSet, bool someRarity, bool someAllSell)
    {
        string mainString = "以下の条件がカードに含まれています\n\n";
        if (someDeckSet == true)
        {
            mainString += "デッキにセット中\n";
        }
        if (someRarity == true)
        {
            mainString += "レア以上のカード\n";
        }
        if (someAllSell == true)
        {
            mainString += "対象カードが全て選択\n";
        }

        mainString += "\n本当に売却してもよろしいでしょうか？";

        txtMain.SetText(mainString);
    }
}
