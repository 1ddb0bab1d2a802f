// Stands in for Plugin.LocalNotification's LocalNotificationCenter (v10-v12 API): the device's notifications, kept by id;
// Tap(id) is the user tapping one.
using Plugin.LocalNotification.EventArgs;

namespace Plugin.LocalNotification
{
    public delegate void NotificationActionTappedEventHandler(NotificationActionEventArgs e);

    public static class LocalNotificationCenter
    {
        public static NotificationCenter Current { get; private set; } = new();

        // a device with no notifications and nobody listening for taps
        public static void Reset() => Current = new NotificationCenter();
    }

    public class NotificationCenter
    {
        public event NotificationActionTappedEventHandler NotificationActionTapped;

        // the notifications shown or scheduled, by id
        public Dictionary<int, NotificationRequest> Scheduled { get; } = new();

        public Task<bool> Show(NotificationRequest request)
        {
            Scheduled[request.NotificationId] = request;
            return Task.FromResult(true);
        }

        public bool Cancel(params int[] notificationIdList)
        {
            foreach (var id in notificationIdList)
                Scheduled.Remove(id);
            return true;
        }

        public bool CancelAll()
        {
            Scheduled.Clear();
            return true;
        }

        public void Tap(int id)
        {
            NotificationActionTapped?.Invoke(new NotificationActionEventArgs { Request = Scheduled[id] });
        }
    }
}
