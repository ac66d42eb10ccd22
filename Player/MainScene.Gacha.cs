using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class MainScene
	{
		// GachaManagerVer3's displays in DisplayType order, and its popups in PopupType order
		static readonly string[] GachaDisplays = { "CrysyalGacha", "LimitedGacha", "GoldGacha", "GachaSimpleResult", "GachaMultipleResult" };
		static readonly Type[] GachaPopups = { typeof(GachaDialogAlert), typeof(GachaDialogShopConfirm), typeof(GachaDialogGuide), typeof(CardDetailModal), typeof(CardSellModal), typeof(CardVarietyModal) };
		// The draw effects the gacha plays by name: the trailer (animations 0-6, one picked by rarity), then one main effect per rarity and trailer (card shown from animation 1)
		static readonly string[] GachaEffects = { "effect010", "effect100", "effect110", "effect120", "effect200", "effect210", "effect220", "effect300", "effect310", "effect400" };
		const int GachaResultSlots = 10;

		/// <summary>The GACHA scene prefab: its displays, result slots and popups, the web view modal and the draw effects.</summary>
		static void BuildGacha(SceneController controller)
		{
			var gacha = Prefab(controller, "GachaScene").GetComponent<GachaManagerVer3>();
			var displays = GachaDisplays.Select(name => Child(gacha.transform, name)).ToList();
			for (int i = 0; i < 3; i++)
			{
				displays[i].AddComponent<GachaDisplay>();
			}
			// The gold gacha has no daily draw.
			displays[2].GetComponent<GachaDisplay>().btnOnceDay.gameObject.SetActive(false);
			displays[2].GetComponent<GachaDisplay>().txtOnceDay.gameObject.SetActive(false);
			displays.ForEach(display => display.SetActive(false));
			Set(gacha, "displayObject", displays);
			// The card's detail, sell and level-up dialogs are the prefabs the card collection holds.
			var cardPopups = Held<System.Collections.Generic.List<GameObject>>(Prefab(controller, "CardManagementScene").GetComponent<CardCollectionSceneManager>(), "popupObjectList");
			Set(gacha, "popupObjectList", GachaPopups.Select(type => CardCollectionPopups.Contains(type) ? cardPopups[Array.IndexOf(CardCollectionPopups, type)]
				: Dialog(StandIn.Engine.Template(type.Name, type), "Modal BG", "Modal Main").parent.gameObject).ToList());
			Button(Child(Dialog(SetTemplate(gacha, "webViewModal", typeof(WebviewModal)), "Modal BG", "Modal Main"), "Btn Close"));
			CardImage(gacha, "cardImageUi");

			// The one-card result, and the ten-card result's slots: a button, the card's place and its new icon each
			Transform simple = displays[3].transform;
			Under(gacha, simple, "simpleCardScalingFilter", "imgNewIconForSimple", "simpleCardBtn", "btnOKForSimple");
			Nest(gacha, "simpleCardScalingFilter", "cardImageForSimpleParent");
			Nest(gacha, "objCrystalCount", "txtCrystalCount");
			Transform multiple = displays[4].transform;
			Under(gacha, multiple, "btnOKForMultiple");
			for (int i = 0; i < GachaResultSlots; i++)
			{
				GameObject slot = Button(Child(multiple, "card" + i));
				Held<System.Collections.Generic.List<Button>>(gacha, "multipleCardBtn").Add(slot.GetComponent<Button>());
				Held<System.Collections.Generic.List<GameObject>>(gacha, "cardImageForMultipleParent").Add(Child(slot.transform, "cardImage"));
				Held<System.Collections.Generic.List<Image>>(gacha, "imgNewIconForMultiple").Add(Child(slot.transform, "imgNewIcon").AddComponent<Image>());
			}
			Held<Button>(gacha, "btnEffectSkip").gameObject.SetActive(false);

			var effects = (EffectController)UnityEngine.Object.FindObjectOfType(typeof(EffectController));
			effects.ScriptSpriteStudioPartsRoot = (effects.ScriptSpriteStudioPartsRoot ?? new GameObject[0]).Concat(GachaEffects.Select(name => Effect(name, name == GachaEffects[0] ? 7 : 3))).ToArray();
		}

		// A blank effect of `count` one-second animations; the last holds until the effect is skipped.
		static GameObject Effect(string name, int count)
		{
			GameObject effect = StandIn.Engine.Template(name, typeof(Script_SpriteStudio_Root));
			var data = new Script_SpriteStudio_DataAnimation();
			data.ListDataAnimation = Enumerable.Range(0, count).Select(i => new Library_SpriteStudio.Data.Animation { CountFrame = i < count - 1 ? 30 : 30 * 600 }).ToArray();
			effect.GetComponent<Script_SpriteStudio_Root>().DataAnimation = data;
			return effect;
		}

		// Moves the placeholders these fields hold under the parent, where the prefab held them.
		static void Under(object owner, Transform parent, params string[] fields)
		{
			foreach (string field in fields)
			{
				FieldObject(owner, field).transform.SetParent(parent, false);
			}
		}
	}
}
