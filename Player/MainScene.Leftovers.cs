using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// Components only a scene or prefab holds, on the finished screens and in the main scene: the quest map's difficulty label
	/// and blinking cursor, the footer's glow and badge, the settings' volume previews, the shop's tab masks and bouncing
	/// arrows, the arcade's background, the SDK bootstraps.
	/// </summary>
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

			// The footer's glow on the current tab fades in and out; its menu badge (the presents' count) beats.
			var footer = Prefab(controller, "footerPrefab").GetComponent<FooterVer2>();
			foreach (GameObject glow in Held<List<GameObject>>(footer, "footerEffectButton"))
			{
				glow.AddComponent<FooterIconAnimation>();
			}
			Image badge = Held<Image>(footer, "imgMenuAlertIcon");
			Put(badge.gameObject.AddComponent<BadgeScaleAnimation>(), "target", badge.gameObject);

			// The settings' SE and voice sliders play a sample at the new volume when let go.
			var config = Held<List<GameObject>>(Prefab(controller, "MenuScene").GetComponent<MenuSceneManager2>(), "displayObjectList").Find(page => page.name == "Config").GetComponent<MenuConfigDisplay>();
			var se = config.sliderForSE.gameObject.AddComponent<SliderDrag>();
			UnityEventTools.AddStringPersistentListener(Held<UnityEvent>(se, "EndDragEvent"), se.SoundSETest, "se101");
			var voice = config.sliderForVOICE.gameObject.AddComponent<SliderDrag>();
			UnityEventTools.AddStringPersistentListener(Held<UnityEvent>(voice, "EndDragEvent"), voice.SoundVoiceText, "voice_op_001");

			// The shop's tab buttons are masked while their page is not shown (each watches its page, as added); the top bar's arrows bounce outwards.
			var shop = Prefab(controller, "ShopScene").GetComponent<ShopSceneManagerVer2>();
			var tabs = Held<MenuShopDisplay>(shop, "MenuShopDisplay");
			var pages = new[] { "ShopGem", "ShopGold", "ShopSpecial", "ShopTrade", "ShopDeck", "ShopItem" };
			var buttons = new[] { tabs.btnGotoGemShop, tabs.btnGotoGoldShop, tabs.btnGotoSpecialShop, tabs.btnGotoEventShop, tabs.btnGotoDeckShop, tabs.btnGotoItemShop };
			for (int i = 0; i < pages.Length; i++)
			{
				Put(Prefab(shop, pages[i]).AddComponent<ShopBtnActive>(), "shopBtnMask", Child(buttons[i].transform, "mask"));
			}
			Held<Image>(shop, "leftArrow").gameObject.AddComponent<CursorAnimation>().isRightCursor = false;
			Held<Image>(shop, "rightArrow").gameObject.AddComponent<CursorAnimation>();

			// The arcade's background is the common one from the image bundle.
			Image background = Held<Image>(Prefab(controller, "ArcadeScene").GetComponent<ArenaSceneManager>(), "imgSceneBG");
			Put(background.gameObject.AddComponent<BGLoader>(), "m_image", background.gameObject);

			// The SDK bootstraps of the main scene: AppsFlyer's starts itself, EvraNix's are started by their handlers.
			new GameObject("AppsFlyerSetup").AddComponent<AppsFlyerSetup>();
			new GameObject("EvraNix").AddComponent<EvraNixInitialized>().gameObject.AddComponent<EvraNixSetId>();
		}
	}
}
