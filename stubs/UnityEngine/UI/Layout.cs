// Stand-in for Unity's UnityEngine.UI.LayoutElement, LayoutGroup and GridLayoutGroup: layout settings held as state; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public float minWidth { get; set; }

		public float minHeight { get; set; }

		public float preferredHeight { get; set; }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public TextAnchor childAlignment { get; set; }
	}

	public class GridLayoutGroup : LayoutGroup
	{
	}
}
