using System;
using System.IO;
using System.Linq;

namespace Game.Tests
{
	/// <summary>A fresh world for one test: its own prefs folder, the main scene as the start builds it.</summary>
	public sealed class World : IDisposable
	{
		public readonly string Home;
		public readonly GameServer.Server Server;
		readonly bool ownServer;

		/// <summary>A new device (its own prefs folder) on a new server, or on the given server and device.</summary>
		public World(GameServer.Server server = null, string home = null)
		{
			Home = home ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			ownServer = server == null;
			Server = server ?? new GameServer.Server();
			if (ownServer)
			{
				Server.Start();
			}
			Environment.SetEnvironmentVariable("UNITY_HOME", Home);
			Environment.SetEnvironmentVariable("GAME_SERVER", Server.Url.TrimEnd('/'));
			Player.MainScene.Build();
		}

		/// <summary>Runs console lines as a player types them.</summary>
		public void Do(params string[] lines)
		{
			foreach (string line in lines)
			{
				Player.GameConsole.Run(line, TextWriter.Null);
			}
		}

		/// <summary>From the start to the title screen, then a tap to start.</summary>
		public void TapToStart()
		{
			RunUntil(() => Showing("verText"), 15);
			Do("call SceneController/SceneRootObject/Title TitleSceneController.OnClickThisObject");
		}

		public const string Modals = "SceneController/SceneControllerCanvas/";

		/// <summary>From the title: the start mode, the terms, a default name, usr1210, then the download modal.</summary>
		public void Register()
		{
			TapToStart();
			RunUntil(() => Showing("startModeSelectModal(Clone)"));
			Do("tap " + Modals + "startModeSelectModal(Clone)/btnNewUser");
			RunUntil(() => Showing("第1条"));
			Do("tap " + Modals + "agreementConfirmModal(Clone)/btnYes");
			RunUntil(() => Showing("playerNameInputModal(Clone)"));
			Do("tap " + Modals + "playerNameInputModal(Clone)/btnOk");
			RunUntil(() => Showing("ユーザー登録に成功しました"));
			Do("tap " + Modals + "modal1ButtonPrefab(Clone)/Base/Right");
			RunUntil(() => Showing("downloadManagerPrefab(Clone)"));
		}

		/// <summary>Waits for the download modal to count up to the end, then taps its OK.</summary>
		public void FinishDownload()
		{
			RunUntil(() => Showing("100.00%"));
			Do("wait 3", "tap " + Modals + "downloadManagerPrefab(Clone)/btnOk");
		}

		/// <summary>
		/// From the start: a new player past the tutorial (tutorial_count 4), its server state set by `before` once
		/// registered, logged in to the login bonus (or the main page when none is due).
		/// </summary>
		public void PastTheTutorial(Action<GameServer.PlayerState> before = null)
		{
			Server.Settings.TutorialCount = 4;
			Register();
			if (before != null)
			{
				before(Server.Players.Single());
			}
			FinishDownload();
			RunUntil(() => SceneController.Instance.CurrentScene == SceneName.LOGINBONUS || SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
		}

		/// <summary>From the login bonus: OK on each receipt until the main page.</summary>
		public void ThroughTheLoginBonus()
		{
			RunUntil(() =>
			{
				if (Showing("LoginBonusReceiveModal(Clone)"))
				{
					Do("tap " + Modals + "LoginBonusReceiveModal(Clone)/btnOK", "wait 1");
				}
				return SceneController.Instance.CurrentScene == SceneName.MAINPAGE;
			}, 60);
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

		/// <summary>Whether the current screen shows this text (or object name).</summary>
		public static bool Showing(string text)
		{
			return Player.GameConsole.Show().Contains(text);
		}

		public void Dispose()
		{
			StandIn.Engine.Reset();
			if (ownServer)
			{
				Server.Stop();
			}
		}
	}
}
