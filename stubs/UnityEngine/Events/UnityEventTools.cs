// Stand-in for Unity's editor UnityEditor.Events.UnityEventTools: wires a call into an event as a scene or prefab file holds it.
using UnityEngine.Events;

namespace UnityEditor.Events
{
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
		{
			unityEvent.AddPersistent((UnityEngine.Object)call.Target, call.Method.Name, null);
		}

		public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument)
		{
			unityEvent.AddPersistent((UnityEngine.Object)call.Target, call.Method.Name, argument);
		}
	}
}
