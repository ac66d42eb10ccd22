/*
 * Shows a popup with a title, body text and three buttons, each with its own guide label and its
 * own caller-supplied click action. ViewSetting fills all five labels, and each of the three
 * setters binds one button independently of the others and of ViewSetting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2CommonUsePopupAtThreeButton : PopupBase
{
	public Text txtTitle;
	public Text txtMain;
	public Text txtBtn1Guide;
    public Text txtBtn2Guide;
    public Text txtBtn3Guide;
	public Button btn1;
    public Button btn2;
    public Button btn3;
    #region ボタンイベント
	
	/// <summary>
	/// 1ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtn1Event(System.Action someBtnEvent)
	{
		// Clearing script-added listeners first means a second call replaces the action rather
		// than stacking it. Listeners set in the inspector are not removed.
		btn1.onClick.RemoveAllListeners();
		btn1.onClick.AddListener(() =>
			{
				// The action is only invoked on click, so a null action fails at click time, not
				// here.
				someBtnEvent();
			});
	}

    /// <summary>
    /// 2ボタンを押した時のイベントを設定
    /// </summary>
    public void SettingBtn2Event(System.Action someBtnEvent)
    {
        btn2.onClick.RemoveAllListeners();
        btn2.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
    }

    /// <summary>
    /// 3ボタンを押した時のイベントを設定
    /// </summary>
    public void SettingBtn3Event(System.Action someBtnEvent)
    {
        btn3.onClick.RemoveAllListeners();
        btn3.onClick.AddListener(() =>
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
    public void ViewSetting(string someTitle, string someMain, string someBtn1, string someBtn2, string someBtn3)
	{
        txtTitle.SetText(someTitle);
        txtMain.SetText(someMain);
        txtBtn1Guide.SetText(someBtn1);
        txtBtn2Guide.SetText(someBtn2);
        txtBtn3Guide.SetText(someBtn3);
	}
}
