using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using LitJson;
using SocketIOClient;
using Xunit;

namespace Game.Tests
{
	public class ArcadeBattleTests
	{
		const string Top = "SceneController/SceneRootObject/Arcade/ArcadeVer2Top/";
		const string Stamps = "SceneController/SceneRootObject/BattleMain/battleUICanvas/mainRect/battleStampUIPrefab(Clone)";

		/// <summary>The second player, spoken by the test through the protocol: registered, its requests and its battle socket.</summary>
		sealed class Rival
		{
			readonly World world;
			public readonly GameServer.PlayerState State;
			public readonly List<string> Reports = new List<string>();
			public SocketIO Socket;

			public Rival(World world)
			{
				this.world = world;
				Speak("usr1210", "name", "Rival");
				State = world.Server.Player("rival-device");
			}

			public JsonData Speak(string code, params object[] keysAndValues)
			{
				var param = new Dictionary<string, object> { { "code", code }, { "sid", "rival-device" } };
				if (State != null)
				{
					param["guid"] = State.Guid;
				}
				for (int i = 0; i < keysAndValues.Length; i += 2)
				{
					param[(string)keysAndValues[i]] = keysAndValues[i + 1];
				}
				byte[] body = SolnoTo.NetworkData.ConvertToBinaryData(new Dictionary<string, object> { { "node_param", param } }, ConnectionCode.None, true);
				using (var http = new HttpClient())
				{
					byte[] reply = http.PostAsync(world.Server.Url + "api", new ByteArrayContent(body)).Result.Content.ReadAsByteArrayAsync().Result;
					int headerLength = 0;
					int start = SolnoTo.NetworkData.DecodeResponseHeader(reply, ref headerLength)[0][SolnoTo.HeaderDataKey.DataStartPos];
					return JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(SolnoTo.NetworkData.RemoveDataHeader(reply, start)))["node_data"];
				}
			}

			/// <summary>mbt1210, then the battle socket as the game opens it: connected with its guid, "mbt2110", listening on "mbt3110".</summary>
			public JsonData StartBattle()
			{
				JsonData setUp = Speak("mbt1210", "mid", 0);
				var options = new SocketIOOptions { Transport = SocketIOClient.Common.TransportProtocol.WebSocket };
				options.Query = new System.Collections.Specialized.NameValueCollection { { "guid", State.Guid } };
				Socket = new SocketIO(new System.Uri(world.Server.Url), options);
				Socket.On("mbt3110", context => { lock (Reports) { Reports.Add(context.GetValue<string>(0)); } return System.Threading.Tasks.Task.CompletedTask; });
				Socket.ConnectAsync().Wait();
				Socket.EmitAsync("mbt2110", new object[] { new Dictionary<string, string> { { "a", "1" } } }).Wait();
				return setUp;
			}
		}

		[Fact]
		public void TwoPlayersWaitingAtOnceArePaired_TheBattleStartsForBoth_StampsReachTheOtherSide()
		{
			using (var world = ArcadeTests.AtTheTop(0))
			{
				var rival = new Rival(world);
				rival.Speak("lby1210", "battle_type", 31);
				world.Do("tap " + Top + "btnFreeMatch");
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.BATTLE && UserData.Instance.Battletype == BattleMode.ARCADE, 30);
				Assert.Equal(1, (int)rival.Speak("mch1110")["is_start"]);
				JsonData setUp = rival.StartBattle();
				Assert.Equal(2, (int)setUp["player"]);
				Assert.Equal(new[] { world.Server.Players[0].Name, "Rival" }, new[] { (string)setUp["pc_status"][0]["name"], (string)setUp["pc_status"][1]["name"] });
				world.RunUntil(() => world.Server.Players[0].BattleSocket != null);
				Assert.Contains("Rival", Player.GameConsole.Show());

				JsonData sent = rival.Speak("mbt1220", "mid", 0, "input", new Dictionary<string, object> { { "stamp", new Dictionary<string, object> { { "no", 3 }, { "group", 2 } } } });
				Assert.Equal(1, (int)sent["input_num"]);
				string stamp = BattleStamp.GetStampImageName(JOBSTATUS.JobDic[(int)setUp["pc_status"][1]["job_id"]].JOB_TYPE, 3);
				var shown = Player.GameConsole.Find(Stamps + "#0/stampImage").GetComponent<UnityEngine.UI.Image>();
				world.RunUntil(() => shown.sprite != null && shown.sprite.name == stamp, 20);
				Assert.Contains("\"stamp\"", rival.Reports.Single());

				world.Do("tap " + Stamps + "#1/stamp5", "wait 1");
				world.RunUntil(() => rival.Reports.Count == 2);
				Assert.Contains("\"stamp\":{\"no\":5", rival.Reports[1]);
				rival.Socket.Dispose();
			}
		}
	}
}
