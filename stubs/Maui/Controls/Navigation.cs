// Stands in for Microsoft.Maui.Controls' navigation: a page's Navigation reaches the NavigationPage it is in (or the
// FlyoutPage's Detail) and the modal stack, which is shared app-wide as on the device.
namespace Microsoft.Maui.Controls
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
    }

    sealed class NavigationProxy : INavigation
    {
        static readonly List<Page> noApplicationModalStack = new List<Page>();

        readonly Element owner;

        public NavigationProxy(Element owner)
        {
            this.owner = owner;
        }

        static List<Page> Modals => Application.Current?.ModalPages ?? noApplicationModalStack;

        public IReadOnlyList<Page> NavigationStack => (IReadOnlyList<Page>)FindNavigationPage()?.NavigationStack ?? Array.Empty<Page>();

        public IReadOnlyList<Page> ModalStack => Modals;

        // The NavigationPage the owner is in; for a page of a FlyoutPage that is not in one, the Detail's.
        NavigationPage FindNavigationPage()
        {
            for (var element = owner; element != null; element = element.Parent)
            {
                if (element is NavigationPage navigationPage)
                {
                    return navigationPage;
                }
                if (element is FlyoutPage flyoutPage && flyoutPage.Detail is NavigationPage detail)
                {
                    return detail;
                }
            }
            return null;
        }

        NavigationPage RequireNavigationPage() =>
            FindNavigationPage() ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public Task PushAsync(Page page) => RequireNavigationPage().PushAsync(page);

        public Task PushAsync(Page page, bool animated) => RequireNavigationPage().PushAsync(page, animated);

        public Task<Page> PopAsync() => RequireNavigationPage().PopAsync();

        public Task<Page> PopAsync(bool animated) => RequireNavigationPage().PopAsync(animated);

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        public Task PushModalAsync(Page page, bool animated)
        {
            var covered = ShownPage();
            page.Parent = Application.Current;
            Modals.Add(page);
            if (covered != null && covered.HasAppeared)
            {
                covered.SendDisappearing();
                page.SendAppearing();
            }
            else if (covered == null)
            {
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var modals = Modals;
            if (modals.Count == 0)
            {
                throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            }
            var popped = modals[modals.Count - 1];
            modals.RemoveAt(modals.Count - 1);
            var wasShown = popped.HasAppeared;
            popped.SendDisappearing();
            if (wasShown)
            {
                ShownPage()?.SendAppearing();
            }
            popped.Parent = null;
            return Task.FromResult(popped);
        }

        // The page on top: the last modal, else the application's main page.
        internal static Page ShownPage()
        {
            var modals = Modals;
            return modals.Count > 0 ? modals[modals.Count - 1] : Application.Current?.MainPage;
        }
    }
}
