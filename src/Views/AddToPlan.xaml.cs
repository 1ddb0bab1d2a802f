/*
 * A modal page that builds an exam session from the subject, date and study duration chosen in its
 * view model, then validates it. On success it stores the session, broadcasts a refresh message,
 * logs an analytics event, schedules a 9:00 reminder on the session day and closes itself. Cancel
 * only closes the modal.
 */
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Validators;
using StudyPlanner.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Plugin.LocalNotification;
using System;

namespace StudyPlanner.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddToPlan : ContentPage
{
     private AddToPlanViewModel viewModel;
     public AddToPlan()
     {
          InitializeComponent();
          // Save reads its input from this same instance, so it serves as both binding context and
          // data source.
          BindingContext = viewModel = new AddToPlanViewModel();
          viewModel.Refresh();
     }

     private async void Cancel(object sender, EventArgs args)
     {
          await Navigation.PopModalAsync();
     }

     private async void Save(object sender, EventArgs args)
     {
          var validator = new ExamSessionValidator();
          
          ExamSession newsession = new ExamSession
          {
               Subject = viewModel.SelectedSubject,
               SessionDate = viewModel.SelectedDate.ToString("s"), 
               StudyLength = viewModel.SelectedStudyDuration == null ? 0 : viewModel.SelectedStudyDuration.Minutes
          };

          var result = validator.Validate(newsession);

          if (result.IsValid)
          {
               // The returned session is kept because its Id becomes the notification id and
               // returning data.
               newsession = await viewModel.DataStore.InsertOrReplace(newsession);

               MessagingCenter.Send<ContentPage>(this, Events.REFRESH);

               ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.STUDYPLAN_ADDED_MANUALLY);

               var notification = new NotificationRequest
               {
                    NotificationId = newsession.Id.Value,
                    Title = "Study Reminder",
                    Description = $"{newsession.Subject.Name}, is due for revision today",
                    ReturningData = newsession.Id.Value.ToString(),
                    Schedule = new NotificationRequestSchedule
                    {
                         NotifyTime = DateTime.Parse(newsession.SessionDate).Date.AddHours(9)
                    }
               };
               await LocalNotificationCenter.Current.Show(notification);

               await Navigation.PopModalAsync();
          }
          else
          {
               foreach (var failure in result.Errors)
               {
                    await DisplayAlert("Invalid", failure.ErrorMessage, "Ok");
                    // The return inside the loop means only the first validation error is shown.
                    return;
               }
          }
     }
}
