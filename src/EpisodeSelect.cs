/*
 * Rebuilds the scrolling quest list. Init removes the old rows, creates one EpisodeNode per quest
 * from the prefab using the controller given through SetController, then scrolls back to the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class EpisodeSelect : MonoBehaviour
{
	[SerializeField]
	private RectTransform Episodenode;

	[SerializeField]
	private ScrollRect ScrollView;

	[SerializeField]
	private RectTransform content;

	private QuestMainController controller;

	public QuestMainController SetController
	{
		set
		{
			controller = value;
		}
	}

	public void Init(QuestData[] questdata, QuestDifficulityData[] questdifficulitydata)
	{
		ContentClear();
		for (int i = 0; i < questdata.Length; i++)
		{
			QuestData questData = questdata[i];
			// Both arrays are read at the same index, so questdifficulitydata must be at least as
			// long as questdata.
			QuestDifficulityData qstDiffData = questdifficulitydata[i];
			RectTransform rectTransform = Object.Instantiate(Episodenode);
			rectTransform.SetParent(content.transform, false);
			EpisodeNode component = rectTransform.GetComponent<EpisodeNode>();
			component.Init(questData, qstDiffData, controller);
		}
		ScrollView.verticalNormalizedPosition = 1f;
	}

	private void ContentClear()
	{
		foreach (Transform item in content.transform)
		{
			Object.Destroy(item.gameObject);
		}
	}
}
