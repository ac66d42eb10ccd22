/*
 * Replay speed button. Each single click cycles the speed 1, 2, 3 and back to 1, swaps the sprite
 * to match, and passes the new speed to BattleMain. The image and BattleMain are looked up on the
 * first click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattleReplaySpeedUI : MonoBehaviour, IPointerClickHandler
{
	[SerializeField, Tooltip("1倍速 Sprite"), Header("スピード表示")]
	private Sprite x1Sprite;
	[SerializeField, Tooltip("2倍速 Sprite")]
	private Sprite x2Sprite;
	[SerializeField, Tooltip("3倍速 Sprite")]
	private Sprite x3Sprite;

	//======================================

	private Image buttonImage;
	private BattleMain battleMain;
	private float replaySpeed = 1.0f;

	//--------------------------------------

	public void OnPointerClick(PointerEventData data)
	{
		if (data.clickCount == 1)
		{
			if (buttonImage == null)
			{
				buttonImage = GetComponent<Image>();
			}

			if (battleMain == null)
			{
				battleMain = BattleMain.Instance;
			}

			// Exact float comparison holds because only the literals 1, 2 and 3 are ever assigned.
			if (replaySpeed == 1.0f)
			{
				replaySpeed = 2.0f;
				buttonImage.sprite = x2Sprite;
			}
			else if (replaySpeed == 2.0f)
			{
				replaySpeed = 3.0f;
				buttonImage.sprite = x3Sprite;
			}
			else
			{
				replaySpeed = 1.0f;
				buttonImage.sprite = x1Sprite;
			}

			battleMain.IActionReplaySpeed(replaySpeed);
		}
	}
}
