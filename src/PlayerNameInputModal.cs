/*
 * Name entry dialog. The caller sets its texts and its cancel, OK and random button actions, and
 * can fill the field through SetName. Every edit is rewritten through StripSurrogate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameInputModal : MonoBehaviour
{
    public Text txtTitle;
    public Text txtMain;
    public InputField nameInputField;
    public Button btnCancel;
    public Button btnOk;
    public Button btnRandom;

    private void Start()
    {
        nameInputField.onValueChanged.AddListener(text => {
            // Each change to the field, typed or set by SetName, passes through StripSurrogate
            // before it stays in the field.
            nameInputField.text = text.StripSurrogate();
        });
    }

    public void TextSetting(string someTitle, string someMain, string someCancel, string someOk)
    {
        txtTitle.SetText(someTitle);
        txtMain.SetText(someMain);
        btnCancel.GetComponentInChildren<Text>().SetText(someCancel);
        btnOk.GetComponentInChildren<Text>().SetText(someOk);
    }

    /// <summary>
    /// Listeners are added, not replaced, so calling this twice runs each action twice per click.
    /// </summary>
    public void EventSetting(Action someCancelAction, Action someOkAction, Action someRandomAction)
    {
        btnCancel.onClick.AddListener(() => { someCancelAction(); });
        btnOk.onClick.AddListener(() => { someOkAction(); });
        btnRandom.onClick.AddListener(() => { someRandomAction(); });
    }

    public void SetName(string name)
    {
        nameInputField.text = name;
    }
}
