using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward screen with three category buttons; each setter binds exactly one action to its button.
/// </summary>
public class ArcadeVer2Reward : MonoBehaviour {

	/// <summary>
	/// スクロールアイテムのプレハブ
	/// </summary>
	public GameObject prefabScrollItemChild;
	/// <summary>
	/// スクロールアイテムのプレハブ
	/// </summary>
	public GameObject prefabScrollItem;

	/// <summary>
	/// スクロールコンテンツ
	/// </summary>
	public GameObject scrollContent;

	/// <summary>
	/// グレード到達報酬ボタン
	/// </summary>
	public Button btnGradeReachingReward;

	/// <summary>
	/// ランキング報酬ボタン
	/// </summary>
	public Button btnRankingReward;

	/// <summary>
	/// 格付け評価報酬ボタン
	/// </summary>
	public Button btnGradeEvaluationReward;

	/// <summary>
	/// グレード到達報酬ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnGradeReachingRewardEvent(System.Action someBtnEvent) {
		// Clearing first means a repeated call replaces the action instead of firing both on one
		// click.
		btnGradeReachingReward.onClick.RemoveAllListeners();
		btnGradeReachingReward.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	/// <summary>
	/// ランキング報酬ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnRankingRewardEvent(System.Action someBtnEvent) {
		btnRankingReward.onClick.RemoveAllListeners();
		btnRankingReward.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	/// <summary>
	/// 格付け評価報酬ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnGradeEvaluationRewardEvent(System.Action someBtnEvent) {
		btnGradeEvaluationReward.onClick.RemoveAllListeners();
		btnGradeEvaluationReward.onClick.AddListener(() => {
			someBtnEvent();
		});
	}
}
