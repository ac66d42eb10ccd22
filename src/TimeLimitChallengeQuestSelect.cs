/*
 * Detail view for a time-limit challenge. It adds the description, close time, and best and total
 * defeat counts to the base setup. Its mission button raises MissionSelected with the stored
 * holder, or does nothing when that action is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeLimitChallengeQuestSelect : ChallengeQuestSelect2
{
	[SerializeField]
	private Text summary;
	[SerializeField]
	private Text closeTime;
	[SerializeField]
	private Text bestDefeatedCount;
	[SerializeField]
	private Text totalDefeatedCount;

	public Action<ChallengeDataHolder> MissionSelected;

	public override void Initialize(ChallengeDataHolder data)
	{
		base.Initialize(data);

		if (summary) {
			summary.text = data.Explain;
		}

		if (closeTime) {
			// CloseTime is shown as the raw string, unlike the list row, which parses and
			// reformats it.
			closeTime.text = string.Format("開催期間\n{0} まで", data.CloseTime);
		}

		if (bestDefeatedCount) {
			bestDefeatedCount.text = data.BestDefeatedCount.ToString();
		}

		if (totalDefeatedCount) {
			totalDefeatedCount.text = data.TotalDefeatedCount.ToString();
		}
	}

	public void OnMissionButttonClicked()
	{
		if (MissionSelected != null) MissionSelected(holder);
	}
}
