/*
 * An observable collection of exam sessions with a heading and heading style; Sessions returns the
 * collection itself, not a copy.
 */
using System.Collections.ObjectModel;
using StudyPlanner.Models.Entities;

namespace StudyPlanner.Models
{
    public class ExamSessionGrouping : ObservableCollection<ExamSession>
    {
        public string Heading { get; set; }

        public Style HeadingStyle { get; set; }

        public ObservableCollection<ExamSession> Sessions => this;
    }
}
