/*
 * Edits the planned length and, optionally, the studied time of an exam session, with the studied
 * time split into hours, minutes and seconds. All edits go to a new ExamSession built from the one
 * passed in. Each of the three time parts is read from StudiedTimeLength the first time it is
 * accessed and then cached. Setting any part rebuilds StudiedTimeLength from all three.
 */
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StudyPlanner.ViewModels
{
    public class EditBeginStudyPeriodViewModel : BaseViewModel
    {
        private ExamSession session;
        public ExamSession Session
        {
            get => session;
            set => SetProperty(ref session, value);
        }

        private bool showTimeStudied;
        public bool ShowTimeStudied
        {
            get => showTimeStudied;
            set => SetProperty(ref showTimeStudied, value);
        }

        private List<StudyDuration> studyDuration;
        public List<StudyDuration> StudyDuration
        {
            get => studyDuration;
            set => SetProperty(ref studyDuration, value);
        }        
        /// <summary>
        /// Hours come from TotalHours, so times over a day keep all their hours here instead of
        /// wrapping; for example, 5400 s gives 1 h, 30 min and 0 s.
        /// </summary>
        private int? sessionHours = null;
        public int? SessionHours
        {
            get
            {
                if (!sessionHours.HasValue)
                {
                    TimeSpan ts = TimeSpan.FromSeconds(Session.StudiedTimeLength);
                    sessionHours = (int)ts.TotalHours;
                }
                return sessionHours;
            }
            set
            {
                // The other two parts are read through their getters, so they are loaded from the
                // session first if not yet cached; value must be non-null. For example, 2 h and 15
                // min store 8100 s.
                TimeSpan ts = new TimeSpan(value.Value, SessionMins.Value, SessionSecs.Value);
                Session.StudiedTimeLength = (int)ts.TotalSeconds;

                SetProperty(ref sessionHours, value);
            }
        }

        private int? sessionMins = null;
        public int? SessionMins
        {
            get
            {
                if (!sessionMins.HasValue)
                {
                    TimeSpan ts = TimeSpan.FromSeconds(Session.StudiedTimeLength);
                    // Minutes and seconds use the 0–59 components, so the three parts together
                    // rebuild the total.
                    sessionMins = ts.Minutes;
                }
                return sessionMins;
            }
            set
            {
                TimeSpan ts = new TimeSpan(SessionHours.Value, value.Value, SessionSecs.Value);
                Session.StudiedTimeLength = (int)ts.TotalSeconds;

                SetProperty(ref sessionMins, value);
            }
        }

        private int? sessionSecs = null;
        public int? SessionSecs
        {
            get
            {
                if (!sessionSecs.HasValue)
                {
                    TimeSpan ts = TimeSpan.FromSeconds(Session.StudiedTimeLength);
                    sessionSecs = ts.Seconds;
                }
                return sessionSecs;
            }
            set
            {
                // For example, 1 h and 30 min with a new value of 45 s store 5445 seconds.
                TimeSpan ts = new TimeSpan(SessionHours.Value, SessionMins.Value, value.Value);
                Session.StudiedTimeLength = (int)ts.TotalSeconds;

                SetProperty(ref sessionSecs, value);
            }
        }

        /// <summary>
        /// Yields null when the planned length matches no option; a null selection throws in the
        /// setter.
        /// </summary>
        public StudyDuration SelectedStudyDuration
        {
            get => StudyDuration.Where(x => x.Minutes == Session.StudyLength).FirstOrDefault();
            set => Session.StudyLength = value.Minutes;
        }

        public EditBeginStudyPeriodViewModel(ExamSession examSession, bool showTimeStudied)
        {
            Session = new ExamSession(examSession);
            ShowTimeStudied = showTimeStudied;

            StudyDuration =
                new List<StudyDuration>
                {
                    new StudyDuration { Label = "None", Minutes = 0 }
                };

            // Offers every session-length multiple up to the maximum, with no minimum filter.
            float max = Constants.MaxSelectableStudyHours * 60 / (float)Constants.SessionLengthMins;
            for (int i = 1; i <= max; i++)
            {
                TimeSpan span = TimeSpan.FromMinutes(Constants.SessionLengthMins * i);
                string label = span.ToString("hh'hr 'mm'm'");
                StudyDuration.Add(
                    new StudyDuration
                    {
                        Label = label,
                        Minutes = Constants.SessionLengthMins * i
                    });
            }
        }
    }
}
