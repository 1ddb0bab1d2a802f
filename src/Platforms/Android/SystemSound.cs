/*
 * Plays the device's default notification sound on Android through RingtoneManager, using the
 * current activity as context.
 */
using System;
using Android.Media;
using StudyPlanner.Utils;

namespace StudyPlanner
{
    public class SystemSound : ISystemSound
    {
        public void PlaySystemSound()
        {
            RingtoneManager.GetRingtone(Platform.CurrentActivity, RingtoneManager.GetDefaultUri(RingtoneType.Notification)).Play();
        }
    }
}
