/*
 * Backs a subject editor by exposing the subject, a list of preferred session length options and a
 * colour for the delete-exam control. The constructor builds the options, with Automatic as the
 * zero entry. It then either keeps the given subject or, when none is passed, creates one with a
 * single exam three months from today. SelectedStudyDuration translates between the subject's
 * PreferredSessionLength minutes and the matching option.
 */
using StudyPlanner.Models.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace StudyPlanner.ViewModels
{
    public class AddEditSubjectViewModel : BaseViewModel
    {
        private Models.Entities.Subject subject;
        public Models.Entities.Subject Subject
        {
            get => subject;
            set => SetProperty(ref subject, value);
        }

        /// <summary>
        /// Grey by default; it becomes the danger colour only when an existing subject has more
        /// than one exam.
        /// </summary>
        Color deleteExamColour;
        public Color DeleteExamColour
        {
            get => deleteExamColour;
            set => SetProperty(ref deleteExamColour, value);
        }

        private List<Models.StudyDuration> studyDuration;
        public List<Models.StudyDuration> StudyDuration
        {
            get => studyDuration;
            set => SetProperty(ref studyDuration, value);
        }

        /// <summary>
        /// Yields null when the stored length matches no option; a null selection throws in the
        /// setter.
        /// </summary>
        public Models.StudyDuration SelectedStudyDuration
        {
            get => StudyDuration.Where(x => x.Minutes == Subject.PreferredSessionLength).FirstOrDefault();
            set => Subject.PreferredSessionLength = value.Minutes;
        }    

        public AddEditSubjectViewModel(Subject subject = null)
        {
            Subject = subject;
            
            StudyDuration =
                new List<Models.StudyDuration>
                {
                    new Models.StudyDuration { Label = "Automatic", Minutes = 0 }
                };

            float max = Constants.MaxSelectableStudyHours * 60 / (float)Constants.SessionLengthMins;
            for (int i = 1; i <= max; i++)
            {
                int mins = Constants.SessionLengthMins * i; 
                
                if (mins < Constants.MinSelectableStudyMins)
                {
                    continue;
                }

                TimeSpan span = TimeSpan.FromMinutes(mins);
                string label = span.ToString("hh'hr 'mm'm'");
                
                StudyDuration.Add(
                    new Models.StudyDuration
                    {
                        Label = label,
                        Minutes = mins
                    });
            }

            // Resources are read by key and cast, so a missing key or a non-Color entry throws
            // here.
            DeleteExamColour = (Color)Application.Current.Resources["ColorLightGreyLight"];

            if (Subject != null)
            {
                if (Subject.Exams.Count > 1)
                {
                    DeleteExamColour = (Color)Application.Current.Resources["ColorDangerLight"];
                }
            }
            else
            {
                // A new subject starts with one exam so the exam list is never empty; with one
                // exam the delete colour stays grey.
                Subject = new Models.Entities.Subject
                {
                    Exams = new ObservableCollection<Exam>
                    {
                        new Exam { ExamDateTime = DateTime.Today.AddMonths(3) }
                    }
                };
            }
        }
    }
}
