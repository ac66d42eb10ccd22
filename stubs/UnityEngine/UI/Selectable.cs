// Stand-in for Unity's UnityEngine.UI.Selectable and ColorBlock: whether a control takes input, its target graphic and state colours (held, not shown).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		bool isInteractable = true;
		Graphic target;

		public bool interactable
		{
			get { return isInteractable; }
			set { isInteractable = value; }
		}

		public Graphic targetGraphic
		{
			get { return target; }
			set { target = value; }
		}

		// The target graphic as an Image. Unset, the control's own Image stands for the one a scene would have set.
		public Image image
		{
			get
			{
				if (target == null)
				{
					target = GetComponent<Image>();
				}
				return target as Image;
			}
			set { target = value; }
		}

		public ColorBlock colors { get; set; }

		// Input reaches the control only while it is interactable and no CanvasGroup above turns interaction off.
		internal bool TakesInput()
		{
			if (!IsActive() || !isInteractable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable)
					{
						return false;
					}
				}
			}
			return true;
		}
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }

		public Color highlightedColor { get; set; }

		public Color pressedColor { get; set; }

		public Color selectedColor { get; set; }

		public Color disabledColor { get; set; }

		public float colorMultiplier { get; set; }

		public float fadeDuration { get; set; }
	}
}
