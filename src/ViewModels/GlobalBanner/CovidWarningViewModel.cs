using System;
using System.Threading.Tasks;

namespace StudyPlanner.ViewModels.GlobalBanner
{
    public class CovidWarningViewModel : BaseViewModel
    {
        bool isEnabled = false;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }

        // The banner tells that the 2021 ELNORIO exams have been cancelled: it is shown during 2021.
        public Task init()
        {
            // Worked out only when init runs, not kept up to date while the view model lives.
            IsEnabled = DateTime.Today.Year == 2021;
            return Task.CompletedTask;
        }
    }
}
