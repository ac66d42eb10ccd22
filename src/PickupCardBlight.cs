/*
 * Flashes a glint image at random intervals of 4 to 8 seconds while enabled. OnEnable builds a 0.6
 * second tween flow on the image colour. Update counts time while no flash is playing and calls
 * PlayEffect when the interval runs out. The flow's completion handler then hides the image and
 * clears playing, so counting resumes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickupCardBlight : MonoBehaviour {

	[SerializeField, Tooltip("エフェクトの画像")]
	private Image image;

	private GoTweenFlow tween;

	private bool playing;
	private float elapsedTime;
	private float animationTime;

	void OnEnable()
	{
		elapsedTime = 0f;
		animationTime = GetInterval();
		playing = false;

		var begin = Color.white;
		begin.a = 0.36f;
		var dark = Color.white;
		dark.a = 0.16f;
		var end = Color.white;
		end.a = 0f;

		var tweenBegin = new GoTween(image, 0.2f, new GoTweenConfig().colorProp("color", begin).setEaseType(GoEaseType.QuadIn));
		var tweenDown = new GoTween(image, 0.1f, new GoTweenConfig().colorProp("color", dark).setEaseType(GoEaseType.QuadIn));
		var tweenUp = new GoTween(image, 0.1f, new GoTweenConfig().colorProp("color", begin).setEaseType(GoEaseType.QuadIn));
		var tweenEnd = new GoTween(image, 0.2f, new GoTweenConfig().colorProp("color", end).setEaseType(GoEaseType.QuadIn));

		this.tween = new GoTweenFlow();
		// Alpha rises to 0.36 over 0.2 s, dips to 0.16 and back by 0.4 s, then fades to 0 by 0.6
		// s.
		this.tween
			.insert(0f, tweenBegin)
			.insert(0.2f, tweenDown)
			.insert(0.3f, tweenUp)
			.insert(0.4f, tweenEnd);

		tween.setOnCompleteHandler((tween) => {
			playing = false;
			image.gameObject.SetActive(false);
		});
	}

	void OnDisable()
	{
		// The flow is destroyed here and rebuilt in OnEnable. The alpha is reset to 0 so a
		// re-enabled image does not start visible.
		tween.destroy();
		tween = null;
		playing = false;
		image.gameObject.SetActive(false);
		image.color = new Color(1f, 1f, 1f, 0);
	}

	void Update()
	{
		if(!playing)
		{
			elapsedTime += Time.deltaTime;

			if(elapsedTime >= animationTime)
			{
				PlayEffect();
			}
		}
	}

	public void PlayEffect()
	{
		// Ignored while a flash runs. Otherwise the timer restarts with a fresh random interval,
		// including when called from outside Update.
		if(playing) { return; }

		elapsedTime = 0f;
		animationTime = GetInterval();
		playing = true;
		image.gameObject.SetActive(true);
		tween.restart();
	}

	private float GetInterval()
	{
		return UnityEngine.Random.Range(4f, 8f);
	}
}
