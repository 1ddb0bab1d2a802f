// Stands in for Plugin.Maui.CalendarStore's ICalendarStore and CalendarStore.Default: the device's calendars and events, kept in memory.
namespace Plugin.Maui.CalendarStore
{
    /// <summary>
    /// The plugin's ICalendarStore also has members such as GetEvents and DeleteEvent; this stub
    /// declares only these four.
    /// </summary>
    public interface ICalendarStore
    {
        Task<IEnumerable<Calendar>> GetCalendars();

        Task<CalendarEvent> GetEvent(string eventId);

        Task<string> CreateEvent(string calendarId, string title, string description, string location,
            DateTimeOffset startDateTime, DateTimeOffset endDateTime, bool isAllDay);

        Task UpdateEvent(string eventId, string title, string description, string location,
            DateTimeOffset startDateTime, DateTimeOffset endDateTime, bool isAllDay);
    }

    public class CalendarStore : ICalendarStore
    {
        public static CalendarStore Default { get; } = new();

        readonly List<Calendar> calendars = new();
        readonly Dictionary<string, CalendarEvent> events = new();
        int lastCalendarId;
        int lastEventId;

        // the events on the device, by id
        public IReadOnlyDictionary<string, CalendarEvent> Events => events;

        // gives the device a calendar (an account's calendar, as the user set it up)
        public Calendar AddCalendar(string name, string accountName, bool isReadOnly)
        {
            var calendar = new Calendar((++lastCalendarId).ToString(), name, accountName, isReadOnly);
            calendars.Add(calendar);
            return calendar;
        }

        public void Reset()
        {
            calendars.Clear();
            events.Clear();
            lastCalendarId = 0;
            lastEventId = 0;
        }

        public Task<IEnumerable<Calendar>> GetCalendars()
        {
            return Task.FromResult<IEnumerable<Calendar>>(calendars.ToList());
        }

        // as the plugin does on Android, an id with no event throws
        public Task<CalendarEvent> GetEvent(string eventId)
        {
            return Task.FromResult(Find(eventId));
        }

        public Task<string> CreateEvent(string calendarId, string title, string description, string location,
            DateTimeOffset startDateTime, DateTimeOffset endDateTime, bool isAllDay)
        {
            if (!calendars.Any(c => c.Id == calendarId))
                throw new InvalidOperationException($"No calendar found for ID {calendarId}.");

            var calendarEvent = new CalendarEvent((++lastEventId).ToString(), calendarId);
            Fill(calendarEvent, title, description, location, startDateTime, endDateTime, isAllDay);
            events.Add(calendarEvent.Id, calendarEvent);
            return Task.FromResult(calendarEvent.Id);
        }

        public Task UpdateEvent(string eventId, string title, string description, string location,
            DateTimeOffset startDateTime, DateTimeOffset endDateTime, bool isAllDay)
        {
            Fill(Find(eventId), title, description, location, startDateTime, endDateTime, isAllDay);
            return Task.CompletedTask;
        }

        CalendarEvent Find(string eventId)
        {
            if (!events.TryGetValue(eventId, out var calendarEvent))
                throw new InvalidOperationException($"No event found for ID {eventId}.");
            return calendarEvent;
        }

        static void Fill(CalendarEvent calendarEvent, string title, string description, string location,
            DateTimeOffset startDateTime, DateTimeOffset endDateTime, bool isAllDay)
        {
            calendarEvent.Title = title;
            calendarEvent.Description = description;
            calendarEvent.Location = location;
            calendarEvent.StartDate = startDateTime;
            calendarEvent.EndDate = endDateTime;
            calendarEvent.IsAllDay = isAllDay;
        }
    }
}
