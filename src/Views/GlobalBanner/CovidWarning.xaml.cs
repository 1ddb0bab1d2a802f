/*
 * Binds a new view model as its own context, starts that model's init in the background, and opens
 * a fixed link in the browser when tapped.
 */
namespace StudyPlanner.Views.GlobalBanner;
using StudyPlanner.ViewModels.GlobalBanner;

public partial class CovidWarning : ContentView
{
	private CovidWarningViewModel viewModel;
	public CovidWarning()
	{
		InitializeComponent();
		this.BindingContext = viewModel = new CovidWarningViewModel();
        // The constructor does not await this task, so the view shows before init finishes.
        Task.Run(async () => { await viewModel.init(); });
    }

    private readonly string moreInfoUrl = "https://www.elnorio.org.uk/elnorio/93778.html"; // 2021 covid site

    private void OnTapGestureRecognizerTapped(object sender, EventArgs args)
    {
        Browser.Default.OpenAsync(moreInfoUrl);
    }
}
