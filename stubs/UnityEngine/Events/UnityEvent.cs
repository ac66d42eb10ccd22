// Stand-in for Unity's UnityEngine.Events.UnityEvent family and UnityAction delegates: the calls a scene or prefab wired (a method
// by name, with no argument or a string one), then the runtime listeners in the order added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not serialized: a copy made by Instantiate starts without them.
		[NonSerialized]
		List<Delegate> calls;

		internal void Add(Delegate call)
		{
			if (call == null)
			{
				return;
			}
			if (calls == null)
			{
				calls = new List<Delegate>();
			}
			calls.Add(call);
		}

		// The calls wired in the editor are serialized: a copy made by Instantiate keeps them, pointed at the copy's objects.
		[Serializable]
		sealed class PersistentCall
		{
			public Object target;
			public string method;
			public string argument;
		}

		List<PersistentCall> persistentCalls = new List<PersistentCall>();

		internal void AddPersistent(Object target, string method, string argument)
		{
			persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });
		}

		internal void InvokePersistent()
		{
			foreach (PersistentCall call in persistentCalls)
			{
				call.target.GetType().GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public, null, call.argument == null ? Type.EmptyTypes : new[] { typeof(string) }, null)
					.Invoke(call.target, call.argument == null ? null : new object[] { call.argument });
			}
		}

		// A copy, so listeners added or removed while invoking take effect on the next Invoke.
		internal Delegate[] Calls()
		{
			return calls == null ? new Delegate[0] : calls.FindAll(c => c != null).ToArray();
		}

		public void RemoveAllListeners()
		{
			if (calls != null)
			{
				calls.Clear();
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void Invoke()
		{
			InvokePersistent();
			foreach (Delegate call in Calls())
			{
				((UnityAction)call)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call)
		{
			Add(call);
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction<T0, T1>)call)(arg0, arg1);
			}
		}
	}
}
