/*
 * Main-quest row whose button click raises Clicked; with no button assigned or no subscriber,
 * clicks do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainQuestListItem : MonoBehaviour
{
	[SerializeField]
	private Button button;

	public Action Clicked;

	void Awake()
	{
		if (button) {
			button.onClick.AddListener(() => {
				if (Clicked != null) Clicked();
			});
		}
	}
}
