/*
 * Opens the tapped resource link in the system-preferred browser after logging its URL as an
 * analytics event; clearing the selection re-raises the handler with no selection, which the type
 * check ignores.
 */
using StudyPlanner.Models;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Views;

public partial class ResourcePage : ContentPage
{
    public ResourcePage()
    {
        InitializeComponent();
        BindingContext = new ResourceViewModel();
    }

    private async void GuideSelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not ResourceMenuItem item)
        {
            return;
        }
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.URL_CLICKED, "url", item.Url);
        GuidesView.SelectedItem = null;
        await Browser.OpenAsync(item.Url, BrowserLaunchMode.SystemPreferred);
    }
}
