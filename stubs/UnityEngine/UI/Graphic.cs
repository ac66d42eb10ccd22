// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: a UI element's colour and material, held as state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color graphicColor = Color.white;

		// A real property: tweens find it by name ("color").
		public virtual Color color
		{
			get { return graphicColor; }
			set { graphicColor = value; }
		}

		public virtual Material material { get; set; }

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		// Fades the rendered alpha, not the colour; nothing is rendered here.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
		}

		// The art has no size of its own here, so the rectangle keeps its size.
		public virtual void SetNativeSize()
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
