/*
 * Builds one reward row. It sets the header, creates a ChallengeRewardItem for each reward in the
 * grid, and applies the row's check flag to the row and to every item. Only rewards of type CARD
 * get a click handler, and that handler raises ItemClicked with the reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChallengeRewardScrollItem : MonoBehaviour
{

	[SerializeField]
	Text headerText;
	[SerializeField]
	Transform gridLayout;
	[SerializeField]
	ChallengeRewardItem rewardItemPrefab;
	[SerializeField]
	GameObject checkObject;

	public Action<RewardCHL1110> ItemClicked;

	public void Initialize(string header, List<RewardCHL1110> rewards, bool check)
	{
		headerText.text = header;
		foreach (var reward in rewards)
		{
			var rewardItem = Instantiate(rewardItemPrefab);
			rewardItem.gameObject.SetActive(true);
			rewardItem.transform.SetParent(gridLayout);
			rewardItem.transform.localPosition = Vector3.zero;
			rewardItem.transform.localScale = Vector3.one;

			Action onclick = null;
			// Rewards of other types get a null onclick, so their buttons do nothing.
			if (reward.type == "CARD")
			{
				var reward_ = reward;
				onclick = () =>
				{
					// ItemClicked is read when the click happens, not when the row is built, so
					// handlers added after Initialize still receive it.
					if (ItemClicked != null)
					{
						ItemClicked(reward_);
					}
				};
			}
			rewardItem.Initialize(reward.type, reward.id, reward.num, check, onclick);
		}
		checkObject.SetActive(check);
	}

}
