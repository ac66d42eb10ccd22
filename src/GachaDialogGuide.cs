/*
 * Yes/no popup with currency icon objects and a cost text. Each setter clears its button's
 * listeners before adding the callback, so only the latest callback fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaDialogGuide : PopupBase
{
	public GameObject objCrystalIcon;

	public GameObject objGoldIcon;

	public GameObject objTicketIcon;

	public Button mBtnYes;

	public Button mBtnNo;

	public GameObject objTxtBase;

	public Text mTxtCost;

	public void SettingBtnYesEvent(Action someBtnEvent)
	{
		mBtnYes.onClick.RemoveAllListeners();
		mBtnYes.onClick.AddListener(delegate
		{
			someBtnEvent();
		});
	}

	public void SettingBtnNoEvent(Action someBtnEvent)
	{
		mBtnNo.onClick.RemoveAllListeners();
		mBtnNo.onClick.AddListener(delegate
		{
			someBtnEvent();
		});
	}
}
