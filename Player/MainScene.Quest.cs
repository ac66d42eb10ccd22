using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>What the QUEST and STORYPLAYBACK scene files hold: the map, episode and side-story templates, and the deck choice, result and popup prefabs.</summary>
	public static partial class MainScene
	{
		static void BuildQuest(SceneController controller)
		{
			var quest = Prefab(controller, "QuestScene").GetComponent<QuestMainController>();
			// The map's page and spot-icon prefabs; the scene's own parts point at its controller.
			quest.Maproot.Questmaincontroller = quest;
			quest.Subepisode.Questmaincontroller = quest;
			Component page = Template(quest.Maproot, "mapParts", typeof(MapParts));
			Put(page, "Questmaincontroller", null);
			Put(Template(page, "Mapicon", typeof(MapIcon)), "Questmaincontroller", null);
			// The spot's episode rows find the scene object "Quest" themselves (EpisodeNode.Awake).
			Component row = Template(Held<object>(quest.Storycheck.AddComponent<StoryCheck>(), "Episodeselect"), "Episodenode", typeof(EpisodeNode));
			Put(row, "Questmaincontroller", null);
			Put(row, "DetailModal", BattleDetail());
			// The side-story rows and their text popup.
			Put(Template(quest.Subepisode, "subEpisodeLstItemBase", typeof(SubEpisodeButton)), "Subepisode", null);
			Put(quest.Subepisode, "subEpisodePopUpBase", Popup("subEpisodePopUpBase", typeof(SubEpisodePopup), "Modal BG", "Modal Main", "Btn Close"));
			foreach (GameObject hidden in new[] { quest.Storycheck, quest.ChallengeSelect, quest.ChallengeQuestSelect, quest.Subepisode.gameObject })
			{
				hidden.SetActive(false);
			}

			PlayStyle(Held<object>(quest, "playStyleSelectPrefab"));
			Result(Held<object>(quest, "battleResultPrefab2"));

			// The story's text line is an object of its scene, copied once a line.
			var story = Prefab(controller, "StoryPlayBackScene").GetComponent<StoryMain>();
			SetChild(story, "textPrefab", story.transform, typeof(Text)).SetActive(false);
		}

		/// <summary>A PlayStyleSelect prefab (the deck choice before a battle): four deck slots, the quest detail and the no-LP popup.</summary>
		static void PlayStyle(object select)
		{
			var decks = Held<Component>(select, "Deckselectmodule");
			for (int i = 0; i < 4; i++)
			{
				GameObject slot = Child(decks.transform, "deckDataObjectList" + i);
				slot.AddComponent<DeckSelectModuleItem>();
				Held<System.Collections.Generic.List<GameObject>>(decks, "deckDataObjectList").Add(slot);
			}
			Put(select, "DetailModal", BattleDetail());
			Put(select, "noLpAlertPopUpObj", Popup("noLpAlertPopUpObj", typeof(NoLpAlertPopUp), "NoLpAlertPopUp", "Bg", null));
		}

		/// <summary>A BattleResult2 prefab: three record slots, the reward item it copies, the level-up and surprise-gacha popups (its button to the gacha).</summary>
		static void Result(object result)
		{
			FillArrays((Component)result, 3);
			Held<Component>(result, "rewardItemPrototype").gameObject.SetActive(false);
			Put(result, "LevelUpModal", Popup("LevelUpModal", typeof(LevelUp), null, "BG", "CloseBtn"));
			GameObject surprise = Put(result, "surpriseGachaPopup", Popup("surpriseGachaPopup", typeof(SurpriseGachaPopup), "Modal BG", "Modal Main", "CloseButton"));
			UnityEditor.Events.UnityEventTools.AddPersistentListener(Button(Child(surprise.transform, "GachaButton")).GetComponent<Button>().onClick, surprise.GetComponent<SurpriseGachaPopup>().OnGachaPage);
		}

		// The quest detail popup (EpisodeNode's and PlayStyleSelect's DetailModal): three record rows.
		static GameObject BattleDetail()
		{
			GameObject detail = Popup("DetailModal", null, "Modal BG", "QuestBattleDetailMain", "CloseButton");
			FillArrays(Child(detail.transform.Find("QuestBattleDetailMain"), "QuestBatlleDetail").AddComponent<QuestBatlleDetail>(), 3);
			return detail;
		}

		// A popup prefab: its component on the root, a background button and window named as ModalWindow looks them up, a close button.
		static GameObject Popup(string name, Type component, string background, string window, string close)
		{
			GameObject popup = StandIn.Engine.Template(name);
			if (background != null)
			{
				Button(Child(popup.transform, background));
			}
			Child(popup.transform, window);
			if (close != null)
			{
				Button(Child(popup.transform, close));
			}
			if (component != null)
			{
				popup.AddComponent(component);
			}
			return popup;
		}

		// Puts a prefab template holding these components in place of what a GameObject or component field holds; returns its first component.
		static Component Template(object owner, string field, params Type[] components)
		{
			return Put(owner, field, StandIn.Engine.Template(field, components)).GetComponent(components[0]);
		}

		// Destroys the placeholder a GameObject or component field holds and sets the object (or its component of the field's type) in its place.
		static GameObject Put(object owner, string field, GameObject replacement)
		{
			object old = Held<object>(owner, field);
			if (old != null)
			{
				UnityEngine.Object.DestroyImmediate(old is Component ? ((Component)old).gameObject : (GameObject)old);
			}
			FieldInfo info = owner.GetType().GetField(field, Fields);
			info.SetValue(owner, replacement == null || info.FieldType == typeof(GameObject) ? (object)replacement : replacement.GetComponent(info.FieldType));
			return replacement;
		}

		// Fills the component's arrays of UI parts to `count` placeholders each, as the prefab held them.
		static void FillArrays(Component component, int count)
		{
			foreach (FieldInfo field in component.GetType().GetFields(Fields))
			{
				Type element = field.FieldType.GetElementType();
				if (!field.FieldType.IsArray || !typeof(Component).IsAssignableFrom(element))
				{
					continue;
				}
				Array slots = Array.CreateInstance(element, count);
				for (int i = 0; i < count; i++)
				{
					slots.SetValue(Child(component.transform, field.Name + i).AddComponent(element), i);
				}
				field.SetValue(component, slots);
			}
		}
	}
}
