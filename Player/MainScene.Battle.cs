using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
	public static partial class MainScene
	{
		// The SpriteStudio effects the battle plays by name
		static readonly string[] BattleEffects =
		{
			"effect001", "effect003", "effect031", "effect045", "effect047", "effect800", "effect801", "effect802",
			"effect900", "effect901", "effect902", "effect903", "effect904", "effect905",
		};

		/// <summary>
		/// The BATTLE scene: the offline engine beside BattleMain, the templates its canvases copy with the frames and
		/// lamps they step through, and the battle's effects beside the others EffectController holds.
		/// </summary>
		static void ShapeBattle(SceneController controller)
		{
			GameObject scene = Prefab(controller, "BattleScene");
			Child(scene.transform, "BattleInstance").AddComponent<BattleInstance>();
			BattleMain main = scene.GetComponent<BattleMain>();

			// The field's places, where cards are dropped and targets picked: each side's three cards and hero; a card's level badge.
			for (int i = 0; i < 8; i++)
			{
				string place = i < 6 ? "card" + (i + 1) : "player" + (i - 5);
				Held<RectTransform>(main.BattleFieldCanvas, place + "Rect").localPosition = i < 6 ? new Vector3((i % 3 - 1) * 250, i < 3 ? -150 : 150, 0) : new Vector3(0, i == 6 ? -400 : 400, 0);
				if (i < 6)
				{
					GameObject label = Child(Held<RectTransform>(main.BattleFieldCanvas, place + "Level"), "label");
					label.AddComponent<Text>();
					label.AddComponent<GradationText>();
				}
			}
			// The enemy's hero lies first in the field's order, under the rest; the player's above.
			Held<RectTransform>(main.BattleFieldCanvas, "player2Rect").SetAsFirstSibling();
			// The controls that call BattleMain themselves: the quest's stop button on its object, the battle log beside it, its lines on its panel.
			Prefab(main.BattleUICanvas, "questStopObject").AddComponent<BattleQuestStopUI>();
			var log = Child(main.BattleUICanvas.transform, "battleLogUI").AddComponent<BattleLogUI>();
			Prefab(log, "ScrollObject").transform.SetParent(Prefab(log, "bgObject").transform, false);
			// The templates the canvases copy. The energy gauge: ten lamps (energy is capped at 10), each with its mask, fill, light and selection; the flame's frames.
			var energy = SetTemplate(main.BattleHandCardsCanvas, "battleEnergyUI", typeof(BattleEnergyUI)).GetComponent<BattleEnergyUI>();
			FillArray(energy, "EnergyLampObjects", 10, "mask", "float", "on", "select");
			FillArray(energy, "energySprites", 8);
			// The job card (no card picture: the field's code tells it from a card by that); its SP gauge's cool-down frames.
			var sp = SetPrefab(main.BattleFieldCanvas, "battleJobCardUI", typeof(BattleJobCardUI)).GetComponentInChildren<BattleSPUI>(true);
			FillArray(sp, "coolDownSprites", 10);
			// The arrow drawn from it to the target, its head three levels down.
			Child(Child(Child(Prefab(sp, "BattleArrowPrefab").transform, "arrow").transform, "line").transform, "head");
			// The hand's and the field's card templates: the skill icons of their card pictures.
			FillSkillIcons(SetTemplate(main.BattleHandCardsCanvas, "battleHandCardUIObject", typeof(BattleHandCardUI)).GetComponent<BattleHandCardUI>());
			FillSkillIcons(SetTemplate(main.BattleFieldCanvas, "battleCardUI", typeof(BattleCardUI)).GetComponent<BattleCardUI>());
			// The VS intro: each side's picture.
			var vs = Prefab(main.BattleFieldCanvas, "BattleVSEffectPrefab").AddComponent<BattleVSEffect>();
			foreach (string side in new[] { "playerRect", "enemyRect" })
			{
				Child(Held<RectTransform>(vs, side), "image").AddComponent<Image>();
			}

			// The effects.
			var effects = (EffectController)Object.FindObjectOfType(typeof(EffectController));
			effects.ScriptSpriteStudioPartsRoot = (effects.ScriptSpriteStudioPartsRoot ?? new GameObject[0]).Concat(BattleEffects.Select(name => Effect(name))).ToArray();
		}

		// A blank effect as its prefab holds it, with its animation data.
		static GameObject Effect(string name)
		{
			GameObject effect = StandIn.Engine.Template(name, typeof(Script_SpriteStudio_Root));
			effect.GetComponent<Script_SpriteStudio_Root>().DataAnimation = new Script_SpriteStudio_DataAnimation();
			return effect;
		}

		/// <summary>
		/// A prefab that holds these components and no others, in place of the placeholder the field was filled with. It
		/// lies under an inactive holder, so it stays still while Instantiate makes live copies of it.
		/// </summary>
		static GameObject SetPrefab(object owner, string field, params Type[] components)
		{
			var holder = new GameObject("Prefabs");
			holder.SetActive(false);
			return SetChild(owner, field, holder.transform, components);
		}

		// A card picture shows up to five skill icons, whole and in battle, from the ten icon sprites.
		static void FillSkillIcons(BattleCardUI card)
		{
			var image = SetTemplate(card, "cardImageUIObject", typeof(CardImageUI)).GetComponent<CardImageUI>();
			FillArray(image, "skillIconObjects1", 5);
			FillArray(image, "skillIconObjects2", 5);
			FillArray(image, "SkillIconSprites", 10);
		}

		// Fills an array field with `count` placeholders: blank sprites, or objects under the owner with an Image and these children, each with an Image.
		static void FillArray(Component owner, string field, int count, params string[] children)
		{
			FieldInfo info = owner.GetType().GetField(field, Private);
			Type element = info.FieldType.GetElementType();
			Array array = Array.CreateInstance(element, count);
			for (int i = 0; i < count; i++)
			{
				string name = field + i;
				if (element == typeof(Sprite))
				{
					array.SetValue(Resources.Load<Sprite>("image/" + name), i);
					continue;
				}
				GameObject go = Child(owner.transform, name);
				go.AddComponent<Image>();
				foreach (string child in children)
				{
					Child(go.transform, child).AddComponent<Image>();
				}
				array.SetValue(go, i);
			}
			info.SetValue(owner, array);
		}
	}
}
