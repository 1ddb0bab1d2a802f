/*
 * Persisted study session row that links an exam, a subject and a study block, and also carries
 * bindable display state. Setting StudyLength (minutes) or StudiedTimeLength (seconds) recomputes
 * Progress, TimeRemaining and ProgressBg, which raise change notifications through SetProperty
 * from Bindable. Members marked Ignore are not stored columns. The display getters parse the
 * stored SessionDate string and read the related Subject's exams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using SQLiteNetExtensions.Attributes;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Models.Entities
{
    public class ExamSession : Bindable
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        [ForeignKey(typeof(Exam))]
        public int? ExamId { get; set; }

        [ForeignKey(typeof(Subject))]
        public int? SubjectId { get; set; }

        [ForeignKey(typeof(StudyBlock))]
        public int? StudyBlockId { get; set; }

        public string SessionDate { get; set; }

        public string? calendarId { get; set; }

        int studyLength;
        public int StudyLength
        {
            get { return studyLength; }
            set
            {
                studyLength = value;
                // For example, StudyLength 30 with 900 seconds studied gives 900 / 1800 = 0.5, so
                // the session is not completed and 00:15:00 remains. With StudyLength 0, float
                // division gives NaN when nothing is studied, which is not completed, or infinity
                // otherwise, which is completed.
                Progress = studiedTimeLength / (StudyLength * 60f);
                if (Progress >= 1) { TimeRemaining = "Completed"; } else {
                    TimeRemaining = $"Time Remaining: {(TimeSpan.FromMinutes(StudyLength) - TimeSpan.FromSeconds(studiedTimeLength)).ToString(@"hh\:mm\:ss")}";
                }

                // TryGetValue leaves ProgressBg unchanged when the style key is absent from the
                // application resources.
                if (Progress >= 1) { if (Application.Current.Resources.TryGetValue("ProgressBarComplete", out var resource)) ProgressBg= (Style)resource; } else { if (Application.Current.Resources.TryGetValue("ProgressBarActive", out var resource)) ProgressBg = (Style)resource; }
                
            }
        }

        int studiedTimeLength;
        public int StudiedTimeLength
        {
            get { return studiedTimeLength; }
            set
            {
                studiedTimeLength = value;
                // Same recomputation as in StudyLength, so whichever length is assigned last
                // determines the final Progress.
                Progress = studiedTimeLength / (StudyLength * 60f);
                if (Progress >= 1) { TimeRemaining = "Completed"; } else
                {
                    TimeRemaining = $"Time Remaining: {(TimeSpan.FromMinutes(StudyLength) - TimeSpan.FromSeconds(studiedTimeLength)).ToString(@"hh\:mm\:ss")}";
                }

                // The resource indexer throws when the key is absent, unlike the TryGetValue
                // lookup in the StudyLength setter.
                if (Progress >= 1) { ProgressBg = (Style)Application.Current.Resources["ProgressBarComplete"]; } else { ProgressBg = (Style)Application.Current.Resources["ProgressBarActive"]; }

            }
        }


        [ManyToOne]
        public StudyBlock? StudyBlock { get; set; }

        [ManyToOne]
        public Exam Exam { get; set; }

        [ManyToOne]
        public Subject Subject { get; set; }

        [Ignore]
        public bool IsExamDay { get; set; } = false;

        [Ignore]
        public List<Exam> ExamDayExams { get; set; }

        [Ignore]
        public bool IsUsedToCreatePlan { get; set; }

        /// <summary>
        /// Scales the 0–1 ratio to a percentage, so a Progress of 0.5 gives 50.
        /// </summary>
        [Ignore]
        public double ProgressFull { get { return Progress * 100; } }

        double progress;
        [Ignore]
        public double Progress { get
            {
                return progress;
            }
            set
            {
                SetProperty(ref progress, value);
            }
        }

        string timeRemaining;
        [Ignore]
        public string TimeRemaining { get
            {
                return timeRemaining;
            }
            set
            {
                SetProperty(ref timeRemaining, value);
            }
        }


        Style progressBg;
        [Ignore]
        public Style ProgressBg { get
            {
                return progressBg;
            }
            set
            {
                SetProperty(ref progressBg, value);
            }
        }


        [Ignore]
        public bool IsToday { get { if (DateTime.Today == DateTime.Parse(SessionDate).Date) { return true; } return false; } }


        [Ignore]
        public string SessionDateStr { get
            {
                DateTime dt;
                if (DateTime.TryParse(SessionDate, out dt)) { return dt.ToString("dd MMMM yyyy"); }
                return "Ops something is wrong...";
            }
        }

        [Ignore]
        public string StudyLengthStr
        { get
            {
                TimeSpan sessionLength = TimeSpan.FromMinutes(StudyLength);
                // For example, 45 minutes gives "45m" and 90 minutes gives "1hr 30m". The h
                // specifier shows only the hours component, so whole days are dropped from 24
                // hours or more.
                if(sessionLength < TimeSpan.FromHours(1)) { return sessionLength.ToString(@"mm\m"); } 
                return sessionLength.ToString(@"h\h\r\ mm\m");
            }
        }

        [Ignore]
        public string StudyLengthStrHtml
        {
            get
            {
                TimeSpan sessionLength = TimeSpan.FromMinutes(StudyLength);
                if (sessionLength < TimeSpan.FromHours(1)) { return sessionLength.ToString(@"mm\m"); }
                return sessionLength.ToString(@"h\h\r\ mm\m");
            }
        }

        [Ignore]
        public string NextExam
        {
            get {
                // Needs Subject and its Exams loaded. Only dates are compared, so an exam earlier
                // today still counts. Returns an empty string when no exam qualifies.
                Exam? nextExam = this.Subject.Exams.Where(item => item.ExamDateTime.Date >= DateTime.Today).OrderBy(item => item.ExamDateTime).FirstOrDefault();
                if(nextExam != null) { return nextExam.Name; } else { return ""; }
            }
        }

        public ExamSession() { }

        /// <summary>
        /// Both length setters recompute the progress state, so after construction it reflects both
        /// copied values. Subject, Exam and StudyBlock references are shared, not cloned.
        /// IsExamDay, ExamDayExams and IsUsedToCreatePlan are not copied.
        /// </summary>
        public ExamSession(ExamSession session)
        {
            this.Id = session.Id;
            this.ExamId = session.ExamId;
            this.SubjectId = session.SubjectId;
            this.StudyBlockId = session.StudyBlockId;
            this.SessionDate = session.SessionDate;
            this.calendarId = session.calendarId;
            this.StudyLength = session.StudyLength;
            this.StudiedTimeLength = session.StudiedTimeLength;
            this.Subject = session.Subject;
            this.Exam = session.Exam;
            this.StudyBlock = session.StudyBlock;
        }
    }
}
