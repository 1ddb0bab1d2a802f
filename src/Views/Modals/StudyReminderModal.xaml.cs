/*
 * Code-behind for a popup whose two handlers close it without animation, one then taking the root
 * page to the history menu entry.
 */
using StudyPlanner;
using StudyPlanner.Models;

namespace StudyPlanner.Views.Modals;

public partial class StudyReminderModal
{
    /// <summary>
    /// Null when the app's main page is another type.
    /// </summary>
    private MainPage RootPage => Application.Current.MainPage as MainPage;

    public StudyReminderModal()
    {
        InitializeComponent();
    }

    private async void LoadHistory(object sender, EventArgs e)
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // The popup is popped first, so history opens with nothing left above it.
            await Mopups.Services.MopupService.Instance.PopAsync(false);
            await RootPage.NavigateFromMenu((int)MenuItemType.History);
        });
    }

    void CloseModal(object sender, EventArgs e)
    {
        Mopups.Services.MopupService.Instance.PopAsync(false);
    }
}
