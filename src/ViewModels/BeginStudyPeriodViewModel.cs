/*
 * Runs the live timer for one exam session: a study timer counting up from the seconds already
 * studied, and a pause timer counting time spent paused, both shown as hh:mm:ss text. StartTimer
 * switches between the two by setting stop flags. Each loop checks its flag every half second, so
 * a stop takes effect within about 500 ms. The study loop caps the time at the planned length,
 * saves the session and restyles the buttons, and StopTimer waits for that save. Button and
 * pause-indicator looks change by swapping entries in the application resource dictionary, and a
 * local notification is scheduled for the expected finish time.
 */
using StudyPlanner.Models.Entities;
using System;
using System.Threading.Tasks;

namespace StudyPlanner.ViewModels
{
    public class BeginStudyPeriodViewModel : BaseViewModel
    {
        private ExamSession session;
        public ExamSession Session
        {
            get => session;
            set => SetProperty(ref session, value);
        }

        private string studyTime = "00:00:00";
        public string StudyTime
        {
            get => studyTime;
            set => SetProperty(ref studyTime, value);
        }

        private string pauseTime = "00:00:00";
        public string PauseTime
        {
            get => pauseTime;
            set => SetProperty(ref pauseTime, value);
        }

        /// <summary>
        /// Stop flags are set by StartTimer and StopTimer and cleared by the loop that obeys them;
        /// the running flags keep a second loop of the same kind from starting.
        /// </summary>
        bool stopStudyTimer = false;
        bool studyTimerRunning = false;
        bool stopPauseTimer = false;
        bool pauseTimerRunning = false;

        /// <summary>
        /// Holds the latest study loop so StopTimer can await its final save; it starts completed
        /// so StopTimer works before any start.
        /// </summary>
        Task studyTimer = Task.CompletedTask;


        public BeginStudyPeriodViewModel(ExamSession newSession)
        {
            Title = "Begin Study Period";
            Session = newSession;
            SetBtnStyle(Session);

            // The pause indicator starts grey because no pause is running yet.
            Application.Current.Resources["PauseStatus"] = Application.Current.Resources["ColorLightGreyLight"];

            TimeSpan ts = TimeSpan.FromSeconds(Session.StudiedTimeLength);
            StudyTime = ts.ToString("hh':'mm':'ss");
        }

        /// <summary>
        /// Progress at or above 1 counts as finished, so play and stop both get their disabled
        /// styles.
        /// </summary>
        private void SetBtnStyle(ExamSession session)
        {
            if (session.Progress >= 1)
            {
                Application.Current.Resources["PlayBtn"] = Application.Current.Resources["ButtonPlayDisabled"];
                Application.Current.Resources["StopBtn"] = Application.Current.Resources["ButtonStopDisabled"];
            }
            else
            {
                Application.Current.Resources["PlayBtn"] = Application.Current.Resources["ButtonPlay"];
                Application.Current.Resources["StopBtn"] = Application.Current.Resources["ButtonStop"];
            }
        }

        public async Task Refresh()
        {
            // Reloads the session from the store by Id, which must be set, since Id.Value throws
            // otherwise.
            Session = await DataStore.GetExamSession(Session.Id.Value);

            SetBtnStyle(Session);

            TimeSpan ts = TimeSpan.FromSeconds(Session.StudiedTimeLength);
            StudyTime = ts.ToString("hh':'mm':'ss");
        }

        /// <summary>
        /// Works as a play/pause toggle: when the study loop is idle it asks the pause loop to stop
        /// and starts studying; otherwise it stops studying and starts the pause loop.
        /// </summary>
        public void StartTimer()
        {
            if (!studyTimerRunning)
            {
                stopStudyTimer = false;
                stopPauseTimer = true;

                // Expected finish is now, minus the time already studied, plus the planned length.
                // For example, a 30-minute session with 600 s studied finishes at now + 20 min; no
                // notification is set unless that time is in the future.
                DateTime endTime = DateTime.Now.AddSeconds(-Session.StudiedTimeLength).Add(TimeSpan.FromMinutes(Session.StudyLength));
                if (DateTime.Now < endTime)
                {
                    ScheduleNotification(endTime);
                }

                // The task is kept so StopTimer can await it; the pause task below is not kept.
                studyTimer = Task.Run(StudyTimer);
            }
            else
            {
                stopStudyTimer = true;
                stopPauseTimer = false;

                // Not awaited; the pause loop ends only when stopPauseTimer is set.
                Task.Run(PauseTimer);

                CancelNotification();
            }
        }

        /// <summary>
        /// Ends both loops and waits for the study loop to save the session before cancelling the
        /// notification.
        /// </summary>
        public async Task StopTimer()
        {
            stopStudyTimer = true;
            stopPauseTimer = true;
            await studyTimer;

            CancelNotification();

            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.STUDYPLAN_RECORDING_STOPPED);
        }

        private async Task StudyTimer()
        {
            // Guards against a second loop and against restarting a finished session; an early
            // return leaves the button styles as they are.
            if (studyTimerRunning || Session.Progress >= 1)
            {
                return;
            }

            var systemSound = ServiceHelper.GetService<Utils.ISystemSound>();

            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                Application.Current.Resources["PlayBtn"] = Application.Current.Resources["ButtonPause"];
            });

            // Moving the start back by the seconds already studied lets elapsed time come from the
            // clock instead of from counted ticks, so uneven delays don't skew the total.
            DateTime start = DateTime.Now.AddSeconds(-Session.StudiedTimeLength);
            
            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.STUDYPLAN_RECORDING_STARTED);

            while (true)
            {
                // Marks the loop as running; the flag is cleared only after the save below.
                studyTimerRunning = true;

                await Task.Delay(500);

                // The flag is reset on exit so the next start isn't cancelled at once.
                if (stopStudyTimer)
                {
                    stopStudyTimer = false;
                    break;
                }

                int studiedSeconds = (int)DateTime.Now.Subtract(start).TotalSeconds;

                int sessionDurationSecs = Session.StudyLength * 60;
                // Reaching the planned length clamps the stored time to exactly that length, shows
                // it, plays a sound and ends the loop. For example, a 25-minute plan is 1500 s, so
                // at 1501 s elapsed 1500 is stored.
                if (studiedSeconds >= sessionDurationSecs)
                {
                    Session.StudiedTimeLength = sessionDurationSecs;

                    TimeSpan ts = TimeSpan.FromSeconds(sessionDurationSecs);
                    StudyTime = ts.ToString("hh':'mm':'ss");

                    // Sound errors are swallowed so they cannot prevent the save below.
                    try
                    {
                        systemSound.PlaySystemSound();
                    }
                    catch (Exception)
                    {
                    }

                    break;
                }

                Session.StudiedTimeLength = studiedSeconds;

                TimeSpan ts2 = TimeSpan.FromSeconds(studiedSeconds);
                StudyTime = ts2.ToString("hh':'mm':'ss");
            }

            // Runs whenever the loop exits by pause, stop or completion, so the studied time is
            // saved each time.
            await DataStore.Update<ExamSession>(Session);

            studyTimerRunning = false;

            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                SetBtnStyle(Session);
            });
        }

        /// <summary>
        /// Counts up from zero each time it starts; pause time is only displayed, never stored.
        /// </summary>
        private async Task PauseTimer()
        {
            if (pauseTimerRunning)
            {
                return;
            }

            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                Application.Current.Resources["PlayBtn"] = Application.Current.Resources["ButtonPlay"];
                Application.Current.Resources["PauseStatus"] = Application.Current.Resources["ColorDangerLight"];
            });
            
            DateTime start = DateTime.Now;
            
            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.STUDYPLAN_RECORDING_PAUSED);

            while (true)
            {
                pauseTimerRunning = true;

                await Task.Delay(500);

                if (stopPauseTimer)
                {
                    stopPauseTimer = false;
                    break;
                }

                // Time since this pause began, truncated to whole seconds.
                int pauseTimeLength = (int)DateTime.Now.Subtract(start).TotalSeconds;

                TimeSpan ts = TimeSpan.FromSeconds(pauseTimeLength);
                PauseTime = ts.ToString("hh':'mm':'ss");
            }

            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                Application.Current.Resources["PauseStatus"] = Application.Current.Resources["ColorLightGreyLight"];
            });
            
            // Clears the display so the next pause starts at zero.
            PauseTime = "00:00:00";
            pauseTimerRunning = false;
        }

        private void ScheduleNotification(DateTime date)
        {
            // The session Id is used as the notification Id, so CancelNotification can remove it
            // with the same value; the Id is also attached as ReturningData.
            var notification = new Plugin.LocalNotification.NotificationRequest
            {
                NotificationId = (int)Session.Id,
                Title = "Completed!",
                Description = $"{Session.Subject.Name} Session Completed!",
                ReturningData = Session.Id.ToString(),
                Schedule = new Plugin.LocalNotification.NotificationRequestSchedule()
                {
                    NotifyTime = date
                }
            };

            // Plugin errors are swallowed, so the timer keeps running without a notification.
            try
            {
                Plugin.LocalNotification.LocalNotificationCenter.Current.Show(notification);
            }
            catch (Exception)
            {
            }
            
        }

        private void CancelNotification()
        {
            try
            {
                // Any exception from the plugin is ignored.
                Plugin.LocalNotification.LocalNotificationCenter.Current.Cancel((int)Session.Id);
            }
            catch (Exception)
            {
            }
            
        }
    }
}
