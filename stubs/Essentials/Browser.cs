// Stands in for Microsoft.Maui.Essentials' Browser: the device's browser records the addresses the app opens.
namespace Microsoft.Maui.ApplicationModel
{
    public enum BrowserLaunchMode
    {
        SystemPreferred = 0
    }

    public interface IBrowser
    {
        Task<bool> OpenAsync(string uri);
    }

    public static class Browser
    {
        public static List<string> Opened { get; } = new();

        public static IBrowser Default { get; } = new DeviceBrowser();

        public static Task<bool> OpenAsync(string uri) => Default.OpenAsync(uri);

        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode) => Default.OpenAsync(uri);

        public static void Reset() => Opened.Clear();

        class DeviceBrowser : IBrowser
        {
            /// <summary>
            /// Only records the address and returns true; MAUI actually opens a browser.
            /// </summary>
            public Task<bool> OpenAsync(string uri)
            {
                Opened.Add(uri);
                return Task.FromResult(true);
            }
        }
    }
}
