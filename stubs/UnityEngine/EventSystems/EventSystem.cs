// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current event system (the last one enabled); while none is enabled, taps reach nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
		static readonly List<EventSystem> allSystems = new List<EventSystem>();

		public static EventSystem current
		{
			get
			{
				enabledSystems.RemoveAll(s => s == null);
				return enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;
			}
		}

		// True when the scene has an event system but none is enabled (input switched off), as a tap then reaches nothing.
		internal static bool InputBlocked
		{
			get
			{
				allSystems.RemoveAll(s => s == null);
				return allSystems.Count > 0 && current == null;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if (!allSystems.Contains(this))
			{
				allSystems.Add(this);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			enabledSystems.Remove(this);
			enabledSystems.Add(this);
		}

		protected override void OnDisable()
		{
			enabledSystems.Remove(this);
			base.OnDisable();
		}

		// No pointer hovers the stand-in's screen.
		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}

		public void UpdateModules()
		{
		}
	}
}
