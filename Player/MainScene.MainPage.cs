using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class MainScene
	{
		// The main page prefab: the banner carousel (the infinite scroll is the fixed scroll's content, its item a banner),
		// the mission window with its panel (its reward card image) and reward popup, the profile and notices dialogs; and the
		// main scene's objects the page reaches: the one that reports achievements, the camera the one-time explanation looks up by name.
		static void ShapeMainPage(SceneController controller)
		{
			new GameObject("GPGSManager").AddComponent<GPGSManager>();
			new GameObject("SceneController Camera").AddComponent<Camera>();
			var page = Prefab(controller, "MainPageScene").GetComponent<MainPage>();

			var banner = Held<CanpainBanner>(page, "m_canpainBanner");
			var scroll = Held<FixedScrollRect>(banner, "m_fixedScroll");
			var items = Held<InfiniteScroll>(banner, "m_infiniteScroll");
			items.transform.SetParent(scroll.transform, false);
			items.direction = InfiniteScroll.Direction.Horizontal;
			// Its banner manager is looked up from the parents.
			UnityEngine.Object.DestroyImmediate(Held<CanpainBanner>(items.gameObject.AddComponent<BannerScrollItemController>(), "bannerManager").gameObject);
			GameObject item = StandIn.Engine.Template("banner", typeof(RawImage), typeof(BannerButton));
			((RectTransform)item.transform).sizeDelta = new Vector2(600, 300);
			Set(items, "itemPrefab", item.transform);
			scroll.content = (RectTransform)items.transform;

			var missions = Held<MissionButton>(page, "m_missionButton");
			GameObject window = SetTemplate(missions, "MissonPopUp", typeof(MissionWindow));
			Button(Child(Dialog(window, "Modal BG", "Modal Main"), "CloseButton"));
			var panel = Held<MissionPanel>(window.GetComponent<MissionWindow>(), "missonPanelPrefab");
			CardImage(panel, "m_cardImageUIPrefab");
			UnityEngine.Object.DestroyImmediate(panel.MissionCheckpopup);
			panel.MissionCheckpopup = StandIn.Engine.Template("MissionCheckpopup", typeof(MissionCheckPopup));
			Button(Child(Dialog(panel.MissionCheckpopup, "Modal BG", "MissionCheckPopUpMain"), "CloseButton"));

			ShapeProfile(Held<ProfileButton>(page, "m_profileButton"));
			ShapeNotices(page);
		}

		// The profile dialog with its ten deck slots and rename dialog, as the main page's profile button and the menu hold it.
		static void ShapeProfile(object owner)
		{
			GameObject dialog = SetTemplate(owner, "profileModal", typeof(ProfileModal));
			Button(Child(Dialog(dialog, "Modal BG", "Modal Main"), "Btn Close"));
			var modal = dialog.GetComponent<ProfileModal>();
			FillLists(modal, 10);
			CardImage(modal, "cardImageUi");
			var levels = Held<Text[]>(modal, "cardLevels");
			for (int i = 0; i < levels.Length; i++)
			{
				levels[i] = Child(dialog.transform, "cardLevel" + i).AddComponent<Text>();
			}
			Dialog(SetTemplate(modal, "renameModal", typeof(MenuConfigPLNameChangePopup)), "Modal BG", "Modal Main");
		}

		// The notices dialog with its row and text dialog, as the main page and the menu hold it.
		static void ShapeNotices(object owner)
		{
			GameObject notices = SetTemplate(owner, "infoMenuModal", typeof(InfoMenuScrollModal));
			Button(Child(Dialog(notices, "Modal BG", "Modal Main"), "Btn Close"));
			var rows = Held<infoScrollController>(notices.GetComponent<InfoMenuScrollModal>(), "infoController");
			var row = Held<GameObject>(rows, "ScrollPrefab");
			row.AddComponent<infoContentNode>();
			Dialog(SetTemplate(row.GetComponent<infoContentNode>(), "NodeContentModalPrefab", typeof(InfoContentModal)), "Modal BG", "Modal Main");
		}

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// What a component's serialized field holds.
		static T Held<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, Fields).GetValue(owner);
		}

		static void Set(object owner, string field, object value)
		{
			owner.GetType().GetField(field, Fields).SetValue(owner, value);
		}
	}
}
