/*
 * Makes a touch prompt pulse by looping a grow-and-fade-in animation while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaEffectTouchText : MonoBehaviour
{
	GoTween scaleTween;
	GoTween colorTween;

	Vector3 startScale;
	Color startColor;

	[SerializeField]
	RectTransform rectTransform;
	[SerializeField]
	Text text;

	/// <summary>
	/// The first scale and color are stored once, so each OnEnable restarts from them and never
	/// from a value left mid-tween.
	/// </summary>
	void Awake()
	{
		startScale = rectTransform.localScale;
		startColor = text.color;
	}

	void OnEnable()
	{
		rectTransform.localScale = startScale;
		text.color = new Color(startColor.r, startColor.g, startColor.b, 0f);

		// Each one-second pass takes the scale from 1 to 1.25 times the start scale and the alpha
		// from 0 to the start alpha; -1 repeats without end until OnDisable destroys both tweens.
		scaleTween = new GoTween (rectTransform,             1f, new GoTweenConfig ().scale (1.25f * startScale).setEaseType (GoEaseType.SineIn).setIterations (-1));
		colorTween = new GoTween(         text,             1f, new GoTweenConfig ().colorProp ("color", startColor).setEaseType (GoEaseType.SineOut).setIterations (-1));
		Go.addTween (scaleTween);
		Go.addTween (colorTween);
	}

	void OnDisable()
	{
		scaleTween.destroy();
		scaleTween = null;
		colorTween.destroy();
		colorTween = null;
	}
}
