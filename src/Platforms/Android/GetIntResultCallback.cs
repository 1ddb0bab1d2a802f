/*
 * Handles the result of an activity started through MainActivity's launcher. When the result is OK
 * and its intent carries a JSON subject list under BASE_ARRAY_KEY, it deserializes the list and
 * passes it to SubjectImporter.ImportAndSaveToPlan on the main thread. Any other result is
 * ignored.
 */
using System;
using System.Collections.Generic;
using Android.App;
using AndroidX.Activity.Result;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;
using StudyPlanner.Models.Import;
namespace StudyPlanner
{
    /// <summary>
    /// Deriving from Java.Lang.Object lets Android call this .NET object as an
    /// IActivityResultCallback.
    /// </summary>
    public class GetIntResultCallback : Java.Lang.Object, IActivityResultCallback
    {
        // The result will be contained in the returned ActivityResult.Data
        public async void OnActivityResult(Java.Lang.Object p0)
        {
            // Objects of any type other than ActivityResult are ignored.
            if (p0 is ActivityResult)
            {
                ActivityResult result = ((ActivityResult)p0);

                // Cancelled or failed results fall through, and nothing is imported.
                if (result.ResultCode == (int)Result.Ok)
                {
                    // Resolved from DependencyService, where MainActivity registers
                    // SubjectImporter, and not from the MAUI service container.
                    SubjectImporter subjectImporter = Microsoft.Maui.Controls.DependencyService.Get<SubjectImporter>();

                    // A null Data intent, or one without the extra, ends the callback without any
                    // import.
                    if (result.Data != null && result.Data.HasExtra(Services.BaseSubjectImporter.BASE_ARRAY_KEY))
                    {
                        var json = result.Data.GetStringExtra(Services.BaseSubjectImporter.BASE_ARRAY_KEY);
                        // The JSON must hold an array of Subject objects; the literal null
                        // deserializes to a null list, which is still passed on.
                        List<Subject> subjects = JsonConvert.DeserializeObject<List<Subject>>(json);
                        // Because this method is async void, an exception from the import has no
                        // caller that could catch it.
                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            return await subjectImporter.ImportAndSaveToPlan(subjects);
                        });

                    }
                }
            }
        }
    }
}
