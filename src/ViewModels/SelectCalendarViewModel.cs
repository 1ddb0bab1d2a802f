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

        public SelectCalendarViewModel(IEnumerable<Calendar> items)
        {
            IOrderedEnumerable<IGrouping<string, Calendar>>? groups = items.Where(item => !item.IsReadOnly).OrderBy(item => item.Name).OrderBy(item => item.AccountName).GroupBy(item => item.AccountName).OrderBy(item => item.Key);

            var menuitems = new List<CalendarGrouping>();

            foreach (IGrouping<string, Calendar>? group in groups)
            {
                CalendarGrouping? calendargroup = new()
                {
                    Heading = group.Key,
                };

                foreach (Calendar? i in group)
                {
                    calendargroup.MenuItems.Add(i);
                }

                menuitems.Add(calendargroup);
            }
            Items = menuitems;
        }
    }
}
