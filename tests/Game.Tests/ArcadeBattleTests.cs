/*
 * End-to-end arcade battle tests in which the game, driven through its console, fights a second
 * player that the test speaks for over the server's protocol. Paired brings both sides from the
 * arcade's top into a battle. The Rival then opens its battle socket with StartBattle, sends
 * inputs with Input and reads the acts the server pushes to it with Acts. InStep advances the game
 * in small real-time steps so the server's engine keeps pace, and each test closes the rival's
 * socket at its end.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using SocketIOClient;
using Xunit;

namespace Game.Tests
{
	public class ArcadeBattleTests
	{
		/// <summary>
		/// Scene paths are resolved by Player.GameConsole.Find; the #0 and #1 suffixes address
		/// same-named objects one by one, as the two replay rows show.
		/// </summary>
		const string Arena = "SceneController/SceneRootObject/Arcade/";
		const string Top = Arena + "ArcadeVer2Top/";
		const string Battle = "SceneController/SceneRootObject/BattleMain/";
		const string Stamps = Battle + "battleUICanvas/mainRect/battleStampUIPrefab(Clone)";
		const string Hand = Battle + "battleHandCardsCanvas/mainRect/battleHandCardUIObject(Clone)#0";
		const string Replays = World.Modals + "ArcadeVer2ReplaySelectPopup(Clone)/";
		const string Rows = Replays + "scrollContent/prefabScrollItem(Clone)";

		/// <summary>
		/// Reads the first player name shown on a replay row; row is a path such as Rows or Rows +
		/// "#1".
		/// </summary>
		static string Name(string row)
		{
			return Player.GameConsole.Find(row + "/txtPlayer1Name").GetComponent<UnityEngine.UI.Text>().text;
		}

		/// <summary>The second player, spoken by the test through the protocol: a device of its own, and its battle socket.</summary>
		sealed class Rival
		{
			public readonly ArcadeTests.Device Device;
			public readonly GameServer.PlayerState State;
			/// <summary>
			/// Filled by the battle socket's handler on the socket's own thread, so every read and
			/// write takes a lock on the list.
			/// </summary>
			public readonly List<JsonData> Reports = new List<JsonData>();
			/// <summary>
			/// Set only by StartBattle; Close disposes it, so Close needs StartBattle to have run
			/// first.
			/// </summary>
			SocketIO socket;

			public Rival(World world)
			{
				Device = new ArcadeTests.Device(world.Server, "Rival");
				// The server's own record for the rival, so a test can set its grade points
				// directly.
				State = world.Server.Player(Device.Guid);
			}

			/// <summary>mbt1210, then the battle socket as the game opens it: connected with its guid, "mbt2110", listening on "mbt3110".</summary>
			public JsonData StartBattle(World world)
			{
				// mbt1210 is sent before the socket opens; its node_data, returned to the caller,
				// carries the player, pc_status and hand_cards that the tests read.
				JsonData setUp = Device.Send("mbt1210", "mid", 0);
				var options = new SocketIOOptions { Transport = SocketIOClient.Common.TransportProtocol.WebSocket };
				options.Query = new System.Collections.Specialized.NameValueCollection { { "guid", State.Guid } };
				socket = new SocketIO(new System.Uri(world.Server.Url), options);
				// The handler is registered before connecting so that a report pushed right after
				// connection is not lost; each report arrives as a JSON string in the first
				// argument.
				socket.On("mbt3110", context => { lock (Reports) { Reports.Add(JsonMapper.ToObject(context.GetValue<string>(0))); } return System.Threading.Tasks.Task.CompletedTask; });
				// The connect and the emit are waited on, so the socket is live when StartBattle
				// returns.
				socket.ConnectAsync().Wait();
				socket.EmitAsync("mbt2110", new object[] { new Dictionary<string, string> { { "a", "1" } } }).Wait();
				return setUp;
			}

			public JsonData Input(string key, object value)
			{
				// Each input is one key and value wrapped under "input", such as put with index,
				// pos and select, stamp with no and group, or retire with 1.
				return Device.Send("mbt1220", "mid", 0, "input", new Dictionary<string, object> { { key, value } });
			}

			/// <summary>The acts reported so far that hold this key.</summary>
			public List<JsonData> Acts(string key)
			{
				lock (Reports)
				{
					// Flattens the act of every actarray entry in every report and keeps those
					// holding key; the list is built under the lock, so a caller may enumerate it
					// while reports keep arriving.
					return Reports.SelectMany(r => Enumerable.Range(0, r["actarray"].Count).Select(i => r["actarray"][i]["act"])).Where(a => a.ContainsKey(key)).ToList();
				}
			}

			public void Close()
			{
				socket.Dispose();
			}
		}

		/// <summary>Runs the game until the condition holds, in step with the server's engine, whose seconds are real ones (a minute at most).</summary>
		static void InStep(World world, System.Func<bool> done)
		{
			// Each check sleeps 2 ms before asking, so the server's engine advances between steps;
			// RunUntil gives up after 1000 checks.
			world.RunUntil(() => { System.Threading.Thread.Sleep(2); return done(); }, 1000);
		}

		/// <summary>
		/// The game at the arcade's top and a rival in the lobby of the battle type, paired as the game taps its match
		/// (the rival waiting, or coming after the game): the game shows the rival as its opponent, then the battle.
		/// </summary>
		static Rival Paired(World world, int battleType, string match, bool gameFirst = false)
		{
			var rival = new Rival(world);
			// With gameFirst false, the rival is already waiting in the lobby when the game taps
			// its match.
			if (!gameFirst)
			{
				rival.Device.Send("lby1210", "battle_type", battleType, "deck_id", 0);
			}
			world.Do("tap " + Top + match);
			if (gameFirst)
			{
				// With gameFirst true, the rival joins only once the game shows its matching
				// screen, and it also sends mch1211.
				world.RunUntil(() => World.Showing("ArcadeVer2Matching"));
				rival.Device.Send("lby1210", "battle_type", battleType, "deck_id", 0);
				rival.Device.Send("mch1211");
			}
			// The opponent screen must name Rival, which shows that the two were paired with each
			// other.
			world.RunUntil(() => World.Showing("ArcadeVer2Opponent") && Player.GameConsole.Find(Arena + "ArcadeVer2Opponent/txtName").GetComponent<UnityEngine.UI.Text>().text == "Rival");
			world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE && UserData.Instance.Battletype == BattleMode.ARCADE, 30);
			// The rival's mch1110 must report is_start 1 before its battle socket is opened.
			Assert.Equal(1, (int)rival.Device.Send("mch1110")["is_start"]);
			return rival;
		}

		[Fact]
		public void TwoPlayersInTheRankedLobbyArePaired_BothPlayCards_TheRivalRetires_BothSeeTheirResultWithPointsMoved_TheReplayIsKeptForBoth_EachReadsAndPlaysAsItsOwnSide()
		{
			using (var world = ArcadeTests.AtTheTop(100))
			{
				// Type 32 with btnClassMatch is the ranked lobby here; the game taps first and the
				// rival arrives after it.
				Rival rival = Paired(world, 32, "btnClassMatch", true);
				// Set to the game's own 100, so the point assertions below compare both sides
				// against the same start.
				rival.State.GradePoint = 100;
				JsonData setUp = rival.StartBattle(world);
				// Although it joined after the game, the rival is player 1 and first in pc_status,
				// and the game's name is second.
				Assert.Equal(1, (int)setUp["player"]);
				Assert.Equal(new[] { "Rival", world.Server.Players[0].Name }, new[] { (string)setUp["pc_status"][0]["name"], (string)setUp["pc_status"][1]["name"] });
				world.RunUntil(() => World.Showing("Rival"));

				InStep(world, () =>
				{
					// Drags the first hand card onto the field at each step until the rival
					// receives a put act from player 2, the game.
					world.Do("drag " + Hand + " " + Battle + "battleFieldCanvas/card1Rect", "wait 1");
					return rival.Acts("put").Any(a => (int)a["player"] == 2);
				});
				// The rival plays the first card that mbt1210 dealt it.
				int card = (int)setUp["hand_cards"]["cardarray"][0]["card"]["index"];
				InStep(world, () =>
				{
					// Resent at each step, with the game given 2 s in between, until a put by
					// player 1 comes back to the rival.
					rival.Input("put", new Dictionary<string, object> { { "index", card }, { "pos", 1 }, { "select", 0 } });
					world.Do("wait 2");
					return rival.Acts("put").Any(a => (int)a["player"] == 1);
				});
				// Waits until the console's dump lists exactly two BattleCard UI clones after both
				// puts.
				InStep(world, () => System.Text.RegularExpressions.Regex.Matches(Player.GameConsole.Show(), "BattleCard UI\\(Clone\\)").Count == 2);
				rival.Input("retire", 1);
				InStep(world, () => SceneController.Instance.CurrentScene == SceneName.ARCADE && World.Showing("ArcadeVer2Result"));

				// win reads 1 for the game and 2 for the rival, the rival's read back through
				// mbt1240.
				Assert.Equal(new[] { 1, 2 }, new[] { (int)world.Server.Players[0].ArcadeResult.win, (int)rival.Device.Send("mbt1240")["win"] });
				Assert.True(world.Server.Players[0].GradePoint > 100 && rival.State.GradePoint < 100);
				// rep1110 lists one replay for the rival, while the rows of rep1130 summed over
				// every grade come to two.
				Assert.Equal(1, rival.Device.Send("rep1110")["replay_list"].Count);
				JsonData grades = rival.Device.Send("rep1130")["grade_list"];
				Assert.Equal(2, Enumerable.Range(0, grades.Count).Sum(i => grades[i]["replay_list"].Count));
				rival.Close();

				// The game, second in the pairing, reads its row as its own side in its list and the top players' (both sides' rows), and both play.
				world.Do("tap " + Arena + "ArcadeVer2Result/BtnOk", "wait 3", "tap " + Arena + "ArcadeVer2ResultReward/BtnDisplay", "wait 3", "tap " + Top + "btnReplay", "wait 3");
				Assert.Equal(world.Server.Players[0].Name, Name(Rows));
				world.Do("tap " + Replays + "btnTopPlayer", "wait 2");
				Assert.Equal(new[] { world.Server.Players[0].Name, "Rival" }, new[] { Name(Rows + "#0"), Name(Rows + "#1") });
				// Row #1 plays first, then #0; each replay is given up to 120 checks to end and
				// return to the popup.
				foreach (string row in new[] { Rows + "#1", Rows + "#0" })
				{
					world.Do("tap " + row + "/btnGotoReplay");
					world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE && UserData.Instance.Battletype == BattleMode.REPLAY, 20);
					world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.ARCADE && World.Showing("ArcadeVer2ReplaySelectPopup(Clone)"), 120);
					world.Do("wait 3");
				}
			}
		}

		[Fact]
		public void AStampSentInBattleShowsOnTheOtherSide()
		{
			using (var world = ArcadeTests.AtTheTop(0))
			{
				Rival rival = Paired(world, 31, "btnFreeMatch");
				JsonData setUp = rival.StartBattle(world);
				// The stamp is sent only once the server holds the game's battle socket.
				InStep(world, () => world.Server.Players[0].BattleSocket != null);

				rival.Input("stamp", new Dictionary<string, object> { { "no", 3 }, { "group", 2 } });
				// The expected sprite name is built from the job of the second pc_status entry and
				// stamp number 3.
				string stamp = BattleStamp.GetStampImageName(JOBSTATUS.JobDic[(int)setUp["pc_status"][1]["job_id"]].JOB_TYPE, 3);
				var shown = Player.GameConsole.Find(Stamps + "#0/stampImage").GetComponent<UnityEngine.UI.Image>();
				InStep(world, () => shown.sprite != null && shown.sprite.name == stamp);

				// The game taps stamp5 in the second panel; the rival must receive it as a stamp
				// act from player 1 with no 5.
				world.Do("tap " + Stamps + "#1/stamp5", "wait 1");
				InStep(world, () => rival.Acts("stamp").Any(a => (int)a["player"] == 1 && (int)a["stamp"]["no"] == 5));
				rival.Close();
			}
		}

		[Fact]
		public void BothReadyInAPrivateRoom_TheirBattleRunsToItsEnd_AndTheGameReturnsToTheRoom()
		{
			using (var world = ArcadeTests.AtTheTop(0))
			{
				// ArcadeTests.Tap waits for input to be on before each tap, as the room screens
				// need.
				ArcadeTests.Tap(world, Top + "btnPrivateMatch", Arena + "ArcadeVer2RoomSelect/btnRoomCreate");
				var rival = new Rival(world);
				// The rival joins by the number the server gave the game's room and sends prm1240
				// before the game taps its own preparation button.
				rival.Device.Send("prm1220", "room_num", world.Server.Players[0].RoomNum);
				rival.Device.Send("prm1240");
				ArcadeTests.Tap(world, Arena + "ArcadeVer2Room/btnChangePreparation");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE, 60);
				Assert.Equal(BattleType.PRIVATE, UserData.Instance.Battledata.Battletype);
				// Both prm1280 and mch1110 must report is_start 1 to the rival before its battle
				// socket opens.
				Assert.Equal(1, (int)rival.Device.Send("prm1280")["is_start"]);
				Assert.Equal(1, (int)rival.Device.Send("mch1110")["is_start"]);
				rival.StartBattle(world);
				world.RunUntil(() => World.Showing("Rival"));
				rival.Input("retire", 1);
				// After the retire, the game comes back to the arcade with txtRoomID showing, and
				// the server records a win of 1 for it.
				InStep(world, () => SceneController.Instance.CurrentScene == SceneName.ARCADE && World.Showing("txtRoomID"));
				Assert.Equal(1, world.Server.Players[0].ArcadeResult.win);
				rival.Close();
			}
		}

		[Fact]
		public void AGameStoppedMidBattleResumesItAtLogin_ABattleTheServerCancelledReturnsToTheArcade()
		{
			using (var world = ArcadeTests.AtTheTop(0))
			{
				Rival rival = Paired(world, 31, "btnFreeMatch");
				rival.StartBattle(world);
				// Lets the battle run on the server until the rival has seen more than two a_end
				// acts.
				InStep(world, () => rival.Acts("a_end").Count > 2);

				// The engine is reset and a new World is opened on the same server and home, then
				// started with TapToStart: the game logs in again while its battle is still
				// running.
				StandIn.Engine.Reset();
				var again = new World(world.Server, world.Home);
				again.TapToStart();
				InStep(again, () => SceneController.Instance.CurrentScene == SceneName.BATTLE && World.Showing("Rival"));
				// A stamp from the rival reaching the restarted game shows that the resumed battle
				// receives reports.
				rival.Input("stamp", new Dictionary<string, object> { { "no", 2 }, { "group", 2 } });
				var shown = Player.GameConsole.Find(Stamps + "#0/stampImage").GetComponent<UnityEngine.UI.Image>();
				InStep(again, () => shown.sprite != null);

				// With the server's match marked ended before the third start, the game must come
				// to the arcade's top instead of the battle.
				world.Server.Players[0].Match.Ended = true;
				StandIn.Engine.Reset();
				var third = new World(world.Server, world.Home);
				third.TapToStart();
				InStep(third, () => SceneController.Instance.CurrentScene == SceneName.ARCADE && World.Showing("ArcadeVer2Top"));
				rival.Close();
			}
		}

		/// <summary>
		/// Acts are numbered from 1 without a gap, and mbt1270 answers them again; acts the game missed (its socket
		/// gone a while) are fetched and played; an input the engine refuses is undone on the player's side.
		/// </summary>
		[Fact]
		public void ActsAreNumberedInOrder_AMissedActIsFetchedAgain_ARefusedInputIsUndone()
		{
			using (var world = ArcadeTests.AtTheTop(0))
			{
				Rival rival = Paired(world, 31, "btnFreeMatch");
				rival.StartBattle(world);
				InStep(world, () => world.Server.Players[0].BattleSocket != null);
				// The game's socket on the server is held aside for 2.5 s and then restored, so
				// the game misses what is sent meanwhile; the stamp sent afterwards must still
				// show.
				var socket = world.Server.Players[0].BattleSocket;
				world.Server.Players[0].BattleSocket = null;
				System.Threading.Thread.Sleep(2500);
				world.Server.Players[0].BattleSocket = socket;
				rival.Input("stamp", new Dictionary<string, object> { { "no", 4 }, { "group", 2 } });
				var shown = Player.GameConsole.Find(Stamps + "#0/stampImage").GetComponent<UnityEngine.UI.Image>();
				InStep(world, () => shown.sprite != null);

				// The num of every act, in arrival order, must run 1, 2, 3 and so on: five acts
				// read 1 to 5.
				List<int> nums = rival.Acts("num").Select(a => (int)a["num"]).ToList();
				Assert.Equal(Enumerable.Range(1, nums.Count), nums);
				JsonData again = rival.Device.Send("mbt1270", "act_nums", new List<object> { 2, 3 });
				Assert.Equal(new[] { 2, 3 }, new[] { (int)again["actarray"][0]["act"]["num"], (int)again["actarray"][1]["act"]["num"] });

				bool undone = false;
				// An input built by IDictionaryPut(99, 1, 0) goes to the game's act manager with a
				// callback that sets undone, and the test waits for that callback to run.
				BattleMain.Instance.ActManagerInput(BattleMain.IDictionaryPut(99, 1, 0), () => undone = true);
				InStep(world, () => undone);
				rival.Close();
			}
		}
	}
}
