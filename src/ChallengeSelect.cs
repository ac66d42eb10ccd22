/*
 * Builds the challenge panel list from challenges and their remaining times, given as parallel
 * lists. It moves entries with CHALLENGE_TYPE 0 after all others, rewrites the caller's challenge
 * list in that order, and spawns one ChallengeName panel per challenge, setting the controller
 * before Init. Rows are cleared on each rebuild and whenever this object is disabled, and clearing
 * also resets the controller's ChallengeAppear flag.
 */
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

		// The back-button type is set even for an empty list, which returns before the old rows
		// are cleared.
		Questmaincontroller.SetBackBtnType(BackBtnType.ChallengeQuestSelect);

		if (challengedata.Count <= 0) {
			return;
		}

		ContentClear();

		// Indices are sorted rather than the data so that lefttime and challengedata can both be
		// rebuilt from one order and stay aligned. Types [0, 2, 1] put index 0 last; List.Sort is
		// not stable, so the order among non-zero types may change.
		var order = new List<int>();
		for (int i = 0; i < challengedata.Count; i++) {
			order.Add(i);
		}
		order.Sort((x, y) => {
			var a = challengedata[x];
			var b = challengedata[y];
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
		var times = order.ConvertAll(x => lefttime[x]);
		var sorted = order.ConvertAll(x => challengedata[x]);
		// The caller's list is rewritten in place, so the caller sees the new order too.
		challengedata.Clear();
		challengedata.AddRange(sorted);

		for (int i = 0; i < challengedata.Count; i++) {
			RectTransform obj = Instantiate(ChallengeNamePanel);
			obj.SetParent (Content, false);
			var challenge_name = obj.GetComponent<ChallengeName>();
			challenge_name.SetController = Questmaincontroller;
			// times is reordered together with challengedata, so the two line up by index.
			challenge_name.Init(times[i], challengedata[i], isOpen);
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

		Questmaincontroller.ChallengeAppear = false;
	}
}
