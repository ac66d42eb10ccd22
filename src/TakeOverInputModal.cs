/*
 * Takeover dialog with ID and password input fields. TextSetting sets its title, message and
 * button labels, and EventSetting adds its cancel and OK actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TakeOverInputModal : MonoBehaviour
{
    public Text txtTitle;
    public Text txtMain;
    public InputField passInputField;
    public InputField idInputField;
    public Button btnCancel;
    public Button btnOk;

    public void TextSetting(string someTitle, string someMain, string someCancel, string someOk)
    {
        txtTitle.SetText(someTitle);
        txtMain.SetText(someMain);
        btnCancel.GetComponentInChildren<Text>().SetText(someCancel);
        btnOk.GetComponentInChildren<Text>().SetText(someOk);
    }

    public void EventSetting(Action someCancelAction, Action someOkAction)
    {
        btnCancel.onClick.AddListener(() => { someCancelAction(); });
        btnOk.onClick.AddListener(() => { someOkAction(); });
    }
}
