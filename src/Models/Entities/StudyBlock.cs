/*
 * Persisted study block: a tagged date range with a study length in minutes for each weekday,
 * owning its sessions with cascading operations. Dates are stored as sortable "s" strings and
 * exposed as DateTime through properties marked Ignore. A default block has no range: its date
 * getters return the minimum DateTime and its setters do nothing.
 */
using System;
using System.Collections.ObjectModel;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace StudyPlanner.Models.Entities
{
    public class StudyBlock
    {
        /// <summary>
        /// Default DateTime value, which is the minimum, returned as both start and end for a
        /// default block.
        /// </summary>
        DateTime emptyDateTime = new DateTime();

        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public string Tag { get; set; }

        public bool IsDefault { get; set; }

        public int MondayStudyLength { get; set; }

        public int TuesdayStudyLength { get; set; }

        public int WednesdayStudyLength { get; set; }

        public int ThursdayStudyLength { get; set; }

        public int FridayStudyLength { get; set; }

        public int SaturdayStudyLength { get; set; }

        public int SundayStudyLength { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public ObservableCollection<ExamSession> ExamSessions { get; set; }

        [Ignore]
        public string StudyPerWeekStr
        {
            get
            {
                // For example, 1500 minutes in total is 25 hours, which prints as "25hr 0m".
                // Casting TotalHours keeps hours past a day, and the minutes are not zero-padded.
                int totalLength = MondayStudyLength + TuesdayStudyLength + WednesdayStudyLength + ThursdayStudyLength + FridayStudyLength + SaturdayStudyLength + SundayStudyLength;
                TimeSpan sessionLength = TimeSpan.FromMinutes(totalLength);
                if (sessionLength < TimeSpan.FromHours(1)) { return sessionLength.ToString(@"mm\m"); }
                return (int)sessionLength.TotalHours + "hr " + sessionLength.Minutes + "m";
            }
        }

        [Ignore]
        public int StudyPerWeek
        {
            get
            {
                return MondayStudyLength + TuesdayStudyLength + WednesdayStudyLength + ThursdayStudyLength + FridayStudyLength + SaturdayStudyLength + SundayStudyLength;
            }
        }

        [Ignore]
        public DateTime StartDateTime
        {
            get
            {
                if (IsDefault) { return emptyDateTime; }
                // A missing start becomes today and a missing end becomes today plus ten days, and
                // both are written back into the stored strings.
                if (StartDate == null) { StartDate = DateTime.Today.ToString("s"); }
                return DateTime.Parse(StartDate);
            }
            set
            { 
                if (!IsDefault) {
                    StartDate = value.ToString("s"); 
                }
            }
        }

        [Ignore]
        public DateTime EndDateTime
        {
            get
            {
                if (IsDefault) { return emptyDateTime; }
                if (EndDate == null) { EndDate = DateTime.Today.AddDays(10).ToString("s"); } 
                return DateTime.Parse(EndDate);
            }
            set
            {
                if (!IsDefault)
                {
                    EndDate = value.ToString("s");
                }
            }
        }

        [Ignore]
        public string StartDateStr
        {
            get
            {
                DateTime dt;
                // Parses the raw string rather than StartDateTime, so a default block with no
                // stored date shows the fallback text instead of the minimum date.
                if (DateTime.TryParse(StartDate, out dt)) { return dt.ToString("dd MMMM yyyy"); }
                return "Ops something is wrong...";
            }
        }

        [Ignore]
        public string EndDateStr
        {
            get
            {
                DateTime dt;
                if (DateTime.TryParse(EndDate, out dt)) { return dt.ToString("dd MMMM yyyy"); }
                return "Ops something is wrong...";
            }
        }


    }
}
