/*
 * Drives the ADVENTURER league screens end to end through World and the game server it holds. Each
 * test starts from a player past the tutorial and enters the scene through a scene link. It then
 * taps buttons, calls handlers by path, or sends the league requests leg1210, leg1220 and leg1230
 * straight to the network manager. It checks both the text on screen and the server's player
 * state. The request helpers run frames until their callback stores the reply. The rival number
 * sent with leg1210 counts from 1, while LeagueRivals counts from 0.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class AdventurerTests
	{
		const string Scene = "SceneController/SceneRootObject/Adventurer/";
		/// <summary>
		/// Rival panels are clones under one parent, and commands add "#n" to pick one: "#1" opens
		/// the second rival, as the battle test checks against LeagueRivals[1].
		/// </summary>
		const string Rivals = Scene + "battleSelect/scrollParent/scrollItemPrefab(Clone)";
		const string Select = Scene + "playStyleSelectBase/playStyleSelectPrefab(Clone)";
		const string Back = World.Modals + "headerPrefab(Clone)/BackButton";
		const string StartOk = World.Modals + "startModal(Clone)/OKButton";
		const string Hand = "SceneController/SceneRootObject/BattleMain/battleHandCardsCanvas/mainRect/battleHandCardUIObject(Clone)";
		/// <summary>
		/// Field rects are numbered: the battle test appends 1, 2 or 3 and then "Rect" to this
		/// path.
		/// </summary>
		const string Field = "SceneController/SceneRootObject/BattleMain/battleFieldCanvas/card";

		/// <summary>A player past the tutorial, logged in, then on ADVENTURER through a scene link: the season's first search.</summary>
		static World InLeague()
		{
			var world = new World();
			world.PastTheTutorial();
			world.Do("wait 3");
			Enter(world);
			return world;
		}

		/// <summary>Opens ADVENTURER through a scene link and waits for the rival list or the season's result.</summary>
		static void Enter(World world)
		{
			world.Do("call SceneController SceneController.JumpLink ADVENTURER");
			// A running season shows the rival list, while an ended one shows its result with the
			// floor's area text instead, so either one ends the wait.
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.ADVENTURER && (World.Showing("scrollItemPrefab(Clone)") || World.Showing("areaText text=\"聖域")));
			world.Do("wait 2");
		}

		[Fact]
		public void ASearchShowsTheRivalsOfTheFloorAndTheRules()
		{
			using (var world = InLeague())
			{
				Assert.True(World.Showing("startModal(Clone)"));
				world.Do("tap " + StartOk, "call " + Scene + "top AdventurerChallengeTop.OnBackgroundClicked", "wait 4");
				Assert.False(World.Showing("startModal(Clone)"));
				Assert.True(World.Showing("聖域 1階層"));
				// A floor needs two wins (see TwoWinsMoveTheFloorUpOnceAndALossKeepsIt), and none
				// has been counted yet.
				Assert.True(World.Showing("必要勝利数  0 / 2"));
				Assert.Equal(new[] { "見習い探索者ロイ", "影踏みのサヤ", "森歩きのリーフ" }, world.Server.Players.Single().LeagueRivals.Select(r => r.name));
				Assert.True(World.Showing("nameText text=\"森歩きのリーフ\""));
				world.Do("call " + Scene + "battleSelect AdventurerChallenge.OnDetailClicked", "wait 1");
				Assert.True(World.Showing("txtTitle text=\"ルール解説\""));
				Assert.True(World.Showing("「霊鉱石」を手に入れることができます。"));
			}
		}

		[Fact]
		public void ARivalIsFoughtByTheAiWithTheChosenDeckAndItsResultShowsBackOnTheList()
		{
			using (var world = InLeague())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				// "#1" is the second panel, LeagueRivals[1], so the quest title must show that
				// rival's name.
				world.Do("tap " + StartOk, "call " + Rivals + "#1 AdventurerRivalPanel.OnClicked", "wait 3");
				Assert.True(World.Showing("QuestName text=\"影踏みのサヤ\""));
				// Picks the first deck, then single play starts the battle against the AI.
				world.Do("tap " + Select + "/Deckselectmodule/deckDataObjectList0/btnSelect", "wait 1", "call " + Select + " PlayStyleSelect.OnClickSinglePlayButton");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE);
				Assert.Equal(BattleMode.AIPLAYER, UserData.Instance.Battletype);
				// While the battle runs, the server holds it as a league battle; once it is
				// reported, BattleType is back to 0, as checked after the result.
				Assert.Equal(GameServer.Server.LeagueBattle, player.BattleType);
				// Plays a hand card on fields 1, 2, 3, 1 and so on (i % 3 + 1) until the battle
				// returns to ADVENTURER, with 300 rounds as the cap. The AI may win or lose, so
				// the checks below follow whatever status the server recorded.
				for (int i = 0; i < 300 && SceneController.Instance.CurrentScene != SceneName.ADVENTURER; i++)
				{
					world.Do("drag " + Hand + " " + Field + (i % 3 + 1) + "Rect", "wait 1");
				}
				world.RunUntil(() => World.Showing("resultImage"));
				int status = player.LeagueRivals[1].battle_status;
				Assert.Equal(0, player.BattleType);
				Assert.True(World.Showing(status == GameServer.Server.RivalWon ? "勝利 × 1" : "敗北 × 1"));
				Assert.True(World.Showing(status == GameServer.Server.RivalWon ? "sprite=winSprite" : "sprite=loseSprite"));
				Assert.True(World.Showing("聖域 1階層"));
				// The rival just fought cannot be picked again, so its button shows as disabled.
				Assert.True(World.Showing("button [button disabled]"));
			}
		}

		[Fact]
		public void TwoWinsMoveTheFloorUpOnceAndALossKeepsIt()
		{
			using (var world = InLeague())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				// matching_number 4 is past the three rivals and gets result 0, while a valid
				// start's reply carries npc_status.
				Assert.Contains("\"result\":0", Start(world, 4));
				Assert.Contains("\"npc_status\"", Start(world, 1));
				// The loss is accepted with result 1. Only the first entry changes, so
				// matching_number 1 is LeagueRivals[0].
				Assert.Equal(1, Report(world, 0));
				Assert.Equal(new[] { 3, 1, 1 }, player.LeagueRivals.Select(r => r.battle_status));
				// Starting a rival that has already been fought gets result 0.
				Assert.Contains("\"result\":0", Start(world, 1));
				Start(world, 2);
				Report(world, 1);
				// One win out of the two needed keeps the floor at 1.
				Assert.Equal(1, player.LeagueRank);
				// Back from a battle won against the last rival, the scene reports it: the second win moves the floor up and ends the season.
				world.Do("tap " + StartOk, "tap " + Back, "wait 3");
				Start(world, 3);
				// As the battle leaves it: the result in IsClear, then back to the scene (a scene link would clear it).
				UserData.Instance.IsClear = (int)BattleResultType.Win;
				SceneController.Instance.GotoNextScene(SceneName.ADVENTURER);
				world.RunUntil(() => World.Showing("少し休息を取り次へと進むことにした。"));
				Assert.Equal(2, player.LeagueRank);
				// The scene has already reported this battle, so reporting it again gets result 0.
				Assert.Equal(0, Report(world, 1));
			}
		}

		[Fact]
		public void TheSeasonsRewardIsGivenOnceOnlyWhenItIsOver()
		{
			using (var world = InLeague())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				// Before the season is over, the reward request gets result 0.
				Assert.Equal(0, Reward(world).result);
				Start(world, 1);
				Report(world, 1);
				world.Server.LeagueOver = true;
				NodeDataLEG1230 reward = Reward(world);
				Assert.Equal(1, reward.result);
				// One win gives 10 in lw_reward, and the same 10 reach item 201; lr_reward stays
				// empty.
				Assert.Equal(10, reward.reward.lw_reward.Single().reward_count);
				Assert.Empty(reward.reward.lr_reward);
				Assert.Equal(10, player.Items.Single(item => item.item_id == 201).num);
				// A second request gets result 0 and adds no items, so the reward is paid once.
				Assert.Equal(0, Reward(world).result);
				Assert.Equal(10, player.Items.Single(item => item.item_id == 201).num);
			}
		}

		[Fact]
		public void TheEndedSeasonShowsItsRewardsAndTheTapsLeave()
		{
			using (var world = InLeague())
			{
				Start(world, 1);
				Report(world, 1);
				Start(world, 2);
				Report(world, 1);
				// Two wins, then the season ends; leaving and entering again shows the season's
				// result instead of the rival list.
				world.Server.LeagueOver = true;
				world.Do("tap " + StartOk, "tap " + Back, "wait 3");
				Enter(world);
				Assert.True(World.Showing("areaText text=\"聖域 1階層\""));
				Assert.True(World.Showing("2名の探索者を退け、宝を獲得した。\n少し休息を取り次へと進むことにした。"));
				// Each screen-button call moves the result on by one step: first the record and
				// gold (two wins, 20), then the new floor and its reward popup.
				world.Do("call " + Scene + "result AdventurerResult.OnScreenButton", "wait 1");
				Assert.True(World.Showing("recordText text=\"2戦 2勝 0敗\""));
				Assert.True(World.Showing("goldText text=\"20\""));
				world.Do("call " + Scene + "result AdventurerResult.OnScreenButton", "wait 1");
				Assert.True(World.Showing("聖域2階層に到達！"));
				Assert.True(World.Showing("countText text=\"×1000\""));
				world.Do("tap " + World.Modals + "adventurerRewardPopup(Clone)/OKButton");
				world.RunUntil(() => SceneController.Instance.CurrentScene != SceneName.ADVENTURER);
				// Closing the reward leaves the scene without going to LOGIN, unlike a season that
				// ended with a battle still open.
				Assert.NotEqual(SceneName.LOGIN, SceneController.Instance.CurrentScene);
			}
		}

		[Fact]
		public void ABattleLeftOpenIsReportedAtLoginAndItsEndedSeasonLeadsBackToLogin()
		{
			using (var world = InLeague())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				// The battle is started but never reported; going to LOGIN with the season over
				// reports it there as a loss.
				Start(world, 1);
				world.Server.LeagueOver = true;
				SceneController.Instance.GotoNextScene(SceneName.LOGIN, true);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.ADVENTURER && World.Showing("areaText text=\"聖域"));
				Assert.Equal(GameServer.Server.RivalLost, player.LeagueRivals[0].battle_status);
				// The flag is true while the ended season's result is shown and false once the two
				// taps have led back to LOGIN.
				Assert.True(UserData.Instance.DoneNodeDataLEG1230);
				world.Do("wait 1", "call " + Scene + "result AdventurerResult.OnScreenButton", "wait 1", "call " + Scene + "result AdventurerResult.OnScreenButton");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.LOGIN);
				Assert.False(UserData.Instance.DoneNodeDataLEG1230);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE || SceneController.Instance.CurrentScene == SceneName.LOGINBONUS);
			}
		}

		[Fact]
		public void BackLeavesTheDeckChoiceForTheListAndTheListForTheSceneBefore()
		{
			using (var world = InLeague())
			{
				// Back from the deck choice returns to the rival list, not out of the scene.
				world.Do("tap " + StartOk, "call " + Rivals + "#0 AdventurerRivalPanel.OnClicked", "wait 3", "tap " + Back, "wait 3");
				Assert.False(World.Showing("playStyleSelectPrefab(Clone)"));
				Assert.True(World.Showing("scrollItemPrefab(Clone)"));
				world.Do("tap " + Back);
				world.RunUntil(() => SceneController.Instance.CurrentScene != SceneName.ADVENTURER);
			}
		}

		// leg1210 against the season's rival with the player's deck; the raw reply.
		static string Start(World world, int rival)
		{
			string reply = null;
			// deck_id is the deck the player has selected; matching_number counts rivals from 1.
			var param = new Dictionary<string, object> { { "code", "leg1210" }, { "deck_id", UserData.Instance.NowSelectDeckID }, { "matching_number", rival } };
			// Uses the raw-string overload, so callers can search the reply text; RunUntil runs
			// frames until the callback has set it.
			PrideTor.NetworkManager.Instance.Connect(ConnectionCode.leg1210, new Dictionary<string, object> { { "node_param", param } }, (string data) => reply = data);
			world.RunUntil(() => reply != null);
			return reply;
		}

		// leg1220 for the started battle; its result.
		static int Report(World world, int win)
		{
			NodeDataLEG1220 reply = null;
			var param = new Dictionary<string, object> { { "code", "leg1220" }, { "win", win } };
			PrideTor.NetworkManager.Instance.Connect<NodeDataLEG1220>(ConnectionCode.leg1220, new Dictionary<string, object> { { "node_param", param } }, data => reply = data);
			world.RunUntil(() => reply != null);
			// In the tests above this is 1 for an accepted report and 0 for a battle that was
			// already reported.
			return reply.result;
		}

		/// <summary>
		/// Returns the whole typed leg1230 reply so the tests can read its result and both reward
		/// lists.
		/// </summary>
		static NodeDataLEG1230 Reward(World world)
		{
			NodeDataLEG1230 reply = null;
			var param = new Dictionary<string, object> { { "code", "leg1230" } };
			PrideTor.NetworkManager.Instance.Connect<NodeDataLEG1230>(ConnectionCode.leg1230, new Dictionary<string, object> { { "node_param", param } }, data => reply = data);
			world.RunUntil(() => reply != null);
			return reply;
		}
	}
}
