using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using LitJson;
using Xunit;

namespace Game.Tests
{
	public class ArcadeTests
	{
		const string Arena = "SceneController/SceneRootObject/Arcade/";
		const string Top = Arena + "ArcadeVer2Top/";
		const string Room = Arena + "ArcadeVer2Room/";
		const string OneButton = World.Modals + "ArcadeVer2CommonUsePopupAtOneButton(Clone)/";
		const string TwoButton = World.Modals + "ArcadeVer2CommonUsePopupAtTwoButton(Clone)/";
		const string Replays = World.Modals + "ArcadeVer2ReplaySelectPopup(Clone)/";

		/// <summary>A player past the tutorial with these grade points, through the login bonus and the footer's Arcade to the top, its explanation read.</summary>
		static World AtTheTop(int points)
		{
			var world = new World();
			world.Server.Settings.TutorialCount = 4;
			world.Register();
			world.Server.Players.Single().GradePoint = points;
			world.FinishDownload();
			for (int calendar = 0; calendar < 2; calendar++)
			{
				world.RunUntil(() => World.Showing("LoginBonusReceiveModal(Clone)"));
				world.Do("tap " + World.Modals + "LoginBonusReceiveModal(Clone)/btnOK", "wait 1");
			}
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
			world.Do("wait 3", "tap " + World.Modals + "footerPrefab(Clone)/footerButton4");
			world.RunUntil(() => World.Showing("アリーナページ紹介"));
			for (int page = 0; page < 3; page++)
			{
				world.Do("tap " + World.Modals + "modalOnetimePrefab(Clone)/rightObject");
			}
			world.Do("tap " + World.Modals + "modalOnetimePrefab(Clone)/nextButtonObject", "wait 1");
			return world;
		}

		static string Text(string path)
		{
			return Player.GameConsole.Find(path).GetComponent<UnityEngine.UI.Text>().text;
		}

		/// <summary>A ranked match from the top: no one else waits, so the AI opponent shows and the AIARCADE battle runs to its end. Returns the player's last HP.</summary>
		static int PlayTheAI(World world)
		{
			world.Do("tap " + Top + "btnClassMatch");
			world.RunUntil(() => World.Showing("ArcadeVer2Matching"));
			world.RunUntil(() => World.Showing("ArcadeVer2Opponent"));
			Assert.True(Player.GameConsole.Find(Arena + "ArcadeVer2Opponent/objAIIcon").activeSelf);
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE && UserData.Instance.Battletype == BattleMode.AIARCADE, 20);
			return LastHp(world, () => World.Showing("ArcadeVer2Result"));
		}

		/// <summary>Runs the battle until done holds; returns the player's HP as the battle last held it.</summary>
		static int LastHp(World world, System.Func<bool> done)
		{
			int hp = int.MinValue;
			world.RunUntil(() =>
			{
				var players = BattleMain.Instance == null ? null : (BattleMain.BattlePlayer[])typeof(BattleMain).GetField("battlePlayers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(BattleMain.Instance);
				if (players != null && players[0] != null)
				{
					hp = players[0].jobCard.HP;
				}
				return done();
			}, 400);
			return hp;
		}

		[Fact]
		public void TheTopShowsGradeAndPoints_TheRankingsViewsAndTheRewardTabs()
		{
			using (var world = AtTheTop(120))
			{
				Assert.Equal(new[] { "1位", "120個", "次のGRADEまで\n130pt" }, new[] { Text(Top + "txtRanking"), Text(Top + "txtTrophy"), Text(Top + "nextGradeInfoModule/txtNextTrophyCount") });
				Assert.Equal(8, Player.GameConsole.Find(Top + "gradeNumber").GetComponent<NumberUI>().Number);

				world.Do("tap " + Top + "btnRanking", "wait 3");
				Assert.True(World.Showing("LEGENDグレードに該当者がいません"));
				world.Do("tap " + Arena + "ArcadeVer2Ranking/btnMyRanking", "wait 2");
				Assert.Equal("1", Text(Arena + "ArcadeVer2Ranking/scrollContent/prefabScrollItem(Clone)/txtRanking"));
				foreach (string view in new[] { "btnAfterPage", "btnFarAfterPage", "btnBeforePage", "btnFarBeforePage", "btnTopPlayerRanking" })
				{
					world.Do("tap " + Arena + "ArcadeVer2Ranking/" + view, "wait 2");
					Assert.Equal("1 / 1", Text(Arena + "ArcadeVer2Ranking/txtPage"));
				}
				world.Do("tap " + World.Modals + "headerPrefab(Clone)/BackButton", "wait 3", "tap " + Top + "btnReward", "wait 3");
				Assert.True(World.Showing("txtCondition text=\"LEGEND\""));
				world.Do("tap " + Arena + "ArcadeVer2Reward/btnRankingReward", "wait 1");
				Assert.True(World.Showing("txtCondition text=\"2位 ~ 3位\""));
				world.Do("tap " + Arena + "ArcadeVer2Reward/btnGradeEvaluationReward", "wait 1");
				Assert.Equal(5, Player.GameConsole.Find(Arena + "ArcadeVer2Reward/scrollContent").transform.childCount);
				// Back leads from a display to the top, where it is hidden: the footer leaves the arcade.
				world.Do("tap " + World.Modals + "headerPrefab(Clone)/BackButton", "wait 3");
				Assert.False(Player.GameConsole.Find(World.Modals + "headerPrefab(Clone)/BackButton").activeSelf);
				world.Do("tap " + World.Modals + "footerPrefab(Clone)/footerButton1");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
			}
		}

		[Fact]
		public void ARankedMatchWithNoOneWaitingPlaysTheAI_TheResultShowsThePointsMoved()
		{
			using (var world = AtTheTop(120))
			{
				PlayTheAI(world);
				GameServer.PlayerState player = world.Server.Players.Single();
				bool won = UserData.Instance.Battledata.Win == 1 || player.GradePoint > 120;
				Assert.Equal(won ? 150 : 110, player.GradePoint);
				Assert.Equal(won ? "+30" : "-10", Text(Arena + "ArcadeVer2Result/txtTrophy"));
				world.Do("tap " + Arena + "ArcadeVer2Result/BtnOk", "wait 3");
				Assert.True(World.Showing("勝敗報酬"));
				world.Do("tap " + Arena + "ArcadeVer2ResultReward/BtnDisplay", "wait 3");
				Assert.Equal(player.GradePoint + "個", Text(Top + "txtTrophy"));
			}
		}

		[Fact]
		public void CancelDuringMatchingReturnsToTheTop()
		{
			using (var world = AtTheTop(0))
			{
				world.Do("tap " + Top + "btnFreeMatch", "wait 1", "tap " + Arena + "ArcadeVer2Matching/btnCancel", "wait 3");
				Assert.True(Player.GameConsole.Find(Top.TrimEnd('/')).activeSelf);
				Assert.Equal(0, world.Server.Players.Single().LobbyType);
				Assert.NotEqual(SceneName.BATTLE, SceneController.Instance.CurrentScene);
			}
		}

		[Fact]
		public void AKeptBattleReplaysToItsEnd_TheReplaysControlsWork_AReplaysProfileOpens()
		{
			using (var world = AtTheTop(0))
			{
				int hp = PlayTheAI(world);
				world.Do("tap " + Arena + "ArcadeVer2Result/BtnOk", "wait 3", "tap " + Arena + "ArcadeVer2ResultReward/BtnDisplay", "wait 3");
				world.Do("tap " + Top + "btnReplay", "wait 3", "tap " + Replays + "btnTopPlayer", "wait 2");
				Assert.True(World.Showing("txtViewCount text=\"0 Views\""));
				world.Do("tap " + Replays + "btnMyself", "wait 2", "tap " + Replays + "scrollContent/prefabScrollItem(Clone)/btnPlayer1Icon", "wait 2");
				Assert.True(World.Showing("profileModal(Clone)"));
				world.Do("tap " + World.Modals + "profileModal(Clone)/Modal Main/Btn Close", "wait 1");

				const string Controls = "SceneController/SceneRootObject/BattleMain/battleUICanvas/";
				world.Do("tap " + Replays + "scrollContent/prefabScrollItem(Clone)/btnGotoReplay");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE && UserData.Instance.Battletype == BattleMode.REPLAY, 20);
				world.Do("wait 8", "tap " + Controls + "replayStopObject", "wait 2");
				Assert.True(World.Showing("quitObject"));
				world.Do("tap " + Controls + "replayStopObject", "tap " + Controls + "replaySpeedObject");
				Assert.Equal(hp, LastHp(world, () => SceneController.Instance.CurrentScene == SceneName.ARCADE && World.Showing("ArcadeVer2ReplaySelectPopup(Clone)")));

				world.Do("wait 3", "tap " + Replays + "scrollContent/prefabScrollItem(Clone)/btnGotoReplay");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE, 20);
				world.Do("wait 8", "tap " + Controls + "replayStopObject", "call " + Controls + "replayStopObject BattleReplayStopUI.onQuitButton");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.ARCADE && World.Showing("ArcadeVer2ReplaySelectPopup(Clone)"), 20);
			}
		}
	}
}
