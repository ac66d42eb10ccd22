/*
 * Toggles a replay between playing and paused on a single click. While paused, the button shows
 * the play sprite and the quit button is visible. Each change is passed to BattleMain. Quitting
 * asks BattleMain to end the replay, then forces the playing state again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleReplayStopUI : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler {
	[Header("停止、再生 表示"), SerializeField, Tooltip("停止 Sprite")]
	private Sprite stopSprite;
	[SerializeField, Tooltip("再生 Sprite")]
	private Sprite playSprite;

	[Header("終了ボタン"), SerializeField, Tooltip("GameObject")]
	private GameObject quitObject;

	private bool isStop;
	private Image buttonImage;

	private BattleMain battleMain;

	void Start() {
		quitObject.SetActive(false);
	}

	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData data) {
		if (data.clickCount == 1) {
			// Flips the paused flag. A rapid second click reports a clickCount of 2 and is
			// ignored.
			isStop = (isStop == true) ? false : true;
			onPlayOrStop();
		}
	}

	private void onPlayOrStop() {
		if (buttonImage == null) {
			buttonImage = GetComponent<Image>();
		}

		if (battleMain == null) {
			battleMain = BattleMain.Instance;
		}

		if (isStop) {
			buttonImage.sprite = playSprite;
			quitObject.SetActive (true);

		} else {
			buttonImage.sprite = stopSprite;
			quitObject.SetActive(false);

		}

		battleMain.IActionBattleStop (isStop);
	}

	public void onQuitButton() {
		battleMain.IActionReplayQuit();
		isStop = false;
		onPlayOrStop();
	}

}
