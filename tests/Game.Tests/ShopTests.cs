/*
 * Drives the shop screens end to end through the World harness. Enter clears the purchase
 * manager's static store fields, takes a fresh player past the tutorial and opens the shop by a
 * JumpLink code; Settle waits for a text and then two more seconds. Tests tap tabs, rows and modal
 * buttons by hierarchy path. They check the server's record of the player, reached through
 * PlayerOf, for gems, gold, craft points, medals, birth date and gem purchases. StandIn.Store
 * records store calls, and its Paid flag decides whether a pack purchase completes; the last test
 * sends the pnt1130 age request directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class ShopTests
	{
		const string Shop = "SceneController/SceneRootObject/Shop/";
		const string Top = Shop + "MenuShopDisplay/";
		const string Pages = Shop + "ShopMainDisplay/";
		const string Gem = Pages + "ShopGem/";
		/// <summary>
		/// Rows of a trade list: the trailing # takes the row index, as in Trade + "1/btnBuy".
		/// </summary>
		const string Trade = Pages + "ShopTrade/EventTradeCommon/objScrollContent/prefabScrollItem(Clone)#";
		const string One = World.Modals + "CommonOneBtnModal(Clone)/btnOk";
		const string Two = World.Modals + "CommonTwoBtnModal(Clone)/btnOk";
		/// <summary>
		/// The opening of the message that shows when the server refuses; Settle waits for it after
		/// an unaffordable purchase or exchange.
		/// </summary>
		const string Refused = "通信エラーが発生したため";

		/// <summary>A player past the tutorial, in the shop as a link opens it (SHOP:2 the gold page).</summary>
		static World Enter(string link = "SHOP:2", string title = "ゴールド購入")
		{
			var world = new World();
			// The store's controller is a static of the game's: a new world is a new start of the app.
			foreach (string store in new[] { "StoreController", "StoreExtensionProvider" })
			{
				// If these were left set, a store from an earlier test's world would carry over
				// into this one.
				typeof(ZalrovelPurchaseManager).GetField(store, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
			}
			world.PastTheTutorial();
			Open(world, link, title);
			return world;
		}

		static void Open(World world, string link, string title)
		{
			world.Do("call SceneController SceneController.JumpLink " + link);
			Settle(world, title);
		}

		static void Settle(World world, string text)
		{
			world.RunUntil(() => World.Showing(text));
			// After the text appears, two more seconds of frames run before the next tap.
			world.Do("wait 2");
		}

		static GameServer.PlayerState PlayerOf(World world)
		{
			// Single: each world holds just the one registered player.
			return world.Server.Players.Single();
		}

		// The age page's year and month (its dropdowns list the years from 1920), its OK, then the confirmation's OK.
		static void Age(World world, int year, int month)
		{
			// The dropdown values are offsets: year 2000 is 80, and month 5 is 4.
			world.Do("call " + Pages + "ShopAgeConfirm/dropDownYear Dropdown.set_value " + (year - 1920),
				"call " + Pages + "ShopAgeConfirm/dropDownMonth Dropdown.set_value " + (month - 1),
				"tap " + Pages + "ShopAgeConfirm/btnOk", "wait 2");
			// The confirmation repeats the chosen year and month, and then the two-button OK
			// accepts them.
			Assert.True(World.Showing(year + "年" + month + "月"));
			world.Do("tap " + Two);
		}

		// The gem page's normal packs, then the n-th pack's buy button.
		static void BuyPack(World world, int pack)
		{
			Settle(world, "通常ジェム購入");
			// objBtnContent #1 opens the list of normal packs, and the pack argument picks the row
			// whose buy button is tapped.
			world.Do("tap " + Gem + "btnContainer/objBtnContent(Clone)#1", "wait 2", "tap " + Gem + "ScrollView/objScrollContent/prefabScrollItem(Clone)#" + pack + "/btnSelect", "wait 2");
		}

		[Fact]
		public void EachTabOpensFromTheTopBar_TheLpRefillFillsLpForFiveGems_BackLeavesTheShop()
		{
			using (var world = Enter())
			{
				// Each pair is a top-bar button and a text its page must show; the gem tab shows
				// the age check because no age is registered yet.
				var tabs = new[,]
				{
					{ "btnGotoSpecialShop", "試練の塔" }, { "btnGotoEventShop", "試練の塔交換所" }, { "btnGotoDeckShop", "デッキショップ" },
					{ "btnGotoItemShop", "アイテムショップ" }, { "btnGotoGoldShop", "ゴールド × 1000" }, { "btnGotoGemShop", "年齢確認" },
				};
				for (int i = 0; i < tabs.GetLength(0); i++)
				{
					world.Do("tap " + Top + tabs[i, 0]);
					Settle(world, tabs[i, 1]);
				}
				GameServer.PlayerState player = PlayerOf(world);
				player.ActionPoint = 3;
				int gems = player.CrystalFree;
				world.Do("tap " + Top + "btnRecoveryAction", "wait 1", "tap " + World.Modals + "ShopRecoveryModal(Clone)/btnOk");
				Settle(world, "LPを全回復させました");
				// From 3 LP the refill leaves 23 and costs 5 free gems.
				Assert.Equal(new[] { 23, gems - 5 }, new[] { player.ActionPoint, player.CrystalFree });
				world.Do("tap " + One, "wait 1", "tap " + Top + "btnRecoveryAction", "wait 1", "tap " + World.Modals + "ShopRecoveryModal(Clone)/btnOk");
				// A second refill right afterwards is turned down as not needed.
				Settle(world, "回復不要");
				world.Do("tap " + One, "wait 1", "tap " + World.Modals + "headerPrefab(Clone)/BackButton");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
			}
		}

		[Fact]
		public void TheAgeIsAskedOnce_ThePacksListWithTheirPrices_TheStoreRefusesAnUnpaidPurchase()
		{
			using (var world = Enter("SHOP", "年齢確認"))
			{
				Age(world, 2000, 5);
				Settle(world, "年齢登録が完了しました");
				world.Do("tap " + One);
				BuyPack(world, 0);
				Assert.True(World.Showing("txtProductName text=\"ジェム750個\"") && World.Showing("txtPrice text=\"¥9800\""));
				// The purchase reaches the store, but since Paid is false no gems arrive: Crystal
				// stays 0 while the birth year and month are kept.
				Assert.Contains("purchase com.zaltarix.darma.j5", StandIn.Store.Calls);
				Assert.Equal(new[] { 2000, 5, 0 }, new[] { PlayerOf(world).BirthYear, PlayerOf(world).BirthMonth, PlayerOf(world).Crystal });
				world.Do("tap " + World.Modals + "headerPrefab(Clone)/BackButton");
				Settle(world, "通常ジェム購入");
				world.Do("tap " + World.Modals + "headerPrefab(Clone)/BackButton");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
				Open(world, "SHOP", "ジェム購入");
				// Reopening the shop lands on the gem page without the age page, because the age
				// is stored.
				Assert.False(World.Showing("年齢確認"));
			}
		}

		[Fact]
		public void APaidPackAddsItsGemsOnce_AMinorSeesTheMonthsSpendAndIsStoppedAtItsLimit()
		{
			using (var world = Enter("SHOP", "年齢確認"))
			{
				// Born in January of the year fourteen years back, the player is well under 16.
				int year = world.Server.Today.Year - 14;
				Age(world, year, 1);
				Settle(world, "20歳未満のユーザーは");
				world.Do("tap " + One);
				// Paid is shared across tests, so finally turns it off again even when an
				// assertion fails.
				StandIn.Store.Paid = true;
				try
				{
					BuyPack(world, 0);
					Settle(world, "購入完了");
					GameServer.PlayerState player = PlayerOf(world);
					// Pack 0 adds 5 paid gems and one purchase record.
					Assert.Equal(new[] { 5, 1 }, new[] { player.Crystal, player.GemPurchases.Count });
					var product = ZalrovelPurchaseManager.Instance.GetProduct("com.zaltarix.darma.j5");
					bool replayed = false;
					// Replaying the same receipt as a failed connection must call back without
					// adding the gems a second time.
					ZalrovelPurchaseManager.Instance.FailureConnectionProduct(product, product.receipt, () => replayed = true);
					world.RunUntil(() => replayed);
					Assert.Equal(5, player.Crystal);

					world.Do("tap " + One);
					Settle(world, "通常ジェム購入");
					world.Do("tap " + Gem + "btnFeeCheck", "wait 1");
					// One 120-yen purchase counts this month, so the remaining allowance is the
					// under-16 limit minus 120.
					Assert.True(World.Showing("月間合計課金額120円") && World.Showing("購入制限まで" + (GameServer.Server.LimitUnder16 - 120) + "円"));
					world.Do("tap " + World.Modals + "modal1ButtonPrefab(Clone)/Base/Right");
					BuyPack(world, 5);
					// Pack 5 is over the remaining limit: the warning shows, no j750 purchase
					// reaches the store, and the record count stays at one.
					Assert.True(World.Showing("月の購入制限額以上の商品を買おうとしています"));
					Assert.DoesNotContain("purchase com.zaltarix.darma.j750", StandIn.Store.Calls);
					Assert.Equal(1, player.GemPurchases.Count);
				}
				finally
				{
					StandIn.Store.Paid = false;
				}
			}
		}

		[Fact]
		public void GoldIsBoughtWithGemsAndTheSpecialShopExchangesByItsOwnCurrency_ShortOfThePriceTheServerRefuses()
		{
			using (var world = Enter())
			{
				GameServer.PlayerState player = PlayerOf(world);
				int gems = player.CrystalFree;
				// Gold row 0 costs 10 free gems and delivers 1000 gold as a gift.
				world.Do("tap " + Pages + "ShopGold/objScrollContent/prefabScrollItem(Clone)#0/btnSelect", "wait 1", "tap " + Two);
				Settle(world, "ゴールド × 1000を購入しました");
				Assert.Equal(gems - 10, player.CrystalFree);
				Assert.Contains(player.Gifts, gift => gift.item_type == "GOLD" && gift.item_num == 1000);

				world.Do("tap " + One, "wait 1", "tap " + Top + "btnGotoSpecialShop");
				Settle(world, "スペシャル");
				world.Do("tap " + Pages + "ShopSpecial/main/spShopBtn(Clone)#1");
				const string Shelf = Pages + "ShopSpecial/objStoreShelfContent/objPrefabStoreShelf(Clone)/mScrollItemParent/objPrefabScrollItem(Clone)#";
				Settle(world, "火竜 × 1");
				// On the special shelf, row 0's button is enabled and row 2's is not.
				Assert.Equal(new[] { true, false }, new[] { "0", "2" }.Select(row => Player.GameConsole.Find(Shelf + row + "/btnSelect").GetComponent<UnityEngine.UI.Button>().interactable));
				world.Do("tap " + Shelf + "0/btnSelect", "wait 1", "tap " + Two);
				Settle(world, "英雄の剣 × 1を獲得しました");
				// The exchange on row 0 takes 40 craft points.
				Assert.Equal(GameServer.StarterKit.CraftPoint - 40, player.CraftPoint);

				world.Do("tap " + One, "wait 1", "tap " + Top + "btnGotoGoldShop");
				Settle(world, "ゴールド × 12000");
				// 50 free gems is short of gold row 2's price, so the server refuses and the gems
				// stay at 50.
				player.CrystalFree = 50;
				world.Do("tap " + Pages + "ShopGold/objScrollContent/prefabScrollItem(Clone)#2/btnSelect", "wait 1", "tap " + Two);
				Settle(world, Refused);
				Assert.Equal(50, player.CrystalFree);
			}
		}

		[Fact]
		public void TheDeckShopAsksForEachCurrencyAndPreviewsTheDeck()
		{
			using (var world = Enter())
			{
				world.Do("tap " + Top + "btnGotoDeckShop");
				Settle(world, "デッキショップ");
				const string Row = Pages + "ShopDeck/ScrollView/objScrollContent/prefabScrollItem(Clone)#0/";
				// Each currency button asks its own confirmation naming a price of 500, and OK is
				// tapped each time.
				foreach (string[] pay in new[] { new[] { "btnGem", "ジェムを500個" }, new[] { "btnGold", "ゴールドを500" }, new[] { "btnTicket", "チケットを500枚" } })
				{
					world.Do("tap " + Row + pay[0], "wait 1");
					Assert.True(World.Showing(pay[1]));
					world.Do("tap " + Two, "wait 1");
				}
				world.Do("tap " + Row + "btnDeckDetail", "wait 1");
				Assert.True(World.Showing("deckNameText text=\"デッキ1\""));
			}
		}

		[Fact]
		public void AnExchangeCountsWithinItsBounds_ACardOpensItsDetail_ShortOfMedalsTheServerRefuses()
		{
			using (var world = Enter())
			{
				world.Do("tap " + Top + "btnGotoEventShop");
				Settle(world, "試練の塔交換所");
				world.Do("tap " + Pages + "ShopTrade/EventTradeMain/objScrollContent/prefabScrollItem(Clone)#0/eventActionBtn");
				Settle(world, "試練のメダル × 5");
				// The gold row has no limit (0): neither shown nor counted up is it grayed out.
				Assert.False(Player.GameConsole.Find(Trade + "2/grayOut").activeSelf);
				world.Do("call " + Trade + "2/tradeCount TradeCount.LongPressCountUp");
				Assert.False(Player.GameConsole.Find(Trade + "2/grayOut").activeSelf);
				string count = "call " + Trade + "1/tradeCount TradeCount.LongPress";
				// At 1, counting down stays at 1; twelve steps up stop at 10, and eight steps down
				// then leave 2, which the buy exchanges for 10 medals.
				world.Do(count + "CountDown");
				Assert.Equal("1", Count());
				world.Do(Enumerable.Repeat(count + "CountUp", 12).ToArray());
				Assert.Equal("10", Count());
				world.Do(Enumerable.Repeat(count + "CountDown", 8).ToArray());
				world.Do("tap " + Trade + "0/imgItemIcon", "wait 1");
				Assert.True(World.Showing("CardDetailModal(Clone)"));
				world.Do("tap " + World.Modals + "CardDetailModal(Clone)/btnModalClose", "wait 1", "tap " + Trade + "1/btnBuy", "wait 1", "tap " + Two);
				Settle(world, "ハイLPポーション × 2を獲得しました");
				GameServer.PlayerState player = PlayerOf(world);
				Assert.Equal(GameServer.StarterKit.Medals - 10, player.Items.Find(item => item.item_id == GameServer.StarterKit.MedalId).num);

				world.Do("tap " + One, "wait 1", "tap " + Pages + "ShopTrade/EventTradeMain/objScrollContent/prefabScrollItem(Clone)#0/eventActionBtn");
				Settle(world, "試練のメダル × 5");
				// Back on the list, row 1 is grayed out, and a buy there anyway is refused by the
				// server.
				Assert.True(Player.GameConsole.Find(Trade + "1/grayOut").activeSelf);
				world.Do("tap " + Trade + "1/btnBuy", "wait 1", "tap " + Two);
				Settle(world, Refused);
			}
		}

		static string Count()
		{
			// The count text of trade row 1, which the long-press calls change.
			return Player.GameConsole.Find(Trade + "1/tradeCount/txtCount").GetComponent<UnityEngine.UI.Text>().text;
		}

		[Fact]
		public void ATradeLinkOpensThatExchangeShopAndExchanges_AndBackListsTheShopsEachOpeningItsOwn()
		{
			// TRADE:1 opens that exchange directly, and Enter settles on its points text.
			using (var world = Enter("TRADE:1", "必要ポイント:3"))
			{
				Assert.True(World.Showing("txtSceneName text=\"試練の塔交換所\""));
				world.Do("tap SceneController/SceneRootObject/Trade/TradeBuyPage/objScrollContent/prefabScrollItem(Clone)#2/btnBuy", "wait 1", "tap " + Two);
				Settle(world, "ゴールド × 1000を獲得しました");
				// Row 2 of this exchange costs 3 medals.
				Assert.Equal(GameServer.StarterKit.Medals - 3, PlayerOf(world).Items.Find(item => item.item_id == GameServer.StarterKit.MedalId).num);

				world.Do("tap " + One, "wait 1", "tap " + World.Modals + "headerPrefab(Clone)/BackButton");
				// Back from the trade page lists the exchange shops; row 1 opens the special
				// exchange, shown by its title.
				Settle(world, "eventNameTxt text=\"スペシャル交換所\"");
				world.Do("tap SceneController/SceneRootObject/Trade/TradeMainPage/objScrollContent/prefabScrollItem(Clone)#1/eventActionBtn");
				Settle(world, "eventTitleTxt text=\"スペシャル交換所\"");
			}
		}

		[Fact]
		public void TheMonthsLimitFollowsTheAgeFromTheBirthMonth_AndCountsThisMonthsPacksOnly()
		{
			using (var world = Enter())
			{
				GameServer.PlayerState player = PlayerOf(world);
				DateTime today = world.Server.Today;
				// This month's 610 counts toward total_purchase, and last month's 9800 does not.
				player.GemPurchases.Add(new GameServer.GemPurchase { Price = 610, Date = today });
				player.GemPurchases.Add(new GameServer.GemPurchase { Price = 9800, Date = today.AddMonths(-1) });
				// The first case has no birth date (0, 0) and expects -1 for both age and limit.
				var cases = new List<int[]> { new[] { 0, 0, -1, -1 } };
				// Each entry is years back, months forward, the expected age and the expected
				// limit. Born 16 years ago this month gives 16 and the under-20 limit, and one
				// month later gives 15 and the under-16 limit. Born 20 years ago gives 20 and no
				// limit (-1), and one month later gives 19.
				foreach (int[] age in new[] { new[] { 16, 0, 16, GameServer.Server.LimitUnder20 }, new[] { 16, 1, 15, GameServer.Server.LimitUnder16 }, new[] { 20, 0, 20, -1 }, new[] { 20, 1, 19, GameServer.Server.LimitUnder20 } })
				{
					// Moving the birth one month forward puts the birthday next month, so that
					// year of age is not yet complete.
					DateTime birth = today.AddYears(-age[0]).AddMonths(age[1]);
					cases.Add(new[] { birth.Year, birth.Month, age[2], age[3] });
				}
				foreach (int[] c in cases)
				{
					player.BirthYear = c[0];
					player.BirthMonth = c[1];
					NodeDataPNT1130 reply = null;
					// Sent straight through Connect with the pnt1130 code; the typed callback
					// receives the reply as NodeDataPNT1130.
					PrideTor.NetworkManager.Instance.Connect<NodeDataPNT1130>(ConnectionCode.pnt1130, new Dictionary<string, object> { { "node_param", new Dictionary<string, object> { { "code", "pnt1130" } } } }, data => reply = data);
					world.RunUntil(() => reply != null);
					Assert.Equal(new[] { c[2], c[3], 610 }, new[] { reply.age_info.age, reply.age_info.purchase_limit, reply.age_info.total_purchase });
				}
			}
		}
	}
}
