// Stand-in for the game's server and CDN: the console start of GameServer.Server.
//
// Settings (environment variables):
//   GAME_SERVER_PORT         port on 127.0.0.1 (default 8080)
//   GAME_DATA                the data folder served as the CDN (default: the folder "data" found walking up from
//                            the current directory, then from the program's folder)
//   GAME_SERVER_MAINTENANCE  1: the server is in maintenance; every reply carries node_head.m_status 20
//                            (rut1110 still answers its routing, as the client skips the check for it)
//   GAME_SERVER_APP_VERSION  the app version the server asks for (node_head.appli, default Config.APP_VERSION);
//                            above the app's own version the client asks for an update
//   GAME_SERVER_RESOURCE     the resource version (node_head.resource, default 1); the client stores the first it
//                            sees and returns to the title when a later reply names a higher one
//   GAME_SERVER_ERROR        a code (e.g. usr1110), several separated by commas, or "all": those requests are
//                            answered with a node_error
//   GAME_SERVER_TUTORIAL_COUNT  the tutorial_count new players start at (default 0); 4: the tutorial is done
//   GAME_SERVER_LEAGUE_OVER  1: the adventurer league's season is over, and its reward is due (leg1230)
// Players live in memory for the run.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = Settings.EnvInt("GAME_SERVER_PORT", 8080);
			Server server = new Server(port, Environment.GetEnvironmentVariable("GAME_DATA"));
			server.Log = line => Console.WriteLine("[GameServer] " + line);
			server.Start();
			Console.WriteLine("[GameServer] listening on " + server.Url + ", data " + server.DataDir);

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stop.Set();
			};
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
