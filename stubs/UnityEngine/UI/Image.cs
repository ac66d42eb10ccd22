// Stand-in for Unity's UnityEngine.UI.Image and RawImage: the sprite or texture shown and the fill amount, held as state.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }

		// A real property: tweens find it by name ("fillAmount"). Kept within 0..1.
		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}
}
