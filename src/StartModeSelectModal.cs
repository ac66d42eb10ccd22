/*
 * Start-mode dialog with takeover, new user and ID link buttons. The caller fills its texts
 * through TextSetting and wires each button to an action through EventSetting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StartModeSelectModal : MonoBehaviour
{
    public Text txtTitle;
    public Text txtMain;
    public Button btnTakeOver;
    public Button btnNewUser;
    public Button btnIdLink;

    public void TextSetting(string someTitle, string someMain, string someTakeOver, string someNewUser, string someIdLink, string evranixText = null)
    {
        txtTitle.SetText(someTitle);
        txtMain.SetText(someMain);
        
        btnTakeOver.GetComponentInChildren<Text>().SetText(someTakeOver);
        btnNewUser.GetComponentInChildren<Text>().SetText(someNewUser);
        btnIdLink.GetComponentInChildren<Text>().SetText(someIdLink);
    }

    /// <summary>
    /// Adds listeners without removing earlier ones, so each call stacks another action on every
    /// button.
    /// </summary>
    public void EventSetting(Action someTakeOverAction, Action someNewUserAction, Action someIdLinkAction)
    {
        btnTakeOver.onClick.AddListener(() => { someTakeOverAction(); });
        btnNewUser.onClick.AddListener(() => { someNewUserAction(); });
        btnIdLink.onClick.AddListener(() => { someIdLinkAction(); });
    }
}
