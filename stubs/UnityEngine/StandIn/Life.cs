// Stand-in for Unity's script life cycle: AddComponent, Awake/OnEnable/OnDisable/Start/Update/LateUpdate/OnDestroy found by reflection, as the player calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	/// <summary>
	/// Finds script messages by reflection, caching each lookup per type, and calls Start, Update
	/// and LateUpdate over Engine.behaviours in creation order; Reset is sent on every AddComponent
	/// at run time, which Unity does only in the editor.
	/// </summary>
	internal static class Life
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		static MethodInfo Message(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!messages.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				messages[type] = byName;
			}
			MethodInfo method;
			if (!byName.TryGetValue(name, out method))
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (method != null)
					{
						break;
					}
				}
				byName[name] = method;
			}
			return method;
		}

		// Calls a message if the script declares it; an exception is logged and the caller goes on.
		internal static object Send(MonoBehaviour mb, string name)
		{
			MethodInfo method = Message(mb.GetType(), name);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(mb, null);
			}
			catch (Exception e)
			{
				Engine.LogException(e);
				return null;
			}
		}

		internal static bool Declares(Type type, string name)
		{
			return Message(type, name) != null;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go == null || go.destroyed)
			{
				// For a destroyed GameObject Unity throws MissingReferenceException; this stub
				// throws NullReferenceException.
				throw new NullReferenceException("AddComponent on a destroyed GameObject");
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
			{
				Debug.LogError("AddComponent: cannot add a component of type " + type);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return go.transform;
			}
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only the first type named by each RequireComponent is added; Unity also adds the
				// second and third types the attribute can name.
				Type needed = require.m_Type0;
				if (needed != null && !go.components.Any(c => !c.destroyed && needed.IsInstanceOfType(c)))
				{
					AddComponent(go, needed);
				}
			}
			Component comp = (Component)Activator.CreateInstance(type, true);
			comp.owner = go;
			go.components.Add(comp);
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null)
			{
				Engine.behaviours.Add(mb);
			}
			Placeholders.Fill(comp);
			if (mb != null)
			{
				// The editor calls Reset when a script is added; it fills defaults such as its own Button.
				Send(mb, "Reset");
				if (go.activeInHierarchy)
				{
					Wake(mb);
				}
			}
			return comp;
		}

		// Registers a component made by Instantiate (no messages yet).
		internal static void Attach(GameObject go, Component comp)
		{
			comp.owner = go;
			go.components.Add(comp);
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null)
			{
				Engine.behaviours.Add(mb);
			}
		}

		// Awake once, then OnEnable if enabled, while the object is active.
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (!mb.destroyed && mb.enabled && !mb.enableCalled && mb.gameObject.activeInHierarchy)
			{
				mb.enableCalled = true;
				Send(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (mb.enableCalled)
			{
				mb.enableCalled = false;
				Send(mb, "OnDisable");
			}
		}

		// The object's activeInHierarchy changed: wake or put to sleep the scripts below it.
		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			foreach (GameObject o in Tree.Walk(go, true).ToList())
			{
				if (o.destroyed || o.activeInHierarchy != active)
				{
					continue;
				}
				foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList())
				{
					if (mb.destroyed || o.activeInHierarchy != active)
					{
						continue;
					}
					if (active)
					{
						Wake(mb);
					}
					else
					{
						Sleep(mb);
						Scheduler.StopAll(mb);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.enabled)
			{
				Wake(mb);
			}
			else
			{
				Sleep(mb);
			}
		}

		// Start for every script that is awake, enabled and active and has not started; an IEnumerator Start runs as a coroutine.
		internal static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in Engine.behaviours.ToList())
				{
					if (mb.startCalled || mb.destroyed || !mb.awoken || !mb.isActiveAndEnabled)
					{
						continue;
					}
					mb.startCalled = true;
					any = true;
					IEnumerator routine = Send(mb, "Start") as IEnumerator;
					if (routine != null && !mb.destroyed)
					{
						mb.StartCoroutine(routine);
					}
				}
			}
		}

		internal static void RunMessage(string name)
		{
			foreach (MonoBehaviour mb in Engine.behaviours.ToList())
			{
				if (mb.startCalled && !mb.destroyed && mb.isActiveAndEnabled && Declares(mb.GetType(), name))
				{
					Send(mb, name);
				}
			}
		}

		internal static void ApplicationQuit()
		{
			foreach (MonoBehaviour mb in Engine.behaviours.ToList())
			{
				if (!mb.destroyed && mb.awoken)
				{
					Send(mb, "OnApplicationQuit");
				}
			}
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			if (go.activeInHierarchy)
			{
				foreach (GameObject o in Tree.Walk(go, false).ToList())
				{
					foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList())
					{
						if (!mb.destroyed)
						{
							Sleep(mb);
						}
					}
				}
			}
			List<GameObject> all = Tree.Walk(go, true).ToList();
			foreach (GameObject o in all)
			{
				foreach (Component c in o.components.ToList())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed)
					{
						Scheduler.StopAll(mb);
						if (mb.awoken)
						{
							Send(mb, "OnDestroy");
						}
						Engine.behaviours.Remove(mb);
					}
					c.destroyed = true;
				}
			}
			Transform parent = go.transform.parent;
			if (parent != null)
			{
				parent.children.Remove(go.transform);
			}
			go.transform.parentTransform = null;
			foreach (GameObject o in all)
			{
				o.destroyed = true;
				Engine.Forget(o);
			}
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			if (c is Transform)
			{
				Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Sleep(mb);
				Scheduler.StopAll(mb);
				if (mb.awoken)
				{
					Send(mb, "OnDestroy");
				}
				Engine.behaviours.Remove(mb);
			}
			c.destroyed = true;
			if (c.owner != null)
			{
				c.owner.components.Remove(c);
			}
		}
	}

	internal static class Tree
	{
		// The object and everything below it, parents before children; inactive branches only when asked.
		internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
		{
			if (go == null || go.destroyed || (!includeInactive && !go.activeSelf))
			{
				yield break;
			}
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
			{
				foreach (GameObject o in Walk(child.gameObject, includeInactive))
				{
					yield return o;
				}
			}
		}
	}
}
