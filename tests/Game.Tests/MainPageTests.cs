/*
 * Exercises the main page with its header, footer, banners, notices, missions, profile and LP
 * recovery, and holds helpers that other test classes reuse. LoggedIn gives a player just past the
 * download. Send fires one server request and waits until its reply is handled. OnMainPage takes a
 * player through the tutorial, the login bonus and the main page's one-time explanation, and
 * leaves the notices modal open, so most tests close it first. Checks read on-screen text through
 * GameConsole paths and compare it with the server's PlayerState, which tests also change directly
 * between steps.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class MainPageTests
	{
		const string Page = "SceneController/SceneRootObject/MainPage/";
		/// <summary>
		/// UI paths under the modal root. Tests join them with child names to build tap and call
		/// commands.
		/// </summary>
		const string Header = World.Modals + "headerPrefab(Clone)/";
		const string Footer = World.Modals + "footerPrefab(Clone)/";
		const string Onetime = World.Modals + "modalOnetimePrefab(Clone)/";
		const string Notices = World.Modals + "infoMenuModal(Clone)/";
		const string Missions = World.Modals + "MissonPopUp(Clone)";
		const string Ok = World.Modals + "modal1ButtonPrefab(Clone)/Base/Right";

		/// <summary>Registered and downloaded (the tutorial ahead), logged in.</summary>
		public static World LoggedIn()
		{
			var world = new World();
			world.Register();
			world.FinishDownload();
			// The user id is set once the login reply is handled, so waiting for it means later
			// requests go out as a logged-in player.
			world.RunUntil(() => !string.IsNullOrEmpty(UserData.Instance.UserID));
			return world;
		}

		/// <summary>Sends a request as the game does and runs frames until its reply is handled.</summary>
		public static void Send(World world, string code, string key = null, object value = null)
		{
			// Each request is wrapped in node_param with its code, as the game sends it. One
			// optional extra field can be added through key and value.
			var param = new Dictionary<string, object> { { "code", code } };
			if (key != null)
			{
				param[key] = value;
			}
			bool done = false;
			// The connection code enum is parsed from the code string, so code must match an enum
			// name exactly or Parse throws. The reply is taken as raw text and is used only to
			// mark the request done.
			PrideTor.NetworkManager.Instance.Connect((ConnectionCode)System.Enum.Parse(typeof(ConnectionCode), code), new Dictionary<string, object> { { "node_param", param } }, (string data) => done = true);
			world.RunUntil(() => done);
		}

		/// <summary>A player past the tutorial through the login bonus to the main page, its one-time explanation read, the notices open.</summary>
		static World OnMainPage(GameServer.Server server = null, System.Action<GameServer.PlayerState> before = null)
		{
			var world = new World(server);
			// before is passed on to PastTheTutorial; the LP test uses it to set ActionPoint to 3.
			world.PastTheTutorial(before);
			world.ThroughTheLoginBonus();
			world.RunUntil(() => World.Showing("メインページ紹介"));
			// Runs for pages 1 to 6, tapping the right arrow six times with a wait after each tap
			// so every page settles before the next one.
			for (int page = 1; page < 7; page++)
			{
				world.Do("tap " + Onetime + "rightObject", "wait 1");
			}
			// On the last page the next button closes the explanation, and after that the notices
			// modal opens.
			world.Do("tap " + Onetime + "nextButtonObject");
			world.RunUntil(() => World.Showing("サービス開始のお知らせ"));
			return world;
		}

		static string Text(string path)
		{
			return Player.GameConsole.Find(path).GetComponent<UnityEngine.UI.Text>().text;
		}

		// The item showing the banner of that number: an item at place n shows banner n of the three, wrapped.
		static BannerButton Banner(int number)
		{
			// Items sit 600 units apart on x, so x divided by 600 and rounded gives each item's
			// place. The double modulo keeps negative places in 0 to 2: x = -600 gives -1, then
			// (-1 % 3 + 3) % 3 = 2. Single requires exactly one item for each banner number.
			return Player.GameConsole.Find(Page + "m_canpainBanner/m_fixedScroll/m_infiniteScroll").transform.Cast<UnityEngine.Transform>()
				.Single(t => ((int)System.Math.Round(((UnityEngine.RectTransform)t).anchoredPosition.x / 600) % 3 + 3) % 3 == number).GetComponent<BannerButton>();
		}

		[Fact]
		public void TheHeaderShowsThePlayersBalances_TheBannersPageAndFollowTheirLinks()
		{
			using (var world = OnMainPage())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				// LP shows as 20 / 20, and the gem count is paid plus free crystals added
				// together.
				Assert.Equal(new[] { player.Name, "20 / 20", (player.Crystal + player.CrystalFree).ToString(), player.Gold.ToString() },
					new[] { Text(Header + "txtSceneName"), Text(Header + "txtLpCount"), Text(Header + "Txt Gem Count"), Text(Header + "txtGoldCount") });
				Assert.True(World.Showing("ClearMissionPanel"));
				// Banner 2 opens an outside page; the last entry in the engine's list of opened
				// URLs shows which one.
				Banner(2).OnClickBanner();
				Assert.Equal("https://www.game.example/news/", StandIn.Engine.OpenedUrls.Last());
				var scroll = Player.GameConsole.Find(Page + "m_canpainBanner/m_fixedScroll").GetComponent<FixedScrollRect>();
				// Left and then right each scroll one step, so the index goes to -1 and back to 0.
				// Each wait lets the scroll finish moving.
				world.Do("call " + Page + "m_canpainBanner CanpainBanner.OnClickLeftButton", "wait 1");
				Assert.Equal(-1, scroll.IndexingPosition);
				world.Do("call " + Page + "m_canpainBanner CanpainBanner.OnClickRightButton", "wait 1");
				Assert.Equal(0, scroll.IndexingPosition);
				// Banner 0 leads to the gacha scene.
				Banner(0).OnClickBanner();
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.GACHA);
			}
		}

		[Fact]
		public void TheNoticesOpenOnceAfterTheTitle_ARowShowsItsTextAndTheCloseReturnsToTheMainPage()
		{
			using (var world = OnMainPage())
			{
				// Opens the notice row with the #1 suffix, whose detail text is then checked.
				world.Do("tap " + Notices + "infoController/NodeContent/ScrollPrefab(Clone)#1/btnGoEvents", "wait 1");
				Assert.True(World.Showing("txtMainContent text=\"ジェム100個とゴールドのお得なパック"));
				world.Do("tap " + World.Modals + "NodeContentModalPrefab(Clone)/btnClose", "wait 1", "tap " + Notices + "Modal Main/Btn Close", "wait 1");
				Assert.False(World.Showing("infoMenuModal(Clone)") || World.Showing("NodeContentModalPrefab(Clone)"));
				// Coming back to the main page through the footer must not open the notices again.
				// The three-second wait gives them time to appear if they were going to.
				world.Do("tap " + Footer + "footerButton1");
				world.RunUntil(() => World.Showing("ClearMissionPanel"));
				world.Do("wait 3");
				Assert.False(World.Showing("infoMenuModal(Clone)"));
			}
		}

		[Fact]
		public void MissionsSwitchTabsClaimOneAndAllAndShowARewardsDetails()
		{
			using (var world = OnMainPage())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				// Potions (item 1) and gold are read before claiming, so later checks are relative
				// to them.
				int potions = player.Items.Single(i => i.item_id == 1).num;
				int gold = player.Gold;
				world.Do("call " + Page + "m_missionButton MissionButton.OnClickThisButton");
				world.RunUntil(() => World.Showing("ゲームにログインしよう"), 3);
				world.Do("call " + Missions + "/content/missonPanelPrefab(Clone)#1 MissionPanel.OnClickGetButton", "wait 1");
				Assert.True(World.Showing("LPポーション×1を受け取りました"));
				Assert.Equal(potions + 1, player.Items.Single(i => i.item_id == 1).num);
				// The claimed row now shows its check mark.
				Assert.True(Player.GameConsole.Find(Missions + "/content/missonPanelPrefab(Clone)#1/CheckTextObject").activeSelf);
				// The Event tab: a done mission, then one whose reward is a card.
				world.Do("tap " + Ok, "call " + Missions + " MissionWindow.OnClickEventButton", "wait 1", "call " + Missions + "/content/missonPanelPrefab(Clone)#1 MissionPanel.OnClickInfoButton", "wait 1");
				Assert.Equal("剣聖", Text(World.Modals + "MissionCheckpopup(Clone)/ItemName"));
				// The all-get button is listed as a plain button, not a disabled one, so it can be
				// pressed.
				Assert.True(World.Showing("allGetButton [button]\n"));
				world.Do("tap " + World.Modals + "MissionCheckpopup(Clone)/MissionCheckPopUpMain/CloseButton", "call " + Missions + " MissionWindow.OnClickAllGetButton", "wait 1");
				Assert.True(World.Showing("達成済みの報酬を全て受け取りました"));
				// The all-get claim adds 1000 gold, and the header shows the new total.
				Assert.Equal(gold + 1000, player.Gold);
				Assert.Equal(player.Gold.ToString(), Text(Header + "txtGoldCount"));
				// The mission button's count of done missions, drawn as digit sprites.
				Assert.Equal("whiteBNumberSprites3", Player.GameConsole.Find(Page + "m_missionButton/ClearMissionNumber/NumberImage(Clone)#0").GetComponent<UnityEngine.UI.Image>().sprite.name);
			}
		}

		[Fact]
		public void AClaimedMissionIsNotRewardedAgain()
		{
			using (var world = LoggedIn())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				int gold = player.Gold;
				// The first request claims 101, 201 and the level-10 mission; the second repeats
				// 101. Gold rises by 500 in total, and only 101 and 201 are recorded as claimed,
				// so the repeat pays nothing and the level mission is left out.
				Send(world, "msn1210", "mission_id", new List<int> { 101, 201, (int)MISSIONID.USER_LEVEL_10 });
				Send(world, "msn1210", "mission_id", new List<int> { 101 });
				Assert.Equal(gold + 500, player.Gold);
				Assert.Equal(new[] { 101, 201 }, player.MissionClaims.Keys.OrderBy(id => id));
			}
		}

		[Fact]
		public void TheProfileShowsThePlayer_AnEmptyNameIsRefusedAndARenameReachesTheHeader()
		{
			using (var world = OnMainPage())
			{
				string profile = World.Modals + "profileModal(Clone)/";
				string rename = World.Modals + "renameModal(Clone)/";
				// Closes the notices first, since they cover the main page.
				world.Do("tap " + Notices + "Modal Main/Btn Close", "tap " + Page + "m_profileButton", "wait 1");
				Assert.Equal(world.Server.Players.Single().Name, Text(profile + "txtUserName"));
				world.Do("tap " + profile + "btnRename", "wait 1", "type " + rename + "nameInputField ", "tap " + rename + "btnOk", "wait 1");
				// With an empty name OK is not interactable, so the tap before this did nothing.
				Assert.False(Player.GameConsole.Find(rename + "btnOk").GetComponent<UnityEngine.UI.Button>().interactable);
				world.Do("type " + rename + "nameInputField 新しい名前", "tap " + rename + "btnOk", "wait 1");
				Assert.Equal("新しい名前", world.Server.Players.Single().Name);
				// The header is checked after coming back through the footer, once the page has
				// been reloaded.
				world.Do("tap " + Footer + "footerButton1");
				world.RunUntil(() => World.Showing("txtSceneName text=\"新しい名前\""));
			}
		}

		[Fact]
		public void LpComesBackAPointEach180sOfTheServersClock_TheLpButtonRecoversLpForFiveGems_TheGoldButtonOpensTheShop_WithTooFewGemsTheGemShopIsOffered()
		{
			// Starting at 3 LP leaves room below the maximum of 20 for the regeneration and
			// recovery checks.
			using (var world = OnMainPage(before: player => player.ActionPoint = 3))
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				int gems = player.CrystalFree;
				// The login reply's time to the next LP point lies within one regeneration period.
				Assert.InRange(UserData.Instance.Nodehead.action_point_gain_time, 1, GameServer.Server.LpSeconds);
				// Moving the server clock one full period forward gives one point, so 3 becomes 4
				// and the countdown reads from 0.
				world.Server.Seconds += GameServer.Server.LpSeconds;
				world.Do("tap " + Notices + "Modal Main/Btn Close", "tap " + Footer + "footerButton1");
				world.RunUntil(() => Text(Header + "txtLpCount") == "4 / 20" && Text(Header + "txtLpGainTime").StartsWith("あと 0"));
				world.Do("tap " + Header + "btnLpRecovery", "wait 1", "tap " + World.Modals + "ShopRecoveryModal(Clone)/btnOk", "wait 1");
				Assert.True(World.Showing("LPを回復しました"));
				// Recovery adds the full 20 on top of 4, giving 24 over a maximum of 20, and costs
				// 5 free gems.
				Assert.Equal(new[] { "24 / 20", (gems - 5).ToString() }, new[] { Text(Header + "txtLpCount"), Text(Header + "Txt Gem Count") });
				world.Do("tap " + Ok, "wait 1", "tap " + Header + "btnGotoShopForGold");
				// The gold button sets the direct transition value to 2 before the shop scene
				// loads.
				Assert.Equal(2, UserData.Instance.mMenuDirectTransition);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.SHOP);
				player.ActionPoint = 3;
				// With 4 gems, one short of the cost of 5, recovery is refused and no gems are
				// taken.
				player.CrystalFree = 4;
				world.Do("wait 2", "tap " + Header + "btnLpRecovery", "wait 1", "tap " + World.Modals + "ShopRecoveryModal(Clone)/btnOk", "wait 1");
				Assert.True(World.Showing("ジェム不足"));
				Assert.Equal(4, player.CrystalFree);
				// The dialog's right button leads on to the gem purchase page.
				world.Do("tap " + World.Modals + "modal2ButtonPrefab(Clone)/Base/Right");
				world.RunUntil(() => World.Showing("txtSceneName text=\"ジェム購入\""));
			}
		}

		[Fact]
		public void TheFooterButtonsGoToTheirScenes_WithARaisedDidTheyAskForAReloginAndReturnToTheTitle()
		{
			using (var world = OnMainPage())
			{
				var scenes = new[] { SceneName.CHALLENGE, SceneName.MAINPAGE, SceneName.GACHA, SceneName.CARDMANEGEMENT, SceneName.ARCADE, SceneName.MENU };
				// Walks the footer from the last button down to button 1, tapping each and waiting
				// for its scene. Button 0 is kept for the relogin check. The waits space out the
				// taps so each scene change finishes first.
				for (int i = scenes.Length - 1; i > 0; i--)
				{
					world.Do("wait 2", "tap " + Footer + "footerButton" + i);
					world.RunUntil(() => SceneController.Instance.CurrentScene == scenes[i]);
				}
				// Raising the server's Did setting and sending hom1210 changes what the client
				// holds. After that, the next footer tap asks for a relogin and leads back to the
				// title.
				world.Server.Settings.Did++;
				Send(world, "hom1210");
				world.Do("wait 2", "tap " + Footer + "footerButton0");
				world.RunUntil(() => World.Showing("再ログインしてください"), 3);
				world.Do("tap " + Ok);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.TITLE);
			}
		}

		[Fact]
		public void TheOneTimeExplanationShowsOnTheFirstVisitOnly()
		{
			var server = new GameServer.Server();
			server.Settings.TutorialCount = 4;
			server.Start();
			try
			{
				string home;
				using (var first = OnMainPage(server))
				{
					home = first.Home;
				}
				// The same device data on a second start reaches the notices without showing the
				// explanation again.
				using (var second = new World(server, home))
				{
					second.TapToStart();
					second.RunUntil(() => World.Showing("サービス開始のお知らせ"));
					Assert.False(World.Showing("メインページ紹介"));
				}
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
