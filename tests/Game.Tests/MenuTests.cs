/*
 * Tests the menu scene: the entrance pages, presents, gem refills, name and notification settings,
 * the data transfer code and the purchase history. Enter takes a player past the tutorial and
 * opens the menu through SceneController.JumpLink. Open can be called again to reload a page after
 * a test changes server state. Recover reaches the menu's private button dispatcher by reflection
 * to start a refill. Several tests change PlayerState fields directly, then check both the
 * on-screen text and the server's numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		const string Menu = "SceneController/SceneRootObject/menu/";
		const string Popups = World.Modals;

		/// <summary>A player past the tutorial, in the menu as a link opens it ("MENU", or "MENU:n" for page n).</summary>
		static World Enter(string link = "MENU", World world = null)
		{
			world = world ?? new World();
			world.PastTheTutorial();
			Open(world, link);
			return world;
		}

		static void Open(World world, string link)
		{
			// JumpLink takes MENU or MENU:n. The wait ends once the menu scene is current and the
			// header shows a scene name.
			world.Do("call SceneController SceneController.JumpLink " + link);
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MENU && World.Showing("txtSceneName text=\""));
			// The extra wait lets the page finish opening before the test taps anything.
			world.Do("wait 2");
		}

		// The menu's own dispatcher: nothing in this version presses its recovery entries (the menu's shop page hands over to SHOP).
		static void Recover(World world, string type)
		{
			Type menu = typeof(MenuSceneManager2);
			const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			// Invokes the private ButtonEventAcceptance on the live MenuSceneManager2, passing the
			// Shop_Top_Recovery button and a one-element array with the RecoveryType parsed from
			// type. Both enum names must match exactly or Parse throws.
			menu.GetMethod("ButtonEventAcceptance", Private).Invoke(UnityEngine.Object.FindObjectOfType(menu), new[]
			{
				Enum.Parse(menu.GetNestedType("ButtonType", Private), "Shop_Top_Recovery"),
				new[] { Enum.Parse(menu.GetNestedType("RecoveryType", Private), type) },
			});
			world.Do("wait 1");
		}

		static GameServer.PlayerState Player(World world)
		{
			return world.Server.Players.Single();
		}

		[Fact]
		public void TheEntranceShowsThePresentBadgeAndOpensEachPage()
		{
			using (var world = Enter())
			{
				// A player who is past the tutorial starts with 4 unopened presents, shown on the
				// badge.
				Assert.True(World.Showing("txtPresentAttension text=\"4\""));
				world.Do("tap " + Menu + "Entrance/btnOpenInfo", "wait 2");
				Assert.True(World.Showing("サービス開始のお知らせ"));
				world.Do("tap " + Popups + "infoMenuModal(Clone)/infoController/NodeContent/ScrollPrefab(Clone)#1/btnGoEvents", "wait 1");
				Assert.True(World.Showing("txtMainContent text=\"ジェム100個とゴールドのお得なパック"));
				world.Do("tap " + Popups + "NodeContentModalPrefab(Clone)/btnClose", "wait 1", "tap " + Popups + "infoMenuModal(Clone)/Modal BG", "wait 1");
				world.Do("tap " + Menu + "Entrance/btnOpenProfile", "wait 2");
				Assert.True(World.Showing("txtUserName text=\"" + Player(world).Name + "\""));
				world.Do("tap " + Popups + "profileModal(Clone)/btnClose", "wait 1");
				Assert.False(World.Showing("NodeContentModalPrefab(Clone)") || World.Showing("infoMenuModal(Clone)") || World.Showing("profileModal(Clone)"));
				world.Do("tap " + Menu + "Entrance/btnOpenHelp", "wait 1");
				Assert.True(World.Showing("txtTitle text=\"ヘルプ\""));
				world.Do("tap " + Popups + "HelpMenuModal(Clone)/Modal BG", "wait 1", "tap " + Menu + "Entrance/btnOpenRule", "wait 2");
				Assert.True(World.Showing("資金決済法に基づく表示"));
				world.Do("tap " + Popups + "RuleMenuModal(Clone)/Modal BG", "wait 1", "tap " + Menu + "Entrance/btnOpenEnquiry", "wait 1");
				world.Do("tap " + Popups + "modal2ButtonPrefab(Clone)/Base/Right", "wait 1");
				// Confirming the enquiry opens the contact address with the player's support code
				// appended.
				Assert.Contains(Config.CONTACT + Player(world).SupportCode, StandIn.Engine.OpenedUrls);
				world.Do("tap " + Menu + "Entrance/btnGotoConfig", "wait 2");
				Assert.True(World.Showing("txtSceneName text=\"設定\"") && World.Showing("txtPlayerName text=\"" + Player(world).Name + "\""));
			}
		}

		[Fact]
		public void ReceivingOnePresentThenAllEmptiesTheListFillsTheHoldingsAndTheHistory()
		{
			using (var world = Enter())
			{
				world.Do("tap " + Menu + "Entrance/btnGotoPresent", "wait 2");
				Assert.True(World.Showing("未開封 : 4件"));
				// Card 1011 copies, free gems and gold are read first, so later checks compare
				// against them.
				int copies = Player(world).Cards.Where(c => c.card_id == 1011).Sum(c => c.num), gems = Player(world).CrystalFree, gold = Player(world).Gold;
				// The row with the #3 suffix holds a card 1011 present. Receiving it adds one copy
				// and leaves 3 unopened.
				world.Do("tap " + Menu + "Present/ScrollContent/itemPrefab(Clone)#3/btnReceive", "wait 2");
				Assert.True(World.Showing("重装歩兵×1\n受け取りました") && World.Showing("未開封 : 3件"));
				Assert.Equal(copies + 1, UserData.Instance.Usercarddata.Where(c => c.cardId == 1011).Sum(c => c.num));
				world.Do("tap " + Popups + "MenuPresentReceivePopup(Clone)/btnOk", "wait 1", "tap " + Menu + "Present/btnBulkReceive", "wait 2");
				Assert.True(World.Showing("3個のアイテムを受け取りました") && World.Showing("未開封 : 0件"));
				// The remaining three give 50 gems and 3000 gold, and the header shows the new
				// totals.
				Assert.True(World.Showing("Txt Gem Count text=\"" + (gems + 50) + "\"") && World.Showing("txtGoldCount text=\"" + (gold + 3000) + "\""));
				// The potion present adds 5 to the starter kit's potions.
				Assert.Equal(GameServer.StarterKit.Potions + 5, UserData.Instance.Useritemdata.Single(i => i.item_id == 1).num);
				world.Do("tap " + Popups + "MenuPresentReceivePopup(Clone)/btnOk", "wait 1", "tap " + Menu + "Present/btnGotoHistory", "wait 2");
				Assert.True(World.Showing("txtSceneName text=\"受取履歴\""));
				foreach (string received in new[] { "重装歩兵×1", "ジェム×50", "ゴールド×3000", "LPポーション×5" })
				{
					Assert.True(World.Showing("txtItemData text=\"" + received + "\""), received);
				}
			}
		}

		[Fact]
		public void ABulkReceiveTakesThirtyPresentsEachOnceAndNoItemPastItsLimit()
		{
			using (var world = Enter())
			{
				GameServer.PlayerState p = Player(world);
				// Thirty gold presents plus one 99-potion present, on top of the 4 a player starts
				// with, make 35.
				for (int i = 0; i < 30; i++)
				{
					p.Give(ItemType.mGold, 0, 10, "ゴールド");
				}
				p.Give(ItemType.mItem, 1, 99, "LPポーション");
				Open(world, "MENU:1");
				Assert.True(World.Showing("未開封 : 35件"));
				world.Do("tap " + Menu + "Present/btnBulkReceive", "wait 2");
				// One bulk receive takes 30 of the 35 and leaves 5.
				Assert.True(World.Showing("30個のアイテムを受け取りました") && World.Showing("未開封 : 5件"));
				world.Do("tap " + Popups + "MenuPresentReceivePopup(Clone)/btnOk", "wait 1", "tap " + Menu + "Present/btnBulkReceive", "wait 2");
				// The second bulk receive takes 4 and refuses the 99-potion present past the
				// item's limit, leaving it unopened. Potions rise only by the 5 from the starter
				// presents.
				Assert.True(World.Showing("4個のアイテムを受け取りました\nLPポーションはこれ以上受け取れません") && World.Showing("未開封 : 1件"));
				Assert.Equal(GameServer.StarterKit.Potions + 5, p.Items.Single(item => item.item_id == 1).num);
				int gold = p.Gold;
				NodeDataGFT1210 again = null;
				// Asks again for gift 2, which was already received. The reply returns it in
				// error_id and gives no gold.
				var request = new Dictionary<string, object> { { "node_param", new Dictionary<string, object> { { "code", "gft1210" }, { "gift_id", new List<int> { 2 } } } } };
				PrideTor.NetworkManager.Instance.Connect<NodeDataGFT1210>(ConnectionCode.gft1210, request, data => again = data);
				world.RunUntil(() => again != null);
				Assert.Equal(new List<int> { 2 }, again.error_id);
				Assert.Equal(gold, p.Gold);
			}
		}

		[Fact]
		public void RefillsSpendGemsAndFillWhileAFullOrGemlessRefillShowsTheCodesMessage()
		{
			using (var world = Enter())
			{
				GameServer.PlayerState p = Player(world);
				// Challenge points at 1 and LP at 2 are both below their maxima, so both refills
				// apply.
				p.ArcadePoint = 1;
				p.ActionPoint = 2;
				int gems = p.CrystalFree;
				// The menu is reopened so it reads the changed points.
				Open(world, "MENU");
				Recover(world, "Challenge");
				world.Do("tap " + Popups + "MenuShopRecoveryPopup(Clone)/btnOk", "wait 2");
				Assert.True(World.Showing("回復完了"));
				Assert.Equal(p.ArcadePointMax, p.ArcadePoint);
				world.Do("tap " + Popups + "MenuCommonOneBtnPopup(Clone)/btnOk", "wait 1");
				// A second Challenge refill at full points shows the message that points are at
				// their maximum, without the confirm popup.
				Recover(world, "Challenge");
				Assert.True(World.Showing("チャレンジポイントは最大値です"));
				world.Do("tap " + Popups + "MenuCommonOneBtnPopup(Clone)/btnOk", "wait 1");
				Recover(world, "Action");
				world.Do("tap " + Popups + "MenuShopRecoveryPopup(Clone)/btnOk", "wait 2");
				Assert.True(World.Showing("LPを全回復させました"));
				// The LP refill adds the maximum on top of the 2 held, and costs 10 free gems.
				Assert.Equal(2 + p.ActionPointMax, p.ActionPoint);
				Assert.Equal(gems - 10, p.CrystalFree);
				world.Do("tap " + Popups + "MenuCommonOneBtnPopup(Clone)/btnOk", "wait 1");
				// With 0 points and only 3 gems the refill is refused, and both values stay
				// unchanged.
				p.ArcadePoint = 0;
				p.CrystalFree = 3;
				Open(world, "MENU");
				Recover(world, "Challenge");
				world.Do("tap " + Popups + "MenuShopRecoveryPopup(Clone)/btnOk", "wait 2");
				Assert.True(World.Showing("回復に必要なジェムを所持していません"));
				Assert.Equal(0, p.ArcadePoint);
				Assert.Equal(3, p.CrystalFree);
			}
		}

		[Fact]
		public void RenamingRefusesAnEmptyNameAndTheNotificationSwitchesOutliveARestart()
		{
			var server = new GameServer.Server();
			server.Start();
			try
			{
				string home;
				using (var world = Enter("MENU:8", new World(server)))
				{
					// Typing an empty name leaves OK disabled.
					world.Do("tap " + Menu + "Config/btnPlayerNameChange", "wait 1", "type " + Popups + "MenuConfigPLNameChangePopup(Clone)/nameInputField ");
					Assert.True(World.Showing("btnOk [button disabled]"));
					world.Do("type " + Popups + "MenuConfigPLNameChangePopup(Clone)/nameInputField 新しい名前", "tap " + Popups + "MenuConfigPLNameChangePopup(Clone)/btnOk", "wait 1");
					// The rename must be confirmed in the two-button popup before it reaches the
					// server.
					world.Do("tap " + Popups + "MenuCommonTwoBtnPopup(Clone)/btnOk", "wait 2");
					Assert.True(World.Showing("txtPlayerName text=\"新しい名前\""));
					Assert.Equal("新しい名前", server.Players.Single().Name);
					// Both switches are turned off here. The second start checks they come back
					// off.
					world.Do("tap " + Menu + "Config/btnLPOFF", "tap " + Menu + "Config/btnOfficialOFF", "wait 1");
					home = world.Home;
				}
				using (var world = new World(server, home))
				{
					world.TapToStart();
					// After restarting, the player lands on the login bonus or the main page,
					// depending on the server day.
					world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.LOGINBONUS || SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
					Open(world, "MENU:8");
					Assert.True(World.Showing("btnLPON [button]\n") && World.Showing("btnLPOFF [button disabled]") && World.Showing("btnOfficialOFF [button disabled]"));
					world.Do("tap " + Menu + "Config/btnLPON", "tap " + Menu + "Config/btnOfficialON", "wait 1");
					Assert.True(World.Showing("btnLPON [button disabled]") && World.Showing("btnOfficialOFF [button]\n"));
					// LP notices switched back on are stored as 1 under ActionNotice.
					Assert.Equal(1, EncryptedPlayerPrefs.GetInt("ActionNotice"));
				}
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void TheDataTransferCodeIssuedInTheMenuLinksAFreshDeviceAtTheTitle()
		{
			var server = new GameServer.Server();
			server.Start();
			try
			{
				string code;
				using (var world = Enter("MENU:8", new World(server)))
				{
					world.Do("tap " + Menu + "Config/btnInheriting", "wait 1", "tap " + Popups + "MenuConfigInheritingConfirmPopup(Clone)/btnOk", "wait 2");
					// The code shown on screen must be the one the server stored for the player.
					code = server.Players.Single().LinkCode;
					Assert.True(World.Showing("連携用ID\n" + code));
				}
				using (var second = new World(server))
				{
					second.TapToStart();
					second.RunUntil(() => World.Showing("startModeSelectModal(Clone)"));
					second.Do("tap " + World.Modals + "startModeSelectModal(Clone)/btnIdLink");
					second.RunUntil(() => World.Showing("IdLinkInputModal(Clone)"));
					second.Do("type " + World.Modals + "IdLinkInputModal(Clone)/passInputField " + code, "tap " + World.Modals + "IdLinkInputModal(Clone)/btnOk");
					second.RunUntil(() => World.Showing("連携用IDの入力が完了しました"));
					Assert.Contains(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey), server.Players.Single().Sids);
				}
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ThePurchaseHistoryListsEachMonthWithItsPurchasesAndAnnouncesWhenThereIsNone()
		{
			using (var world = Enter("MENU:9"))
			{
				// With no purchases the page shows its announcement object.
				Assert.True(World.Showing("objAnnounce"));
				var april = new DateTimeOffset(2026, 4, 10, 12, 0, 0, TimeSpan.FromHours(9));
				// A purchase of 100 paid and 10 free crystals is added straight to the server's
				// list, dated in another month.
				Player(world).Purchases.Add(new NodeDataPNT1120.purchaseList { crystal = 100, crystal_free = 10, purchase_date = april.ToUnixTimeSeconds() });
				// A gem pack bought from the store, paid by this test's own call, as the shop buys it.
				bool bought = false;
				// Products must be loaded before Buy can be called.
				ZalrovelPurchaseManager.Instance.Initialize(products => { }, () => { });
				world.RunUntil(() => ZalrovelPurchaseManager.Instance.GetProducts() != null);
				// The shop reads the month's limit (pnt1130) before it sells: none for a player who gave no age.
				ZalrovelPurchaseManager.Instance.IsMonthLimitFee(0);
				world.RunUntil(() => UserData.Instance.MonthLimitFee < 0);
				// Paid is set only around the buy, and the finally resets it even if the wait
				// throws.
				StandIn.Store.Paid = true;
				try
				{
					ZalrovelPurchaseManager.Instance.Buy("com.zaltarix.darma.j30", product => bought = true, (product, reason) => { });
					world.RunUntil(() => bought);
				}
				finally
				{
					StandIn.Store.Paid = false;
				}
				// The pack adds 30 paid crystals.
				Assert.Equal(30, Player(world).Crystal);
				Open(world, "MENU:9");
				// The new purchase is dated by the local clock, so its month is listed first and
				// the older month after it.
				DateTime now = DateTime.Now;
				Assert.False(World.Showing("objAnnounce"));
				Assert.True(World.Showing("txtDate text=\"" + now.Year + "年 " + now.Month + "月\"") && World.Showing("2026年 4月"));
				world.Do("tap " + Menu + "Purchaselog/objScrollContent/prefabScrollItem(Clone)#0/btnSelect", "wait 2");
				// The format right-aligns month and day to two places, so a single digit gets a
				// leading space.
				Assert.True(World.Showing("ジェム 30個購入") && World.Showing(string.Format("{0,4}年{1,2}月{2,2}日", now.Year, now.Month, now.Day)));
				world.Do("tap " + Popups + "headerPrefab(Clone)/BackButton", "wait 2", "tap " + Menu + "Purchaselog/objScrollContent/prefabScrollItem(Clone)#1/btnSelect", "wait 2");
				// The older month's detail shows the 110 gems of the added purchase, 100 paid plus
				// 10 free.
				Assert.True(World.Showing("txtDetailTitle text=\"2026年 4月\"") && World.Showing("ジェム 110個購入") && World.Showing("2026年 4月10日"));
			}
		}

		[Fact]
		public void TheGiftButtonOpensThePresentsBackLeadsToTheEntranceAndTheMainPageAndTheShopEntryToShop()
		{
			using (var world = new World())
			{
				// Footer buttons are found by appending their ButtonType number to this path.
				const string Footer = Popups + "footerPrefab(Clone)/footerButton";
				world.PastTheTutorial();
				world.ThroughTheLoginBonus();
				// The main page's one-time explanation, paged to its end and closed.
				world.RunUntil(() =>
				{
					world.Do("wait 1", "tap " + Popups + "modalOnetimePrefab(Clone)/rightObject");
					return World.Showing("nextButtonObject");
				});
				world.Do("tap " + Popups + "modalOnetimePrefab(Clone)/nextButtonObject");
				// Then the notices, once after the title.
				world.RunUntil(() => World.Showing("infoMenuModal(Clone)"));
				world.Do("wait 2", "tap " + Popups + "infoMenuModal(Clone)/Modal Main/Btn Close", "wait 2", "tap SceneController/SceneRootObject/MainPage/m_giftButton");
				world.RunUntil(() => World.Showing("txtSceneName text=\"プレゼント\"") && World.Showing("未開封 : 4件"));
				// Back from the presents leads to the menu entrance, not to the main page.
				world.Do("tap " + Popups + "headerPrefab(Clone)/BackButton");
				world.RunUntil(() => World.Showing("txtSceneName text=\"メニュー\"") && World.Showing("btnGotoPresent"));
				// Main and then Menu from the footer, with waits so each scene settles before the
				// next tap.
				world.Do("wait 2", "tap " + Footer + (int)FooterVer2.ButtonType.Main);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
				world.Do("wait 3", "tap " + Footer + (int)FooterVer2.ButtonType.Menu);
				world.RunUntil(() => World.Showing("txtSceneName text=\"メニュー\"") && World.Showing("btnGotoShop"));
				world.Do("wait 2", "tap " + Menu + "Entrance/btnGotoShop", "wait 3");
				Assert.Equal(SceneName.SHOP, SceneController.Instance.CurrentScene);
			}
		}
	}
}
