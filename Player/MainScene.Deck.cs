using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>The deck list in the main page, its deck menu and popups, and the deck edit scene.</summary>
	public static partial class MainScene
	{
		// DeckEditMain's card dialogs (the card detail and what it opens, and the sort), DeckSetCard's the first three
		static readonly string[] CardDialogs = { "cardDetilModalPrefab", "cardSellModalPrefab", "cardVarietyModalPrefab", "sortModalPrefab" };
		static readonly Type[] CardDialogTypes = { typeof(CardDetailModal), typeof(CardSellModal), typeof(CardVarietyModal), typeof(SortModal) };

		static void BuildDecks(SceneController controller)
		{
			// The main page holds the list: a job scroll paging one node per hero, each with three deck slots.
			Transform page = Prefab(controller, "MainPageScene").transform;
			var decks = Child(page, "DeckUnitController2").AddComponent<DeckUnitController2>();
			var scroll = Child(decks.transform, "JobScroll").AddComponent<FixedScrollRect2>();
			GameObject content = Child(scroll.transform, "Content");
			UnityEngine.Object.DestroyImmediate(scroll.content.gameObject);
			scroll.content = (RectTransform)content.transform;
			var jobs = PutField(decks, "jobScroll", content.AddComponent<InfiniteScroll>());
			jobs.direction = InfiniteScroll.Direction.Horizontal;
			content.AddComponent<JobScrollItemController>();
			var buttons = Child(decks.transform, "JobScrollButtons").AddComponent<JobScrollButtons>();
			PutField<FixedScrollRect2>(buttons, "m_scrollRect", scroll);
			FillLists(buttons, 4);

			GameObject item = PutField(jobs, "itemPrefab", (RectTransform)StandIn.Engine.Template("JobNode", typeof(JobNode)).transform).gameObject;
			((RectTransform)item.transform).sizeDelta = new Vector2(640, 800);
			var node = item.GetComponent<JobNode>();
			PutField<DeckUnitController2>(node, "Deckunitcontroller2", null);
			node.DeckID = new int[3];
			node.Deckpanel = new DeckPanel[3];
			node.DeckName = new Text[3];
			node.LeaderGraphic = new Image[3];
			node.LeaderShadow = new Image[3];
			for (int slot = 0; slot < 3; slot++)
			{
				var panel = node.Deckpanel[slot] = Child(item.transform, "Deck" + slot).AddComponent<DeckPanel>();
				PutField<DeckUnitController2>(panel, "Deckunitcontroller2", null);
				PutField(panel, "Jobnode", node);
				panel.ThisIndex = slot;
				node.DeckName[slot] = panel.DeckName;
				node.LeaderGraphic[slot] = panel.currentImage;
				node.LeaderShadow[slot] = Child(panel.transform, "LeaderShadow").AddComponent<Image>();
			}

			// Deck edit: the deck's ten slots above the card pool's page, each area's first cell its template; its card
			// image, and the card dialogs and the sort, which are the card collection's prefabs and the deck view's cards share.
			var edit = Prefab(controller, "DeckEditScene").GetComponent<DeckEditMain>();
			CardArea(Prefab(edit, "deckBaseObject"), 150);
			CardArea(Prefab(edit, "scrollBaseObject"), -150);
			SwitchButtons(edit, "jobSwitchButton", 3);
			SwitchButtons(edit, "modeSwitchButton", 2);
			CardImage(edit, "cardImageUIPrefab");
			var cardPopups = Held<System.Collections.Generic.List<GameObject>>(Prefab(controller, "CardManagementScene").GetComponent<CardCollectionSceneManager>(), "popupObjectList");
			for (int i = 0; i < CardDialogs.Length; i++)
			{
				PutField(edit, CardDialogs[i], cardPopups[Array.IndexOf(CardCollectionPopups, CardDialogTypes[i])]);
			}

			// The deck menu: six buttons with a label each, the deck name as a button.
			var menu = DeckModal<DeckMenuModal>(decks, "DeckMenuModalPrefab");
			var list = (System.Collections.Generic.List<GameObject>)typeof(DeckMenuModal).GetField("buttonObjectList", Fields).GetValue(menu);
			for (int i = 0; i < 6; i++)
			{
				list.Add(Button(Child(menu.transform, "Button" + i)));
				Child(list[i].transform, "Label").AddComponent<Text>();
			}
			PutField(menu, "deckName", Child(Button(Child(menu.transform, "DeckNameButton")).transform, "DeckName").AddComponent<Text>());

			var confirmation = DeckModal<DeckConfirmation>(decks, "ConfirmationModalPrefab");
			var cards = new DeckSetCard[10];
			for (int i = 0; i < cards.Length; i++)
			{
				cards[i] = Child(confirmation.transform, "Card" + i).AddComponent<DeckSetCard>();
				foreach (string dialog in CardDialogs.Take(3))
				{
					PutField(cards[i], dialog, Prefab(edit, dialog));
				}
			}
			PutField(confirmation, "Decksetcard", cards);
			PutField(confirmation, "cardImagePrefab", Prefab(edit, "cardImageUIPrefab").GetComponent<CardImageUI>());

			var copy = DeckModal<CopyOriginPopup>(decks, "CopyModalPrefab");
			copy.Decknamepanel = new DeckNamePanelCopyOR[2];
			for (int i = 0; i < copy.Decknamepanel.Length; i++)
			{
				copy.Decknamepanel[i] = Child(copy.transform, "Deck" + i).AddComponent<DeckNamePanelCopyOR>();
				PutField<DeckUnitController2>(copy.Decknamepanel[i], "Deckunitcontroller2", null);
				PutField<CopyOriginPopup>(copy.Decknamepanel[i], "Copyoriginpopup", null);
			}
			DeckModal<RecipeCreatePopup>(decks, "CreateModalPrefab");
			PutField<DeckUnitController2>(DeckModal<DeckDeleteCheckPopup>(decks, "DeleteModalPrefab"), "Deckunitcontroller2", null);
			var recipe = DeckModal<RecipeInputPopup>(decks, "RecipeModalPrefab");
			PutField<DeckUnitController2>(recipe, "Deckunitcontroller2", null);
			recipe.IDInput.textComponent = recipe.InputRecipeID;
			var rename = DeckModal<RenamePopup>(decks, "RenameModalPrefab");
			PutField<DeckUnitController2>(rename, "Deckunitcontroller2", null);
			rename.Inputfield.textComponent = rename.DeckName;

		}

		// A drag area of two rows of five cells centred at this height.
		static void CardArea(GameObject area, float y)
		{
			area.AddComponent<DragArea>();
			((RectTransform)area.transform).sizeDelta = new Vector2(500, 200);
			area.transform.localPosition = new Vector3(0, y, 0);
			GameObject cell = Child(area.transform, "Card");
			((RectTransform)cell.transform).sizeDelta = new Vector2(90, 90);
			cell.transform.localPosition = new Vector3(-200, 50, 0);
		}

		// A switch's buttons, each with its label.
		static void SwitchButtons(object owner, string field, int count)
		{
			Transform bar = ((Component)owner.GetType().GetField(field, Fields).GetValue(owner)).transform;
			for (int i = 0; i < count; i++)
			{
				Child(Button(Child(bar, "Button" + i)).transform, "Label").AddComponent<Text>();
			}
		}

		// A dialog prefab in the owner's field, holding the component.
		static T DeckModal<T>(object owner, string field) where T : Component
		{
			GameObject prefab = PutField(owner, field, StandIn.Engine.Template(field, typeof(T)));
			Dialog(prefab, "Modal BG", "Modal Main");
			return prefab.GetComponent<T>();
		}

		// Sets the field, destroying the placeholder the engine filled it with.
		static T PutField<T>(object owner, string field, T value)
		{
			FieldInfo info = owner.GetType().GetField(field, Fields);
			object old = info.GetValue(owner);
			GameObject placeholder = old is Component ? ((Component)old).gameObject : old as GameObject;
			if (placeholder != null)
			{
				UnityEngine.Object.DestroyImmediate(placeholder);
			}
			info.SetValue(owner, value);
			return value;
		}
	}
}
