/*
 * Turns a set of calendars into headed groups for a picker. Read-only calendars are dropped and
 * the rest are grouped by account name, with the groups sorted by that name. The result is built
 * once in the constructor and published through Items.
 */
using StudyPlanner.Models;
using System.Collections.Generic;
using System.Linq;
using FluentDateTime;
using Plugin.Maui.CalendarStore;

namespace StudyPlanner.ViewModels
{
    public class SelectCalendarViewModel : BaseViewModel
    {
        private List<CalendarGrouping> items;
        public List<CalendarGrouping> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public SelectCalendarViewModel(IEnumerable<Calendar> calendars)
        {
            // OrderBy is a stable sort, so sorting by Name and then by AccountName leaves
            // calendars in name order within each account. GroupBy keeps that order inside each
            // group, and the last OrderBy sorts the groups by account.
            IOrderedEnumerable<IGrouping<string, Calendar>>? groups = calendars.Where(item => !item.IsReadOnly).OrderBy(item => item.Name).OrderBy(item => item.AccountName).GroupBy(item => item.AccountName).OrderBy(item => item.Key);

            var groupings = new List<CalendarGrouping>();

            foreach (IGrouping<string, Calendar>? group in groups)
            {
                CalendarGrouping? calendargroup = new()
                {
                    Heading = group.Key,
                };

                foreach (Calendar? calendar in group)
                {
                    calendargroup.Calendars.Add(calendar);
                }

                groupings.Add(calendargroup);
            }
            Items = groupings;
        }
    }
}
