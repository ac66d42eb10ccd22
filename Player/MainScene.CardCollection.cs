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
			var variety = popups[2].GetComponent<CardVarietyModal>();
			Nest(variety, "btn1", "txt1");
			Nest(variety, "btn2", "txt2");
			Nest(variety, "btn3", "txt3");
			var detail = popups[1].GetComponent<CardDetailModal>();
			CardImage(detail, "cardImageUi");
			SetTemplate(detail, "prefabTitleTextObject", typeof(UnityEngine.UI.Text));
			SetTemplate(detail, "prefabMainTextObject", typeof(UnityEngine.UI.Text));
			Nest(detail, "zoomCardParent", "imgZoomCard", "btnZoomCardClose");
			Nest(detail, "objSkillDataParent", "objSkillDataContent");
			Nest(detail, "objHistoryDataParent", "objHistoryDataContent");
			CardImage(scene, "cardImageUi");
			var display = (List<GameObject>)typeof(CardCollectionSceneManager).GetField("displayObjectList", Private).GetValue(scene);
			display.Add(Child(scene.transform, "CommonDisplay"));
			FillLists(scene, 6);
		}

		// Puts the objects of the children fields under the object of the parent field, as the prefab holds them.
		static void Nest(object owner, string parent, params string[] children)
		{
			foreach (string child in children)
			{
				FieldObject(owner, child).transform.SetParent(FieldObject(owner, parent).transform, false);
			}
		}

		// The object a field holds, or the object of the component it holds.
		static GameObject FieldObject(object owner, string field)
		{
			object value = owner.GetType().GetField(field, Private | BindingFlags.Public).GetValue(owner);
			return value as GameObject ?? ((Component)value).gameObject;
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
					items.SetValue(element == typeof(Sprite) ? (object)Resources.Load<Sprite>("image/" + name) : Child(card.transform, name).AddComponent<UnityEngine.UI.Image>().gameObject, i);
				}
				array.SetValue(card, items);
			}
		}
	}
}
