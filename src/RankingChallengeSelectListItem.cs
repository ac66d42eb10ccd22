/*
 * Ranking challenge row that adds the player's rank to the base row and shows a dash when the rank
 * is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingChallengeSelectListItem : ChallengeSelectListItem
{
	[SerializeField]
	private Text rankingText;

	public override void Initialize(ChallengeDataHolder data)
	{
		base.Initialize(data);

		if (rankingText) {
			if (data.Ranking > 0) {
				rankingText.text = data.Ranking.ToString();
			} else {
				rankingText.text = "― ";
			}
		}
	}
}
