/*
 * Plain import model holding an exam name and its date string.
 */
namespace StudyPlanner.Models.Import
{
	public class Exam
	{
		public string examName { get; set; }
		public string date { get; set; }
		public Exam()
		{
		}
	}
}
