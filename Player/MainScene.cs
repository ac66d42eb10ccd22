using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	/// <summary>What the main scene file would hold: the manager objects and SceneController's scene prefabs.</summary>
	public static class MainScene
	{
		// SceneController field -> the root component of that scene's prefab
		static readonly string[,] ScenePrefabs =
		{
			{ "LogoScene", "LogoSceneController" },
			{ "LoginScene", "LoginSceneController" },
			{ "TitleScene", "TitleSceneController" },
			{ "MainPageScene", "MainPage" },
			{ "QuestScene", "QuestMainController" },
			{ "ArcadeScene", "ArenaSceneManager" },
			{ "BattleScene", "BattleMain" },
			{ "DeckEditScene", "DeckEditMain" },
			{ "CardManagementScene", "CardCollectionSceneManager" },
			{ "StoryPlayBackScene", "StoryMain" },
			{ "GachaScene", "GachaManagerVer3" },
			{ "MenuScene", "MenuSceneManager2" },
			{ "LoginBonus", "LoginBonusSceneManager" },
			{ "TutorialScene", "TutorialMain" },
			{ "ArKitScene", "ARKitManager" },
			{ "ArCoreScene", "GoogleARCore.HelloAR.HelloARController" },
			{ "ChallengeScene", "ChallengeSceneManager" },
			{ "AdventurerScene", "AdventurerSceneManager" },
			{ "ShopScene", "ShopSceneManagerVer2" },
			{ "TradeScene", "TradeSceneManager" },
		};

		static readonly string[] Managers =
		{
			"GameManager", "PrideTor.NetworkManager", "SoundManager", "ModalWindow", "AssetBundleManager",
			"EffectController", "PerticleEffectController", "ItemDataManager", "ZalrovelPurchaseManager", "Receiver",
		};

		static readonly Assembly Game = typeof(SceneController).Assembly;

		public static void Build()
		{
			StandIn.Engine.Reset();
			StandIn.Engine.RegisterResource("UserData", StandIn.Engine.Template("UserData", typeof(UserData)));

			// The scene prefabs are set before SceneController wakes, as the scene file holds them.
			var holder = new GameObject("SceneController");
			holder.SetActive(false);
			var controller = holder.AddComponent<SceneController>();
			for (int i = 0; i < ScenePrefabs.GetLength(0); i++)
			{
				Type root = Game.GetType(ScenePrefabs[i, 1]);
				GameObject template = root == null ? StandIn.Engine.Template(ScenePrefabs[i, 0]) : StandIn.Engine.Template(ScenePrefabs[i, 0], root);
				FieldInfo field = typeof(SceneController).GetField(ScenePrefabs[i, 0], BindingFlags.Instance | BindingFlags.NonPublic);
				UnityEngine.Object.DestroyImmediate((GameObject)field.GetValue(controller));
				field.SetValue(controller, template);
			}

			foreach (string name in Managers)
			{
				Type type = Game.GetType(name);
				if (type != null)
				{
					new GameObject(type.Name).AddComponent(type);
				}
			}
			holder.SetActive(true);
		}
	}
}
