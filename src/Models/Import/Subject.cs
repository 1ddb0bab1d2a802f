/*
 * Plain import model holding a subject name and its list of exams.
 */
using System.Collections.Generic;

namespace StudyPlanner.Models.Import
{
	public class Subject
	{
		public string subjectName { get; set; }
		public List<Exam> exams { get; set; }
		public Subject()
		{
		}
	}
}
