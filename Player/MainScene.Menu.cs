using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class MainScene
	{
		// MenuSceneManager2.displayObjectList in DisplayType order; the Shop pages only hand over to SHOP.
		static readonly string[] MenuDisplays =
		{
			"Entrance:MenuEntranceDisplay", "Present:MenuPresentDisplay", "PresentHistory:MenuPresentHistoryDisplay",
			"Shop:", "ShopAgeConfirm:MenuShopAgeConfirmDisplay", "ShopGem:", "ShopGold:", "ShopSpecial:",
			"Config:MenuConfigDisplay", "Purchaselog:MenuPurchaselogDisplay", "PurchaselogDetail:MenuPurchaselogDetailDisplay",
		};

		// MenuSceneManager2.popupObjectList in GetModalListNumber order.
		static readonly Type[] MenuPopups =
		{
			typeof(MenuCommonOneBtnPopup), typeof(MenuCommonTwoBtnPopup), typeof(MenuPresentReceivePopup), typeof(MenuShopBuyPopup),
			typeof(MenuShopRecoveryPopup), typeof(MenuConfigPLNameChangePopup), typeof(MenuConfigInheritingConfirmPopup), typeof(MenuConfigInheritingCompletePopup),
		};

		/// <summary>The MENU prefab: its pages (hidden until shown), the popups and web modals it opens, and the present lists' row templates.</summary>
		static void BuildMenu(SceneController controller)
		{
			var menu = Prefab(controller, "MenuScene").GetComponent<MenuSceneManager2>();
			var pages = (List<GameObject>)typeof(MenuSceneManager2).GetField("displayObjectList", Private).GetValue(menu);
			foreach (string page in MenuDisplays)
			{
				string[] parts = page.Split(':');
				GameObject display = Child(menu.transform, parts[0]);
				display.SetActive(false);
				if (parts[1] != "")
				{
					display.AddComponent(Game.GetType(parts[1]));
				}
				pages.Add(display);
			}
			// The present lists scroll in a ScrollRect; their rows are present tiles that know the menu and the present page.
			var presents = pages[1].GetComponent<MenuPresentDisplay>();
			foreach (InfiniteScroll scroll in new[] { presents.ScrollContent, pages[2].GetComponent<MenuPresentHistoryDisplay>().ScrollContent })
			{
				scroll.transform.parent.gameObject.AddComponent<ScrollRect>();
				var row = ((RectTransform)typeof(InfiniteScroll).GetField("itemPrefab", Private).GetValue(scroll)).gameObject.AddComponent<MenuPresentScrollItemPrefab>();
				UnityEngine.Object.DestroyImmediate(row.MenuSceneManager2.gameObject);
				UnityEngine.Object.DestroyImmediate(row.MenuPresentDisplay.gameObject);
				row.MenuSceneManager2 = menu;
				row.MenuPresentDisplay = presents;
			}
			var popups = (List<GameObject>)typeof(MenuSceneManager2).GetField("popupObjectList", Private).GetValue(menu);
			foreach (Type popup in MenuPopups)
			{
				GameObject template = StandIn.Engine.Template(popup.Name, popup);
				Dialog(template, "Modal BG", "Modal Main");
				popups.Add(template);
			}
			ShapeProfile(menu);
			ShapeNotices(menu);
			Dialog(SetTemplate(menu, "HelpMenuModal", typeof(HelpMenuModal)), "Modal BG", "Modal Main");
			Dialog(SetTemplate(menu, "RuleMenuModal", typeof(RuleMenuModal)), "Modal BG", "Modal Main");
			CardImage(menu, "cardImageUi");
			SetTemplate(menu, "webViewModal");
		}
	}
}
