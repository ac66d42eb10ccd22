// Stand-in for Unity's UnityEngine.GameObject: an object of the scene tree holding components, with activation and look-ups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		// Made by the engine in place of a scene or prefab object: answers GetComponent<T>() by adding a T.
		internal bool isPlaceholder;
		// An inactive prefab template: Instantiate makes an active copy.
		internal bool isTemplate;
		string objectTag = "Untagged";
		readonly RectTransform rect;

		/// <summary>
		/// Internal here, where Unity's parameterless GameObject constructor is public.
		/// </summary>
		internal GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			rect = new RectTransform();
			rect.owner = this;
			components.Add(rect);
			StandIn.Engine.Register(this);
		}

		internal GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return rect; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return selfActive; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !selfActive)
				{
					return false;
				}
				Transform parent = rect.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public string tag
		{
			get { return objectTag; }
			set { objectTag = value ?? "Untagged"; }
		}

		public int layer { get; set; }

		/// <summary>
		/// Internal here, though public in Unity.
		/// </summary>
		internal bool CompareTag(string tag)
		{
			return objectTag == tag;
		}

		public void SetActive(bool value)
		{
			// A destroyed object ignores SetActive here; in Unity the call on a destroyed object
			// throws.
			if (destroyed || selfActive == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			selfActive = value;
			bool after = activeInHierarchy;
			if (before != after)
			{
				StandIn.Life.HierarchyActiveChanged(this, after);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return StandIn.Life.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			// A placeholder answers a missing type by adding one; Unity's GetComponent never adds
			// a component and gives null.
			if (isPlaceholder && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
			{
				return AddComponent(type);
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return default(T);
			}
			foreach (GameObject go in StandIn.Tree.Walk(this, includeInactive))
			{
				foreach (Component c in go.components)
				{
					if (!c.destroyed && c is T)
					{
						return (T)(object)c;
					}
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return new T[0];
			}
			return StandIn.Tree.Walk(this, includeInactive)
				.SelectMany(go => go.components)
				.Where(c => !c.destroyed)
				.OfType<T>()
				.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = rect; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in t.gameObject.components)
				{
					if (!c.destroyed && c is T)
					{
						return (T)(object)c;
					}
				}
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (name.Contains('/'))
			{
				bool rooted = name.StartsWith("/");
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in StandIn.Engine.LiveObjects())
				{
					if (go.name != parts[0] || !go.activeInHierarchy || (rooted && go.transform.parent != null))
					{
						continue;
					}
					Transform found = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
					if (found != null && found.gameObject.activeInHierarchy)
					{
						return found.gameObject;
					}
				}
				return null;
			}
			return StandIn.Engine.LiveObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return StandIn.Engine.LiveObjects().Where(go => go.objectTag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
