/*
 * Extends the challenge panel with a summary, a close time, a record clear count and a reward card
 * image. Each of these is filled only when its field is assigned. The reward card click passes the
 * holder set by the base Initialize to RewardCardSelected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleRecordChallengeQuestSelect : ChallengeQuestSelect2
{
		[SerializeField] private Text summary = null;			// 概要説明
		[SerializeField] private Text closeTime = null;		// 終了日時
		[SerializeField] private Text battleRecordClearCount = null;
		[SerializeField] private Image rewardCard = null;

		public Action<ChallengeDataHolder> RewardCardSelected;

		public override void Initialize(ChallengeDataHolder data)
		{
				base.Initialize(data);

				if(summary)
				{
						summary.text = data.Explain;
				}

				if (closeTime)
				{
						// Shows CloseTime as the raw string, unlike the base class, which parses
						// it into month, day and time.
						closeTime.text = string.Format("開催期間\n{0} まで", data.CloseTime);
				}

				if (battleRecordClearCount)
				{
						battleRecordClearCount.text = data.RecordClearNum.ToString();
				}

				if( rewardCard )
				{
						rewardCard.sprite = SingletonMonoBehaviour<ItemDataManager>.Instance.GetCardImage(data.RewardCardId);
				}
		}

		public void OnRewardCardClicked()
		{
				if (RewardCardSelected != null)
				{
						this.RewardCardSelected(this.holder);
				}
		}
}
