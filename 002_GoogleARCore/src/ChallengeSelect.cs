using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChallengeSelect : MonoBehaviour
{
	[SerializeField]RectTransform ChallengeNamePanel;
	[SerializeField]RectTransform	Content;
	[SerializeField]QuestMainController	Questmaincontroller;

	/// <summary>
	/// チャレンジの情報を取ってきて、Departmentに画面を表示しているやつを設定する
	/// </summary>
	public void Initialize(List<ChallengeData> challengedata, List<long> lefttime, bool isOpen) {

		Questmaincontroller.SetBackBtnType(BackBtnType.ChallengeQuestSelect);

		// An empty list returns before clearing, so the previous rows stay on screen.
		if (challengedata.Count <= 0) {
			return;
		}

		ContentClear();

		// Rows with CHALLENGE_TYPE 0 go last. List.Sort is not stable, so the order of otherwise
		// equal rows may change.
		challengedata.Sort((a, b) => {
			if (a.CHALLENGE_TYPE == 0) {
				if (b.CHALLENGE_TYPE == 0) {
					return 0;
				} else {
					return 1;
				}
			}

			if (b.CHALLENGE_TYPE == 0) {
				return -1;
			}

			return 0;
		});

		for (int i = 0; i < challengedata.Count; i++) {
			RectTransform obj = Instantiate(ChallengeNamePanel);
			obj.SetParent (Content, false);
			var challenge_name = obj.GetComponent<ChallengeName>();
			challenge_name.SetController = Questmaincontroller;
			// lefttime must line up with challengedata by index, and the sort above reorders only
			// challengedata.
			challenge_name.Init(lefttime[i], challengedata[i], isOpen);
		}
	}

	/// <summary>
	/// 画面を閉じたら全て消す
	/// </summary>
	void OnDisable() {
		ContentClear();
	}

	/// <summary>
	/// 全消去
	/// </summary>
	void ContentClear() {
		foreach (RectTransform item in Content.transform) {
			Destroy (item.gameObject);
		}

		// Clearing the rows also resets the controller's ChallengeAppear flag.
		Questmaincontroller.ChallengeAppear = false;
	}
}
