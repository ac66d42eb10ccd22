using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ARTests
	{
		const string Core = "SceneController/SceneRootObject/Arcore";
		const string Kit = "SceneController/SceneRootObject/Arkit";
		const string Yes = World.Modals + "modal2ButtonPrefab(Clone)/Base/Right";

		// A player past the tutorial, logged in, on a device with AR.
		static World ARPlayer()
		{
			var world = new World();
			world.Server.Settings.TutorialCount = 4;
			world.Register();
			world.FinishDownload();
			world.RunUntil(() => UserData.Instance.Userdeckdata.Count > 0);
			StandIn.Device.Ar = true;
			return world;
		}

		// The deck menu's AR button: the chosen deck, then ARCORE with the mode choice.
		static void OpenARCore(World world)
		{
			UserData.Instance.SelectedDeckID = GameServer.StarterKit.DeckId;
			world.Do("call SceneController SceneController.GotoNextScene ARCORE True False");
			world.RunUntil(() => World.Showing("ARModeSelectModal(Clone)"));
		}

		static GameObject Deck
		{
			get { return GameObject.Find("Arcard"); }
		}

		[Fact]
		public void ARCoreOpensWithTheModeChoiceAndPointModeLiftsTheDeckAboveTheHit()
		{
			using (var world = ARPlayer())
			{
				OpenARCore(world);
				Assert.True(World.Showing("「平面モード」を選択してください"));
				world.Do("tap " + World.Modals + "ARModeSelectModal(Clone)/btnSpace", "wait 1", "touch 540 960");
				Assert.False(World.Showing("ARModeSelectModal(Clone)"));
				Assert.Equal(0f, Deck.transform.position.y, 3);
			}
		}

		[Fact]
		public void ATapOnThePlanePlacesTheChosenDecksCardsWhichMoveUpAndDownAndResize()
		{
			using (var world = ARPlayer())
			{
				OpenARCore(world);
				world.Do("tap " + World.Modals + "ARModeSelectModal(Clone)/btnPlane", "wait 1", "touch 540 960", "wait 1");
				Assert.Equal(-0.5f, Deck.transform.position.y, 3);
				UserDeckData deck = UserData.Instance.Userdeckdata.Single(d => d.deck_id == GameServer.StarterKit.DeckId);
				Assert.Equal(deck.card_map.Where(i => i > 0).Select(i => UserData.Instance.Usercarddata.Find(c => c.index == i).cardId),
					Deck.GetComponentsInChildren<CardImageUI>().Select(c => c.cardStatus.cardId));
				world.Do("tap " + Core + "/UpBtn", "wait 2", "tap " + Core + "/UpBtn");
				float raised = Deck.transform.position.y;
				Assert.True(raised > -0.5f);
				world.Do("wait 1");
				Assert.Equal(raised, Deck.transform.position.y);
				world.Do("tap " + Core + "/DownBtn", "wait 4", "tap " + Core + "/DownBtn");
				Assert.True(Deck.transform.position.y < raised);
				world.Do("call " + Core + " HelloARController.OnClickExpand");
				Assert.Equal(1.2f, Deck.transform.localScale.x, 3);
				world.Do("touch 540 960", "wait 1");
				Assert.Null(Deck);
			}
		}

		[Fact]
		public void TheDeckShrinksNoFurtherThanItsLeastSize()
		{
			using (var world = ARPlayer())
			{
				OpenARCore(world);
				world.Do("tap " + World.Modals + "ARModeSelectModal(Clone)/btnPlane", "wait 1", "touch 540 960", "wait 1");
				for (int i = 0; i < 6; i++)
				{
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
				StandIn.Device.GalleryPick = "/pictures/table.png";
				OpenARCore(world);
				world.Do("tap " + World.Modals + "ARModeSelectModal(Clone)/btnPlane", "wait 1", "touch 540 960", "wait 1", "tap " + Core + "/CaptchaBtn");
				world.RunUntil(() => World.Showing("共有しますか？"));
				world.Do("wait 1", "tap " + Yes, "wait 1");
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
				OpenARCore(world);
				world.Do("tap " + World.Modals + "ARModeSelectModal(Clone)/btnPlane", "wait 1", "tap " + Core + "/BackBtn");
				world.RunUntil(() => World.Showing("メインメニューに戻りますか？"));
				world.Do("wait 1", "tap " + Yes);
				world.RunUntil(() => SceneController.Instance.CurrentScene == SceneName.MAINPAGE);
				world.Do("wait 3");
				Assert.Equal(SceneName.MAINPAGE, SceneController.Instance.CurrentScene);
			}
		}

		[Fact]
		public void ARKitThroughItsLinkPlacesSizesAndLeavesTheDeck()
		{
			using (var world = ARPlayer())
			{
				UserData.Instance.SelectedDeckID = GameServer.StarterKit.DeckId;
				world.Do("call SceneController SceneController.JumpLink ARKIT");
				world.RunUntil(() => World.Showing("ARModeSelectModal(Clone)"));
				world.Do("wait 1", "tap " + World.Modals + "ARModeSelectModal(Clone)/btnPlane", "wait 1", "touch 540 960", "wait 1");
				Assert.Equal(new Vector3(0f, -0.5f, 1f), Deck.transform.position);
				Assert.Equal(10, Deck.GetComponentsInChildren<CardImageUI>().Length);
				world.Do("call " + Kit + " ARKitManager.OnClickExpand", "call " + Kit + " ARKitManager.OnClickUp");
				Assert.Equal(1.2f, Deck.transform.localScale.x, 3);
				world.Do("tap " + Kit + "/BackEditBtn");
				world.RunUntil(() => World.Showing("メインメニューに戻りますか？"));
				world.Do("wait 1", "tap " + Yes);
				world.RunUntil(() => SceneController.Instance.CurrentScene != SceneName.ARKIT);
			}
		}
	}
}
