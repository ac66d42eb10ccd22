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
			world.Server.Settings.TutorialCount = 4;
			world.Register();
			world.FinishDownload();
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.LOGINBONUS);
			world.Do("call SceneController SceneController.JumpLink " + link);
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MENU && World.Showing("txtSceneName text=\""));
			world.Do("wait 2");
			return world;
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
				Assert.True(World.Showing("txtPresentAttension text=\"4\""));
				world.Do("tap " + Menu + "Entrance/btnOpenHelp", "wait 1");
				Assert.True(World.Showing("txtTitle text=\"ヘルプ\""));
				world.Do("tap " + Popups + "HelpMenuModal(Clone)/Modal BG", "wait 1", "tap " + Menu + "Entrance/btnOpenRule", "wait 2");
				Assert.True(World.Showing("資金決済法に基づく表示"));
				world.Do("tap " + Popups + "RuleMenuModal(Clone)/Modal BG", "wait 1", "tap " + Menu + "Entrance/btnOpenEnquiry", "wait 1");
				world.Do("tap " + Popups + "modal2ButtonPrefab(Clone)/Base/Right", "wait 1");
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
				int copies = Player(world).Cards.Where(c => c.card_id == 2003).Sum(c => c.num), gems = Player(world).CrystalFree, gold = Player(world).Gold;
				world.Do("tap " + Menu + "Present/ScrollContent/itemPrefab(Clone)/btnReceive", "wait 2");
				Assert.True(World.Showing("影武者×1\n受け取りました") && World.Showing("未開封 : 3件"));
				Assert.Equal(copies + 1, UserData.Instance.Usercarddata.Where(c => c.cardId == 2003).Sum(c => c.num));
				world.Do("tap " + Popups + "MenuPresentReceivePopup(Clone)/btnOk", "wait 1", "tap " + Menu + "Present/btnBulkReceive", "wait 2");
				Assert.True(World.Showing("3個のアイテムを受け取りました") && World.Showing("未開封 : 0件"));
				Assert.True(World.Showing("txtGemCount text=\"" + (gems + 50) + "\"") && World.Showing("txtGoldCount text=\"" + (gold + 3000) + "\""));
				Assert.Equal(GameServer.StarterKit.Potions + 5, UserData.Instance.Useritemdata.Single(i => i.item_id == 1).num);
				world.Do("tap " + Popups + "MenuPresentReceivePopup(Clone)/btnOk", "wait 1", "tap " + Menu + "Present/btnGotoHistory", "wait 2");
				Assert.True(World.Showing("txtSceneName text=\"受取履歴\""));
				foreach (string received in new[] { "影武者×1", "ジェム×50", "ゴールド×3000", "LPポーション×5" })
				{
					Assert.True(World.Showing("txtItemData text=\"" + received + "\""), received);
				}
			}
		}
	}
}
