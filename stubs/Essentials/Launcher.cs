// Stands in for Microsoft.Maui.Essentials' Launcher: records the addresses handed to other apps; Fails makes the device find no app for them.
namespace Microsoft.Maui.ApplicationModel
{
    public static class Launcher
    {
        public static List<string> Opened { get; } = new();

        public static bool Fails { get; set; }

        public static Task<bool> OpenAsync(Uri uri)
        {
            if (Fails)
                throw new FeatureNotSupportedException($"No app on the device can open {uri}.");
            Opened.Add(uri.ToString());
            return Task.FromResult(true);
        }

        public static void Reset()
        {
            Opened.Clear();
            Fails = false;
        }
    }
}
