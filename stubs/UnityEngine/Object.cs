// Stand-in for Unity's UnityEngine.Object: fake null after Destroy, names, Instantiate, Destroy, Find*.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;

		internal bool destroyed;
		internal bool destroyQueued;
		readonly int instanceId = ++nextId;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value ?? ""; }
		}

		/// <summary>
		/// Internal in this stub; Unity's GetInstanceID is public.
		/// </summary>
		internal int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)StandIn.Cloner.Instantiate(original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)StandIn.Cloner.Instantiate(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)StandIn.Cloner.Instantiate(original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T copy = (T)StandIn.Cloner.Instantiate(original, parent, true);
			Transform t = StandIn.Cloner.TransformOf(copy);
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return StandIn.Cloner.Instantiate(original, null, false);
		}

		public static void Destroy(Object obj)
		{
			StandIn.Engine.QueueDestroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			StandIn.Engine.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			StandIn.Engine.QueueDestroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			StandIn.Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// One scene only: nothing is unloaded.
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		/// <summary>
		/// Only components are searched, so asking for typeof(GameObject) gives an empty array in
		/// this stub, unlike Unity, which returns the active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return StandIn.Engine.LiveObjects()
				.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components)
				.Where(c => c != null && !c.destroyed && type.IsInstanceOfType(c))
				.Cast<Object>()
				.ToArray();
		}
	}
}
