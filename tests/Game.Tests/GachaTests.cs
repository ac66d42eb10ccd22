using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class GachaTests
	{
		const string Gacha = "SceneController/SceneRootObject/Gacha/";
		/// <summary>
		/// A button's number, cast from FooterVer2.ButtonType, is appended to this prefix to name
		/// that footer button.
		/// </summary>
		const string Footer = World.Modals + "footerPrefab(Clone)/footerButton";

		/// <summary>A player past the tutorial, logged in, on the gacha through the footer's "Gacha".</summary>
		static World AtGacha()
		{
			var world = new World();
			world.PastTheTutorial();
			world.ThroughTheLoginBonus();
			world.Do("wait 5", "tap " + Footer + (int)FooterVer2.ButtonType.Gacha);
			world.RunUntil(() => ShowingDisplay("CrysyalGacha"));
			return world;
		}

		/// <summary>Whether this display of the gacha is on.</summary>
		static bool ShowingDisplay(string name)
		{
			// The space and the line end around the name make only an object of exactly this name
			// match. An object whose longer name contains it does not match.
			return World.Showing(" " + name + System.Environment.NewLine);
		}

		static GameServer.PlayerState Player(World world)
		{
			// Single throws unless the server holds exactly one player.
			return world.Server.Players.Single();
		}

		/// <summary>Yes on the guide, then the skip button until the draw's effects are over.</summary>
		static void DrawAndSkip(World world, string button)
		{
			// The guide's Yes is tapped in the same Do, right after the draw button.
			world.Do("tap " + Gacha + button, "tap " + World.Modals + "GachaDialogGuide(Clone)/mBtnYes");
			world.RunUntil(() => World.Showing("btnEffectSkip"));
			// One tap may not end every effect, so the button is tapped until it is gone.
			while (World.Showing("btnEffectSkip"))
			{
				world.Do("tap " + Gacha + "btnEffectSkip", "wait 0.5");
			}
		}

		[Fact]
		public void EachTabShowsItsGachasCostsAndTheBannerOpensItsInfoPage()
		{
			using (var world = AtGacha())
			{
				// The gem gacha costs 30 for one draw and 300 for ten.
				Assert.True(World.Showing("txtOneTimes text=\"30\"") && World.Showing("txtTenTimes text=\"300\""));
				world.Do("tap " + Gacha + "btnLimitedGachaView");
				Assert.True(ShowingDisplay("LimitedGacha") && World.Showing("txtTenTimes text=\"10\"") && World.Showing("UR確定ガチャチケット</color> : 1"));
				world.Do("tap " + Gacha + "btnGoldGachaView");
				Assert.True(ShowingDisplay("GoldGacha") && World.Showing("txtTenTimes text=\"500G\"") && World.Showing("所持ゴールド</color> : " + Player(world).Gold));
				world.Do("tap " + Gacha + "GoldGacha/btnOpenWeb");
				world.RunUntil(() => World.Showing("ガチャ情報"));
				Assert.EndsWith("web/gacha/info_301.html", global::Player.GameConsole.Find(World.Modals + "webViewModal(Clone)").GetComponent<WebviewModal>().url);
			}
		}

		[Fact]
		public void DrawingOnceTenTimesAndDailyShowsTheCardsDrawnAndTheBalancesAndCardsFollow()
		{
			using (var world = AtGacha())
			{
				GameServer.PlayerState p = Player(world);
				// Gems count paid and free together, as the header shows them.
				int owned = p.Cards.Sum(card => card.num), gems = p.Crystal + p.CrystalFree, gold = p.Gold;
				DrawAndSkip(world, "CrysyalGacha/btnOneTimes");
				Assert.True(ShowingDisplay("GachaSimpleResult") && World.Showing("Txt Gem Count text=\"" + (gems - 30) + "\""));
				// The client's card count must match the server's after the draw.
				Assert.Equal(p.Cards.Sum(card => card.num), UserData.Instance.Usercarddata.Sum(card => card.num));
				Assert.Equal(owned + 1, UserData.Instance.Usercarddata.Sum(card => card.num));
				world.Do("tap " + Gacha + "GachaSimpleResult/btnOKForSimple");
				world.RunUntil(() => ShowingDisplay("CrysyalGacha"));

				DrawAndSkip(world, "CrysyalGacha/btnOnceDay");
				world.Do("tap " + Gacha + "GachaSimpleResult/btnOKForSimple");
				// The daily draw can be used once. After it, its button shows as disabled.
				world.RunUntil(() => World.Showing("btnOnceDay [button disabled]"));

				world.Do("tap " + Gacha + "btnGoldGachaView");
				DrawAndSkip(world, "GoldGacha/btnTenTimes");
				Assert.True(ShowingDisplay("GachaMultipleResult") && World.Showing("txtGoldCount text=\"" + (gold - 500) + "\""));
				// The 12 is 1 from the single draw, 1 from the daily draw and 10 from the gold
				// draw.
				Assert.Equal(owned + 12, UserData.Instance.Usercarddata.Sum(card => card.num));
				Assert.Equal(10, Enumerable.Range(0, 10).Count(i => World.Showing("card" + i + " sprite=none [button]")));
			}
		}

		[Fact]
		public void ADrawnCardOpensItsDetailWhereItIsLevelledUpAndSold()
		{
			using (var world = AtGacha())
			{
				// Four copies of every card the gem gacha draws, and gold enough: the drawn card can be levelled up.
				GameServer.PlayerState p = Player(world);
				foreach (GameServer.LotteryEntry entry in world.Server.Gachas[0].lottery)
				{
					var copies = new UserCardData();
					// Indexes above 1000 mark these added stacks. The lookup after the draw relies
					// on the player's own cards staying at or below 1000.
					copies.index = 1000 + entry.card_id;
					copies.card_id = entry.card_id;
					copies.card_lv = 1;
					copies.num = 4;
					p.Cards.Insert(0, copies);
				}
				p.Gold = 10000;
				DrawAndSkip(world, "CrysyalGacha/btnOneTimes");
				// This holds only if the draw lands on one of the added stacks. Single throws
				// unless exactly one stack grew from 4 to 5.
				UserCardData drawn = p.Cards.Single(card => card.index > 1000 && card.num == 5);
				world.Do("tap " + Gacha + "GachaSimpleResult/simpleCardBtn", "wait 2", "tap " + World.Modals + "CardDetailModal(Clone)/btnOpenLevelupPopup", "wait 2");
				world.Do("tap " + World.Modals + "CardVarietyModal(Clone)/btn3", "wait 2");
				Assert.Equal(2, drawn.card_lv);
				world.Do("tap " + Gacha + "GachaSimpleResult/simpleCardBtn", "wait 2", "tap " + World.Modals + "CardDetailModal(Clone)/btnOpenSellPopup", "wait 2");
				// These are read before the sale, so the sale's effect can be compared against
				// them.
				int num = drawn.num, gold = p.Gold;
				world.Do("tap " + World.Modals + "CardSellModal(Clone)/btnOk", "wait 2");
				Assert.Equal(num - 1, drawn.num);
				Assert.True(p.Gold > gold && World.Showing("txtGoldCount text=\"" + p.Gold + "\""));
			}
		}

		[Fact]
		public void TooLittleCurrencyShowsTheAlertAndTheShopConfirmGoesOnToTheGemShop()
		{
			using (var world = AtGacha())
			{
				int gems = Player(world).CrystalFree;
				world.Do("tap " + Gacha + "CrysyalGacha/btnTenTimes");
				Assert.True(World.Showing("ジェムが不足しています"));
				world.Do("tap " + World.Modals + "GachaDialogAlert(Clone)/mBtnOK");
				world.Do("tap " + World.Modals + "GachaDialogShopConfirm(Clone)/mBtnYes");
				// The menu's gem shop page forwards to the shop.
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.SHOP && World.Showing("txtSceneName text=\"年齢確認\""));
				Assert.Equal(gems, Player(world).CrystalFree);
			}
		}

		[Fact]
		public void AChallengeQuestsFirstWinOffersTheSurpriseGachaWhoseButtonOpensItsTabAndTheFooterLeavesToTheMainPage()
		{
			using (var world = ChallengeTests.OnChallengeList())
			{
				ChallengeTests.StartTheFirstNormalQuest(world);
				ChallengeTests.PlayToTheResult(world);
				ChallengeTests.TapTheResultUntil(world, "surpriseGachaPopup(Clone)");
				world.Do("tap " + World.Modals + "surpriseGachaPopup(Clone)/GachaButton");
				world.RunUntil(() => ShowingDisplay("GoldGacha"));
				world.Do("wait 2", "tap " + Footer + (int)FooterVer2.ButtonType.Main);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
			}
		}

		[Fact]
		public void TheServerTakesEachDrawsCostFromItsCurrencyAndRefusesTooLittleOrASecondDailyDraw()
		{
			using (var world = AtGacha())
			{
				GameServer.PlayerState p = Player(world);
				int owned = p.Cards.Sum(card => card.num), free = p.CrystalFree, gold = p.Gold, tickets = p.GachaTicket;
				// Only 10 paid gems, below the cost of 30. The single draw is then taken from free
				// gems, and paid gems stay at 10.
				p.Crystal = 10;
				Assert.Single(Draw(world, 101, GameServer.Server.GachaOne).card_list);
				Assert.Equal(new[] { 10, free - 30 }, new[] { p.Crystal, p.CrystalFree });
				Assert.NotNull(Draw(world, 101, GameServer.Server.GachaDaily));
				Assert.Null(Draw(world, 101, GameServer.Server.GachaDaily));
				// The ten draw is refused for too little currency. The check after shows that
				// nothing was taken.
				Assert.Null(Draw(world, 101, GameServer.Server.GachaTen));
				Assert.Null(Draw(world, 301, GameServer.Server.GachaDaily));
				Assert.Equal(new[] { 10, free - 30, gold }, new[] { p.Crystal, p.CrystalFree, p.Gold });
				// On gacha 301 the ten draw costs one ticket.
				Assert.Equal(10, Draw(world, 301, GameServer.Server.GachaTen).card_list.Count);
				Assert.NotNull(Draw(world, 201, GameServer.Server.GachaOne));
				// The card count grows by 1 from the gem draw, 1 from the daily draw, 10 from
				// gacha 301 and 1 from gacha 201.
				Assert.Equal(new[] { gold - 500, tickets - 1, owned + 1 + 1 + 10 + 1 }, new[] { p.Gold, p.GachaTicket, p.Cards.Sum(card => card.num) });
			}
		}

		// A gac1210 sent as the gacha sends it; null when the server refuses it.
		static NodeDataGAC1210 Draw(World world, int gachaId, int gachaType)
		{
			var answered = new List<string>();
			// This replaces any Log already set, and the Log is cleared to null afterwards.
			world.Server.Log = line => { lock (answered) { answered.Add(line); } };
			NodeDataGAC1210 reply = null;
			var param = new Dictionary<string, object> { { "code", "gac1210" }, { "gacha_id", gachaId }, { "gacha_type", gachaType } };
			PrideTor.NetworkManager.Instance.Connect<NodeDataGAC1210>(ConnectionCode.gac1210, new Dictionary<string, object> { { "node_param", param } }, data => reply = data);
			// A refusal shows only in the server's log. In that case reply stays null and null is
			// returned.
			world.RunUntil(() => reply != null || answered.Any(line => line.StartsWith("gac1210 -> {\"code\"")));
			world.Server.Log = null;
			return reply;
		}
	}
}
