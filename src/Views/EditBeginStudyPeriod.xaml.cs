/*
 * Modal page that edits an exam session through its view model; saving logs an analytics event,
 * stores the session, broadcasts a refresh and closes the page.
 */
using CommunityToolkit.Maui.Core.Extensions;
using StudyPlanner.Models.Entities;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Views;
public partial class EditBeginStudyPeriod : ContentPage
{
    private readonly EditBeginStudyPeriodViewModel viewModel;
    public EditBeginStudyPeriod(ExamSession examSession, bool showTimeStudied = false)
    {
        InitializeComponent();
        // Keeping the bound instance in a field lets Save read the values the controls edited.
        this.BindingContext = viewModel = new EditBeginStudyPeriodViewModel(examSession, showTimeStudied);
    }
    
    void Cancel(object sender, EventArgs args)
    {
        this.Navigation.PopModalAsync();
    }

    async void Save(object sender, EventArgs args)
    {
        IFirebaseEventTracker firebaseEventTracker = ServiceHelper.GetService<IFirebaseEventTracker>();
        // The constructor flag picks which analytics event is sent.
        if (viewModel.ShowTimeStudied)
        {
            firebaseEventTracker.SendEvent(FirebaseEvents.TODAYS_STUDYPLAN_EDITED);
        }
        else
        {
            firebaseEventTracker.SendEvent(FirebaseEvents.STUDYPLAN_EDITED_FROM_MYPLANPAGE);
        }

        await viewModel.DataStore.InsertOrReplace<ExamSession>(viewModel.Session);
        // Sent only after the awaited write, so listeners that refresh read the saved session.
        MessagingCenter.Send<ContentPage>(this, Events.REFRESH);
        await Navigation.PopModalAsync();
    }
}
