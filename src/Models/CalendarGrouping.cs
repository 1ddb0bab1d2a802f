/*
 * Groups calendars under a heading; Calendars returns this same list, not a copy.
 */
using System.Collections.Generic;
using Plugin.Maui.CalendarStore;

namespace StudyPlanner.Models
{
    public class CalendarGrouping : List<Calendar>
    {
        public string Heading { get; set; }

        public List<Calendar> Calendars => this;
    }
}
