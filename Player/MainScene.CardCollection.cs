using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static partial class MainScene
	{
		// CardCollectionSceneManager's popupObjectList, in its PopupType order: the root component of each dialog prefab
		static readonly Type[] CardCollectionPopups =
		{
			typeof(SortModal), typeof(CardDetailModal), typeof(CardVarietyModal), typeof(CardSellModal),
			typeof(CardCollectionBulkSellConfirmPopup), typeof(CardCollectionSellCompletePopup),
		};

		/// <summary>The card collection scene: its dialog prefabs, then its display, six job tabs and level and gauge sprites.</summary>
		static void BuildCardCollection(SceneController controller)
		{
			var scene = Prefab(controller, "CardManagementScene").GetComponent<CardCollectionSceneManager>();
			var popups = (List<GameObject>)typeof(CardCollectionSceneManager).GetField("popupObjectList", Private).GetValue(scene);
			foreach (Type popup in CardCollectionPopups)
			{
				GameObject prefab = StandIn.Engine.Template(popup.Name, popup);
				Dialog(prefab, "Modal BG", "Modal Main");
				FillLists(prefab.GetComponent(popup), 6);
				popups.Add(prefab);
			}
			CardImage(popups[1].GetComponent<CardDetailModal>(), "cardImageUi");
			CardImage(scene, "cardImageUi");
			var display = (List<GameObject>)typeof(CardCollectionSceneManager).GetField("displayObjectList", Private).GetValue(scene);
			display.Add(Child(scene.transform, "CommonDisplay"));
			FillLists(scene, 6);
		}

		// A card image prefab: its CardImageUI with the skill icon slots and icon sprites (as many as the icons of the skill table) the prefab held.
		static void CardImage(object owner, string field)
		{
			var card = SetTemplate(owner, field, typeof(CardImageUI)).GetComponent<CardImageUI>();
			foreach (FieldInfo array in typeof(CardImageUI).GetFields(Private).Where(f => f.FieldType.IsArray))
			{
				Type element = array.FieldType.GetElementType();
				Array items = Array.CreateInstance(element, 10);
				for (int i = 0; i < items.Length; i++)
				{
					string name = array.Name + i;
					items.SetValue(element == typeof(Sprite) ? (object)Resources.Load<Sprite>("image/" + name) : Button(Child(card.transform, name)), i);
				}
				array.SetValue(card, items);
			}
		}
	}
}
