/*
 * Shows a yes/no modal with title, body and button labels over an embedded web view opened at
 * Config.RULE, and runs one of two callbacks on click. Init must be the entry point: it sets the
 * text, wires the listeners, then opens the view and makes its links open in the external browser.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AgreementConfirmModal : WebviewController
{
    public Text txtTitle;
    public Text txtMain;
    public Button btnNo;
    public Button btnYes;

    /// <summary>
    /// Shared by both buttons and only ever set to true, so the first click on either button runs
    /// its action and every later click does nothing.
    /// </summary>
    private bool flagBtnEventRun = false;

    public void Init(string someModalTitle, string someMain, string someNo, string someYes, System.Action someNoAction, System.Action someYesAction, int someWebviewWidth = 578, int someWebviewHeight = 545, int someWebviewPosXAdjust = 0, int someWebviewPosYAdjust = 37)
    {
        TextSetting(someModalTitle, someMain, someNo ,someYes);
        EventSetting(someNoAction, someYesAction);
        Open(Config.RULE, someWebviewWidth, someWebviewHeight, someWebviewPosXAdjust, someWebviewPosYAdjust);
        uniWebView.GetComponent<UniWebView>().openLinksInExternalBrowser = true;
    }

    private void TextSetting(string someTitle, string someMain, string someNo, string someYes)
    {
        txtTitle.SetText(someTitle);
        txtMain.SetText(someMain);
        btnNo.GetComponentInChildren<Text>().SetText(someNo);
        btnYes.GetComponentInChildren<Text>().SetText(someYes);
    }

    private void EventSetting(System.Action someNoAction, System.Action someYesAction)
    {
        btnNo.onClick.AddListener(delegate { 
            if (flagBtnEventRun == true) return;

            flagBtnEventRun = true;
            someNoAction();
        });
        btnYes.onClick.AddListener(delegate {
            if (flagBtnEventRun == true) return;

            flagBtnEventRun = true;
            someYesAction();
        });
    }
}
