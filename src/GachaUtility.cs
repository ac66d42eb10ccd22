/*
 * Static helpers for the gacha screens: a recursive child search by name, a frame-delayed action
 * via UniRx, and formatting of a remaining time in seconds into a Japanese countdown label.
 */
using UnityEngine;
using System;
using UniRx;
using UnityEngine.UI;

public static class GachaUtility
{
	public static GameObject myFind(GameObject obj, string str)
	{
		if (obj == null)
		{
			return null;
		}

		// Checks every direct child by substring before descending. A match one level down
		// therefore wins over a deeper one that comes earlier in order.
		foreach (Transform child in obj.transform)
		{
			if (child.name.Contains(str))
			{
				return child.gameObject;
			}
		}

		foreach (Transform child in obj.transform)
		{
			GameObject target = myFind(child.gameObject, str);
			if (target != null)
				return target;
		}

		return null;
	}

    public static void SetItemSprite(Image img, string type, int item_id = 0)
	{
	}

	public static void OnWaitFrameAction(Action act, int frame = 1)
	{
		Observable.TimerFrame(frame)
		.Subscribe(_ => {
			act();
		});
	}
		
	public static string ToTimeLimitString(long time)
	{
		// time is in seconds, converted to ticks at 10,000,000 per second. For example, 90061
		// gives あと 01日 01時間, 3700 gives あと 01時間 01分, and anything under a minute gives あと 00分.
		var timeSpan = new TimeSpan(10000000L * time);
		if(timeSpan.Days > 0)
		{
			return string.Format("あと {0:D2}日 {1:D2}時間", timeSpan.Days, timeSpan.Hours);
		}
		else if(timeSpan.Hours > 0)
		{
			return string.Format("あと {0:D2}時間 {1:D2}分", timeSpan.Hours, timeSpan.Minutes);
		}
		else
		{
			return string.Format("あと {0:D2}分", timeSpan.Minutes);
		}
    }
}
