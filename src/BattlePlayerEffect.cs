/*
 * Shows or hides a player highlight: a particle system plus an image whose alpha pulses between
 * transparent and opaque.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattlePlayerEffect : MonoBehaviour
{
	[SerializeField,Tooltip("ParticleSystem"),Header("パーティクル")]
	private ParticleSystem particle;

	//======================================

	private Image image;
	private Color toColor;
	private Color fromColor;

	/// <summary>
	/// View relies on the image cached here, so it must not be called before Start.
	/// </summary>
	private void Start()
	{
		image = GetComponent<Image>();
		Color color = image.color;
		toColor = new Color(color.r, color.g, color.b, 1f);
		fromColor = new Color(color.r, color.g, color.b, 0f);

		View(false);
	}

	public void View(bool isView)
	{
		if (isView)
		{
			particle.Play();
			image.color = fromColor;

			// A half-second ping-pong toward full alpha, repeating without end, scaled by the
			// battle time scale.
			var tween = new GoTween(image, 0.5f, new GoTweenConfig().colorProp("color", toColor, false).setIterations(-1, GoLoopType.PingPong));
			tween.timeScale = BattleWait.timeScale;
			Go.addTween(tween);
		}
		else
		{
			particle.Stop();
			// Removes the pulse and leaves the image transparent.
			GoKitEx.TweensDestroy(image, false);
			image.color = fromColor;
		}
	}
}
