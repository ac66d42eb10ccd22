// Stand-in for Unity's UnityEngine.UI.Button: a click on an active, enabled, interactable button invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent clicked = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return clicked; }
			set { clicked = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (TakesInput())
			{
				onClick.Invoke();
			}
		}
	}
}
