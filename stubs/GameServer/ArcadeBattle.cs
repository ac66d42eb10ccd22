// Stand-in for the game's server: the two-player arcade battle (mch1211, mch1110, mch1220, mbt1210, mbt1220,
// mbt1260, mbt1270) and the battle socket, a plain socket.io (Engine.IO 4) endpoint over a WebSocket at
// /socket.io/ that pushes the battle's reports (mbt3110) to the players who asked for them (mbt2110).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The two-player battle the player is paired into, and the battle socket it listens on.</summary>
		public ArcadeMatch Match;
		public WebSocket BattleSocket;
	}

	/// <summary>A paired battle: its two players (sides 1 and 2), their set-ups, the engine that runs it and the acts so far.</summary>
	public class ArcadeMatch
	{
		public PlayerState[] Sides;
		public int BattleType;
		public Dictionary<string, object>[] SetUps = new Dictionary<string, object>[2];
		public BattleEngine Engine;
		public List<Dictionary<string, object>> Acts = new List<Dictionary<string, object>>();
		public bool[] Started = new bool[2];
		public Timer Clock;
		public bool Ended;

		public int Side(PlayerState p)
		{
			return Array.IndexOf(Sides, p) + 1;
		}
	}

	public partial class Server
	{
		/// <summary>mch1110: the pairing is gone; mbt1260: no battle to rebuild; mch1220: still pairing.</summary>
		public const int ResultNoMatch = 12;
		public const int ResultStillMatching = 14;
		/// <summary>node_head.battle_scene once paired (the game polls mch1110 and shows the opponent), and in battle.</summary>
		const int ScenePaired = 20;
		const int SceneBattle = 30;
		/// <summary>The private room's battle (BattleMode.FRIEND).</summary>
		const int RoomMatch = 34;
		/// <summary>The engine's step: one second of the battle.</summary>
		const int StepMs = 1000;

		void AddArcadeBattleHandlers()
		{
			handlers["mch1211"] = Mch1211;
			handlers["mch1110"] = Mch1110;
			handlers["mch1220"] = Mch1220;
			handlers["mbt1210"] = Mbt1210;
			handlers["mbt1220"] = Mbt1220;
			handlers["mbt1260"] = Mbt1260;
			handlers["mbt1270"] = Mbt1270;
		}

		static bool Free(PlayerState p)
		{
			return p.Match == null || p.Match.Ended;
		}

		/// <summary>
		/// Pairs the player with the other member of its private room once both are ready, else with another player
		/// waiting in the same lobby and not yet paired.
		/// </summary>
		object Mch1211(Request request)
		{
			PlayerState p = request.Player;
			NodeDataPRM1280 room = p.RoomNum > 0 ? Room(p) : null;
			if (room != null && room.is_start == 1 && Free(p))
			{
				Pair(room.lobby.Select(m => Player(m.guid)).ToArray(), RoomMatch);
				return new NodeData { result = 1 };
			}
			PlayerState other = Players.FirstOrDefault(o => o != p && Free(o) && p.LobbyType != 0 && o.LobbyType == p.LobbyType);
			if (Free(p) && other != null)
			{
				Pair(new[] { p, other }, p.LobbyType);
			}
			return new NodeData { result = 1 };
		}

		/// <summary>
		/// Starts a battle between two players: both are paired in the battle type, to see each other before the battle,
		/// and the engine is set up from both decks.
		/// </summary>
		public ArcadeMatch Pair(PlayerState[] sides, int battleType)
		{
			ArcadeMatch match = new ArcadeMatch { Sides = sides, BattleType = battleType };
			foreach (PlayerState side in sides)
			{
				side.Match = match;
				side.ArcadeResult = null;
				side.ArcadeBattleType = battleType;
				side.BattleType = battleType;
				side.BattleScene = ScenePaired;
			}
			match.SetUps[0] = SetUp(match, 1);
			match.SetUps[1] = SetUp(match, 2);
			// Each side knows the other's opening hand, as a put that draws names the put card before the cards it brings.
			match.SetUps[0]["enemy_hand_cards"] = match.SetUps[1]["hand_cards"];
			match.SetUps[1]["enemy_hand_cards"] = match.SetUps[0]["hand_cards"];
			Dictionary<string, object> both = new Dictionary<string, object>(match.SetUps[0]);
			both["enemy_deck_cards"] = match.SetUps[1]["deck_cards"];
			match.Engine = new BattleEngine((Dictionary<string, object>)MiniJSON.Json.Deserialize(JsonMapper.ToJson(both)), DataDir);
			return match;
		}

		/// <summary>The pairing's poll: is_start 1 with both players once paired; ResultNoMatch when the player waits in no lobby.</summary>
		object Mch1110(Request request)
		{
			PlayerState p = request.Player;
			MCH1110 data = new MCH1110 { result = 1, lobby = new List<Lobby>() };
			if (!Free(p))
			{
				data.is_start = 1;
				foreach (PlayerState side in p.Match.Sides)
				{
					UserDeckData deck = BattleDeck(side);
					data.lobby.Add(new Lobby { guid = side.Guid, name = side.Name, lv = side.Lv, job_id = deck == null ? 0 : deck.job_id, is_host = side == p.Match.Sides[0] ? 1 : 0, is_ok = 1 });
				}
			}
			else if (p.LobbyType == 0 && p.RoomNum <= 0)
			{
				data.result = ResultNoMatch;
			}
			return data;
		}

		/// <summary>Gives up pairing: ResultStillMatching when a pairing was made meanwhile.</summary>
		object Mch1220(Request request)
		{
			PlayerState p = request.Player;
			if (!Free(p))
			{
				return new NodeData { result = ResultStillMatching };
			}
			p.LobbyType = 0;
			p.BattleType = 0;
			p.BattleScene = 0;
			return new NodeData { result = 1 };
		}

		/// <summary>
		/// The battle's set-up for this side; once both sides have asked, the engine's clock starts. Not paired: result 0.
		/// </summary>
		object Mbt1210(Request request)
		{
			PlayerState p = request.Player;
			ArcadeMatch match = p.Match;
			if (Free(p))
			{
				return new Dictionary<string, object> { { "result", 0 } };
			}
			int side = match.Side(p);
			match.Started[side - 1] = true;
			p.BattleScene = SceneBattle;
			if (match.Started.All(s => s) && match.Clock == null)
			{
				foreach (PlayerState one in match.Sides)
				{
					one.LobbyType = 0;
				}
				match.Clock = new Timer(_ => Step(match), null, StepMs, StepMs);
			}
			return match.SetUps[side - 1];
		}

		/// <summary>
		/// The seed, the side's number, both players with their decks' jobs and HP, and the side's own hand and deck (Deal).
		/// </summary>
		Dictionary<string, object> SetUp(ArcadeMatch match, int side)
		{
			List<object> status = new List<object>();
			for (int i = 0; i < 2; i++)
			{
				PlayerState one = match.Sides[i];
				UserDeckData deck = BattleDeck(one);
				UserJobData job = Job(one, deck.job_id);
				Dictionary<string, object> fighter = Fighter(i + 1, one.Name, deck.job_id, job.job_type, job.lv, 1001 + i);
				fighter["sp"] = 0;
				status.Add(fighter);
			}
			PlayerState p = match.Sides[side - 1];
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["result"] = 1;
			Deal(data, p, BattleDeck(p), side);
			data["seed"] = match.SetUps[0] == null ? data["seed"] : match.SetUps[0]["seed"];
			data["pc_status"] = status;
			return data;
		}

		static UserDeckData BattleDeck(PlayerState p)
		{
			return p.Decks.Find(d => d.deck_id == p.ArcadeDeckId) ?? p.Decks.FirstOrDefault();
		}

		/// <summary>
		/// One input of a side, handed to the engine for its next step and answered with its number at once; whether
		/// the engine applied it goes to both sides with the step's acts. Not in a battle: ResultNoMatch.
		/// </summary>
		object Mbt1220(Request request)
		{
			PlayerState p = request.Player;
			if (Free(p))
			{
				return new Dictionary<string, object> { { "result", ResultNoMatch } };
			}
			Dictionary<string, object> input = (Dictionary<string, object>)MiniJSON.Json.Deserialize(request.Param["input"].ToJson());
			int inputNum = p.Match.Engine.Input(p.Match.Side(p), input);
			return new Dictionary<string, object> { { "result", 1 }, { "input_num", inputNum } };
		}

		/// <summary>
		/// A second of the battle: the engine's step, its acts kept and pushed to both sides with the inputs it
		/// applied or refused; at the battle's end each side's result is settled and the battle kept as a replay.
		/// </summary>
		void Step(ArcadeMatch match)
		{
			lock (gate)
			{
				if (match.Ended || !listener.IsListening)
				{
					match.Clock.Dispose();
					return;
				}
				List<object> inputs = new List<object>();
				List<Dictionary<string, object>> acts = match.Engine.Step(inputs);
				match.Acts.AddRange(acts);
				if (acts.Count > 0 || inputs.Count > 0)
				{
					Push(match, new Dictionary<string, object>
					{
						{ "actarray", ActArray(acts) },
						{ "input_array", inputs }, { "error", 0 },
					});
				}
				Dictionary<string, object> end = acts.Find(a => a.ContainsKey("b_end"));
				if (end != null)
				{
					WriteLog("battle end " + JsonMapper.ToJson(end) + " after " + match.Acts.Count + " acts");
					End(match, (int)(long)((Dictionary<string, object>)end["b_end"])["win"]);
				}
			}
		}

		/// <summary>
		/// Settles each side (win 1, lose 2, draw 0, as the winning group says) and keeps the battle for both; in a
		/// private room both are preparing again.
		/// </summary>
		void End(ArcadeMatch match, int winGroup)
		{
			match.Ended = true;
			foreach (PRMLobby member in match.Sides.Select(Me).Where(m => m != null))
			{
				member.status = Preparing;
			}
			List<RepGroupList> groups = new List<RepGroupList>();
			for (int side = 1; side <= 2; side++)
			{
				Dictionary<string, object> fighter = (Dictionary<string, object>)((List<object>)match.SetUps[0]["pc_status"])[side - 1];
				groups.Add(Side(fighter, match.Sides[side - 1].UserCode));
				groups[side - 1].last_hp = match.Engine.Hp(side);
			}
			for (int side = 1; side <= 2; side++)
			{
				PlayerState p = match.Sides[side - 1];
				int before = Grade(p.GradePoint);
				int win = winGroup == 0 ? 0 : winGroup == side ? 1 : 2;
				Settle(p, win);
				Replay replay = new Replay { Owner = p.Guid, Grade = before, SetUp = match.SetUps[side - 1], Acts = ActArray(match.Acts) };
				replay.Entry = new RepReplayList
				{
					replay_id = replays.Count + 1, battle_type = match.BattleType, home_group = side, home_player = 0,
					winner = winGroup, start_date = Today.ToString("yyyy/MM/dd HH:mm"), group_list = groups,
				};
				replays.Add(replay);
			}
		}

		/// <summary>The kept acts of the numbers asked for.</summary>
		object Mbt1270(Request request)
		{
			ArcadeMatch match = request.Player.Match;
			List<Dictionary<string, object>> acts = new List<Dictionary<string, object>>();
			foreach (JsonData num in request.Param["act_nums"])
			{
				Dictionary<string, object> act = match == null ? null : match.Acts.Find(a => (long)a["num"] == (int)num);
				if (act != null)
				{
					acts.Add(act);
				}
			}
			return new Dictionary<string, object> { { "result", 1 }, { "actarray", ActArray(acts) } };
		}

		/// <summary>Rebuilds the side's battle after a restart: its set-up and every act so far; ResultNoMatch when there is none.</summary>
		object Mbt1260(Request request)
		{
			PlayerState p = request.Player;
			if (Free(p))
			{
				p.BattleType = 0;
				p.BattleScene = 0;
				return new Dictionary<string, object> { { "result", ResultNoMatch } };
			}
			return new Dictionary<string, object>
			{
				{ "result", 1 }, { "init_data", p.Match.SetUps[p.Match.Side(p) - 1] },
				{ "actarray", ActArray(p.Match.Acts) },
			};
		}

		/// <summary>Acts as a report, mbt1260, mbt1270 and a replay carry them: each under "act".</summary>
		static List<object> ActArray(IEnumerable<Dictionary<string, object>> acts)
		{
			return acts.Select(a => (object)new Dictionary<string, object> { { "act", a } }).ToList();
		}

		/// <summary>Sends a report, as the JSON text BattleMain reads, to each side listening on the socket.</summary>
		void Push(ArcadeMatch match, Dictionary<string, object> report)
		{
			string text = "42" + JsonMapper.ToJson(new object[] { "mbt3110", JsonMapper.ToJson(report) });
			foreach (PlayerState side in match.Sides)
			{
				Send(side.BattleSocket, text);
			}
		}

		static void Send(WebSocket socket, string text)
		{
			if (socket == null)
			{
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			lock (socket)
			{
				if (socket.State != WebSocketState.Open)
				{
					return;
				}
				socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
			}
		}

		/// <summary>
		/// A socket.io connection of the player the query's guid names: the Engine.IO open, the namespace's connect,
		/// pings answered, and "mbt2110" makes the socket the player's battle socket.
		/// </summary>
		void BattleSocket(HttpListenerContext context)
		{
			WebSocket socket = context.AcceptWebSocketAsync(null).Result.WebSocket;
			PlayerState p = Player(context.Request.QueryString["guid"]);
			Send(socket, "0{\"sid\":\"" + Guid.NewGuid().ToString("N") + "\",\"upgrades\":[],\"pingInterval\":600000,\"pingTimeout\":600000,\"maxPayload\":1000000}");
			byte[] buffer = new byte[65536];
			while (socket.State == WebSocketState.Open)
			{
				WebSocketReceiveResult received;
				try
				{
					received = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
				}
				catch (Exception)
				{
					break;
				}
				if (received.MessageType == WebSocketMessageType.Close)
				{
					lock (socket)
					{
						socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).Wait();
					}
					break;
				}
				string message = Encoding.UTF8.GetString(buffer, 0, received.Count);
				WriteLog("socket " + (p == null ? "?" : p.Guid) + " " + message);
				if (message.StartsWith("40"))
				{
					Send(socket, "40{\"sid\":\"" + Guid.NewGuid().ToString("N") + "\"}");
				}
				else if (message == "2")
				{
					Send(socket, "3");
				}
				else if (message.StartsWith("42[\"mbt2110\"") && p != null)
				{
					lock (gate)
					{
						p.BattleSocket = socket;
					}
				}
			}
			lock (gate)
			{
				if (p != null && p.BattleSocket == socket)
				{
					p.BattleSocket = null;
				}
			}
		}
	}
}
