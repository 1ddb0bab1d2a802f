/*
 * Displays locally generated HTML in a web view, picking the AccessibilityDark or Accessibility
 * generator from the app's requested theme when the page is built. Navigations to non-file URLs
 * are cancelled and opened in the system browser instead. An analytics event is sent each time the
 * page appears, and Cancel pops the page off the modal stack.
 */
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Html;

namespace StudyPlanner.Views;

public partial class AccessibilityPage : ContentPage
{
    private OfflineWebViewViewModel viewModel;

    public AccessibilityPage()
    {
        this.InitializeComponent();

        // The theme is read only once, so a theme change while the page exists keeps the HTML
        // chosen here.
        if (Application.Current.RequestedTheme == AppTheme.Dark)
        {
            AccessibilityDark accessibility = new AccessibilityDark();

            this.webView.Navigating += OnNavigating;

            this.viewModel = new OfflineWebViewViewModel(accessibility.GenerateString());
            this.BindingContext = this.viewModel;
        }
        else
        {
            StudyPlanner.Views.Html.Accessibility accessibility = new StudyPlanner.Views.Html.Accessibility();

            this.webView.Navigating += OnNavigating;

            this.viewModel = new OfflineWebViewViewModel(accessibility.GenerateString());
            this.BindingContext = this.viewModel;
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.ACCESSIBILITY_PAGE_OPENED);
    }

    private async void OnNavigating(object sender, WebNavigatingEventArgs e)
    {
        // Locally generated content loads from file URLs and stays in the web view; anything else,
        // such as an https link, falls through to the system browser.
        if (e.Url.StartsWith("file", StringComparison.CurrentCulture))
            return;

        // Cancel is set before the await because the handler returns control to the web view at
        // its first await.
        e.Cancel = true;
        await Browser.OpenAsync(e.Url, BrowserLaunchMode.SystemPreferred);
    }

    private async void Cancel_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopModalAsync();
    }
}
