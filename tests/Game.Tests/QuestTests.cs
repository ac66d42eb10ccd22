/*
 * Drives the quest scene end to end through the World harness. Each test registers a player past
 * the tutorial and jumps to QUEST. It then types console lines (tap, drag, call, wait) and checks
 * the shown text, the client's UserData singleton and the in-process server's player state. The
 * helpers chain into the usual path: map, spot, episode row, play-style select, battle, and back
 * to QUEST. Start and Report send qst1210 and qst1220 straight through the network manager,
 * skipping the UI, to test the server's own rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class QuestTests
	{
		const string Quest = "SceneController/SceneRootObject/Quest/";
		const string Spot = Quest + "Maproot/Content/mapParts(Clone)/content/Mapicon(Clone)";
		const string Rows = Quest + "Storycheck/Episodeselect/content/Episodenode(Clone)";
		const string Select = Quest + "playStyleSelectBase/playStyleSelectPrefab(Clone)";
		const string Back = World.Modals + "headerPrefab(Clone)/BackButton";
		const string Hand = "SceneController/SceneRootObject/BattleMain/battleHandCardsCanvas/mainRect/battleHandCardUIObject(Clone)#0";
		const string Field = "SceneController/SceneRootObject/BattleMain/battleFieldCanvas/card1Rect";

		/// <summary>
		/// Looked up on every access, so after a scene reload (such as the JumpLink near the end of
		/// the won-battle test) it returns the newly built controller rather than one held from
		/// before.
		/// </summary>
		static QuestMainController Map
		{
			get { return (QuestMainController)UnityEngine.Object.FindObjectOfType(typeof(QuestMainController)); }
		}

		/// <summary>A player past the tutorial, logged in, then on the quest map through a scene link; `cleared` Normal quests done.</summary>
		static World OnQuestMap(int cleared = 0, Action<GameServer.PlayerState> state = null)
		{
			var world = new World();
			world.PastTheTutorial();
			// Progress is kept twice, once on the server and once in the client's UserData, so the
			// seeded value is written to both.
			world.Server.Players.Single().ClearQuestId = cleared;
			UserData.Instance.ClearQuestID = cleared;
			// The hook runs after PastTheTutorial has registered and logged in, on the single
			// server player.
			if (state != null)
			{
				state(world.Server.Players.Single());
			}
			world.Do("wait 3", "call SceneController SceneController.JumpLink QUEST");
			// The scene switches before the map is filled, so this waits for both the QUEST scene
			// and at least one map icon.
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.QUEST && World.Showing("Mapicon(Clone)"));
			world.Do("wait 2");
			return world;
		}

		/// <summary>Opens the first spot and taps its newest episode.</summary>
		static void OpenNewestEpisode(World world)
		{
			world.Do("tap " + Spot + "#0", "wait 2", "tap " + Rows + "#0", "wait 2");
		}

		/// <summary>Puts the first hand card on the field every few seconds until the battle is over and QUEST is back.</summary>
		static void FightUntilQuest(World world, bool play)
		{
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE);
			// Each round waits about 4 seconds (wait 3 plus a drag or wait 1), so 200 rounds cap
			// the fight at roughly 800 clock seconds. If QUEST never returns, the loop just ends
			// and the RunUntil below times out.
			for (int i = 0; i < 200 && SceneController.Instance.CurrentScene != SceneName.QUEST; i++)
			{
				// With play false the player never puts a card; the lost-battle test relies on
				// this.
				world.Do(play ? "drag " + Hand + " " + Field : "wait 1", "wait 3");
			}
			// A win lands on the result screen and a loss goes straight back to the episode list,
			// so either one ends the wait.
			world.RunUntil(() => World.Showing("battleResultPrefab2(Clone)") || World.Showing("Storycheck"));
		}

		[Fact]
		public void TheMapShowsTheOpenSpotsAndPagesLeftAndRight()
		{
			using (var world = OnQuestMap(5))
			{
				// With 5 Normal quests cleared there are two pages, and the map opens on the last
				// one.
				Assert.Equal(2, Map.GetPageMapDataDic.Count);
				Assert.Equal(2, Map.NowPageID);
				world.Do("tap " + Quest + "leftBtn", "wait 3");
				Assert.Equal(1, Map.NowPageID);
				Assert.Equal(3, Map.GetPageMapDataDic[1].GetComponentsInChildren<MapIcon>().Length);
				world.Do("tap " + Quest + "rightBtn", "wait 3");
				Assert.Equal(2, Map.NowPageID);
				Assert.True(World.Showing("砂塵の街道"));
			}
		}

		[Fact]
		public void HardStaysShutUntilANormalQuestIsClearedAndThenShowsItsOwnProgress()
		{
			using (var world = OnQuestMap())
			{
				// With nothing cleared the Hard button is hidden. Skipping the first story episode
				// clears quest 1, which makes it appear.
				Assert.False(World.Showing("hardButton [button"));
				OpenNewestEpisode(world);
				world.Do("tap SceneController/SceneRootObject/StoryPlayBack/allSkipBtn");
				world.RunUntil(() => World.Showing("hardButton [button"));
				world.Do("wait 2", "tap " + Quest + "hardButton", "wait 3");
				Assert.True(UserData.Instance.IsHard);
				// Hard mode builds only one page.
				Assert.Single(Map.GetPageMapDataDic);
				// A Hard quest above the Normal progress is refused before any request.
				UserData.Instance.ClearQuestIDHard = 1;
				world.Do("tap " + Spot + "#0", "wait 2", "tap " + Rows + "#0", "wait 2");
				world.Do("call " + Select + " PlayStyleSelect.OnClickSinglePlayButton", "wait 1");
				Assert.True(World.Showing("Normalモードクリアで解放されます"));
			}
		}

		[Fact]
		public void AStoryEpisodePlaysTapByTapAndItsClearOpensTheNextQuest()
		{
			using (var world = OnQuestMap())
			{
				OpenNewestEpisode(world);
				world.RunUntil(() => World.Showing("始まりの村に朝が来た。"));
				// Taps the background up to 8 times, stopping once the later line shows. The
				// assert after the loop checks that the opening line was replaced.
				for (int i = 0; i < 8 && !World.Showing("どうか追い払ってくれ"); i++)
				{
					world.Do("wait 2", "tap SceneController/SceneRootObject/StoryPlayBack/mainBGImage");
				}
				Assert.False(World.Showing("始まりの村に朝が来た。"));
				world.Do("tap SceneController/SceneRootObject/StoryPlayBack/allSkipBtn");
				// The Hard button shows once the clear has reached the client, which marks the end
				// of the story's report.
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.QUEST && World.Showing("hardButton [button"));
				world.Do("wait 3");
				OpenNewestEpisode(world);
				Assert.True(World.Showing("村はずれの魔物"));
				// Progress has gone from 0 to 1 in both the client and the server copy.
				Assert.Equal(1, UserData.Instance.ClearQuestID);
				Assert.Equal(1, world.Server.Players.Single().ClearQuestId);
			}
		}

		[Fact]
		public void ABattleEpisodeChoosesADeckByJobShowsItsDetailStartsOnceLpIsRefilledAndAPutDrawsAndTheBattleRunsToItsEnd()
		{
			using (var world = OnQuestMap(1))
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				OpenNewestEpisode(world);
				const string Decks = Select + "/Deckselectmodule/";
				world.Do("tap " + Decks + "btnModeChange", "wait 1", "tap " + Decks + "btnNinjyaView", "tap " + Decks + "deckDataObjectList0/btnSelect", "wait 2");
				// The ninja's default deck.
				Assert.Equal(102, UserData.Instance.NowSelectDeckID);
				// The server's DeckDisplay matches too, so the selection was sent to it.
				Assert.Equal(102, player.DeckDisplay);
				world.Do("call " + Select + " PlayStyleSelect.OnClickDetailButton", "wait 1");
				Assert.True(World.Showing("10ターン以内に勝利する"));
				world.Do("tap " + World.Modals + "DetailModal(Clone)/CloseButton", "wait 1");

				// LP is lowered on both sides and the header is rebuilt, so the client shows 2 LP.
				// That is below the 5 this quest costs (see the assert after the battle starts),
				// which is why the start is refused.
				player.ActionPoint = 2;
				UserData.Instance.Nodehead.action_point = 2;
				Header.Instance.Initalize(UserData.Instance.Nodehead, string.Empty);
				world.Do("call " + Select + " PlayStyleSelect.OnClickSinglePlayButton", "wait 1");
				Assert.True(World.Showing("LP不足"));
				world.Do("tap " + World.Modals + "noLpAlertPopUpObj(Clone)/okBtn");
				world.RunUntil(() => World.Showing("LPが回復しました"));
				// The refilled value is read from the server so the 5-LP cost of the start can be
				// checked against it.
				int refilled = player.ActionPoint;
				world.Do("tap " + World.Modals + "modal1ButtonPrefab(Clone)/Base/Right", "wait 1", "call " + Select + " PlayStyleSelect.OnClickSinglePlayButton");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE);
				Assert.Equal(refilled - 5, player.ActionPoint);
				world.RunUntil(() => World.Showing("battleHandCardUIObject(Clone)"));
				world.Do("wait 2", "drag " + Hand + " " + Field);
				// Each BattleActarray entry wraps an "act" dictionary with JSON numbers as long.
				// This waits for a put by player 1 whose draw_card is nonzero.
				world.RunUntil(() => BattleInstance.BattleActarray.Select(a => (Dictionary<string, object>)a["act"]).Any(a => a.ContainsKey("put") && (long)a["player"] == 1
					&& (long)((Dictionary<string, object>)a["put"])["draw_card"] != 0));
				// No more puts: the hand holds its other cards to the end while the CPU's cards are numbered.
				FightUntilQuest(world, false);
			}
		}

		[Fact]
		public void AWonBattleStepsThroughTheResultLevelsTheJobUpAndOpensTheNextQuest()
		{
			using (var world = OnQuestMap(1))
			{
				// The Fighter is 10 exp short of level 2; the quest gives 20.
				world.Server.Players.Single().Jobs[0].exp = 90;
				// The client's copy of job 11 gets the same 90 exp as the server's first job.
				UserData.Instance.NowJobStatus.Find(job => job.Jobid == 11).JobExp = 90;
				OpenNewestEpisode(world);
				world.Do("call " + Select + " PlayStyleSelect.OnClickSinglePlayButton");
				FightUntilQuest(world, true);
				world.RunUntil(() => World.Showing("goldValueText text=\"200\""));
				world.RunUntil(() => World.Showing("LevelUpModal(Clone)"));
				// The level text uses ideographic spaces around the arrow.
				Assert.True(World.Showing("1\u3000→\u30002"));
				world.Do("tap " + World.Modals + "LevelUpModal(Clone)/CloseBtn", "wait 2");
				Assert.True(World.Showing("battleRecordTexts0 text=\"勝利する\""));
				// Two taps on the result screen close the record panel. The third tap, below,
				// leaves the result screen.
				world.Do("tap " + Quest + "screenButtonForBattleResult", "wait 1", "tap " + Quest + "screenButtonForBattleResult", "wait 4");
				Assert.False(World.Showing("battleRecordPanel"));
				world.Do("tap " + Quest + "screenButtonForBattleResult");
				world.RunUntil(() => World.Showing("Storycheck") && !World.Showing("battleResultPrefab2(Clone)"));
				// The win moved progress from 1 to 2.
				Assert.Equal(2, UserData.Instance.ClearQuestID);
				Assert.Equal(2, world.Server.Players.Single().Jobs[0].lv);
				// The map made before the report shows the new spot from the next visit on.
				world.Do("call SceneController SceneController.JumpLink QUEST", "wait 8");
				Assert.Equal(2, Map.GetPageMapDataDic[1].GetComponentsInChildren<MapIcon>().Length);
			}
		}

		[Fact]
		public void ALostBattleOpensNothing()
		{
			using (var world = OnQuestMap(1))
			{
				OpenNewestEpisode(world);
				world.Do("call " + Select + " PlayStyleSelect.OnClickSinglePlayButton");
				FightUntilQuest(world, false);
				// Neither result screen nor progress changes, so the Normal progress stays at 1 on
				// both sides.
				Assert.False(World.Showing("battleResultPrefab2(Clone)"));
				Assert.Equal(1, UserData.Instance.ClearQuestID);
				Assert.Equal(1, world.Server.Players.Single().ClearQuestId);
			}
		}

		[Fact]
		public void ANewSideStoryShowsItsTextAndLosesItsBadgeOnceRead()
		{
			using (var world = OnQuestMap(2))
			{
				// With 2 quests cleared a side story is unread and carries its badge.
				Assert.True(World.Showing("subEpisodeNew"));
				world.Do("tap " + Quest + "subEpiBtn", "wait 1", "tap " + Quest + "Subepisode/content/subEpisodeLstItemBase(Clone)#0/subEpisodeBtn", "wait 1");
				Assert.True(World.Showing("年に一度、村では光の祭りが開かれる。"));
				// The server records memory 1 as read before the client drops the badge.
				world.RunUntil(() => world.Server.Players.Single().MemoriesRead.Contains(1));
				world.RunUntil(() => !World.Showing("subEpisodeNew"));
			}
		}

		[Fact]
		public void BackWalksThePageStackAndThenLeavesTheScene()
		{
			using (var world = OnQuestMap(1))
			{
				// Back pops one level at a time: play-style select, then the episode list, then it
				// leaves QUEST.
				OpenNewestEpisode(world);
				Assert.True(World.Showing("playStyleSelectPrefab(Clone)"));
				world.Do("tap " + Back, "wait 2");
				Assert.False(World.Showing("playStyleSelectPrefab(Clone)"));
				Assert.True(World.Showing("Storycheck"));
				world.Do("tap " + Back, "wait 2");
				Assert.False(World.Showing("Storycheck"));
				world.Do("tap " + Back);
				world.RunUntil(() => SceneController.Instance.CurrentScene != SceneName.QUEST);
			}
		}

		[Fact]
		public void TheServerOpensTheNextQuestOnAWinOnlyAndRewardsARecordOnce()
		{
			using (var world = OnQuestMap(1))
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				// Both log values are long because the request goes out as JSON.
				var log = new Dictionary<string, object> { { "clear_time", 30L }, { "kill", 1L } };
				// With 1 cleared, quest 3 is past the next open quest (2). Its reply carries
				// result 0 instead of the pc_status that quest 2's start returns.
				Assert.Contains("\"result\":0", Start(world, 3));
				Assert.Contains("\"pc_status\"", Start(world, 2));
				// A report with win 2 leaves clear_quest_id at 1. Only win 1, below, raises it to
				// 2.
				Assert.Equal(1, Report(world, 2, log).clear_quest_id);
				int gems = player.CrystalFree;
				Start(world, 2);
				NodeDataQST1220 won = Report(world, 1, log);
				Assert.Equal(2, won.clear_quest_id);
				Assert.Equal(200, won.reward.gold);
				Assert.Equal(20, won.reward.j_exp[0].exp);
				// The first won record comes back with status 2 and earns one record reward. The
				// same record on a later win has status 1 and no reward, and the crystal count
				// stays unchanged.
				Assert.Equal(new[] { 2, 0, 0 }, won.battle_record_list.Select(r => r.status));
				Assert.Single(won.reward.w_reward);
				Assert.Equal(gems += GameServer.Server.RecordReward, player.CrystalFree);
				Start(world, 2);
				NodeDataQST1220 again = Report(world, 1, log);
				Assert.Equal(new[] { 1, 0, 0 }, again.battle_record_list.Select(r => r.status));
				Assert.Empty(again.reward.w_reward);
				Assert.Equal(gems, player.CrystalFree);
			}
		}

		[Fact]
		public void AQuestIsRefusedWithoutEnoughLpAndSpendsNothing()
		{
			using (var world = OnQuestMap(1))
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				player.ActionPoint = 4;
				// 4 LP is below the 5 the quest costs, so the start is refused with ResultNoLp and
				// no LP is spent.
				Assert.Contains("\"result\":" + GameServer.Server.ResultNoLp, Start(world, 2));
				Assert.Equal(4, player.ActionPoint);
			}
		}

		// qst1210 for a Normal quest with the player's deck; the raw reply.
		static string Start(World world, int questId)
		{
			string reply = null;
			// difficulty_id 0 selects Normal. The deck is whatever the client has selected.
			var param = new Dictionary<string, object> { { "code", "qst1210" }, { "deck_id", UserData.Instance.NowSelectDeckID }, { "quest_id", questId }, { "difficulty_id", 0 } };
			// Uses the overload that passes the raw reply string. Frames run until it arrives, and
			// RunUntil throws after 30 s if it never does.
			PrideTor.NetworkManager.Instance.Connect(ConnectionCode.qst1210, new Dictionary<string, object> { { "node_param", param } }, (string data) => reply = data);
			world.RunUntil(() => reply != null);
			return reply;
		}

		// qst1220 for the started quest with a battle log.
		static NodeDataQST1220 Report(World world, int win, Dictionary<string, object> log)
		{
			NodeDataQST1220 reply = null;
			// No quest id is sent, so the report applies to the quest opened by the last Start.
			// Call Start first.
			var param = new Dictionary<string, object> { { "code", "qst1220" }, { "win", win }, { "battle_log", log } };
			// The generic overload hands back the reply already turned into NodeDataQST1220.
			PrideTor.NetworkManager.Instance.Connect<NodeDataQST1220>(ConnectionCode.qst1220, new Dictionary<string, object> { { "node_param", param } }, data => reply = data);
			world.RunUntil(() => reply != null);
			return reply;
		}
	}
}
