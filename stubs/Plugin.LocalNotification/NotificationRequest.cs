// Stands in for Plugin.LocalNotification's NotificationRequest and NotificationRequestSchedule (v10-v12 API).
namespace Plugin.LocalNotification
{
    public class NotificationRequest
    {
        public int NotificationId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        // handed back to the app when the notification is tapped
        public string ReturningData { get; set; }

        public NotificationRequestSchedule Schedule { get; set; } = new();
    }

    public class NotificationRequestSchedule
    {
        // null: shown at once
        public DateTime? NotifyTime { get; set; }
    }
}
