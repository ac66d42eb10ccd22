/*
 * Checks the game's network layer against the World's local game server: the wire framing of a
 * request and its reply, the session fields that NetworkManager.Connect adds for each request
 * code, the relogin flag driven by the server's did value, and the header refresh after a reply.
 * Request builds the node_param dictionary, which Connect fills in place, so after Send the tests
 * can read sid, lid, guid and qid back out of it.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
	public class ProtocolTests
	{
		static Dictionary<string, object> Request(string code)
		{
			return new Dictionary<string, object> { { "node_param", new Dictionary<string, object> { { "code", code } } } };
		}

		static Dictionary<string, object> Param(Dictionary<string, object> request)
		{
			return (Dictionary<string, object>)request["node_param"];
		}

		// Registered, downloaded and logged in: UserData holds the guid and the login id.
		static World LoggedIn()
		{
			var world = new World();
			world.Register();
			world.FinishDownload();
			// A non-empty UserID marks the login as done; the session tests need it.
			world.RunUntil(() => !string.IsNullOrEmpty(UserData.Instance.UserID));
			return world;
		}

		// Sends a request as the menu does and runs frames until its reply is handled.
		static void Send(World world, Dictionary<string, object> request)
		{
			bool done = false;
			// The code string is parsed back into ConnectionCode, so it must be a member name such
			// as usr1231; the callback only sets done, and RunUntil runs frames until it fires.
			PrideTor.NetworkManager.Instance.Connect((ConnectionCode)System.Enum.Parse(typeof(ConnectionCode), (string)Param(request)["code"]), request, (string data) => done = true);
			world.RunUntil(() => done);
		}

		[Fact]
		public async Task TheGamesFramedAndEncodedRequestIsAnsweredInTheSameFraming()
		{
			using (var world = new World())
			using (var http = new HttpClient())
			{
				// Encoded with the game's own ConvertToBinaryData and posted raw to the server's
				// api endpoint, without going through NetworkManager.
				byte[] body = SolnoTo.NetworkData.ConvertToBinaryData(Request("rut1110"), ConnectionCode.rut1110, true);
				HttpResponseMessage response = await http.PostAsync(world.Server.Url + "api", new ByteArrayContent(body));
				byte[] reply = await response.Content.ReadAsByteArrayAsync();

				int headerLength = 0;
				// The first header entry's DataStartPos gives the offset where the JSON body
				// begins after the header.
				int start = SolnoTo.NetworkData.DecodeResponseHeader(reply, ref headerLength)[0][SolnoTo.HeaderDataKey.DataStartPos];
				var json = LitJson.JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(SolnoTo.NetworkData.RemoveDataHeader(reply, start)));
				Assert.Equal(world.Server.Url, (string)json["node_data"]["api_url"]);
				Assert.True(long.Parse((string)json["node_head"]["time"]) > 0);
				// did only has to parse as an int; int.Parse throws otherwise and fails the test.
				int.Parse((string)json["node_head"]["did"]);
				// A reply whose decoded first byte is not 1 is read as holding no header.
				Assert.Empty(SolnoTo.NetworkData.DecodeResponseHeader(new Mcrypt().encode(new byte[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 }, Mcrypt.ResponseCryptKey), ref headerLength));
			}
		}

		[Fact]
		public void EachCodeCarriesItsOwnSessionFields()
		{
			using (var world = LoggedIn())
			{
				var login = Request("usr1110");
				var contract = Request("cnt1210");
				var other = Request("usr1231");
				Send(world, other);
				Send(world, contract);
				Send(world, login);

				string sid = EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey);
				Assert.Equal(new[] { sid, sid, sid }, new[] { Param(login)["sid"], Param(contract)["sid"], Param(other)["sid"] });
				// A usr1110 login carries only the sid, cnt1210 adds lid, and other codes add
				// guid.
				Assert.False(Param(login).ContainsKey("guid") || Param(login).ContainsKey("lid"));
				Assert.False(Param(contract).ContainsKey("guid"));
				Assert.Equal(UserData.Instance.LoginID, Param(contract)["lid"]);
				Assert.Equal(UserData.Instance.UserID, Param(other)["guid"]);
				// qid rises by one per request in send order: other, then contract, then login.
				int qid = (int)Param(other)["qid"];
				Assert.Equal(new[] { qid + 1, qid + 2 }, new[] { (int)Param(contract)["qid"], (int)Param(login)["qid"] });
			}
		}

		[Fact]
		public void ARaisedDidFlagsARelogin_AndTheContinueLoginClearsIt()
		{
			using (var world = LoggedIn())
			{
				Send(world, Request("usr1231"));
				Assert.False(PrideTor.NetworkManager.Instance.flagRelogin);
				// Raising did between two replies sets flagRelogin, and a usr1110 sent after a
				// further raise clears it.
				world.Server.Settings.Did++;
				Send(world, Request("usr1231"));
				Assert.True(PrideTor.NetworkManager.Instance.flagRelogin);
				world.Server.Settings.Did++;
				Send(world, Request("usr1110"));
				Assert.False(PrideTor.NetworkManager.Instance.flagRelogin);
			}
		}

		[Fact]
		public void AReplyRefreshesTheShownHeader()
		{
			using (var world = LoggedIn())
			{
				SceneController.Instance.Header.SetActive(true);
				world.Server.Player(UserData.Instance.UserID).ActionPoint = 7;
				Send(world, Request("usr1231"));
				// Show() dumps the console tree as the failure message.
				Assert.True(World.Showing("txtLpCount text=\"7 / 20\""), Player.GameConsole.Show());
			}
		}
	}
}
