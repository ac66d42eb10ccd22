// Stand-in for Unity's UnityEngine.UI.Slider and Scrollbar: a value kept within its range; the slider raises onValueChanged when the value changes,
// and a press or a drag on it moves the value to the pointer's place across its width.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable, IPointerDownHandler, IDragHandler
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		float minValue = 0f;
		float maxValue = 1f;
		float current;
		SliderEvent changed = new SliderEvent();

		public float value
		{
			get { return current; }
			set
			{
				float next = Mathf.Clamp(value, minValue, maxValue);
				if (current == next)
				{
					return;
				}
				current = next;
				onValueChanged.Invoke(current);
			}
		}

		public SliderEvent onValueChanged
		{
			get { return changed; }
			set { changed = value; }
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			OnDrag(eventData);
		}

		// The left end is the minimum, the right end the maximum; a slider of no width takes its middle.
		public void OnDrag(PointerEventData eventData)
		{
			float width = ((RectTransform)transform).sizeDelta.x;
			float x = eventData.position.x - Screen.width / 2f - transform.position.x;
			value = Mathf.Lerp(minValue, maxValue, width > 0f ? x / width + 0.5f : 0.5f);
		}
	}

	public class Scrollbar : Selectable
	{
		float current;

		public float value
		{
			get { return current; }
			set { current = Mathf.Clamp01(value); }
		}
	}
}
