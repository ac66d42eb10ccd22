using System;
using System.Net.Sockets;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameServer.Server server = StartServerIfNone();
			MainScene.Build();
			StandIn.Engine.Frame();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!GameConsole.Run(line, Console.Out))
				{
					break;
				}
			}
			// The player closes the app: OnApplicationQuit, as Unity sends it.
			UnityEngine.Application.Quit();
			if (server != null)
			{
				server.Stop();
			}
			return 0;
		}

		// The server stand-in runs in this process when nothing answers at GAME_SERVER.
		static GameServer.Server StartServerIfNone()
		{
			Uri address = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8080");
			try
			{
				using (var client = new TcpClient())
				{
					client.Connect(address.Host, address.Port);
					return null;
				}
			}
			catch (SocketException)
			{
				var server = new GameServer.Server(address.Port, null);
				server.Start();
				return server;
			}
		}
	}
}
