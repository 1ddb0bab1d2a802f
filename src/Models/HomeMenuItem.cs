/*
 * One menu entry identified by a MenuItemType, with image, title, alt text and a border flag.
 */
namespace StudyPlanner.Models
{
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Image { get; set; }

        public string Title { get; set; }

        public bool Border { get; set; }

        public string AltText { get; set; }
    }
}
