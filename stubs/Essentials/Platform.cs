// Stands in for Microsoft.Maui.Essentials' Platform (Android): the activity MAUI hands over when it starts.
namespace Microsoft.Maui.ApplicationModel
{
    public static class Platform
    {
        public static Android.App.Activity CurrentActivity { get; private set; }

        public static void Init(Android.App.Activity activity, Android.OS.Bundle? bundle)
        {
            CurrentActivity = activity;
        }
    }
}
