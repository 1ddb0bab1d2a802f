/*
 * A study length given as a display label and a number of minutes.
 */
namespace StudyPlanner.Models
{
    public class StudyDuration
    {
        public string Label { get; set; }

        public int Minutes { get; set; }
    }
}
