namespace LocalNotification
{
    /// <summary>
    /// One implementation per platform; delay is in seconds.
    /// </summary>
    public interface ILocalNotificationManager
    {
        void SetNotification(string body, int delay, string title);

        void CancelAllNotification();
    }
}
