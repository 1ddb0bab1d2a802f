/*
 * Holds the choices for adding a study session to the plan: a subject, a date that defaults to
 * today, and a session length. The constructor builds the length options. Refresh then loads
 * subjects from the data store and picks the first one if none is selected yet. Setting a subject
 * also preselects the option matching that subject's preferred length, so StudyDuration must exist
 * before any subject is set.
 */
using StudyPlanner.Models.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace StudyPlanner.ViewModels
{
    public class AddToPlanViewModel : BaseViewModel
    {
        private List<Subject> subjects;
        public List<Subject> Subjects
        {
            get => subjects;
            set => SetProperty(ref subjects, value);
        }

        private Subject selectedSubject;
        public Subject SelectedSubject
        {
            get => selectedSubject;
            set
            {
                // Runs before the subject changes; a null subject compares every option against
                // null, matches none and clears the length, while a preferred length of 0 selects
                // None.
                SelectedStudyDuration = StudyDuration.Where(x => x.Minutes == value?.PreferredSessionLength).FirstOrDefault();

                SetProperty(ref selectedSubject, value);
            }
        }

        private DateTime selectedDate = DateTime.Today;
        public DateTime SelectedDate
        {
            get => selectedDate;
            set => SetProperty(ref selectedDate, value);
        }

        private List<Models.StudyDuration> studyDuration;
        public List<Models.StudyDuration> StudyDuration
        {
            get => studyDuration;
            set => SetProperty(ref studyDuration, value);
        }

        Models.StudyDuration selectedStudyDuration;
        public Models.StudyDuration SelectedStudyDuration
        {
            get => selectedStudyDuration;
            set => SetProperty(ref selectedStudyDuration, value);
        }

        public AddToPlanViewModel()
        {
            StudyDuration =
                new List<Models.StudyDuration>
                {
                    new Models.StudyDuration { Label = "None", Minutes = 0 }
                };

            // No minimum filter applies here, unlike the subject and availability editors, so
            // every session-length multiple up to the maximum is offered.
            float max = Constants.MaxSelectableStudyHours * 60 / (float)Constants.SessionLengthMins;
            for (int i = 1; i <= max; i++)
            {
                TimeSpan span = TimeSpan.FromMinutes(Constants.SessionLengthMins * i);
                string label = span.ToString("hh'hr 'mm'm'");
                StudyDuration.Add(
                    new Models.StudyDuration
                    {
                        Label = label,
                        Minutes = Constants.SessionLengthMins * i
                    });
            }
        }

        public async Task Refresh()
        {
            Subjects = await DataStore.GetSubjectsAsync();

            // Keeps an existing selection across refreshes; if the store returns no subjects,
            // FirstOrDefault leaves the selection null.
            if (SelectedSubject == null)
            {
                SelectedSubject = Subjects.FirstOrDefault();
            }
        }
    }
}
