// Stand-in helper (no Unity counterpart): a tap or a drag on a UI object, sent the way Unity's event system sends pointer down, up, click and the drag events; a finger on the screen or a key, held for one frame.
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
			GameObject target = Target<IPointerClickHandler>(go);
			if (target == null)
			{
				return false;
			}
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.position = ScreenPoint(go);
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

		// A drag from one object to another: pointer down and begin-drag at the first, drag to the second, then pointer
		// up and end-drag there, in the order Unity's input module sends them; no click follows. Each event goes to the
		// object or its nearest parent handling it. The pointer's screen position is the object's place on the screen
		// (its position from the screen's centre). False when nothing took the drag.
		public static bool Drag(GameObject from, GameObject to)
		{
			if (from == null || to == null || !from.activeInHierarchy || EventSystem.InputBlocked || !ReachesRaycast(from))
			{
				return false;
			}
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.position = ScreenPoint(from);
			data.pressPosition = data.position;
			GameObject pressed = Target<IPointerDownHandler>(from);
			GameObject dragged = Target<IDragHandler>(from);
			Send<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
			Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
			data.position = ScreenPoint(to);
			Send<IDragHandler>(dragged, h => h.OnDrag(data));
			Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
			Send<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
			return dragged != null;
		}

		static Vector2 ScreenPoint(GameObject go)
		{
			Vector3 p = go.transform.position;
			return new Vector2(p.x + Screen.width / 2f, p.y + Screen.height / 2f);
		}

		// The object itself or its nearest parent with an enabled handler of T; null if none.
		static GameObject Target<T>(GameObject go) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		static void Send<T>(GameObject target, Action<T> call) where T : class
		{
			if (target != null)
			{
				foreach (T h in Handlers<T>(target))
				{
					Send(h, () => call(h));
				}
			}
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
