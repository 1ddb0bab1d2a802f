/*
 * Describes one export option by numeric id, title, icon and description; the constants 0 to 2 are
 * the export ids.
 */
namespace StudyPlanner.Models
{
    public class ExportMenuItem
    {
        public const int exportHtml = 0;
        public const int exportHtmlProgress = 1;
        public const int exportToCalendar = 2;

        public int id { get; set; }

        public string Title { get; set; }

        public string Icon { get; set; }

        public string Description { get; set; }
    }
}
