/*
 * Shows a popup with a title, body text and two buttons. ViewSetting sets their labels, and
 * SettingBtn1Event and SettingBtn2Event set their click actions separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2CommonUsePopupAtTwoButton : PopupBase
{
	public Text txtTitle;
	public Text txtMain;
	public Text txtBtn1Guide;
    public Text txtBtn2Guide;

	public Button btn1;
    public Button btn2;
    
    #region ボタンイベント
	
	/// <summary>
	/// OKボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtn1Event(System.Action someBtnEvent)
	{
		// Clearing script-added listeners before adding makes each call replace the previous
		// action.
		btn1.onClick.RemoveAllListeners();
		btn1.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

    /// <summary>
    /// OKボタンを押した時のイベントを設定
    /// </summary>
    public void SettingBtn2Event(System.Action someBtnEvent)
    {
        // This uses the same replace-not-stack pattern as button 1, and the two buttons keep
        // separate handlers.
        btn2.onClick.RemoveAllListeners();
        btn2.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
    }

    #endregion

    /// <summary>
    /// ビュー設定を行う
    /// </summary>
    /// <param name="someTitle">タイトル</param>
    /// <param name="someMain">説明文</param>
    /// <param name="someBtn1">ボタン1</param>
    /// <param name="someBtn2">ボタン2</param>
    public void ViewSetting(string someTitle, string someMain, string someBtn1, string someBtn2)
	{
        txtTitle.SetText(someTitle);
        txtMain.SetText(someMain);
        txtBtn1Guide.SetText(someBtn1);
        txtBtn2Guide.SetText(someBtn2);
	}
}
