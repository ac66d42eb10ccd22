/*
 * Builds every map page up to the player's progress and decides which page to show. CreateMapData
 * clears the old pages and the controller's page dictionary, then creates one inactive MapParts
 * per page. It then sizes and offsets Content for the chosen page and reports that page through
 * the callback. MapContentSizeSet and MapContentPositionSet can also be called on their own to
 * switch pages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapRoot : MonoBehaviour
{
	public QuestMainController Questmaincontroller;

	[SerializeField]
	private MapParts mapParts;

	[SerializeField]
	private GameObject Content;

	private List<MapParts> mapPartsList = new List<MapParts>();

	public Vector3 ContentPosition => Content.transform.position;

	public void CreateMapData(System.Action<int> endCallBack, int NowPageID = -1)
	{
		DeleteMapData();
		mapPartsList.Clear();
		mapPartsList = new List<MapParts>();
		Questmaincontroller.GetPageMapDataDic.Clear();
		// qstID is the next quest to clear on the active difficulty; for example, ClearQuestID 10
		// gives 11.
		int qstID = 0;
		if (SingletonMonoBehaviour<UserData>.Instance.IsHard)
		{
			qstID = SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard + 1;
		}
		else
		{
			qstID = SingletonMonoBehaviour<UserData>.Instance.ClearQuestID + 1;
		}
		List<QuestData> qstDataLst = GetQstDataLst(qstID);
		// If no quest reaches qstID, the list is rebuilt one lower. If it is still empty, the
		// method returns without invoking endCallBack.
		if (qstDataLst.Count <= 0)
		{
			qstDataLst = GetQstDataLst(qstID - 1);
		}
		if (qstDataLst.Count <= 0)
		{
			return;
		}
		// The last collected quest is the furthest reachable one, so its PAGE_ID is the highest
		// page built.
		QuestData questData = qstDataLst[qstDataLst.Count - 1];
		int pAGE_ID = questData.PAGE_ID;
		for (int i = 1; i <= pAGE_ID; i++)
		{
			QuestData qstData = qstDataLst.FindLast((QuestData data) => data.PAGE_ID == i && data.QUEST_ID <= qstID);
			if (qstData != null)
			{
				RectTransform rectTransform = Object.Instantiate(mapParts.transform) as RectTransform;
				rectTransform.SetParent(Content.transform, false);
				MapParts component = rectTransform.GetComponent<MapParts>();
				component.Questmaincontroller = Questmaincontroller;
				component.Init(qstData, this, questData);
				component.gameObject.SetActive(false);
				rectTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				mapPartsList.Add(component);
			}
		}
		Content.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
		// A value of -1 selects the highest page, and a request beyond it is clamped to that page.
		// When -1 was passed, the callback still receives -1.
		if (NowPageID == -1)
		{
			MapContentSizeSet(pAGE_ID);
			MapContentPositionSet(pAGE_ID);
		}
		else if (pAGE_ID >= NowPageID)
		{
			MapContentSizeSet(NowPageID);
			MapContentPositionSet(NowPageID);
		}
		else
		{
			NowPageID = pAGE_ID;
			MapContentSizeSet(pAGE_ID);
			MapContentPositionSet(pAGE_ID);
		}
		endCallBack?.Invoke(NowPageID);
	}

	public void MapContentSizeSet(int somePageNum)
	{
		// Expects mapPartsList to hold page N at index N - 1, which holds when every page from 1
		// upward has a quest.
		Content.GetComponent<RectTransform>().sizeDelta = mapPartsList[somePageNum - 1].MapGraphic.GetComponent<RectTransform>().sizeDelta;
	}

	public void MapContentPositionSet(int somePageNum)
	{
		Vector3 vector = default(Vector3);
		vector = new Vector3(0f, 0f, 0f);
		QuestData latestQuest = getLatestQuest(somePageNum);
		if (latestQuest != null)
		{
			MapData value = null;
			if (MAPSTATUS.MapDic.TryGetValue(latestQuest.SYMBOL_ID, out value) && value != null)
			{
				// Negating the latest quest's map coordinates moves Content so that point lands on
				// its origin. With no quest or no map entry, Content stays at zero.
				vector = new Vector3(-value.MAP_X, -value.MAP_Y, 0f);
			}
		}
		Content.GetComponent<RectTransform>().localPosition = vector;
	}

	private List<QuestData> GetQstDataLst(int qstID)
	{
		List<QuestData> list = new List<QuestData>();
		// Collects quests in enumeration order until the first one whose QUEST_ID exceeds qstID.
		foreach (QuestData value in QUESTSTATUS.QuestDic.Values)
		{
			if (value.QUEST_ID > qstID)
			{
				break;
			}
			list.Add(value);
		}
		return list;
	}

	private void DeleteMapData()
	{
		foreach (Transform item in Content.transform)
		{
			Object.Destroy(item.gameObject);
		}
	}

	private QuestData getLatestQuest(int pageID)
	{
		int num = (!SingletonMonoBehaviour<UserData>.Instance.IsHard) ? (SingletonMonoBehaviour<UserData>.Instance.ClearQuestID + 1) : (SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard + 1);
		QuestData questData = null;
		foreach (QuestData value in QUESTSTATUS.QuestDic.Values)
		{
			// Keeps the highest QUEST_ID on the page that does not exceed the next-to-clear ID,
			// scanning every quest whatever its order.
			if (value.PAGE_ID == pageID && value.QUEST_ID <= num && (questData == null || value.QUEST_ID > questData.QUEST_ID))
			{
				questData = value;
			}
		}
		return questData;
	}
}
