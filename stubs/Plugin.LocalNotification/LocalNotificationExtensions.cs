// Stands in for Plugin.LocalNotification's MAUI set-up (v10-v12 API).
using Microsoft.Maui.Hosting;

namespace Plugin.LocalNotification
{
    public static class LocalNotificationExtensions
    {
        // On Android the plug-in hooks the activity here to learn of taps; here a tap comes through LocalNotificationCenter.Current.Tap.
        public static MauiAppBuilder UseLocalNotification(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}
