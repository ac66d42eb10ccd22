// Stand-in for the game's server: the HTTP listener on 127.0.0.1, the API protocol (framed, Mcrypt-encoded body,
// dispatch on node_param.code, node_head + node_data or node_error) and the players it keeps for the run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>node_error codes.</summary>
		public const int ErrorRefused = 1;
		public const int ErrorSession = 2;
		public const int ErrorUnknownCode = 3;

		/// <summary>Codes the client sends without guid/lid (NetworkManager.StartRequest), and rut1110 before any login.</summary>
		static readonly HashSet<string> NoSessionCodes = new HashSet<string> { "rut1110", "usr1110", "usr1210", "usr1241", "usr1242", "cnt1210" };

		public readonly Settings Settings;
		public readonly string DataDir;
		/// <summary>One line per request when set.</summary>
		public Action<string> Log;

		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		readonly Dictionary<string, Func<Request, object>> handlers = new Dictionary<string, Func<Request, object>>();
		readonly Dictionary<string, PlayerState> playersByGuid = new Dictionary<string, PlayerState>();
		readonly Dictionary<string, PlayerState> playersBySid = new Dictionary<string, PlayerState>();
		readonly Cdn cdn;
		Thread loop;

		/// <summary>
		/// port 0 picks a free port. dataDir null: GAME_DATA, else the folder "data" found walking up from the
		/// current directory. Settings start from the environment (Settings.FromEnvironment) and may be changed.
		/// </summary>
		public Server(int port = 0, string dataDir = null)
		{
			Port = port;
			DataDir = dataDir ?? Environment.GetEnvironmentVariable("GAME_DATA") ?? FindDataDir();
			Settings = Settings.FromEnvironment();
			cdn = new Cdn(DataDir);
			AddLoginHandlers();
			AddGachaHandlers();
			AddProfileHandlers();
			AddHeaderHandlers();
			AddLoginBonusHandlers();
			AddMainPageHandlers();
			AddNoticesHandlers();
			AddCardCollectionHandlers();
			AddTutorialHandlers();
			AddMenuHandlers();
			AddShopHandlers();
			AddDeckHandlers();
			AddQuestHandlers();
			AddChallengeHandlers();
			AddArcadeHandlers();
			AddArcadeBattleHandlers();
			AddAdventurerHandlers();
		}

		public void Start()
		{
			if (Port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener.Prefixes.Add(Url);
			listener.Start();
			loop = new Thread(Listen);
			loop.IsBackground = true;
			loop.Start();
		}

		/// <summary>Closes the listener (and its battle sockets) between two of the arcade battle's steps.</summary>
		public void Stop()
		{
			lock (gate)
			{
				if (listener.IsListening)
				{
					listener.Stop();
				}
				listener.Close();
			}
		}

		/// <summary>The player with this guid, or the one this device (sid) logs in to; null if none.</summary>
		public PlayerState Player(string guidOrSid)
		{
			lock (gate)
			{
				PlayerState player;
				if (guidOrSid != null && (playersByGuid.TryGetValue(guidOrSid, out player) || playersBySid.TryGetValue(guidOrSid, out player)))
				{
					return player;
				}
				return null;
			}
		}

		public List<PlayerState> Players
		{
			get
			{
				lock (gate)
				{
					return new List<PlayerState>(playersByGuid.Values);
				}
			}
		}

		void Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => { if (context.Request.IsWebSocketRequest) BattleSocket(context); else Serve(context); });
			}
		}

		void Serve(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				byte[] body = null;
				string method = context.Request.HttpMethod;
				string path = context.Request.Url.AbsolutePath;
				if (method == "POST")
				{
					MemoryStream input = new MemoryStream();
					context.Request.InputStream.CopyTo(input);
					body = Api(input.ToArray());
				}
				else if (method == "GET")
				{
					body = cdn.Get(path);
					WriteLog("GET " + path + (body == null ? " -> 404" : " -> " + body.Length + " bytes"));
				}
				if (body == null)
				{
					response.StatusCode = 404;
				}
				else
				{
					response.ContentType = "application/octet-stream";
					response.ContentLength64 = body.Length;
					response.OutputStream.Write(body, 0, body.Length);
				}
			}
			catch (Exception e)
			{
				WriteLog("error: " + e);
				try
				{
					response.StatusCode = 500;
				}
				catch (Exception)
				{
					// The server stopped while the request was answered.
				}
			}
			finally
			{
				try
				{
					response.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// A request is Mcrypt(ReqestCryptKey) of the header SolnoTo.NetworkData writes and the JSON
		/// {"node_param":{...}}; the reply is the same framing of {"node_head","node_data"} (or node_error)
		/// under ResponseCryptKey. The header's start field says where the JSON begins.
		/// </summary>
		byte[] Api(byte[] body)
		{
			byte[] plain = new Mcrypt().decode(body, Mcrypt.ReqestCryptKey);
			int at = SolnoTo.HeaderDataSize.DataType + SolnoTo.HeaderDataSize.IsCompression;
			int start = (plain[at] << 24) | (plain[at + 1] << 16) | (plain[at + 2] << 8) | plain[at + 3];
			JsonData root = JsonMapper.ToObject(Encoding.UTF8.GetString(plain, start, plain.Length - start));
			Request request = new Request(root["node_param"]);

			byte[] framed;
			lock (gate)
			{
				Dictionary<string, object> reply = Answer(request);
				framed = SolnoTo.NetworkData.ConvertToBinaryData(reply, ConnectionCode.None, false);
				WriteLog(request.Code + " -> " + JsonMapper.ToJson(reply.ContainsKey("node_error") ? reply["node_error"] : reply["node_data"]));
			}
			return new Mcrypt().encode(framed, Mcrypt.ResponseCryptKey);
		}

		Dictionary<string, object> Answer(Request request)
		{
			playersBySid.TryGetValue(request.Sid ?? string.Empty, out request.Player);
			if (Settings.IsRefused(request.Code))
			{
				return Error(request, ErrorRefused);
			}
			if (Settings.Maintenance && request.Code != "rut1110")
			{
				return Reply(request, new Dictionary<string, object>());
			}
			Func<Request, object> handler;
			if (request.Code == null || !handlers.TryGetValue(request.Code, out handler))
			{
				return Error(request, ErrorUnknownCode);
			}
			if (!NoSessionCodes.Contains(request.Code))
			{
				PlayerState player;
				if (request.Guid == null || !playersByGuid.TryGetValue(request.Guid, out player) || player.LoginId != request.Lid)
				{
					return Error(request, ErrorSession);
				}
				request.Player = player;
			}
			if (request.Player != null)
			{
				Regain(request.Player);
			}
			// A handler refuses a request the player's state does not allow by answering null.
			object data = handler(request);
			return data == null ? Error(request, ErrorRefused) : Reply(request, data);
		}

		Dictionary<string, object> Reply(Request request, object data)
		{
			Dictionary<string, object> reply = new Dictionary<string, object>();
			reply["node_head"] = Head(request, 0);
			reply["node_data"] = data;
			return reply;
		}

		Dictionary<string, object> Error(Request request, int code)
		{
			Dictionary<string, object> error = new Dictionary<string, object>();
			error["code"] = code;
			error["message"] = code == ErrorRefused ? "refused" : code == ErrorSession ? "session not valid" : "unknown code " + request.Code;
			Dictionary<string, object> reply = new Dictionary<string, object>();
			reply["node_head"] = Head(request, code);
			reply["node_error"] = error;
			return reply;
		}

		/// <summary>node_head: the server's state and versions, and the balances of the player the request belongs to.</summary>
		NodeHead Head(Request request, int error)
		{
			NodeHead head = new NodeHead();
			head.result = error == 0 ? "1" : "0";
			head.time = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			head.qid = request.Qid;
			head.error = error;
			head.appli = Settings.AppVersion;
			head.resource = Settings.Resource;
			head.did = Settings.Did.ToString();
			head.m_status = Settings.Maintenance ? 20 : 0;
			head.maintenance = Settings.Maintenance ? 1 : 0;
			PlayerState p = request.Player;
			if (p != null)
			{
				head.action_point = p.ActionPoint;
				head.action_point_max = p.ActionPointMax;
				head.action_point_gain_time = Regain(p);
				head.arcade_point = p.ArcadePoint;
				head.arcade_point_max = p.ArcadePointMax;
				head.crystal = p.Crystal;
				head.crystal_free = p.CrystalFree;
				head.crystal_shard = p.CrystalShard;
				head.gold = p.Gold;
				head.battle_type = p.BattleType;
				head.battle_scene = p.BattleScene;
				head.craft_point = p.CraftPoint;
				head.craft_point_1 = p.CraftPoint1;
				head.craft_point_2 = p.CraftPoint2;
				head.craft_point_3 = p.CraftPoint3;
				head.challenge_ticket = p.ChallengeTicket;
				head.gacha_ticket = p.GachaTicket;
				head.gift_num = p.GiftNum;
			}
			return head;
		}

		void WriteLog(string line)
		{
			Action<string> log = Log;
			if (log != null)
			{
				log(line);
			}
		}

		static string FindDataDir()
		{
			foreach (string from in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
				{
					string data = Path.Combine(dir.FullName, "data");
					if (Directory.Exists(data))
					{
						return data;
					}
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "data");
		}
	}

	/// <summary>One API request: node_param and the session fields the client stamps on it.</summary>
	public class Request
	{
		public readonly JsonData Param;
		public readonly string Code;
		public readonly int Qid;
		public readonly string Sid;
		public readonly string Guid;
		public readonly string Lid;
		/// <summary>The player the request belongs to: by guid/lid after login, else by the device's sid.</summary>
		public PlayerState Player;

		public Request(JsonData param)
		{
			Param = param;
			Code = Str("code");
			Qid = Int("qid");
			Sid = Str("sid");
			Guid = Str("guid");
			Lid = Str("lid");
		}

		public string Str(string key)
		{
			if (!((IDictionary)Param).Contains(key) || Param[key] == null)
			{
				return null;
			}
			JsonData value = Param[key];
			return value.IsString ? (string)value : value.ToJson();
		}

		public int Int(string key)
		{
			if (!((IDictionary)Param).Contains(key) || Param[key] == null)
			{
				return 0;
			}
			JsonData value = Param[key];
			if (value.IsInt)
			{
				return (int)value;
			}
			if (value.IsLong)
			{
				return (int)(long)value;
			}
			int parsed;
			return int.TryParse(value.ToString(), out parsed) ? parsed : 0;
		}
	}
}
