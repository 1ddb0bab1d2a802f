/*
 * Runs a modal form for adding or editing a subject and its exams, using one view model that both
 * constructors create and bind. The add and remove handlers edit the subject's exam list and
 * switch the delete-button colour to show whether removal is allowed. Save validates the subject,
 * then stores it, logs an event, broadcasts a refresh and closes; Cancel closes without storing.
 */
using FluentValidation.Results;
using StudyPlanner.ViewModels;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Validators;

namespace StudyPlanner.Views;

public partial class AddEditSubject : ContentPage
{
    /// <summary>
    /// Set once in whichever constructor runs and read by every handler.
    /// </summary>
    AddEditSubjectViewModel viewModel;

    public AddEditSubject()
    {
        InitializeComponent();

        BindingContext = viewModel = new AddEditSubjectViewModel();
    }

    public AddEditSubject(Subject subject)
    {
        InitializeComponent();

        BindingContext = viewModel = new AddEditSubjectViewModel(subject);
    }

    // Remove exam
    void Remove_Exam(object sender, EventArgs e)
    {
        // The last exam cannot be removed
        if (viewModel.Subject.Exams.Count <= 1)
        {
            return;
        };

        // Get button pointer
        var button = (Button)sender;

        // Get exam from button CommandParameter
        var exam = (Exam)button.CommandParameter;

        // Remove exam from subject.Exams
        viewModel.Subject.Exams.Remove(exam);

        // If there's 1 exam in the list, grey out the delete exam button, indicate it cannot be deleted
        if (viewModel.Subject.Exams.Count == 1)
        {
            viewModel.DeleteExamColour = (Color)Application.Current.Resources["ColorLightGreyLight"];
        }
    }

    void Fab_Click(object sender, EventArgs e)
    {
        viewModel.Subject.Exams.Add(new Exam());

        // After an add there are at least two exams, so removal is allowed again and the delete
        // colour goes back to the danger colour.
        viewModel.DeleteExamColour = (Color)Application.Current.Resources["ColorDangerLight"];
    }

    async void Save_Click(object sender, EventArgs e)
    {
        var subjectValidator = new SubjectValidator();

        ValidationResult result = subjectValidator.Validate(viewModel.Subject);

        if (result.IsValid)
        {
            await viewModel.DataStore.InsertOrReplace(viewModel.Subject);

            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.SUBJECT_ADDED_MANUALLY);

            // Sent only after the awaited store call has completed.
            MessagingCenter.Send<ContentPage>(this, Events.REFRESH);

            await Navigation.PopModalAsync();
        }
        else
        {
            foreach (var failure in result.Errors)
            {
                await DisplayAlert("Invalid", failure.ErrorMessage, "Ok");
                // Only the first validation failure is shown, as one alert per save attempt.
                break;
            }
        }
    }

    void Cancel_Click(object sender, EventArgs e)
    {
        // Closes without validating or storing anything; the call is not awaited.
        Navigation.PopModalAsync();
    }
}
