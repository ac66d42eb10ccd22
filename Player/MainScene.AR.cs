using System.Linq;
using UnityEngine;

namespace Player
{
	public static partial class MainScene
	{
		// The AR scenes' prefabs: the mode choice dialog, the deck placed on the plane with its card slots, the tracked
		// plane that hides under a placed deck, and ARKit's camera, which the hit test finds as the main camera.
		static void ShapeAR(SceneController controller)
		{
			// The deck's cards are the card image prefab deck edit shows, so this follows BuildDecks.
			var card = Prefab(Prefab(controller, "DeckEditScene").GetComponent<DeckEditMain>(), "cardImageUIPrefab").GetComponent<CardImageUI>();
			var core = Prefab(controller, "ArCoreScene").GetComponent<GoogleARCore.HelloAR.HelloARController>();
			Dialog(SetTemplate(core, "ARModeSelectModal"), "Modal BG", "Modal Main");
			core.TrackedPlanePrefab.tag = "ArcorePlane";
			core.TrackedPlanePrefab.AddComponent<MeshRenderer>();
			core.TrackedPlanePrefab.AddComponent<GoogleARCore.HelloAR.TrackedPlaneVisualizer>();
			ARDeck(core.ARDeckAreaPrefab, card).AddComponent<Rigidbody2D>();

			var kit = Prefab(controller, "ArKitScene").GetComponent<ARKitManager>();
			Dialog(SetTemplate(kit, "ARModeSelectModal"), "Modal BG", "Modal Main");
			ARDeck(Prefab(kit, "ARKitDeckPrefab"), card);
			((Camera)typeof(ARKitManager).GetField("FirstPersonCamera", Private).GetValue(kit)).tag = "MainCamera";
		}

		// A deck prefab: a slot for each of a deck's ten cards, which is also the place the card pops in.
		static GameObject ARDeck(GameObject prefab, CardImageUI card)
		{
			var deck = prefab.AddComponent<ARDeckCard>();
			ARDeckSetCard[] slots = Enumerable.Range(0, 10).Select(i => Child(prefab.transform, "card" + i).AddComponent<ARDeckSetCard>()).ToArray();
			PutField(deck, "decksetCard", slots);
			PutField(deck, "deckarea", slots.Select(slot => slot.transform).ToArray());
			PutField(deck, "cardImageUI", card);
			return prefab;
		}
	}
}
