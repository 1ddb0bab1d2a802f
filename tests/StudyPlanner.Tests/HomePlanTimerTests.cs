/*
 * Covers the home page, the MyPlan list, the session timer, adding to the plan, reminder taps and
 * the version check, all through TestApp with test doubles for notifications, popups, mail,
 * browser and ringtone. Most tests store subjects and sessions directly with AddSubject. That
 * helper also records the current plan hash, so pages show exactly the sessions given. Timer tests
 * open BeginStudyPeriod as a modal and poll with Until, because the timer runs on real time.
 * Handlers are tapped by name, and private view-model state is read by reflection through Get and
 * TestApp.Field.
 */
using System.Net;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Storage;
using Mopups.Services;
using Plugin.LocalNotification;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Utils;
using StudyPlanner.ViewModels;
using StudyPlanner.Views;
using StudyPlanner.Views.Modals;

namespace StudyPlanner.Tests;

public class HomePlanTimerTests
{
    static DateTime Today => DateTime.Today;
    /// <summary>
    /// Session dates are stored as "s" strings at midnight, so Day(n) matches what the pages
    /// compare against.
    /// </summary>
    static string Day(int days) => Today.AddDays(days).ToString("s");
    static Dictionary<int, NotificationRequest> Reminders => LocalNotificationCenter.Current.Scheduled;
    static IEnumerable<T> Popups<T>() => MopupService.Instance.PopupStack.OfType<T>();

    // the home view model is internal: read it by name, as its bindings do
    static T Get<T>(object owner, string property) => (T)owner.GetType().GetProperty(property)!.GetValue(owner)!;

    // the timer ticks every 500 ms in real time: wait for what the user would see
    static async Task Until(Func<bool> condition, int seconds = 30)
    {
        // Polls every 50 ms and fails the test once the deadline passes, so a timer that never
        // reaches the state cannot hang the run.
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            await Task.Delay(50);
        }
    }

    /// <summary>
    /// Only the PP_ACCEPTED preference is set, unlike the availability tests. Everything else
    /// starts from TestApp's defaults.
    /// </summary>
    static Task<TestApp> Start() => TestApp.StartAsync(() => Preferences.Set(Constants.PP_ACCEPTED, true));

    static async Task<Subject> AddSubject(TestApp app, string name, int examDay, params (int Day, int Length, int Studied)[] sessions)
    {
        // Each subject has priority 50, a preferred length of 30 and one exam "<name> P1" at 09:00
        // on examDay. Sessions are given as (day offset, minutes planned, seconds studied).
        var subject = await app.Data.InsertOrReplace(new Subject { Name = name, Priority = 50, PreferredSessionLength = 30, Exams = new() { new Exam { Name = name + " P1", ExamDateTime = Today.AddDays(examDay).AddHours(9) } } });
        foreach (var s in sessions)
            await app.Data.InsertOrReplace(new ExamSession { Subject = subject, SessionDate = Day(s.Day), StudyLength = s.Length, StudiedTimeLength = s.Studied });
        // the plan stands as made: the home page does not regenerate it on showing again
        Preferences.Set(Constants.PLAN_HASH, await new PlanGenerater().GetCurrentPlanHash());
        return subject;
    }

    /// <summary>
    /// A default block that spans today to a year ahead, with m minutes on every weekday.
    /// </summary>
    static StudyBlock Block(int m) => new() { IsDefault = true, StartDate = Day(0), EndDate = Day(365), MondayStudyLength = m, TuesdayStudyLength = m, WednesdayStudyLength = m, ThursdayStudyLength = m, FridayStudyLength = m, SaturdayStudyLength = m, SundayStudyLength = m };

    static async Task<TestApp> StartWithGeneratedPlan()
    {
        var app = await Start();
        // Maths' exam at day 12 and English's at day 5, with 60 min/day, give a generated plan
        // with reminders. Settle lets the pages catch up before the test reads them.
        await AddSubject(app, "Maths", 12);
        await AddSubject(app, "English", 5);
        await app.Data.InsertOrReplace(Block(60));
        await new PlanGenerater().RegeneratePlan();
        await app.Settle();
        return app;
    }

    static async Task<(MyPlan Page, MyPlanViewModel Vm)> OpenMyPlan(TestApp app)
    {
        await app.Menu(MenuItemType.MyPlan);
        var page = app.ShownAs<MyPlan>();
        var vm = TestApp.Field<MyPlanViewModel>(page, "viewModel");
        return (page, vm);
    }

    static async Task<ExamSession> Stored(TestApp app, int? id) => (await app.Data.GetExamSession(id!.Value))!;

    /// <summary>
    /// Home sits as the current page of the NavigationPage in Main's detail, and is reached there
    /// whatever modal is on top.
    /// </summary>
    static Homepage Home(TestApp app) => (Homepage)((NavigationPage)app.Main.Detail).CurrentPage;

    [Fact]
    public async Task HomeShowsTodaysSessionsItsStateAndTabs()
    {
        var app = await Start();
        var hvm = TestApp.Field<object>(Home(app), "viewModel");
        Assert.True(Get<bool>(hvm, "NothingToday"));
        Assert.False(Get<bool>(hvm, "SubjectsCompleted"));

        var generated = new List<bool>();
        // The handler records BuildingPlan at the moment generation starts, so the assertion
        // proves the flag was already on then.
        MessagingCenter.Subscribe<PlanGenerater>(this, Events.GENERATOR_STARTED, _ => generated.Add(Get<bool>(hvm, "BuildingPlan")));
        await AddSubject(app, "Maths", 12);
        await app.Data.InsertOrReplace(Block(30));
        await new PlanGenerater().RegeneratePlan();
        await app.Settle();
        // Exactly one start message, with BuildingPlan set. After Settle the flag is off again and
        // today has sessions.
        Assert.Equal(new[] { true }, generated);
        Assert.False(Get<bool>(hvm, "NothingToday") || Get<bool>(hvm, "BuildingPlan"));
        Assert.True(Get<bool>(hvm, "SubjectsCompleted") && Get<bool>(hvm, "PrioritiesCompleted") && Get<bool>(hvm, "AvailabilityCompleted"));
        var today = Assert.Single(Get<List<ExamSessionGrouping>>(hvm, "Sessions"));
        // Home headings use the full date, unlike MyPlan, which calls today "Today".
        Assert.Equal(Today.ToString("dd MMMM yyyy"), today.Heading);

        await app.Tap(Home(app), "SessionSelected", new SelectedItemChangedEventArgs(today[0], 0));
        Assert.Equal(today[0].Id, app.ShownAs<BeginStudyPeriod>().viewModel.Session.Id);
        // Cancel closes the timer so the tab commands run against Home again.
        await app.Tap(app.Shown, "Cancel");

        // a tab opens its step; a second tap within a second is ignored
        var tabs = Get<System.Windows.Input.ICommand>(hvm, "TabButtonPressed");
        // "subjects" right after "availability" falls inside the one-second window, so
        // Availability stays shown. After 1100 ms the same tab goes through.
        tabs.Execute("availability");
        tabs.Execute("subjects");
        await app.Settle();
        Assert.IsType<Step3Availability>(app.Shown);
        await Task.Delay(1100);
        tabs.Execute("subjects");
        await app.Settle();
        Assert.IsType<Step1Subjects>(app.Shown);
    }

    [Theory]
    [InlineData(-1, 600, true)]    // yesterday's half hour, ten minutes studied
    [InlineData(-3, 1800, false)]  // completed
    [InlineData(0, 0, false)]      // today's is not missed yet
    public async Task MissedSessionsBeforeTodayOpenTheReminder(int day, int studied, bool reminded)
    {
        var app = await Start();
        await AddSubject(app, "Maths", 12, (day, 30, studied));
        // The reminder is checked at start-up, so the app is restarted after storing the session.
        app = await app.RestartAsync();
        Assert.Equal(reminded, Popups<StudyReminderModal>().Any());
        if (reminded)
        {
            // The reminder's history button leaves the popup and shows the History page.
            await app.Tap(Popups<StudyReminderModal>().Last(), "LoadHistory");
            Assert.IsType<History>(app.Shown);
        }
    }

    [Fact]
    public async Task MyPlanPagesTenDaysAtATimeAndMarksExamDays()
    {
        var app = await Start();
        // Maths has sessions on days 0, 9, 10, 19 and 45 with its exam at day 10. English has days
        // 10 and 20.
        var maths = await AddSubject(app, "Maths", 10, (0, 30, 0), (9, 30, 0), (10, 30, 0), (19, 30, 0), (45, 30, 0));
        await AddSubject(app, "English", 30, (10, 15, 0), (20, 15, 0));
        var (page, vm) = await OpenMyPlan(app);

        string[] Headings() => vm.Sessions.Select(g => g.Heading).ToArray();
        // The first page covers days 0 to 9 only. Days with no sessions get no group.
        Assert.Equal(new[] { "Today", Today.AddDays(9).ToString("dd MMMM yyyy") }, Headings());
        Assert.False(vm.NothingToday || vm.NothingAtAll || vm.HasNoSubjects);
        // LoadMore is capped at ten taps so a list that never stops offering more cannot loop
        // forever.
        for (var i = 0; i < 10 && vm.Sessions.CanLoadMore; i++)
            await app.Tap(page, "LoadMore");
        // Paging reaches the lone day-45 session across the empty days between, after which
        // nothing more can load.
        Assert.Equal(new[] { 0, 9, 10, 19, 20, 45 }.Select(d => d == 0 ? "Today" : Today.AddDays(d).ToString("dd MMMM yyyy")), Headings());
        Assert.False(vm.Sessions.CanLoadMore);

        // Maths' exam day: the mark stands on the day's last session only
        var examDay = vm.Sessions[2];
        // Group 2 is day 10. Maths' session comes first and English's second, and only English's
        // carries the mark and Maths' exam.
        Assert.Equal(new[] { false, true }, examDay.Select(s => s.IsExamDay));
        Assert.Equal("Maths P1", examDay[1].ExamDayExams.Single().Name);
        Assert.Equal(maths.Id, examDay[0].SubjectId);
    }

    [Fact]
    public async Task EditModeDeletesSessionsWithTheirRemindersAndCancelRestores()
    {
        var app = await StartWithGeneratedPlan();
        var (page, vm) = await OpenMyPlan(app);
        // The first session of the second and third day groups are both in the future and so have
        // reminders.
        var doomed = new[] { vm.Sessions[1][0], vm.Sessions[2][0] };
        Assert.All(doomed, s => Assert.True(Reminders.ContainsKey(s.Id!.Value)));
        var shown = vm.Sessions.Sum(g => g.Count);

        async Task Delete()
        {
            await app.Tap(page, "EditClicked");
            foreach (var s in doomed)
                await app.Tap(page, "itemDeleteClick", sender: new Button { CommandParameter = vm.Sessions.SelectMany(g => g).Single(x => x.Id == s.Id) });
            Assert.Equal(shown - 2, vm.Sessions.Sum(g => g.Count));
        }

        await Delete();
        // Cancel brings back both deleted sessions and leaves edit mode.
        await app.Tap(page, "CancelClicked");
        Assert.Equal(shown, vm.Sessions.Sum(g => g.Count));
        Assert.False(vm.IsEditModeOn);

        await Delete();
        await app.Tap(page, "SaveClicked");
        Assert.Equal(shown - 2, vm.Sessions.Sum(g => g.Count));
        foreach (var s in doomed)
        {
            // Save removes each session from storage and also cancels its reminder.
            Assert.Null(await app.Data.GetExamSession(s.Id!.Value));
            Assert.False(Reminders.ContainsKey(s.Id!.Value));
        }
    }

    [Fact]
    public async Task MyPlanOpensTodaysTimerEditsAnotherDayAndExportsByMail()
    {
        var app = await Start();
        await AddSubject(app, "Maths", 12, (0, 30, 0), (2, 30, 0));
        var other = (await app.Data.GetExamSessions(true))[1];
        // A calendar id is set on the day-2 session to check that editing its length leaves the id
        // in place.
        other.calendarId = "event-1";
        await app.Data.Update(other);
        var (page, vm) = await OpenMyPlan(app);

        // Today's session opens the running timer, while a session on another day opens the
        // editor.
        await app.Tap(page, "SessionSelected", new SelectionChangedEventArgs([], [vm.Sessions[0][0]]));
        await app.Tap(app.ShownAs<BeginStudyPeriod>(), "Cancel");

        await app.Tap(page, "SessionSelected", new SelectionChangedEventArgs([], [vm.Sessions[1][0]]));
        var edit = app.ShownAs<EditBeginStudyPeriod>();
        var evm = TestApp.Field<EditBeginStudyPeriodViewModel>(edit, "viewModel");
        // The editor for a day other than today does not show the time studied.
        Assert.False(evm.ShowTimeStudied);
        evm.SelectedStudyDuration = evm.StudyDuration.Single(d => d.Minutes == 45);
        await app.Tap(edit, "Save");
        Assert.IsType<MyPlan>(app.Shown);
        var saved = await Stored(app, other.Id);
        Assert.Equal((45, "event-1"), (saved.StudyLength, saved.calendarId));
        Assert.Contains(FirebaseEvents.STUDYPLAN_EDITED_FROM_MYPLANPAGE, app.Events);
        // The list is reloaded from storage: still two days, with day 2 now 45 minutes.
        Assert.Equal((2, 45), (vm.Sessions.Count, vm.Sessions[1][0].StudyLength));

        // Export mails an HTML attachment named studyplan.html that lists the subjects and
        // full-date headings.
        await app.Tap(page, "Export");
        var mail = Assert.Single(Email.Composed);
        Assert.Equal("Study Plan Export", mail.Subject);
        var file = Assert.Single(mail.Attachments).FullPath;
        Assert.Equal("studyplan.html", Path.GetFileName(file));
        var html = File.ReadAllText(file);
        Assert.Contains("Maths", html);
        Assert.Contains(Today.AddDays(2).ToString("dd MMMM yyyy"), html);

        // a device with no mail app: the export says so
        Email.ComposeSupported = false;
        await app.Tap(page, "Export");
        Assert.Equal(("Error", "Unable to open email client"), (Alerts.Shown[^1].Title, Alerts.Shown[^1].Message));
    }

    [Fact]
    public async Task AddToPlanSavesTheSessionWithANineOClockReminder()
    {
        var app = await Start();
        await AddSubject(app, "Maths", 12, (0, 30, 0));
        var (page, vm) = await OpenMyPlan(app);
        await app.Tap(page, "fabClick");
        var add = app.ShownAs<AddToPlan>();
        var avm = TestApp.Field<AddToPlanViewModel>(add, "viewModel");
        // The duration picker starts at 30 minutes, the only subject's preferred length.
        Assert.Equal(30, avm.SelectedStudyDuration.Minutes);
        avm.SelectedDate = Today.AddDays(3);
        await app.Tap(add, "Save");

        Assert.IsType<MyPlan>(app.Shown);
        var added = (await app.Data.GetExamSessions(true)).Single(s => s.SessionDate == Day(3));
        Assert.Equal(("Maths", 30), (added.Subject.Name, added.StudyLength));
        // The new session's reminder is keyed by its id, fires at 09:00 on its day and returns the
        // id as a string when tapped.
        var reminder = Reminders[added.Id!.Value];
        Assert.Equal(Today.AddDays(3).AddHours(9), reminder.Schedule.NotifyTime);
        Assert.Equal(added.Id.ToString(), reminder.ReturningData);
        // Today's session and the new day-3 one make two groups.
        Assert.Equal(2, vm.Sessions.Count);
    }

    [Theory]
    [InlineData(false, 30, "Please select a Subject")]
    [InlineData(true, 0, "Please select how long you want to study")]
    public async Task AddToPlanShowsTheValidatorsMessage(bool subject, int minutes, string message)
    {
        var app = await Start();
        if (subject) await AddSubject(app, "Maths", 12);
        var (page, _) = await OpenMyPlan(app);
        await app.Tap(page, "fabClick");
        var add = app.ShownAs<AddToPlan>();
        var avm = TestApp.Field<AddToPlanViewModel>(add, "viewModel");
        avm.SelectedStudyDuration = avm.StudyDuration.Single(d => d.Minutes == minutes);
        await app.Tap(add, "Save");
        Assert.Equal(("Invalid", message), (Alerts.Shown.Last().Title, Alerts.Shown.Last().Message));
        // A refused save keeps AddToPlan shown and writes nothing.
        Assert.Same(add, app.Shown);
        Assert.Empty(await app.Data.GetExamSessions(false));
    }

    static async Task<BeginStudyPeriodViewModel> OpenTimer(TestApp app, int length, int studied)
    {
        await AddSubject(app, "Maths", 12, (0, length, studied));
        var session = (await app.Data.GetTodaysExamSessions()).Single();
        // The timer page is pushed as a modal wrapped in a NavigationPage, the same way the tests
        // find it shown elsewhere.
        await app.Main.Navigation.PushModalAsync(new NavigationPage(new BeginStudyPeriod(session)));
        await app.Settle();
        return app.ShownAs<BeginStudyPeriod>().viewModel;
    }

    /// <summary>
    /// Reads the private bool field named, for example, "studyTimerRunning" or "pauseTimerRunning".
    /// </summary>
    static bool Running(object vm, string timer) => TestApp.Field<bool>(vm, timer + "TimerRunning");

    [Fact]
    public async Task TimerCountsPausesAndSavesOnStop()
    {
        var app = await Start();
        var vm = await OpenTimer(app, 30, 0);
        var page = app.Shown;
        var id = vm.Session.Id!.Value;

        await app.Tap(page, "StartTimer");
        // Starting schedules a "Completed!" reminder for the rest of the 30 minutes. With nothing
        // studied it falls between 29 and 30 minutes from now.
        Assert.Equal("Completed!", Reminders[id].Title);
        Assert.InRange(Reminders[id].Schedule.NotifyTime!.Value, DateTime.Now.AddMinutes(29), DateTime.Now.AddMinutes(30));
        // Waits for at least one second to be counted before pausing.
        await Until(() => vm.Session.StudiedTimeLength >= 1);

        // A second tap on the same button pauses. The pause timer starts counting, the completion
        // reminder is cancelled and the seconds studied so far are saved.
        await app.Tap(page, "StartTimer");
        await Until(() => !Running(vm, "study") && vm.PauseTime != "00:00:00");
        Assert.False(Reminders.ContainsKey(id));
        var paused = vm.Session.StudiedTimeLength;
        Assert.Equal(paused, (await Stored(app, id)).StudiedTimeLength);

        await app.Tap(page, "StartTimer");
        // A third tap resumes, which must add seconds and stop the pause timer.
        await Until(() => vm.Session.StudiedTimeLength > paused && !Running(vm, "pause"));
        await app.Tap(page, "StopTimer");
        await Until(() => !Running(vm, "study") && !Reminders.ContainsKey(id));
        var studied = vm.Session.StudiedTimeLength;
        Assert.Equal(studied, (await Stored(app, id)).StudiedTimeLength);
        await app.Tap(page, "Cancel");
        Assert.IsType<Homepage>(app.Shown);
        // The last word of each recorded event name, in order, from the start, pause, resume, stop
        // and Cancel taps.
        Assert.Equal(new[] { "started", "paused", "started", "stopped", "stopped" }, app.Events.Select(e => e.Split('_').Last()));
    }

    [Fact]
    public async Task ReachingTheFullLengthPlaysTheSoundSavesAndDisablesTheButtons()
    {
        var app = await Start();
        // Fifteen minutes planned with 898 seconds already studied leaves two seconds before the
        // session is full.
        var vm = await OpenTimer(app, 15, 15 * 60 - 2);
        var resources = Application.Current!.Resources;
        Assert.Same(resources["ButtonPlay"], resources["PlayBtn"]);

        await app.Tap(app.Shown, "StartTimer");
        // On completion the play and stop resources are swapped for their disabled versions, the
        // default notification sound plays and 900 seconds (15*60) is saved.
        await Until(() => resources["PlayBtn"] == resources["ButtonPlayDisabled"]);
        Assert.Equal(new[] { Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Notification).ToString() }, Android.Media.Ringtone.Played);
        Assert.Same(resources["ButtonStopDisabled"], resources["StopBtn"]);
        Assert.Equal(900, (await Stored(app, vm.Session.Id)).StudiedTimeLength);
        Assert.Equal("00:15:00", vm.StudyTime);

        // a completed session does not start again
        await app.Tap(app.Shown, "StartTimer");
        // 700 ms is more than one 500 ms tick, enough time for a wrongly restarted timer to record
        // or move the display.
        await Task.Delay(700);
        Assert.Single(app.Events, FirebaseEvents.STUDYPLAN_RECORDING_STARTED);
        Assert.Equal("00:15:00", vm.StudyTime);
    }

    [Fact]
    public async Task EditSessionSavesLengthAndTimeStudied()
    {
        var app = await Start();
        var vm = await OpenTimer(app, 30, 75);
        await app.Tap(app.Shown, "EditSession");
        var edit = app.ShownAs<EditBeginStudyPeriod>();
        var evm = TestApp.Field<EditBeginStudyPeriodViewModel>(edit, "viewModel");
        Assert.True(evm.ShowTimeStudied);
        // The 75 seconds already studied split into 0 hours, 1 minute and 15 seconds.
        Assert.Equal((0, 1, 15), (evm.SessionHours, evm.SessionMins, evm.SessionSecs));
        evm.SelectedStudyDuration = evm.StudyDuration.Single(d => d.Minutes == 60);
        evm.SessionMins = 20;
        // Changing only the minutes to 20 keeps the 15 seconds: 20*60+15 gives 1215, with the
        // planned length now 60.
        await app.Tap(edit, "Save");

        Assert.IsType<BeginStudyPeriod>(app.Shown);
        var saved = await Stored(app, vm.Session.Id);
        Assert.Equal((60, 1215), (saved.StudyLength, saved.StudiedTimeLength));
        Assert.Equal("00:20:15", vm.StudyTime);
        Assert.Contains(FirebaseEvents.TODAYS_STUDYPLAN_EDITED, app.Events);
        // the home screen under the timer refreshed with what was saved
        var home = Get<List<ExamSessionGrouping>>(TestApp.Field<object>(Home(app), "viewModel"), "Sessions").Single()[0];
        Assert.Equal((60, 1215), (home.StudyLength, home.StudiedTimeLength));
    }

    [Fact]
    public async Task TappingAReminderOpensItsSessionOnce()
    {
        var app = await StartWithGeneratedPlan();
        // The first reminder still in the future. Its notification id is the session's id.
        var reminder = Reminders.Values.First(r => r.Schedule.NotifyTime > DateTime.Now);
        LocalNotificationCenter.Current.Tap(reminder.NotificationId);
        await app.Settle();
        Assert.Equal(reminder.NotificationId, app.ShownAs<BeginStudyPeriod>().viewModel.Session.Id);
        // A second tap on the same notification records the event again, but does not push a
        // second modal.
        LocalNotificationCenter.Current.Tap(reminder.NotificationId);
        await app.Settle();
        Assert.Single(app.Main.Navigation.ModalStack);
        Assert.Equal(2, app.Events.Count(e => e == FirebaseEvents.TODAYS_STUDYPLAN_OPENED_FROM_NOTIFICATION));
    }

    [Fact]
    public async Task VersionWarningShowsOnceWhenTheMetaFileChanges()
    {
        // the meta file, served on this machine
        var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        port.Start();
        var address = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
        port.Stop();
        using var listener = new HttpListener { Prefixes = { address } };
        listener.Start();
        var version = "3:1";
        // Answers every request with the current value of version plus a newline, so changing the
        // variable changes what the next check reads.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                context.Response.Close(System.Text.Encoding.UTF8.GetBytes(version + "\n"), false);
            }
        });
        // The meta-file address comes from this environment variable. It is restored in finally so
        // other tests see the old value.
        var before = Environment.GetEnvironmentVariable("ELNORIO_META_FILE_URL");
        Environment.SetEnvironmentVariable("ELNORIO_META_FILE_URL", address + "mystudyplan.meta");
        try
        {
            var app = await Start();
            var (_, vm) = await OpenMyPlan(app);
            Assert.True(vm.HasNoSubjects && vm.NothingToday && vm.NothingAtAll);
            // The first version read is only stored, and no warning is shown.
            Assert.Equal("3:1", Preferences.Get("live_version", ""));
            Assert.Empty(Popups<MyPlanELNORIOWarning>());

            version = "3:2";
            await app.Menu(MenuItemType.Home);
            await OpenMyPlan(app);
            // A changed version shows the warning once when MyPlan opens again.
            var warning = Popups<MyPlanELNORIOWarning>().Single();
            await app.Tap(warning, "MoreInfoBtn_Clicked");
            Assert.Equal(new[] { "https://www.elnorio.org.uk/elnorio/1439.html" }, Browser.Opened);
            await app.Tap(warning, "CloseBtn_Clicked");
            Assert.Empty(MopupService.Instance.PopupStack);

            // Checking again with the same version shows nothing, because the new version was
            // stored when the warning appeared.
            await vm.CheckMetaFile();
            Assert.Empty(MopupService.Instance.PopupStack);
            Assert.Equal("3:2", Preferences.Get("live_version", ""));

            // the meta file cannot be read: no warning, the last version seen is kept
            Environment.SetEnvironmentVariable("ELNORIO_META_FILE_URL", "http://127.0.0.1:1/mystudyplan.meta");
            // Nothing listens on port 1, so reading fails and the version comes back as "-1:-1".
            // That is taken as no answer, not as a change.
            Assert.Equal("-1:-1", await new ELNORIOMetaFile().getRemoteVersionStr());
            await vm.CheckMetaFile();
            Assert.Empty(MopupService.Instance.PopupStack);
            Assert.Equal("3:2", Preferences.Get("live_version", ""));
        }
        finally
        {
            Environment.SetEnvironmentVariable("ELNORIO_META_FILE_URL", before);
        }
    }
}
