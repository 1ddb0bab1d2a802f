/*
 * Shows a study period for one exam session, using a view model built from that session as the
 * page's binding context. Leaving the page by edit, cancel or back first stops the view model's
 * timer. Cancel and back also broadcast Events.REFRESH.
 */
using System.Timers;
using StudyPlanner.Models.Entities;
using StudyPlanner.Utils;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BeginStudyPeriod : ContentPage
{
    public BeginStudyPeriodViewModel viewModel;
    public BeginStudyPeriod(ExamSession session)
    {
        InitializeComponent();
        BindingContext = viewModel = new BeginStudyPeriodViewModel(session);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Refresh runs on every appearance, including the return from the edit modal, so changes
        // made there show here.
        viewModel.Refresh();
    }

    public async void EditSession(object sender, EventArgs args)
    {
        await viewModel.StopTimer();
        // The timer is not restarted when this modal closes.
        await Navigation.PushModalAsync(new NavigationPage(new EditBeginStudyPeriod(viewModel.Session, true)));
    }

    public async void Cancel(object sender, EventArgs args)
    {
        await viewModel.StopTimer();
        MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
        await Navigation.PopModalAsync();
    }

    protected override bool OnBackButtonPressed()
    {
        // This task is not awaited, so the back navigation goes ahead before the timer has
        // stopped.
        Task.Run(async () => { await viewModel.StopTimer(); MessagingCenter.Send<ContentPage>(this, Events.REFRESH); });
        return base.OnBackButtonPressed();
    }
    public void StartTimer(object sender, EventArgs args)
    {
        viewModel.StartTimer();
    }

    public void StopTimer(object sender, EventArgs args)
    {
        viewModel.StopTimer();
    }
}
