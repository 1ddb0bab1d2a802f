using StudyPlanner.Models;
using StudyPlanner.ViewModels;
using SQLite;

namespace StudyPlanner.Views;

public partial class Step2Priority : ContentPage
{
    private MainPage RootPage { get => Application.Current.MainPage as MainPage; }
    Step2ViewModel viewModel;

    public Step2Priority()
    {
        InitializeComponent();
        NavigationPage.SetHasBackButton(this, false);
        // The field and the binding context share one instance, so slider edits made through
        // bindings are the values savePriorities writes back.
        BindingContext = viewModel = new Step2ViewModel();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await viewModel.Refresh(this);
        // The flag defaults to true, so help appears on the first visit; showHelp then clears it,
        // so it stops appearing automatically.
        if (Preferences.Get(Constants.STEP2_HELP, true))
        {
            await showHelp();
        }
    }

    // The priorities set with the sliders are saved whenever the page is left
    protected override async void OnDisappearing()
    {
        base.OnDisappearing();
        // Saving is awaited before REFRESH is sent, so subscribers reload the updated priorities.
        await savePriorities();
        MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
    }

    private async Task savePriorities()
    {
        // Each subject is updated one at a time in sequence; an empty list writes nothing.
        foreach (var subject in viewModel.Subjects)
        {
            await viewModel.DataStore.Update(subject);
        }
    }

    private async void ShowHelp(object sender, EventArgs e)
    {
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_HELP_ON_PRIORITIES_PAGE);
        await showHelp();
    }

    private async Task showHelp()
    {
        // The flag is cleared whether help opens automatically or from the button.
        Preferences.Set(Constants.STEP2_HELP, false);
        await DisplayAlert("Priorities", "Move the slider of each subject to set its priority. The higher the priority of a subject, the more study time it gets in your plan.", "Ok");
    }

    private async void Previous(object sender, EventArgs e)
    {
        // Saving also happens in OnDisappearing, so navigating away this way may write each
        // subject twice.
        await savePriorities();
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_SUBJECTS_PAGE_FROM_WIZARD);
        await RootPage.NavigateFromMenu((int)MenuItemType.Subjects);
    }

    private async void Next(object sender, EventArgs e)
    {
        await savePriorities();
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_AVAILABILTY_PAGE_FROM_WIZARD);
        await RootPage.NavigateFromMenu((int)MenuItemType.Availability);
    }
}
