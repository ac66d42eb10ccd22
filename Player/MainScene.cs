using System;
using System.Linq;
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

		// The particle prefabs PerticleEffectController plays by name
		static readonly string[] Effects = { "TitleEffect", "title_anim", "BluePageEffect" };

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

			// The footer prefab holds its six buttons with their images and titles; the header prefab its Header.
			GameObject footer = (GameObject)typeof(SceneController).GetField("footerPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
			FillLists(footer.AddComponent<FooterVer2>(), (int)FooterVer2.ButtonType.EnumEnd);
			GameObject header = (GameObject)typeof(SceneController).GetField("headerPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
			header.AddComponent<Header>();

			foreach (string name in Managers)
			{
				Type type = Game.GetType(name);
				if (type != null)
				{
					new GameObject(type.Name).AddComponent(type);
				}
			}
			// The dialogs' prefabs: ModalWindow's own (BG, Base, title, message, buttons) and the login modals.
			var modals = (ModalWindow)UnityEngine.Object.FindObjectOfType(typeof(ModalWindow));
			foreach (string name in new[] { "modal1ButtonPrefab", "modal2ButtonPrefab", "modalOnetimePrefab" })
			{
				GameObject modal = (GameObject)typeof(ModalWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(modals);
				Transform window = Dialog(modal, "BG", "Base");
				Child(window, "Title").AddComponent<UnityEngine.UI.Text>();
				Child(window, "Message").AddComponent<UnityEngine.UI.Text>();
				Child(Button(Child(window, "Right")).transform, "Label").AddComponent<UnityEngine.UI.Text>();
				Child(Button(Child(window, "Left")).transform, "Label").AddComponent<UnityEngine.UI.Text>();
			}
			LoginSystem login = ((GameObject)typeof(SceneController).GetField("LoginScene", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller))
				.GetComponent<LoginSceneController>().loginSystem;
			foreach (FieldInfo field in typeof(LoginSystem).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("Modal")))
			{
				UnityEngine.Object.DestroyImmediate((GameObject)field.GetValue(login));
				GameObject modal = StandIn.Engine.Template(field.Name);
				Dialog(modal, "Modal BG", "Modal Main");
				field.SetValue(login, modal);
			}
			Dialog((GameObject)typeof(LoginSystem).GetField("downloadManagerPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(login), "Img Popup BG", "Popup Main");

			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			new GameObject("EffectCanvas");
			var effects = UnityEngine.Object.FindObjectOfType(typeof(PerticleEffectController));
			typeof(PerticleEffectController).GetField("EffectPrefab", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(effects, Effects.Select(name => StandIn.Engine.Template(name, typeof(ParticleSystem))).ToArray());
			holder.SetActive(true);
		}

		static GameObject Child(Transform parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			return go;
		}

		static GameObject Button(GameObject go)
		{
			go.AddComponent<UnityEngine.UI.Image>();
			go.AddComponent<UnityEngine.UI.Button>();
			return go;
		}

		// A dialog prefab: a background that closes it when tapped, and the window.
		static Transform Dialog(GameObject prefab, string background, string window)
		{
			Button(Child(prefab.transform, background));
			return Child(prefab.transform, window).transform;
		}

		// Fills the component's empty lists of scene objects with `count` placeholders each, as the prefab held them.
		static void FillLists(Component component, int count)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var list = field.GetValue(component) as System.Collections.IList;
				Type element = field.FieldType.IsGenericType ? field.FieldType.GetGenericArguments()[0] : null;
				if (list == null || list.Count > 0 || element == null || !typeof(UnityEngine.Object).IsAssignableFrom(element))
				{
					continue;
				}
				for (int i = 0; i < count; i++)
				{
					string name = field.Name + i;
					if (element == typeof(Sprite))
					{
						list.Add(Resources.Load<Sprite>("image/" + name));
						continue;
					}
					var go = new GameObject(name);
					go.transform.SetParent(component.transform, false);
					if (element == typeof(UnityEngine.UI.Button))
					{
						go.AddComponent<UnityEngine.UI.Image>();
					}
					list.Add(element == typeof(GameObject) ? (object)go : go.AddComponent(element));
				}
			}
		}
	}
}
