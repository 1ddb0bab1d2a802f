/*
 * Shows one exam session through a view model built from it, with buttons to close, edit, or mark
 * it complete. Every appearance after the first refreshes the view model.
 */
using StudyPlanner.Models.Entities;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Views;

public partial class HistoryItem : ContentPage
{
	HistoryItemViewModel viewModel;
    /// <summary>
    /// Skips the first refresh, since the constructor has just built the view model.
    /// </summary>
    private bool firstLoad;

    public HistoryItem(ExamSession examSession)
	{
        firstLoad = true;
		InitializeComponent();
        BindingContext = viewModel = new HistoryItemViewModel(examSession);
	}

	void CloseBtn(object sender, EventArgs e)
	{
		// Return to previous page
		Navigation.PopModalAsync();
	}

    void AddEditButton_Clicked(System.Object sender, System.EventArgs e)
    {
		Navigation.PushModalAsync(new NavigationPage(new EditBeginStudyPeriod(viewModel.Session, true)));
    }

    async void MarkAsCompleteButton_Clicked(System.Object sender, System.EventArgs e)
    {
		// For example, a StudyLength of 45 becomes 2700, so the whole planned length counts as
		// studied.
		viewModel.Session.StudiedTimeLength = viewModel.Session.StudyLength * 60; // convert to seconds
        viewModel.Session = await viewModel.DataStore.InsertOrReplace(viewModel.Session);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (firstLoad)
        {
            firstLoad = false;
            return;
        }
        viewModel.Refresh();
    }
}
