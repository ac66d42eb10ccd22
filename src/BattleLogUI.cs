/*
 * Keeps a scrolling battle log: a static entry point forwards each message to the single instance
 * registered in Start, which clones a hidden template line and stacks each new clone below the
 * previous one. Once the lines run past the content area, every line shifts up, the content grows
 * and the view snaps to the newest entry. Tapping the log toggles its background, but only after
 * at least one line exists; messages sent before Start are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleLogUI : MonoBehaviour, IPointerClickHandler // ログの管理クラス
{
	[SerializeField]
	private GameObject bgObject; // UIスプライト
	[SerializeField]
	private GameObject ScrollObject; // ScrollView
	[SerializeField]
	private GameObject textObject; // テキスト

	[SerializeField]
	private Scrollbar scrollbar; // スクロールの位置を調整するのに

	private static BattleLogUI _instance; // このクラスにアクセス用に作成

	private List<Text> TextList;

	/**
	 * 外部からテキスト追加
	 * @param text 表示したいテキスト
	 */
	public static void AddLog(string text)
	{
		if (_instance != null)
		{
			_instance.AddText(text);
		}
	}

	/**
	 * ログを１行追加するする
	 * @param string text 表示したい文字列
	 */
	void AddText(string text)
	{
		RectTransform scrollParent = ScrollObject.GetComponent<RectTransform>();

		// 表示 Y 位置を決める
		float y = 0f;
		if (TextList.Count == 0)
		{
			// １行目のみ最初から
			y = textObject.transform.localPosition.y;
		}
		else
		{
			// 下に追加
			Text lastText = TextList[TextList.Count - 1];
			// Each new line sits one line height below the previous one's position.
			y = lastText.transform.localPosition.y - lastText.rectTransform.sizeDelta.y;
		}

		GameObject obj = Object.Instantiate(textObject) as GameObject;

		obj.SetActive(true);
		obj.transform.localPosition = new Vector2(0, y);
		obj.transform.SetParent(scrollParent, false);

		Text logText = obj.GetComponent<Text>();
		logText.text = text;

		// リストに追加
		TextList.Add(logText);

		// 一番下までスクロールしてるか判定、たくさん行テキスト行を表示
		if (scrollParent.sizeDelta.y < -y * 2)
		{
			// スクロールされている場合は下にスクロールされないので位置をずらす
			foreach (Text text_it in TextList)
			{
				text_it.transform.localPosition = new Vector2(text_it.transform.localPosition.x, text_it.transform.localPosition.y + 100);
			}

			// 領域を確保しないと上のほうが隠れてしまう
			scrollParent.sizeDelta = new Vector2(scrollParent.sizeDelta.x, scrollParent.sizeDelta.y + 200);

			// 一番新しいものを見れるように表示位置を変更
			scrollbar.value = 0;
		}
	}

	void Start()
	{
		_instance = this;

		TextList = new List<Text>();

		bgObject.SetActive(false);
		textObject.SetActive(false);
	}

	void Update()
	{

	}

	// 表示切り替え
	public void OnPointerClick(PointerEventData data)
	{
		bool active = true;

		if (TextList.Count > 0)
		{
			// XOR with true flips the background's active state on each tap.
			bgObject.SetActive(bgObject.activeSelf ^ active);
		}
	}
}
