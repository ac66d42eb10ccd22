/*
 * A Unity panel with two tabs: one lists a challenge's ranking rewards, the other its clear-count
 * rewards, both taken from a ChallengeDataHolder. Every tab switch destroys the rows under
 * rewardContents and creates one ChallengeRewardScrollItem for each reward entry. Each row's
 * ItemClicked is routed through OnRewardItemClicked to RewardItemSelected. Initialize must run
 * first, because the list properties and advanceClearNum read _holder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChallengeReward : MonoBehaviour
{

	public enum TabType : byte
	{
		RankingReward = 0,
		ClearReward = 1,
	}

	[SerializeField, Tooltip("背景画像")]
	Image bg;

	[SerializeField]
	Button rankingRewardButton;
	[SerializeField]
	Button clearRewardButton;
	[SerializeField]
	GameObject rewardsViewport;
	[SerializeField]
	Transform rewardContents;
	[SerializeField]
	Text noRewardsText;
	[SerializeField]
	ChallengeRewardScrollItem rewardScrollItemPrefab;

	public Action<string,int> RewardItemSelected;
	
	ChallengeDataHolder _holder;

	public TabType CurrentTab { get; private set; }

	/// <summary>
	/// A null list is replaced with an empty one, so the update methods show their "no rewards"
	/// message instead of failing.
	/// </summary>
	List<RankingRewardsCHL1110> rankingRewards
	{
		get { return _holder.RankingRewards ?? new List<RankingRewardsCHL1110>(); }
	}

	List<ClearNumRewardsCHL1110> clearNumRewards
	{
		get { return _holder.ClearNumRewards ?? new List<ClearNumRewardsCHL1110>(); }
	}

	int advanceClearNum
	{
		get { return _holder.AdvanceClearNum;}
	}


	public void Initialize(TabType tab, ChallengeDataHolder data)
	{
		_holder = data;
		
		bg.sprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "challenge_bg_01");
		switch (tab)
		{
		case TabType.RankingReward:
		// Any tab value that is not ClearReward falls through to the ranking list.
		default:
			UpdateRankingRewardList(rankingRewards);
			break;
		case TabType.ClearReward:
			UpdateClearRewardList(clearNumRewards);
			break;
		}
	}

	void UpdateRankingRewardList(List<RankingRewardsCHL1110> rankingRewards)
	{
		SetCurrentTab(TabType.RankingReward);
		ClearScrollItems();

		if (rankingRewards != null && rankingRewards.Count > 0)
		{
			rewardsViewport.SetActive(true);
			foreach (var reward in rankingRewards)
			{
				var scrollItem = Instantiate(rewardScrollItemPrefab);
				scrollItem.gameObject.SetActive(true);
				scrollItem.transform.SetParent(rewardContents);
				scrollItem.transform.localPosition = Vector3.zero;
				scrollItem.transform.localScale = Vector3.one;
				// upper is printed first. For example, upper 4 and lower 10 give "4位 ~ 10位", while
				// equal bounds of 1 give "1位".
				var header = string.Format((reward.lower == reward.upper) ? "{0}位" : "{0}位 ~ {1}位", reward.upper, reward.lower);
				// Ranking reward rows are never checked.
				scrollItem.Initialize(header, reward.reward, false);
				// The handler is attached after Initialize. This works because the row's click
				// closures read ItemClicked at click time.
				scrollItem.ItemClicked += OnRewardItemClicked;
			}
			noRewardsText.gameObject.SetActive(false);
		}
		else
		{
			rewardsViewport.SetActive(false);
			noRewardsText.gameObject.SetActive(true);
			noRewardsText.text = "ランキング報酬はありません。";
		}
	}

	void UpdateClearRewardList(List<ClearNumRewardsCHL1110> clearNumRewards)
	{
		SetCurrentTab(TabType.ClearReward);
		ClearScrollItems();

		if (clearNumRewards != null && clearNumRewards.Count > 0)
		{
			rewardsViewport.SetActive(true);
			foreach (var reward in clearNumRewards)
			{
				var scrollItem = Instantiate(rewardScrollItemPrefab);
				scrollItem.gameObject.SetActive(true);
				scrollItem.transform.SetParent(rewardContents);
				scrollItem.transform.localPosition = Vector3.zero;
				scrollItem.transform.localScale = Vector3.one;
				var header = string.Format("{0}階層 クリア報酬", reward.clear_num);
				// A tier is checked once advanceClearNum reaches it. For example, advanceClearNum
				// 5 checks clear_num 3 and 5 but not 10.
				var check = advanceClearNum >= reward.clear_num;
				scrollItem.Initialize(header, reward.reward, check);
				scrollItem.ItemClicked += OnRewardItemClicked;
			}
			noRewardsText.gameObject.SetActive(false);
		}
		else
		{
			rewardsViewport.SetActive(false);
			noRewardsText.gameObject.SetActive(true);
			noRewardsText.text = "クリア報酬はありません。";
		}
	}

	void ClearScrollItems()
	{
		// Unity's Destroy takes effect at the end of the frame, so the old rows are still present
		// under rewardContents while the new ones are added.
		foreach (Transform child in rewardContents)
		{
			Destroy(child.gameObject);
		}
	}

	void SetCurrentTab(TabType tab)
	{
		CurrentTab = tab;

		// The active tab's button is made non-interactable so it cannot be selected again.
		switch (tab)
		{
		case TabType.RankingReward:
			rankingRewardButton.interactable = false;
			clearRewardButton.interactable = true;
			break;
		case TabType.ClearReward:
			rankingRewardButton.interactable = true;
			clearRewardButton.interactable = false;
			break;
		}
	}

	void OnRewardItemClicked(RewardCHL1110 reward)
	{
		if (RewardItemSelected != null)
		{
			RewardItemSelected(reward.type, reward.id);
		}
	}

	public void OnRankingRewardTabClicked()
	{
		UpdateRankingRewardList(rankingRewards);
	}

	public void OnClearRewardTabClicked()
	{
		UpdateClearRewardList(clearNumRewards);
	}

}
