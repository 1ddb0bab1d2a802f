// Stands in for Android.App and Android.Content of Xamarin.Android: the activity and context the app's code meets.
namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();
    }

    public class Intent : Java.Lang.Object
    {
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public bool HasExtra(string name) => extras.ContainsKey(name);

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value : null;
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        // What Android does when it creates the activity.
        public void PerformCreate(Android.OS.Bundle? savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Android.Content.Intent intent)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }
    }

    // The process-wide application object Android creates first.
    public class Application : Android.Content.Context
    {
        public Application(IntPtr handle, Android.Runtime.JniHandleOwnership ownership)
        {
        }

        public virtual void OnCreate()
        {
        }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000
    }

    public enum Permission
    {
    }

    public class ApplicationInfo : Java.Lang.Object
    {
    }

    public class PackageManager : Java.Lang.Object
    {
        // The packages installed on the device (stand-in hook: nothing is installed unless the host or a test adds it).
        public static HashSet<string> Installed { get; } = new HashSet<string>();

        public ApplicationInfo GetApplicationInfo(string packageName, int flags)
        {
            if (!Installed.Contains(packageName))
            {
                throw new NameNotFoundException(packageName);
            }
            return new ApplicationInfo();
        }

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Util
{
    // Base of PackageManager.NameNotFoundException (also what lets the app's `using Android.Util;` compile).
    public class AndroidException : Exception
    {
        public AndroidException(string message) : base(message)
        {
        }
    }
}

// Present only so the app's `using Android.Provider;` compiles; the app uses nothing from it.
namespace Android.Provider
{
    public static class Settings
    {
    }
}
