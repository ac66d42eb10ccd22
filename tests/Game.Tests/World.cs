using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
	/// <summary>A fresh world for one test: its own prefs folder, the main scene as the start builds it.</summary>
	public sealed class World : IDisposable
	{
		public readonly string Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

		public World()
		{
			Environment.SetEnvironmentVariable("UNITY_HOME", Home);
			Player.MainScene.Build();
		}

		/// <summary>Runs frames until the condition holds, or fails after the given seconds of the stand-in clock.</summary>
		public void RunUntil(Func<bool> done, float seconds = 30)
		{
			for (int frame = 0; frame < seconds / StandIn.Engine.FrameStep; frame++)
			{
				if (done())
				{
					return;
				}
				StandIn.Engine.Frame();
			}
			throw new TimeoutException("the screen did not settle in " + seconds + " s:\n" + Player.GameConsole.Show());
		}

		public static T Find<T>() where T : Component
		{
			return StandIn.Engine.RootObjects.Where(o => o != null).SelectMany(o => o.GetComponentsInChildren<T>(false)).FirstOrDefault();
		}

		public void Dispose()
		{
			StandIn.Engine.Reset();
			try { Directory.Delete(Home, true); } catch (IOException) { }
		}
	}
}
