using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class TutorialTests
	{
		const string Tutorial = "SceneController/SceneRootObject/Tutorial";
		const string Battle = "SceneController/SceneRootObject/BattleMain/";
		const string Hand = Battle + "battleHandCardsCanvas/mainRect/battleHandCardUIObject(Clone)";
		const string Field = Battle + "battleFieldCanvas/";
		const string SPGauge = Field + "mainRect/battleJobCardUI(Clone)/battleSPUI";

		/// <summary>A new player at this tutorial step (0: the opening), from the start to the tutorial.</summary>
		static World AtStep(int count)
		{
			var world = new World();
			world.Server.Settings.TutorialCount = count;
			world.Register();
			world.FinishDownload();
			return world;
		}

		static TutorialSelect[] Rows()
		{
			return Player.GameConsole.Find(Tutorial).GetComponentsInChildren<TutorialSelect>();
		}

		/// <summary>
		/// Starts the step's battle from a row and plays it as the console does: the last hand card to the field, the special
		/// from the gauge to the enemy's cards, then the last hand card each second (a skill's target: the enemy's newest card)
		/// until the engine ends the battle.
		/// The battle shows the goblin's line for the player's win before it goes back.
		/// </summary>
		static void PlayStep(World world)
		{
			world.Do("tap " + Tutorial + "/selectPrefab");
			world.RunUntil(() => BattleMain.Instance != null && World.Showing("battleHandCardUIObject(Clone)"));
			world.Do("wait 12", "drag " + Hand + " " + Field + "card1Rect", "drag " + SPGauge + " " + Field + "card5Rect");
			for (int i = 0; i < 300 && !BattleInstance.BattleActarray.Any(a => ((Dictionary<string, object>)a["act"]).ContainsKey("b_end")); i++)
			{
				world.Do("wait 1", "drag " + Hand + " " + Field + "card2Rect");
				if (World.Showing("putSelectTextObject"))
				{
					world.Do("tap " + Field + "mainRect/battleCardUI(Clone)");
				}
			}
			world.RunUntil(() => World.Showing("ギ、ギギ…覚えてろ…"));
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.TUTORIAL ? World.Showing("STEP3") : SceneController.Instance.CurrentScene != SceneName.BATTLE);
		}

		[Fact]
		public void TheOpeningAdvancesOnTapsPageByPageToTheStepsWithStepOneSelectable()
		{
			using (var world = AtStep(0))
			{
				world.RunUntil(() => World.Showing("遥か昔"));
				int taps = 0;
				for (; taps < 40 && !World.Showing("STEP3"); taps++)
				{
					world.Do("tap " + Tutorial + "/openingBGImage", "wait 2");
				}
				// Two pages: each shows its lines, waits, fades them out, then goes on.
				Assert.InRange(taps, 4, 20);
				Assert.Equal(1, world.Server.Players.Single().TutorialCount);
				Assert.Equal(new[] { true, false, false }, Rows().Select(row => row.IsSelect));
				Assert.DoesNotContain(Rows(), row => row.ClearImage.enabled);
			}
		}

		[Fact]
		public void EachStepIsATutorialBattleWonWithTheEnemysLineThatMarksItClearedAndOpensTheNext()
		{
			using (var world = AtStep(1))
			{
				world.RunUntil(() => World.Showing("STEP3"));
				PlayStep(world);
				Assert.Equal(2, world.Server.Players.Single().TutorialCount);
				Assert.Equal(new[] { true, false, false }, Rows().Select(row => row.ClearImage.enabled));
				Assert.Equal(new[] { false, true, false }, Rows().Select(row => row.IsSelect));

				PlayStep(world);
				Assert.Equal(3, world.Server.Players.Single().TutorialCount);
				Assert.Equal(new[] { true, true, false }, Rows().Select(row => row.ClearImage.enabled));
			}
		}

		[Fact]
		public void TheLastStepsFullGaugeSpecialHitsTheEnemyCardsThenTheTutorialEndsAndLoginGoesOn()
		{
			using (var world = AtStep(3))
			{
				world.RunUntil(() => World.Showing("STEP3"));
				PlayStep(world);
				// The script fills the gauge (600); ブレイブスラッシュ costs 300 and deals 2 damage to each enemy card.
				List<Dictionary<string, object>> acts = BattleInstance.BattleActarray.Select(a => (Dictionary<string, object>)a["act"]).ToList();
				int used = acts.FindIndex(a => a.ContainsKey("sp"));
				Assert.Equal(new object[] { 11L, 300L }, ((Dictionary<string, object>)acts[used]["sp"]).Values);
				var skill = (Dictionary<string, object>)acts.Skip(used).First(a => a.ContainsKey("skill"))["skill"];
				Assert.Equal(911L, skill["skill_id"]);
				// The goblin's slime (1 HP) is its one card out.
				var slime = (Dictionary<string, object>)((Dictionary<string, object>)((List<object>)skill["cardarray"]).Single())["card"];
				Assert.Equal(-2L, slime["value"]);
				Assert.Equal(-1L, slime["def"]);
				Assert.Equal(4, world.Server.Players.Single().TutorialCount);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.LOGINBONUS);
				world.Do("wait 3");
			}
		}

		[Fact]
		public void TheServerTakesTheTutorialOnlyOneStepOnAndRefusesAnyOtherCount()
		{
			using (var world = AtStep(1))
			{
				world.RunUntil(() => World.Showing("STEP3"));
				foreach (int count in new[] { 3, 1, 2 })
				{
					string reply = null;
					var request = new Dictionary<string, object> { { "node_param", new Dictionary<string, object> { { "code", "usr1250" }, { "tutorial_count", count } } } };
					PrideTor.NetworkManager.Instance.Connect(ConnectionCode.usr1250, request, (string data) => reply = data, true);
					world.RunUntil(() => reply != null);
					Assert.Equal(count == 2 ? 1L : 2L, ((Dictionary<string, object>)MiniJSON.Json.Deserialize(reply))["result"]);
				}
				Assert.Equal(2, world.Server.Players.Single().TutorialCount);
			}
		}
	}
}
