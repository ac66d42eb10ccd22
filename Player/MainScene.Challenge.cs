using System;
using System.Reflection;
using UnityEditor.Events;
using UnityEngine;

namespace Player
{
	/// <summary>What the CHALLENGE scene file holds: the list's row templates, each quest page's row, the ranking and reward rows, its popups, the deck choice and result prefabs.</summary>
	public static partial class MainScene
	{
		// ChallengeSelect2's row templates, one for the main quest and one a challenge type
		static readonly string[] ChallengeRows =
		{
			"mainQuestItem", "collectionChallengeListItem", "rankingChallengeListItem", "battleRecordChallengeListItem", "timeLimitChallengeListItem", "normalChallengeListItem",
		};

		// ChallengeSceneManager's quest page of each challenge type
		static readonly string[] ChallengePages =
		{
			"collectionChallengeQuestSelect", "rankingChallengeQuestSelect", "battleRecordChallengeQuestSelect", "timeLimitChallengeQuestSelect", "normalChallengeQuestSelect",
		};

		static void ShapeChallenge(SceneController controller)
		{
			var scene = Prefab(controller, "ChallengeScene").GetComponent<ChallengeSceneManager>();
			var list = Held<ChallengeSelect2>(scene, "challengeSelect");
			foreach (string row in ChallengeRows)
			{
				Template(list, row, Held<Component>(list, row).GetType());
			}
			// A page's quest row (a field of the pages' base class) is the quest map's episode row: its detail popup, and no quest map.
			FieldInfo field = typeof(ChallengeQuestSelect2).GetField("questNode", Private);
			foreach (string page in ChallengePages)
			{
				var select = Held<ChallengeQuestSelect2>(scene, page);
				UnityEngine.Object.DestroyImmediate(((Component)field.GetValue(select)).gameObject);
				var node = StandIn.Engine.Template("questNode", typeof(ChallengeQuestNode)).GetComponent<ChallengeQuestNode>();
				field.SetValue(select, node);
				Put(node, "Questmaincontroller", null);
				Put(node, "DetailModal", BattleDetail());
			}
			// The ranking's row slides in as a canvas group; the reward list's row holds its reward items.
			var ranking = Template(Held<object>(scene, "challengeRanking"), "scrollItemPrefab", typeof(ChallengeRankingScrollItem));
			var slide = Held<SlideInAnimation>(ranking, "slideInAnimation");
			Set(slide, "canvasGroup", slide.gameObject.AddComponent<CanvasGroup>());
			// Its page buttons call its handlers, as the prefab wired them (a disabled one takes no tap).
			var board = Held<ChallengeRanking>(scene, "challengeRanking");
			UnityEventTools.AddPersistentListener(Held<UnityEngine.UI.Button>(board, "previousPageButton").onClick, board.OnPreviousPageClicked);
			UnityEventTools.AddPersistentListener(Held<UnityEngine.UI.Button>(board, "nextPageButton").onClick, board.OnNextPageClicked);
			Template(Template(Held<object>(scene, "challengeReward"), "rewardScrollItemPrefab", typeof(ChallengeRewardScrollItem)), "rewardItemPrefab", typeof(ChallengeRewardItem));
			Set(scene, "emblemIcons", new[] { Resources.Load<Sprite>("image/emblem1"), Resources.Load<Sprite>("image/emblem2"), Resources.Load<Sprite>("image/emblem3") });

			// The rules popup is the menu's, the mission window the main page's, the card detail the card collection's.
			Put(scene, "detailModal", Prefab(Prefab(controller, "MenuScene").GetComponent<MenuSceneManager2>(), "RuleMenuModal"));
			Put(scene, "missionModal", Prefab(Held<MissionButton>(Prefab(controller, "MainPageScene").GetComponent<MainPage>(), "m_missionButton"), "MissonPopUp"));
			var cards = Prefab(controller, "CardManagementScene").GetComponent<CardCollectionSceneManager>();
			Put(scene, "cardDetailModal", Held<System.Collections.Generic.List<GameObject>>(cards, "popupObjectList")[Array.IndexOf(CardCollectionPopups, typeof(CardDetailModal))]);
			PlayStyle(Held<object>(scene, "playStyleSelectPrefab"));
			Result(Held<object>(scene, "battleResultPrefab2"));
		}
	}
}
