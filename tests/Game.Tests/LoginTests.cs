using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class LoginTests
	{
		static bool Showing(string text)
		{
			return Player.GameConsole.Show().Contains(text);
		}

		// Title -> start mode -> terms -> name -> usr1210 -> usr1110 -> the download modal
		static void Register(World world)
		{
			world.TapToStart();
			world.RunUntil(() => Showing("startModeSelectModal(Clone)"));
			world.Do("tap " + World.Modals + "startModeSelectModal(Clone)/btnNewUser");
			world.RunUntil(() => Showing("第1条"));
			world.Do("tap " + World.Modals + "agreementConfirmModal(Clone)/btnYes");
			world.RunUntil(() => Showing("playerNameInputModal(Clone)"));
			world.Do("tap " + World.Modals + "playerNameInputModal(Clone)/btnOk");
			world.RunUntil(() => Showing("ユーザー登録に成功しました"));
			world.Do("tap " + World.Modals + "modal1ButtonPrefab(Clone)/Base/Right");
			world.RunUntil(() => Showing("downloadManagerPrefab(Clone)"));
		}

		[Fact]
		public void NewDeviceRegistersWithADefaultNameAndGoesOnToTheDownload()
		{
			using (var world = new World())
			{
				Register(world);
				GameServer.PlayerState player = world.Server.Players.Single();
				Assert.Contains(player.Name, DefaultNames.Values);
				Assert.Contains(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey), player.Sids);
			}
		}

		[Fact]
		public void AnEmptyNameIsRefused()
		{
			using (var world = new World())
			{
				world.TapToStart();
				world.RunUntil(() => Showing("startModeSelectModal(Clone)"));
				world.Do("tap " + World.Modals + "startModeSelectModal(Clone)/btnNewUser");
				world.RunUntil(() => Showing("第1条"));
				world.Do("tap " + World.Modals + "agreementConfirmModal(Clone)/btnYes");
				world.RunUntil(() => Showing("playerNameInputModal(Clone)"));
				world.Do("type " + World.Modals + "playerNameInputModal(Clone)/nameInputField ", "tap " + World.Modals + "playerNameInputModal(Clone)/btnOk");
				world.RunUntil(() => Showing("プレイヤー名を入力してください"));
				Assert.Empty(world.Server.Players);
			}
		}

		[Fact]
		public void ASecondStartLogsTheSamePlayerStraightIn()
		{
			var server = new GameServer.Server();
			server.Start();
			try
			{
				string home;
				using (var first = new World(server))
				{
					Register(first);
					home = first.Home;
				}
				using (var second = new World(server, home))
				{
					second.TapToStart();
					second.RunUntil(() => Showing("downloadManagerPrefab(Clone)"));
					Assert.Contains(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey), server.Players.Single().Sids);
				}
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
