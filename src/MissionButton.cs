/*
 * Main-page mission button. It stays disabled from Init until UpdateMission supplies mission data,
 * and it shows a cleared-mission badge. It opens the mission window, which is wired back to
 * UpdateMission so changes there refresh the badge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public class MissionButton : MonoBehaviour {

	//ミッションデータ
	List<UserMissionData> m_missionData = null;
	public List<UserMissionData> MissionData { get { return m_missionData; } }

	//ミッションウィンドウが閉じたときに呼び出される処理
	Action m_onCloseMisionWindow;
	[SerializeField] Button m_button;

	[SerializeField] GameObject ClearMissionPanel;
	[SerializeField] NumberUI ClearMissionNumber;
	[SerializeField] GameObject MissonPopUp;
	[SerializeField] Camera uiCamera;

	public void Init(Action onCloseMissionWindow = null)
	{
		m_button = GetComponent<Button> ();
		m_button.interactable = false;

		m_onCloseMisionWindow = onCloseMissionWindow;

		ClearMissionPanel.SetActive (false);
	}

	public void UpdateMission(List<UserMissionData> missionData, int missionClearedNum)
	{
		m_missionData = missionData;
		m_button.interactable = true;

		if (missionClearedNum > 0) {
			ClearMissionPanel.SetActive (true);
			// The badge caps at 99, so 120 cleared missions shows 99.
			ClearMissionNumber.Number = Mathf.Min (missionClearedNum,99);
		} else {
			ClearMissionPanel.SetActive (false);
		}

	}

	public void OnClickThisButton() {

		GameObject Window = ModalWindow.ModalObject(MissonPopUp, "Modal BG", "Modal Main", "CloseButton", () => {
			uiCamera.depth = 3;
		});

		MissionWindow missionWindow = Window.GetComponent<MissionWindow> ();
		missionWindow.UserMissionDataChanged = UpdateMission;

		missionWindow.Initialize (m_missionData, MissionWindow.TabType.Daily);

		// The UI camera drops to depth 1 while the window is open, and the close callback sets it
		// back to 3.
		uiCamera.depth = 1;
	}
}
