// Stands in for AndroidX (Activity, AppCompat) of Xamarin.AndroidX: activity results are answered by the responder
// registered for the intent's action, as the other app on the device would answer.
namespace AndroidX.Activity
{
    public class ComponentActivity : Android.App.Activity
    {
        public AndroidX.Activity.Result.ActivityResultLauncher RegisterForActivityResult(AndroidX.Activity.Result.Contract.ActivityResultContract contract, AndroidX.Activity.Result.IActivityResultCallback callback)
        {
            return new AndroidX.Activity.Result.ActivityResultLauncher(callback);
        }
    }
}

namespace AndroidX.Activity.Result
{
    public interface IActivityResultCallback
    {
        void OnActivityResult(Java.Lang.Object result);
    }

    public class ActivityResult : Java.Lang.Object
    {
        public ActivityResult(int resultCode, Android.Content.Intent? data)
        {
            ResultCode = resultCode;
            Data = data;
        }

        public int ResultCode { get; }

        public Android.Content.Intent? Data { get; }
    }

    public class ActivityResultLauncher : Java.Lang.Object
    {
        readonly IActivityResultCallback callback;

        internal ActivityResultLauncher(IActivityResultCallback callback)
        {
            this.callback = callback;
        }

        public void Launch(Java.Lang.Object input)
        {
            var intent = (Android.Content.Intent)input;
            var result = ActivityResultResponders.Respond(intent)
                ?? new ActivityResult((int)Android.App.Result.Canceled, null);
            callback.OnActivityResult(result);
        }
    }

    // Stand-in hook: the other apps of the device, by the intent action they answer.
    public static class ActivityResultResponders
    {
        static readonly Dictionary<string, Func<Android.Content.Intent, ActivityResult>> responders = new Dictionary<string, Func<Android.Content.Intent, ActivityResult>>();

        public static void Register(string action, Func<Android.Content.Intent, ActivityResult> responder)
        {
            responders[action] = responder;
        }

        public static void Clear()
        {
            responders.Clear();
        }

        internal static ActivityResult? Respond(Android.Content.Intent intent)
        {
            return intent.Action != null && responders.TryGetValue(intent.Action, out var responder) ? responder(intent) : null;
        }
    }
}

namespace AndroidX.Activity.Result.Contract
{
    public abstract class ActivityResultContract : Java.Lang.Object
    {
    }

    public class ActivityResultContracts : Java.Lang.Object
    {
        public class StartActivityForResult : ActivityResultContract
        {
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Activity.ComponentActivity
    {
    }
}

// Present only so the app's `using AndroidX.AppCompat.View.Menu;` compiles; the app uses nothing from it.
namespace AndroidX.AppCompat.View.Menu
{
    public class MenuBuilder : Java.Lang.Object
    {
    }
}

// Present only so the app's `using Google.Android.Material.AppBar;` compiles; the app uses nothing from it.
namespace Google.Android.Material.AppBar
{
    public class AppBarLayout : Java.Lang.Object
    {
    }
}

// Present only so the app's `using Google.Android.Material.Navigation;` compiles; the app uses nothing from it.
namespace Google.Android.Material.Navigation
{
    public class NavigationView : Java.Lang.Object
    {
    }
}
