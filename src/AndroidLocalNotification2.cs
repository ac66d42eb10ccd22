/*
 * Forwards local notification requests from C# to static methods of a Java class through Unity's
 * Android bridge. Each wrapper opens its own AndroidJavaClass handle, calls one static method by
 * name with its arguments passed through unchanged, and disposes the handle when the using block
 * ends.
 */
using UnityEngine;

public static class AndroidLocalNotification2
{
	private const string ClassName = "com.zaltarix.localnotification2.LocalNotification";

	public static void SendNotification(int requestCode, int second, string title, string text, string subtext = null)
	{
		using (var jo = new AndroidJavaClass(ClassName))
		{
			// The method name and the argument count and types must match a static method on the
			// Java class, because CallStatic looks the method up when the call runs.
			jo.CallStatic("sendNotification", requestCode, second, title, text, subtext);
		}
	}

	public static void SendNotificationDirect(int notifyID, string title, string text, string subtext = null)
	{
		using (var jo = new AndroidJavaClass(ClassName))
		{
			jo.CallStatic("sendNotificationDirect", notifyID, title, text, subtext);
		}
	}

	public static void CancelNotification(int requestCode)
	{
		using (var jo = new AndroidJavaClass(ClassName))
		{
			jo.CallStatic("cancelNotification", requestCode);
		}
	}

	public static void DeleteNotifiedMessage(int notifyID)
	{
		using (var jo = new AndroidJavaClass(ClassName))
		{
			jo.CallStatic("deleteNotifiedMessage", notifyID);
		}
	}
}
