/*
 * Exercises the challenge hub through UI taps and direct method calls, and the challenge server
 * endpoints through raw requests. OnChallengeList builds a world past the tutorial, lets a caller
 * change server state, then follows the CHALLENGE link and waits for the list; Open and Page
 * derive row and page object names from a challenge type name. StartTheFirstNormalQuest,
 * PlayToTheResult and TapTheResultUntil are internal so other test classes can reuse the battle
 * flow. Start and Report send chl1210 and chl1220 through NetworkManager and pump the world until
 * their callbacks fill the reply. Rivals registers extra players over HTTP and sets ranking points
 * on the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class ChallengeTests
	{
		const string Hub = "SceneController/SceneRootObject/Challenge/";
		const string List = Hub + "challengeSelect/content/";
		const string Select = Hub + "playStyleSelectBase/playStyleSelectPrefab(Clone)";
		const string Back = World.Modals + "headerPrefab(Clone)/BackButton";
		/// <summary>
		/// #0 is the first hand card object; Field below is the slot it is dragged to.
		/// </summary>
		const string Hand = "SceneController/SceneRootObject/BattleMain/battleHandCardsCanvas/mainRect/battleHandCardUIObject(Clone)#0";
		const string Field = "SceneController/SceneRootObject/BattleMain/battleFieldCanvas/card1Rect";

		/// <summary>A player past the tutorial, logged in, then on the challenge list through a scene link.</summary>
		internal static World OnChallengeList(Action<World> before = null)
		{
			var world = new World();
			world.PastTheTutorial();
			if (before != null)
			{
				// Runs after the tutorial but before the jump, so server changes such as extra
				// players or a day offset already hold when the list loads.
				before(world);
			}
			world.Do("wait 3", "call SceneController SceneController.JumpLink CHALLENGE");
			// The scene change alone is not enough; the list's main quest row must also be shown.
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.CHALLENGE && World.Showing("mainQuestItem(Clone)"));
			world.Do("wait 2");
			return world;
		}

		/// <summary>Taps the list's row of this type (Normal, Collection, ...) and waits for its page.</summary>
		static void Open(World world, string type)
		{
			// Lower-cases the first letter: Normal gives normalChallengeListItem(Clone). An empty
			// type throws on type[0].
			string row = char.ToLower(type[0]) + type.Substring(1);
			world.Do("tap " + List + row + "ChallengeListItem(Clone)/button", "wait 2");
		}

		static string Page(string type)
		{
			// TimeLimit gives the page timeLimitChallengeQuestSelect under the hub.
			return Hub + char.ToLower(type[0]) + type.Substring(1) + "ChallengeQuestSelect";
		}

		/// <summary>From the list: the Normal challenge's first quest (道場 初段) started with the selected deck.</summary>
		internal static void StartTheFirstNormalQuest(World world)
		{
			Open(world, "Normal");
			// Opens the first quest node, then starts it in single play through the play-style
			// selector.
			world.Do("tap " + Page("Normal") + "/content/questNode(Clone)#0", "wait 2", "call " + Select + " PlayStyleSelect.OnClickSinglePlayButton");
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE);
		}

		/// <summary>Plays the newest hand card every 3 s until the battle's result shows.</summary>
		internal static void PlayToTheResult(World world)
		{
			// The result is checked before each drag, and 200 rounds of wait 3 bound the loop if
			// it never appears.
			for (int i = 0; i < 200 && !World.Showing("battleResultPrefab2(Clone)"); i++)
			{
				world.Do("drag " + Hand + " " + Field, "wait 3");
			}
		}

		/// <summary>Taps the result on until this shows.</summary>
		internal static void TapTheResultUntil(World world, string shown)
		{
			// At most 10 taps; the loop ends as soon as the wanted object shows.
			for (int i = 0; i < 10 && !World.Showing(shown); i++)
			{
				world.Do("tap " + Hub + "screenButtonForBattleResult", "wait 3");
			}
		}

		static int Rows(string name)
		{
			// Regex.Escape keeps parentheses such as those in (Clone) literal; matches are counted
			// across the whole dump.
			return Regex.Matches(Player.GameConsole.Show(), Regex.Escape(name)).Count;
		}

		[Fact]
		public void TheListShowsEachChallengeAndItsRowsGoToQuestAndTheAdventurerLeague()
		{
			using (var world = OnChallengeList())
			{
				foreach (string name in new[] { "試練の塔", "腕試しの道場", "歴戦の記録", "星降りの大会", "時の迷宮" })
				{
					Assert.True(World.Showing("challengeNameText text=\"" + name + "\""));
				}
				// The list is the bottom of the page stack, so no back button shows.
				Assert.False(World.Showing("BackButton"));
				world.Do("tap " + List + "mainQuestItem(Clone)/button");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.QUEST);
				world.Do("wait 3", "call SceneController SceneController.JumpLink CHALLENGE");
				world.RunUntil(() => World.Showing("mainQuestItem(Clone)"));
				world.Do("wait 2", "call SceneController/SceneRootObject/Challenge ChallengeSceneManager.OnAdventurerChallengeButton");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.ADVENTURER);
			}
		}

		[Fact]
		public void EachChallengeTypeOpensItsOwnPageWithItsRulesAndAQuestsRecords()
		{
			using (var world = OnChallengeList())
			{
				foreach (string type in Enum.GetNames(typeof(ChallengeType)))
				{
					Open(world, type);
					Assert.True(World.Showing(Page(type).Substring(Hub.Length)));
					// Exactly one quest-select page is in the dump, so each Back closes the page
					// before the next opens.
					Assert.Equal(1, Rows("ChallengeQuestSelect\n"));
					world.Do("tap " + Back, "wait 2");
				}
				Open(world, "TimeLimit");
				Assert.True(World.Showing("countLimitText text=\"12戦まで\""));
				world.Do("call " + Page("TimeLimit") + " TimeLimitChallengeQuestSelect.OnChallengeDetailClicked", "wait 1");
				Assert.True(World.Showing("txtMain(Clone) text=\"開催期間中だけ挑戦できます。\""));
				world.Do("tap " + World.Modals + "RuleMenuModal(Clone)/Modal BG", "wait 1");
				world.Do("call " + Page("TimeLimit") + "/content/questNode(Clone) ChallengeQuestNode.OnClickDetailButton", "wait 1");
				Assert.True(World.Showing("BattleRecord1 text=\"10ターン以内に勝利する\""));
			}
		}

		[Fact]
		public void AWonChallengeBattleShowsItsResultAndTheQuestIsMarkedCleared()
		{
			using (var world = OnChallengeList())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				StartTheFirstNormalQuest(world);
				// Starting the quest spent action points, leaving 17.
				Assert.Equal(17, player.ActionPoint);
				PlayToTheResult(world);
				world.RunUntil(() => World.Showing("goldValueText text=\"100\""));
				Assert.True(World.Showing("questName text=\"道場 初段\""));
				TapTheResultUntil(world, "surpriseGachaPopup(Clone)");
				// The first win offers the surprise gacha; closing it leaves the result for the list.
				world.Do("tap " + World.Modals + "surpriseGachaPopup(Clone)/CloseButton", "wait 3");
				Assert.False(World.Showing("battleResultPrefab2(Clone)"));
				Assert.True(World.Showing("normalChallengeQuestSelect"));
				// Either marker counts as the cleared sign on the quest list.
				Assert.True(World.Showing("ClearStory") || World.Showing("ClearQuest"));
				// The server records the cleared quest 201 of challenge 2 and one clear for that
				// challenge.
				Assert.Contains(player.Challenges, c => c.challenge_id == 2 && c.quest_id == 201);
				Assert.Equal(1, player.ChallengeClears[2]);
			}
		}

		[Fact]
		public void TheRankingPagesTopPlayersAndMineAndTheRewardListsTabsOpenACard()
		{
			// 40 rivals hold 1 to 40 points and the player holds 5.
			using (var world = OnChallengeList(w => Rivals(w, 40, 5)))
			{
				const string Ranking = Hub + "challengeRanking";
				Open(world, "Ranking");
				// Rivals 6 to 40 outscore the player's 5, 35 of them, so the player is 36th.
				Assert.True(World.Showing("ranking text=\"36\""));
				world.Do("call " + Page("Ranking") + " RankingChallengeQuestSelect.OnRankingButtonClicked", "wait 3");
				// The player and 40 rivals make 41 entries, split into two pages.
				Assert.True(World.Showing("pageText text=\"1 / 2\""));
				Assert.Equal(GameServer.Server.RankingPage, Rows("scrollItemPrefab(Clone)"));
				// The second Next tap keeps the view on the last page.
				world.Do("tap " + Ranking + "/nextPageButton", "wait 2", "tap " + Ranking + "/nextPageButton", "wait 2");
				Assert.True(World.Showing("pageText text=\"2 / 2\""));
				// The second page holds the 11 entries left after the first page.
				Assert.Equal(11, Rows("scrollItemPrefab(Clone)"));
				world.Do("tap " + Ranking + "/previousPageButton", "wait 2");
				Assert.True(World.Showing("rankingText text=\"1\""));
				world.Do("call " + Ranking + " ChallengeRanking.OnMyRankingClicked", "wait 2");
				Assert.True(World.Showing("announcesText text=\"あなた\""));
				// The player's own view starts lower than the top view: rank 21 shows and 20 does
				// not.
				Assert.True(World.Showing("rankingText text=\"21\""));
				Assert.False(World.Showing("rankingText text=\"20\""));

				world.Do("tap " + Back, "wait 2", "call " + Page("Ranking") + " RankingChallengeQuestSelect.OnRewardButtonClicked", "wait 2");
				// The reward list opens on its ranking tab; the clear tab shows the floor clear
				// rewards.
				Assert.True(World.Showing("headerText text=\"2位 ~ 10位\""));
				world.Do("call " + Hub + "challengeReward ChallengeReward.OnClearRewardTabClicked", "wait 1");
				Assert.True(World.Showing("headerText text=\"5階層 クリア報酬\""));
				// #1 is the second reward row; tapping its item opens that card's detail.
				world.Do("tap " + Hub + "challengeReward/rewardContents/rewardScrollItemPrefab(Clone)#1/gridLayout/rewardItemPrefab(Clone)/button", "wait 1");
				Assert.True(World.Showing("txtCardName text=\"世界樹の巫女\""));
			}
		}

		[Fact]
		public void EventMissionsOpenOnTheEventTabTheRecordCardOpensAndTheShopButtonLeaves()
		{
			using (var world = OnChallengeList())
			{
				Open(world, "Ranking");
				world.Do("call " + Page("Ranking") + " RankingChallengeQuestSelect.OnMissionButtonClicked", "wait 2");
				// The event tab's button is disabled because it is the tab already shown.
				Assert.True(World.Showing("eventButton [button disabled]"));
				world.Do("tap " + World.Modals + "MissonPopUp(Clone)/Modal Main/CloseButton", "tap " + Back, "wait 2");
				Open(world, "BattleRecord");
				world.Do("call " + Page("BattleRecord") + " BattleRecordChallengeQuestSelect.OnRewardCardClicked", "wait 1");
				Assert.True(World.Showing("txtCardName text=\"星詠みの聖女\""));
				world.Do("tap " + World.Modals + "CardDetailModal(Clone)/btnModalClose", "tap " + Back, "wait 2");
				Open(world, "Collection");
				world.Do("call " + Page("Collection") + " CollectionChallengeQuestSelect.OnShopButton");
				// The shop opens on its exchange page, where the tower's medals are spent.
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.SHOP && World.Showing("試練の塔交換所"));
			}
		}

		[Fact]
		public void BackWalksThePageStackToTheListWhereTheFooterLeavesToTheMainPage()
		{
			using (var world = OnChallengeList())
			{
				Open(world, "Normal");
				// #1 is the second quest node, which opens the play-style selector.
				world.Do("tap " + Page("Normal") + "/content/questNode(Clone)#1", "wait 2");
				Assert.True(World.Showing("playStyleSelectPrefab(Clone)"));
				world.Do("tap " + Back, "wait 2");
				Assert.True(World.Showing("normalChallengeQuestSelect"));
				Assert.False(World.Showing("playStyleSelectPrefab(Clone)"));
				world.Do("tap " + Back, "wait 2");
				// Each Back removes one page: selector, then quest page, then the list with no
				// back button.
				Assert.True(World.Showing("challengeSelect"));
				Assert.False(World.Showing("BackButton"));
				world.Do("tap " + World.Modals + "footerPrefab(Clone)/footerButton1");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
			}
		}

		[Fact]
		public void TheServerGivesPointsAndEachClearRewardOnceAndNothingForALoss()
		{
			using (var world = OnChallengeList())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				// The same log is sent with every report.
				var log = new Dictionary<string, object> { { "clear_time", 30L }, { "kill", 1L } };
				int gems = player.CrystalFree;
				// A start under challenge 4 with quest 401 replies with the player's status.
				Assert.Contains("\"pc_status\"", Start(world, 4, 401));
				NodeDataCHL1220 lost = Report(world, 0, log);
				// A loss gives no reward and records no challenge.
				Assert.Empty(lost.reward.w_reward);
				Assert.Empty(player.Challenges);
				Start(world, 4, 401);
				NodeDataCHL1220 won = Report(world, 1, log);
				// 10 event points as the event item, the first win's clear reward (20 gems), the win record (5 gems).
				Assert.Equal(new[] { "ITEM", "CRYSTAL", "CRYSTAL" }, won.reward.w_reward.Select(r => r.type));
				Assert.Equal(10, player.Items.Find(i => i.item_id == 102).num);
				// The += also updates the expected balance, which the repeat win below must leave
				// unchanged.
				Assert.Equal(gems += 20 + GameServer.Server.RecordReward, player.CrystalFree);
				Start(world, 4, 401);
				NodeDataCHL1220 again = Report(world, 1, log);
				// A second win gives only the event item; the clear reward and the record reward
				// are given once.
				Assert.Equal(new[] { "ITEM" }, again.reward.w_reward.Select(r => r.type));
				Assert.Equal(gems, player.CrystalFree);
				// Two wins at 10 points each make 20; the loss added none.
				Assert.Equal(20, player.ChallengePoints[4]);
				// Quest 101 asked under challenge 4 gets result 0 in the reply.
				Assert.Contains("\"result\":0", Start(world, 4, 101));
			}
		}

		[Fact]
		public void AChallengeOutsideItsWindowIsNotListed()
		{
			var open = new DateTime(2026, 1, 1);
			// Days is set so that today plus it falls one day before the open date above.
			using (var world = OnChallengeList(w => w.Server.Days = (open - DateTime.Now.Date).Days - 1))
			{
				Assert.False(World.Showing("時の迷宮"));
				Assert.True(World.Showing("腕試しの道場"));
			}
		}

		/// <summary>Registers `count` more players, the n-th with n points in the ranking challenge; the player has `mine`.</summary>
		static void Rivals(World world, int count, int mine)
		{
			using (var http = new HttpClient())
			{
				for (int i = 1; i <= count; i++)
				{
					// Each rival registers through usr1210 with its own sid and name.
					var param = new Dictionary<string, object> { { "code", "usr1210" }, { "sid", "rival" + i }, { "name", "ライバル" + i } };
					byte[] body = SolnoTo.NetworkData.ConvertToBinaryData(new Dictionary<string, object> { { "node_param", param } }, ConnectionCode.usr1210, true);
					// The binary body is posted to the server's api endpoint; .Result blocks until
					// the reply comes, and the response is then disposed.
					http.PostAsync(world.Server.Url + "api", new ByteArrayContent(body)).Result.Dispose();
					// Points are set on the server record only after registration has created the
					// rival.
					world.Server.Player("rival" + i).ChallengePoints[4] = i;
				}
			}
			// The player is the first named entry whose name does not start with the rival prefix.
			world.Server.Players.Find(p => p.Name != null && !p.Name.StartsWith("ライバル")).ChallengePoints[4] = mine;
		}

		// chl1210 for a challenge quest with the player's deck; the raw reply.
		static string Start(World world, int challengeId, int questId)
		{
			string reply = null;
			// Uses the deck selected on the client.
			var param = new Dictionary<string, object> { { "code", "chl1210" }, { "challenge_id", challengeId }, { "quest_id", questId }, { "deck_id", UserData.Instance.NowSelectDeckID } };
			PrideTor.NetworkManager.Instance.Connect(ConnectionCode.chl1210, new Dictionary<string, object> { { "node_param", param } }, (string data) => reply = data);
			// The callback only fires while the world runs, so the loop is pumped until the reply
			// is set.
			world.RunUntil(() => reply != null);
			return reply;
		}

		// chl1220 for the started quest with a battle log.
		static NodeDataCHL1220 Report(World world, int win, Dictionary<string, object> log)
		{
			NodeDataCHL1220 reply = null;
			var param = new Dictionary<string, object> { { "code", "chl1220" }, { "win", win }, { "battle_log", log } };
			// The typed Connect hands the callback the parsed reply, which the test reads for
			// rewards.
			PrideTor.NetworkManager.Instance.Connect<NodeDataCHL1220>(ConnectionCode.chl1220, new Dictionary<string, object> { { "node_param", param } }, data => reply = data);
			world.RunUntil(() => reply != null);
			return reply;
		}
	}
}
