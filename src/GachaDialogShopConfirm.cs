/*
 * Yes/no popup whose two setters each clear a button's earlier listeners and attach one callback,
 * so repeated setup replaces handlers rather than stacking them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaDialogShopConfirm : PopupBase
{
	public Button mBtnYes;

	public Button mBtnNo;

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
