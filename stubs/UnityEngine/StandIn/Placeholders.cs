// Stand-in for what scenes and prefabs would hold: blank placeholders for a script's serialized fields, filled when the script is added.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	/// <summary>
	/// Fill walks a component's serialized fields and sets each null one through MakeValue. A field
	/// can get an empty string, array or list, a child GameObject holding the asked component, a
	/// blank asset, or a new serializable object filled the same way. A field whose name contains
	/// "prefab" gets an inactive template object instead of a child. The shared depth counter and
	/// the chain of types being filled stop the recursion, so deep or self-referencing fields stay
	/// null.
	/// </summary>
	internal static class Placeholders
	{
		const int MaxDepth = 3;
		static int depth;
		static readonly List<Type> chain = new List<Type>();

		// Public or [SerializeField] instance fields, own and inherited, as Unity serializes them.
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
#pragma warning disable SYSLIB0050
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
#pragma warning restore SYSLIB0050
					{
						continue;
					}
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
					{
						yield return f;
					}
				}
			}
		}

		static bool IsPrefabName(string name)
		{
			return name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		internal static bool IsSerializableClass(Type type)
		{
			if (type.IsValueType || type.IsAbstract || type.IsInterface || type.IsArray || type == typeof(string)
				|| typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type) || type.ContainsGenericParameters)
			{
				return false;
			}
			string ns = type.Namespace ?? "";
			if (ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft."))
			{
				return false;
			}
			if (type.Assembly == typeof(Engine).Assembly)
			{
				return ns.StartsWith("UnityEngine");
			}
#pragma warning disable SYSLIB0050
			return (type.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
		}

		internal static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		// Fills the component's empty serialized fields as a scene would have held them.
		internal static void Fill(Component comp)
		{
			if (depth > MaxDepth || comp is Transform)
			{
				return;
			}
			chain.Add(comp.GetType());
			try
			{
				FillObject(comp, comp, 0, comp.GetType().Assembly == typeof(Engine).Assembly);
			}
			finally
			{
				chain.RemoveAt(chain.Count - 1);
			}
		}

		// The engine's own components (UI and the like) get no made-up art: their sprite or material stays empty.
		static void FillObject(object target, Component owner, int nesting, bool engineOwned)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()).ToList())
			{
				if (f.GetValue(target) != null)
				{
					continue;
				}
				object value = null;
				try
				{
					value = MakeValue(f.FieldType, f.Name, owner, nesting, engineOwned);
				}
				catch (Exception e)
				{
					Engine.LogException(e);
				}
				if (value != null)
				{
					f.SetValue(target, value);
				}
			}
		}

		static object MakeValue(Type type, string name, Component owner, int nesting, bool engineOwned)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (IsList(type))
			{
				return Activator.CreateInstance(type);
			}
			if (type == typeof(GameObject))
			{
				return MakeObject(name, null, owner);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type.ContainsGenericParameters)
				{
					return null;
				}
				GameObject go = MakeObject(name, typeof(Transform).IsAssignableFrom(type) ? null : type, owner);
				return go == null ? null : go.GetComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return engineOwned ? null : BlankAsset(type, name);
			}
			// Nested serializable classes are made only two levels deep here, whereas Unity
			// serializes such classes down to ten levels.
			if (IsSerializableClass(type) && nesting < 2 && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object nested = Activator.CreateInstance(type, true);
				FillObject(nested, owner, nesting + 1, engineOwned);
				return nested;
			}
			return null;
		}

		// A child object named after the field (or an inactive template for a prefab field) holding the component.
		static GameObject MakeObject(string name, Type component, Component owner)
		{
			if (depth >= MaxDepth || (component != null && chain.Contains(component)))
			{
				return null;
			}
			depth++;
			try
			{
				if (IsPrefabName(name))
				{
					return MakeTemplate(name, component == null ? new Type[0] : new[] { component });
				}
				GameObject go = new GameObject(name);
				go.isPlaceholder = true;
				go.transform.SetParent(owner.transform, false);
				if (component != null)
				{
					go.AddComponent(component);
				}
				return go;
			}
			finally
			{
				depth--;
			}
		}

		internal static GameObject MakeTemplate(string name, Type[] components)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.isTemplate = true;
			go.isPlaceholder = true;
			foreach (Type type in components)
			{
				go.AddComponent(type);
			}
			return go;
		}

		// A blank asset of the asked type, named as given (Sprite, Texture, AudioClip, Material...).
		internal static Object BlankAsset(Type type, string name)
		{
			if (type == typeof(Texture))
			{
				type = typeof(Texture2D);
			}
			if (type != typeof(Sprite) && type != typeof(Texture2D) && type != typeof(AudioClip) && type != typeof(Material) && type != typeof(Shader)
				&& type.Assembly == typeof(Engine).Assembly && type.Namespace == "UnityEngine")
			{
				// Other engine asset types (TextAsset, AssetBundle...) are not made up.
				return null;
			}
			if (type.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(type) || typeof(TextAsset).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				return null;
			}
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
	}
}
