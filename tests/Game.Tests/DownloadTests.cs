using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class DownloadTests
	{
		const string FirstOpeningLine = "遥か昔、世界は光と闇に分かたれた。";

		/// <summary>
		/// Log lines for the manifest request contain this text. BundleRequests leaves those lines
		/// out, and the missing-bundle test deletes its file as soon as it sees one.
		/// </summary>
		const string Manifest = "/Android -> ";

		// The bundles the server's CDN handed out, manifest aside
		static List<string> BundleRequests(List<string> log)
		{
			// The server's Log callback adds to this list under the same lock, from its own
			// thread.
			lock (log)
			{
				return log.Where(line => line.StartsWith("GET") && !line.Contains(Manifest)).ToList();
			}
		}

		[Fact]
		public void ANewPlayerDownloadsTheTutorialBundlesAndSeesTheOpening()
		{
			using (var world = new World())
			{
				world.Register();
				world.FinishDownload();
				// A new player fetches only the tutorial's bundles, 10 here, not the whole bundles
				// directory.
				Assert.Equal(10, AssetBundleManager.Instance.DLFileNum);
				world.RunUntil(() => World.Showing(FirstOpeningLine));
				Assert.True(World.Showing("人々は光の加護のもとで"));
				Assert.False(World.Showing("だがある日"));
			}
		}

		[Fact]
		public void APlayerPastTheTutorialDownloadsEveryBundleAndGoesOnToTheLoginBonus()
		{
			using (var world = new World())
			{
				world.Server.Settings.TutorialCount = 4;
				world.Register();
				world.FinishDownload();
				// Past the tutorial, every file in the server's bundles directory is downloaded.
				Assert.Equal(Directory.GetFiles(Path.Combine(world.Server.DataDir, "bundles")).Length, AssetBundleManager.Instance.DLFileNum);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.LOGINBONUS);
			}
		}

		[Fact]
		public void ASecondStartWithTheBundlesCachedDownloadsNothing()
		{
			var server = new GameServer.Server();
			var log = new List<string>();
			server.Log = line => { lock (log) { log.Add(line); } };
			server.Start();
			try
			{
				string home;
				using (var first = new World(server))
				{
					first.Register();
					first.FinishDownload();
					first.RunUntil(() => World.Showing(FirstOpeningLine));
					home = first.Home;
				}
				using (var second = new World(server, home))
				{
					second.TapToStart();
					second.RunUntil(() => World.Showing(FirstOpeningLine));
					// With every bundle cached by the first start, the second start downloads
					// none.
					Assert.Equal(0, AssetBundleManager.Instance.DLFileNum);
				}
				List<string> requests = BundleRequests(log);
				// Across both starts, no bundle is fetched twice. A repeated fetch would add a
				// duplicate GET line and make the two counts differ.
				Assert.Equal(requests.Distinct().Count(), requests.Count);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ABundleMissingOnTheCdnShowsTheDownloadErrorAndReturnsToTheTitle()
		{
			// This is a private copy of the data, so deleting a bundle leaves the shared data
			// directory as it was.
			string data = Path.Combine(Path.GetTempPath(), "game-data-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(data, "bundles"));
			foreach (string file in Directory.GetFiles(Path.Combine(new GameServer.Server().DataDir, "bundles")))
			{
				File.Copy(file, Path.Combine(data, "bundles", Path.GetFileName(file)));
			}
			var server = new GameServer.Server(0, data);
			// The manifest still names voice02; the file is gone by the time the game asks for it.
			server.Log = line =>
			{
				if (line.Contains(Manifest))
				{
					File.Delete(Path.Combine(data, "bundles", "voice02.json"));
				}
			};
			server.Start();
			try
			{
				using (var world = new World(server))
				{
					world.Register();
					world.RunUntil(() => World.Showing("リソースダウンロードでエラーが発生しました"));
					world.Do("tap " + World.Modals + "modal1ButtonPrefab(Clone)/Base/Right");
					// Seeing verText means the game is back on the title.
					world.RunUntil(() => World.Showing("verText"));
				}
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
