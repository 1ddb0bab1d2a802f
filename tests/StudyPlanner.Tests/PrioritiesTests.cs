/*
 * Checks the priorities step, Step2Priority, through TestApp. StartWith accepts the launch screen
 * and stores each named subject with one exam twenty days ahead. The tests then set Priority on
 * the view model's subjects, let Settle run the save, and leave by the menu or by Next and
 * Previous. After that they read the stored subjects, the home page's flags, the step-style
 * resources and the alerts shown. The last two tests check, without a plan, that every XAML
 * binding names a real property and where the level boundaries lie.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Microsoft.Maui.Storage;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Utils;
using StudyPlanner.ViewModels;
using StudyPlanner.Views;

namespace StudyPlanner.Tests;

public class PrioritiesTests
{
    /// <summary>
    /// Resources are compared with Assert.Same, so the page must use the application's shared style
    /// instances and not copies.
    /// </summary>
    static object Resource(string key) => Application.Current.Resources[key];

    static async Task<TestApp> StartWith(params string[] subjects)
    {
        var app = await TestApp.StartAsync();
        // Accepting on the launch screen stores the acceptance the way a user would, so the menu
        // is reachable afterwards.
        await app.Tap(app.ShownAs<PPLaunchScreenPage>(), "Accept");
        foreach (var name in subjects)
        {
            var exam = new Exam { Name = name, ExamDateTime = DateTime.Today.AddDays(20) };
            await app.Data.InsertOrReplace(new Subject { Name = name, Exams = new ObservableCollection<Exam> { exam } });
        }
        return app;
    }

    /// <summary>
    /// CallerFilePath supplies this source file's path when called with no argument, so the XAML is
    /// found relative to the test sources and not the run directory.
    /// </summary>
    static string Here([CallerFilePath] string path = "") => path;

    static bool HomeFlag(TestApp app, string name)
    {
        var home = app.ShownAs<Homepage>().BindingContext;
        // The flag is read by name through reflection; a missing property makes GetProperty return
        // null, and the ! then lets this line throw.
        return (bool)home.GetType().GetProperty(name)!.GetValue(home)!;
    }

    [Fact]
    public async Task PrioritiesSetOnThePageAreKeptAndCountAsDoneOnTheHomeScreen()
    {
        var app = await StartWith("Maths", "Physics", "History");
        await app.Menu(MenuItemType.Home);
        // No priority has been set yet, so the home page does not count the step as done.
        Assert.False(HomeFlag(app, "PrioritiesCompleted"));

        await app.Menu(MenuItemType.Priority);
        var page = app.ShownAs<Step2Priority>();
        var model = (Step2ViewModel)page.BindingContext;
        Assert.Equal("Priorities", Alerts.Shown.Last().Title); // the first visit shows the help
        // The step indicator resource stays at StepIncomplete until priorities are stored.
        Assert.Same(Resource("StepIncomplete"), page.Resources["Step2MiddleStep"]);
        // 10, 50 and 90 fall in the three bands checked by
        // PriorityLevelsChangeAtAThirdAndTwoThirds: below 33.34 is LOW, 33.34 to 66.66 is MEDIUM,
        // and 66.67 upward is HIGH.
        model.Subjects[0].Priority = 10;
        model.Subjects[1].Priority = 50;
        model.Subjects[2].Priority = 90;
        await app.Settle(); // the user lets go of the sliders, then opens the menu

        await app.Menu(MenuItemType.Home);
        Assert.True(HomeFlag(app, "PrioritiesCompleted"));
        await app.Menu(MenuItemType.Priority);
        // The values come from app.Data, so they prove the slider changes were stored, not only
        // held by the view model.
        Assert.Equal(["Maths=10 LOW", "Physics=50 MEDIUM", "History=90 HIGH"],
            (await app.Data.GetSubjectsAsync()).Select(s => $"{s.Name}={s.Priority} {s.Level}"));
        Assert.Equal(["LOW", "MEDIUM", "HIGH"], model.Subjects.Select(s => s.Level));
        Assert.Same(Resource("StepComplete"), page.Resources["Step2MiddleStep"]);
        Assert.Single(Alerts.Shown); // the help is shown by itself only once
    }

    [Fact]
    public async Task HelpPreviousAndNextMoveBetweenTheStepsAndSave()
    {
        var app = await StartWith("Maths");
        await app.Menu(MenuItemType.Priority);
        var page = app.ShownAs<Step2Priority>();
        // The help was already shown once on arrival, so tapping ShowHelp makes two alerts.
        await app.Tap(page, "ShowHelp");
        Assert.Equal(2, Alerts.Shown.Count);
        Assert.Contains(FirebaseEvents.OPENED_HELP_ON_PRIORITIES_PAGE, app.Events);

        ((Step2ViewModel)page.BindingContext).Subjects[0].Priority = 40;
        // Next must store the priority before moving on, since the stored value is read back
        // below.
        await app.Tap(page, "Next");
        app.ShownAs<Step3Availability>();
        Assert.Contains(FirebaseEvents.OPENED_AVAILABILTY_PAGE_FROM_WIZARD, app.Events);
        Assert.Equal(40, (await app.Data.GetSubjectsAsync())[0].Priority);

        await app.Menu(MenuItemType.Priority);
        await app.Tap(page, "Previous");
        app.ShownAs<Step1Subjects>();
        Assert.Contains(FirebaseEvents.OPENED_SUBJECTS_PAGE_FROM_WIZARD, app.Events);
    }

    // Leaving by the menu, Home appears while this page disappears: the priority must already be saved
    [Fact]
    public async Task APriorityChangedThenHomeFromTheMenuAsksToRegenerateWithIt()
    {
        // started in the test's own frame: the save that the slider's change starts is waited for
        var app = await TestApp.StartAsync(() =>
        {
            // With STEP2_HELP set to false, the first-visit help alert is not shown, so the
            // regenerate question is the single alert checked below.
            Preferences.Set(Constants.PP_ACCEPTED, true);
            Preferences.Set(Constants.STEP2_HELP, false);
        });
        foreach (var (name, priority) in new[] { ("Geography", 75), ("Art", 20) })
        {
            // Geography starts at 75 and Art at 20, so Art's share of the plan is small before the
            // change.
            await app.Data.InsertOrReplace(new Subject { Name = name, Priority = priority, Exams = new() { new Exam { Name = name, ExamDateTime = DateTime.Today.AddDays(20) } } });
        }
        // The default block offers 60 minutes on Monday, 60 on Wednesday and 90 on Saturday for
        // the plan to share out.
        await app.Data.InsertOrReplace(new StudyBlock { IsDefault = true, Tag = "Default", MondayStudyLength = 60, WednesdayStudyLength = 60, SaturdayStudyLength = 90 });
        // A plan is built before the change, so before measures Art's minutes at priority 20.
        await new PlanGenerater().RegeneratePlan();
        async Task<int> ArtMinutes() => (await app.Data.GetExamSessions(true)).Where(s => s.Subject.Name == "Art").Sum(s => s.StudyLength);
        var before = await ArtMinutes();

        await app.Menu(MenuItemType.Priority);
        ((Step2ViewModel)app.ShownAs<Step2Priority>().BindingContext).Subjects.Single(s => s.Name == "Art").Priority = 95;
        await app.Settle(); // the user lets go of the slider, then opens the menu
        // The queued true answers the regenerate question with yes.
        Alerts.Answers.Enqueue(true);
        await app.Menu(MenuItemType.Home);

        Assert.StartsWith("Your Subjects, Priorities or Availiablity have changed!", Assert.Single(Alerts.Shown).Message);
        // Regenerating with Art at 95 against Geography at 75 must give Art more planned minutes
        // than before.
        Assert.True(await ArtMinutes() > before);
    }

    // Bindings are not evaluated by the stand-ins: every name the page binds must be one its view model
    // (outside the item template) or Subject (inside it) has, or the warning and the levels never show
    [Fact]
    public async Task WithoutSubjectsThePageShowsItsWarning()
    {
        var app = await StartWith();
        await app.Menu(MenuItemType.Priority);
        var page = app.ShownAs<Step2Priority>();
        var model = (Step2ViewModel)page.BindingContext;
        Assert.True(model.HasNoSubjects);
        Assert.Same(Resource("StepIncomplete"), page.Resources["Step2FirstStep"]);

        // The XAML is reached two folders up from the test file, under src/Views.
        var xaml = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Here())!, "../../src/Views/Step2Priority.xaml"));
        // With one DataTemplate in the file, parts[1] is the template body and parts[0] and
        // parts[2] are the page markup around it.
        var parts = Regex.Split(xaml, "</?DataTemplate>");
        IEnumerable<string> Unknown(Type source, string part) =>
            Regex.Matches(part, @"\{Binding (\w+)\}").Select(m => m.Groups[1].Value).Where(name => source.GetProperty(name) == null);
        Assert.Empty(Unknown(typeof(Step2ViewModel), parts[0] + parts[2]));
        Assert.Empty(Unknown(typeof(Subject), parts[1]));
    }

    [Theory]
    [InlineData(33.33, "LOW", "IndicationSuccess", "IndicationText")]
    [InlineData(33.34, "MEDIUM", "IndicationWarning", "IndicationTextBlack")]
    [InlineData(66.66, "MEDIUM", "IndicationWarning", "IndicationTextBlack")]
    [InlineData(66.67, "HIGH", "IndicationDanger", "IndicationText")]
    public async Task PriorityLevelsChangeAtAThirdAndTwoThirds(double priority, string level, string heading, string text)
    {
        // The start is needed for Application.Current and its resources, which Resource reads.
        await StartWith();
        // The subject starts at 90, HIGH, so each case proves that the setter recomputes the level
        // and styles; 33.33, for example, must move it from HIGH to LOW.
        var subject = new Subject { Priority = 90 };
        subject.Priority = priority;
        Assert.Equal(level, subject.Level);
        Assert.Same(Resource(heading), subject.HeadingStyle);
        Assert.Same(Resource(text), subject.HeadingTextStyle);
    }
}
