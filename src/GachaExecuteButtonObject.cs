/*
 * Sets up one gacha execute button. Init writes the guide text, consumed-item icon and count,
 * toggles the gray overlay, stores the button type, and registers a click listener that passes
 * that type to the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaExecuteButtonObject : MonoBehaviour
{
	//ガシャ実行ボタン説明文
	//ボタン内に記入する文章
	[SerializeField]
	private Text txtGuide;

	//ガシャ実行ボタン内消費リソース表示画像
	[SerializeField]
	private Image imgItemIcon;

	//消費リソース数
	[SerializeField]
	private Text txtResourceCount;

	//ガシャ使用不可時に灰色にする画像
	[SerializeField]
	private GameObject imgGrayout;

	//ガシャ実行ボタン
	[SerializeField]
	private Button btnExecute;

	//ボタンタイプ
	[SerializeField]
	private GachaManagerVer3.ButtonType buttonType;

	/// <summary>
	/// UISettingの初期化も担っている
	/// </summary>
	/// <param name="someGuide"></param>説明文
	/// <param name="someSprite"></param>消費アイテムスプライト
	/// <param name="someResourceCount"></param>消費数量
	/// <param name="someGrayoutActive"></param>灰色化Activeフラグ
	public void Init(string someGuide, Sprite someSprite,string someResourceCount,bool someGrayoutActive,GachaManagerVer3.ButtonType someButtonType, System.Action<GachaManagerVer3.ButtonType> someButtonAction)
	{
		txtGuide.SetText(someGuide);
		imgItemIcon.sprite = someSprite;
		// The count arrives already formatted as a string and is shown as given.
		txtResourceCount.SetText(someResourceCount);
		imgGrayout.SetActive(someGrayoutActive);
		buttonType = someButtonType;

		//ボタン押下時の挙動
		btnExecute.onClick.AddListener(() =>
		{
			// The field is read at click time, not the parameter, so whatever buttonType holds
			// when clicked is what is passed.
			someButtonAction(buttonType);
		});
	}

}
