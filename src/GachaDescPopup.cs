/*
 * Pops up a description image loaded from a URL with a scale-and-fade animation, and hides it with
 * the reverse. Show activates the object, makes it invisible, and starts a coroutine that loads
 * the image before tweening in. Hide tweens out and deactivates the object when the scale tween
 * finishes. The coroutine field lets OnDisable stop a load that is still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaDescPopup : MonoBehaviour
{
	IEnumerator coroutine;

	[SerializeField]
	CanvasGroup canvasGroup;
	[SerializeField]
	RawImage image;

	readonly GoTweenConfig ScaleInConfig = new GoTweenConfig ().scale (1f).setEaseType (GoEaseType.QuartOut);
	readonly GoTweenConfig FadeInConfig = new GoTweenConfig ().floatProp ("alpha", 1f).setEaseType (GoEaseType.QuartOut);
	readonly GoTweenConfig ScaleOutConfig = new GoTweenConfig ().scale (0f).setEaseType (GoEaseType.QuartOut);
	readonly GoTweenConfig FadeOutConfig = new GoTweenConfig ().floatProp ("alpha", 0f).setEaseType (GoEaseType.QuartOut);

	void OnDisable()
	{
		if (coroutine != null) StopCoroutine (coroutine);

		GoKitEx.TweensDestroy(canvasGroup, false);
	}

	public void Show(string url)
	{
		// Calls made while the object is already active are ignored, so a popup on its way in is
		// never restarted.
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive (true);
			canvasGroup.transform.localScale = Vector3.zero;
			canvasGroup.alpha = 0f;
			// Input stays blocked until the scale-in tween completes.
			canvasGroup.blocksRaycasts = false;
			StartCoroutine(coroutine = ShowDescPopup (url));
		}
	}

	IEnumerator ShowDescPopup(string url)
	{
		// The image stays disabled until a successful load turns it on; after a load error the
		// popup still animates in, with no image.
		image.enabled = false;
		yield return StartCoroutine (SetImage (url));

		var scaleTween = new GoTween (canvasGroup.transform, 0.3f, ScaleInConfig);
		var alphaTween = new GoTween (canvasGroup, 0.3f, FadeInConfig);

		scaleTween.setOnCompleteHandler (delegate (AbstractGoTween tween) {
			canvasGroup.blocksRaycasts = true;
		});

		Go.addTween (scaleTween);
		Go.addTween (alphaTween);

		yield break;
	}

	IEnumerator SetImage(string url)
	{
		yield return CachedWWWLoader.Load (url, delegate(WWW www) {
			if (www.error != null)
			{
				Debug.LogWarning (www.error + " : " + url);
			}
			else if (image)
			{
				image.enabled = true;
				// The previous texture is destroyed before it is replaced, so repeated loads do
				// not keep old textures alive.
				if (image.texture)
				{
					Texture oldTexture = image.texture;
					image.texture = null;
					Destroy (oldTexture);
				}
				image.texture = www.textureNonReadable;
				image.texture.filterMode = FilterMode.Bilinear;
				image.texture.wrapMode = TextureWrapMode.Clamp;
			}
		});
		yield break;
	}

	public void Hide()
	{
		// Hiding starts from full size and full opacity, whatever state the tweens were in.
		canvasGroup.transform.localScale = Vector3.one;
		canvasGroup.alpha = 1f;
		canvasGroup.blocksRaycasts = false;
		var scaleTween = new GoTween (canvasGroup.transform, 0.3f, ScaleOutConfig);
		var alphaTween = new GoTween (canvasGroup, 0.3f, FadeOutConfig);

		scaleTween.setOnCompleteHandler (delegate (AbstractGoTween tween) {
			gameObject.SetActive (false);
		});

		Go.addTween (scaleTween);
		Go.addTween (alphaTween);
	}
}
