// Another version's Step 3 page logic (Student, Helpers.User, PeriodsClassic, PersonalEvent, its popups,
// Step4Priorities, the weekly-hours sliders), moved unchanged out of Step3Availability.RowTemplate.cs; out of the build.
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Storage;
using StudyPlanner.Models;

namespace StudyPlanner.Views;

/// <summary>
/// Third ContentPage of registration - Add exam period(s) and show Set Plan button
/// </summary>
public partial class Step3Availability : ContentPage
{
	/// <summary>
	/// Helpers.User is read once when the page is created. A later reassignment of Helpers.User is
	/// not seen here.
	/// </summary>
	private Student user = Helpers.User;

    public Step3Availability()
    {
        InitializeComponent();
        BindSlider();

        // Rows of personalEventModel use the exam-period cell built in LoadDataTemplate.
        BindableLayout.SetItemTemplate(personalEventModel, LoadDataTemplate());
    }

    /// <summary>
    /// This function is async cause Alert have to show before redirecting,
    /// If async would not be implemented redirection will be before Alert fetch
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void ToStep4_Click(object sender, EventArgs e)
	{
		// At least one exam period is required to move on. Otherwise a long toast is shown and
		// nothing is saved.
		if (user.PeriodsClassic.Count == 0)
		{
			var toast = Toast.Make("Exam period must be entered!", CommunityToolkit.Maui.Core.ToastDuration.Long);
			await toast.Show();
        }
        else
		{
			// Save data
			await user.UpdateAsync();
			// The steps run in sequence. An exception in any of them skips the later steps and the
			// navigation.
			await Helpers.SyncService.SubmitDirtyAsync();
			await user.Plan.RefreshDataAsync();
			await user.Plan.SavePlanToDatabase();

			// Step 4 is inserted below this page, so popping this page lands on Step 4 and not on
			// the page before.
			Navigation.InsertPageBefore(Step4Priorities.GetInstance(), this);
            await Shell.Current.GoToAsync("..");
        }
	}

	private void AddExamPeriodBtn_Clicked(object sender, EventArgs e)
	{
		Navigation.PushModalAsync(new PopupExamPeriod());
	}

    private void AddPersonalEventBtn_Clicked(object sender, EventArgs e)
    {
        Navigation.PushModalAsync(new PopupPersonalEvent());
    }

    /// <summary>
    /// Because of C# restrictions we can't define default slider value(from database)
    /// on Slider start so we have to define sliders in C# and bind them to some function
    /// </summary>
    public void BindSlider() 
	{
        float weeklyStudyHours = user.WeeklyStudyHours;
        setSliderValue(weeklyStudyHours);

        // Fractions are truncated. For example, 7.75 gives 7 h 45 m and 7.99 gives 7 h 59 m.
        static (int hours, int minutes) getSlidersValue(float weeklyStudyHours)
        {
            int hours = (int)weeklyStudyHours;
            int minutes = (int)((weeklyStudyHours - hours) * 60);
            return (hours, minutes);
        }

        void setSliderValue(float h)
        {
            var (hours, minutes) = getSlidersValue(h);
            hoursSlider.Value = hours;
            minutesSlider.Value = minutes;
            hoursValue.Text = hours.ToString();
            minutesValue.Text = minutes.ToString();
        }
    }

	/// <summary>
	/// Get value of sliders and update local data
	/// </summary>
    public void getWeeklyStudyHour()
    {
        // The inverse of getSlidersValue: 7 h and 45 m give 7.75. Only the local user object
        // changes.
        user.WeeklyStudyHours = (float)hoursSlider.Value + ((float)minutesSlider.Value / 60);
    }

	private void itemDeleteClick(object sender, EventArgs e)
	{
        var button = (Button)sender;
        // CommandParameter is bound to the row item, so this is the period shown in that row.
        if (button.CommandParameter is StudentHasPeriodClassic period)
		{
			user.PeriodsClassic.Remove(period);
        }
    }

    private void itemPersonalEventClick(object sender, EventArgs e)
    {
        var button = (Button)sender;
        if (button.CommandParameter is PersonalEvent personalEvent)
        {
            Navigation.PushModalAsync(new PopupPersonalEvent(personalEvent));
        }
    }
}
