/*
 * Checks the client's handling of a refusing or unreachable server: a maintenance flag, an error
 * forced on usr1110, and a stopped server. Each case expects its popup. The first two then go back
 * to the title through the OK helper.
 */
using Xunit;

namespace Game.Tests
{
	public class RefusalTests
	{
		// The popup's OK returns the game to the title.
		static void BackToTitle(World world)
		{
			world.Do("tap " + World.Modals + "modal1ButtonPrefab(Clone)/Base/Right");
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.TITLE && World.Showing("verText"));
		}

		[Fact]
		public void MaintenanceShowsItsPopupAndReturnsToTheTitle()
		{
			using (var world = new World())
			{
				world.Server.Settings.Maintenance = true;
				world.TapToStart();
				world.RunUntil(() => World.Showing("現在メンテナンス中です"));
				BackToTitle(world);
			}
		}

		[Fact]
		public void AnErrorReplyShowsTheErrorPopupAndReturnsToTheTitle()
		{
			using (var world = new World())
			{
				world.Server.Settings.ErrorCodes = "usr1110";
				world.TapToStart();
				world.RunUntil(() => World.Showing("通信エラーが発生したため"));
				BackToTitle(world);
			}
		}

		[Fact]
		public void WithTheServerDownARequestOffersARetryThatSucceedsOnceItIsBack()
		{
			using (var world = new World())
			{
				world.Server.Stop();
				world.TapToStart();
				world.RunUntil(() => World.Showing("リトライします"));
				// The new server takes the old port, so the client's configured URL reaches it
				// after the retry. It is stopped in finally because the World only stops a server
				// it made itself.
				var back = new GameServer.Server(world.Server.Port);
				back.Start();
				try
				{
					world.Do("tap " + World.Modals + "modal1ButtonPrefab(Clone)/Base/Right");
					world.RunUntil(() => World.Showing("startModeSelectModal(Clone)"));
				}
				finally
				{
					back.Stop();
				}
			}
		}
	}
}
