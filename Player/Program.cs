using System;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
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
			return 0;
		}
	}
}
