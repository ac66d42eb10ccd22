/*
 * Tests the arcade from its top: the grade, ranking and reward screens, a ranked match against the
 * AI, cancelling a match, replays and private rooms, all driven through the game console, plus two
 * tests that use only the protocol. AtTheTop brings a fresh World to the top, and it is shared
 * with the battle tests. So is Device, which registers a second player and posts coded requests to
 * the same server. Tap waits for input to be on before each tap, which the room screens need.
 * LastHp reads the player's HP from the battle by reflection, so a live battle and its replay can
 * be compared.
 */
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
		internal static World AtTheTop(int points)
		{
			var world = new World();
			// PastTheTutorial lets the caller set the player's starting grade points.
			world.PastTheTutorial(player => player.GradePoint = points);
			world.ThroughTheLoginBonus();
			world.Do("wait 3", "tap " + World.Modals + "footerPrefab(Clone)/footerButton4");
			// Waits for the arcade's one-time explanation, pages through it with three taps on
			// rightObject, then closes it with nextButtonObject.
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
			// The AI icon on the opponent screen shows that no player was matched.
			Assert.True(Player.GameConsole.Find(Arena + "ArcadeVer2Opponent/objAIIcon").activeSelf);
			// Allows up to 20 checks for the battle scene in AIARCADE mode.
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE && UserData.Instance.Battletype == BattleMode.AIARCADE, 20);
			return LastHp(world, () => World.Showing("ArcadeVer2Result"));
		}

		/// <summary>Runs the battle until done holds; returns the player's HP as the battle last held it.</summary>
		static int LastHp(World world, System.Func<bool> done)
		{
			// int.MinValue comes back if the battle's players were never readable.
			int hp = int.MinValue;
			world.RunUntil(() =>
			{
				// battlePlayers is a private field, read by reflection at each check; once
				// BattleMain.Instance is gone, hp keeps the last value seen.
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
				// The texts expected at 120 points: rank 1, the point count and 130 points to the
				// next grade, with grade number 8.
				Assert.Equal(new[] { "1位", "120個", "次のGRADEまで\n130pt" }, new[] { Text(Top + "txtRanking"), Text(Top + "txtTrophy"), Text(Top + "nextGradeInfoModule/txtNextTrophyCount") });
				Assert.Equal(8, Player.GameConsole.Find(Top + "gradeNumber").GetComponent<NumberUI>().Number);

				world.Do("tap " + Top + "btnRanking", "wait 3");
				Assert.True(World.Showing("LEGENDグレードに該当者がいません"));
				world.Do("tap " + Arena + "ArcadeVer2Ranking/btnMyRanking", "wait 2");
				Assert.Equal("1", Text(Arena + "ArcadeVer2Ranking/scrollContent/prefabScrollItem(Clone)/txtRanking"));
				// The only player ranks first, so every paging button and the top-player view
				// leave the page at 1 / 1.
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
				// The grade evaluation tab lists five entries.
				Assert.Equal(5, Player.GameConsole.Find(Arena + "ArcadeVer2Reward/scrollContent").transform.childCount);
				// Back leads from a display to the top, where it is hidden: the footer leaves the arcade.
				world.Do("tap " + World.Modals + "headerPrefab(Clone)/BackButton", "wait 3");
				Assert.False(Player.GameConsole.Find(World.Modals + "headerPrefab(Clone)/BackButton").activeSelf);
				// footerButton1 takes the player from the arcade to the main page.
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
				// Single asserts that the game's player is the only one on the server.
				GameServer.PlayerState player = world.Server.Players.Single();
				int win = player.ArcadeResult.win;
				// Starting from 120, a win (1) gives 150 and shows +30, a loss (2) gives 110 and
				// shows -10, and any other result leaves 120 and shows " 0".
				Assert.Equal(win == 1 ? 150 : win == 2 ? 110 : 120, player.GradePoint);
				Assert.Equal(win == 1 ? "+30" : win == 2 ? "-10" : " 0", Text(Arena + "ArcadeVer2Result/txtTrophy"));
				world.Do("tap " + Arena + "ArcadeVer2Result/BtnOk", "wait 3");
				Assert.True(World.Showing("勝敗報酬"));
				world.Do("tap " + Arena + "ArcadeVer2ResultReward/BtnDisplay", "wait 3");
				// After the reward screen, the top shows the new point count.
				Assert.Equal(player.GradePoint + "個", Text(Top + "txtTrophy"));
			}
		}

		[Fact]
		public void CancelDuringMatchingReturnsToTheTop()
		{
			using (var world = AtTheTop(0))
			{
				world.Do("tap " + Top + "btnFreeMatch", "wait 1", "tap " + Arena + "ArcadeVer2Matching/btnCancel", "wait 3");
				// TrimEnd drops the trailing slash so Find gets the top object itself; after the
				// cancel, the server's LobbyType is 0 and no battle has started.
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
				// hp is the player's last HP in the live AI battle, compared below with the
				// replay's.
				int hp = PlayTheAI(world);
				world.Do("tap " + Arena + "ArcadeVer2Result/BtnOk", "wait 3", "tap " + Arena + "ArcadeVer2ResultReward/BtnDisplay", "wait 3");
				world.Do("tap " + Top + "btnReplay", "wait 3", "tap " + Replays + "btnTopPlayer", "wait 2");
				// The top players' tab lists the new replay with 0 views, and the Myself tab's
				// first row opens a profile from its player icon.
				Assert.True(World.Showing("txtViewCount text=\"0 Views\""));
				world.Do("tap " + Replays + "btnMyself", "wait 2", "tap " + Replays + "scrollContent/prefabScrollItem(Clone)/btnPlayer1Icon", "wait 2");
				Assert.True(World.Showing("profileModal(Clone)"));
				world.Do("tap " + World.Modals + "profileModal(Clone)/Modal Main/Btn Close", "wait 1");

				const string Controls = "SceneController/SceneRootObject/BattleMain/battleUICanvas/";
				world.Do("tap " + Replays + "scrollContent/prefabScrollItem(Clone)/btnGotoReplay");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE && UserData.Instance.Battletype == BattleMode.REPLAY, 20);
				// After 8 s, tapping the stop control shows quitObject; it is then tapped again
				// along with the speed control, and the replay runs until the popup returns.
				world.Do("wait 8", "tap " + Controls + "replayStopObject", "wait 2");
				Assert.True(World.Showing("quitObject"));
				world.Do("tap " + Controls + "replayStopObject", "tap " + Controls + "replaySpeedObject");
				// The replay must end on the same HP that the live battle ended on.
				Assert.Equal(hp, LastHp(world, () => SceneController.Instance.CurrentScene == SceneName.ARCADE && World.Showing("ArcadeVer2ReplaySelectPopup(Clone)")));

				world.Do("wait 3", "tap " + Replays + "scrollContent/prefabScrollItem(Clone)/btnGotoReplay");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE, 20);
				// The second replay is quit by calling BattleReplayStopUI.onQuitButton on the stop
				// control, and the popup must return within 20 checks.
				world.Do("wait 8", "tap " + Controls + "replayStopObject", "call " + Controls + "replayStopObject BattleReplayStopUI.onQuitButton");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.ARCADE && World.Showing("ArcadeVer2ReplaySelectPopup(Clone)"), 20);
			}
		}
	
		/// <summary>A second device speaking the game's protocol to the same server: registered and logged in under a name.</summary>
		internal sealed class Device
		{
			readonly string url;
			/// <summary>
			/// sid is fresh for each device; Guid and lid stay null until the constructor's login
			/// sets them, so the first two requests carry neither.
			/// </summary>
			readonly string sid = System.Guid.NewGuid().ToString("N");
			public string Guid;
			string lid;

			public Device(GameServer.Server server, string name)
			{
				url = server.Url + "api";
				// usr1210 registers the name, then usr1110 logs in, and its node_data gives guid
				// and lid.
				Send("usr1210", "name", name, "platform_type", 2);
				JsonData login = Send("usr1110", "platform_type", 2);
				Guid = (string)login["guid"];
				lid = (string)login["lid"];
			}

			/// <summary>Sends the code with these name/value pairs; returns its node_data.</summary>
			public JsonData Send(string code, params object[] pairs)
			{
				// Every request carries code, sid, guid and lid. Pairs alternate name and value
				// and overwrite any of those keys they repeat, so Send("prm1220", "room_num", n)
				// adds room_num = n. An odd count throws when pairs[i + 1] is read.
				var param = new Dictionary<string, object> { { "code", code }, { "sid", sid }, { "guid", Guid }, { "lid", lid } };
				for (int i = 0; i < pairs.Length; i += 2)
				{
					param[(string)pairs[i]] = pairs[i + 1];
				}
				// code must be a ConnectionCode name, or Enum.Parse throws; the parsed value goes
				// to the encoder with the parameters wrapped under node_param.
				ConnectionCode connection = (ConnectionCode)System.Enum.Parse(typeof(ConnectionCode), code);
				byte[] body = SolnoTo.NetworkData.ConvertToBinaryData(new Dictionary<string, object> { { "node_param", param } }, connection, true);
				using (var http = new HttpClient())
				{
					// A new HttpClient is made for each request and blocked on with Result, so
					// Send returns only once the reply is in.
					byte[] reply = http.PostAsync(url, new ByteArrayContent(body)).Result.Content.ReadAsByteArrayAsync().Result;
					int headerLength = 0;
					// The reply's header gives the position where the data starts; the data after
					// the header is read as UTF-8 JSON, and only its node_data is returned.
					int start = SolnoTo.NetworkData.DecodeResponseHeader(reply, ref headerLength)[0][SolnoTo.HeaderDataKey.DataStartPos];
					return JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(SolnoTo.NetworkData.RemoveDataHeader(reply, start)))["node_data"];
				}
			}

			/// <summary>This device's entry in the room's poll, or null.</summary>
			public JsonData Member(JsonData room, string guid)
			{
				// Scans the lobby array of a prm1280 reply for the entry whose guid matches;
				// FirstOrDefault gives null when none does, which the tests use to show that a
				// player has left.
				return Enumerable.Range(0, room["lobby"].Count).Select(i => room["lobby"][i]).FirstOrDefault(m => (string)m["guid"] == guid);
			}
		}

		/// <summary>Taps each path once input is on again: in a room, the poll's request switches it off every 4 s while it runs.</summary>
		internal static void Tap(World world, params string[] paths)
		{
			foreach (string path in paths)
			{
				// Allows up to 5 checks per path for EventSystem.current to be set, then taps and
				// waits 1 s.
				world.RunUntil(() => UnityEngine.EventSystems.EventSystem.current != null, 5);
				world.Do("tap " + path, "wait 1");
			}
		}

		[Fact]
		public void APrivateRoomIsCreatedAndShared_JoinedByID_ItsStatesShow_TheGuestIsExpelledAndTheRoomDissolved()
		{
			using (var world = AtTheTop(0))
			{
				Tap(world, Top + "btnPrivateMatch", Arena + "ArcadeVer2RoomSelect/btnRoomCreate");
				// The room number the server gave the game must show on the room screen after "ID
				// : ".
				int number = world.Server.Players.Single().RoomNum;
				Assert.Equal("ID : " + number, Text(Room + "txtRoomID"));
				Tap(world, Room + "btnTwitterLink");
				// The share button must open a URL holding the room number, read from the engine's
				// record of opened URLs.
				Assert.Contains(number.ToString(), StandIn.Engine.OpenedUrls.Last());

				var guest = new Device(world.Server, "ゲスト");
				// The guest device joins by number with result 1, and after 5 s the room shows the
				// guest's name and state.
				Assert.Equal(1, (int)guest.Send("prm1220", "room_num", number)["result"]);
				world.Do("wait 5");
				Assert.Equal(new[] { "ゲスト", "準備中" }, new[] { Text(Room + "txtOpponentName"), Text(Room + "txtOpponentPreparatoryState") });

				// The preparation button toggles: one tap changes its label, and a second tap
				// switches it back before a message is picked from the third row (#2).
				Tap(world, Room + "btnChangePreparation");
				Assert.Equal("準備解除", Text(Room + "txtChangePreparation"));
				Tap(world, Room + "btnChangePreparation", Room + "btnMessageSelect", World.Modals + "ArcadeVer2MessagePopup(Clone)/scrollContent/prefabScrollItem(Clone)#2/btnMessage");
				Assert.Equal("ありがとうございました", Text(Room + "txtMyselfMessage"));
				Tap(world, Room + "deckSelectModule/btnModeChange");
				// The guest's prm1280 poll finds the host by the game's UserID, with status
				// ChoosingDeck after btnModeChange and message_id 2.
				JsonData host = guest.Member(guest.Send("prm1280"), UserData.Instance.UserID);
				Assert.Equal(new[] { GameServer.Server.ChoosingDeck, 2 }, new[] { (int)host["status"], (int)host["message_id"] });
				Tap(world, Room + "deckSelectModule/deckDataObjectList3/btnSelect");
				// Selecting deckDataObjectList3 puts the host's status back to Preparing.
				Assert.Equal(GameServer.Server.Preparing, (int)guest.Member(guest.Send("prm1280"), UserData.Instance.UserID)["status"]);

				// The expel is confirmed with btn2 of the two-button popup, after which the guest
				// is gone from the lobby.
				Tap(world, Room + "btnExpel", TwoButton + "btn2");
				world.RunUntil(() => World.Showing("ゲストをルームから追い出しました"), 5);
				Assert.True(Player.GameConsole.Find(Room + "objOpponentAbsenceParent").activeSelf);
				Assert.Null(guest.Member(guest.Send("prm1280"), guest.Guid));
				// OK, back and confirm dissolve the room, and a later join by its number gets
				// RoomNotFound.
				Tap(world, OneButton + "btn1", World.Modals + "headerPrefab(Clone)/BackButton", TwoButton + "btn2");
				world.RunUntil(() => World.Showing("ルームが解散されました"), 5);
				Assert.True(Player.GameConsole.Find(Top.TrimEnd('/')).activeSelf);
				Assert.Equal(GameServer.Server.RoomNotFound, (int)guest.Send("prm1220", "room_num", number)["result"]);
			}
		}

		static void TypeRoomId(World world, int number)
		{
			Tap(world, Top + "btnPrivateMatch", Arena + "ArcadeVer2RoomSelect/btnRoomEntry");
			// Maps each digit of the number to its input button, then taps the decision button:
			// 123456 taps btnInput1 through btnInput6 in order.
			Tap(world, number.ToString().Select(digit => Arena + "ArcadeVer2RoomIDInput/btnInput" + digit).Concat(new[] { Arena + "ArcadeVer2RoomIDInput/btnDecision" }).ToArray());
			world.Do("wait 2");
		}

		[Fact]
		public void AWrongRoomIDShowsTheCodesMessage_AGuestJoinsAndLeaves_ARoomItsHostDissolvesIsReported()
		{
			using (var world = AtTheTop(0))
			{
				var host = new Device(world.Server, "ホスト");
				int number = (int)host.Send("prm1210")["room_num"];
				// number + 1, or 100000 when number is 999999, gives a six-digit number that
				// differs from the room's.
				TypeRoomId(world, number == 999999 ? 100000 : number + 1);
				Assert.True(World.Showing("ルームが見つかりませんでした"));
				Tap(world, OneButton + "btn1");
				TypeRoomId(world, number);
				// Joined by the right number, the game is GUEST and sees the host's name, and the
				// host's poll lists the game.
				Assert.Equal(new[] { "GUEST", "ホスト" }, new[] { Text(Room + "txtMyselfPosition"), Text(Room + "txtOpponentName") });
				Assert.NotNull(host.Member(host.Send("prm1280"), UserData.Instance.UserID));

				// Back and confirm leave the room, after which the host's poll no longer lists the
				// game.
				Tap(world, World.Modals + "headerPrefab(Clone)/BackButton", TwoButton + "btn2");
				world.RunUntil(() => Player.GameConsole.Find(Top.TrimEnd('/')).activeSelf, 5);
				Assert.Null(host.Member(host.Send("prm1280"), UserData.Instance.UserID));

				TypeRoomId(world, number);
				// The host dissolves the room with prm1230 while the game is in it.
				host.Send("prm1230");
				world.RunUntil(() => World.Showing("ルームが解散されました"), 10);
			}
		}

		[Fact]
		public void ARankedResultMovesTheGradePoints_NotBelowZero_AGradeReachedPaysOnce_CasualMovesNone()
		{
			// No UI steps are run here; the device becomes the server's only player, so Single
			// returns its state.
			using (var world = new World())
			{
				var device = new Device(world.Server, "AI");
				GameServer.PlayerState player = world.Server.Players.Single();
				player.GradePoint = 40;
				// Runs one AI match through the protocol. It enters the lobby with the first deck
				// and polls lby1220 until it reports ResultNoOpponent. It then sends lby1230,
				// abt1210 and abt1220 with the result, player_hp 3 and no acts, and returns
				// abt1220's node_data.
				System.Func<int, int, JsonData> battle = (type, win) =>
				{
					device.Send("lby1210", "battle_type", type, "deck_id", player.Decks[0].deck_id);
					while ((int)device.Send("lby1220")["result"] != GameServer.Server.ResultNoOpponent)
					{
					}
					device.Send("lby1230");
					device.Send("abt1210", "deck_id", player.Decks[0].deck_id);
					return device.Send("abt1220", "win", win, "battle_log", new Dictionary<string, object> { { "player_hp", 3 } }, "actarray", new List<object>());
				};
				int gold = player.Gold;
				JsonData won = battle(32, 1);
				// From 40 points, a ranked win gives 70, grade 2, grade_promote 1 and a reward of
				// 30 points, and gold rises by 100 + 500.
				Assert.Equal(new[] { 70, 2, 1, 30 }, new[] { (int)won["point"], (int)won["grade"], (int)won["grade_promote"], (int)won["reward"]["point"] });
				Assert.Equal(gold + 100 + 500, player.Gold);
				player.GradePoint = 55;
				JsonData lost = battle(32, 2);
				// From 55 points, a loss gives 45, grade 1, grade_promote 2 and -10.
				Assert.Equal(new[] { 45, 1, 2, -10 }, new[] { (int)lost["point"], (int)lost["grade"], (int)lost["grade_promote"], (int)lost["reward"]["point"] });
				player.GradePoint = 60;
				// A win from 60 pays no grade reward, since grade 2 was already paid by the first
				// battle.
				Assert.Equal(0, battle(32, 1)["reward"]["g_reward"].Count);
				player.GradePoint = 4;
				// From 4 points, a loss stops at 0, and a win in type 31 then moves no points.
				Assert.Equal(0, (int)battle(32, 2)["point"]);
				Assert.Equal(0, (int)battle(31, 1)["point"]);
				// abt1220 with no battle started returns result 0.
				Assert.Equal(0, (int)device.Send("abt1220", "win", 1)["result"]);
			}
		}

		[Fact]
		public void ARoomRefusesAFullOrUnknownNumber_OnlyItsHostExpels_ItsGuestsSeeItDissolved()
		{
			using (var world = new World())
			{
				var host = new Device(world.Server, "ホスト");
				var guest = new Device(world.Server, "ゲスト");
				var third = new Device(world.Server, "三人目");
				int number = (int)host.Send("prm1210")["room_num"];
				// Room numbers are six digits.
				Assert.InRange(number, 100000, 999999);
				Assert.Equal(GameServer.Server.RoomNotFound, (int)third.Send("prm1220", "room_num", number == 999999 ? 100000 : number + 1)["result"]);
				guest.Send("prm1220", "room_num", number);
				// With host and guest inside, the room refuses the third device with
				// RoomNoVacancy.
				Assert.Equal(GameServer.Server.RoomNoVacancy, (int)third.Send("prm1220", "room_num", number)["result"]);
				guest.Send("prm1270", "tguid", host.Guid);
				// The guest's prm1270 against the host leaves both in the lobby.
				Assert.Equal(2, host.Send("prm1280")["lobby"].Count);
				host.Send("prm1230");
				// After the host's prm1230, the guest's next poll returns RoomDissolved.
				Assert.Equal(GameServer.Server.RoomDissolved, (int)guest.Send("prm1280")["result"]);
			}
		}
	}
}
