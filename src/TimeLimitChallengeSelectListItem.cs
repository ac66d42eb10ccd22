/*
 * Time-limit challenge row that adds the best defeat count to the base row's name, close time and
 * banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeLimitChallengeSelectListItem : ChallengeSelectListItem
{
	[SerializeField]
	private Text bestDefeatedCountText;

	public override void Initialize(ChallengeDataHolder data)
	{
		base.Initialize(data);

		if (bestDefeatedCountText) {
			bestDefeatedCountText.text = data.BestDefeatedCount.ToString();
		}
	}
}
