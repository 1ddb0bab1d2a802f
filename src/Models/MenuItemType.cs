/*
 * Menu entry identifiers. The underlying values run from 0 in declaration order, so reordering
 * changes them.
 */
namespace StudyPlanner.Models
{
    public enum MenuItemType
    {
        Browse,
        Home,
        AddImport,
        AddManual,
        Subjects,
        Priority,
        Availability,
        Resources,
        History,
        MyPlan,
        MyProgress,
        Export,
        Accessibility,
        Test,
        Report,
        Dark,
        Privacy,
        Light
    }
}
