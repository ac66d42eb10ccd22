/*
 * Builds the quest list for one challenge. It clears the old rows, sets the back-button type and
 * header, and shows the title. It then sorts the given quests and instantiates one QuestNode per
 * quest under Content, passing each the shared controller.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

//--------------------------------------------------
//チャレンジクエストのリスト処理
//--------------------------------------------------

public class ChallengeQuestSelect : MonoBehaviour {
	[SerializeField]
	private Text Title;

	[SerializeField]RectTransform	QuestNode;
	[SerializeField]RectTransform	Content;
	public QuestMainController Questmaincontroller;

	public void Initialize(List<ChallengeQuestData> Challengequestdata, string title)
	{
		/** 初期化 **/
		ContentClear();
		Questmaincontroller.SetBackBtnType(BackBtnType.ChallengeQuestLst);

		// ヘッダ情報登録
		SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);

		Title.text = title;

		/** ソート　IDでソート **/
		Challengequestdata.Sort((a,b) => (b.QUEST_ID - a.QUEST_ID) );

		/** 回す **/
		for (int i = 0; i < Challengequestdata.Count; i++)
		{
			RectTransform obj = Instantiate(QuestNode);
			obj.SetParent (Content, false);
			var quest_node = obj.GetComponent<QuestNode>();
			quest_node.Questmaincontroller = Questmaincontroller;
			quest_node.Init(Challengequestdata[i]);
		}
	}

	/// <summary>
	/// 全消去
	/// </summary>
	void ContentClear()
	{
		// Destroy is deferred to the end of the frame, so the old rows are still children while
		// the new ones are added.
		foreach (RectTransform item in Content.transform) {
			Destroy (item.gameObject);
		}
	}
}
