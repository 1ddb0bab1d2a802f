namespace StudyPlanner.Views;

public partial class PrivacyPolicyPage : ContentPage
{
    public PrivacyPolicyPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.PRIVACY_POLICY_OPENED_FROM_HAMBURGER);
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopModalAsync();
    }
}
