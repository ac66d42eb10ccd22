using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>Components only a scene or prefab holds, on the finished screens and in the main scene: the quest map's difficulty label and blinking cursor, the SDK bootstraps.</summary>
	public static partial class MainScene
	{
		static void ShapeLeftovers(SceneController controller)
		{
			// The quest map's label shows Normal or Hard as the player's choice stands.
			var quest = Prefab(controller, "QuestScene").GetComponent<QuestMainController>();
			var label = Child(quest.transform, "Difficulity").AddComponent<DifficulityImage>();
			Put(label, "Questmaincontroller", quest.gameObject);
			// The cursor on the latest spot's icon blinks.
			var icon = Held<RectTransform>(Held<MapParts>(quest.Maproot, "mapParts"), "Mapicon").GetComponent<MapIcon>();
			Held<Image>(icon, "Cursor").gameObject.AddComponent<MapIconCursor2>();

			// The SDK bootstraps of the main scene: AppsFlyer's starts itself, EvraNix's are started by their handlers.
			new GameObject("AppsFlyerSetup").AddComponent<AppsFlyerSetup>();
			new GameObject("EvraNix").AddComponent<EvraNixInitialized>().gameObject.AddComponent<EvraNixSetId>();
		}
	}
}
