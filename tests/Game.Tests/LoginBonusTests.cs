/*
 * Drives the client against a game server running in the test to check the login bonus. One test
 * goes through a whole first login, both bonus calendars and on to the main page, then makes a
 * second login on the same day. Another checks the server's rule for moving stamps forward. The
 * first test records every server log line and counts the bonus requests, so it can show that the
 * bonus is asked for once per day.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class LoginBonusTests
	{
		/// <summary>
		/// Path of the OK button on the receipt modal. Each tap closes one receipt, so the next
		/// calendar or the main page can follow.
		/// </summary>
		const string Receipt = World.Modals + "LoginBonusReceiveModal(Clone)/btnOK";

		[Fact]
		public void EachCalendarStampsTodayAndOkGoesOnToTheMainPage_ASecondLoginThatDayGoesStraightThere()
		{
			var server = new GameServer.Server();
			server.Settings.TutorialCount = 4;
			var log = new List<string>();
			// The server calls Log from its own side, so the list is locked both when a line is
			// added and when the test reads it later.
			server.Log = line => { lock (log) { log.Add(line); } };
			server.Start();
			try
			{
				string home;
				using (var first = new World(server))
				{
					first.Register();
					first.FinishDownload();
					// Each calendar stamps its first day, then its receipt lists that day's rewards.
					first.RunUntil(() => World.Showing("txtDay text=\" 1\"\n          imgItem sprite=gold\n          imgStamp"));
					first.RunUntil(() => World.Showing("ゴールド×1000"));
					first.Do("tap " + Receipt);
					first.RunUntil(() => World.Showing("txtDay text=\" 1\"\n          imgItem sprite=crystal\n          imgStamp"));
					first.RunUntil(() => World.Showing("ジェム×10"));
					first.Do("tap " + Receipt);
					first.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
					// Home keeps the first client's saved device data, so the second World logs in
					// as the same player.
					home = first.Home;
				}
				using (var second = new World(server, home))
				{
					second.TapToStart();
					second.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
				}
				lock (log)
				{
					// Across both logins there must be exactly one lgn1110 line, so the second
					// login that day reaches the main page without asking for the bonus again.
					Assert.Single(log.Where(line => line.StartsWith("lgn1110")));
				}
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void TheStampMovesOnOnceADayOfTheStandInsDate()
		{
			using (var world = MainPageTests.LoggedIn())
			{
				GameServer.PlayerState player = world.Server.Players.Single();
				int gold = player.Gold;
				// Two requests on one server day: after the second one the stamped days stay at 1
				// and gold has risen by only 1000.
				MainPageTests.Send(world, "lgn1110");
				MainPageTests.Send(world, "lgn1110");
				Assert.Equal(1, player.CommonBonusDays);
				Assert.Equal(gold + 1000, player.Gold);
				// Moving the server's day count forward lets the next request stamp one more day
				// on both calendars.
				world.Server.Days++;
				MainPageTests.Send(world, "lgn1110");
				Assert.Equal(2, player.CommonBonusDays);
				Assert.Equal(2, player.EventBonusDays);
			}
		}
	}
}
