/*
 * Holds a gacha banner image, a web-link button with a stored link string, three buttons
 * (once-a-day, one time and ten times) with their texts, and an announcement text. Each Setting
 * method clears one button's listeners and wires the given callback, so the caller decides what a
 * press does, and calling again replaces the handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaDisplay : MonoBehaviour
{
	public RawImage rawImgBanner;

	public Button btnOpenWeb;

	public string linkWebURL;

	public Button btnOnceDay;

	public Button btnOneTimes;

	public Button btnTenTimes;

	public Text txtOnceDay;

	public Text txtOneTimes;

	public Text txtTenTimes;

	public Text txtAnnounce;

	public void SettingBtnOpenWebEvent(Action someBtnEvent)
	{
		btnOpenWeb.onClick.RemoveAllListeners();
		btnOpenWeb.onClick.AddListener(delegate
		{
			someBtnEvent();
		});
	}

	public void SettingBtnOnceEvent(Action someBtnEvent)
	{
		btnOnceDay.onClick.RemoveAllListeners();
		btnOnceDay.onClick.AddListener(delegate
		{
			someBtnEvent();
		});
	}

	public void SettingBtnOneTimesEvent(Action someBtnEvent)
	{
		btnOneTimes.onClick.RemoveAllListeners();
		btnOneTimes.onClick.AddListener(delegate
		{
			someBtnEvent();
		});
	}

	public void SettingBtnTenTimesEvent(Action someBtnEvent)
	{
		btnTenTimes.onClick.RemoveAllListeners();
		btnTenTimes.onClick.AddListener(delegate
		{
			someBtnEvent();
		});
	}
}
