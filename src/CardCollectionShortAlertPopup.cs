/*
 * Shows one sell warning chosen by whichever of three flags is set. When the flags break the
 * exactly-one rule it writes a red log line and carries on anyway.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// カードコレクションの警告ポップアップクラス
/// </summary>
public class CardCollectionShortAlertPopup : PopupBase
{
    [SerializeField] public Button btnClose;
    [SerializeField] public Text txtMain;
    [SerializeField] public Button btnCancel;
    [SerializeField] public Button btnOk;

    public bool flagInit = false;

    /// <summary>
    /// ポップアップの設定
    /// </summary>
    public void Setting(bool someDeckSet = false, bool someRarity = false, bool someAllSell = false)
    {
        {
            var args = new List<bool> { someDeckSet, someRarity, someAllSell };

            // Example: deck and rarity both true gives a count of 2, which logs the message. Both
            // messages are then joined with no separator, and no flags at all leaves the text
            // empty.
            if (args.FindAll(flag => flag == true).Count != 1)
            {
                Debug.Log($"CardCollectionShortAlertPopup : Setting : Argument is invalid!!".Red());
            }
        }

        string mainString = string.Empty;

        if (someDeckSet == true)
        {
            mainString += "デッキにセットされているカードが\n" +
                "選択されています\n本当に売却してもよろしいでしょうか？";
        }
        if (someRarity == true)
        {
            mainString += "レア以上のカードが選択されています\n" +
                "本当に売却してもよろしいでしょうか？";
        }
        if (someAllSell == true)
        {
            mainString += "対象のカードがすべて選択されています\n" +
                "売却すると再度入手してもカードはLv1からとなりますがよろしいでしょうか？";
        }

        txtMain.SetText(mainString);
    }
}
