// Stands in for Xamarin.Firebase.Analytics: logged events are recorded in order.
namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        // Stand-in hook: the events the app logged, in order.
        public static List<(string Name, Android.OS.Bundle? Params)> Logged { get; } = new List<(string Name, Android.OS.Bundle? Params)>();

        public static FirebaseAnalytics GetInstance(Android.Content.Context context) => instance;

        public void LogEvent(string name, Android.OS.Bundle? parameters)
        {
            Logged.Add((name, parameters));
        }
    }
}
