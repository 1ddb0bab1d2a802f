/*
 * Code-behind for the home page that mostly reacts to messages rather than direct calls. Messages
 * from the view model, plan generator, importer, onboarding pages and the app lead to menu
 * navigation, study-session modals, store links, alerts and view model refreshes, most with an
 * analytics event. The view model's BuildingPlan flag is shared state: generator messages set and
 * clear it, and OnAppearing reads it to skip plan checks while a plan is being built. Each later
 * appearance compares a stored plan hash with the current one to decide whether the plan should be
 * regenerated.
 */
using StudyPlanner.Models;
using StudyPlanner.Services;
using StudyPlanner.Utils;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Modals;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace StudyPlanner.Views;

public partial class Homepage : ContentPage
{
    /// <summary>
    /// Yields null when the application's main page is not a MainPage.
    /// </summary>
    private MainPage RootPage { get => Application.Current.MainPage as MainPage; }
    HomepageViewModel viewModel;
    DebounceHandler debounceHandler = new DebounceHandler();
    PlanGenerater planGenerater = new PlanGenerater();
    public Homepage()
    {
        InitializeComponent();
        ListViewMenu.ItemTemplate = LoadDataTemplate();
        // One view model instance serves both the XAML bindings and every handler below.
        BindingContext = viewModel = new HomepageViewModel();
        NavigationPage.SetHasBackButton(this, false);
        NavigationPage.SetHasNavigationBar(this, true);
        // Subscriptions are filtered by sender type, so a message with the same name from another
        // sender type does not reach these handlers.
        MessagingCenter.Subscribe<HomepageViewModel>(this, Events.HOME_PAGE_SUBJECTS_CLICK, subjectsClick);
        MessagingCenter.Subscribe<HomepageViewModel>(this, Events.HOME_PAGE_PRIORITY_CLICK, priorityClick);
        MessagingCenter.Subscribe<HomepageViewModel>(this, Events.HOME_PAGE_AVAILABILITY_CLICK, availabilityClick);
        MessagingCenter.Subscribe<PlanGenerater>(this, Events.GENERATOR_STARTED, GeneratorStarted);
        MessagingCenter.Subscribe<PlanGenerater>(this, Events.GENERATOR_FINISHED, GeneratorFinished);
        MessagingCenter.Subscribe<BaseSubjectImporter, bool>(this, Events.IMPORT_COMPLETED, importCompleted);
        MessagingCenter.Subscribe<ContentPage>(this, Events.REFRESH, (page) => viewModel.Refresh());
        MessagingCenter.Subscribe<FirstInstanceModal>(this, Events.OPEN_MY_EXAMS_STORE, openStore);
        // The same message name is subscribed twice, once per sender type, and both route to
        // foregroundDetect, which ignores its argument.
        MessagingCenter.Subscribe<Step1Subjects>(this, Events.AUTODETECT_MY_EXAMS_ON_SUBJECT_PAGE, foregroundDetect);
        MessagingCenter.Subscribe<iOSEventInterface>(this, Events.AUTODETECT_MY_EXAMS_ON_SUBJECT_PAGE, foregroundDetect);
        MessagingCenter.Subscribe<App, string>(this,Events.NOTIFICATION_TAP, notificationTapped);
        // A constructor cannot await, so it returns before this first refresh finishes.
        Init();
    }

    async Task Init()
    {
        await viewModel.Refresh();
    }

    /// <summary>
    /// The notification payload is the session id as text; int.Parse throws if it is not a whole
    /// number.
    /// </summary>
    private async void notificationTapped(App arg1, string arg2)
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            int sessionId = int.Parse(arg2);
            var session = await viewModel.DataStore.GetExamSession(sessionId);
            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.TODAYS_STUDYPLAN_OPENED_FROM_NOTIFICATION);
            // If the topmost modal already shows this same session, nothing new is pushed, so
            // repeated taps do not stack duplicate session pages. The analytics event above is
            // still sent.
            var currentModal = Navigation.ModalStack.LastOrDefault() as NavigationPage;
            if (currentModal != null && currentModal.RootPage is BeginStudyPeriod &&
                (currentModal.RootPage as BeginStudyPeriod).viewModel.Session.Id == sessionId)
            {
                return;
            }

            // An id with no stored session leaves navigation unchanged.
            if (session != null)
            {
                await Navigation.PushModalAsync(new NavigationPage(new BeginStudyPeriod(session)));
            }
        });
    }

    private async void openStore(FirstInstanceModal obj)
    {
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.MYEXAMS_LINK_CLICKED_FROM_AUTO_DETECT);
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // Any platform other than Android gets the Apple store link.
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                await Browser.Default.OpenAsync(Constants.PlayStoreUrl);
            }
            else
            {
                await Browser.Default.OpenAsync(Constants.AppleStoreUrl);
            }
        });
    }

    private async void foregroundDetect(object arg)
    {
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // Each detection preference defaults to true and is set false once, so it flags only
            // the first time the app was or was not found.
            if (ServiceHelper.GetService<ISubjectImporter>().IsMyExamsInstalledAndReady())
            {
                if (Preferences.Get(Constants.DETECTED_MYEXAMS, true))
                {
                    Preferences.Set(Constants.DETECTED_MYEXAMS, false);
                }
            }
            else if (Preferences.Get(Constants.NOT_DETECTED_MYEXAMS, true))
            {
                Preferences.Set(Constants.NOT_DETECTED_MYEXAMS, false);
            }
            // Until the privacy policy is accepted, its screen is shown on each detection pass
            // before the refresh.
            if (!Preferences.Get(Constants.PP_ACCEPTED, false))
            {
                await showPrivacyPolicy();
            }
            await viewModel.Refresh();
        });
    }

    public async Task showPrivacyPolicy()
    {
        // Count is checked first so Last() is never called on an empty stack; the type check stops
        // a second privacy screen being stacked on one already on top.
        if (Navigation.ModalStack.Count == 0 || Navigation.ModalStack.Last().GetType() !=  typeof(PPLaunchScreenPage))
        {
            await Navigation.PushModalAsync(new PPLaunchScreenPage(), false);
        }
    }

    /// <summary>
    /// The success flag picks the alert. Once it is dismissed, the page refreshes and moves to
    /// Subjects so the imported exams can be seen.
    /// </summary>
    private async void importCompleted(BaseSubjectImporter arg1, bool success)
    {
        var tracker = ServiceHelper.GetService<IFirebaseEventTracker>();
        if (success)
        {
            tracker.SendEvent(FirebaseEvents.IMPORT_FROM_MY_EXAMS_COMPLETED);
            await DisplayAlert("Success!", "Your Exams have been imported.", "Ok");
        }
        else
        {
            tracker.SendEvent(FirebaseEvents.IMPORT_FROM_MY_EXAMS_FAILED_NO_SUBJECTS);
            await DisplayAlert("Warning", "You do not currently have any Exams to import.", "Ok");
        }
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await viewModel.Refresh();
            await RootPage.NavigateFromMenu((int)MenuItemType.Subjects);
        });
    }

    private void GeneratorStarted(PlanGenerater obj)
    {
        viewModel.BuildingPlan = true;
    }
    /// <summary>
    /// Refreshing before clearing the flag lets OnAppearing keep skipping plan checks until the new
    /// plan has loaded.
    /// </summary>
    private async void GeneratorFinished(PlanGenerater obj)
    {
        await viewModel.Refresh();
        viewModel.BuildingPlan = false;
    }
    private async void ShowHelp(object sender, EventArgs e)
    {
    }
    bool firstLoad = true;
    /// <summary>
    /// The first appearance only runs detection, because the constructor already started a refresh.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        foregroundDetect(null);
        if (firstLoad)
        {
            firstLoad = false;
            return;
        }
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // A build in progress will change the plan anyway, so the hash check is skipped.
            if (viewModel.BuildingPlan)
            {
                return;
            }
            // A stored hash of 0 means none has been saved yet. Example: stored 0 and current
            // 12345 regenerates without asking; stored 111 and current 12345 asks first when
            // subjects are complete.
            var lastPlanHash = Preferences.Get(Constants.PLAN_HASH, 0);
            var currentHash = await planGenerater.GetCurrentPlanHash();
            if (!lastPlanHash.Equals(currentHash))
            {
                try
                {
                   
                    if (lastPlanHash == 0)
                    {
                        await planGenerater.RegeneratePlan();
                    }
                    else if (viewModel.SubjectsCompleted)
                    {
                        var answer = await DisplayAlert("Warning", "Your Subjects, Priorities or Availiablity have changed! Do you wish to regenerate your plan? Any changes you made to your plan will be lost...", "Yes", "Cancel");
                        if (answer)
                        {
                            await planGenerater.RegeneratePlan();
                        }
                        else
                        {
                            // Declining stores the current hash, so the prompt returns only after
                            // subjects, priorities or availability change again.
                            Preferences.Set(Constants.PLAN_HASH, currentHash);
                        }
                    }
                }
                catch (Exception e)
                {
                    await DisplayAlert("Error", e.Message, "Ok");
                }
            }
        });
    }

    public void SessionSelected(object sender, SelectedItemChangedEventArgs args)
    {
        var selectedSession = args.SelectedItem as Models.Entities.ExamSession;        
        // Only a session dated today opens; any other selection is cleared. SessionDate is stored
        // as text and parsed here.
        if (selectedSession == null || DateTime.Parse(selectedSession.SessionDate).Date != DateTime.Today)
        {
            // Clearing the selection lets the same row raise the event again when tapped next
            // time.
            ListViewMenu.SelectedItem = null;
            return;
        }
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.TODAYS_STUDYPLAN_OPENED_FROM_HOMEPAGE);
        // The push is not awaited, so the selection is cleared right away.
        Navigation.PushModalAsync(new NavigationPage(new BeginStudyPeriod(selectedSession)));
        ListViewMenu.SelectedItem = null;
    }

    /// <summary>
    /// This and the two handlers below log which tile was used, then ask the root page to navigate
    /// by the menu item's index.
    /// </summary>
    private async void subjectsClick(HomepageViewModel obj)
    {
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_SUBJECTS_PAGE_FROM_HOMEPAGE);
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Subjects);
        });
    }
    private async void priorityClick(HomepageViewModel obj)
    {
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_PRIORITIES_PAGE_FROM_HOMEPAGE);
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Priority);
        });
    }
    private async void availabilityClick(HomepageViewModel obj)
    {
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_AVAILABILTY_PAGE_FROM_HOMEPAGE);
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Availability);
        });
    }

}
