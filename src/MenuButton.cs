/*
 * Shop menu button with an optional limited-sale countdown. A click goes to the shop scene.
 * LimitCount starts a hot one-second timer from the shop data's expire_time and writes the
 * remaining time into the label until it reaches zero or the button is destroyed.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;

public class MenuButton : MonoBehaviour
{

	// ボタン
	[SerializeField]
	Button mButton;

	[SerializeField]
	Text txtLimitTime;


	IConnectableObservable<int> _countDownObservable;
	IObservable<int> CountDownObservable
	{
		get { return _countDownObservable; }
	}


	#region MONO

	void Reset()
	{
		mButton = GetComponent<Button>();
	}

	public void MenuButtonInit()
	{
		mButton.onClick.AddListener(() => OnClickMenuButton());
	}
	#endregion

	void OnClickMenuButton()
	{
		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.SHOP, true, false);
	}

	/// <summary>
	/// 残り時間カウント
	/// </summary>
	public void LimitCount(ShopData data)
	{
		if (data.expire_time == 0)
		{
			return;
		}
		txtLimitTime.gameObject.SetActive(true);
		// Publish plus Connect makes the timer start ticking right away, shared by every
		// subscriber, rather than once per subscription.
		_countDownObservable = CreateCountDownObservable(data.expire_time).Publish();
		_countDownObservable.Connect();

		CountDownObservable
			.TakeUntilDestroy(this)
			.Where(ex => txtLimitTime != null)
			.Subscribe(
				t =>
				{
					// Above one hour the label shows hours, minutes and seconds, so 3700 seconds
					// reads 01:01:40; at 3600 or less it shows minutes and seconds, so 3600 reads
					// 60:00 and 75 reads 01:15.
					if (t > 3600)
					{
						txtLimitTime.SetText("72時間限定セール\n残り {0:00}:{1:00}:{2:00}", t / 60 / 60, t / 60 % 60, t % 60);
					}
					else
					{
						txtLimitTime.SetText("72時間限定セール\n残り {0:00}:{1:00}", t / 60, t % 60);
					}
				},
				error =>
				{
					_countDownObservable = null;
				},
				() =>
				{
					_countDownObservable = null;
                }
			);
	}
	/// <summary>
	/// The first tick is immediate with x = 0, so CountTime is shown first; TakeWhile ends the
	/// sequence before a value of 0, which is therefore never displayed.
	/// </summary>
	private IObservable<int> CreateCountDownObservable(int CountTime)
	{
		return Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
			.Select(x => (int)(CountTime - x))
			.TakeWhile(x => x > 0);
	}
}
