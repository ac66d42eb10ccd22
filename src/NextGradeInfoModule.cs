/*
 * Opens a next-grade panel after a press held for 0.3 seconds and hides it on release. Init fills
 * the text and bar from trophies and a per-grade threshold table; at grade 11 presses are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NextGradeInfoModule : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	/// <summary>
	/// NextGradeInfoオブジェクト
	/// </summary>
	[SerializeField] GameObject objNextGradeInfo;

	/// <summary>
	/// NextGradeまでのトロフィー数
	/// </summary>
	[SerializeField] Text txtNextTrophyCount;

	/// <summary>
	/// グレードの各値数
	/// </summary>
	[SerializeField] Text txtBarCount;

	/// <summary>
	/// バーイメージ
	/// </summary>
	[SerializeField] Image imgBar;

	/// <summary>
	/// 長押し判定用
	/// </summary>
	float timer = 0.0f;

	/// <summary>
	/// 現在のトロフィー数
	/// </summary>
	float nowTrophy = 0;

	/// <summary>
	/// 現在のグレード
	/// </summary>
	int nowGrade = 0;

	/// <summary>
	/// 時間によるカウントができるかのフラグ
	/// </summary>
	bool flagTimeCount = false;

	/// <summary>
	/// レジェンドの最大値かを判別するフラグ
	/// </summary>
	bool flagMax = false;

	/// <summary>
	/// 長押し判断用時間
	/// </summary>
	const float longTapCount = 0.3f;

	/// <summary>
	/// トロフィーの限界値リスト
	/// </summary>
	readonly List<int> trophyCountList = new List<int> { 0, 50, 100, 250, 400, 600, 800, 1100, 1500, 2000, 2600 };

	/// <summary>
	/// 初期化処理を行います。
	/// </summary>
	/// <param name="someNowTrophy">Someまたはトロフィー.</param>
	/// <param name="someGrade">Someグレード.</param>
	public void Init(int someNowTrophy, int someGrade) {
		nowTrophy = someNowTrophy;
		nowGrade = someGrade;

		// Returns before indexing the table, which holds grades 0 to 10 only.
		if (someGrade == 11) {
			flagMax = true;
			return;
		}

		// For grade 3 with 180 trophies: threshold 250, text 70pt, bar 180 / 250, fill 0.72.
		int needTrophyCount = trophyCountList[nowGrade];
		txtNextTrophyCount.SetText("次のGRADEまで\n{0}pt", needTrophyCount - nowTrophy);
		txtBarCount.SetText("{0} / {1}", nowTrophy, needTrophyCount);
		// nowTrophy is a float, so this is not integer division. The result is capped at 1.
		float amount = nowTrophy / needTrophyCount;
		if (amount >= 1.0f) {
			amount = 1.0f;
		}
		imgBar.fillAmount = amount;
	}

	void Update() {
		if (flagTimeCount) {
			timer += Time.deltaTime;
			if (timer >= longTapCount) {
				Animation(true);
				// Clearing the flag makes the panel open once per press.
				flagTimeCount = false;
			}
		}
	}

	/// <summary>
	/// 表示の開閉を行う
	/// </summary>
	/// <param name="someOpenOrClose">Some開くまたは閉じる.</param>
	void Animation(bool someOpenOrClose) {
		if (someOpenOrClose) {
			objNextGradeInfo.SetActive(true);
		} else {
			objNextGradeInfo.SetActive(false);
		}
	}

	void IPointerDownHandler.OnPointerDown(PointerEventData eventData) {
		if (flagMax) {
			return;
		}
		flagTimeCount = true;
		timer = 0.0f;

	}

	void IPointerUpHandler.OnPointerUp(PointerEventData eventData) {
		if (flagMax) {
			return;
		}
		// Hides the panel even if it had not opened yet.
		flagTimeCount = false;
		Animation(false);
	}
}
