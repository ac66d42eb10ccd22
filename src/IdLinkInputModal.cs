/*
 * Holds the link-ID modal's widgets: TextSetting fills the labels and EventSetting adds click
 * listeners that call the given actions, while the caller reads passInputField itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IdLinkInputModal : MonoBehaviour
{
    public Text txtTitle;
    public Text txtMain;
    public InputField passInputField;
    public Button btnCancel;
    public Button btnOk;

    //テキストをセットする
    public void TextSetting(string title, string main, string cancel, string ok)
    {
        txtTitle.SetText(title);
        txtMain.SetText(main);
        btnCancel.GetComponentInChildren<Text>().SetText(cancel);
        btnOk.GetComponentInChildren<Text>().SetText(ok);
    }

    //アクションを実装する
    public void EventSetting(System.Action someCancelAction, System.Action someOkAction)
    {
        // Listeners are added, not replaced, so calling EventSetting twice runs both sets of
        // actions on each click.
        btnCancel.onClick.AddListener(delegate {
            someCancelAction();
        });
        btnOk.onClick.AddListener(delegate {
            someOkAction();
        });
    }

}
