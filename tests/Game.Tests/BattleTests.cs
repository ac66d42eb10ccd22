using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleTests
	{
		const string UI = "SceneController/SceneRootObject/BattleMain/battleUICanvas/";
		const string Field = "SceneController/SceneRootObject/BattleMain/battleFieldCanvas/";
		const string Deck = "\"deck_cards\":{\"cardarray\":[{\"card\":{\"card_id\":1002,\"lv\":1,\"index\":0}},{\"card\":{\"card_id\":1005,\"lv\":1,\"index\":0}},{\"card\":{\"card_id\":1006,\"lv\":1,\"index\":0}},{\"card\":{\"card_id\":1007,\"lv\":1,\"index\":0}},{\"card\":{\"card_id\":1008,\"lv\":1,\"index\":0}}]}";

		static string Cards(int first, int[] ids)
		{
			return "{\"cardarray\":[" + string.Join(",", ids.Select((id, i) => "{\"card\":{\"card_id\":" + id + ",\"lv\":1,\"index\":" + (first + i) + "}}")) + "]}";
		}

		/// <summary>A quest's set-up as qst1210 stores it: the player's fighter (20 HP) with this hand (indexes 1..) against the goblin (enemy 1, 15 HP).</summary>
		static string QuestBattle(string extra, params int[] hand)
		{
			return "{\"seed\":7,\"player\":1,\"time\":300,\"attack_speed\":3,\"bg\":\"battle_bg_01\",\"bgm\":\"bgm002\"" + extra + ","
				+ "\"pc_status\":[{\"player\":1,\"group\":1,\"name\":\"あなた\",\"job_id\":11,\"def\":20,\"sp\":0,\"index\":1001,\"lv\":1}],"
				+ "\"npc_status\":[{\"player\":2,\"group\":2,\"enemy_id\":1,\"def\":15,\"index\":1002}],"
				+ "\"hand_cards\":" + Cards(1, hand) + "," + Deck + "}";
		}

		/// <summary>A set-up against an AI player as the adventurer and arena screens store it: a short battle of two fighters, each with a hand and a deck.</summary>
		const string RivalBattle = "{\"seed\":9,\"player\":1,\"time\":70,\"attack_speed\":3,\"bg\":\"battle_bg_01\",\"bgm\":\"bgm002\","
			+ "\"pc_status\":{\"player\":1,\"group\":1,\"name\":\"あなた\",\"job_id\":11,\"def\":20,\"index\":1001,\"lv\":1},"
			+ "\"npc_status\":{\"player\":2,\"group\":2,\"name\":\"ライバル\",\"job_id\":21,\"def\":20,\"index\":1002,\"lv\":1},"
			+ "\"hand_cards\":{\"cardarray\":[{\"card\":{\"card_id\":1001,\"lv\":1,\"index\":1}}]}," + Deck + ","
			+ "\"enemy_hand_cards\":{\"cardarray\":[{\"card\":{\"card_id\":2001,\"lv\":1,\"index\":11}},{\"card\":{\"card_id\":2003,\"lv\":1,\"index\":12}}]},"
			+ "\"enemy_deck_cards\":{\"cardarray\":[{\"card\":{\"card_id\":2001,\"lv\":1,\"index\":0}},{\"card\":{\"card_id\":2002,\"lv\":1,\"index\":0}},{\"card\":{\"card_id\":2003,\"lv\":1,\"index\":0}},{\"card\":{\"card_id\":2004,\"lv\":1,\"index\":0}},{\"card\":{\"card_id\":2005,\"lv\":1,\"index\":0}}]}}";

		/// <summary>From the tutorial's step rows, a battle of this mode with the set-up its entry screen stores, until the hand is dealt.</summary>
		static World StartBattle(BattleMode mode, string setUp)
		{
			var world = new World();
			world.Server.Settings.TutorialCount = 1;
			world.Register();
			world.FinishDownload();
			world.RunUntil(() => World.Showing("STEP3"));
			UserData.Instance.Battletype = mode;
			UserData.Instance.DataFromQst1210 = setUp;
			SceneController.Instance.GotoNextScene(SceneName.BATTLE, true);
			world.RunUntil(() => BattleMain.Instance != null && World.Showing("battleHandCardUIObject(Clone)"));
			world.Do("wait 2");
			return world;
		}

		static BattleMain.BattlePlayer Me
		{
			get { return ((BattleMain.BattlePlayer[])typeof(BattleMain).GetField("battlePlayers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(BattleMain.Instance))[0]; }
		}

		static void Drag(BattleMain.BattleCard card, string place)
		{
			StandIn.Pointer.Drag(card.battleCardObject, Player.GameConsole.Find(Field + place));
		}

		/// <summary>The engine's record of one kind of act, in order.</summary>
		static List<Dictionary<string, object>> Acts(string kind)
		{
			return BattleInstance.BattleActarray.Select(a => (Dictionary<string, object>)a["act"]).Where(a => a.ContainsKey(kind)).ToList();
		}

		static Dictionary<string, object> Of(Dictionary<string, object> act, string kind)
		{
			return (Dictionary<string, object>)act[kind];
		}

		// The cards an act changed, by index: their state after it.
		static Dictionary<long, Dictionary<string, object>> Cards(Dictionary<string, object> act)
		{
			return ((List<object>)act["cardarray"]).Select(c => (Dictionary<string, object>)((Dictionary<string, object>)c)["card"]).ToDictionary(c => (long)c["index"]);
		}

		[Fact]
		public void ACardThePlayerCannotPayForStaysInHandAndAPlayedOnePaysItsCostAndHitsTheEnemyHero()
		{
			using (var world = StartBattle(BattleMode.VSCPU, QuestBattle("", 1001, 1012, 1003)))
			{
				BattleMain.BattleCard hero = Me.handCards.First(c => c.index == 2);
				Drag(hero, "card1Rect");
				world.Do("wait 2");
				Assert.Contains(hero, Me.handCards);
				Assert.Empty(Acts("put").Where(a => (long)a["player"] == 1));

				Drag(Me.handCards.First(c => c.index == 3), "card1Rect");
				world.RunUntil(() => Acts("atk").Any(a => (long)Of(a, "atk")["def_card"] == 1002));
				Dictionary<string, object> put = Acts("put").Single(a => (long)a["player"] == 1);
				double before = (double)Of(Acts("t_start").Last(a => (long)a["player"] == 1 && (long)a["num"] < (long)put["num"]), "t_start")["energy"];
				Assert.Equal(before - 2, (double)Of(put, "put")["energy"], 3);
				// The axeman's 3 ATK against the enemy hero's 15 HP.
				Assert.Equal(12L, Cards(Of(Acts("atk").First(a => (long)Of(a, "atk")["def_card"] == 1002), "atk"))[1002]["def"]);
			}
		}

		[Fact]
		public void APlayedCardsSkillHitsTheEnemyCardTappedOnTheField()
		{
			using (var world = StartBattle(BattleMode.VSCPU, QuestBattle("", 1012)))
			{
				// 英雄の剣 (cost 7): 渾身の一撃, damage as its ATK (7) to the enemy card chosen; the goblin's slime is out from the first turn.
				world.RunUntil(() => Me.energy_f >= 7);
				Drag(Me.handCards.Single(), "card1Rect");
				Assert.True(World.Showing("putSelectTextObject"));
				world.Do("tap " + Field + "mainRect/battleCardUI(Clone)");
				world.RunUntil(() => Acts("skill").Any());
				Dictionary<string, object> skill = Of(Acts("skill").Single(), "skill");
				Assert.Equal(106L, skill["skill_id"]);
				Dictionary<string, object> slime = Cards(skill).Values.Single();
				Assert.Equal(1 - 7L, slime["def"]);
			}
		}

		[Fact]
		public void ACounterHitsTheEnemyCardFacingItOnceItLivesThroughAHit()
		{
			using (var world = StartBattle(BattleMode.VSCPU, QuestBattle("", 1004)))
			{
				// 盾持ちの兵士 (cost 2, 1 ATK, 5 DEF): 反撃 (ENEMY_AD), 1 damage to the enemy cards facing it and beside it.
				world.RunUntil(() => Me.energy_f >= 2);
				Drag(Me.handCards.Single(), "card1Rect");
				world.RunUntil(() => Acts("skill").Any(), 60);
				Dictionary<string, object> counter = Of(Acts("skill").First(), "skill");
				Assert.Equal(103L, counter["skill_id"]);
				Assert.Equal(1L, Cards(counter).Values.Single()["pos"]);
			}
		}

		[Fact]
		public void PauseHoldsTheBattleUntilResumedAndTappingTheHeroOpensNoStampsInAQuest()
		{
			using (var world = StartBattle(BattleMode.VSCPU, QuestBattle("", 1001)))
			{
				world.Do("tap " + UI + "questStopObject", "wait 3");
				string paused = Player.GameConsole.Find("SceneController/SceneRootObject/BattleMain/battleTimeUI/timeText").GetComponent<UnityEngine.UI.Text>().text;
				int acts = BattleInstance.BattleActarray.Count;
				world.Do("wait 5");
				Assert.True(World.Showing("playObject"));
				Assert.Equal(acts, BattleInstance.BattleActarray.Count);
				world.Do("call " + UI + "questStopObject BattleQuestStopUI.onPlayButton", "wait 5");
				Assert.False(World.Showing("playObject"));
				Assert.True(BattleInstance.BattleActarray.Count > acts);
				Assert.False(World.Showing("timeText text=\"" + paused + "\""));

				world.Do("tap " + Field + "mainRect/battleJobCardUI(Clone)");
				Assert.DoesNotContain(Object.FindObjectsOfType(typeof(BattleStampUI)), stamps => ((BattleStampUI)stamps).IsOpen);
			}
		}

		[Fact]
		public void TheBattleLogOpensOnATapWithTheBattlesLinesAndClosesOnTheNext()
		{
			using (var world = StartBattle(BattleMode.VSCPU, QuestBattle(",\"debug\":1", 1001)))
			{
				Assert.False(World.Showing("配置[スライム]"));
				world.Do("tap " + UI + "battleLogUI");
				Assert.True(World.Showing("[はぐれゴブリン]配置[スライム]"));
				Drag(Me.handCards.Single(), "card1Rect");
				world.Do("wait 3");
				Assert.True(World.Showing("[あなた]配置[見習い剣士]"));
				world.Do("tap " + UI + "battleLogUI");
				Assert.False(World.Showing("配置"));
			}
		}

		// The turn an act came in: the last turn start before it.
		static long Turn(Dictionary<string, object> act)
		{
			return (long)Of(Acts("t_start").Last(a => (long)a["num"] < (long)act["num"]), "t_start")["turn"];
		}

		/// <summary>The AI's strategy with its put-card decision open to the test.</summary>
		class Strategy : BattlePlayerStrategy
		{
			public Strategy() : base(max => 0) { }
			public bool Puts() { return MotivatePutCard(); }
		}

		[Fact]
		public void TheAIBehindInTheRacePutsItsOneCard_EachSideLastsAgainstTheOtherSidesAttack()
		{
			// The AI (20 life, 5 attack unopposed) against a rival (11 life, 10 attack unopposed): the rival lasts
			// 10/5 = 2 turns and the AI 19/10 = 1, so the AI, behind, puts its one playable card.
			var ai = new BattleInstance.BIPlayer(1) { group = 1 };
			var rival = new BattleInstance.BIPlayer(2) { group = 2 };
			ai.jobCard.SetPlayer(20);
			rival.jobCard.SetPlayer(11);
			ai.fieldCards.Add(new BattleInstance.BICard(ai) { Atk = 5, battlePosition = 1 });
			rival.fieldCards.Add(new BattleInstance.BICard(rival) { Atk = 10, battlePosition = 2 });
			ai.handCards.Add(new BattleInstance.BICard(ai));
			var strategy = new Strategy();
			strategy.Calculate(null, ai, new[] { ai, rival });
			Assert.True(strategy.Puts());
		}

		[Fact]
		public void TheGoblinFollowsItsScriptStepByStepWaitingAsItSays()
		{
			using (var world = StartBattle(BattleMode.VSCPU, QuestBattle("", 1001)))
			{
				// PUT 1 0 1 1 0;1:WAIT 8;PUT 1234 0 2;WAIT 8;PUT 5678 0 3 2 0;WAIT 10;JUMP 1: its line 1 with the first card, then a put each nine turns, line 2 with the third.
				world.RunUntil(() => Acts("put").Count == 3, 60);
				Assert.Equal(new[] { "1:1", "10:0", "19:2" }, Acts("put").Select(p => Turn(p) + ":" + Of(p, "put")["msg"]));
				List<BattleAI> steps = BattleAI.BattleAIList(BattleEnemy.EnemyDic[1].ai);
				Assert.Equal(1, steps[1].label);
				Assert.Equal(AI_ACT.JUMP, steps.Last().act);
				Assert.Equal(1, steps.Last().arg[0]);
			}
		}

		[Theory]
		[InlineData(BattleMode.VSCPU)]
		[InlineData(BattleMode.AIPLAYER)]
		[InlineData(BattleMode.AIARCADE)]
		public void AnOfflineBattleRunsToItsEndWithTheOpponentPlayingAndGoesBackWithItsResult(BattleMode mode)
		{
			// The player plays nothing: the goblin's script or the rival's strategy puts cards until the player's hero falls or time is up.
			using (var world = StartBattle(mode, mode == BattleMode.VSCPU ? QuestBattle("", 1001) : RivalBattle))
			{
				world.RunUntil(() => UserData.Instance.IsClear != -1, 320);
				Assert.NotEmpty(Acts("put").Where(a => (long)a["player"] == 2));
				long win = (long)Of(Acts("b_end").Single(), "b_end")["win"];
				Assert.Equal(win == 1 ? 1 : win == 2 ? 2 : 0, UserData.Instance.IsClear);
				Assert.Equal(BattleInstance.BattleLog["player_hp"], UserData.Instance.BattleLog["player_hp"]);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.TUTORIAL);
			}
		}
	}
}
