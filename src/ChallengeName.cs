/*
 * Fills one challenge panel. Init keeps only the quest entries whose CHALLENGE_ID matches the
 * given challenge, and destroys the panel when none match. Otherwise it shows the name and starts
 * a countdown from the remaining seconds. Each frame, Update subtracts frame time and UpdateTimer
 * shows what is left as rounded-up days, hours or minutes, stopping at zero. A click, or an isOpen
 * call for the last cleared challenge, opens the controller's quest-list panel with the filtered
 * entries; once time has run out it shows a notice and destroys the panel instead, so
 * SetController must be assigned before Init.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class ChallengeName : MonoBehaviour {

	[SerializeField]
	private Text ChallengeNameText;
	[SerializeField]
	private Image ChallengeImage;
	[SerializeField]
	private Text RemainNumber;

	[SerializeField]
	private Text NewText;

	List<ChallengeQuestData> Challengequestdata;
	bool isStartCntDown;

	float countDownTime;

	QuestMainController controller;

	public QuestMainController SetController
	{
		set
		{
			controller = value;
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 各チャレンジのデータを作成し、各チャレンジクエスト画面へ渡す
	/// </summary>
	public void Init(long leftTime, ChallengeData challengeData, bool isOpen) {
		// The global quest list is filtered down to this challenge. An empty result destroys the
		// panel, and because Destroy only takes effect at the end of the frame, the method returns
		// at once.
		var challengequestdata = CHALLENGEQUESTSTATUS.ChallengeQuest.FindAll((data) => {return data.CHALLENGE_ID == challengeData.CHALLENGE_ID;});

		if (challengequestdata.Count <= 0) {
			Destroy(gameObject);
			return;
		}

		ChallengeNameText.text = challengeData.NAME;
		countDownTime = leftTime;
		// The timer is rendered once right away so the label is correct before the first Update.
		UpdateTimer(countDownTime);

		Challengequestdata = challengequestdata;

		isStartCntDown = true;
		if (isOpen) {		// リザルトから飛んでくアニメーション
			// Every entry already carries this challenge's ID, so the match succeeds exactly when
			// this challenge is the user's last cleared one.
			var challenge = Challengequestdata.Find((data) => {return data.CHALLENGE_ID == SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID;});
			if (challenge != null) OpenChallengeQuestLstPage();
		}

		// The "new" label is hidden as soon as any user challenge record has this challenge's ID;
		// with no match it keeps the panel's existing state.
		for(int i = 0;i < SingletonMonoBehaviour<UserData>.Instance.Userchallangedata.Count;++i)
		{
			if(SingletonMonoBehaviour<UserData>.Instance.Userchallangedata[i].challenge_id == challengeData.CHALLENGE_ID)
			{
				NewText.gameObject.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// 時間ごとのカウントダウン
	/// </summary>
	void Update() {
		if (isStartCntDown) {
			countDownTime -=  Time.deltaTime;
			UpdateTimer(countDownTime);
		}
	}

	/// <summary>
	/// 残り時間
	/// </summary>
	/// <param name="cntDown"></param>
	void UpdateTimer(float cntDown) {
		if (cntDown <= 0) {
			isStartCntDown = false;
			cntDown = 0;
		}

		// リストを提供する残り時間表示
		if (cntDown >= 24 * 3600) {
			// Values are rounded up: 90000 seconds is 1.04 days and shows "あと 2 日", 3601 seconds
			// shows 2 hours, 59 seconds shows 1 minute, and 0 shows 0 minutes.
			int day_ = Mathf.CeilToInt(cntDown / (24 * 3600));
			RemainNumber.text = string.Format("あと {0} 日", day_);
		} else if (cntDown >= 3600) {
			int hour_ = Mathf.CeilToInt(cntDown / 3600);
			RemainNumber.text = string.Format("あと {0} 時間", hour_);
		} else {
			int time_ = Mathf.CeilToInt(cntDown / 60);
			RemainNumber.text = string.Format("あと {0} 分", time_);
		}
	}

	/// <summary>
	/// OnClick。チャレンジ・クエスト達成度参照ページを開きます。
	/// </summary>
	public void OnClickThisButton() {
		OpenChallengeQuestLstPage();
	}

	/// <summary>
	/// チャレンジ・クエスト達成度参照ページを開きます。
	/// </summary>
	void OpenChallengeQuestLstPage() {
		// A countdown at or below zero means the challenge has ended, so the quest list is not
		// opened and the panel is destroyed once the OK dialog is dismissed.
		if (countDownTime <= 0) {
			GameObject modalwindow = ModalWindow.ModalOk("確認", string.Format("{0}は終了しました。", ChallengeNameText.text), () => {
				Destroy(this.gameObject);
			});
			return;
		}

		// The shared quest-list panel held by the controller is shown, then given this challenge's
		// filtered quests and title.
		controller.ChallengeQuestSelect.SetActive(true);
		controller.ChallengeQuestSelect.GetComponent<ChallengeQuestSelect>().Initialize(Challengequestdata, ChallengeNameText.text);
	}
}
