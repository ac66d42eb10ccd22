/*
 * Holds app-wide setup and lifecycle handling. Start fixes the frame rate, turns off multitouch
 * and initializes sound. The pause and quit callbacks schedule or cancel a local notification for
 * when the player's LP is full again. The delay comes from the UserData node's gain time, adjusted
 * in GetGainTime for the time since the node's timestamp and the points still missing. The
 * DelayMethod overloads are coroutines that defer an action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class GameManager : SingletonMonoBehaviour<GameManager>
{
	private void Start()
	{
		// targetFrameRate only takes effect with vSyncCount at 0, which the next line sets.
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;
		// マルチタッチを無効(暫定)
		Input.multiTouchEnabled = false;
		SoundManager.Instance.Init();
	}

	/// <summary>
	/// Waits one frame, then, if the device is in landscape, forces portrait and turns auto
	/// rotation back on, limited to the two portrait orientations. For Unknown, a width greater
	/// than the height counts as landscape.
	/// </summary>
	private IEnumerator SetScreenOrientation()
	{
		yield return null;
		switch (Screen.orientation)
		{
		case ScreenOrientation.LandscapeLeft:
		case ScreenOrientation.LandscapeRight:
		{
			Screen.orientation=ScreenOrientation.Portrait;
			Screen.orientation=ScreenOrientation.AutoRotation;
			Screen.autorotateToPortrait=true;
			Screen.autorotateToPortraitUpsideDown=true;
			Screen.autorotateToLandscapeLeft=false;
			Screen.autorotateToLandscapeRight=false;
			break;
		}
		case ScreenOrientation.Unknown:
		{
			if(Screen.width > Screen.height)
			{
				Screen.orientation=ScreenOrientation.Portrait;
				Screen.orientation=ScreenOrientation.AutoRotation;
				Screen.autorotateToPortrait=true;
				Screen.autorotateToPortraitUpsideDown=true;
				Screen.autorotateToLandscapeLeft=false;
				Screen.autorotateToLandscapeRight=false;
			}
			break;
		}
		}
	}

	public float GetIosVersion()
	{
		return -1f;
	}

	// ローカルPUSH に関する処理用メソッド
	private void LocalNotificationSetting(bool someIosOrAndroid)
    {
        // A missing ActionNotice key defaults to 1, so notifications are scheduled unless the
        // player turned them off.
        if (EncryptedPlayerPrefs.GetInt("ActionNotice", 1) == 1)// アクション通知フラグ
            LocalNotificationMain(someIosOrAndroid);
    }

    private void LocalNotificationSettingForEditor(bool someIosOrAndroid)
	{
		LocalNotificationMain(someIosOrAndroid, true);
	}

	/// <summary>
	/// If reading the gain time throws, the error is logged and nothing is scheduled. With
	/// someTestFlag, the computed delay is only logged. A delay of zero or less schedules nothing;
	/// otherwise it is cast to int seconds.
	/// </summary>
	private void LocalNotificationMain(bool someIosOrAndroid, bool someTestFlag = false)
	{
		var actionPointGainTime = 0;
		try
		{
			//LP最大までの秒数
			actionPointGainTime = SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_gain_time;
		}
		catch (Exception e)
		{
			Debug.Log(string.Format("GameManager : {0} : action_point_gain_time : null\nException Message : {1}",
				someIosOrAndroid ? "LocalNotificationSettingsForIOS" : "LocalNotificationSettingsForAndroid", e.Message));
			return;
		}
		var gainTime = GetGainTime(actionPointGainTime);

		Debug.Log("GameManager : LocalNotificationSettings : action_point_gain_time : " + gainTime);

		if (someTestFlag)
		{
			return;
		}

		if (gainTime > 0)
		{
            //LP(アクションポイント)
            if (someIosOrAndroid)
            {
                LocalNotification.LocalNotificationManager.SetNotification("ＬＰ最大まで回復！", (int)gainTime, "SET TITLE!");
            }
            else
            {
                LocalNotification.LocalNotificationManager.SetNotification("ＬＰ最大まで回復！", (int)gainTime, "カード&ダークネス");
            }
        }
	}

	/// <summary>
	/// Negative input is returned unchanged; otherwise the node's time must be a decimal Unix time
	/// string. Example: someTime 600, time 100 seconds ago, action_point_max 10, action_point 5 and
	/// ActionPointRemainTime 300 give apRemain (10-6)*300 = 1200 and a result of 600+1200-100 =
	/// 1700.
	/// </summary>
	private long GetGainTime(long someTime)
	{
		if (someTime < 0)
		{
			return someTime;
		}
		var memoTime = Int64.Parse(SingletonMonoBehaviour<UserData>.Instance.Nodehead.time);
		//現在時刻
		var nowTime = UnixTime.Now();
		//プッシュ通知を仕掛けた時間と今の時間の差
		var diffTime = nowTime - memoTime;

		//十分にLPが無い場合
		var apRemain = ((SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point_max -
						 (SingletonMonoBehaviour<UserData>.Instance.Nodehead.action_point + 1)) *
						SingletonMonoBehaviour<UserData>.Instance.ActionPointRemainTime);

		return apRemain > 0 ? (someTime + apRemain) - diffTime : someTime - diffTime;
	}

	private void OnApplicationPause(bool pauseStatus)
    {
        string title = (pauseStatus) ? "アプリケーション停止" : "アプリケーション再開";
        Debug.Log("GameManager : OnApplicationPause : " + title);

        // Pausing schedules the notification, and resuming cancels it so it doesn't fire while the
        // app is open.
        if (pauseStatus)
        {
            LocalNotificationSetting(false);
        }
        else
        {
            LocalNotification.LocalNotificationManager.CancelAllNotification();
        }
    }

    private void OnApplicationQuit()
	{
		Debug.Log("GameManager : OnApplicationQuit : アプリケーション終了");
		// Cancels first, so after quitting only the newly scheduled notification remains pending.
		LocalNotification.LocalNotificationManager.CancelAllNotification();
		LocalNotificationSetting(false);
	}

	/// <summary>
	/// Must be started with StartCoroutine; it calls someAction after someWaitTime seconds of
	/// scaled game time.
	/// </summary>
	public IEnumerator DelayMethod(float someWaitTime, Action someAction)
	{
		yield return new WaitForSeconds(someWaitTime);
		someAction();
	}

	/// <summary>
	/// Calls someAction at the end of the current frame, after rendering.
	/// </summary>
	public IEnumerator DelayMethod(Action someAction)
	{
		yield return new WaitForEndOfFrame();
		someAction();
	}
}
