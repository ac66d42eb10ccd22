using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static partial class MainScene
	{
		// ArenaSceneManager's displays in DisplayType order, and its popups in the order GetPopupListNumber counts them
		static readonly Type[] ArcadeDisplays =
		{
			typeof(ArcadeVer2Top), typeof(ArcadeVer2Ranking), typeof(ArcadeVer2Reward), typeof(ArcadeVer2Matching), typeof(ArcadeVer2Opponent),
			typeof(ArcadeVer2Result), typeof(ArcadeVer2ResultReward), typeof(ArcadeVer2RoomSelect), typeof(ArcadeVer2RoomIDInput), typeof(ArcadeVer2Room),
		};
		// The row templates (prefabScrollItem, prefabScrollItemChild) of the displays and popups that list rows, by the owner's type
		static readonly Type[,] ArcadeRows =
		{
			{ typeof(ArcadeVer2Ranking), typeof(ArcadeVer2RankingScrollItem), null },
			{ typeof(ArcadeVer2Reward), typeof(ArcadeVer2RewardScrollItem), typeof(ArcadeVer2RewardScrollItemChild) },
			{ typeof(ArcadeVer2ResultReward), typeof(ArcadeVer2ResultRewardScrollItem), typeof(ArcadeVer2ResultRewardScrollItemChild) },
			{ typeof(ArcadeVer2MessagePopup), typeof(ArcadeVer2MessagePopupScrollItem), null },
			{ typeof(ArcadeVer2DeckSelectPopup), typeof(ArcadeVer2DeckSelectPopupScrollItem), null },
			{ typeof(ArcadeVer2ReplaySelectPopup), typeof(ArcadeVer2ReplaySelectPopupScrollItem), null },
		};
		// Grade sprites run 1 to 11 (LEGEND); spriteItem is read up to the L trophy at 9.
		const int ArcadeGrades = 11;
		static readonly Type[] ArcadePopups =
		{
			typeof(ArcadeVer2CommonUsePopupAtOneButton), typeof(ArcadeVer2CommonUsePopupAtTwoButton), typeof(ArcadeVer2MessagePopup),
			typeof(ArcadeVer2DeckSelectPopup), typeof(ArcadeVer2ReplaySelectPopup),
		};

		/// <summary>The ARCADE scene prefab: its ten displays (hidden until shown), the deck choices they hold, its popups and the profile dialog.</summary>
		static void BuildArcade(SceneController controller)
		{
			var arena = Prefab(controller, "ArcadeScene").GetComponent<ArenaSceneManager>();
			var displays = ArcadeDisplays.Select(type => Child(arena.transform, type.Name)).ToList();
			for (int i = 0; i < displays.Count; i++)
			{
				displays[i].AddComponent(ArcadeDisplays[i]);
				displays[i].SetActive(false);
			}
			Set(arena, "displayObjectList", displays);
			foreach (GameObject display in displays)
			{
				ArcadeParts(display.GetComponent(ArcadeDisplays[displays.IndexOf(display)]));
			}
			DeckChoice(displays[0].GetComponent<ArcadeVer2Top>().deckSelectModule);
			DeckChoice(displays[9].GetComponent<ArcadeVer2Room>().deckSelectModule);
			var popups = ArcadePopups.Select(type => Dialog(StandIn.Engine.Template(type.Name, type), "Modal BG", "Modal Main").parent.gameObject).ToList();
			Set(arena, "popupObjectList", popups);
			for (int i = 0; i < popups.Count; i++)
			{
				ArcadeParts(popups[i].GetComponent(ArcadePopups[i]));
			}
			FillLists(arena, ArcadeGrades);
			CardImage(arena, "cardImageUi");
			// A replay's controls on the battle's canvas (BattleMode.REPLAY): stop with its quit button, and speed.
			BattleUICanvas canvas = Prefab(controller, "BattleScene").GetComponent<BattleMain>().BattleUICanvas;
			Prefab(canvas, "replayStopObject").AddComponent<BattleReplayStopUI>();
			Prefab(canvas, "replaySpeedObject").AddComponent<BattleReplaySpeedUI>();
			// A replay's player profile is the main page's profile dialog.
			Put(arena, "profileModal", Held<GameObject>(Held<ProfileButton>(Prefab(controller, "MainPageScene").GetComponent<MainPage>(), "m_profileButton"), "profileModal"));
		}

		// A display's or popup's row templates with their components, and its sprite arrays, one sprite a grade.
		static void ArcadeParts(Component part)
		{
			for (int i = 0; i < ArcadeRows.GetLength(0); i++)
			{
				if (ArcadeRows[i, 0] == part.GetType())
				{
					ArcadeParts(Held<GameObject>(part, "prefabScrollItem").AddComponent(ArcadeRows[i, 1]));
					if (ArcadeRows[i, 2] != null)
					{
						ArcadeParts(Held<GameObject>(part, "prefabScrollItemChild").AddComponent(ArcadeRows[i, 2]));
					}
				}
			}
			foreach (System.Reflection.FieldInfo field in part.GetType().GetFields(Private).Where(f => f.FieldType == typeof(Sprite[])))
			{
				FillArray(part, field.Name, ArcadeGrades);
			}
		}

		// A DeckSelectModule object: its four deck slots.
		static void DeckChoice(GameObject module)
		{
			var decks = module.AddComponent<DeckSelectModule>();
			for (int i = 0; i < 4; i++)
			{
				GameObject slot = Child(module.transform, "deckDataObjectList" + i);
				slot.AddComponent<DeckSelectModuleItem>();
				Held<List<GameObject>>(decks, "deckDataObjectList").Add(slot);
			}
		}
	}
}
