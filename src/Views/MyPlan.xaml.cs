/*
 * Code-behind for a page that lists the user's planned study sessions. It lets the user export the
 * plan as an HTML email attachment, load more sessions, delete sessions in an edit mode, and open
 * a session. Messaging subscriptions set in the constructor keep the view model in step with plan
 * generation and with refresh requests from other pages. Deletion is staged: itemDeleteClick hides
 * sessions from the shown groups and records their ids, and only SaveClicked removes them from the
 * data store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.LocalNotification;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Utils;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Html;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

namespace StudyPlanner.Views;

public partial class MyPlan : ContentPage {
    MyPlanViewModel viewModel;

    /// <summary>
    /// Ids of sessions marked for deletion, added as int values by itemDeleteClick; SaveClicked
    /// also uses each one as the notification id to cancel.
    /// </summary>
    HashSet<object> deleteList = new();

    bool firstLoad = true;

    public MyPlan() {
        InitializeComponent();
        NavigationPage.SetHasBackButton(this, false);
        NavigationPage.SetHasNavigationBar(this, true);

        MessagingCenter.Subscribe<PlanGenerater>(this, Events.GENERATOR_STARTED, GeneratorStarted, null);
        MessagingCenter.Subscribe<PlanGenerater>(this, Events.GENERATOR_FINISHED, GeneratorFinished, null);
        // Any page can publish REFRESH to have this list reloaded.
        MessagingCenter.Subscribe<ContentPage>(this, Events.REFRESH, (ContentPage page) => viewModel.Refresh(), null);
        BindingContext = viewModel = new MyPlanViewModel();
    }

    protected override void OnAppearing() {
        base.OnAppearing();
        viewModel.CheckMetaFile();
        viewModel.Refresh();
    }

    private async void Export(object sender, EventArgs args) {
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.EXPORT_STUDYPLAN_FROM_MYPLAN_PAGE);
        List<ExamSessionGrouping> sessions = new List<ExamSessionGrouping>();

        // Sessions are grouped by their date string, and each group becomes one
        // ExamSessionGrouping headed by that string.
        var grouped = (await viewModel.DataStore.GetExamSessions(true)).GroupBy(item1 => item1.SessionDateStr);

        foreach (var group in grouped) {
            var session = new ExamSessionGrouping() { Heading = group.Key };
            foreach (var item in group) {
                session.Sessions.Add(item);
            }

            sessions.Add(session);
        }

        string studyPlanHtml = new MyPlanHtml() { Model = sessions }.GenerateString();

        EmailMessage message = new EmailMessage {
            Subject = "Study Plan Export",
            Body = "I've generated my study plan using the ELNORIO MyStudyPlan app.",
        };

        string fileName = "studyplan.html";
        string path = Path.Combine(FileSystem.CacheDirectory, fileName);
        // An earlier export in the cache folder is replaced, so the attachment always holds the
        // current plan.
        if (File.Exists(path)) {
            File.Delete(path);
        }

        File.WriteAllText(path, studyPlanHtml);

        message.Attachments.Add(new EmailAttachment(path, "text/html"));

        try {
            await Email.ComposeAsync(message);
        } catch (Exception) {
            await DisplayAlert("Error", "Unable to open email client", "OK");
        }
    }

    private async void LoadMore(object sender, EventArgs args) {
        // The guard skips the call when nothing is left to load or a load is already running, so
        // repeated scroll-end events don't start overlapping loads.
        if (viewModel.Sessions.CanLoadMore && !viewModel.Sessions.IsLoadingMore) {
            await viewModel.Sessions.LoadMoreAsync();
        }
    }

    private void EditClicked(object sender, EventArgs args) {
        // Entering edit mode drops any ids left over from an earlier session of editing.
        deleteList.Clear();
        viewModel.IsEditModeOn = true;
    }

    private async void SaveClicked(object sender, EventArgs args) {
        viewModel.IsEditModeOn = false;
        // Notifications are cancelled before the rows are deleted, and the list is then reloaded
        // from the store.
        foreach (int id in deleteList) {
            LocalNotificationCenter.Current.Cancel(id);
        }

        await viewModel.DataStore.DeleteAll<ExamSession>(deleteList.ToList());
        await viewModel.Refresh();
    }

    private async void CancelClicked(object sender, EventArgs args) {
        viewModel.IsEditModeOn = false;
        // Reloading restores the rows hidden by itemDeleteClick, because they were only removed
        // from the in-memory groups.
        deleteList.Clear();
        await viewModel.Refresh();
    }

    private async void fabClick(object sender, EventArgs e) {
        await MainThread.InvokeOnMainThreadAsync(async () => {
            await Navigation.PushModalAsync(new NavigationPage(new AddToPlan()));
        });
    }

    private void itemDeleteClick(object sender, EventArgs args) {
        Button item = (Button)sender;
        var examSession = (ExamSession)item.CommandParameter;
        if (examSession is not null) {
            // Finds the Sessions collection of the group holding a session with the same Id as the
            // tapped one.
            var deletingSession = viewModel.Sessions.SelectMany(sessGroup => sessGroup.Sessions, (sessGroup, sess) => new {
                sessGroup = sessGroup,
                sess = sess
            })
            .Where(a => a.sess.Id.Equals(examSession.Id))
            .Select(a => a.sessGroup.Sessions)
            .FirstOrDefault();

            if (deletingSession is not null) {
                if (deleteList.Contains(examSession.Id.Value) is false) {
                    deleteList.Add(examSession.Id.Value);
                }

                // The last session in a group takes the whole group with it, so no empty date
                // heading stays. For example, a group of 1 disappears, while a group of 3 keeps 2.
                if (deletingSession.Count() == 1) {
                    var s = viewModel.Sessions.Where(x => x.Sessions.Contains(examSession)).FirstOrDefault();
                    viewModel.Sessions.Remove(s);
                    return;
                }

                deletingSession.Remove(examSession);
            }
        }
    }

    private void GeneratorStarted(PlanGenerater obj) {
        viewModel.BuildingPlan = true;
    }

    private async void GeneratorFinished(PlanGenerater obj) {
        await viewModel.Refresh();
        viewModel.BuildingPlan = false;
    }

    public void SessionSelected(object sender, SelectionChangedEventArgs args) {
        var item = args.CurrentSelection.FirstOrDefault() as ExamSession;
        // Taps are ignored in edit mode, and the selection is always reset so that the same item
        // can be tapped again.
        if (item == null || viewModel.IsEditModeOn) {
            FutureDates.SelectedItem = null;
            return;
        }

        // A session dated today opens BeginStudyPeriod; a session on any other date opens
        // EditBeginStudyPeriod.
        if (DateTime.Parse(item.SessionDate).Date == DateTime.Today) {
            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.TODAYS_STUDYPLAN_OPENED_FROM_MYPLANPAGE);
            Navigation.PushModalAsync(new NavigationPage(new BeginStudyPeriod(item)));
        } else {
            Navigation.PushModalAsync(new NavigationPage(new EditBeginStudyPeriod(item)));
        }

        FutureDates.SelectedItem = null;
    }
}
