// Stands in for Plugin.LocalNotification's event arguments (v10-v12 API).
namespace Plugin.LocalNotification.EventArgs
{
    public class NotificationEventArgs : System.EventArgs
    {
        public NotificationRequest Request { get; set; }
    }

    public class NotificationActionEventArgs : NotificationEventArgs
    {
    }
}
