// Stand-in for Unity's UnityEngine.UI.Slider and Scrollbar: a value kept within its range; the slider raises onValueChanged when the value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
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
