/*
 * Drives the card management screen through its UI and checks both the console dump and the test
 * server's player record. Each test builds its own World with Enter, which passes the tutorial and
 * login bonus, opens the footer's third button and closes the one-time explanation. OpenCard
 * reaches a card's detail by switching to its job tab and tapping the list object that holds it,
 * and Shown reads the listed card ids from the dump. Actions such as selling, levelling, crafting,
 * locking and bulk selling are then checked against the server's gold, copy count, level, craft
 * points and favourite fields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CardCollectionTests
	{
		const string Scene = "SceneController/SceneRootObject/CardManagement/";
		/// <summary>
		/// Modal prefabs sit under World.Modals rather than the scene root, so their paths are
		/// built from it.
		/// </summary>
		const string Footer = World.Modals + "footerPrefab(Clone)/";
		const string Detail = World.Modals + "CardDetailModal(Clone)/";
		const string Variety = World.Modals + "CardVarietyModal(Clone)/";
		const string Sort = World.Modals + "SortModal(Clone)/";
		// The starting cards beside the deck (StarterKit.AddCollection): a NINJA card with two copies to spare, an ELF card, a COMMON card at its top level
		const int Ninja = 11, Elf = 12, TopLevelCommon = 14;

		/// <summary>A player past the tutorial: the login bonus, the main page, the footer's Synthesis, the one-time explanation closed.</summary>
		static World Enter()
		{
			var world = new World();
			world.PastTheTutorial();
			world.ThroughTheLoginBonus();
			// The wait lets the main page settle before the footer tap; the one-time explanation
			// then appears before the list can be used.
			world.Do("wait 3", "tap " + Footer + "footerButton3");
			world.RunUntil(() => World.Showing("modalOnetimePrefab(Clone)"));
			// The explanation is stepped through and closed so later taps reach the list behind
			// it.
			world.Do("tap " + World.Modals + "modalOnetimePrefab(Clone)/rightObject", "wait 1", "tap " + World.Modals + "modalOnetimePrefab(Clone)/nextButtonObject", "wait 2");
			return world;
		}

		static GameServer.PlayerState State(World world)
		{
			// Single throws unless the server holds exactly one player, the one Enter created.
			return world.Server.Players.Single();
		}

		/// <summary>The card ids the list shows, page after page.</summary>
		static List<int> Shown()
		{
			string list = Player.GameConsole.Show();
			// Cutting at the first SceneControllerCanvas keeps only what comes before it; if the
			// marker is missing, IndexOf gives -1 and Substring throws.
			list = list.Substring(0, list.IndexOf("SceneControllerCanvas"));
			// Each sprite=cardN match yields N in dump order, duplicates kept.
			return Regex.Matches(list, "sprite=card(\\d+)").Select(match => int.Parse(match.Groups[1].Value)).ToList();
		}

		/// <summary>Taps the card in the list, on its job's tab (FIGHTER 1 to PRIEST 4), and waits for its detail.</summary>
		static void OpenCard(World world, int index)
		{
			// The tab button's suffix is the numeric jobType of the owned card with this index;
			// First throws if no such card is owned.
			world.Do("tap " + Scene + "btnViewTypeChange" + (int)UserData.Instance.Usercarddata.First(c => c.index == index).jobType, "wait 1");
			// Only active components count, so cards on other tabs are skipped.
			CardCollectionCard card = Object.FindObjectsOfType(typeof(CardCollectionCard)).Cast<CardCollectionCard>()
				.First(c => c.gameObject.activeInHierarchy && c.cardStatus.index == index);
			// The path picks the page view by the card's grandparent sibling index and the card by
			// its own, using the console's #n for the n-th same-named child.
			world.Do("tap " + Scene + "objCardViewParent/prefabCardView(Clone)#" + card.transform.parent.parent.GetSiblingIndex()
				+ "/objCardParent/prefabCard(Clone)#" + card.transform.GetSiblingIndex());
			world.RunUntil(() => World.Showing("CardDetailModal(Clone)"));
		}

		[Fact]
		public void TheCollectionShowsTheOwnedCardsByJobTabAndPageSwitchesModeAndGoesBackToTheMainPage()
		{
			using (var world = Enter())
			{
				Assert.True(World.Showing("txtPageCount text=\"1 / 4\""));
				// The page and the next are built: 24 owned cards.
				Assert.Equal(24, Shown().Intersect(State(world).Cards.Select(card => card.card_id)).Count());
				world.Do("tap " + Scene + "btnRightSlide", "wait 1");
				Assert.True(World.Showing("txtPageCount text=\"2 / 4\""));
				world.Do("tap " + Scene + "btnViewTypeChange2", "wait 1");
				// Enumerable.Range(2001, 8) is 2001 to 2008; sorting makes the check ignore list
				// order.
				Assert.Equal(Enumerable.Range(2001, 8), Shown().OrderBy(id => id));
				Assert.True(World.Showing("txtPageCount text=\"1 / 1\""));
				world.Do("tap " + Scene + "btnViewModeChange", "wait 1");
				// The other view mode shows the craft-point balance, still the starter kit's
				// amount here.
				Assert.True(World.Showing("所持ブルーエーテル\n" + GameServer.StarterKit.CraftPoint));
				world.Do("tap " + Footer + "footerButton1");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
			}
		}

		[Fact]
		public void TheSortPopupFiltersAndOrdersTheListAndResets()
		{
			using (var world = Enter())
			{
				// The unfiltered count, compared after the reset below.
				int all = Shown().Count;
				world.Do("tap " + World.Modals + "headerPrefab(Clone)/SortButton", "tap " + Sort + "btnFilterRareUR", "tap " + Sort + "btnDecision", "wait 1");
				Assert.Equal(new[] { 1010, 2008, 3008, 4008 }, Shown());
				world.Do("tap " + World.Modals + "headerPrefab(Clone)/SortButton", "tap " + Sort + "btnReset", "tap " + Sort + "btnStateAtk",
					"tap " + Sort + "btnOrderDescend", "tap " + Sort + "btnDecision", "wait 1");
				// Each shown id maps to the atk of the first owned card with that id.
				List<int> atk = Shown().Select(id => UserData.Instance.Usercarddata.First(card => card.cardId == id).atk).ToList();
				Assert.Equal(all, atk.Count);
				// Descending ATK order means the mapped list equals itself sorted descending.
				Assert.Equal(atk.OrderByDescending(value => value), atk);
				// The closing reset returns the popup to its defaults.
				world.Do("tap " + World.Modals + "headerPrefab(Clone)/SortButton", "tap " + Sort + "btnReset", "tap " + Sort + "btnDecision", "wait 1");
			}
		}

		[Fact]
		public void TheDetailShowsTheCardsTabsAndZoomLocksAndUnlocksItAndMakesItTheFavourite()
		{
			using (var world = Enter())
			{
				OpenCard(world, Ninja);
				Assert.True(World.Showing("txtCardName text=\"下忍\"") && World.Showing("txtJobType text=\"ニンジャ\""));
				world.Do("tap " + Detail + "btnStoryView");
				Assert.True(World.Showing("修行中の忍び。"));
				world.Do("tap " + Detail + "btnZoomCardOpen");
				Assert.True(World.Showing("imgZoomCard sprite=icard02001"));
				// The lock is stored in the server card's favorite field: 1 after the first tap, 0
				// after the second.
				world.Do("tap " + Detail + "zoomCardParent/btnZoomCardClose", "tap " + Detail + "btnLockTypeChange", "wait 2");
				Assert.Equal(1, State(world).Card(Ninja).favorite);
				Assert.True(World.Showing("imgLock"));
				world.Do("tap " + Detail + "btnLockTypeChange", "wait 2");
				Assert.Equal(0, State(world).Card(Ninja).favorite);
				// Setting the favourite needs confirmation on the two-button modal; afterwards the
				// button is disabled for that card.
				world.Do("tap " + Detail + "btnFavoriteChange", "wait 1", "tap " + World.Modals + "modal2ButtonPrefab(Clone)/Base/Right", "wait 2");
				Assert.Equal(Ninja, State(world).FavoriteCardIndex);
				Assert.True(World.Showing("btnFavoriteChange [button disabled]"));
			}
		}

		[Fact]
		public void SellingOneCardPaysItsPriceAndALockedCardIsRefused()
		{
			using (var world = Enter())
			{
				int gold = State(world).Gold;
				OpenCard(world, Ninja);
				world.Do("tap " + Detail + "btnOpenSellPopup", "wait 2", "tap " + World.Modals + "CardSellModal(Clone)/btnOk", "wait 2");
				// The NINJA card has three copies, so selling one leaves 2 and pays 10 gold.
				Assert.Equal(2, State(world).Card(Ninja).num);
				Assert.Equal(gold + 10, State(world).Gold);
				Assert.True(World.Showing("txtGoldCount text=\"" + (gold + 10) + "\""));
				OpenCard(world, Elf);
				world.Do("tap " + Detail + "btnOpenSellPopup", "wait 2");
				// The ELF card is owned once, so its sale cannot be confirmed.
				Assert.True(World.Showing("btnOk [button disabled]"));
				world.Do("tap " + World.Modals + "CardSellModal(Clone)/btnCancel", "wait 2");
				OpenCard(world, Ninja);
				// Once locked, the sale is refused: the console shows crd1220 and the count stays
				// 2.
				world.Do("tap " + Detail + "btnLockTypeChange", "wait 2", "tap " + Detail + "btnOpenSellPopup", "wait 2", "tap " + World.Modals + "CardSellModal(Clone)/btnOk");
				world.RunUntil(() => World.Showing("crd1220"));
				Assert.Equal(2, State(world).Card(Ninja).num);
			}
		}

		[Fact]
		public void LevellingUpSpendsCopiesAndGoldAndTooFewCopiesAreRefused()
		{
			using (var world = Enter())
			{
				int gold = State(world).Gold;
				OpenCard(world, Ninja);
				world.Do("tap " + Detail + "btnOpenLevelupPopup", "wait 2");
				Assert.True(World.Showing("txtResourceValue text=\"100\""));
				world.Do("tap " + Variety + "btn3", "wait 2");
				// Confirming spends one of the three copies and the 100 gold shown.
				Assert.Equal(2, State(world).Card(Ninja).card_lv);
				Assert.Equal(2, State(world).Card(Ninja).num);
				Assert.Equal(gold - 100, State(world).Gold);
				OpenCard(world, Elf);
				// The ELF card needs one more copy, so no level-up button is offered.
				Assert.True(World.Showing("あと1枚で\nレベルアップ可能"));
				Assert.False(World.Showing("btnOpenLevelupPopup"));
			}
		}

		[Fact]
		public void CraftingSpendsCraftPointsAndTooFewAreRefused()
		{
			using (var world = Enter())
			{
				OpenCard(world, Elf);
				world.Do("tap " + Detail + "btnOpenCraftPopup", "wait 2", "tap " + Variety + "btn3", "wait 2");
				// Crafting takes the ELF card from 1 copy to 2 and costs 10 craft points.
				Assert.Equal(2, State(world).Card(Elf).num);
				Assert.Equal(GameServer.StarterKit.CraftPoint - 10, State(world).CraftPoint);
				OpenCard(world, 10);
				world.Do("tap " + Detail + "btnOpenCraftPopup", "wait 2");
				// Card index 10 needs more points than remain, so the popup shows the shortage
				// text and no confirm button.
				Assert.True(World.Showing("エーテルが不足しています"));
				Assert.False(World.Showing("btn3"));
			}
		}

		[Fact]
		public void BulkSellKeepsOneOfEachTopLevelDuplicateAndShowsTheGoldReceived()
		{
			using (var world = Enter())
			{
				int gold = State(world).Gold;
				world.Do("tap " + Scene + "btnBulkSell", "wait 2");
				// Two spare copies of the top-level COMMON card are counted, 20 gold for both.
				Assert.True(World.Showing("txtCountN text=\"2\"") && World.Showing("txtGold text=\"20\""));
				world.Do("tap " + World.Modals + "CardCollectionBulkSellConfirmPopup(Clone)/btnOk", "wait 2");
				Assert.True(World.Showing("txtGetGold text=\"20\""));
				// One copy is kept, not sold.
				Assert.Equal(1, State(world).Card(TopLevelCommon).num);
				Assert.Equal(gold + 20, State(world).Gold);
			}
		}
	}
}
