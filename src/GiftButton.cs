/*
 * Drives the gift button on the main screen. GiftInit registers the click handler and, when the
 * user has pending gifts, shows the alert badge with the count and starts a short wiggle tween
 * every two seconds. A click records which menu page to open and then changes to the menu scene.
 */
using UniRx;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GiftButton : MonoBehaviour
{

	// ボタン
	[SerializeField]
	Button mButton;

	[SerializeField]
	Image menuAlertIcon;

	[SerializeField]
	NumberUI numBerUI;

	#region MONO

	/// <summary>
	/// Unity calls Reset only in the editor, when the component is added or reset, so the button
	/// reference is filled in automatically.
	/// </summary>
	void Reset()
	{
		mButton = GetComponent<Button>();
	}

	/// <summary>
	/// Meant to be called once: each call adds another click listener and, when gifts are pending,
	/// another repeating tween subscription.
	/// </summary>
	public void GiftInit()
	{
		mButton.onClick.AddListener(() => OnClickGift());

		RectTransform rect = GetComponent<RectTransform>();
		if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.gift_num != 0)
		{
			GoTweenConfig config = new GoTweenConfig()
				.localRotation(new Vector3(0, 0.7f, 0.9f), false)
				.scale(1.01f, false)
				.setIterations(4, GoLoopType.PingPong)
				.onComplete((comp) => Go.killAllTweensWithTarget(rect));
			// The first tween starts two seconds after GiftInit, then one starts every two
			// seconds; AddTo(this) disposes the subscription when this component is destroyed.
			Observable.Interval(TimeSpan.FromSeconds(2.0))
				.Subscribe(_ => { Go.to(rect, 0.2f, config); })
				.AddTo(this);
            menuAlertIcon.gameObject.SetActive(true);
            numBerUI.Number = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gift_num;
        }
		else
		{
            menuAlertIcon.gameObject.SetActive(false);
        }
	}

	void OnClickGift()
	{
		SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 1; // MenuSceneManager2.InitPage: the present page
		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MENU, true, false);
	}

	void Start()
	{

	}
	#endregion

}
