/*
 * Fills one quest row in the episode list and routes clicks from it. Init picks a story layout or
 * a battle layout from the difficulty data. It then sets flagComplete to -1 (not reached), 0
 * (reached, but some battle record has status 0) or 1 (reached, with no record at status 0).
 * OnPointerClick later either requests the story directly or opens the play style panel and hands
 * flagComplete along, so Init must run before any click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EpisodeNode : MonoBehaviour, IPointerClickHandler
{
	public GameObject Battle;

	public GameObject Story;

	public GameObject ClearQuest;

	public GameObject ClearStory;

	public Text EpisodeNum;

	public Text EpisodeText;

	public Text LPText;

	public GameObject DetailButton;

	public QuestData Questdata;

	public QuestDifficulityData Questdifficulitydata;

	public ChallengeQuestData Challengequestdata;

	public QuestMainController Questmaincontroller;

	public GameObject DetailModal;

	public int flagComplete;

	private void Awake()
	{
		// Falls back to the scene object named Quest only when no controller was assigned in the
		// inspector. Init and the click handlers use the controller without any null check.
		if (!(Questmaincontroller != null))
		{
			GameObject gameObject = GameObject.Find("Quest");
			if (gameObject != null)
			{
				Questmaincontroller = gameObject.GetComponent<QuestMainController>();
			}
		}
	}

	public virtual void Init(QuestData qstData, QuestDifficulityData qstDiffData, QuestMainController controller)
	{
		ClearQuest.SetActive(false);
		ClearStory.SetActive(false);
		// This is the next quest to clear on the active difficulty. With ClearQuestID 5, num is 6,
		// so quests up to 5 count as reached and quest 6 does not.
		int num = (!SingletonMonoBehaviour<UserData>.Instance.IsHard) ? (SingletonMonoBehaviour<UserData>.Instance.ClearQuestID + 1) : (SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard + 1);
		EpisodeText.text = qstData.NAME;
		Questdata = qstData;
		Questdifficulitydata = qstDiffData;
		if (qstDiffData.STORY != 0)
		{
			Battle.SetActive(false);
			Story.SetActive(true);
			DetailButton.SetActive(false);
			LPText.gameObject.SetActive(false);
			if (qstData.QUEST_ID < num)
			{
				ClearQuest.SetActive(true);
			}
		}
		else
		{
			Battle.SetActive(true);
			Story.SetActive(false);
			DetailButton.SetActive(true);
			LPText.text = $"消費LP：{qstDiffData.COST}";
			if (qstData.QUEST_ID < num)
			{
				// Battle records are filtered by difficulty as 1 for hard and 0 for normal,
				// matching the same IsHard flag that chose num.
				int diffID = SingletonMonoBehaviour<UserData>.Instance.IsHard ? 1 : 0;
				List<BattleRecordList> list = Questmaincontroller.Battlerecordlist.FindAll((BattleRecordList data) => data.quest_id == Questdata.QUEST_ID && data.difficulty_id == diffID);
				List<bool> list2 = new List<bool>();
				for (int i = 0; i < list.Count; i++)
				{
					list2.Add(list[i].status != 0);
				}
				// A quest with no matching records leaves list3 empty, so it counts as fully
				// complete.
				List<bool> list3 = list2.FindAll((bool flag) => !flag);
				if (list3.Count == 0)
				{
					flagComplete = 1;
					ClearQuest.SetActive(true);
				}
				else
				{
					flagComplete = 0;
					ClearStory.SetActive(true);
				}
			}
			else
			{
				flagComplete = -1;
			}
		}
	}

	public virtual void OnClickDetailButton()
	{
		GameObject gameObject = ModalWindow.ModalObject(DetailModal, "Modal BG", "QuestBattleDetailMain", "CloseButton", null);
		QuestBatlleDetail componentInChildren = gameObject.GetComponentInChildren<QuestBatlleDetail>();
		// Whether the challenge selection panel is active decides which detail overload runs, so
		// in that mode Challengequestdata must already have been set by QuestNode.Init.
		if (Questmaincontroller.ChallengeQuestSelect.activeSelf)
		{
			componentInChildren.Init(Challengequestdata, Questmaincontroller.Battlerecordlistchallenge);
		}
		else
		{
			componentInChildren.Init(Questdifficulitydata, Questdata.QUEST_ID, Questmaincontroller.Battlerecordlist);
		}
	}

	public virtual void OnPointerClick(PointerEventData data)
	{
		// A nonzero STORY sends the story request straight away. Otherwise the controller
		// transitions first and, inside its callback, sets the back button, shows the play style
		// panel and initialises it.
		if (Questdifficulitydata.STORY > 0)
		{
			Questmaincontroller.ConnectQst1210(SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID, Questdata.QUEST_ID, SelectQuestMode.Story, Questdifficulitydata.STORY);
		}
		else
		{
			Questmaincontroller.Transition(delegate
			{
				Questmaincontroller.SetBackBtnType(BackBtnType.QuestChalenge);
				Questmaincontroller.Playstyleselect.SetActive(true);
				PlayStyleSelect component = Questmaincontroller.Playstyleselect.GetComponent<PlayStyleSelect>();
				component.Init(Questmaincontroller, flagComplete, Questdata, Questdifficulitydata);
			});
		}
	}
}
