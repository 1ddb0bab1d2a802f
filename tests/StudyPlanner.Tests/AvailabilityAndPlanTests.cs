/*
 * Checks availability blocks and plan generation by driving the study planner through TestApp.
 * Each test seeds subjects, each with one exam, and study blocks through app.Data. It then either
 * taps handlers on Step3Availability and AddEditAvailbility by name, or calls
 * PlanGenerater.RegeneratePlan directly, and reads the stored ExamSession rows back. Block builds
 * blocks to insert straight into storage, while Save fills in the block that the edit page's view
 * model already holds before tapping its save handler. Minutes sums planned minutes by subject and
 * day or date range, and most assertions compare that sum with shares of a week worked out by
 * hand.
 */
using Microsoft.Maui.Storage;
using Plugin.LocalNotification;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Utils;
using StudyPlanner.ViewModels;
using StudyPlanner.Views;

namespace StudyPlanner.Tests;

public class AvailabilityAndPlanTests
{
    /// <summary>
    /// Today is read afresh on each use. Week counts (DayOfWeek+6)%7 days back to this week's
    /// Monday and then adds seven. On a Wednesday (3) that is 7-2=5 days ahead, on a Monday 7-0=7,
    /// and on a Sunday 7-6=1, so Week is always a Monday strictly after today.
    /// </summary>
    static DateTime Today => DateTime.Today;
    // the Monday of next week: a full week inside the plan
    static DateTime Week => Today.AddDays(7 - ((int)Today.DayOfWeek + 6) % 7);
    /// <summary>
    /// The seven names are appended to "SelectedStudyDuration" to reach the view model's per-day
    /// properties by reflection, so each must match a property name exactly as spelled there.
    /// </summary>
    static readonly string[] Days = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturaday", "Sunday" };

    /// <summary>
    /// Each tuple becomes one Subject with a single exam named "&lt;name&gt; paper" at 09:00 on the
    /// given date. Preferred is stored as PreferredSessionLength, and several tests pass 0 for it.
    /// </summary>
    static async Task<TestApp> Start(params (string Name, double Priority, DateTime Exam, int Preferred)[] subjects)
    {
        var app = await TestApp.StartAsync(() =>
        {
            // These preferences are set inside the callback handed to StartAsync, before the test
            // touches any page.
            Preferences.Set(Constants.PP_ACCEPTED, true);
            Preferences.Set(Constants.STEP3_HELP, false);
        });
        foreach (var s in subjects)
        {
            await app.Data.InsertOrReplace(new Subject
            {
                Name = s.Name, Priority = s.Priority, PreferredSessionLength = s.Preferred,
                Exams = new() { new Exam { Name = s.Name + " paper", ExamDateTime = s.Exam.AddHours(9) } }
            });
        }
        return app;
    }

    // a block of the given minutes on every day: the default one without dates, else from..to
    static StudyBlock Block(int minutes, DateTime? from = null, DateTime? to = null)
    {
        // A block with no dates is the default one. Dated blocks are tagged "Holiday", which the
        // add/edit test also reads back as the tag.
        var block = new StudyBlock { IsDefault = from == null, Tag = from == null ? "Default" : "Holiday" };
        if (from != null)
        {
            block.StartDateTime = from.Value;
            // The end date is required whenever a start is given. A call with from but no to
            // throws here.
            block.EndDateTime = to!.Value;
        }
        // Every weekday gets the same length, so StudyPerWeek is minutes*7: 60 gives 420 and 120
        // gives 840.
        block.MondayStudyLength = block.TuesdayStudyLength = block.WednesdayStudyLength = block.ThursdayStudyLength =
            block.FridayStudyLength = block.SaturdayStudyLength = block.SundayStudyLength = minutes;
        return block;
    }

    /// <summary>
    /// Reads a public property by name through reflection, for owners held only as object, such as
    /// the edit page's view model.
    /// </summary>
    static T Get<T>(object owner, string property) => (T)owner.GetType().GetProperty(property)!.GetValue(owner)!;

    // what the user picks in AddEditAvailbility, then the tick
    static async Task Save(TestApp app, int minutes, string? tag = null, DateTime? from = null, DateTime? to = null)
    {
        // Expects the add/edit page to be the one shown; the view model is taken from its private
        // viewModel field.
        var edit = app.ShownAs<AddEditAvailbility>();
        var vm = TestApp.Field<object>(edit, "viewModel");
        var block = Get<StudyBlock>(vm, "StudyBlock");
        // Tag and dates are only set on a non-default block. When the default block is being added
        // they are ignored, even if passed.
        if (!block.IsDefault)
        {
            block.Tag = tag;
            block.StartDateTime = from!.Value;
            block.EndDateTime = to!.Value;
        }
        foreach (var day in Days)
        {
            // The minutes must match exactly one entry of the view model's StudyDuration list, or
            // Single throws. The tests rely on 0, 60 and 120 being offered.
            vm.GetType().GetProperty("SelectedStudyDuration" + day)!.SetValue(vm, Get<List<StudyDuration>>(vm, "StudyDuration").Single(d => d.Minutes == minutes));
        }
        // Save_Click is tapped last, after every field is filled, so validation sees the finished
        // block.
        await app.Tap(edit, "Save_Click");
    }

    /// <summary>
    /// A null subject sums every subject's minutes on that day. SessionDate is a string, so it is
    /// parsed before comparing with midnight of the day.
    /// </summary>
    static int Minutes(IEnumerable<ExamSession> sessions, string? subject, DateTime day) =>
        sessions.Where(s => (subject == null || s.Subject.Name == subject) && DateTime.Parse(s.SessionDate) == day).Sum(s => s.StudyLength);

    /// <summary>
    /// Both ends of the range are inclusive, so Week..Week+6 covers the full seven days.
    /// </summary>
    static int Minutes(IEnumerable<ExamSession> sessions, string subject, DateTime from, DateTime to) =>
        sessions.Where(s => s.Subject.Name == subject && DateTime.Parse(s.SessionDate) >= from && DateTime.Parse(s.SessionDate) <= to).Sum(s => s.StudyLength);

    /// <summary>
    /// Walks the availability page from empty, through adding a default block and a dated one,
    /// editing the dated one, and deleting it in edit mode.
    /// </summary>
    [Fact]
    public async Task AddsEditsAndDeletesAvailability()
    {
        var app = await Start(("Maths", 80, Today.AddDays(21), 0));
        await app.Menu(MenuItemType.Availability);
        var page = app.ShownAs<Step3Availability>();
        var vm = TestApp.Field<Step3ViewModel>(page, "viewModel");
        // With no blocks stored the page reports none and hides its continue button.
        Assert.True(vm.HasNoBlocks);
        Assert.False(vm.ShowContinue);

        await app.Tap(page, "AddAvailability");
        await Save(app, 60);
        await app.Tap(page, "AddAvailability");
        // The second add is not the default block, because one already exists. Save therefore sets
        // its tag and dates.
        await Save(app, 120, "Holiday", Week, Week.AddDays(6));

        var blocks = await app.Data.GetStudyBlocksAsync();
        // Blocks come back in insertion order: the default one at 60 min/day (420 a week), then
        // the holiday one at 120 (840).
        Assert.Equal(new[] { (true, "Default", 420), (false, "Holiday", 840) }, blocks.Select(b => (b.IsDefault, b.Tag, b.StudyPerWeek)));
        // Dates are stored as sortable "s" strings, for example "yyyy-MM-ddTHH:mm:ss" at midnight.
        Assert.Equal((Week.ToString("s"), Week.AddDays(6).ToString("s")), (blocks[1].StartDate, blocks[1].EndDate));
        Assert.Equal((false, true, true), (vm.HasNoBlocks, vm.EditEnabled, vm.ShowContinue));
        // Once both blocks exist, the step's marker resource is swapped for the shared
        // StepComplete resource.
        Assert.Same(Application.Current.Resources["StepComplete"], page.Resources["Step3FinalStep"]);
        // Each kind of block records its own event, in the order the blocks were added.
        Assert.Equal(new[] { FirebaseEvents.DEFAULT_AVAILABILTY_ADDED, FirebaseEvents.OVERRIDE_AVAILABILTY_ADDED },
            app.Events.Where(e => e.EndsWith("availability_added")));

        // Selecting the second list item reopens it in AddEditAvailbility, so the following Save
        // edits it instead of adding a third block.
        await app.Tap(page, "OnItemSelected", new SelectedItemChangedEventArgs(vm.StudyBlocks[1], 1));
        await Save(app, 60, "Holiday", Week, Week.AddDays(6));
        // After lowering the holiday block to 60 min/day both blocks total 420, and the count
        // stays at two.
        Assert.Equal(new[] { 420, 420 }, (await app.Data.GetStudyBlocksAsync()).Select(b => b.StudyPerWeek));

        await app.Tap(page, "EditClicked");
        // The delete handler takes the block from the button's CommandParameter. SaveClicked then
        // writes the deletion and leaves edit mode.
        await app.Tap(page, "itemDeleteClick", sender: new Button { CommandParameter = vm.StudyBlocks[1] });
        await app.Tap(page, "SaveClicked");
        Assert.Equal("Default", Assert.Single(await app.Data.GetStudyBlocksAsync()).Tag);
        Assert.Equal((false, false), (vm.IsEditModeOn, vm.EditEnabled));
    }

    /// <summary>
    /// Uses a default block of 30 min/day and a 60 min/day override on Week..Week+6. Maths' exam is
    /// at day 21 and English's at day 42, so the plan runs to day 42 and Maths stops after day 21.
    /// </summary>
    [Fact]
    public async Task BeginStudyPlanSharesTheAvailabilityUpToTheLastExamWithRemindersAndOpensMyPlan()
    {
        var app = await Start(("Maths", 80, Today.AddDays(21), 0), ("English", 20, Today.AddDays(42), 0));
        await app.Data.InsertOrReplace(Block(30));
        await app.Data.InsertOrReplace(Block(60, Week, Week.AddDays(6)));
        await app.Menu(MenuItemType.Availability);

        await app.Tap(app.ShownAs<Step3Availability>(), "GoToStudyPlan");

        app.ShownAs<MyPlan>();
        var sessions = await app.Data.GetExamSessions(true);
        for (var day = Today; day <= Today.AddDays(42); day = day.AddDays(1))
        {
            // Every day from today to the last exam must be filled to exactly that day's
            // availability: 60 inside the override week, 30 elsewhere.
            Assert.Equal(day >= Week && day <= Week.AddDays(6) ? 60 : 30, Minutes(sessions, null, day));
        }
        Assert.DoesNotContain(sessions, s => DateTime.Parse(s.SessionDate) > Today.AddDays(42));
        Assert.DoesNotContain(sessions, s => s.Subject.Name == "Maths" && DateTime.Parse(s.SessionDate) > Today.AddDays(21));
        // weights 80+10 and 20+10 share the override week's 28 quarter hours
        Assert.Equal((315, 105), (Minutes(sessions, "Maths", Week, Week.AddDays(6)), Minutes(sessions, "English", Week, Week.AddDays(6))));

        var reminders = LocalNotificationCenter.Current.Scheduled;
        // Only sessions whose 09:00 on their day is still in the future get a reminder. The set of
        // scheduled ids must equal those session ids.
        Assert.Equal(sessions.Where(s => DateTime.Parse(s.SessionDate).AddHours(9) > DateTime.Now).Select(s => s.Id!.Value).Order(), reminders.Keys.Order());
        // Each reminder fires at 09:00 on the session's day and names the subject in its
        // description.
        Assert.All(sessions.Where(s => reminders.ContainsKey(s.Id!.Value)), s =>
            Assert.Equal((DateTime.Parse(s.SessionDate).AddHours(9), $"{s.Subject.Name}, is due for revision today"),
                (reminders[s.Id!.Value].Schedule.NotifyTime!.Value, reminders[s.Id!.Value].Description)));
        // The plan hash stored after generation must equal a fresh hash of the current data, so an
        // unchanged plan is not regenerated later.
        Assert.Equal(await new PlanGenerater().GetCurrentPlanHash(), Preferences.Get(Constants.PLAN_HASH, 0));
        Assert.Equal(new[] { FirebaseEvents.BEGIN_STUDY_PLAN_CLICKED_FROM_AVAILABILTY_PAGE, FirebaseEvents.PLAN_GENERATED },
            app.Events.Where(e => e == FirebaseEvents.BEGIN_STUDY_PLAN_CLICKED_FROM_AVAILABILTY_PAGE || e == FirebaseEvents.PLAN_GENERATED));
    }

    /// <summary>
    /// Both subjects' exams fall at Week+14 with no default availability, so only the override
    /// week's 60 min/day (420 minutes, 28 quarter hours) is shared.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 10, 135, 285)]    // no priority still weighs 10: 10:20 of 28 quarter hours, 9.3 rounds to 9, 18.7 to 19
    [InlineData(0, 0, 0, 0, 0)]         // no subject with a priority: no plan
    [InlineData(50, 30, 10, 210, 105)]  // at most the preferred 30 minutes a day
    public async Task SharesEachWeekByPriorityAndPreferredLength(double priorityA, int preferredA, double priorityB, int minutesA, int minutesB)
    {
        // In the third case A's weight of 50+10 against B's 10+10 gives 21 of 28 quarter hours, or
        // 315 minutes. The 30-minute daily cap holds A to 7*30=210, and B keeps its 7 quarter
        // hours, 105 minutes.
        var app = await Start(("A", priorityA, Week.AddDays(14), preferredA), ("B", priorityB, Week.AddDays(14), 0));
        await app.Data.InsertOrReplace(Block(0));
        await app.Data.InsertOrReplace(Block(60, Week, Week.AddDays(6)));

        await new PlanGenerater().RegeneratePlan();

        var sessions = await app.Data.GetExamSessions(true);
        Assert.Equal((minutesA, minutesB), (Minutes(sessions, "A", Week, Week.AddDays(6)), Minutes(sessions, "B", Week, Week.AddDays(6))));
        // No day gives subject A more than its preferred length, or more than the day's 60 minutes
        // when no length is preferred.
        Assert.All(Enumerable.Range(0, 7), i => Assert.InRange(Minutes(sessions, "A", Week.AddDays(i)), 0, preferredA == 0 ? 60 : preferredA));
    }

    /// <summary>
    /// A's exam is at Week+2 and B's at Week+7, with 60 min/day only in Week..Week+6. A gets days 0
    /// to 2 including its exam day, and B gets the four days left.
    /// </summary>
    [Fact]
    public async Task StopsEachSubjectAtItsLastExamAndMarksExamDaysWithoutStudyTime()
    {
        var app = await Start(("A", 50, Week.AddDays(2), 0), ("B", 10, Week.AddDays(7), 0));
        await app.Data.InsertOrReplace(Block(0));
        await app.Data.InsertOrReplace(Block(60, Week, Week.AddDays(6)));

        await new PlanGenerater().RegeneratePlan();

        var sessions = await app.Data.GetExamSessions(true);
        Assert.Equal(new[] { 60, 60, 60, 0, 0, 0, 0 }, Enumerable.Range(0, 7).Select(i => Minutes(sessions, "A", Week.AddDays(i))));
        Assert.Equal(new[] { 0, 0, 0, 60, 60, 60, 60 }, Enumerable.Range(0, 7).Select(i => Minutes(sessions, "B", Week.AddDays(i))));
        // The only row on or after Week+7 is B's exam-day entry. It is dated midnight of that day.
        var examDay = Assert.Single(sessions, s => DateTime.Parse(s.SessionDate) >= Week.AddDays(7));
        Assert.Equal(("B", Week.AddDays(7).ToString("s")), (examDay.Subject.Name, examDay.SessionDate));
        // The exam-day entry is stored as a session but gets no reminder.
        Assert.False(LocalNotificationCenter.Current.Scheduled.ContainsKey(examDay.Id!.Value));
    }

    /// <summary>
    /// With 60 min/day and the exam at day 10, the plan has one session on each of days 0 to 10,
    /// eleven in all.
    /// </summary>
    [Fact]
    public async Task CarriesStudiedTimeOverWhenRegenerating()
    {
        var app = await Start(("A", 50, Today.AddDays(10), 0));
        await app.Data.InsertOrReplace(Block(60));
        await new PlanGenerater().RegeneratePlan();
        var studied = (await app.Data.GetExamSessions(true)).Single(s => DateTime.Parse(s.SessionDate) == Today.AddDays(1));
        // StudiedTimeLength is in seconds: 600 is ten minutes.
        studied.StudiedTimeLength = 600;
        await app.Data.Update(studied);

        await new PlanGenerater().RegeneratePlan();

        var again = await app.Data.GetExamSessions(true);
        Assert.Equal(11, again.Count);
        // After regenerating, day 1 keeps its planned 60 minutes and the 600 seconds studied, and
        // no other session gains any.
        Assert.Equal((60, 600), again.Where(s => DateTime.Parse(s.SessionDate) == Today.AddDays(1)).Select(s => (s.StudyLength, s.StudiedTimeLength)).Single());
        Assert.Equal(600, again.Sum(s => s.StudiedTimeLength));
    }

    /// <summary>
    /// The 60 min block on Week..Week+6 and the 90 min block on Week+6..Week+8 share Week+6, so
    /// generation is refused.
    /// </summary>
    [Fact]
    public async Task BeginStudyPlanReportsOverlappingBlocks()
    {
        var app = await Start(("A", 50, Week.AddDays(14), 0));
        await app.Data.InsertOrReplace(Block(30));
        await app.Data.InsertOrReplace(Block(60, Week, Week.AddDays(6)));
        await app.Data.InsertOrReplace(Block(90, Week.AddDays(6), Week.AddDays(8)));
        await app.Menu(MenuItemType.Availability);

        await app.Tap(app.ShownAs<Step3Availability>(), "GoToStudyPlan");

        Assert.Contains(Alerts.Shown, a => a.Title == "Error" && a.Message == "Error: Overlapping StudyBlocks found.");
        // The user stays on the availability step, no sessions are written and no plan event is
        // recorded.
        app.ShownAs<Step3Availability>();
        Assert.Empty(await app.Data.GetExamSessions(false));
        Assert.DoesNotContain(FirebaseEvents.PLAN_GENERATED, app.Events);
    }

    /// <summary>
    /// Raising the priority to 90 after any plan exists changes the data's hash, which decides
    /// whether Home regenerates or asks.
    /// </summary>
    [Theory]
    [InlineData(false, false, false, true)]  // no plan yet: generated at once
    [InlineData(true, true, true, true)]     // "regenerate?" Yes
    [InlineData(true, false, true, false)]   // Cancel: the plan stays, its hash is taken as current
    public async Task HomeRegeneratesAChangedPlanOrAsks(bool planned, bool answer, bool asked, bool regenerated)
    {
        var app = await Start(("A", 50, Today.AddDays(10), 0));
        await app.Data.InsertOrReplace(Block(60));
        if (planned)
        {
            await new PlanGenerater().RegeneratePlan();
        }
        var subject = (await app.Data.GetSubjectsAsync()).Single();
        subject.Priority = 90;
        await app.Data.InsertOrReplace(subject);
        // The queued answer is taken by the next confirmation alert. In the no-plan case nothing
        // asks, so it is not used.
        Alerts.Answers.Enqueue(answer);

        await app.Menu(MenuItemType.Availability);
        // Leaving Availability for Home is the move that triggers the hash check.
        await app.Menu(MenuItemType.Home);

        Assert.Equal(asked, Alerts.Shown.Any(a => a.Title == "Warning" && a.Accept == "Yes" && a.Cancel == "Cancel"));
        // One plan event comes from the setup generation, when there is one, and one more when
        // Home regenerates.
        Assert.Equal((planned ? 1 : 0) + (regenerated ? 1 : 0), app.Events.Count(e => e == FirebaseEvents.PLAN_GENERATED));
        // Even on Cancel the stored hash is brought up to date, so Home does not ask again for the
        // same data.
        Assert.Equal(await new PlanGenerater().GetCurrentPlanHash(), Preferences.Get(Constants.PLAN_HASH, 0));
        // Whichever way it goes, the plan still has eleven daily sessions up to the exam at day
        // 10.
        Assert.Equal(11, (await app.Data.GetExamSessions(true)).Count);
    }

    /// <summary>
    /// from and to are day offsets from Week, while the stored holiday block spans Week..Week+6.
    /// 6..8 shares day 6, but 7..9 starts right after it.
    /// </summary>
    [Theory]
    [InlineData("", 0, 6, "Please give this Study Block a Tag. Example: Holiday Week")]
    [InlineData("Trip", 12, 10, "Start time cannot be greater than End time.")]
    [InlineData("Trip", 10, 10, "End time cannot be equal to Start time.")]
    [InlineData("Trip", 6, 8, "Already a block created within these dates.")]
    [InlineData("Trip", 7, 9, null)]            // starts the day after the other ends
    [InlineData(null, 0, 0, "Please enter some study periods")]  // the default block without study time
    public async Task SaveRefusesAnInvalidBlock(string? tag, int from, int to, string? warning)
    {
        var app = await Start(("A", 50, Week.AddDays(14), 0));
        // With no blocks stored, the block being added is the default one, so Save leaves its tag
        // and dates unset and only the zero study time is checked.
        if (tag != null)
        {
            await app.Data.InsertOrReplace(Block(30));
            await app.Data.InsertOrReplace(Block(60, Week, Week.AddDays(6)));
        }
        var before = (await app.Data.GetStudyBlocksAsync()).Count;
        await app.Menu(MenuItemType.Availability);
        await app.Tap(app.ShownAs<Step3Availability>(), "AddAvailability");

        // Every case saves 0 minutes on every day. Only the last case expects the empty study time
        // to be reported, so the dated checks come first.
        await Save(app, 0, tag, Week.AddDays(from), Week.AddDays(to));

        Assert.Equal(warning, Alerts.Shown.SingleOrDefault(a => a.Title == "Warning")?.Message);
        Assert.Equal(before + (warning == null ? 1 : 0), (await app.Data.GetStudyBlocksAsync()).Count);
        // A refused block keeps the edit page open. An accepted one returns to the availability
        // step.
        Assert.Equal(warning == null ? typeof(Step3Availability) : typeof(AddEditAvailbility), app.Shown.GetType());
    }
}
