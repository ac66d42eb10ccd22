/*
 * Builds one button for each menu name, pairing names with actions by index, so actions needs at
 * least as many entries as menuNames. A click runs its action and then destroys the whole menu
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグモードのカードメニュー (ボタンを押すと実行して閉じる)
/// </summary>
public class BattleDebugUI : MonoBehaviour
{
	[SerializeField][Tooltip("メニューボタン (Button と子の Text)")]
	GameObject menuButtonPrefab;
	[SerializeField][Tooltip("ボタンを並べる親")]
	Transform menuRoot;

	public void Initialize(List<string> menuNames, List<Action> actions)
	{
		for (int i = 0; i < menuNames.Count; i++)
		{
			GameObject buttonObj = Instantiate(menuButtonPrefab);
			buttonObj.transform.SetParent(menuRoot, false);
			buttonObj.name = menuNames[i];
			buttonObj.SetActive(true);

			Text label = buttonObj.GetComponentInChildren<Text>();
			if (label != null)
			{
				label.text = menuNames[i];
			}

			// Copying into a local gives each lambda its own action; capturing i would leave every
			// button with the final loop value.
			Action action = actions[i];
			buttonObj.GetComponent<Button>().onClick.AddListener(() => {
				action();
				Destroy(gameObject);
			});
		}
	}
}
