using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class CardCollectionTests
	{
		const string Scene = "SceneController/SceneRootObject/CardManagement/";

		/// <summary>A player past the tutorial, on the card collection.</summary>
		static World Enter()
		{
			var world = new World();
			world.Server.Settings.TutorialCount = 4;
			world.Register();
			world.FinishDownload();
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.LOGINBONUS);
			world.Do("call SceneController SceneController.GotoNextScene CARDMANEGEMENT true false");
			world.RunUntil(() => World.Showing("card01001"));
			return world;
		}

		[Fact]
		public void TheCollectionShowsTheOwnedCardsByJobTabAndPageAndSwitchesToTheEnhanceMode()
		{
			using (var world = Enter())
			{
				Assert.True(World.Showing("txtPageCount text=\"1 / 2\""));
				world.Do("tap " + Scene + "btnRightSlide", "wait 1");
				Assert.True(World.Showing("txtPageCount text=\"2 / 2\""));
				world.Do("tap " + Scene + "btnViewTypeChange2", "wait 1");
				Assert.True(World.Showing("card02001") && World.Showing("card02002") && World.Showing("txtPageCount text=\"1 / 1\""));
				Assert.False(World.Showing("card01001"));
				world.Do("tap " + Scene + "btnViewModeChange", "wait 1");
				Assert.True(World.Showing("所持ブルーエーテル\n" + GameServer.StarterKit.CraftPoint));
			}
		}
	}
}
