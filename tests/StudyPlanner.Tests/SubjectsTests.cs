/*
 * Drives the Subjects step through taps on its page and on the add/edit subject form, then checks
 * both the view model and what the data store holds. Each test starts from OpenSubjects, which
 * launches a fresh app, accepts the privacy screen, optionally seeds data, opens the page from the
 * menu and clears earlier alerts. The + button's action sheet is answered through a queued alert
 * answer, so Add queues the answer before tapping. Import tests register the exporting app's
 * package as installed and answer its intent with canned JSON.
 */
using System.Collections.ObjectModel;
using Android.Content;
using AndroidX.Activity.Result;
using Microsoft.Maui.ApplicationModel;
using Mopups.Services;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using StudyPlanner.Views;
using StudyPlanner.Views.Modals;

namespace StudyPlanner.Tests;

public class SubjectsTests
{
    /// <summary>
    /// Package id that MyExamsAnswers marks as installed; with it absent, the import shows the
    /// store-page popup instead of starting.
    /// </summary>
    const string MyExams = "com.selvofen.elnorio.myexams";

    // A new user who accepted the privacy policy, on the Subjects page of the menu
    static async Task<(TestApp App, Step1Subjects Page, Step1ViewModel Model)> OpenSubjects(Func<TestApp, Task>? before = null)
    {
        var app = await TestApp.StartAsync();
        await app.Tap(app.ShownAs<PPLaunchScreenPage>(), "Accept");
        // The hook runs before the menu navigation, so anything seeded here is already stored when
        // the page loads its list.
        if (before != null)
        {
            await before(app);
        }
        await app.Menu(MenuItemType.Subjects);
        var page = app.ShownAs<Step1Subjects>();
        // Alerts raised during start-up are dropped, so later checks see only those the test's own
        // taps cause.
        Alerts.Shown.Clear();
        // The cast throws if the page is bound to anything other than the step's view model.
        return (app, page, (Step1ViewModel)page.BindingContext);
    }

    // The + button of the Subjects page, answering its action sheet
    static Task Add(TestApp app, Step1Subjects page, string action)
    {
        // The answer is queued first because the sheet is raised during the tap and needs its
        // reply at once.
        Alerts.Answers.Enqueue(action);
        return app.Tap(page, "fabClick");
    }

    static async Task<(AddEditSubject Page, AddEditSubjectViewModel Model)> AddManually(TestApp app, Step1Subjects page)
    {
        await Add(app, page, "Add manually");
        var form = app.ShownAs<AddEditSubject>();
        // The form's view model is read by reflection from an instance field named viewModel;
        // renaming that field breaks these tests.
        return (form, TestApp.Field<AddEditSubjectViewModel>(form, "viewModel"));
    }

    /// <summary>
    /// The exam is passed as the sender's CommandParameter, so a bare button carrying it is enough
    /// to target one exam row.
    /// </summary>
    static Button RemoveButtonOf(Exam exam) => new() { CommandParameter = exam };

    /// <summary>
    /// Step indicators are looked up in the page's own resources and compared by reference with the
    /// app-wide styles from AppStyle.
    /// </summary>
    static object StepStyle(Page page, string step) => page.Resources[step];

    static object AppStyle(string key) => Application.Current.Resources[key];

    // The MyExams app on the device, answering the export intent with its subjects
    static void MyExamsAnswers(string json)
    {
        Android.Content.PM.PackageManager.Installed.Add(MyExams);
        // Every launch of the export intent gets an OK result whose extra holds the given JSON
        // under the importer's key.
        ActivityResultResponders.Register(BaseSubjectImporter.EXPORT_ACTIVITY_INTENT, intent =>
            new ActivityResult((int)Android.App.Result.Ok, new Intent("result").PutExtra(BaseSubjectImporter.BASE_ARRAY_KEY, json)));
    }

    [Fact]
    public async Task AddsSubjectsWithTheirExamsAndListsThem()
    {
        var (app, page, model) = await OpenSubjects();
        Assert.True(model.HasNoSubjects);
        Assert.False(model.EditEnabled);
        Assert.Same(AppStyle("StepIncomplete"), StepStyle(page, "Step1FirstStep"));

        // The second subject takes the 0-minute duration, checking that a zero choice is saved as
        // given rather than dropped.
        foreach (var (name, exam, minutes) in new[] { ("Maths", new DateTime(2031, 5, 20), 45), ("Physics", new DateTime(2031, 6, 2), 0) })
        {
            var (form, subject) = await AddManually(app, page);
            subject.Subject.Name = name;
            subject.Subject.Exams[0].Name = name + " paper";
            subject.Subject.Exams[0].ExamDateTime = exam;
            // Single throws unless exactly one offered duration has that many minutes.
            subject.SelectedStudyDuration = subject.StudyDuration.Single(d => d.Minutes == minutes);
            await app.Tap(form, "Save_Click");
        }

        // Sorted by name so the checks do not depend on the store's order.
        var saved = (await app.Data.GetSubjectsAsync()).OrderBy(s => s.Name).ToList();
        Assert.Equal(new[] { "Maths", "Physics" }, saved.Select(s => s.Name));
        Assert.Equal(new[] { 45, 0 }, saved.Select(s => s.PreferredSessionLength));
        // An ExamDateTime set on the form is stored as an ISO string with seconds, e.g. 20 May
        // 2031 becomes 2031-05-20T00:00:00.
        Assert.Equal(new[] { "Maths paper@2031-05-20T00:00:00", "Physics paper@2031-06-02T00:00:00" },
            saved.Select(s => s.Exams.Single().Name + "@" + s.Exams.Single().ExamDate));
        Assert.Equal(2, app.Events.Count(e => e == FirebaseEvents.SUBJECT_ADDED_MANUALLY));

        // Saving closes the form and returns to the Subjects page, whose model has reloaded both
        // subjects.
        Assert.Same(page, app.Shown);
        Assert.Equal(new[] { "Maths", "Physics" }, model.Subjects.Select(s => s.Name).OrderBy(n => n));
        Assert.False(model.HasNoSubjects);
        Assert.True(model.EditEnabled);
        // Once subjects exist, the first step indicator turns complete while the middle one stays
        // incomplete.
        Assert.Same(AppStyle("StepComplete"), StepStyle(page, "Step1FirstStep"));
        Assert.Same(AppStyle("StepIncomplete"), StepStyle(page, "Step1MiddleStep"));
    }

    [Fact]
    public async Task EditsASubjectRenamingItAndReplacingItsExam()
    {
        var (app, page, model) = await OpenSubjects(app => app.Data.InsertOrReplace(new Subject
        {
            Name = "Maths",
            Exams = new ObservableCollection<Exam> { new() { Name = "Paper 1", ExamDate = "2031-05-20T00:00:00" } }
        }));

        // Outside edit mode, selecting a row opens the edit form for that subject.
        await app.Tap(page, "ItemSelected", new SelectedItemChangedEventArgs(model.Subjects.Single(), 0));
        var form = app.ShownAs<AddEditSubject>();
        var edit = TestApp.Field<AddEditSubjectViewModel>(form, "viewModel");
        edit.Subject.Name = "Mathematics";
        // Fab_Click appends an exam row, so index 1 is the new row and index 0 the seeded Paper 1.
        await app.Tap(form, "Fab_Click");
        edit.Subject.Exams[1].Name = "Paper 2";
        edit.Subject.Exams[1].ExamDateTime = new DateTime(2031, 6, 9);
        // Removing the seeded exam must also delete it from the store on save, checked below by
        // its date finding no exams.
        await app.Tap(form, "Remove_Exam", sender: RemoveButtonOf(edit.Subject.Exams[0]));
        await app.Tap(form, "Save_Click");

        var subject = Assert.Single(await app.Data.GetSubjectsAsync());
        Assert.Equal("Mathematics", subject.Name);
        Assert.Equal("Paper 2@2031-06-09T00:00:00", subject.Exams.Single().Name + "@" + subject.Exams.Single().ExamDate);
        Assert.Empty(await app.Data.GetExamsOnDay("2031-05-20T00:00:00"));
        Assert.Same(page, app.Shown);
        Assert.Equal("Mathematics", model.Subjects.Single().Name);
    }

    [Fact]
    public async Task TheListShowsTheNextExamStillToComeWithItsTime()
    {
        // One exam twenty days in the past and one in the future; the list must pick the future
        // one.
        var (_, _, model) = await OpenSubjects(app => app.Data.InsertOrReplace(new Subject
        {
            Name = "Maths",
            Exams = new ObservableCollection<Exam>
            {
                new() { Name = "Prelim", ExamDateTime = DateTime.Today.AddDays(-20).AddHours(9) },
                new() { Name = "Final", ExamDateTime = new DateTime(2031, 5, 20, 14, 30, 0) }
            }
        }));

        var subject = model.Subjects.Single();
        // The next exam is shown as day, month name and year, with a 24-hour time, e.g. 14:30.
        Assert.Equal(("20 May 2031", "14:30", new DateTime(2031, 5, 20)), (subject.GetNextExamDateStr, subject.GetNextExamTimeStr, subject.GetNextExamDate));
    }

    [Fact]
    public async Task TheLastExamRowStaysAndTheDeleteColourFollowsTheCount()
    {
        var (app, page, _) = await OpenSubjects();
        var (form, subject) = await AddManually(app, page);
        var exams = subject.Subject.Exams;
        // With one exam row the delete colour is light grey; two or more rows switch it to the
        // danger colour.
        Assert.Equal(AppStyle("ColorLightGreyLight"), subject.DeleteExamColour);

        await app.Tap(form, "Fab_Click");
        Assert.Equal(2, exams.Count);
        Assert.Equal(AppStyle("ColorDangerLight"), subject.DeleteExamColour);

        await app.Tap(form, "Remove_Exam", sender: RemoveButtonOf(exams[1]));
        Assert.Single(exams);
        Assert.Equal(AppStyle("ColorLightGreyLight"), subject.DeleteExamColour);

        // Removing the only remaining row is refused, so the count stays at one.
        await app.Tap(form, "Remove_Exam", sender: RemoveButtonOf(exams[0]));
        Assert.Single(exams);
    }

    /// <summary>
    /// Each case leaves one required name empty, and the expected message names the missing one.
    /// </summary>
    [Theory]
    [InlineData("", "Paper 1", "Please enter the name of the Subject")]
    [InlineData("Maths", "", "Please enter the name of the Exam")]
    public async Task AnInvalidSubjectShowsTheValidatorsMessageAndIsNotSaved(string name, string exam, string message)
    {
        var (app, page, _) = await OpenSubjects();
        var (form, subject) = await AddManually(app, page);
        subject.Subject.Name = name;
        subject.Subject.Exams[0].Name = exam;
        // Cleared just before the save so the single alert checked below is the one the save
        // raises.
        Alerts.Shown.Clear();

        await app.Tap(form, "Save_Click");

        var alert = Assert.Single(Alerts.Shown);
        Assert.Equal(("Invalid", message), (alert.Title, alert.Message));
        Assert.Empty(await app.Data.GetSubjectsAsync());
        // The form stays shown, nothing is stored and no added event is logged.
        Assert.Same(form, app.Shown);
        Assert.DoesNotContain(FirebaseEvents.SUBJECT_ADDED_MANUALLY, app.Events);
    }

    [Fact]
    public async Task DeletingASubjectInEditModeTakesItsExamsAndSessionsWithIt()
    {
        // Each seeded subject has one exam and one study session, so the delete can be checked
        // across subjects, exams and sessions.
        Subject Seed(string name, string examDate) => new()
        {
            Name = name,
            Exams = new ObservableCollection<Exam> { new() { Name = name + " paper", ExamDate = examDate } },
            ExamSessions = new ObservableCollection<ExamSession> { new() { SessionDate = "2031-05-01T00:00:00", StudyLength = 30 } }
        };
        var (app, page, model) = await OpenSubjects(async app =>
        {
            await app.Data.InsertOrReplace(Seed("Maths", "2031-05-20T00:00:00"));
            await app.Data.InsertOrReplace(Seed("Physics", "2031-06-02T00:00:00"));
        });
        // Builds a fresh selection for the Physics row, found by name.
        SelectedItemChangedEventArgs Physics() => new(model.Subjects.Single(s => s.Name == "Physics"), 1);

        // In edit mode a selection marks the subject instead of opening the form; Cancel drops the
        // mark and both subjects remain.
        await app.Tap(page, "EditClicked");
        await app.Tap(page, "ItemSelected", Physics());
        await app.Tap(page, "CancelClicked");
        Assert.Equal(2, (await app.Data.GetSubjectsAsync()).Count);
        Assert.Equal(2, model.Subjects.Count);

        await app.Tap(page, "EditClicked");
        Assert.True(model.IsEditModeOn);
        await app.Tap(page, "ItemSelected", Physics());
        // Save deletes the marked subject and leaves edit mode; its exam and session go with it,
        // while Maths keeps its own.
        await app.Tap(page, "SaveClicked");

        Assert.False(model.IsEditModeOn);
        Assert.Equal("Maths", Assert.Single(await app.Data.GetSubjectsAsync()).Name);
        Assert.Empty(await app.Data.GetExamsOnDay("2031-06-02T00:00:00"));
        Assert.Equal("Maths", Assert.Single(await app.Data.GetExamSessions(false)).Subject.Name);
        Assert.Equal("Maths", model.Subjects.Single().Name);
    }

    [Fact]
    public async Task ImportsTheSubjectsOfMyExamsOnceAndShowsThem()
    {
        var (app, page, model) = await OpenSubjects();
        // Three subjects carrying four exams in all, each with a time of day.
        MyExamsAnswers("""
            [{"subjectName":"Biology","exams":[{"examName":"Bio 1","date":"2031-05-01T09:00:00"},{"examName":"Bio 2","date":"2031-05-08T09:00:00"}]},
             {"subjectName":"Chemistry","exams":[{"examName":"Chem 1","date":"2031-05-02T09:00:00"}]},
             {"subjectName":"History","exams":[{"examName":"Hist 1","date":"2031-05-03T13:30:00"}]}]
            """);

        await Add(app, page, "Import from MyExams");

        var saved = (await app.Data.GetSubjectsAsync()).OrderBy(s => s.Name).ToList();
        Assert.Equal(new[] { "Biology:Bio 1,Bio 2", "Chemistry:Chem 1", "History:Hist 1" },
            saved.Select(s => s.Name + ":" + string.Join(",", s.Exams.OrderBy(e => e.ExamDate).Select(e => e.Name))));
        // The exam keeps the time given in the JSON, here 13:30.
        Assert.Equal("2031-05-03T13:30:00", saved[2].Exams.Single().ExamDate);
        Assert.Equal(("Success!", "Your Exams have been imported."), (Alerts.Shown.Last().Title, Alerts.Shown.Last().Message));
        // Only the events whose names start with import are checked, in order: started, then
        // completed.
        Assert.Equal(new[] { FirebaseEvents.IMPORT_FROM_MY_EXAMS_STARTED, FirebaseEvents.IMPORT_FROM_MY_EXAMS_COMPLETED },
            app.Events.Where(e => e.StartsWith("import")));
        Assert.Same(page, app.Shown);
        Assert.Equal(3, model.Subjects.Count);

        // The same answer again adds no subject and no exam twice
        await Add(app, page, "Import from MyExams");
        // Repeating the same import must leave the total at 2 + 1 + 1 = 4 exams.
        Assert.Equal(4, (await app.Data.GetSubjectsAsync()).Sum(s => s.Exams.Count));
    }

    [Fact]
    public async Task AnImportWithNoExamsWarnsAndSavesNothing()
    {
        var (app, page, _) = await OpenSubjects();
        // A subject with an empty exam list counts as nothing to import.
        MyExamsAnswers("""[{"subjectName":"Biology","exams":[]}]""");

        await Add(app, page, "Import from MyExams");

        Assert.Equal(("Warning", "You do not currently have any Exams to import."), (Alerts.Shown.Last().Title, Alerts.Shown.Last().Message));
        Assert.Contains(FirebaseEvents.IMPORT_FROM_MY_EXAMS_FAILED_NO_SUBJECTS, app.Events);
        Assert.Empty(await app.Data.GetSubjectsAsync());
    }

    [Fact]
    public async Task WithoutMyExamsTheImportOffersItsStorePage()
    {
        var (app, page, _) = await OpenSubjects();

        // With no package registered, the import shows a popup instead of starting.
        await Add(app, page, "Import from MyExams");
        var offer = Assert.IsType<FirstInstanceModal>(Assert.Single(MopupService.Instance.PopupStack));
        Assert.DoesNotContain(FirebaseEvents.IMPORT_FROM_MY_EXAMS_STARTED, app.Events);

        // OpenStore closes the popup, opens the store link and logs the auto-detect link event.
        await app.Tap(offer, "OpenStore");

        Assert.Empty(MopupService.Instance.PopupStack);
        Assert.Equal(new[] { Constants.PlayStoreUrl }, Browser.Opened);
        Assert.Contains(FirebaseEvents.MYEXAMS_LINK_CLICKED_FROM_AUTO_DETECT, app.Events);
    }
}
