using System.Reflection;
using Android.Runtime;
using Microsoft.Maui.Controls;
using StudyPlanner.Views;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StudyPlanner.Tests;

/// <summary>
/// Starts the app as the host program does (MainApplication, MainActivity.OnCreate, App start) on a fresh data
/// folder, and drives it as a user would: taps raise the handlers the XAML names, then the app's asynchronous work settles.
/// </summary>
public sealed class TestApp
{
    /// <summary>
    /// Counts all of this app's asynchronous work, so Settle knows when it is done.
    /// </summary>
    readonly TrackingContext context = new();

    public App App { get; private set; } = null!;
    public MainPage Main => (MainPage)App.MainPage;

    // Not async: the tracking context is set in the test's own frame, so that the test goes on under it after the await
    public static Task<TestApp> StartAsync(Action? device = null, string? dataFolder = null)
    {
        var test = new TestApp();
        // Set before StartCore runs, so every await in start-up and in the test captures this
        // context.
        SynchronizationContext.SetSynchronizationContext(test.context);
        return test.StartCore(device, dataFolder);
    }

    async Task<TestApp> StartCore(Action? device, string? dataFolder)
    {
        // Each start gets its own temporary folder unless one is given; RestartAsync passes the
        // current one to keep the data.
        Environment.SetEnvironmentVariable("MAUI_APP_DATA_DIR",
            dataFolder ?? Path.Combine(Path.GetTempPath(), "studyplanner-tests", Guid.NewGuid().ToString("N")));
        // The fakes are reset before the device action runs, so whatever that action sets up
        // survives into the start.
        ResetDevice();
        device?.Invoke();

        var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        application.OnCreate();
        App = (App)application.Application;
        // A null bundle starts the activity without saved state, as a first launch would.
        new MainActivity().PerformCreate(null);
        App.SendStart();
        await Settle();
        return this;
    }

    /// <summary>Stops the app and starts it again on the same data folder, as a second launch of the device would.</summary>
    public Task<TestApp> RestartAsync() => StartAsync(null, Microsoft.Maui.Storage.FileSystem.AppDataDirectory);

    static void ResetDevice()
    {
        // These fakes are static and outlive each test. That is also why the assembly runs its
        // tests one at a time.
        MessagingCenter.ClearSubscribers();
        Alerts.Reset();
        Mopups.Services.MopupService.Reset();
        Microsoft.Maui.ApplicationModel.Browser.Reset();
        Microsoft.Maui.ApplicationModel.Launcher.Reset();
        Microsoft.Maui.ApplicationModel.Communication.Email.Reset();
        Microsoft.Maui.ApplicationModel.Permissions.Reset();
        Plugin.LocalNotification.LocalNotificationCenter.Reset();
        Plugin.Maui.CalendarStore.CalendarStore.Default.Reset();
        Android.Content.PM.PackageManager.Installed.Clear();
        AndroidX.Activity.Result.ActivityResultResponders.Clear();
        Firebase.Analytics.FirebaseAnalytics.Logged.Clear();
        Android.Media.Ringtone.Played.Clear();
    }

    /// <summary>The page the user sees: the top modal, else the flyout's detail page.</summary>
    public Page Shown
    {
        get
        {
            // The last modal is the top one; without modals the flyout's detail page is shown.
            var modal = Main.Navigation.ModalStack.LastOrDefault();
            return Unwrap(modal ?? Main.Detail);
        }
    }

    public T ShownAs<T>() where T : Page => Assert.IsType<T>(Shown);

    static Page Unwrap(Page page) => page is NavigationPage navigation ? navigation.CurrentPage : page;

    public async Task Menu(Models.MenuItemType item)
    {
        await Main.NavigateFromMenu((int)item);
        await Settle();
    }

    /// <summary>Raises the handler a XAML names, as a tap would, and lets the app's work settle.</summary>
    public async Task Tap(object page, string handler, EventArgs? args = null, object? sender = null)
    {
        // Handlers named in XAML are usually private, hence NonPublic.
        var method = page.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?? throw new MissingMethodException(page.GetType().Name, handler);
        var parameters = method.GetParameters();
        // Handlers with parameters get (sender, args): sender defaults to the page and args to
        // EventArgs.Empty. Any other parameter count fails in Invoke.
        var values = parameters.Length == 0 ? [] : new object?[] { sender ?? page, args ?? EventArgs.Empty };
        var result = method.Invoke(page, values);
        // Returned tasks are awaited here, while async void handlers are counted by the tracking
        // context instead.
        if (result is Task task)
        {
            await task;
        }
        await Settle();
    }

    public static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.GetValue(owner)!;

    public Services.SQLiteDataStore Data => ServiceHelper.GetService<Services.SQLiteDataStore>();

    public List<string> Events => Firebase.Analytics.FirebaseAnalytics.Logged.Select(e => e.Name).ToList();

    /// <summary>Waits until the app's asynchronous work (async void handlers and what they await) has finished.</summary>
    public Task Settle() => context.Settle();

    sealed class TrackingContext : SynchronizationContext
    {
        int pending;
        readonly List<Exception> errors = new();

        /// <summary>
        /// An async void method calls these on the context it captured, so it stays pending until
        /// it ends.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref pending);
        public override void OperationCompleted() => Interlocked.Decrement(ref pending);
        /// <summary>
        /// Copies share this instance, so all work lands on one counter.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;
        public override void Send(SendOrPostCallback d, object? state) => d(state);

        public override void Post(SendOrPostCallback d, object? state)
        {
            // Counted before queueing, so Settle never sees zero between the post and the run.
            Interlocked.Increment(ref pending);
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                // Continuations inside the callback capture this context again and stay counted.
                SetSynchronizationContext(this);
                try
                {
                    d(state);
                }
                catch (Exception e)
                {
                    // Errors are kept so that Settle throws them in the test, not on a pool
                    // thread.
                    lock (errors) errors.Add(e);
                }
                finally
                {
                    Interlocked.Decrement(ref pending);
                }
            }, null);
        }

        public async Task Settle()
        {
            // Four checks in a row, 50 ms apart (at least 200 ms), must find nothing pending. Any
            // busy check starts the count again.
            for (var quiet = 0; quiet < 4;)
            {
                // ConfigureAwait(false) keeps Settle's own continuations from being posted here
                // and counted as pending.
                await Task.Delay(50).ConfigureAwait(false);
                quiet = Volatile.Read(ref pending) == 0 ? quiet + 1 : 0;
            }
            lock (errors)
            {
                if (errors.Count > 0)
                {
                    // Only the first error is thrown. The list is cleared, so the next Settle
                    // starts clean.
                    var error = errors[0];
                    errors.Clear();
                    throw new InvalidOperationException("The app failed: " + error.Message, error);
                }
            }
        }
    }
}
