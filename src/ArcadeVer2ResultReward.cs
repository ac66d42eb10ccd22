using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2ResultReward : MonoBehaviour {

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
	/// 表示ボタン
	/// </summary>
	public Button BtnDisplay;

	/// <summary>
	/// 表示ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnDisplayEvent(System.Action someBtnEvent) {
		// Clearing first makes each call replace the earlier action; listeners set in the
		// inspector stay.
		BtnDisplay.onClick.RemoveAllListeners();
		BtnDisplay.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

}
