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

	/// <summary>A paired battle: its two players (sides 1 and 2), their set-ups, the numbered acts and inputs.</summary>
	public class ArcadeMatch
	{
		public PlayerState[] Sides;
		public int BattleType;
		public int Seed;
		public List<Dictionary<string, object>> Acts = new List<Dictionary<string, object>>();
		public int InputNum;
		public Dictionary<string, object>[] SetUps = new Dictionary<string, object>[2];
		public bool[] Started = new bool[2];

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
		/// <summary>node_head.battle_scene while paired and in battle.</summary>
		const int SceneBattle = 30;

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

		/// <summary>Pairs the player with another one waiting in the same lobby and not yet paired.</summary>
		object Mch1211(Request request)
		{
			PlayerState p = request.Player;
			PlayerState other = Players.FirstOrDefault(o => o != p && o.Match == null && p.LobbyType != 0 && o.LobbyType == p.LobbyType);
			if (p.Match == null && other != null)
			{
				Pair(new[] { p, other }, p.LobbyType);
			}
			return new NodeData { result = 1 };
		}

		/// <summary>Starts a battle between two players: both go to the battle scene of the battle type.</summary>
		public ArcadeMatch Pair(PlayerState[] sides, int battleType)
		{
			ArcadeMatch match = new ArcadeMatch { Sides = sides, BattleType = battleType, Seed = random.Next(1, 100000) };
			foreach (PlayerState side in sides)
			{
				side.Match = match;
				side.ArcadeBattleType = battleType;
				side.BattleType = battleType;
				side.BattleScene = SceneBattle;
			}
			return match;
		}

		/// <summary>The pairing's poll: is_start 1 with both players once paired; ResultNoMatch when the player waits in no lobby.</summary>
		object Mch1110(Request request)
		{
			PlayerState p = request.Player;
			MCH1110 data = new MCH1110 { result = 1, lobby = new List<Lobby>() };
			if (p.Match != null)
			{
				data.is_start = 1;
				foreach (PlayerState side in p.Match.Sides)
				{
					UserDeckData deck = side.Decks.FirstOrDefault();
					data.lobby.Add(new Lobby { guid = side.Guid, name = side.Name, lv = side.Lv, job_id = deck == null ? 0 : deck.job_id, is_host = side == p.Match.Sides[0] ? 1 : 0, is_ok = 1 });
				}
			}
			else if (p.LobbyType == 0)
			{
				data.result = ResultNoMatch;
			}
			return data;
		}

		/// <summary>Gives up pairing: ResultStillMatching when a pairing was made meanwhile.</summary>
		object Mch1220(Request request)
		{
			PlayerState p = request.Player;
			if (p.Match != null)
			{
				return new NodeData { result = ResultStillMatching };
			}
			p.LobbyType = 0;
			p.BattleType = 0;
			p.BattleScene = 0;
			return new NodeData { result = 1 };
		}

		/// <summary>
		/// The battle's set-up for this side: the seed, the side's number, both players with their decks' jobs and HP,
		/// and the side's own hand and deck from its chosen deck. Not paired: result 0.
		/// </summary>
		object Mbt1210(Request request)
		{
			PlayerState p = request.Player;
			ArcadeMatch match = p.Match;
			if (match == null)
			{
				return new Dictionary<string, object> { { "result", 0 } };
			}
			int side = match.Side(p);
			match.Started[side - 1] = true;
			if (match.Started.All(s => s))
			{
				foreach (PlayerState one in match.Sides)
				{
					one.LobbyType = 0;
				}
			}
			return match.SetUps[side - 1] ?? (match.SetUps[side - 1] = SetUp(match, side));
		}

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
			List<object> hand = new List<object>();
			List<object> rest = new List<object>();
			foreach (UserCardData card in BattleDeck(p).card_map.Select(index => p.Cards.Find(c => c.index == index)).Where(c => c != null))
			{
				(hand.Count < HandSize ? hand : rest).Add(BattleCard(card.card_id, card.card_lv, card.index));
			}
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["result"] = 1;
			data["seed"] = match.Seed;
			data["player"] = side;
			data["time"] = 300;
			data["attack_speed"] = 3;
			data["bg"] = "battle_bg_01";
			data["bgm"] = "bgm002";
			data["pc_status"] = status;
			data["hand_cards"] = new Dictionary<string, object> { { "cardarray", hand } };
			data["deck_cards"] = new Dictionary<string, object> { { "cardarray", rest } };
			return data;
		}

		static UserDeckData BattleDeck(PlayerState p)
		{
			return p.Decks.FirstOrDefault();
		}

		/// <summary>
		/// One input of a side: numbered in the battle's order and answered with its number at once; the report of the
		/// input (and the acts it led to) goes to both sides on the socket. Not in a battle: ResultNoMatch.
		/// </summary>
		object Mbt1220(Request request)
		{
			PlayerState p = request.Player;
			ArcadeMatch match = p.Match;
			if (match == null)
			{
				return new Dictionary<string, object> { { "result", ResultNoMatch } };
			}
			int inputNum = ++match.InputNum;
			Dictionary<string, object> input = (Dictionary<string, object>)MiniJSON.Json.Deserialize(request.Param["input"].ToJson());
			List<Dictionary<string, object>> acts = new List<Dictionary<string, object>>();
			bool accepted = input.ContainsKey("stamp");
			if (accepted)
			{
				input["player"] = (long)match.Side(p);
				acts.Add(Act(match, input));
			}
			Dictionary<string, object> report = new Dictionary<string, object>
			{
				{ "actarray", acts.Select(a => (object)new Dictionary<string, object> { { "act", a } }).ToList() },
				{ "input_array", new List<object> { new Dictionary<string, object> { { "player", match.Side(p) }, { "input_num", inputNum }, { "result", accepted ? 1 : 0 } } } },
				{ "error", 0 },
			};
			Push(match, report);
			return new Dictionary<string, object> { { "result", 1 }, { "input_num", inputNum } };
		}

		/// <summary>Numbers an act in the battle's order (from 1) and keeps it for mbt1270 and mbt1260.</summary>
		Dictionary<string, object> Act(ArcadeMatch match, Dictionary<string, object> act)
		{
			act["num"] = (long)(match.Acts.Count + 1);
			match.Acts.Add(act);
			return act;
		}

		/// <summary>The kept acts of the numbers asked for.</summary>
		object Mbt1270(Request request)
		{
			ArcadeMatch match = request.Player.Match;
			List<object> acts = new List<object>();
			foreach (JsonData num in request.Param["act_nums"])
			{
				int n = (int)num;
				if (match != null && n >= 1 && n <= match.Acts.Count)
				{
					acts.Add(new Dictionary<string, object> { { "act", match.Acts[n - 1] } });
				}
			}
			return new Dictionary<string, object> { { "result", 1 }, { "actarray", acts } };
		}

		/// <summary>Rebuilds the side's battle after a restart: its set-up and every act so far; ResultNoMatch when there is none.</summary>
		object Mbt1260(Request request)
		{
			PlayerState p = request.Player;
			ArcadeMatch match = p.Match;
			if (match == null)
			{
				p.BattleType = 0;
				p.BattleScene = 0;
				return new Dictionary<string, object> { { "result", ResultNoMatch } };
			}
			int side = match.Side(p);
			return new Dictionary<string, object>
			{
				{ "result", 1 }, { "init_data", match.SetUps[side - 1] ?? (match.SetUps[side - 1] = SetUp(match, side)) },
				{ "actarray", match.Acts.Select(a => (object)new Dictionary<string, object> { { "act", a } }).ToList() },
			};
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
			if (socket == null || socket.State != WebSocketState.Open)
			{
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			lock (socket)
			{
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
