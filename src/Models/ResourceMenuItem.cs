/*
 * A menu entry that pairs a display title with a URL.
 */
namespace StudyPlanner.Models
{
    public class ResourceMenuItem
    {
        public string Title { get; set; }

        public string Url { get; set; }
    }
}
