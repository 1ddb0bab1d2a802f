/*
 * A modal privacy-policy prompt. The link opens the full policy in a further modal, and accepting
 * stores PP_ACCEPTED, sends an analytics event and then closes this modal.
 */
namespace StudyPlanner.Views;

public partial class PPLaunchScreenPage : ContentPage
{
    public PPLaunchScreenPage()
    {
        InitializeComponent();
    }

    private async void ShowPolicy(object sender, TappedEventArgs e)
    {
        await Navigation.PushModalAsync(new NavigationPage(new PrivacyPolicyPage()));
    }

    private async void Accept(object sender, EventArgs e)
    {
        Preferences.Set(Constants.PP_ACCEPTED, true);
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.PRIVACY_POLICY_ACCEPTED_CLICKED);
        await Navigation.PopModalAsync();
    }
}
