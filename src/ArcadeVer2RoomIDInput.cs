/*
 * Drives a six-digit room-ID keypad whose ten digit buttons, clear button and decision button each
 * forward clicks to a caller-supplied action. The actions carry no digit, so the caller binds each
 * digit value itself and keeps the entered list. ResetText blanks all six labels, and ViewSetting
 * then writes the entered digits in slot order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2RoomIDInput : MonoBehaviour
{
	public Text txtOneDigit;
	public Text txtTwoDigit;
	public Text txtThreeDigit;
	public Text txtFourDigit;
	public Text txtFiveDigit;
	public Text txtSixDigit;
	public Button btnInput0;
	public Button btnInput1;
	public Button btnInput2;
	public Button btnInput3;
	public Button btnInput4;
	public Button btnInput5;
	public Button btnInput6;
	public Button btnInput7;
	public Button btnInput8;
	public Button btnInput9;
	public Button btnClear;
	public Button btnDecision;

	#region ボタンイベント

	/// <summary>
	/// 0ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput0Event(System.Action someBtnEvent)
	{
		// Each setter removes script-added listeners first, so calling it again replaces the
		// action instead of adding a second one.
		btnInput0.onClick.RemoveAllListeners();
		btnInput0.onClick.AddListener(() =>
			{
				// The action runs only on click, so a null action fails at that time rather than
				// here.
				someBtnEvent();
			});
	}

	/// <summary>
	/// 1ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput1Event(System.Action someBtnEvent)
	{
		btnInput1.onClick.RemoveAllListeners();
		btnInput1.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	/// <summary>
	/// 2ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput2Event(System.Action someBtnEvent)
	{
		btnInput2.onClick.RemoveAllListeners();
		btnInput2.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	/// <summary>
	/// 3ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput3Event(System.Action someBtnEvent)
	{
		btnInput3.onClick.RemoveAllListeners();
		btnInput3.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	/// <summary>
	/// 4ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput4Event(System.Action someBtnEvent)
	{
		btnInput4.onClick.RemoveAllListeners();
		btnInput4.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	/// <summary>
	/// 5ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput5Event(System.Action someBtnEvent)
	{
		btnInput5.onClick.RemoveAllListeners();
		btnInput5.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	/// <summary>
	/// 6ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput6Event(System.Action someBtnEvent)
	{
		btnInput6.onClick.RemoveAllListeners();
		btnInput6.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	/// <summary>
	/// 7ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput7Event(System.Action someBtnEvent)
	{
		btnInput7.onClick.RemoveAllListeners();
		btnInput7.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	/// <summary>
	/// 8ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput8Event(System.Action someBtnEvent)
	{
		btnInput8.onClick.RemoveAllListeners();
		btnInput8.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	/// <summary>
	/// 9ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnInput9Event(System.Action someBtnEvent)
	{
		btnInput9.onClick.RemoveAllListeners();
		btnInput9.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}
 
	/// <summary>
	/// クリアボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnClearEvent(System.Action someBtnEvent)
	{
		btnClear.onClick.RemoveAllListeners();
		btnClear.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	/// <summary>
	/// 決定ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnDecisionEvent(System.Action someBtnEvent)
	{
		// The decision action takes no argument, so the caller reads its own stored digits.
		btnDecision.onClick.RemoveAllListeners();
		btnDecision.onClick.AddListener(() =>
			{
				someBtnEvent();
			});
	}

	#endregion

	/// <summary>
	/// 入力桁テキストを初期化
	/// </summary>
	public void ResetText()
	{
		// The list order fixes the slot mapping, with index 0 for txtOneDigit through index 5 for
		// txtSixDigit. ViewSetting builds the same order.
		List<Text> DigitsList = new List<Text>()
		{
			txtOneDigit,
			txtTwoDigit,
			txtThreeDigit,
			txtFourDigit,
			txtFiveDigit,
			txtSixDigit
		};
		for (int i = 0; i < DigitsList.Count; i++)
		{
            // Every slot shows an underscore placeholder.
            DigitsList[i].SetText("_");
		}
	}

	/// <summary>
	/// 入力した桁に数字を表示
	/// </summary>
	/// <param name="someInputNumber">入力した数字達</param>
	public void ViewSetting(List<int> someInputNumber)
	{
		List<Text> DigitsList = new List<Text>()
		{
			txtOneDigit,
			txtTwoDigit,
			txtThreeDigit,
			txtFourDigit,
			txtFiveDigit,
			txtSixDigit
		};
		// Only the first Count slots are written and the rest keep their text, so removing a digit
		// needs ResetText first. For example, [4, 7] written after [4, 7, 1] would leave 1 in the
		// third slot.
		for (int i = 0; i < someInputNumber.Count; i++)
		{
            // More than six digits would index past DigitsList and throw
            // ArgumentOutOfRangeException, so the caller must cap input at six.
            DigitsList[i].SetText(someInputNumber[i]);
		}
	}
}
