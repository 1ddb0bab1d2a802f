/*
 * Backs an editor that sets a study length for each weekday on one StudyBlock, picked from a
 * shared list of duration options. The constructor builds the block and the list first, and each
 * weekday selector then translates between the block's stored minutes and a list entry. A
 * selector's getter finds the option whose Minutes equals that day's stored length, and its setter
 * writes the chosen option's minutes back onto the block. Every selector getter assumes both
 * StudyDuration and StudyBlock are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace StudyPlanner.ViewModels
{
    internal class AddEditAvailabilityViewModel : BaseViewModel
    {
        private List<Models.StudyDuration> studyDuration;
        public List<Models.StudyDuration> StudyDuration
        {
            get => studyDuration;
            set => SetProperty(ref studyDuration, value);
        }

        private Models.Entities.StudyBlock block;
        public Models.Entities.StudyBlock StudyBlock
        {
            get => block;
            set => SetProperty(ref block, value);
        }

        /// <summary>
        /// Yields null when the stored minutes match no generated option; the setter dereferences
        /// value, so a null selection throws.
        /// </summary>
        public Models.StudyDuration SelectedStudyDurationMonday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.MondayStudyLength).FirstOrDefault();
            set => StudyBlock.MondayStudyLength = value.Minutes;
        }

        public Models.StudyDuration SelectedStudyDurationTuesday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.TuesdayStudyLength).FirstOrDefault();
            set => StudyBlock.TuesdayStudyLength = value.Minutes;
        }

        public Models.StudyDuration SelectedStudyDurationWednesday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.WednesdayStudyLength).FirstOrDefault();
            set => StudyBlock.WednesdayStudyLength = value.Minutes;
        }

        public Models.StudyDuration SelectedStudyDurationThursday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.ThursdayStudyLength).FirstOrDefault();
            set => StudyBlock.ThursdayStudyLength = value.Minutes;
        }

        public Models.StudyDuration SelectedStudyDurationFriday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.FridayStudyLength).FirstOrDefault();
            set => StudyBlock.FridayStudyLength = value.Minutes;
        }

        public Models.StudyDuration SelectedStudyDurationSaturaday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.SaturdayStudyLength).FirstOrDefault();
            set => StudyBlock.SaturdayStudyLength = value.Minutes;
        }

        public Models.StudyDuration SelectedStudyDurationSunday
        {
            get => StudyDuration.Where(x => x.Minutes == StudyBlock.SundayStudyLength).FirstOrDefault();
            set => StudyBlock.SundayStudyLength = value.Minutes;
        }

        /// <summary>
        /// A null argument is replaced by a new StudyBlock, so the selectors always have a block to
        /// read and write.
        /// </summary>
        public AddEditAvailabilityViewModel(Models.Entities.StudyBlock studyBlock = null)
        {
            Title = "Add Availability";
            StudyBlock = studyBlock;
            if (StudyBlock == null)
            {
                StudyBlock = new Models.Entities.StudyBlock();
            }

            // The zero-minute None entry comes first, so a day with no study still maps to an
            // option.
            StudyDuration =
                new List<Models.StudyDuration>
                {
                    new Models.StudyDuration { Label = "None", Minutes = 0 }
                };

            // Number of session-length steps that fit in the maximum hours; the loop below runs
            // for each whole step. If the maximum were 4 hours and sessions 30 minutes, max would
            // be 8, giving 30 to 240 minutes.
            float max = Constants.MaxSelectableStudyHours * 60 / (float)Constants.SessionLengthMins;
            for (int i = 1; i <= max; i++)
            {
                int mins = Constants.SessionLengthMins * i;

                // Steps shorter than the minimum are dropped, so the smallest non-zero option is
                // the first session-length multiple at or above that minimum.
                if (mins < Constants.MinSelectableStudyMins)
                {
                    continue;
                }

                TimeSpan span = TimeSpan.FromMinutes(mins);
                // Formats a length as hours and minutes, for example 90 minutes becomes 01hr 30m.
                string label = span.ToString("hh'hr 'mm'm'");

                StudyDuration.Add(
                    new Models.StudyDuration
                    {
                        Label = label,
                        Minutes = mins
                    });
            }
        }
    }
}
