/*
 * Slides and fades a CanvasGroup in from 640 units to the right of where it sat at Awake. Play
 * resets the group to that start point, hidden and not clickable, and builds a flow delayed by the
 * given time. The next Update starts the flow, and its completion handler restores the final
 * position, full alpha and raycasts.
 */
using UnityEngine;

public class SlideInAnimation : MonoBehaviour
{
	GoTweenConfig slideInTweenConfig;
	GoTweenConfig fadeInTweenConfig;
	GoTweenFlow reservedTweenFlow;
	GoTweenFlow tweenFlow;
	Vector2 startPosition;
	Vector2 endPosition;

	[SerializeField]
	CanvasGroup canvasGroup;

	/// <summary>
	/// Cached lazily from canvasGroup, so canvasGroup must be assigned before Awake runs.
	/// </summary>
	RectTransform _rectTransform;

	RectTransform rectTransform { get { return _rectTransform ? _rectTransform : (_rectTransform = canvasGroup.GetComponent<RectTransform>()); } }

	void Awake()
	{
		// The position at Awake becomes the fixed target; later layout changes are not picked up.
		endPosition = rectTransform.anchoredPosition;

		slideInTweenConfig = new GoTweenConfig()
			.anchoredPosition(endPosition, false)
			.setEaseType(GoEaseType.CircOut);

		fadeInTweenConfig = new GoTweenConfig()
			.floatProp("alpha", 1.0f)
			.setEaseType(GoEaseType.CubicOut);

		startPosition = new Vector2(endPosition.x + 640, endPosition.y);
	}

	void Update()
	{
		// A flow built in Play starts here on the next frame rather than immediately.
		if (reservedTweenFlow != null) {
			tweenFlow = reservedTweenFlow;
			reservedTweenFlow = null;
			tweenFlow.play();
		}
	}

	public void Play(float delay)
	{
		rectTransform.anchoredPosition = startPosition;
		canvasGroup.alpha = 0.0f;
		canvasGroup.blocksRaycasts = false;

		// A running flow is destroyed so two flows never drive the panel at once; a reserved one
		// not yet started is simply replaced below.
		if (tweenFlow != null) {
			tweenFlow.destroy();
			tweenFlow = null;
		}

		var slideInTween = new GoTween(rectTransform, 0.25f, slideInTweenConfig);
		var fadeInTween = new GoTween(canvasGroup, 0.25f, fadeInTweenConfig);

		// Play(0.1f) runs both tweens from 0.1 to 0.35 seconds into the flow.
		reservedTweenFlow = new GoTweenFlow()
			.insert(delay, slideInTween)
			.insert(delay, fadeInTween);

		reservedTweenFlow.autoRemoveOnComplete = true;

		reservedTweenFlow.setOnCompleteHandler((tween) => {
			rectTransform.anchoredPosition = endPosition;
			canvasGroup.alpha = 1.0f;
			canvasGroup.blocksRaycasts = true;

			tweenFlow = null;
		});
	}
}
