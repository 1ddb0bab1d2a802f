/*
 * Android launcher activity. Before the base OnCreate runs, it registers a launcher that starts
 * other activities for a result and sends that result to GetIntResultCallback. It then registers
 * SubjectImporter with DependencyService so that callback can find an importer. The launcher is
 * kept in a static field, so SubjectImporter can start the export activity through Launch.
 * Permission results go to the permissions plugin first and then to the base handler.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using CommunityToolkit.Maui;
using Google.Android.Material.Navigation;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls.Compatibility;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using StudyPlanner.Models.Import;

namespace StudyPlanner
{
    /// <summary>
    /// ConfigurationChanges lists the changes, such as rotation and density, that this activity
    /// handles itself instead of being recreated.
    /// </summary>
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
        /// <summary>
        /// Static, so Launch works without a reference to the activity; it stays null until
        /// OnCreate runs, and Launch throws until then.
        /// </summary>
        static ActivityResultLauncher _launcher;

        public static void Launch(Intent intent)
        {
            _launcher.Launch(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // AndroidX requires result launchers to be registered before the activity starts, so
            // this has to stay ahead of the base call; each recreation replaces the static
            // launcher with one tied to the new activity.
            _launcher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(), new GetIntResultCallback() { });

            base.OnCreate(savedInstanceState);

            // GetIntResultCallback resolves SubjectImporter through this registration.
            DependencyService.Register<SubjectImporter>();

        }


        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
            // Lets the permissions plugin finish its pending requests before the base handler
            // runs.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        protected override void OnNewIntent(Intent intent)
        {
            // The intent is only passed to the base class and gets no other handling.
            base.OnNewIntent(intent);
        }       
    }
}
