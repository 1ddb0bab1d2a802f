/*
 * Persisted subject with a name, a preferred session length and a priority, owning its exams and
 * sessions with cascading operations. Setting Priority picks the heading styles and the
 * LOW/MEDIUM/HIGH Level. The next-exam getters pick the earliest exam dated today or later. The
 * style fields read Application.Current.Resources at construction, so the resources must exist
 * before any Subject is created.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SQLite;
using SQLiteNetExtensions.Attributes;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Models.Entities
{
    public class Subject : Bindable
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        
        public string Name { get; set; }

        public int PreferredSessionLength { get; set; }

        double priority;
        public double Priority {
            get
            {
                return priority;
            }
            set
            {
                SetProperty(ref priority, value);

                // Bands: below 33.333336 is LOW with success styling, below 66.66667 is MEDIUM
                // with warning styling and black text, and up to 100 is HIGH with danger styling.
                // A value such as 50 gives MEDIUM, a negative value gives LOW, and a value above
                // 100 leaves the styles and Level unchanged.
                if (priority < 33.333336f) { HeadingStyle = (Style)Application.Current.Resources["IndicationSuccess"]; HeadingTextStyle = (Style)Application.Current.Resources["IndicationText"]; Level = "LOW"; } else
                    if (priority < 66.66667f) { HeadingStyle = (Style)Application.Current.Resources["IndicationWarning"]; HeadingTextStyle = (Style)Application.Current.Resources["IndicationTextBlack"]; Level = "MEDIUM"; } else
                        if (priority <= 100) { HeadingStyle = (Style)Application.Current.Resources["IndicationDanger"]; HeadingTextStyle = (Style)Application.Current.Resources["IndicationText"]; Level = "HIGH"; }
            } 
        }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public ObservableCollection<Exam> Exams { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public ObservableCollection<ExamSession> ExamSessions { get; set; }

        Style headingStyle = (Style)Application.Current.Resources["IndicationSuccess"];
        [Ignore]
        public Style HeadingStyle { get
            {
                return headingStyle;
            }
            set
            {
                SetProperty(ref headingStyle, value);
            }
        }

        Style headingTextStyle = (Style)Application.Current.Resources["IndicationText"];
        [Ignore]
        public Style HeadingTextStyle { get
            {
                return headingTextStyle;
            }
            set
            {
                SetProperty(ref headingTextStyle, value);
            }
        }

        string level = "LOW";
        /// <summary>
        /// Not marked Ignore, so SQLite-net stores it as a column along with Priority.
        /// </summary>
        public string Level { get
            {
                return level;
            }
            set
            {
                SetProperty(ref level, value);
            }
        }

        [Ignore]
        public string GetNextExamDateStr { get {
                // Needs Exams loaded. Only dates are compared, so an exam earlier today still
                // qualifies. Returns an empty string when there is none.
                Exam? nextexam = Exams.Where(x => x.ExamDateTime.Date >= DateTime.Today).OrderBy(x => x.ExamDateTime).FirstOrDefault();
                if (nextexam != null) { return nextexam.ExamDateTime.ToString("dd MMMM yyyy"); } else { return ""; }
                
            }
        }

        [Ignore]
        public string GetNextExamTimeStr
        {
            get
            {
                Exam? nextexam = Exams.Where(x => x.ExamDateTime.Date >= DateTime.Today).OrderBy(x => x.ExamDateTime).FirstOrDefault();
                if (nextexam != null) { return nextexam.ExamDateTime.ToString("HH:mm"); } else { return ""; }

            }
        }

        [Ignore]
        public DateTime? GetNextExamDate
        {
            get
            {
                // Returns only the date part of the earliest upcoming exam, or null when no exam
                // is dated today or later.
                Exam? nextexam = Exams.Where(x => x.ExamDateTime.Date >= DateTime.Today).OrderBy(x => x.ExamDateTime).FirstOrDefault();
                if (nextexam != null) { return nextexam.ExamDateTime.Date; }
                return null;
            }
        }

        [Ignore]
        public string PreferredSessionLengthStr
        {
            get
            {
                TimeSpan sessionLength = TimeSpan.FromMinutes(PreferredSessionLength);
                // Zero means automatic length. For example, 45 gives "45m" and 90 gives "1hr 30m".
                if (sessionLength == TimeSpan.FromMinutes(0)) { return "Automatic"; }
                if (sessionLength < TimeSpan.FromHours(1)) { return sessionLength.ToString(@"mm\m"); }
                return sessionLength.ToString(@"h\h\r\ mm\m");
            }
        }
    }
}
