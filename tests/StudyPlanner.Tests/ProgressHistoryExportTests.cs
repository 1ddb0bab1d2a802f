/*
 * Checks the progress, history and export pages against a fixed data set. StartWithPlan accepts
 * the launch screen and stores two subjects and six sessions, with dates given as day offsets from
 * today. The tests open a page through the menu and run its handlers with app.Tap. They then read
 * the view-model figures, the files attached to composed mails, the analytics events, the alerts,
 * and the events written to CalendarStore.Default. The calendar tests share ExportToCalendar,
 * which selects the third export entry and answers the calendar popup.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Mopups.Services;
using Plugin.Maui.CalendarStore;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.ViewModels;
using StudyPlanner.Views;
using StudyPlanner.Views.Modals;

namespace StudyPlanner.Tests;

public class ProgressHistoryExportTests
{
    static DateTime Today => DateTime.Today;

    /// <summary>
    /// Sessions are (day, planned minutes, studied seconds). Maths plans 30+60+30+30=150 minutes
    /// and studied 3600+900 seconds, which is 75 minutes. Physics plans 30+60=90 minutes and
    /// studied 1200 seconds, which is 20 minutes. Days -41 and -40 are history, day 0 is today, and
    /// day 40 lies ahead.
    /// </summary>
    static async Task<TestApp> StartWithPlan()
    {
        var app = await TestApp.StartAsync();
        await app.Tap(app.ShownAs<PPLaunchScreenPage>(), "Accept");
        var maths = await AddSubject(app, "Maths", "Maths paper 1", 50);
        var physics = await AddSubject(app, "Physics", "Physics paper 2", 60);
        await AddSession(app, maths, -41, 30, 0);
        await AddSession(app, maths, -40, 60, 3600);
        await AddSession(app, physics, -40, 30, 1200);
        await AddSession(app, maths, 0, 30, 900);
        await AddSession(app, maths, 40, 30, 0);
        await AddSession(app, physics, 40, 60, 0);
        return app;
    }

    /// <summary>
    /// The exam date is stored as a sortable "s" string at 09:00 on the given day.
    /// </summary>
    static Task<Subject> AddSubject(TestApp app, string name, string exam, int examInDays) =>
        app.Data.InsertOrReplace(new Subject
        {
            Name = name,
            Exams = new ObservableCollection<Exam> { new Exam { Name = exam, ExamDate = Today.AddDays(examInDays).AddHours(9).ToString("s") } }
        });

    /// <summary>
    /// StudyLength is in minutes and StudiedTimeLength in seconds, which is why marking a 30 minute
    /// session complete stores 30 * 60.
    /// </summary>
    static Task<ExamSession> AddSession(TestApp app, Subject subject, int day, int minutes, int studiedSeconds) =>
        app.Data.InsertOrReplace(new ExamSession
        {
            SubjectId = subject.Id, SessionDate = Today.AddDays(day).ToString("s"), StudyLength = minutes, StudiedTimeLength = studiedSeconds
        });

    /// <summary>
    /// This is the format the history headings and the plan export's day headings use.
    /// </summary>
    static string Day(int day) => Today.AddDays(day).ToString("dd MMMM yyyy");

    static T Prop<T>(object owner, string name) => (T)owner.GetType().GetProperty(name)!.GetValue(owner)!;

    static List<ExamSessionGrouping> HistoryDays(Page history) => Prop<List<ExamSessionGrouping>>(history.BindingContext, "Sessions");

    /// <summary>
    /// Each mail must carry exactly one HTML attachment with the given file name; its text is
    /// returned for content checks.
    /// </summary>
    static string Attachment(int mail, string name)
    {
        var attachment = Assert.Single(Email.Composed[mail].Attachments);
        Assert.Equal(name, Path.GetFileName(attachment.FullPath));
        Assert.Equal("text/html", attachment.ContentType);
        return File.ReadAllText(attachment.FullPath);
    }

    static IEnumerable<string> Rows(IEnumerable<Models.Queries.MyProgressResult> results) =>
        results.Select(r => $"{r.Subject}: {r.TimeStudiedStr} studied, {r.TimeRemainingStr} left, {r.Progression:0.00}");

    [Fact]
    public async Task MyProgressShowsTheWeekTheMonthAndTheTotalPerSubjectAndMailsTheProgress()
    {
        var app = await StartWithPlan();

        await app.Menu(MenuItemType.MyProgress);
        var page = app.ShownAs<MyProgress>();
        var progress = (MyProgressViewModel)page.BindingContext;
        // Only today's Maths session falls in this week and month: 30 planned, 900 s is 15m
        // studied, 15m left, so 15/30 = 0.50. Physics has no session there and gets no row.
        Assert.Equal(["Maths: 15m studied, 15m left, 0.50"], Rows(progress.Weekly));
        Assert.Equal(["Maths: 15m studied, 15m left, 0.50"], Rows(progress.Monthly));
        // The totals count every session: Maths 75 of 150 minutes gives 0.50, and Physics 20 of 90
        // gives 0.22 with 70 minutes, 1hr 10m, left.
        Assert.Equal(["Maths: 1hr 15m studied, 1hr 15m left, 0.50", "Physics: 20m studied, 1hr 10m left, 0.22"], Rows(progress.Total));

        foreach (var tab in new[] { "showWeekly", "showMonthly", "showTotal", "showWeekly", "showTotal" })
        {
            await app.Tap(page, tab, new TappedEventArgs(null));
        }
        // Five taps log four events, because the first showWeekly logs none; the filter keeps only
        // events starting with "my_progress_".
        Assert.Equal([FirebaseEvents.MYPROGRESS_MONTHLY_PAGE_OPENED, FirebaseEvents.MYPROGRESS_TOTAL_PAGE_OPENED,
            FirebaseEvents.MYPROGRESS_WEEKLY_PAGE_OPENED, FirebaseEvents.MYPROGRESS_TOTAL_PAGE_OPENED], app.Events.Where(e => e.StartsWith("my_progress_")));
        // After the last tap, only the total list is visible.
        Assert.Equal([false, false, true], new[] { "WeeklyView", "MonthlyView", "TotalView" }.Select(v => TestApp.Field<CollectionView>(page, v).IsVisible));

        await app.Tap(page, "Export");
        Assert.Equal("Study Progress Export", Assert.Single(Email.Composed).Subject);
        var html = Attachment(0, "studyplanprogress.html");
        // The percentage is formatted with P0 for 2/9 rather than written out, because the P0
        // format depends on the current culture.
        Assert.Contains("<h3>Physics</h3>\n            <p>Time studied: 20m</p>\n            <p>Time remaining: 1hr 10m</p>\n            <p>Progress: " + (2 / 9d).ToString("P0") + "</p>", html);
        Assert.Contains(FirebaseEvents.EXPORT_MYPROGRESS_FROM_MYPROGRESS_PAGE, app.Events);

        // a device with no mail app: the export says so
        Email.ComposeSupported = false;
        await app.Tap(page, "Export");
        // [^1] reads the most recent alert.
        Assert.Equal(("Error", "Unable to open email client"), (Alerts.Shown[^1].Title, Alerts.Shown[^1].Message));
    }

    // The weekly tab counts from the culture's first day of the week to the sixth day after, the monthly tab the calendar month, both days included
    [Fact]
    public async Task WeekAndMonthIncludeTheirFirstAndLastDaysOnly()
    {
        var app = await TestApp.StartAsync();
        await app.Tap(app.ShownAs<PPLaunchScreenPage>(), "Accept");
        // This steps back to the culture's first weekday. For example, on a Wednesday (3) with
        // Monday (1) first, (3 - 1 + 7) % 7 = 2 days back; the + 7 keeps the remainder from going
        // negative when the week starts later in the numbering than today.
        var firstOfWeek = Today.AddDays(-(((int)Today.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7));
        var firstOfMonth = new DateTime(Today.Year, Today.Month, 1);
        // A month's last day is found as the first of the next month minus one day, which works
        // for any month length.
        var bounds = new[] { ("Week", firstOfWeek, firstOfWeek.AddDays(6)), ("Month", firstOfMonth, firstOfMonth.AddMonths(1).AddDays(-1)) };
        foreach (var (name, first, last) in bounds)
        {
            var subject = await AddSubject(app, name, name, 100);
            // lengths 1, 10, 100, 1000 minutes: the sum tells which days were counted
            foreach (var (day, minutes) in new[] { (first.AddDays(-1), 1), (first, 10), (last, 100), (last.AddDays(1), 1000) })
            {
                // The sessions are stored by their offset from today, as AddSession expects.
                await AddSession(app, subject, (day - Today).Days, minutes, 0);
            }
        }

        await app.Menu(MenuItemType.MyProgress);
        var progress = (MyProgressViewModel)app.Shown.BindingContext;
        // Only the first and last days are counted, 10 + 100 = 110; the day before, 1, and the day
        // after, 1000, are left out.
        Assert.Equal(110, progress.Weekly.Single(r => r.Subject == "Week").TimePlanned);
        Assert.Equal(110, progress.Monthly.Single(r => r.Subject == "Month").TimePlanned);
        // Total counts all four sessions of the Week subject: 1 + 10 + 100 + 1000 = 1111.
        Assert.Equal(1111, progress.Total.Single(r => r.Subject == "Week").TimePlanned);
    }

    [Fact]
    public async Task HistoryListsThePastSessionsByDayAndMarksOneComplete()
    {
        var app = await StartWithPlan();

        await app.Menu(MenuItemType.History);
        var history = app.ShownAs<History>();
        var days = HistoryDays(history);
        Assert.False(Prop<bool>(history.BindingContext, "HasNoHistory"));
        // Only sessions before today are history, grouped per day with the newest day first;
        // today's and later sessions do not appear.
        Assert.Equal([$"{Day(-40)}: Maths, Physics", $"{Day(-41)}: Maths"], days.Select(d => $"{d.Heading}: {string.Join(", ", d.Select(s => s.Subject.Name))}"));

        // days[1][0] is the Maths session 41 days back: 30 minutes planned, none studied.
        var session = days[1][0];
        await app.Tap(history, "SessionSelected", new SelectedItemChangedEventArgs(session, 0));
        var item = app.ShownAs<HistoryItem>();
        await app.Tap(item, "AddEditButton_Clicked");
        var edit = app.ShownAs<EditBeginStudyPeriod>();
        // Cancelling the edit returns to the same HistoryItem instance.
        await app.Tap(edit, "Cancel");
        Assert.Same(item, app.Shown);

        await app.Tap(item, "MarkAsCompleteButton_Clicked");
        // Marking the session complete stores the full planned length in seconds: 30 minutes is
        // 1800.
        Assert.Equal(30 * 60, (await app.Data.GetExamSession(session.Id!.Value))!.StudiedTimeLength);
        await app.Tap(item, "CloseBtn");
        Assert.Same(history, app.Shown);
        // The history list is refreshed on return, so the session now reads Completed.
        Assert.Equal("Completed", HistoryDays(history)[1][0].TimeRemaining);
    }

    [Fact]
    public async Task HistoryWithOnlyTodayAndLaterSaysItHasNone()
    {
        var app = await TestApp.StartAsync();
        await app.Tap(app.ShownAs<PPLaunchScreenPage>(), "Accept");
        await AddSession(app, await AddSubject(app, "Maths", "Maths paper 1", 5), 0, 30, 0);

        await app.Menu(MenuItemType.History);
        // A session dated today is not history, so the list is empty and HasNoHistory is true.
        Assert.Empty(HistoryDays(app.Shown));
        Assert.True(Prop<bool>(app.Shown.BindingContext, "HasNoHistory"));
    }

    [Fact]
    public async Task ExportMailsThePlanFromTodayAndTheProgressAsHtml()
    {
        var app = await StartWithPlan();
        await app.Menu(MenuItemType.Export);
        var export = app.ShownAs<Export>();
        var items = ((ExportViewModel)export.BindingContext).Items;

        // Entry 0 mails the plan and entry 1 mails the progress; entry 2, used by
        // ExportToCalendar, writes to a calendar.
        await app.Tap(export, "OnItemSelected", new SelectedItemChangedEventArgs(items[0], 0));
        await app.Tap(export, "OnItemSelected", new SelectedItemChangedEventArgs(items[1], 1));

        Assert.Equal(["Study Plan Export", "Study Progress Export"], Email.Composed.Select(m => m.Subject));
        var plan = Attachment(0, "studyplan.html");
        // The plan starts today, so the sessions 40 days back are left out.
        Assert.DoesNotContain(Day(-40), plan);
        Assert.Contains($"<h2>{Day(0)}</h2>\n        <div class=\"session\">\n            <h3>Maths</h3>\n            <p>Study length: 30m</p>\n            <p>Next exam: Maths paper 1</p>", plan);
        Assert.Contains($"<h2>{Day(40)}</h2>", plan);
        // 60 minutes is written as "1hr 00m", with the minutes always in two digits.
        Assert.Contains("<h3>Physics</h3>\n            <p>Study length: 1hr 00m</p>\n            <p>Next exam: Physics paper 2</p>", plan);
        var progress = Attachment(1, "studyplanprogress.html");
        Assert.Contains("<h3>Maths</h3>\n            <p>Time studied: 1hr 15m</p>\n            <p>Time remaining: 1hr 15m</p>", progress);
        Assert.Equal([FirebaseEvents.EXPORT_STUDYPLAN_FROM_EXPORTPAGE, FirebaseEvents.EXPORT_MYPROGRESS_FROM_EXPORTPAGE], app.Events.Where(e => e.StartsWith("export_")));

        // a device with no mail app: each export says so
        Email.ComposeSupported = false;
        await app.Tap(export, "OnItemSelected", new SelectedItemChangedEventArgs(items[0], 0));
        await app.Tap(export, "OnItemSelected", new SelectedItemChangedEventArgs(items[1], 1));
        // Each of the two exports raises its own error alert.
        Assert.Equal(["Error: Unable to open email client", "Error: Unable to open email client"], Alerts.Shown.Select(a => $"{a.Title}: {a.Message}"));
    }

    /// <summary>
    /// The chooser callback can assert on the listed calendars, or change the store, before it
    /// returns the calendar to pick; the popup must be gone afterwards.
    /// </summary>
    static async Task ExportToCalendar(TestApp app, Export export, Func<SelectCalendarViewModel, Plugin.Maui.CalendarStore.Calendar> choose)
    {
        await app.Tap(export, "OnItemSelected", new SelectedItemChangedEventArgs(((ExportViewModel)export.BindingContext).Items[2], 2));
        var popup = Assert.IsType<SelectCalendarPopupPage>(Assert.Single(MopupService.Instance.PopupStack));
        await app.Tap(popup, "OnItemSelected", new SelectedItemChangedEventArgs(choose((SelectCalendarViewModel)popup.BindingContext), 0));
        Assert.Empty(MopupService.Instance.PopupStack);
    }

    static IEnumerable<string> CalendarEvents() =>
        CalendarStore.Default.Events.Values.OrderBy(e => int.Parse(e.Id))
            .Select(e => $"{e.Id} in {e.CalendarId}: {e.Title} {e.StartDate.LocalDateTime:yyyy-MM-dd HH:mm}-{e.EndDate.LocalDateTime:HH:mm}");

    [Fact]
    public async Task ExportToCalendarAddsAnEventPerSessionAndASecondExportUpdatesThem()
    {
        var app = await StartWithPlan();
        var store = CalendarStore.Default;
        // Three calendars share one account and one is on another; Holidays, added with true, must
        // be absent from the chooser's list below.
        store.AddCalendar("Work", "work@school", false);
        store.AddCalendar("Personal", "me@home", false);
        store.AddCalendar("Holidays", "me@home", true);
        var family = store.AddCalendar("Family", "me@home", false);
        await app.Menu(MenuItemType.Export);
        var export = app.ShownAs<Export>();
        string D(int day) => Today.AddDays(day).ToString("yyyy-MM-dd");

        await ExportToCalendar(app, export, calendars =>
        {
            // Calendars are grouped by account, and groups and names come in alphabetical order,
            // so Items[0][0] is Family.
            Assert.Equal(["me@home: Family, Personal", "work@school: Work"], calendars.Items.Select(g => $"{g.Heading}: {string.Join(", ", g.Select(c => c.Name))}"));
            return calendars.Items[0][0];
        });
        // Only sessions from today onwards are exported, each starting at 17:00 and lasting its
        // StudyLength: 30 minutes ends at 17:30 and 60 minutes at 18:00. Event ids are given in
        // order: 1, 2, 3.
        Assert.Equal([$"1 in {family.Id}: StudyPlanner: Maths {D(0)} 17:00-17:30", $"2 in {family.Id}: StudyPlanner: Maths {D(40)} 17:00-17:30",
            $"3 in {family.Id}: StudyPlanner: Physics {D(40)} 17:00-18:00"], CalendarEvents());
        var sessions = await app.Data.GetExamSessions(true);
        // Each exported session stores its event id in calendarId, which a later export uses to
        // find and update the event.
        Assert.Equal(["1", "2", "3"], sessions.Select(s => s.calendarId));
        Assert.Equal(("Export Success", "Your exams have been successfully exported!"), (Alerts.Shown[^1].Title, Alerts.Shown[^1].Message));
        Assert.Contains(FirebaseEvents.EXPORT_TO_CALENDAR, app.Events);

        // the plan changes, and the user removed one event from the calendar
        sessions[2].StudyLength = 90;
        // Physics' session is lengthened to 90 minutes, so the next export must move event 3's end
        // to 18:30.
        await app.Data.Update(sessions[2]);
        // A calendarId with no matching event makes the next export add a new event, 4, for this
        // session and leaves event 1 as it was.
        sessions[0].calendarId = "removed";
        await app.Data.Update(sessions[0]);
        await ExportToCalendar(app, export, calendars => calendars.Items[0][0]);

        Assert.Equal([$"1 in {family.Id}: StudyPlanner: Maths {D(0)} 17:00-17:30", $"2 in {family.Id}: StudyPlanner: Maths {D(40)} 17:00-17:30",
            $"3 in {family.Id}: StudyPlanner: Physics {D(40)} 17:00-18:30", $"4 in {family.Id}: StudyPlanner: Maths {D(0)} 17:00-17:30"], CalendarEvents());
        Assert.Equal(["4", "2", "3"], (await app.Data.GetExamSessions(true)).Select(s => s.calendarId));

        // the calendar's account is removed while the user chooses it: the export fails and says why
        await ExportToCalendar(app, export, calendars => { store.Reset(); return calendars.Items[0][0]; });
        Assert.Equal(("Export failed", $"No calendar found for ID {family.Id}."), (Alerts.Shown[^1].Title, Alerts.Shown[^1].Message));
        // The failed export must still clear IsBusy.
        Assert.False(((ExportViewModel)export.BindingContext).IsBusy);
    }

    /// <summary>
    /// One case has no calendar with permission granted, the other has a calendar but denied
    /// permission; both must fail before any calendar is offered.
    /// </summary>
    [Theory]
    [InlineData(false, PermissionStatus.Granted, "Could not find a calendar setup on your device.")]
    [InlineData(true, PermissionStatus.Denied, "Permission to access you calendar denied.")]
    public async Task ExportToCalendarWithoutACalendarOrPermissionSaysWhy(bool hasCalendar, PermissionStatus answer, string message)
    {
        var app = await StartWithPlan();
        if (hasCalendar)
        {
            CalendarStore.Default.AddCalendar("Personal", "me@home", false);
        }
        // The status for Permissions.CalendarWrite decides what the export's permission request
        // gets.
        Permissions.Statuses[typeof(Permissions.CalendarWrite)] = answer;
        await app.Menu(MenuItemType.Export);
        var export = app.ShownAs<Export>();

        await app.Tap(export, "OnItemSelected", new SelectedItemChangedEventArgs(((ExportViewModel)export.BindingContext).Items[2], 2));

        var alert = Assert.Single(Alerts.Shown);
        Assert.Equal(("Export failed", message), (alert.Title, alert.Message));
        // The export stops before the chooser popup opens and before any event is written.
        Assert.Empty(MopupService.Instance.PopupStack);
        Assert.Empty(CalendarStore.Default.Events);
    }
}
