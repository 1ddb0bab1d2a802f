/*
 * Code-behind for a warning popup whose buttons either open an external timetable page in the
 * browser or close the popup.
 */
using Mopups.Services;

namespace StudyPlanner.Views.Modals;

public partial class MyPlanELNORIOWarning
{
	private readonly string elnorioTimeTableUrl = "https://www.elnorio.org.uk/elnorio/1439.html";

    public MyPlanELNORIOWarning()
	{
		InitializeComponent();
	}

	private void MoreInfoBtn_Clicked(object sender, EventArgs e)
	{
        Browser.OpenAsync(elnorioTimeTableUrl);
    }

	private void CloseBtn_Clicked(object sender, EventArgs e)
	{
		// Passing false removes the popup without animation.
		MopupService.Instance.PopAsync(false);
	}
}
