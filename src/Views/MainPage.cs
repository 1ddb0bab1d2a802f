/*
 * The app's flyout shell: the flyout holds the menu, and the detail area shows one navigation page
 * per menu item. Pages are created the first time their item is chosen and kept in MenuPages, so
 * returning to an item shows its existing navigation stack. The home page is registered under
 * MenuItemType.Home at construction.
 */
using StudyPlanner.Models;

namespace StudyPlanner.Views;

public class MainPage : FlyoutPage
{
    readonly Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();

    public MainPage()
    {
        Flyout = new MenuPage();
        Detail = new NavigationPage(new Homepage());
        MenuPages.Add((int)MenuItemType.Home, (NavigationPage)Detail);
    }

    public Task NavigateFromMenu(int id)
    {
        // Ids without a case below add no page, so the lookup that follows fails and the detail
        // stays as it is.
        if (!MenuPages.ContainsKey(id))
        {
            switch (id)
            {
                case (int)MenuItemType.Subjects:
                    MenuPages.Add(id, new NavigationPage(new Step1Subjects()));
                    break;
                case (int)MenuItemType.Priority:
                    MenuPages.Add(id, new NavigationPage(new Step2Priority()));
                    break;
                case (int)MenuItemType.Availability:
                    MenuPages.Add(id, new NavigationPage(new Step3Availability()));
                    break;
                case (int)MenuItemType.Resources:
                    MenuPages.Add(id, new NavigationPage(new ResourcePage()));
                    break;
                case (int)MenuItemType.History:
                    MenuPages.Add(id, new NavigationPage(new History()));
                    break;
                case (int)MenuItemType.MyPlan:
                    MenuPages.Add(id, new NavigationPage(new MyPlan()));
                    break;
                case (int)MenuItemType.MyProgress:
                    MenuPages.Add(id, new NavigationPage(new MyProgress()));
                    break;
                case (int)MenuItemType.Export:
                    MenuPages.Add(id, new NavigationPage(new Export()));
                    break;
            }
        }

        // Privacy, Accessibility, Report and the theme items are handled by the menu itself
        if (MenuPages.TryGetValue(id, out var newPage) && Detail != newPage)
        {
            // The detail is only reassigned when it differs, so choosing the current item does not
            // set the same page again.
            Detail = newPage;
        }
        // The flyout is closed on every call, even when the detail does not change.
        IsPresented = false;
        return Task.CompletedTask;
    }
}
