// Stand-in helper (no Unity counterpart): a tap on a UI object, sent the way Unity's event system sends pointer down, up and click; a finger on the screen or a key, held for one frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace StandIn
{
	public static class Pointer
	{
		// Taps go (object or its nearest parent holding an enabled IPointerClickHandler): pointer down, up, then click,
		// to every enabled component of that object implementing each interface. False when nothing took the click:
		// no handler, the object inactive, input switched off (an event system exists but none is enabled),
		// a CanvasGroup above with blocksRaycasts off, or the nearest GraphicRaycaster disabled.
		public static bool Click(GameObject go)
		{
			if (go == null || !go.activeInHierarchy || EventSystem.InputBlocked || !ReachesRaycast(go))
			{
				return false;
			}
			GameObject target = null;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (Handlers<IPointerClickHandler>(t.gameObject).Count > 0)
				{
					target = t.gameObject;
					break;
				}
			}
			if (target == null)
			{
				return false;
			}
			Vector3 p = go.transform.position;
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.position = new Vector2(p.x, p.y);
			data.pressPosition = data.position;
			data.clickCount = 1;
			foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(target))
			{
				Send(h, () => h.OnPointerDown(data));
			}
			foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(target))
			{
				Send(h, () => h.OnPointerUp(data));
			}
			bool handled = false;
			foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(target))
			{
				handled = true;
				Send(h, () => h.OnPointerClick(data));
			}
			return handled;
		}

		// Components of this object implementing T that would receive events: behaviours must be enabled.
		static List<T> Handlers<T>(GameObject go) where T : class
		{
			List<T> found = new List<T>();
			foreach (Component c in go.GetComponents<Component>())
			{
				T h = c as T;
				Behaviour b = c as Behaviour;
				if (h != null && (b == null || b.isActiveAndEnabled))
				{
					found.Add(h);
				}
			}
			return found;
		}

		// A handler disabled or destroyed by an earlier one is skipped; an exception is logged and the tap goes on, as in Unity.
		static void Send(object handler, Action call)
		{
			Behaviour b = handler as Behaviour;
			if (b != null && !b.isActiveAndEnabled)
			{
				return;
			}
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static bool ReachesRaycast(GameObject go)
		{
			bool raycasterSeen = false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.blocksRaycasts)
					{
						return false;
					}
				}
				if (!raycasterSeen)
				{
					BaseRaycaster[] raycasters = t.gameObject.GetComponents<BaseRaycaster>();
					if (raycasters.Length > 0)
					{
						raycasterSeen = true;
						if (!Array.Exists(raycasters, r => r.enabled))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		// A finger on the screen, on no UI object, at these pixels for one frame: Input's first touch,
		// just begun, and mouse button 0.
		public static void Touch(float x, float y)
		{
			Input.fingers = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Began } };
			try
			{
				Engine.Frame();
			}
			finally
			{
				Input.fingers = new Touch[0];
			}
		}

		// A key held for one frame.
		public static void Key(KeyCode key)
		{
			Input.keyDown = key;
			try
			{
				Engine.Frame();
			}
			finally
			{
				Input.keyDown = KeyCode.None;
			}
		}
	}
}
