/*
 * Detail view for a collection challenge. On top of the base setup it shows the description and
 * the collected item count. Its shop button stores direct-transition value 7 in the user data and
 * then moves to the shop scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionChallengeQuestSelect : ChallengeQuestSelect2
{
	[SerializeField]
	private Text summary;
	[SerializeField]
	private Text itemName;
	[SerializeField]
	private Text itemCount;

	public override void Initialize(ChallengeDataHolder data)
	{
		base.Initialize(data);

		if (summary) {
			summary.text = data.Explain;
		}

		if (itemName) {
		}

		if (itemCount) {
			itemCount.text = data.CollectionItemCount.ToString();
		}
	}

	public void OnShopButton()
	{
		var data = SingletonMonoBehaviour<UserData>.Instance;
		data.mMenuDirectTransition = 7;

		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.SHOP);
	}
}
