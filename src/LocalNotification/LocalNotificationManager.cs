/*
 * Routes static notification calls to one lazily created ILocalNotificationManager, which here is
 * always an AndroidNotificationManager. The Android implementation tags every notification with
 * one request code, so CancelAllNotification cancels by that same code.
 */
using UnityEngine;

namespace LocalNotification
{
    public class LocalNotificationManager
    {

        private static ILocalNotificationManager _manager;

        private static ILocalNotificationManager manager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = new AndroidNotificationManager();
                }
                return _manager;
            }
        }

        /// <summary>
        /// delay is passed on unchanged; GameManager supplies it in seconds.
        /// </summary>
        public static void SetNotification(string message,int delay, string title="SET TITLE!")
        {
            manager.SetNotification(message, delay,title);
        }

        public static void CancelAllNotification()
        {
            manager.CancelAllNotification();
        }
    }

    /// <summary>
    /// Logs a warning instead of scheduling or cancelling anything.
    /// </summary>
    class EditorNotificationManager : ILocalNotificationManager
    {
        public void SetNotification(string body, int delay ,string title)
        {
            Debug.LogWarning("Cannot register localnotification in editor!");
        }

        public void CancelAllNotification()
        {
            Debug.LogWarning("Cannot cancel localnotification in editor!");
        }
    }

    class AndroidNotificationManager : ILocalNotificationManager
    {

        /// <summary>
        /// プッシュ通知時にアプリ起動時のイベント判定に使用
        /// </summary>
        public const int RequestCode_LP = 1001;

        public void SetNotification(string body,int delay ,string title)
        {
            AndroidLocalNotification2.SendNotification(RequestCode_LP, delay, title, body, null);
        }

        public void CancelAllNotification()
        {
           // Cancels by RequestCode_LP, the only code SetNotification uses.
           AndroidLocalNotification2.CancelNotification(RequestCode_LP);
        }
    }

}
