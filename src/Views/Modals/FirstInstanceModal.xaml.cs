/*
 * A Mopups popup: the store button pops it first and then sends OPEN_MY_EXAMS_STORE through
 * MessagingCenter, while the close button only pops it.
 */
namespace StudyPlanner.Views.Modals;

public partial class FirstInstanceModal
{
    public FirstInstanceModal()
    {
        InitializeComponent();
    }

    private async void OpenStore(object sender, EventArgs e)
    {
        await Mopups.Services.MopupService.Instance.PopAsync(false);
        MessagingCenter.Send<FirstInstanceModal>(this, Events.OPEN_MY_EXAMS_STORE);
    }

    void CloseModal(object sender, EventArgs e)
    {
        Mopups.Services.MopupService.Instance.PopAsync(false);
    }
}
