// Stand-in for Unity's Instantiate: copies an object tree with its components and field values, re-pointing references inside the tree to the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	/// <summary>
	/// Copies a GameObject tree, or a single non-GameObject asset, by first creating every object
	/// and component and then copying field values, with references inside the tree pointed at
	/// their copies; unlike Unity, which copies only serialized fields, private fields without
	/// [SerializeField] are copied too.
	/// </summary>
	internal static class Cloner
	{
		internal static Transform TransformOf(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				return go.transform;
			}
			Component c = obj as Component;
			return c == null ? null : c.transform;
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			Component sourceComponent = original as Component;
			if (source == null && sourceComponent == null)
			{
				return CloneAsset(original);
			}
			if (source == null)
			{
				source = sourceComponent.gameObject;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> sources = Tree.Walk(source, true).ToList();
			foreach (GameObject src in sources)
			{
				GameObject copy = new GameObject(src.name);
				copy.selfActive = src.selfActive;
				copy.isPlaceholder = src.isPlaceholder;
				copy.tag = src.tag;
				copy.layer = src.layer;
				map[src] = copy;
				map[src.transform] = copy.transform;
				RectTransform from = (RectTransform)src.transform;
				RectTransform to = (RectTransform)copy.transform;
				to.localPosition = from.localPosition;
				to.localRotation = from.localRotation;
				to.localScale = from.localScale;
				to.sizeDelta = from.sizeDelta;
				if (src != source)
				{
					Transform p = (Transform)map[src.transform.parent];
					to.parentTransform = p;
					p.children.Add(to);
				}
				foreach (Component c in src.components)
				{
					if (c is Transform || c.destroyed)
					{
						continue;
					}
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					Behaviour b = c as Behaviour;
					if (b != null)
					{
						((Behaviour)cc).SetEnabledQuiet(b.enabled);
					}
					Life.Attach(copy, cc);
					map[c] = cc;
				}
			}
			Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, typeof(Component), map, visited, 0);
				}
			}

			GameObject root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			// Copying a template gives an active root even though the template itself is inactive,
			// whereas Unity gives an inactive copy of an inactive original.
			if (source.isTemplate)
			{
				root.selfActive = true;
			}
			Transform rt = root.transform;
			if (parent != null)
			{
				rt.parentTransform = parent;
				parent.children.Add(rt);
				if (worldPositionStays)
				{
					rt.position = source.transform.position;
					rt.rotation = source.transform.rotation;
				}
			}
			else
			{
				rt.localPosition = source.transform.position;
				rt.localRotation = source.transform.rotation;
			}
			if (root.activeInHierarchy)
			{
				Life.HierarchyActiveChanged(root, true);
			}
			return map[original];
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			map[original] = copy;
			CopyFields(original, copy, typeof(Object), map, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Copies the fields declared below 'stop' (the engine's own base classes keep their state).
		static void CopyFields(object from, object to, Type stop, Dictionary<Object, Object> map, Dictionary<object, object> visited, int nesting)
		{
			for (Type t = from.GetType(); t != null && t != stop && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
#pragma warning disable SYSLIB0050
					// Unity copies no [NonSerialized] field and no delegate: the copy keeps its own initial value.
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType))
#pragma warning restore SYSLIB0050
					{
						continue;
					}
					object value = f.GetValue(from);
					bool copied;
					object result = CopyValue(value, map, visited, nesting, out copied);
					if (copied)
					{
						f.SetValue(to, result);
					}
				}
			}
		}

		// The copy of one value; 'copied' is false where Unity would not copy it (the new object keeps its own initial value).
		static object CopyValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> visited, int nesting, out bool copied)
		{
			copied = true;
			if (value == null)
			{
				return null;
			}
			Object obj = value as Object;
			if (obj != null || value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
			{
				return value;
			}
			if (value is Delegate)
			{
				copied = false;
				return null;
			}
			if (type.IsValueType)
			{
				return value;
			}
			object done;
			if (visited.TryGetValue(value, out done))
			{
				return done;
			}
			if (nesting > 8)
			{
				copied = false;
				return null;
			}
			Array array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				visited[value] = copy;
				for (int i = 0; i < array.Length; i++)
				{
					bool ok;
					object item = CopyValue(array.GetValue(i), map, visited, nesting + 1, out ok);
					if (ok)
					{
						copy.SetValue(item, i);
					}
				}
				return copy;
			}
			if (Placeholders.IsList(type))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				visited[value] = copy;
				foreach (object element in (IList)value)
				{
					bool ok;
					object item = CopyValue(element, map, visited, nesting + 1, out ok);
					if (ok)
					{
						copy.Add(item);
					}
				}
				return copy;
			}
			if (Placeholders.IsSerializableClass(type))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: RuntimeHelpers.GetUninitializedObject(type);
				visited[value] = copy;
				CopyFields(value, copy, typeof(object), map, visited, nesting + 1);
				return copy;
			}
			copied = false;
			return null;
		}
	}
}
