/*
 * Drives the home dashboard. Refresh runs on the main thread and checks the data store in a fixed
 * sequence: missed sessions, study blocks, subjects and priorities, future sessions, then today's
 * sessions. Each result becomes a Completed flag and a swap of shared icon entries in
 * Application.Current.Resources. The subjects check runs after the availability check and
 * overwrites the same icon keys and AvailabilityCompleted, so the order of these blocks decides
 * the final state. Tab presses are debounced and forwarded as MessagingCenter messages, leaving
 * navigation to the subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using StudyPlanner.Utils;
using StudyPlanner.Views;
using Mopups.Services;
using StudyPlanner.Models.Entities;
using StudyPlanner.Models;
using StudyPlanner.Views.Modals;

namespace StudyPlanner.ViewModels{
    class HomepageViewModel : BaseViewModel{
        List<ExamSessionGrouping> sessions;
        bool nothingToday = false;
        bool buildingPlan = false;
        bool subjectsCompleted = false;
        bool prioritiesCompleted = false;
        bool availabilityCompleted = false;
        public List<ExamSessionGrouping> Sessions {
            get => sessions;
            set => SetProperty(ref sessions, value);
        }
        public bool NothingToday {
            get => nothingToday;
            set => SetProperty(ref nothingToday, value);
        }
        public bool BuildingPlan {
            get => buildingPlan;
            set => SetProperty(ref buildingPlan, value);
        }
        public bool SubjectsCompleted {
            get => subjectsCompleted;
            set => SetProperty(ref subjectsCompleted, value);
        }
        public bool PrioritiesCompleted{
            get => prioritiesCompleted;
            set => SetProperty(ref prioritiesCompleted, value);
        }
        public bool AvailabilityCompleted
        {
            get => availabilityCompleted;
            set => SetProperty(ref availabilityCompleted, value);
        }

        public string NoSubjectsTitle => Constants.noSubjectsTitle;
        public string NoSubjectsContent => Constants.noSubjectsContent;
        public string NoAvailabilityTitle => Constants.noAvailabilityTitle;
        public string NoAvailabilityContent => Constants.noAvailabilityContent;
        public string NoScheduleTitle => Constants.noScheduleTitle;
        public string NoScheduleContent => Constants.noScheduleContent;
        public string NoPrioritiesTitle => Constants.noPrioritiesTitle;
        public string NoPrioritiesContent => Constants.noPrioritiesContent;
        
        public string BuildingPlanTitle =>  Constants.buildingPlanTitle;
        public string BuildingPlanContent => Constants.buildingPlanContent;

        public ICommand TabButtonPressed { get;}

        /// <summary>
        /// One instance is kept across tab presses so that its debounce window spans successive
        /// taps.
        /// </summary>
        DebounceHandler debounceHandler = new DebounceHandler();
        
        public HomepageViewModel(){
            Title = "MyStudyPlan";
            TabButtonPressed = new Command(onTabPressed);
        }

        public async Task Refresh(){
        await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
        {  
        // Missed yesteday check
        if (await DataStore.HasMissedSessionsYesterdayAndBeyond())
        {
            // The reminder popup push is awaited before the remaining checks run.
            var page = new StudyReminderModal();
            await MopupService.Instance.PushAsync(page);
        }

        // AVAILABILITY check
        var blocks = await DataStore.GetStudyBlocksAsync();
        // The Dyn* keys are replaced by copying an existing resource entry, so the shown value
        // depends on which branch wrote the key last.
        if(blocks.Count == 0){
            Application.Current.Resources["DynADashboardIcon"] = Application.Current.Resources["DashboardIconDisabled"];
            Application.Current.Resources["DynADashboardIconBlack"] = Application.Current.Resources["DashboardIconDisabled"];

            AvailabilityCompleted = false;
        }else{
            Application.Current.Resources["DynADashboardIcon"] = Application.Current.Resources["DashboardIcon"];
            Application.Current.Resources["DynADashboardIconBlack"] = Application.Current.Resources["DashboardIconBlack"];

            AvailabilityCompleted = true;
        }
        
        // Subject and priorities check
        var subjects = await DataStore.GetSubjectsAsync();
        // With no subjects, this branch forces AvailabilityCompleted to false and disables the
        // availability icons again, even when study blocks exist. This overrides the result of the
        // availability check above.
        if(subjects.Count == 0)
        {
            SubjectsCompleted = false;
            // Priorities wont be checked as there are no subjects. won't be able to access the page regardless.
            PrioritiesCompleted = false;

            // availability check will be this as there are no subjects and there is nothing to base the generation of a plan on
            AvailabilityCompleted = false;

            // Resets the stored PLAN_HASH preference to 0 while no subjects exist.
            Preferences.Set(Constants.PLAN_HASH, 0);

            Application.Current.Resources["DynPDashboardIcon"] = Application.Current.Resources["DashboardIconDisabled"];
            Application.Current.Resources["DynPDashboardIconBlack"] = Application.Current.Resources["DashboardIconDisabled"];

            Application.Current.Resources["DynADashboardIcon"] = Application.Current.Resources["DashboardIconDisabled"];
            Application.Current.Resources["DynADashboardIconBlack"] = Application.Current.Resources["DashboardIconDisabled"];
        }else{
            SubjectsCompleted = true;
            Application.Current.Resources["DynPDashboardIcon"] = Application.Current.Resources["DashboardIcon"];
            Application.Current.Resources["DynPDashboardIconBlack"] = Application.Current.Resources["DashboardIconBlack"];

            // Priorities count as done once any subject has a Priority above zero; for example,
            // priorities 0, 0, 3 find the third subject. Only this path re-enables the
            // availability icons after the subjects block, and AvailabilityCompleted itself is
            // left as the availability check set it. With subjects but no priorities, the icons
            // keep the availability check's values.
            var prioritisedSubject = subjects.Where(x => x.Priority > 0).FirstOrDefault();
            if (prioritisedSubject == null)
            {
                PrioritiesCompleted = false;
            }else{
                
                Application.Current.Resources["DynADashboardIcon"] = Application.Current.Resources["DashboardIcon"];
                Application.Current.Resources["DynADashboardIconBlack"] = Application.Current.Resources["DashboardIconBlack"];

                PrioritiesCompleted = true;
            }
        }

        // Exam Session check
        var futureExams = await DataStore.CountExamsSessionsFromToday();
        // Only the black variant of the exam icon is switched here; a count of zero sessions from
        // today onward disables it.
        if(futureExams == 0){

            Application.Current.Resources["DynEDashboardIconBlack"] = Application.Current.Resources["DashboardIconDisabled"];
        }
        else{

            Application.Current.Resources["DynEDashboardIconBlack"] = Application.Current.Resources["DashboardIconBlack"];
        }

        var todaysSessions = await DataStore.GetTodaysExamSessions();

        if (todaysSessions.Count == 0)
        {
            NothingToday = true;
        }
        else
        {
            NothingToday = false;
        }

        List<ExamSessionGrouping> groupings = new List<ExamSessionGrouping>();

        // Builds one grouping per distinct SessionDateStr, in the same way as the history view.
        foreach (var group in todaysSessions.GroupBy(item => item.SessionDateStr))
        {
            ExamSessionGrouping grouping = new ExamSessionGrouping() { Heading = group.Key };
            foreach (var session in group)
            {
                grouping.Sessions.Add(session);
            }
            groupings.Add(grouping);
        }
        Sessions = groupings;
        
            });
        }

        /// <summary>
        /// A press is ignored when Debounce(1000) returns true. Otherwise the command parameter is
        /// cast to string, so a non-string parameter throws InvalidCastException. Only the three
        /// known values send a message; any other string does nothing.
        /// </summary>
        private void onTabPressed(object obj)
        {
            if (debounceHandler.Debounce(1000))
            {
                return;
            }

            string val = (string)obj;

            if (val == "availability")
            {
                
                MessagingCenter.Send<HomepageViewModel>(this, Events.HOME_PAGE_AVAILABILITY_CLICK);
            }
            else if (val == "subjects")
            {
                
                MessagingCenter.Send<HomepageViewModel>(this, Events.HOME_PAGE_SUBJECTS_CLICK);
            }
            else if (val == "priority")
            {
                
                MessagingCenter.Send<HomepageViewModel>(this, Events.HOME_PAGE_PRIORITY_CLICK);
            }
        }
    }
}
