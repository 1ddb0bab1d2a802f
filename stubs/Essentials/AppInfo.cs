// Stands in for Microsoft.Maui.Essentials' AppInfo: the name is the entry assembly's and the version "1.0" (build "1") unless set.
using System.Reflection;

namespace Microsoft.Maui.ApplicationModel
{
    public interface IAppInfo
    {
        string VersionString { get; }

        string BuildString { get; }
    }

    public static class AppInfo
    {
        public static string Name { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name;

        public static string VersionString { get; set; } = "1.0";

        public static string BuildString { get; set; } = "1";

        public static IAppInfo Current { get; } = new CurrentAppInfo();

        class CurrentAppInfo : IAppInfo
        {
            public string VersionString => AppInfo.VersionString;

            public string BuildString => AppInfo.BuildString;
        }
    }
}
