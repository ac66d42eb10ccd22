/*
 * Checks the ways in from the title screen: registering a new device, refusing an empty name,
 * logging the same device back in, and linking a second device with a code issued to the first.
 * Each test drives the client through World by tapping UI paths and waiting for text to show. It
 * then checks the server's player list against the session id the client saved in its encrypted
 * prefs. Tests with two Worlds create and start the server themselves so both clients share it,
 * and the finally block stops it even when an assertion fails.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class LoginTests
	{
		[Fact]
		public void NewDeviceRegistersWithADefaultNameAndGoesOnToTheDownload()
		{
			using (var world = new World())
			{
				world.Register();
				GameServer.PlayerState player = world.Server.Players.Single();
				// Registering without typing a name gives the player one of the default names.
				Assert.Contains(player.Name, DefaultNames.Values);
				// The session id saved under the client's prefs key must be one the server
				// recorded for this player.
				Assert.Contains(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey), player.Sids);
			}
		}

		[Fact]
		public void AnEmptyNameIsRefused()
		{
			using (var world = new World())
			{
				world.TapToStart();
				world.RunUntil(() => World.Showing("startModeSelectModal(Clone)"));
				world.Do("tap " + World.Modals + "startModeSelectModal(Clone)/btnNewUser");
				world.RunUntil(() => World.Showing("第1条"));
				world.Do("tap " + World.Modals + "agreementConfirmModal(Clone)/btnYes");
				world.RunUntil(() => World.Showing("playerNameInputModal(Clone)"));
				// Nothing follows the field path in the type command, so the name is left empty
				// before OK is tapped.
				world.Do("type " + World.Modals + "playerNameInputModal(Clone)/nameInputField ", "tap " + World.Modals + "playerNameInputModal(Clone)/btnOk");
				world.RunUntil(() => World.Showing("プレイヤー名を入力してください"));
				// The refusal text has been shown and the server holds no player, so nothing was
				// registered.
				Assert.Empty(world.Server.Players);
			}
		}

		[Fact]
		public void ASecondStartLogsTheSamePlayerStraightIn()
		{
			var server = new GameServer.Server();
			server.Start();
			try
			{
				string home;
				using (var first = new World(server))
				{
					first.Register();
					// Home carries the first client's saved device data into the second World.
					home = first.Home;
				}
				using (var second = new World(server, home))
				{
					second.TapToStart();
					// The second client reaches the download screen without the start mode modal,
					// which shows its saved session was reused.
					second.RunUntil(() => World.Showing("downloadManagerPrefab(Clone)"));
					Assert.Contains(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey), server.Players.Single().Sids);
				}
			}
			finally
			{
				server.Stop();
			}
		}
	
		[Fact]
		public void LinkingANewDeviceWithTheAccountsCodeLogsInAsThatAccount()
		{
			var server = new GameServer.Server();
			server.Start();
			try
			{
				NodeDataUSR1231 issued = null;
				using (var first = new World(server))
				{
					first.Register();
					first.FinishDownload();
					// Waits for the user id, because the usr1231 request below sends it as its
					// guid.
					first.RunUntil(() => !string.IsNullOrEmpty(UserData.Instance.UserID));
					// The menu's data-transfer page sends usr1231 so
					var request = new Dictionary<string, object> { { "node_param", new Dictionary<string, object> { { "code", "usr1231" }, { "guid", UserData.Instance.UserID } } } };
					PrideTor.NetworkManager.Instance.Connect<NodeDataUSR1231>(ConnectionCode.usr1231, request, data => issued = data);
					// The reply holds the password that the second device types in later.
					first.RunUntil(() => issued != null);
				}
				// A World built without a home starts as a fresh device with no saved session.
				using (var second = new World(server))
				{
					second.TapToStart();
					second.RunUntil(() => World.Showing("startModeSelectModal(Clone)"));
					second.Do("tap " + World.Modals + "startModeSelectModal(Clone)/btnIdLink");
					second.RunUntil(() => World.Showing("IdLinkInputModal(Clone)"));
					// A wrong code is tried first and brings up the error text. It is dismissed
					// before the real password is typed.
					second.Do("type " + World.Modals + "IdLinkInputModal(Clone)/passInputField WRONG-CODE", "tap " + World.Modals + "IdLinkInputModal(Clone)/btnOk");
					second.RunUntil(() => World.Showing("入力期限切れの可能性があります"));
					second.Do("tap " + World.Modals + "modal1ButtonPrefab(Clone)/Base/Right");
					second.Do("type " + World.Modals + "IdLinkInputModal(Clone)/passInputField " + issued.password_info.password, "tap " + World.Modals + "IdLinkInputModal(Clone)/btnOk");
					second.RunUntil(() => World.Showing("連携用IDの入力が完了しました"));
					second.Do("tap " + World.Modals + "modal1ButtonPrefab(Clone)/Base/Right");
					// Once linked, tapping start logs in without registering again.
					second.TapToStart();
					second.RunUntil(() => World.Showing("downloadManagerPrefab(Clone)"));
					// Single checks the server still has just one player, and that player now
					// holds the new device's session as well.
					Assert.Contains(EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey), server.Players.Single().Sids);
				}
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
