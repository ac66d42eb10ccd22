/*
 * One carousel entry. SetSize scales and darkens the image, SetTexture swaps in a downloaded
 * texture, and SetOnClick replaces the click action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class RotationBannerItem : MonoBehaviour
{
    [SerializeField]
    private RawImage rawImage;

	[SerializeField]
	private Button button;

	public void SetSize(float size)
	{
		rawImage.transform.localScale = new Vector3(size, size, size);
		// Brightness is the square of the scale, so an item at scale 0.75 is tinted to 0.5625 grey
		// and darkens faster than it shrinks.
		float n = size * size;
		rawImage.color = new Color(n, n, n);
	}

	public void SetTexture(Texture texture)
    {
        rawImage.gameObject.SetActive(true);

        // The previous texture is destroyed before the new one is assigned, so recycled items do
        // not keep old banners alive.
        if(rawImage.texture)
		{
			var t = rawImage.texture; 
			rawImage.texture = null;
			GameObject.Destroy(t);
		}
		rawImage.texture = texture;
        
        rawImage.texture.filterMode = FilterMode.Bilinear;
        rawImage.texture.wrapMode = TextureWrapMode.Clamp; 
    }

    public void SetOnClick(Action onClick)
    {
        button.onClick.RemoveAllListeners();

        if(onClick != null)
        {
            button.onClick.AddListener(() => {
				
                onClick();
			});
        }
    }
}
