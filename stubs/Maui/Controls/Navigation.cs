// Stands in for Microsoft.Maui.Controls' navigation: a page's Navigation reaches the modal stack, which is shared
// app-wide as on the device.
namespace Microsoft.Maui.Controls
{
    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
    }

    sealed class NavigationProxy : INavigation
    {
        static readonly List<Page> noApplicationModalStack = new List<Page>();

        static List<Page> Modals => Application.Current?.ModalPages ?? noApplicationModalStack;

        public IReadOnlyList<Page> ModalStack => Modals;

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        /// <summary>
        /// animated is ignored and nothing is awaited. The returned task is already complete, and
        /// the Disappearing and Appearing calls have run before it returns.
        /// </summary>
        public Task PushModalAsync(Page page, bool animated)
        {
            var covered = ShownPage();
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
