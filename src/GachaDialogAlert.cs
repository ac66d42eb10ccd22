/*
 * Popup with an OK button and a main text; SettingBtnOKEvent replaces any earlier OK handler with
 * the given callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaDialogAlert : PopupBase
{
    public Button mBtnOK;

    public Text mTxtMain;

    public void SettingBtnOKEvent(Action someBtnEvent)
    {
        mBtnOK.onClick.RemoveAllListeners();
        mBtnOK.onClick.AddListener(() => { someBtnEvent(); });
    }
}
