// Stand-in for Unity's UnityEngine.EventSystems.AbstractEventData, BaseEventData and PointerEventData: the data a pointer event carries.
namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		// Screen position of the pointer now, and where it went down.
		public Vector2 position { get; set; }

		public Vector2 pressPosition { get; set; }

		public int clickCount { get; set; }

		// Null: the canvases are screen-space overlays.
		public Camera pressEventCamera { get; set; }
	}
}
