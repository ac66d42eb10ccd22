/*
 * List row for a collection challenge that adds the collected item count to the base row's name,
 * close time and banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionChallengeSelectListItem : ChallengeSelectListItem
{
	[SerializeField]
	private Text itemCountText;

	public override void Initialize(ChallengeDataHolder data)
	{
		base.Initialize(data);
		if (itemCountText) {
			itemCountText.text = data.CollectionItemCount.ToString();
		}
	}
}
