/*
 * Holds the references for the arcade top screen and wires its six action buttons to
 * caller-supplied actions. Besides the click setters, it picks the trophy sprite from a grade and
 * switches which match button is visible between free match and class match.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2Top : MonoBehaviour
{
	public Text txtPeriod;
	public Image imgGrade;
	public Text txtRankMatchBase;
	public GameObject gradeLegend;
	public NumberUI gradeNumber;
	public Text txtRanking;
	public Text txtTrophyBase;
	public Image imgTrophyIconBase;
	/// <summary>
	/// The array is serialized though private, so its sprites are set in the inspector, and
	/// SettingTrophyIcon needs at least two of them.
	/// </summary>
	[SerializeField]
	Sprite[] SpriteTrophyIcon;
	public Text txtTrophy;
	public Button btnRanking;
	public Button btnReplay;
	public Button btnReward;
	public Button btnFreeMatch;
	public Button btnClassMatch;
	public Button btnPrivateMatch;
	public GameObject deckSelectModule;
	public GameObject rankingViewParent;
	public NextGradeInfoModule nextGradeInfoModule;

	#region ボタンイベント

	/// <summary>
	/// ランキングボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnRankingEvent(System.Action someBtnEvent)
	{
		// Each setter clears script-added listeners first, so a repeated call swaps the action
		// rather than stacking it.
		btnRanking.onClick.RemoveAllListeners();
		btnRanking.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
	}

	/// <summary>
	/// 獲得報酬ボタンリストを押した時のイベントを設定
	/// </summary>
	public void SettingBtnRewardEvent(System.Action someBtnEvent)
	{
		btnReward.onClick.RemoveAllListeners();
		btnReward.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
	}

	/// <summary>
	/// フリーマッチボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnFreeMatchEvent(System.Action someBtnEvent)
	{
		btnFreeMatch.onClick.RemoveAllListeners();
		btnFreeMatch.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
	}

	/// <summary>
	/// クラスマッチボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnClassMatchEvent(System.Action someBtnEvent)
	{
		btnClassMatch.onClick.RemoveAllListeners();
		btnClassMatch.onClick.AddListener(() =>
		{
			someBtnEvent();
		});
	}
	
	/// <summary>
	/// プライベートボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnPrivateMatchEvent(System.Action someBtnEvent)
	{
		btnPrivateMatch.onClick.RemoveAllListeners();
		btnPrivateMatch.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
	}

	/// <summary>
	/// リプレイボタンリストを押した時のイベントを設定
	/// </summary>
	public void SettingBtnReplayEvent(System.Action someBtnEvent)
	{
		btnReplay.onClick.RemoveAllListeners();
		btnReplay.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
	}

	#endregion

	/// <summary>
	/// 表彰イメージを設定する
	/// </summary>
	public void SettingTrophyIcon(int grade)
	{
        // Grade 11 selects sprite index 1 and any other grade index 0, e.g. grade 10 gets index 0.
        imgTrophyIconBase.sprite = grade == 11 ? SpriteTrophyIcon[1] : SpriteTrophyIcon[0];
	}

	/// <summary>
	/// Exactly one of the two match buttons is active: true shows btnClassMatch and hides
	/// btnFreeMatch, and false does the reverse.
	/// </summary>
	public void SwitchFreeRank(bool rankMatch)
	{
		this.btnFreeMatch.gameObject.SetActive(rankMatch ? false : true);	// フリーマッチボタン
		this.btnClassMatch.gameObject.SetActive(rankMatch);	// クラスマッチボタン
	}
}
