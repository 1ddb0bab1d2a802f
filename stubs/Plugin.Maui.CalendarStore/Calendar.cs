// Stands in for Plugin.Maui.CalendarStore's Calendar and CalendarEvent. AccountName is not in the plugin; the app groups calendars by it
// (on Android every calendar belongs to an account, CalendarContract.Calendars.ACCOUNT_NAME).
namespace Plugin.Maui.CalendarStore
{
    public class Calendar
    {
        internal Calendar(string id, string name, string accountName, bool isReadOnly)
        {
            Id = id;
            Name = name;
            AccountName = accountName;
            IsReadOnly = isReadOnly;
        }

        public string Id { get; }

        public string Name { get; }

        public string AccountName { get; }

        public bool IsReadOnly { get; }
    }

    public class CalendarEvent
    {
        internal CalendarEvent(string id, string calendarId)
        {
            Id = id;
            CalendarId = calendarId;
        }

        public string Id { get; }

        public string CalendarId { get; }

        public string Title { get; internal set; }

        public string Description { get; internal set; }

        public string Location { get; internal set; }

        public DateTimeOffset StartDate { get; internal set; }

        public DateTimeOffset EndDate { get; internal set; }

        public bool IsAllDay { get; internal set; }
    }
}
