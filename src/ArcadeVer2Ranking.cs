using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ランキング画面
/// </summary>
public class ArcadeVer2Ranking : MonoBehaviour {

	/// <summary>
	/// スクロールアイテムのプレハブ
	/// </summary>
	public GameObject prefabScrollItem;

	/// <summary>
	/// スクロールコンテンツ
	/// </summary>
	public GameObject scrollContent;

	/// <summary>
	/// 全体の順位表示テキスト
	/// </summary>
	public Text txtRanking;

	/// <summary>
	/// 全体のトロフィー数表示テキスト
	/// </summary>
	public Text txtTrophy;

	/// <summary>
	/// 注意分表示テキスト
	/// </summary>
	public Text txtAlert;



	/// <summary>
	/// ランキング上位者を見るボタン
	/// </summary>
	public Button btnTopPlayerRanking;

	/// <summary>
	/// 自分のランキングを見るボタン
	/// </summary>
	public Button btnMyRanking;

	/// <summary>
	/// １ページ後へのボタン
	/// </summary>
	public Button btnAfterPage;

	/// <summary>
	/// ３ページ先へのボタン
	/// </summary>
	public Button btnFarAfterPage;

	/// <summary>
	/// １ページ前へのボタン
	/// </summary>
	public Button btnBeforePage;

	/// <summary>
	/// ３ページ前へのボタン
	/// </summary>
	public Button btnFarBeforePage;

	/// <summary>
	/// ページ数表示のテキスト
	/// </summary>
	public Text txtPage;

	/// <summary>
	/// 「ランキング上位者を見る」ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnTopPlayerRankingEvent(System.Action someBtnEvent) {
		// Clearing first makes each call replace the earlier action rather than add a second one;
		// listeners set in the inspector are not removed.
		btnTopPlayerRanking.onClick.RemoveAllListeners();
		// The action is invoked at click time, so a null action throws only when the button is
		// pressed.
		btnTopPlayerRanking.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	/// <summary>
	/// 「自分のランキングを見る」ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnMyRankingEvent(System.Action someBtnEvent) {
		btnMyRanking.onClick.RemoveAllListeners();
		btnMyRanking.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	/// <summary>
	/// 「ページ後へのボタン」ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnAfterPageEvent(System.Action someBtnEvent) {
		btnAfterPage.onClick.RemoveAllListeners();
		btnAfterPage.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	/// <summary>
	/// 「３ページ先へのボタン」ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnFarAfterPageEvent(System.Action someBtnEvent) {
		// Paging is not done here; how far this button and btnFarBeforePage move depends only on
		// the action passed in.
		btnFarAfterPage.onClick.RemoveAllListeners();
		btnFarAfterPage.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	/// <summary>
	/// 「ページ前へのボタン」ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnBeforePageEvent(System.Action someBtnEvent) {
		btnBeforePage.onClick.RemoveAllListeners();
		btnBeforePage.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	/// <summary>
	/// 「3ページ前へのボタン」ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnFarBeforePageEvent(System.Action someBtnEvent) {
		btnFarBeforePage.onClick.RemoveAllListeners();
		btnFarBeforePage.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

}
