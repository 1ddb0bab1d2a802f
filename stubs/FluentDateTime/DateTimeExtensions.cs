// Stands in for the FluentDateTime package's DateTimeExtensions: the same results, the time of day kept intact as the package documents.
using System.Globalization;

namespace FluentDateTime
{
    public static class DateTimeExtensions
    {
        // The week starts on the current culture's first day of the week.
        public static DateTime FirstDayOfWeek(this DateTime dateTime)
        {
            var firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            var offset = dateTime.DayOfWeek - firstDayOfWeek < 0 ? 7 : 0;
            var numberOfDaysSinceBeginningOfTheWeek = dateTime.DayOfWeek + offset - firstDayOfWeek;

            return dateTime.AddDays(-numberOfDaysSinceBeginningOfTheWeek);
        }

        public static DateTime LastDayOfWeek(this DateTime dateTime)
        {
            return dateTime.FirstDayOfWeek().AddDays(6);
        }

        public static DateTime FirstDayOfMonth(this DateTime dateTime)
        {
            return dateTime.AddDays(1 - dateTime.Day);
        }

        public static DateTime LastDayOfMonth(this DateTime dateTime)
        {
            return dateTime.AddDays(DateTime.DaysInMonth(dateTime.Year, dateTime.Month) - dateTime.Day);
        }
    }
}
