using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LeftoversTests
	{
		const string Scenes = "SceneController/SceneRootObject/";
		const string Footer = World.Modals + "footerPrefab(Clone)/footerButton";

		static World OnMainPage()
		{
			var world = new World();
			world.PastTheTutorial();
			world.ThroughTheLoginBonus();
			return world;
		}

		// Whether the scene's root object shows under the scene root.
		static bool Shows(string root)
		{
			// activeSelf reads only the root object's own flag, not whether its parents are
			// active.
			return Player.GameConsole.Find(Scenes.TrimEnd('/')).transform.Cast<Transform>().Any(t => t.name == root && t.gameObject.activeSelf);
		}

		[Fact]
		public void TheFootersSixTabsShowTheirScenes_TheArcadeOnItsBackground()
		{
			using (var world = OnMainPage())
			{
				// tabs[i] opens roots[i]. The main page comes last, so every earlier tap leaves
				// the scene it is on.
				var tabs = new[] { 0, 2, 3, 4, 5, 1 };
				var roots = new[] { "Challenge", "Gacha", "CardManagement", "Arcade", "menu", "MainPage" };
				for (int i = 0; i < tabs.Length; i++)
				{
					world.Do("wait 2", "tap " + Footer + tabs[i]);
					world.RunUntil(() => Shows(roots[i]));
					if (roots[i] == "Arcade")
					{
						// The background is checked after a further wait once the scene shows.
						world.Do("wait 1");
						Assert.Equal("common_bg_01", Player.GameConsole.Find(Scenes + "Arcade/imgSceneBG").GetComponent<UnityEngine.UI.Image>().sprite.name);
					}
				}
			}
		}

		[Fact]
		public void TheSettingsSEVolumeSliderLetGoPlaysItsSampleAtTheNewVolume()
		{
			using (var world = OnMainPage())
			{
				const string Config = Scenes + "menu/Config/";
				world.Do("call SceneController SceneController.JumpLink MENU:8");
				world.RunUntil(() => World.Showing("sliderForSE"));
				// Dragging from the slider onto itself lets go at its middle, which gives the 0.5
				// volume checked below.
				world.Do("drag " + Config + "sliderForSE " + Config + "sliderForSE");
				// Exactly one source may be playing se101.
				AudioSource played = SoundManager.Instance.GetComponents<AudioSource>().Single(source => source.clip != null && source.clip.name == "se101");
				Assert.Equal(0.5f, played.volume);
			}
		}
	}
}
