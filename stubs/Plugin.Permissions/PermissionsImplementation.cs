// Stands in for Plugin.Permissions' Android PermissionsImplementation (Xamarin-era plug-in with no build for this platform).
namespace Plugin.Permissions
{
    public class PermissionsImplementation : Abstractions.IPermissions
    {
        public static PermissionsImplementation Current { get; } = new();

        // The plug-in hands these results to the requests it made itself. The app asks for its permissions through MAUI's
        // Permissions, never through this plug-in, so no request of the plug-in is ever waiting for them.
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
