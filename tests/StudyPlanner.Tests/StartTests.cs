/*
 * Checks a first launch: home page in the flyout with the menu, the privacy screen on top, and
 * accepting it leads home and logs its event.
 */
using StudyPlanner.Views;

namespace StudyPlanner.Tests;

public class StartTests
{
    [Fact]
    public async Task StartsOnTheHomeScreenAndAgainFromWhatItStored()
    {
        var app = await TestApp.StartAsync();

        Assert.IsType<Homepage>(((NavigationPage)app.Main.Detail).CurrentPage);
        Assert.IsType<MenuPage>(app.Main.Flyout);
        var launch = app.ShownAs<PPLaunchScreenPage>();
        await app.Tap(launch, "Accept");
        Assert.IsType<Homepage>(app.Shown);
        Assert.Contains(FirebaseEvents.PRIVACY_POLICY_ACCEPTED_CLICKED, app.Events);

        // The restart reuses the data folder, so the stored acceptance must open the home page
        // directly.
        var again = await app.RestartAsync();
        Assert.IsType<Homepage>(again.Shown);
    }
}
