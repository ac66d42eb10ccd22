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
			DeckChoice(displays[0].GetComponent<ArcadeVer2Top>().deckSelectModule);
			DeckChoice(displays[9].GetComponent<ArcadeVer2Room>().deckSelectModule);
			Set(arena, "popupObjectList", ArcadePopups.Select(type => Dialog(StandIn.Engine.Template(type.Name, type), "Modal BG", "Modal Main").parent.gameObject).ToList());
			Set(arena, "spriteGrade", Enumerable.Range(1, 11).Select(grade => Resources.Load<Sprite>("image/grade" + grade)).ToList());
			CardImage(arena, "cardImageUi");
			// A replay's player profile is the main page's profile dialog.
			Put(arena, "profileModal", Held<GameObject>(Held<ProfileButton>(Prefab(controller, "MainPageScene").GetComponent<MainPage>(), "m_profileButton"), "profileModal"));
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
