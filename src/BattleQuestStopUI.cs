/*
 * Pause control for a quest battle. A single click on this object pauses, showing the background
 * and the quit and resume objects and reporting the paused state to BattleMain. Resume hides them
 * and unpauses. Quit retires the quest, then hides them and unpauses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattleQuestStopUI : MonoBehaviour, IPointerClickHandler
{
	[SerializeField, Tooltip("背景 GameObject"), Header("終了、再開ボタン")]
	private GameObject bgObject;
	[SerializeField, Tooltip("終了 GameObject")]
	private GameObject quitObject;
	[SerializeField, Tooltip("再開 GameObject")]
	private GameObject playObject;

	//======================================

	private bool isStop;
	private BattleMain battleMain;

	//--------------------------------------
	void Start()
	{
		// The quit object starts hidden.
		quitObject.SetActive(false);
	}

	public void OnPointerClick(PointerEventData data)
	{
		if (data.clickCount == 1)
		{
			isStop = true;
			onPlayOrStop();
		}
	}

	private void onPlayOrStop()
	{
		if (battleMain == null)
		{
			// Cached here on the first click; quit relies on it, since its object is only shown
			// after that click.
			battleMain = BattleMain.Instance;
		}

		if (isStop)
		{
			bgObject.SetActive(true);
			quitObject.SetActive(true);
			playObject.SetActive(true);
		}
		else
		{
			bgObject.SetActive(false);
			quitObject.SetActive(false);
			playObject.SetActive(false);
		}

		battleMain.IActionBattleStop(isStop);
	}

	public void onPlayButton()
	{
		isStop = false;
		onPlayOrStop();
	}

	public void onQuitButton()
	{
		battleMain.IActionQuestRetire();
		isStop = false;
		onPlayOrStop();
	}
}
