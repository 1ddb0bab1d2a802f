/*
 * Drives the flyout menu through TestApp. Each test seeds preferences before launch, picks an
 * entry by setting the menu list's SelectedItem, and waits with Settle. It then checks the page
 * shown, whether the flyout closed, the analytics events logged, and what reached the browser,
 * launcher, email and alert recorders. Choose is the shared path for a tap on an entry, and the
 * theme and privacy tests call RestartAsync to see what survives into the next launch. Switches
 * such as Email.ComposeSupported and Launcher.Fails are set after start and before the action to
 * choose which branch of the report code runs.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Storage;
using StudyPlanner.Models;
using StudyPlanner.ViewModels;
using StudyPlanner.ViewModels.GlobalBanner;
using StudyPlanner.Views;
using StudyPlanner.Views.GlobalBanner;
using StudyPlanner.Views.Html;

namespace StudyPlanner.Tests;

public class MenuTests
{
    // A user who has accepted the privacy policy, with the theme stored on the device (null: none).
    static Task<TestApp> StartAsync(string? theme = null) => TestApp.StartAsync(() =>
    {
        // This runs inside the start callback, so the flag is stored before the app reads it;
        // without it the app opens on PPLaunchScreenPage, as
        // PrivacyIsAskedAgainAtTheNextStartUntilAccepted shows.
        Preferences.Set(Constants.PP_ACCEPTED, true);
        if (theme != null)
        {
            Preferences.Set("theme", theme);
        }
    });

    /// <summary>
    /// TestApp.Field fetches the flyout's element named ListViewMenu, the list every helper below
    /// selects from.
    /// </summary>
    static CollectionView MenuList(TestApp app) => TestApp.Field<CollectionView>(app.Main.Flyout, "ListViewMenu");

    /// <summary>
    /// The last entry is the theme toggle; the theme tests expect it to offer Dark while light is
    /// in use and Light while dark is.
    /// </summary>
    static HomeMenuItem LastItem(TestApp app) => ((IEnumerable<HomeMenuItem>)MenuList(app).ItemsSource).Last();

    // The user opens the flyout and taps the item: the menu's list selects it.
    static async Task Choose(TestApp app, MenuItemType id)
    {
        // The flyout is opened first so that each test can see the chosen page close it again.
        app.Main.IsPresented = true;
        // First throws when no entry has the id, so an entry missing from the menu fails here.
        // Assigning SelectedItem runs the menu's selection handling as a tap would.
        MenuList(app).SelectedItem = ((IEnumerable<HomeMenuItem>)MenuList(app).ItemsSource).First(i => i.Id == id);
        // Navigation and event logging finish asynchronously, so assertions wait until Settle
        // returns.
        await app.Settle();
    }

    [Fact]
    public async Task EveryMenuItemOpensItsPageWithItsEventAndClosesTheFlyout()
    {
        var app = await StartAsync();
        Assert.Equal("Version : 1.0.1", TestApp.Field<Label>(app.Main.Flyout, "VersionLabel").Text);

        // Each row pairs a menu entry with the page type it must show and the event it must log
        // first; Home has no event to check, so its row holds null.
        var items = new (MenuItemType Id, Type Page, string? Event)[]
        {
            (MenuItemType.Subjects, typeof(Step1Subjects), FirebaseEvents.OPENED_SUBJECTS_PAGE_FROM_HAMBURGER),
            (MenuItemType.Priority, typeof(Step2Priority), FirebaseEvents.OPENED_PRIORITIES_PAGE_FROM_HAMBURGER),
            (MenuItemType.Availability, typeof(Step3Availability), FirebaseEvents.OPENED_AVAILABILTY_PAGE_FROM_HAMBURGER),
            (MenuItemType.MyPlan, typeof(MyPlan), FirebaseEvents.MYPLAN_PAGE_OPENED),
            (MenuItemType.MyProgress, typeof(MyProgress), FirebaseEvents.MYPROGRESS_PAGE_OPENED),
            (MenuItemType.History, typeof(History), FirebaseEvents.HISTORY_PAGE_OPENED),
            (MenuItemType.Export, typeof(Export), FirebaseEvents.EXPORT_PAGE_OPENED),
            (MenuItemType.Resources, typeof(ResourcePage), FirebaseEvents.GUIDES_PAGE_OPENED),
            (MenuItemType.Home, typeof(Homepage), null),
        };
        foreach (var (id, page, name) in items)
        {
            // The log is cleared per entry so that app.Events.First() below is the event of this
            // choice and not one left from an earlier entry.
            Firebase.Analytics.FirebaseAnalytics.Logged.Clear();
            await Choose(app, id);

            Assert.IsType(page, app.Shown);
            Assert.False(app.Main.IsPresented);
            // The menu drops its selection after navigating, so choosing the same entry again
            // fires a new selection.
            Assert.Null(MenuList(app).SelectedItem);
            if (name != null)
            {
                Assert.Equal(name, app.Events.First());
            }
        }
    }

    [Fact]
    public async Task GuidesAndLinksOpenInTheBrowserWithTheirEvents()
    {
        var app = await StartAsync();
        await Choose(app, MenuItemType.Resources);
        var page = app.ShownAs<ResourcePage>();
        var model = (ResourceViewModel)page.BindingContext;

        // Selecting the second guide must send that guide's own Url to the browser.
        TestApp.Field<CollectionView>(page, "GuidesView").SelectedItem = model.Items[1];
        await app.Settle();
        // The two tab commands are run in this order, so Browser.Opened holds PlayStoreUrl for
        // "myexams" and then MyElnorioUrl for "elnorio".
        model.TabButtonPressed.Execute("myexams");
        model.TabButtonPressed.Execute("elnorio");
        await app.Settle();

        Assert.Equal(new[] { model.Items[1].Url, Constants.PlayStoreUrl, Constants.MyElnorioUrl }, Browser.Opened);
        // SkipWhile drops what was logged before the guide tap, such as the page-open event from
        // Choose, so the list starts at URL_CLICKED.
        var logged = Firebase.Analytics.FirebaseAnalytics.Logged.SkipWhile(e => e.Name != FirebaseEvents.URL_CLICKED).ToList();
        Assert.Equal(new[] { FirebaseEvents.URL_CLICKED, FirebaseEvents.MYEXAMS_LINK_CLICKED_FROM_GUIDES_PAGE, FirebaseEvents.MYSQA_LINK_CLICKED_FROM_GUIDES_PAGE },
            logged.Select(e => e.Name));
        // The URL_CLICKED event carries the opened address under the "url" parameter.
        Assert.Equal(model.Items[1].Url, logged[0].Params!.GetString("url"));
    }

    [Theory]
    [InlineData("light")]
    [InlineData("dark")]
    public async Task AccessibilityShowsTheHtmlOfTheThemeAndCloses(string theme)
    {
        var app = await StartAsync(theme);

        await Choose(app, MenuItemType.Accessibility);

        var page = app.ShownAs<AccessibilityPage>();
        // The stored theme picks the template: "dark" renders AccessibilityDark, and anything else
        // renders Accessibility.
        var expected = theme == "dark" ? new AccessibilityDark().GenerateString() : new Accessibility().GenerateString();
        Assert.Equal(expected, ((OfflineWebViewViewModel)page.BindingContext).Html.Html);
        Assert.Contains(FirebaseEvents.ACCESSIBILITY_PAGE_OPENED, app.Events);
        Assert.False(app.Main.IsPresented);
        // Tap runs the page's Cancel_Clicked handler; the menu was opened from Homepage, so
        // closing returns there.
        await app.Tap(page, "Cancel_Clicked");
        Assert.IsType<Homepage>(app.Shown);
    }

    [Fact]
    public async Task PrivacyPolicyOpensFromTheMenuAndCloses()
    {
        var app = await StartAsync();

        await Choose(app, MenuItemType.Privacy);

        var page = app.ShownAs<PrivacyPolicyPage>();
        Assert.Contains(FirebaseEvents.PRIVACY_POLICY_OPENED_FROM_HAMBURGER, app.Events);
        await app.Tap(page, "Cancel_Clicked");
        Assert.IsType<Homepage>(app.Shown);
    }

    [Fact]
    public async Task PrivacyIsAskedAgainAtTheNextStartUntilAccepted()
    {
        var app = await TestApp.StartAsync();
        var launch = app.ShownAs<PPLaunchScreenPage>();
        // ShowPolicy is a gesture handler, so it is given a TappedEventArgs.
        await app.Tap(launch, "ShowPolicy", new TappedEventArgs(null));
        await app.Tap(app.ShownAs<PrivacyPolicyPage>(), "Cancel_Clicked");
        // Cancelling the policy returns to the same launch page instance without accepting.
        Assert.Same(launch, app.Shown);

        // Only viewing and cancelling the policy stores no acceptance, so the next start asks
        // again.
        Assert.IsType<PPLaunchScreenPage>((await app.RestartAsync()).Shown);
    }

    /// <summary>
    /// The cases are: compose available sends one mail; compose unavailable falls back to the
    /// launcher; and if the launcher also fails, an error alert is all the user sees.
    /// </summary>
    [Theory]
    [InlineData(true, false, "mail")]
    [InlineData(false, false, "mailto")]
    [InlineData(false, true, "alert")]
    public async Task ReportAnIssueMailsSupportOrFallsBack(bool canCompose, bool launcherFails, string outcome)
    {
        var app = await StartAsync();
        Email.ComposeSupported = canCompose;
        Launcher.Fails = launcherFails;

        await Choose(app, MenuItemType.Report);

        Assert.Contains(FirebaseEvents.REPORT_AN_ISSUE_CLICKED, app.Events);
        Assert.False(app.Main.IsPresented);
        Assert.Equal(outcome == "mail" ? 1 : 0, Email.Composed.Count);
        // Each recorder must hold its single entry in its own case and stay empty, [] here, in the
        // other two.
        Assert.Equal(outcome == "mailto" ? new[] { "mailto:support@studyplanner.example" } : [], Launcher.Opened);
        Assert.Equal(outcome == "alert" ? new[] { "Error: Unable to open email client" } : [], Alerts.Shown.Select(a => $"{a.Title}: {a.Message}"));
        if (outcome == "mail")
        {
            var mail = Email.Composed[0];
            Assert.Equal(new[] { "support@studyplanner.example" }, mail.To);
            // The mail body starts with the app name and version lines, separated by "\n".
            Assert.Contains($"App Name: {AppInfo.Name}\nVersion: 1.0\n", mail.Body);
            Assert.Contains("OS: Android", mail.Body);
        }
    }

    [Fact]
    public async Task ReportFromTheTabButtonWithoutAMailAppSaysSo()
    {
        var app = await StartAsync();
        Email.ComposeSupported = false;

        ((MenuPage)app.Main.Flyout).TabButtonPressed.Execute("report");
        // The tab command's work is asynchronous, so the check waits for Settle.
        await app.Settle();

        Assert.Contains(FirebaseEvents.REPORT_AN_ISSUE_CLICKED, app.Events);
        Assert.Equal(new[] { "Error: Unable to open email client" }, Alerts.Shown.Select(a => $"{a.Title}: {a.Message}"));
    }

    [Fact]
    public async Task DarkModeFromTheMenuIsKeptForTheNextStart()
    {
        var app = await StartAsync();
        // With no stored theme, the app is in light mode and the toggle offers Dark.
        Assert.Equal(MenuItemType.Dark, LastItem(app).Id);

        await Choose(app, MenuItemType.Dark);

        // Choosing Dark sets UserAppTheme at once and stores "dark" under "theme", which the
        // restart below reads back.
        Assert.Equal(AppTheme.Dark, app.App.UserAppTheme);
        Assert.Equal("dark", Preferences.Get("theme", ""));
        Assert.Equal("Use Light Mode", LastItem(app).Title);
        Assert.False(app.Main.IsPresented);

        // app is replaced by the restarted instance, so all later checks read the new launch.
        app = await app.RestartAsync();
        Assert.Equal(AppTheme.Dark, app.App.RequestedTheme);
        Assert.Equal(MenuItemType.Light, LastItem(app).Id);

        await Choose(app, MenuItemType.Light);
        Assert.Equal(AppTheme.Light, app.App.UserAppTheme);
        Assert.Equal("light", Preferences.Get("theme", ""));
        Assert.Equal(MenuItemType.Dark, LastItem(app).Id);
    }

    /// <summary>
    /// Both a stored "light" and no stored theme start in light mode; the stored "dark" case is
    /// covered by DarkModeFromTheMenuIsKeptForTheNextStart.
    /// </summary>
    [Theory]
    [InlineData("light", AppTheme.Light, MenuItemType.Dark)]
    [InlineData(null, AppTheme.Light, MenuItemType.Dark)]
    public async Task StartAppliesTheStoredThemeAndOffersTheOther(string? stored, AppTheme theme, MenuItemType offered)
    {
        var app = await StartAsync(stored);

        Assert.Equal(theme, app.App.UserAppTheme);
        Assert.Equal(offered, LastItem(app).Id);
        // Exactly one theme entry exists, so the toggle replaces its entry rather than adding a
        // second.
        Assert.Single(((IEnumerable<HomeMenuItem>)MenuList(app).ItemsSource), i => i.Id is MenuItemType.Dark or MenuItemType.Light);
    }

    [Fact]
    public async Task CovidBannerStandsOnTheHomeScreenAndOpensItsAddress()
    {
        var app = await StartAsync();
        // The banner is read from the Homepage field named covidWarning.
        var banner = TestApp.Field<CovidWarning>(app.ShownAs<Homepage>(), "covidWarning");

        // The banner tells of the cancelled 2021 exams: it shows in 2021 only.
        Assert.Equal(DateTime.Today.Year == 2021, ((CovidWarningViewModel)banner.BindingContext).IsEnabled);
        // Tapping opens the banner's address whether or not IsEnabled is true.
        await app.Tap(banner, "OnTapGestureRecognizerTapped");
        Assert.Equal(new[] { "https://www.elnorio.org.uk/elnorio/93778.html" }, Browser.Opened);
    }
}
