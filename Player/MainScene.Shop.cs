using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class MainScene
	{
		// ShopSceneManagerVer2's pages, under its main display, and the display each holds.
		static readonly string[,] ShopPages =
		{
			{ "ShopGem", "ShopGemDisplay" }, { "ShopGold", "MenuShopNormalDisplay" }, { "ShopSpecial", "MenuShopSpecialDisplay" },
			{ "ShopAgeConfirm", "MenuShopAgeConfirmDisplay" }, { "ShopDeck", "ShopDeckDisplay" }, { "ShopItem", "" }, { "ShopTrade", "ShopTradeDisplay" },
		};

		/// <summary>
		/// The SHOP and TRADE prefabs: the shop's pages (hidden until shown) with their row templates, its top bar as the
		/// header icons' content, its dialogs; the exchange pages both scenes fill; the header's gem count by the name the
		/// gem page finds it.
		/// </summary>
		static void BuildShop(SceneController controller)
		{
			Held<Text>(Prefab(controller, "headerPrefab").GetComponent<Header>(), "txtGemCount").gameObject.name = "Txt Gem Count";
			var shop = Prefab(controller, "ShopScene").GetComponent<ShopSceneManagerVer2>();
			Transform main = Prefab(shop, "ShopMainDisplay").transform;
			for (int i = 0; i < ShopPages.GetLength(0); i++)
			{
				GameObject page = Prefab(shop, ShopPages[i, 0]);
				page.transform.SetParent(main, false);
				page.SetActive(false);
				if (ShopPages[i, 1] != "")
				{
					page.AddComponent(Game.GetType(ShopPages[i, 1]));
				}
			}
			var icons = Held<ScrollRect>(shop, "headerIconScroll");
			UnityEngine.Object.DestroyImmediate(icons.content.gameObject);
			icons.content = (RectTransform)Held<MenuShopDisplay>(shop, "MenuShopDisplay").transform;

			var gem = Prefab(shop, "ShopGem").GetComponent<ShopGemDisplay>();
			gem.prefabScrollItem.AddComponent<MenuShopNormalScrollItemPrefab>();
			Nest(gem, "ScrollView", "objScrollContent");
			Set(gem, "gemuCount", new[] { Child(gem.transform, "gemuCount0").AddComponent<Text>(), Child(gem.transform, "gemuCount1").AddComponent<Text>() });
			Template(gem, "objBtnContent", typeof(Image), typeof(Button), typeof(GemShopBtn));
			Prefab(shop, "ShopGold").GetComponent<MenuShopNormalDisplay>().prefabScrollItem.AddComponent<MenuShopNormalScrollItemPrefab>();

			var special = Prefab(shop, "ShopSpecial").GetComponent<MenuShopSpecialDisplay>();
			special.objPrefabStoreShelf.AddComponent<MenuShopSpecialStoreShelf>();
			special.objPrefabScrollItem.AddComponent<MenuShopSpecialScrollItemPrefab>();
			var holder = Held<ShopSpecialMain>(special, "shopSpecialMain");
			holder.gameObject.SetActive(false);
			var shopButton = holder.SpShopBtn;
			Put(shopButton, "parent", special.main);
			Template(shopButton, "spShopBtn", typeof(Image), typeof(Button), typeof(SPShopButton));

			// A starter deck's preview is the deck list's confirmation dialog.
			var deckShop = Prefab(shop, "ShopDeck").GetComponent<ShopDeckDisplay>();
			Nest(deckShop, "ScrollView", "objScrollContent");
			var deckRow = deckShop.prefabScrollItem.AddComponent<ShopDeckScrollItemPrefab>();
			var decks = Prefab(controller, "MainPageScene").transform.Find("DeckUnitController2").GetComponent<DeckUnitController2>();
			Put(deckRow, "DeckdetailModal", Held<GameObject>(decks, "ConfirmationModalPrefab"));

			var trade = Prefab(shop, "ShopTrade").GetComponent<ShopTradeDisplay>();
			var edit = Prefab(controller, "DeckEditScene").GetComponent<DeckEditMain>();
			TradePages(trade.EventTradeMain.AddComponent<TradeMainDisplay>(), trade.EventTradeCommon.AddComponent<TradeCommonDisplay>(), edit);
			ShopDialogs(shop);
			Put(shop, "ShopRecoveryModal", Popup("ShopRecoveryModal", typeof(MenuShopRecoveryPopup), "Modal BG", "Modal Main", "Btn Close"));

			var tradeScene = Prefab(controller, "TradeScene").GetComponent<TradeSceneManager>();
			TradePages(Prefab(tradeScene, "TradeMainPage").AddComponent<TradeMainDisplay>(), Prefab(tradeScene, "TradeBuyPage").AddComponent<TradeCommonDisplay>(), edit);
			ShopDialogs(tradeScene);
		}

		// The common one- and two-button dialogs.
		static void ShopDialogs(object owner)
		{
			Put(owner, "CommonOneBtnModal", Popup("CommonOneBtnModal", typeof(MenuCommonOneBtnPopup), "Modal BG", "Modal Main", "Btn Close"));
			Put(owner, "CommonTwoBtnModal", Popup("CommonTwoBtnModal", typeof(MenuCommonTwoBtnPopup), "Modal BG", "Modal Main", "Btn Close"));
		}

		// The exchange list's shop button, and an exchange row: its count label shared with its ± control (showing 1), its
		// icon a button to the card detail (deck edit's), the job icons.
		static void TradePages(TradeMainDisplay main, TradeCommonDisplay common, DeckEditMain edit)
		{
			main.prefabScrollItem.AddComponent<GotoEventButton>();
			var row = common.prefabScrollItem.AddComponent<TradeItemScrollPrefab>();
			Text count = Held<Text>(row.tradeCount, "txtCount");
			count.text = "1";
			Put(row, "txtItemCount", count.gameObject);
			row.imgItemIcon.gameObject.AddComponent<Button>();
			Put(row, "cardDetailModal", Prefab(edit, "cardDetilModalPrefab"));
			Set(row, "jobImages", Array.ConvertAll(new[] { "COMMON", "FIGHTER", "NINJA", "ELF", "PRIEST" }, job => Resources.Load<Sprite>("image/job_" + job)));
		}
	}
}
