/*
 * Shows one reward icon with its count and check mark, and binds its button again on each
 * Initialize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeRewardItem : MonoBehaviour
{

	[SerializeField]
	Image itemImage;
	[SerializeField]
	GameObject checkObject;
	[SerializeField]
	Text countText;
	[SerializeField]
	Button button;

	public void Initialize(string type, int id, int count, bool check, Action onclick)
	{
		itemImage.sprite = ItemDataManager.Instance.GetImage(type, id);
		countText.SetText("×{0}", count);
		checkObject.SetActive(check);
		// Old listeners are removed first so that repeated calls do not stack handlers. A null
		// onclick leaves the button with no handler.
		button.onClick.RemoveAllListeners();
		if (onclick != null)
		{
			button.onClick.AddListener(() => onclick());
		}
	}

}
