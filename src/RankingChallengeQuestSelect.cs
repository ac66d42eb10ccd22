/*
 * Detail view for a ranking challenge. It adds the description, current rank, total points and an
 * event-item icon to the base setup. Its reward, ranking and mission buttons each raise their own
 * action with the stored holder.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RankingChallengeQuestSelect : ChallengeQuestSelect2
{
	[SerializeField, Tooltip("概要")]
	private Text summary;
	[SerializeField, Tooltip("ランキング")]
	private Text ranking;
	[SerializeField, Tooltip("累計スコア")]
	private Text totalScore;
	[SerializeField, Tooltip("")]
	private GameObject rankingItem;
	[SerializeField, Tooltip("")]
	private Image rankingItemImage;

	public Action<ChallengeDataHolder> ChallengeRewardSelected;
	public Action<ChallengeDataHolder> ChallengeRankingSelected;
	public Action<ChallengeDataHolder> MissionSelected;

	public override void Initialize(ChallengeDataHolder data)
	{
		base.Initialize(data);

		if (summary) {
			summary.text = data.Explain;
		}

		if (ranking) {
			// A rank of zero or less means the player has no rank, so a dash is shown.
			if (data.Ranking > 0) {
				ranking.text = data.Ranking.ToString();
			} else {
				ranking.text = "― ";
			}
		}

		if (totalScore) {
			totalScore.text = data.TotalPoint.ToString();
		}

		// An EventItemId of 0 skips the lookup. When no sprite results, the item group is hidden;
		// when one does, the group is shown with that sprite.
		var itemSprite = (data.EventItemId != 0) ? SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage("ITEM", data.EventItemId) : null;
		if (itemSprite) {
			if (rankingItem) {
				rankingItem.SetActive(true);
			}
			if (rankingItemImage) {
				rankingItemImage.sprite = itemSprite;
			}
		} else if (rankingItem) {
			rankingItem.SetActive(false);
		}
	}

	/// <summary>
	/// Each button handler ignores the click when its action has no listener.
	/// </summary>
	public void OnRewardButtonClicked()
	{
		if (ChallengeRewardSelected != null) ChallengeRewardSelected(holder);
	}

	public void OnRankingButtonClicked()
	{
		if (ChallengeRankingSelected != null) ChallengeRankingSelected(holder);
	}

	public void OnMissionButtonClicked()
	{
		if (MissionSelected != null) MissionSelected(holder);
	}
}
