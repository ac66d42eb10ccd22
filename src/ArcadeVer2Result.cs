using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 真アーケード用、リザルト画面
/// </summary>
public class ArcadeVer2Result : MonoBehaviour {

	/// <summary>
	/// リザルトのタイトル
	/// </summary>
	public Text txtTitle;
	/// <summary>
	/// 勝敗画像
	/// </summary>
	public Image imgEmblem;
	/// <summary>
	/// Loseマーク
	/// </summary>
	public GameObject objLoseImage;
	/// <summary>
	/// WINマーク
	/// </summary>
	public GameObject objWinImage;

	[Header("ゴールドデータ")]
	public Image imgGoldIcon;
	/// <summary>
	/// ゴールドタイトル
	/// </summary>
	public Text txtGoldTitle;
	/// <summary>
	/// ゴールド
	/// </summary>
	public Text txtGold;
	/// <summary>
	/// 変更前のゴールド
	/// </summary>
	public Text txtGoldResultBefore;
	/// <summary>
	/// 矢印表示テキスト
	/// </summary>
	public Text txtGoldArrow;
	/// <summary>
	/// 変更後のゴールド
	/// </summary>
	public Text txtGoldResultAfter;
	/// <summary>
	/// 差分ゴールド
	/// </summary>
	public Text txtGoldValue;

	[Header("トロフィーデータ")]
	/// <summary>
	/// トロフィーのアイコン
	/// </summary>
	public Image imgTrophyIcon;
	/// <summary>
	/// トロフィータイトル
	/// </summary>
	public Text txtTrophyTitle;
	/// <summary>
	/// トロフィー
	/// </summary>
	public Text txtTrophy;
	/// <summary>
	/// 変更前トロフィー
	/// </summary>
	public Text txtTrophyResultBefore;
	/// <summary>
	/// 矢印表示テキスト
	/// </summary>
	public Text txtTrophyArrow;
	/// <summary>
	/// 変更後トロフィー
	/// </summary>
	public Text txtTrophyResultAfter;
	/// <summary>
	/// 差分トロフィー
	/// </summary>
	public Text txtTrophyValue;

	[Header("連勝表示")]
	/// <summary>
	/// 連勝表示オブジェクト
	/// </summary>
	public GameObject objStreak;
	/// <summary>
	/// 連勝表示テキスト
	/// </summary>
	public Text txtStreak;
	[Header("ボタン")]
	/// <summary>
	/// 獲得報酬ボタン
	/// </summary>
	public Button BtnDisplay;
	/// <summary>
	/// OKボタン
	/// </summary>
	public Button BtnOk;

	/// <summary>
	/// 獲得報酬ボタンとOKボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnDisplayEvent(System.Action someBtnEvent) {
		// Both buttons are cleared and then given the same action, so display and OK always behave
		// alike after this call.
		BtnDisplay.onClick.RemoveAllListeners();
		BtnOk.onClick.RemoveAllListeners();
		BtnDisplay.onClick.AddListener(() => {
			someBtnEvent();
		});
		BtnOk.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	[Header("レベルアップアナウンス")]
	/// <summary>
	/// グレードアップクロースのテキスト
	/// </summary>
	public Text txtAnnounce;

	/// <summary>
	/// ネクストグレードのアナウンステキスト
	/// </summary>
	[SerializeField, Header("ネクストレベルアップアナウンス")] Text txtAnnounceNextGrade;

	/// <summary>
	/// ネクストメインアナウンス
	/// </summary>
	[SerializeField] GameObject nextAnnouceMain;

	/// <summary>
	/// ネクストグレードのアイコンイメージ
	/// </summary>
	[SerializeField] Image imgNextGradeIcon;

	/// <summary>
	/// ネクストトロフィーアナウンステキスト
	/// </summary>
	[SerializeField] Text txtNextTrophyValue;

	/// <summary>
	/// レジェンドメインアナウンス
	/// </summary>
	[SerializeField] GameObject nextAnnouceLegend;

	/// <summary>
	/// レジェンドアイコンイメージ
	/// </summary>
	[SerializeField] Image imgLegendIcon;

	/// <summary>
	/// グレードアップアイコンのスプライト
	/// </summary>
	[SerializeField, Header("グレードアイコン")] Sprite[] spriteGradeIcon;

	/// <summary>
	/// 昇格・降格する「前の」アイコン
	/// </summary>
	[SerializeField, Header("左のGRADEアイコン")] Image imgLowGradeIcon;

	/// <summary>
	/// 昇格・降格する「前の」レジェンドアイコン
	/// </summary>
	[SerializeField] GameObject imgLowLegendIcon;

	/// <summary>
	/// 昇格・降格する「前の」グレードナンバー
	/// </summary>
	[SerializeField] NumberUI numberUILow;

	/// <summary>
	/// 昇格・降格する「後の」アイコン
	/// </summary>
	[SerializeField, Header("右のGRADEアイコン")] Image imgHighGradeIcon;

	/// <summary>
	/// 昇格・降格する「後の」レジェンドアイコン
	/// </summary>
	[SerializeField] GameObject imgHighLegendIcon;

	/// <summary>
	/// 昇格・降格する「後の」グレードナンバー
	/// </summary>
	[SerializeField] NumberUI numberUIHigh;

	/// <summary>
	/// 昇格・降格時のアナウンスを行う
	/// </summary>
	/// <param name="value">変更前の値</param>
	/// <param name="now">現在の値</param>
	public void SettingGradeIco(int value, int now) {

		// A lower number is the higher grade here: value above now is a promotion, now above value
		// a demotion. Equal values leave the announce untouched.
		if (value > now) {
			Debug.Log("昇格");

			numberUILow.Number = value;
			numberUIHigh.Number = now;
			// spriteGradeIcon is indexed by grade, so it needs an entry for every grade passed in,
			// including 0.
			imgLowGradeIcon.sprite = spriteGradeIcon[value];
			imgHighGradeIcon.sprite = spriteGradeIcon[now];
			// Grade 0 shows the legend icon in place of a number.
			imgHighLegendIcon.SetActive(now == 0 ? true : false);
			numberUIHigh.gameObject.SetActive(now == 0 ? false : true);

			txtAnnounce.gameObject.SetActive(true);

		} else if (now > value) {
			Debug.Log("降格");

			numberUILow.Number = value;
			numberUIHigh.Number = now;
			imgLowGradeIcon.sprite = spriteGradeIcon[value];
			imgHighGradeIcon.sprite = spriteGradeIcon[now];
			// Here the previous grade is the one that may be 0, so the left side gets the legend
			// icon.
			imgLowLegendIcon.SetActive(value == 0 ? true : false);
			numberUILow.gameObject.SetActive(value == 0 ? false : true);

			txtAnnounce.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 次グレードまでの表示を更新する
	/// </summary>
	/// <param name="data"></param>
	public void SettingNextGradeAnnounce(NodeDataMBT1240 data) {
		// This hides the grade-change announce, so calling it after SettingGradeIco replaces that
		// notice.
		txtAnnounceNextGrade.gameObject.SetActive(true);
		txtAnnounce.gameObject.SetActive(false);

		// Example: promotion point 600 and point 450 give 150, shown as "150個".
		int needTrophy = data.grade_promotion_point - data.point;

		// Grade 11 shows the legend block instead of the next-grade block; the count is still
		// written.
		if (data.grade == 11) {
			nextAnnouceLegend.SetActive(true);
			nextAnnouceMain.SetActive(false);
		} else {
			nextAnnouceLegend.SetActive(false);
			nextAnnouceMain.SetActive(true);
		}

		txtNextTrophyValue.SetText("{0}個", needTrophy);
		txtAnnounceNextGrade.gameObject.SetActive(true);

	}
}
