/*
 * Code-behind for a page that exports the user's study data in three ways: as an emailed HTML
 * study plan, as an emailed HTML progress report, or as events in a device calendar. Picking a
 * list item runs OnItemSelected. The calendar path is split in two: after a permission check, the
 * page shows a calendar picker popup. The chosen calendar then comes back as a message to
 * handleCalendarSelect, which writes each exam session as an event. The view model's IsBusy flag
 * is the shared state that these steps raise and lower around long work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;
using StudyPlanner.Models;
using static StudyPlanner.Models.ExportMenuItem;
using Mopups.Services;
using StudyPlanner.Views.Modals;
using Microsoft.Maui.Controls.Xaml;
using Plugin.Maui.CalendarStore;
using StudyPlanner.Models.Queries;
using StudyPlanner.Models.Entities;
using StudyPlanner.Views.Html;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Storage;
using System.IO;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Export : ContentPage
    {
        public Export()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, true);
            // The page subscribes here so that the calendar picked in SelectCalendarPopupPage
            // reaches handleCalendarSelect. Without this subscription, picking a calendar in the
            // popup would do nothing.
            MessagingCenter.Subscribe<SelectCalendarPopupPage,Plugin.Maui.CalendarStore.Calendar>(this, Events.SELECT_CALENDAR, handleCalendarSelect);
            BindingContext = viewModel = new ExportViewModel();
        }

        /// <summary>
        /// This is also the BindingContext, so setting IsBusy here drives the page's busy indicator
        /// through binding.
        /// </summary>
        ExportViewModel viewModel;

        async void handleCalendarSelect(SelectCalendarPopupPage arg1, Plugin.Maui.CalendarStore.Calendar selectedCalendar)
        {
            await MainThread.InvokeOnMainThreadAsync(async () => 
            {
                ICalendarStore addToCalendarService = ServiceHelper.GetService<ICalendarStore>();

                viewModel.IsBusy = true;
                var DataStore = ServiceHelper.GetService<SQLiteDataStore>();

                // Every exam session returned here becomes one calendar event. An empty result
                // skips the loop and still reports success.
                var exams = (await DataStore.GetExamSessions(true));

                foreach (ExamSession exam in exams)
                {
                    CalendarEvent calendarEvent = null;

                    //does exam already exist
                    if (exam.calendarId != null)
                    {
                        try
                        {
                            // A stored id that no longer resolves, or any lookup error, leaves
                            // calendarEvent null. A fresh event is then created instead of the
                            // export failing.
                            calendarEvent = await addToCalendarService.GetEvent(exam.calendarId);
                        }
                        catch (Exception) { }
                    }

                    //exam date set to 5pm
                    DateTime examDate = DateTime.Parse(exam.SessionDate).AddHours(17);

                    string eventId;

                    try
                    {
                        //create or edit
                        if (calendarEvent == null)
                        {
                            // The event starts at examDate and lasts StudyLength minutes. For
                            // example, a session date at midnight with StudyLength 90 gives an
                            // event from 17:00 to 18:30.
                            eventId = await addToCalendarService.CreateEvent(selectedCalendar.Id, $"StudyPlanner: {exam.Subject.Name}", "", "", examDate, examDate.AddMinutes(exam.StudyLength), false);
                        }
                        else
                        {
                            await addToCalendarService.UpdateEvent(calendarEvent.Id, $"StudyPlanner: {exam.Subject.Name}", "", "", examDate, examDate.AddMinutes(exam.StudyLength), false);
                            eventId = calendarEvent.Id;
                        }

                        // Saving the event id on the session lets the next export update this
                        // event rather than add a duplicate.
                        exam.calendarId = eventId;
                        await DataStore.Update<ExamSession>(exam);
                    }
                    catch (Exception ex)
                    {
                        // The first failure stops the whole export. Sessions already handled keep
                        // their saved event ids, and the rest stay unchanged.
                        viewModel.IsBusy = false;
                        await DisplayAlert("Export failed", ex.Message, "OK");
                        return;
                    }

                    calendarEvent = null;
                }

                viewModel.IsBusy = false;
                // The analytics event and the success alert are reached only when every session
                // was written without an error.
                ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.EXPORT_TO_CALENDAR);
                await DisplayAlert("Export Success", "Your exams have been successfully exported!", "OK");
            });
        }

        /// <summary>
        /// Sets the busy flag back to false.
        /// </summary>
        private void exportCompleted(Homepage obj)
        {
            viewModel.IsBusy = false;
        }

        /// <summary>
        /// Sets the busy flag to true.
        /// </summary>
        private void exportStarted(Homepage obj)
        {
            viewModel.IsBusy = true;
        }

        /// <summary>
        /// Returns true only when calendar write access ends up granted. Any status other than
        /// Granted leads to a request. A Denied status that is still not granted after its first
        /// request falls through and is requested a second time below.
        /// </summary>
        private async Task<bool> checkCalendarPermission()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.CalendarWrite>();

            if (status == PermissionStatus.Granted)
            {
                return true;
            }
            else if (status == PermissionStatus.Denied)
            {
                status = await Permissions.RequestAsync<Permissions.CalendarWrite>();
                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
            }

            /**
             * Ask for permission
             */

            status = await Permissions.RequestAsync<Permissions.CalendarWrite>();

            if (status == PermissionStatus.Granted)
            {
                return true;
            }

            return false;
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as ExportMenuItem;
            if (item == null)
                return;

            // Clearing the selection lets the same menu item be tapped again, since the handler
            // only fires when the selection changes.
            ItemsListView.SelectedItem = null;

            await MainThread.InvokeOnMainThreadAsync(async () => 
            {

                if (item.id == exportHtml)
                {
                    ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.EXPORT_STUDYPLAN_FROM_EXPORTPAGE);
                    var examGrouping = new List<ExamSessionGrouping>();
                    // Sessions are grouped by their display date string, and each group becomes
                    // one headed section of the plan. GroupBy keeps groups in the order their keys
                    // first appear, so section order follows the order the data store returns.
                    foreach (var group in (await viewModel.DataStore.GetExamSessions(true)).GroupBy(session => session.SessionDateStr))
                    {
                        var grouping = new ExamSessionGrouping { Heading = group.Key };
                        foreach (var session in group)
                        {
                            grouping.Sessions.Add(session);
                        }
                        examGrouping.Add(grouping);
                    }

                    var template = new MyPlanHtml { Model = examGrouping };
                    var html = template.GenerateString();

                    var message = new EmailMessage 
                    { 
                        Subject = "Study Plan Export",
                        Body = "I've generated my study plan using the ELNORIO MyStudyPlan app.",
                    };

                    var filename = "studyplan.html";
                    // The file uses a fixed name in the app cache, so each export replaces the
                    // previous plan file rather than piling up copies.
                    var file = Path.Combine(FileSystem.CacheDirectory, filename);
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }

                    File.WriteAllText(file, html);

                    message.Attachments.Add(new EmailAttachment(file, "text/html"));

                    try
                    {
                        // If no email composer can be opened, the exception is caught and shown as
                        // an alert. The attachment file stays in the cache.
                        await Email.ComposeAsync(message);
                    }
                    catch (Exception)
                    {
                        await DisplayAlert("Error", "Unable to open email client", "OK");
                    }
                }
                else if (item.id == exportHtmlProgress)
                {
                    ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.EXPORT_MYPROGRESS_FROM_EXPORTPAGE);

                    // The progress report follows the same steps as the plan branch. It renders
                    // the data store's total progress instead of grouped sessions, under its own
                    // file name.
                    var data = await viewModel.DataStore.GetTotalProgress();

                    var template = new MyProgressHtml { Model = data };
                    var html = template.GenerateString();

                    var message = new EmailMessage 
                    { 
                        Subject = "Study Progress Export",
                        Body = "I've generated my study progress using the ELNORIO MyStudyPlan app.",
                    };

                    var filename = "studyplanprogress.html";
                    // This file has a different name from the plan file, so the two exports never
                    // overwrite each other.
                    var file = Path.Combine(FileSystem.CacheDirectory, filename);
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }

                    File.WriteAllText(file, html);

                    message.Attachments.Add(new EmailAttachment(file, "text/html"));

                    try
                    {
                        await Email.ComposeAsync(message);
                    }
                    catch (Exception)
                    {
                        await DisplayAlert("Error", "Unable to open email client", "OK");
                    }
                    
                }
                else if (item.id == exportToCalendar)
                {
                    /**
                     * Check is permission then export direct
                     * 
                     * if not prompt for perms
                     * 
                     */
                    if(await checkCalendarPermission())
                    {
                        ICalendarStore addToCalendarService = ServiceHelper.GetService<ICalendarStore>();

                        // An empty or null calendar list ends the flow with an alert. Only when
                        // calendars exist does the picker open.
                        var calendars = await addToCalendarService.GetCalendars();

                        if (calendars != null && calendars.Count() > 0)
                        {
                            // The export itself does not happen here. It continues in
                            // handleCalendarSelect once the popup sends the chosen calendar back.
                            await MopupService.Instance.PushAsync(new SelectCalendarPopupPage(calendars));
                        }
                        else
                        {
                            await DisplayAlert("Export failed", "Could not find a calendar setup on your device.", "OK");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Export failed", "Permission to access you calendar denied.", "OK");
                    }

                }
            });
        }
    }
}
