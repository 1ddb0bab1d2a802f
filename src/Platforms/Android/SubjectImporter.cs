/*
 * Android side of subject import. It checks whether the external exams app is installed by looking
 * up its package. It also starts that app's export activity through MainActivity's launcher, and
 * the exported subjects come back in GetIntResultCallback.
 */
using System;
using System.Security.Cryptography;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Java.IO;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using SQLite;
using StudyPlanner.Models;
using StudyPlanner.Models.Import;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using StudyPlanner.Views;
using Math = System.Math;



namespace StudyPlanner
{
    public class SubjectImporter : BaseSubjectImporter, ISubjectImporter
    {
        /// <summary>
        /// Package name that IsMyExamsInstalledAndReady looks up.
        /// </summary>
        private static readonly String MY_EXAMS_PACKAGE = "com.selvofen.elnorio.myexams";

        /// <summary>
        /// Returns a fixed platform label.
        /// </summary>
        public string Test()
        {
            return "Android";
        }

        public bool IsMyExamsInstalledAndReady()
        {
            try
            {
                PackageManager pm = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.PackageManager;
                // Only whether the call succeeds matters: NameNotFoundException means the package
                // is not installed, and any other exception is not caught here.
                ApplicationInfo appInfo = pm.GetApplicationInfo(MY_EXAMS_PACKAGE, 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }

        }

        public override void ImportFromMyExams()
        {
            // The base import runs first, and then the intent is launched.
            base.ImportFromMyExams();

            try
            {
                
                global::AndroidX.AppCompat.App.AppCompatActivity activeActivity = (AndroidX.AppCompat.App.AppCompatActivity)Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;


                // The intent uses the action string EXPORT_ACTIVITY_INTENT and carries an extra
                // named importIntent; the receiving activity replies through the launcher
                // registered in MainActivity.
                Intent importIntent = new Intent(StudyPlanner.Services.BaseSubjectImporter.EXPORT_ACTIVITY_INTENT);
                importIntent.PutExtra("importIntent", "importIntent");
                MainActivity.Launch(importIntent);


            }
            catch(Exception ex)
            {
                // Any exception, such as no activity handling the intent or a launcher not yet
                // set, ends the import without reporting an error.
                return;
            }



        }


    }
}
