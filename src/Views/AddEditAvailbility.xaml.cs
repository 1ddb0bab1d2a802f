/*
 * Lets the user create or edit a study availability block on a modal page. The parameterless
 * constructor passes null to the view model, and the other passes an existing block. Saving
 * validates the block, then stores it, logs an analytics event chosen by IsDefault, broadcasts a
 * refresh and closes the modal.
 */
using CommunityToolkit.Maui.Core.Primitives;
using FluentValidation.Results;
using Plugin.LocalNotification;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models.Validators;
using StudyPlanner.Services;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Views;

public partial class AddEditAvailbility : ContentPage
{
    private AddEditAvailabilityViewModel viewModel;
    public AddEditAvailbility()
    {
        InitializeComponent();
        BindingContext = viewModel = new AddEditAvailabilityViewModel(null);

    }

    public AddEditAvailbility(StudyBlock studyBlock)
    {
        InitializeComponent();
        BindingContext = viewModel = new AddEditAvailabilityViewModel(studyBlock);
    }

    private async void Save_Click(object sender, EventArgs e)
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // The validator is built with the block's IsDefault flag, which is read again below to
            // pick the analytics event.
            var validator = new StudyBlockValidator(viewModel.StudyBlock.IsDefault);
            var validationResult = validator.Validate(viewModel.StudyBlock);

            if (validationResult.IsValid)
            {
                await viewModel.DataStore.InsertOrReplace(viewModel.StudyBlock);
                var firebase = ServiceHelper.GetService<IFirebaseEventTracker>();
                if (viewModel.StudyBlock.IsDefault)
                {
                    firebase.SendEvent(FirebaseEvents.DEFAULT_AVAILABILTY_ADDED);
                }
                else
                {
                    firebase.SendEvent(FirebaseEvents.OVERRIDE_AVAILABILTY_ADDED);
                }
                // Nothing is stored or broadcast when validation fails.
                MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
                await Navigation.PopModalAsync();
            }
            else
            {
                // Only the first failure is shown: the return ends the handler after one alert,
                // and the page stays open.
                foreach (var failure in validationResult.Errors)
                {
                    await DisplayAlert("Warning", failure.ErrorMessage, "Ok");
                    return;
                }
            }
        });
    }

    /// <summary>
    /// Closes the modal without saving or sending a refresh.
    /// </summary>
    private void Cancel_Click(object sender, EventArgs e)
    {
        Navigation.PopModalAsync();
    }
}
