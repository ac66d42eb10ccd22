/*
 * Drives the AR scenes end to end through the World harness. Each test starts a registered player
 * on the main page with the device marked as AR-capable, then enters AR from a deck's menu, from
 * deck edit or from a link. Most of them pick a mode in the mode modal and touch the screen to
 * place the chosen deck, which is found as the object named Arcard. The tests then tap buttons or
 * call controller methods and check the deck's position, scale and cards, the device calls
 * recorded for photos and installs, and the scene that comes back. The constants are hierarchy
 * paths that the tap and call commands look up, so they must match the scene's names exactly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ARTests
	{
		/// <summary>
		/// Root of the ARCore scene: the ARCore tests tap its buttons by child name and call
		/// HelloARController methods on it.
		/// </summary>
		const string Core = "SceneController/SceneRootObject/Arcore";
		const string Kit = "SceneController/SceneRootObject/Arkit";
		/// <summary>
		/// Built on World.Modals so that the mode buttons are looked up under the modal layer; the
		/// trailing slash lets a button name be appended directly.
		/// </summary>
		const string Modes = World.Modals + "ARModeSelectModal(Clone)/";
		const string Edit = "SceneController/SceneRootObject/DeckEdit";
		/// <summary>
		/// A ready-made tap on the right button of the two-button modal; the tests use it to answer
		/// the back and AR-entry questions.
		/// </summary>
		const string Yes = "tap " + World.Modals + "modal2ButtonPrefab(Clone)/Base/Right";
		/// <summary>
		/// The same tap on the one-button modal, used to dismiss notices before the test checks
		/// what they led to.
		/// </summary>
		const string OK = "tap " + World.Modals + "modal1ButtonPrefab(Clone)/Base/Right";

		// A player on the main page with a device that supports AR.
		static World ARPlayer()
		{
			World world = DeckTests.OnTheMainPage();
			// Set after the main page is reached and before any AR entry, so every test below
			// opens AR with support reported.
			StandIn.Device.Ar = true;
			return world;
		}

		// The first deck's menu, its AR button, and the mode chosen.
		static void PlaceFromTheDeckMenu(World world, string mode)
		{
			DeckTests.Choose(world, 0, 0, "Button4", "ARModeSelectModal(Clone)");
			// The waits let the mode modal close and the scene respond before the touch, and the
			// last wait lets the placed deck be built before Deck is read.
			world.Do("wait 1", "tap " + Modes + mode, "wait 1", "touch 540 960", "wait 1");
		}

		static GameObject Deck
		{
			// Looked up by name on each read, so once the deck is removed it returns null, which
			// the placement test checks.
			get { return GameObject.Find("Arcard"); }
		}

		[Fact]
		public void ARCoreOpensWithTheModeChoiceAndSpaceModeLiftsTheDeckAboveTheHit()
		{
			using (var world = ARPlayer())
			{
				// Same route as PlaceFromTheDeckMenu, but waits for the modal's prompt text and
				// places in space mode.
				DeckTests.Choose(world, 0, 0, "Button4", "「平面モード」を選択してください");
				world.Do("wait 1", "tap " + Modes + "btnSpace", "wait 1", "touch 540 960", "wait 1");
				Assert.False(World.Showing("ARModeSelectModal(Clone)"));
				// In space mode the deck sits at height 0, while the same touch in plane mode
				// gives -0.5.
				Assert.Equal(0f, Deck.transform.position.y, 3);
				// The deck turned to face the camera is stood up and turned back by 180 degrees: its top points away.
				Assert.Equal(1f, Deck.transform.up.z, 3);

				// A mode change removes the deck, so the next tap places one again.
				world.Do("tap " + Core + "/ModeChangeBtn", "wait 1", "tap " + Modes + "btnPlane", "wait 1", "touch 540 960", "wait 1");
				// After ModeChangeBtn and plane mode, the same touch places the deck at -0.5
				// again, so the height follows the mode.
				Assert.Equal(-0.5f, Deck.transform.position.y, 3);
			}
		}

		[Fact]
		public void ATapOnThePlanePlacesTheChosenDecksCardsWhichMoveUpAndDownAndResize()
		{
			using (var world = ARPlayer())
			{
				PlaceFromTheDeckMenu(world, "btnPlane");
				Assert.Equal(-0.5f, Deck.transform.position.y, 3);
				// Single: the selected deck id must match exactly one of the player's decks.
				UserDeckData deck = UserData.Instance.Userdeckdata.Single(d => d.deck_id == UserData.Instance.SelectedDeckID);
				// Card map entries of 0 are empty slots; each other entry is a card index resolved
				// to its card id, and the placed CardImageUI children must carry those ids in the
				// same order.
				Assert.Equal(deck.card_map.Where(i => i > 0).Select(i => UserData.Instance.Usercarddata.Find(c => c.index == i).cardId),
					Deck.GetComponentsInChildren<CardImageUI>().Select(c => c.cardStatus.cardId));
				// UpBtn is tapped twice with two seconds between the taps; the second tap must
				// stop the rise.
				world.Do("tap " + Core + "/UpBtn", "wait 2", "tap " + Core + "/UpBtn");
				float raised = Deck.transform.position.y;
				Assert.True(raised > -0.5f);
				world.Do("wait 1");
				// One more second leaves the height exactly as it was, which shows that the
				// movement stopped on the second tap.
				Assert.Equal(raised, Deck.transform.position.y);
				// The same toggle downward over four seconds must end below the raised height.
				world.Do("tap " + Core + "/DownBtn", "wait 4", "tap " + Core + "/DownBtn");
				Assert.True(Deck.transform.position.y < raised);
				// OnClickExpand is called directly rather than tapped; one call leaves the x scale
				// at 1.2.
				world.Do("call " + Core + " HelloARController.OnClickExpand");
				Assert.Equal(1.2f, Deck.transform.localScale.x, 3);
				// A touch while a deck is placed removes it, so the Find behind Deck returns null.
				world.Do("touch 540 960", "wait 1");
				Assert.Null(Deck);
			}
		}

		[Fact]
		public void TheDeckShrinksNoFurtherThanItsLeastSize()
		{
			using (var world = ARPlayer())
			{
				PlaceFromTheDeckMenu(world, "btnPlane");
				for (int i = 0; i < 6; i++)
				{
					// Six reduce calls in a row: the scale must stop at 0.2 however many of them
					// go past it.
					world.Do("call " + Core + " HelloARController.OnclickReduce");
				}
				Assert.Equal(0.2f, Deck.transform.localScale.x, 3);
			}
		}

		[Fact]
		public void APhotoIsSavedAndSharedAndTheGalleryGivesItsPick()
		{
			using (var world = ARPlayer())
			{
				// Set before the scene opens, so the gallery pick later in the test reports this
				// path.
				StandIn.Device.GalleryPick = "/pictures/table.png";
				PlaceFromTheDeckMenu(world, "btnPlane");
				world.Do("tap " + Core + "/CaptchaBtn");
				// The share question appears after the capture, and Yes answers it.
				world.RunUntil(() => World.Showing("共有しますか？"));
				world.Do("wait 1", Yes, "wait 1");
				// Single: the capture writes exactly one ar_*.png file to persistent data; its
				// path must reach the share call and its byte length the gallery save call.
				string photo = Directory.GetFiles(Application.persistentDataPath, "ar_*.png").Single();
				Assert.Contains("SocialConnector.Share sample sampleURL " + photo, StandIn.Device.Calls);
				Assert.Contains(StandIn.Device.Calls, c => c.StartsWith("NativeGallery.SaveImageToGallery ARCore ar_") && c.EndsWith(" " + new FileInfo(photo).Length + " bytes"));
				world.Do("call " + Core + " HelloARController.PickImageFromGallery 1024");
				Assert.Contains("NativeGallery.GetImageFromGallery image/* 1024 -> /pictures/table.png", StandIn.Device.Calls);
			}
		}

		[Fact]
		public void BackAsksAndYesGoesToTheMainPage()
		{
			using (var world = ARPlayer())
			{
				PlaceFromTheDeckMenu(world, "btnPlane");
				world.Do("tap " + Core + "/BackBtn");
				world.RunUntil(() => World.Showing("メインメニューに戻りますか？"));
				world.Do("wait 1", Yes, "wait 5");
				Assert.Equal(SceneName.MAINPAGE, SceneController.Instance.CurrentScene);
				// After the move only one child remains under SceneRootObject, so the AR scene has
				// been torn down.
				Assert.Single(Player.GameConsole.Find("SceneController/SceneRootObject").transform.Cast<Transform>());
			}
		}

		[Fact]
		public void EscapeReturnsToDeckEditWhenAROpenedFromThere()
		{
			using (var world = ARPlayer())
			{
				DeckTests.Choose(world, 0, 0, "Button0", "DeckEdit");
				// OnClickArButton is called on the deck edit controller, and the question it
				// raises is answered Yes.
				world.Do("wait 3", "call " + Edit + " DeckEditMain.OnClickArButton", Yes);
				world.RunUntil(() => World.Showing("ARModeSelectModal(Clone)"));
				// Escape on the mode modal leaves AR; because AR was entered from deck edit, deck
				// edit is the scene that returns.
				world.Do("key Escape", "wait 5");
				Assert.Equal(SceneName.DECKEDIT, SceneController.Instance.CurrentScene);
				Assert.True(World.Showing("DeckEdit"));
			}
		}

		[Fact]
		public void TheCheckTurnsAwayAnOldAndroidAndAsksADeviceWithoutARCoreToInstallIt()
		{
			using (var world = ARPlayer())
			{
				// API level 23 is below the Android 7.0 that the message names, so the game must
				// turn the device away before it asks ARCore for its APK status.
				StandIn.Device.AndroidSdk = 23;
				DeckTests.Choose(world, 0, 0, "Button0", "DeckEdit");
				world.Do("wait 3", "call " + Edit + " DeckEditMain.OnClickArButton", Yes);
				world.RunUntil(() => World.Showing("Android7.0以上のARCore対応端末が必要です"));
				Assert.DoesNotContain("GoogleARCore.Session.CheckApkAvailability", StandIn.Device.Calls);
				world.Do("wait 1", OK, "wait 1");
				// Dismissing the notice opens the ARCore discovery page.
				Assert.Contains("https://developers.google.com/ar/discover/", StandIn.Engine.OpenedUrls);

				StandIn.Device.AndroidSdk = 28;
				// With a newer SDK and ARCore supported but not installed, the game asks for the
				// install; False is the argument that RequestApkInstallation received, and the
				// player stays in deck edit.
				StandIn.Device.ArApk = GoogleARCore.ApkAvailabilityStatus.SupportedNotInstalled;
				world.Do("call " + Edit + " DeckEditMain.OnClickArButton", Yes);
				world.RunUntil(() => World.Showing("ARCoreがインストールされていません"));
				world.Do("wait 1", OK, "wait 1");
				Assert.Contains("GoogleARCore.Session.RequestApkInstallation False", StandIn.Device.Calls);
				Assert.Equal(SceneName.DECKEDIT, SceneController.Instance.CurrentScene);
			}
		}

		[Fact]
		public void ARKitThroughItsLinkPlacesSizesAndLeavesTheDeck()
		{
			using (var world = ARPlayer())
			{
				// JumpLink uses the selected deck, so the first deck is chosen beforehand.
				UserData.Instance.SelectedDeckID = UserData.Instance.Userdeckdata[0].deck_id;
				world.Do("call SceneController SceneController.JumpLink ARKIT");
				world.RunUntil(() => World.Showing("ARModeSelectModal(Clone)"));
				world.Do("wait 1", "tap " + Modes + "btnPlane", "wait 1", "touch 540 960", "wait 1");
				Vector3 placed = Deck.transform.position;
				// Plane mode places the ARKit deck at exactly (0, -0.5, 1).
				Assert.Equal(new Vector3(0f, -0.5f, 1f), placed);
				Assert.Equal(10, Deck.GetComponentsInChildren<CardImageUI>().Length);
				world.Do("call " + Kit + " ARKitManager.OnClickExpand", "call " + Kit + " ARKitManager.OnClickUp");
				Assert.Equal(1.2f, Deck.transform.localScale.x, 3);
				// OnClickUp moves the deck by 0.1 units in all, whatever its direction.
				Assert.Equal(0.1f, (Deck.transform.position - placed).magnitude, 3);
				// BackEditBtn raises the same question as the ARCore back button, and Yes leads to
				// the main page.
				world.Do("tap " + Kit + "/BackEditBtn");
				world.RunUntil(() => World.Showing("メインメニューに戻りますか？"));
				world.Do("wait 1", Yes, "wait 5");
				Assert.Equal(SceneName.MAINPAGE, SceneController.Instance.CurrentScene);
			}
		}
	}
}
