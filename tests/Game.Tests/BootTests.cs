/*
 * Starts a fresh world on the main scene and waits, with a limit of 15, for the version text, then
 * checks the title scene shows the build.
 */
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void MainSceneBootsThroughTheLogoToTheTitleWithItsVersion()
		{
			using (var world = new World())
			{
				world.RunUntil(() => World.Showing("verText text=\"ver"), 15);
				Assert.Equal(SceneName.TITLE, SceneController.Instance.CurrentScene);
				Assert.Contains("verText text=\"ver" + Config.APP_BUILD + "\"", Player.GameConsole.Show());
			}
		}
	}
}
