/*
 * Sends analytics events through Firebase Analytics on Android. The one-argument and
 * three-argument SendEvent overloads both lead to the dictionary overload. That overload gets the
 * analytics instance for the current activity and logs the event either with no parameters or with
 * a Bundle of string values.
 */
using Android.OS;
using Firebase.Analytics;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls.Xaml;
namespace StudyPlanner
{
    public class FirebaseEventTracker : IFirebaseEventTracker
    {
        public void SendEvent(string eventId)
        {
            SendEvent(eventId, null);
        }

        public void SendEvent(string eventId, string paramName, string value)
        {            
            // Wraps the one name and value pair in a one-entry dictionary; a null paramName makes
            // the dictionary initializer throw.
            SendEvent(eventId,  new Dictionary<string, string>(){ { paramName, value } });
 

        }

        public void SendEvent(String eventId, IDictionary<string, string> parameters)
        {
            // Looked up on every call from Platform.CurrentActivity, so an activity must be
            // current whenever an event is sent.
            FirebaseAnalytics analytics = FirebaseAnalytics.GetInstance(Platform.CurrentActivity);
            if (parameters == null)
            {
                analytics.LogEvent(eventId, null);
            }
            else
            {
                Bundle bundle = new Bundle();
                foreach (var parameter in parameters)
                {
                    // Each pair becomes a string entry in the Bundle; dictionary keys are unique,
                    // so no entry overwrites another.
                    bundle.PutString(parameter.Key, parameter.Value);
                }
                analytics.LogEvent(eventId, bundle);
            }

        }


    }


}
