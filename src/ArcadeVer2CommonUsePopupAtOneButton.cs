/*
 * Shows a popup with a title, body text and one button. ViewSetting fills the three labels and
 * SettingBtn1Event binds the button's click to a caller-supplied action, in either order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2CommonUsePopupAtOneButton : PopupBase
{
	public Text txtTitle;
	public Text txtMain;
	public Text txtBtn1Guide;
	public Button btn1;

	#region ボタンイベント
	
	/// <summary>
	/// OKボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtn1Event(System.Action someBtnEvent)
	{
		// Removing script-added listeners first makes a repeated call replace the earlier action
		// instead of running both.
		btn1.onClick.RemoveAllListeners();
		btn1.onClick.AddListener(() =>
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
	/// <param name="someBtn1">ボタン</param>
	public void ViewSetting(string someTitle, string someMain, string someBtn1)
	{
        txtTitle.SetText(someTitle);
        txtMain.SetText(someMain);
        txtBtn1Guide.SetText(someBtn1);
	}
}
