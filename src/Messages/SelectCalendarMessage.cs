/*
 * Message carrying one Plugin.Maui.CalendarStore Calendar, set at construction and settable
 * afterward.
 */
using Plugin.Maui.CalendarStore;

namespace StudyPlanner.Messages
{
    public class SelectCalendarMessage
    {
        public Calendar SelectedCalendar { get; set; }

        public SelectCalendarMessage(Calendar calendar)
        {
            SelectedCalendar = calendar;
        }
    }
}
