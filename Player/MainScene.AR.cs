using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static partial class MainScene
	{
		// The AR scenes' prefabs: the mode choice dialog, the deck placed on the plane with its card slots, the tracked
		// plane that hides under a placed deck, and ARKit's camera, which the hit test finds as the main camera.
		static void ShapeAR(SceneController controller)
		{
			var core = Prefab(controller, "ArCoreScene").GetComponent<GoogleARCore.HelloAR.HelloARController>();
			Dialog(SetTemplate(core, "ARModeSelectModal"), "Modal BG", "Modal Main");
			core.TrackedPlanePrefab.tag = "ArcorePlane";
			core.TrackedPlanePrefab.AddComponent<MeshRenderer>();
			core.TrackedPlanePrefab.AddComponent<GoogleARCore.HelloAR.TrackedPlaneVisualizer>();
			ARDeck(core.ARDeckAreaPrefab).AddComponent<Rigidbody2D>();

			var kit = Prefab(controller, "ArKitScene").GetComponent<ARKitManager>();
			Dialog(SetTemplate(kit, "ARModeSelectModal"), "Modal BG", "Modal Main");
			ARDeck(Prefab(kit, "ARKitDeckPrefab"));
			((Camera)typeof(ARKitManager).GetField("FirstPersonCamera", Private).GetValue(kit)).tag = "MainCamera";
		}

		// A deck prefab: a slot for each of a deck's ten cards, which is also the place the card pops in.
		static GameObject ARDeck(GameObject prefab)
		{
			var deck = prefab.AddComponent<ARDeckCard>();
			// The card image each slot copies is a prefab, not a part of the deck.
			FieldInfo card = typeof(ARDeckCard).GetField("cardImageUI", Private);
			Object.DestroyImmediate(((Component)card.GetValue(deck)).gameObject);
			card.SetValue(deck, CardImage());
			ARDeckSetCard[] slots = Enumerable.Range(0, 10).Select(i => Child(prefab.transform, "card" + i).AddComponent<ARDeckSetCard>()).ToArray();
			typeof(ARDeckCard).GetField("decksetCard", Private).SetValue(deck, slots);
			typeof(ARDeckCard).GetField("deckarea", Private).SetValue(deck, slots.Select(slot => slot.transform).ToArray());
			return prefab;
		}

		// The card image prefab: five skill icons for the whole card, five for the battle, and the ten icons' sprites.
		static CardImageUI CardImage()
		{
			GameObject prefab = StandIn.Engine.Template("cardImageUI", typeof(CardImageUI));
			var card = prefab.GetComponent<CardImageUI>();
			foreach (string icons in new[] { "skillIconObjects1", "skillIconObjects2" })
			{
				typeof(CardImageUI).GetField(icons, Private).SetValue(card, Enumerable.Range(0, 5).Select(i => Child(prefab.transform, icons + i).AddComponent<UnityEngine.UI.Image>().gameObject).ToArray());
			}
			typeof(CardImageUI).GetField("SkillIconSprites", Private).SetValue(card, Enumerable.Range(1, 10).Select(i => Resources.Load<Sprite>("image/skillicon" + i)).ToArray());
			return card;
		}
	}
}
