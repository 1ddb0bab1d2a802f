/*
 * Persisted exam row belonging to one subject, which owns its study sessions with cascading
 * operations. The date is stored as a sortable "s" string and is exposed through ExamDateTime,
 * which parses and formats it. Members marked Ignore are not stored.
 */
using System;
using System.Collections.ObjectModel;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace StudyPlanner.Models.Entities
{
    public class Exam
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }

        [ForeignKey(typeof(Subject))]
        public int? SubjectId { get; set; }

        public string Name { get; set; }

        public string ExamDate { get; set; }

        [ManyToOne]
        public Subject? Subject { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public ObservableCollection<ExamSession> ExamSessions { get; set; }

        [Ignore]
        public DateTime ExamDateTime
        {
            get
            {
                // A null ExamDate is replaced with today at midnight, so reading this property can
                // change the stored value.
                if(ExamDate == null) { ExamDate = DateTime.Today.ToString("s"); }
                return DateTime.Parse(ExamDate);
            }
            set { ExamDate = value.ToString("s"); }
        }

        [Ignore]
        public string GetNextExamDateStr { get { return ExamDateTime.ToString("dd MMMM yyyy"); } }


    }

}
