using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	/// <summary>What the main scene file would hold: the manager objects and SceneController's scene prefabs.</summary>
	public static partial class MainScene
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
			"EffectController", "PerticleEffectController", "ItemDataManager", "ZalrovelPurchaseManager", "Receiver", "SocketManager",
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
				SetTemplate(controller, ScenePrefabs[i, 0], root == null ? new Type[0] : new[] { root });
			}

			// The footer prefab holds its six buttons with their images and titles; the header prefab its Header.
			FillLists(Prefab(controller, "footerPrefab").AddComponent<FooterVer2>(), (int)FooterVer2.ButtonType.EnumEnd);
			GameObject header = Prefab(controller, "headerPrefab");
			header.AddComponent<Header>();
			header.tag = "Header";
			BuildMenu(controller);
			// The tutorial's line and step-row prefabs are objects of its scene: a text under the opening, a row under the root.
			var tutorial = Prefab(controller, "TutorialScene").GetComponent<TutorialMain>();
			SetChild(tutorial, "textPrefab", Prefab(tutorial, "opening").transform, typeof(UnityEngine.UI.Text));
			SetChild(tutorial, "selectPrefab", tutorial.transform, typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(TutorialSelect)).SetActive(false);
			BuildQuest(controller);

			ShapeLoginBonus(controller);
			ShapeMainPage(controller);
			ShapeHeader(controller);
			BuildArcade(controller);
			foreach (string name in Managers)
			{
				Type type = Game.GetType(name);
				if (type != null)
				{
					new GameObject(type.Name).AddComponent(type);
				}
			}
			ShapeBattle(controller);
			ShapeArcadeBattle(controller);
			ShapeAdventurer(controller);
			// The dialogs' prefabs: ModalWindow's own (BG, Base, title, message, buttons) and the login modals.
			var modals = (ModalWindow)UnityEngine.Object.FindObjectOfType(typeof(ModalWindow));
			foreach (string name in new[] { "modal1ButtonPrefab", "modal2ButtonPrefab", "modalOnetimePrefab" })
			{
				Transform window = Dialog(Prefab(modals, name), "BG", "Base");
				Child(window, "Title").AddComponent<UnityEngine.UI.Text>();
				Child(window, "Message").AddComponent<UnityEngine.UI.Text>();
				Child(Button(Child(window, "Right")).transform, "Label").AddComponent<UnityEngine.UI.Text>();
				Child(Button(Child(window, "Left")).transform, "Label").AddComponent<UnityEngine.UI.Text>();
			}
			LoginSystem login = Prefab(controller, "LoginScene").GetComponent<LoginSceneController>().loginSystem;
			foreach (FieldInfo field in typeof(LoginSystem).GetFields(Private).Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("Modal")))
			{
				Dialog(SetTemplate(login, field.Name), "Modal BG", "Modal Main");
			}
			Dialog(Prefab(login, "downloadManagerPrefab"), "Img Popup BG", "Popup Main");
			BuildCardCollection(controller);
			BuildDecks(controller);
			ShapeAR(controller);
			ShapeChallenge(controller);

			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			new GameObject("EffectCanvas");
			var effects = UnityEngine.Object.FindObjectOfType(typeof(PerticleEffectController));
			typeof(PerticleEffectController).GetField("EffectPrefab", Private)
				.SetValue(effects, Effects.Select(name => StandIn.Engine.Template(name, typeof(ParticleSystem))).ToArray());
			BuildGacha(controller);
			BuildShop(controller);
			ShapeLeftovers(controller);
			foreach (NumberUI number in StandIn.Engine.RootObjects.SelectMany(o => o.GetComponentsInChildren<NumberUI>(true)))
			{
				Digits(number);
			}
			holder.SetActive(true);
		}

		// A number drawn by NumberUI, as its prefab held it: four digit places, and each sprite list's digits 0-9, minus and plus.
		static void Digits(NumberUI number)
		{
			Set(number, "_digits", 4);
			foreach (FieldInfo field in typeof(NumberUI).GetFields(Private).Where(f => f.FieldType == typeof(System.Collections.Generic.List<Sprite>)))
			{
				((System.Collections.Generic.List<Sprite>)field.GetValue(number)).AddRange("0123456789-+".Select(digit => Resources.Load<Sprite>("image/" + field.Name + digit)));
			}
		}

		const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

		// The prefab object a component's private field holds.
		static GameObject Prefab(object owner, string field)
		{
			return (GameObject)owner.GetType().GetField(field, Private).GetValue(owner);
		}

		// Puts a prefab template with these components in place of the placeholder child the field was filled with.
		static GameObject SetTemplate(object owner, string field, params Type[] components)
		{
			return Replace(owner, field, StandIn.Engine.Template(field, components));
		}

		// Puts a scene object under the parent, with these components, in place of the template the field was filled with.
		static GameObject SetChild(object owner, string field, Transform parent, params Type[] components)
		{
			GameObject child = Child(parent, field);
			foreach (Type type in components)
			{
				child.AddComponent(type);
			}
			return Replace(owner, field, child);
		}

		// Destroys the object the field holds and sets the replacement (or its component of the field's type) in its place.
		static GameObject Replace(object owner, string field, GameObject replacement)
		{
			FieldInfo info = owner.GetType().GetField(field, Private);
			object held = info.GetValue(owner);
			UnityEngine.Object.DestroyImmediate(held is Component ? ((Component)held).gameObject : (GameObject)held);
			info.SetValue(owner, info.FieldType == typeof(GameObject) ? (object)replacement : replacement.GetComponent(info.FieldType));
			return replacement;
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

		// Fills the component's empty serialized lists of scene objects with `count` placeholders each, as the prefab held them.
		static void FillLists(Component component, int count)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var list = field.GetValue(component) as System.Collections.IList;
				Type element = field.FieldType.IsGenericType ? field.FieldType.GetGenericArguments()[0] : null;
				if (list == null || list.Count > 0 || element == null || !typeof(UnityEngine.Object).IsAssignableFrom(element)
					|| !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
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
