// Stands in for Microsoft.Maui.Controls' pages: appearing/disappearing as the device sends them, NavigationPage's stack,
// FlyoutPage's Flyout/Detail/IsPresented, and alerts recorded in Alerts (answered from Alerts.Answers).

namespace Microsoft.Maui.Controls
{
    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));

        bool hasAppeared;

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ImageSource IconImageSource
        {
            get => (ImageSource)GetValue(IconImageSourceProperty);
            set => SetValue(IconImageSourceProperty, value);
        }

        internal bool HasAppeared => hasAppeared;

        public void SendAppearing()
        {
            if (hasAppeared)
            {
                return;
            }
            hasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            ShownChild?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!hasAppeared)
            {
                return;
            }
            hasAppeared = false;
            ShownChild?.SendDisappearing();
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        // The page a container shows inside itself (its Detail, its current page).
        internal virtual Page ShownChild => null;

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        protected virtual bool OnBackButtonPressed()
        {
            return false;
        }

        public Task DisplayAlert(string title, string message, string cancel)
        {
            Alerts.Shown.Add(new Alert(title, message, null, cancel, Array.Empty<string>()));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Completes at once with the next queued answer, or false when the queue is empty, instead
        /// of waiting for the user's tap as MAUI does. A queued string at the front throws
        /// InvalidCastException here.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            Alerts.Shown.Add(new Alert(title, message, accept, cancel, Array.Empty<string>()));
            var answer = Alerts.Answers.Count > 0 ? (bool)Alerts.Answers.Dequeue() : false;
            return Task.FromResult(answer);
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            Alerts.Shown.Add(new Alert(title, null, destruction, cancel, buttons));
            var answer = Alerts.Answers.Count > 0 ? (string)Alerts.Answers.Dequeue() : cancel;
            return Task.FromResult(answer);
        }
    }

    public class ContentPage : Page
    {
        public View Content { get; set; }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage));

        readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page root)
        {
            stack.Add(root);
        }

        public Page RootPage => stack.Count > 0 ? stack[0] : null;

        public Page CurrentPage => stack.Count > 0 ? stack[stack.Count - 1] : null;

        internal override Page ShownChild => CurrentPage;

        public static void SetHasBackButton(Page page, bool value)
        {
            page.SetValue(HasBackButtonProperty, value);
        }

        public static void SetHasNavigationBar(BindableObject page, bool value)
        {
            page.SetValue(HasNavigationBarProperty, value);
        }

        public static void SetTitleView(BindableObject bindable, View value)
        {
            bindable.SetValue(TitleViewProperty, value);
        }
    }

    public class FlyoutPage : Page
    {
        Page flyout;
        Page detail;

        public Page Flyout
        {
            get => flyout;
            // Any page is kept, even one with no Title, whereas MAUI's FlyoutPage throws when the
            // Flyout page has no Title.
            set
            {
                flyout = value;
            }
        }

        public Page Detail
        {
            get => detail;
            // A null Detail is stored without a check, and on an appeared page it then throws
            // NullReferenceException at SendAppearing. MAUI's FlyoutPage instead throws
            // ArgumentNullException when Detail is set to null after it had a value.
            set
            {
                var old = detail;
                detail = value;
                if (HasAppeared)
                {
                    old?.SendDisappearing();
                    value.SendAppearing();
                }
            }
        }

        public bool IsPresented { get; set; }

        internal override Page ShownChild => Detail;
    }

    // Stand-in hook: every alert and action sheet a page showed, and the user's answers to come.
    public static class Alerts
    {
        public static List<Alert> Shown { get; } = new List<Alert>();

        // bool for DisplayAlert(title, message, accept, cancel), string for DisplayActionSheet; empty: the cancel choice.
        public static Queue<object> Answers { get; } = new Queue<object>();

        public static void Reset()
        {
            Shown.Clear();
            Answers.Clear();
        }
    }

    public sealed class Alert
    {
        public Alert(string title, string message, string accept, string cancel, string[] buttons)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
            Buttons = buttons;
        }

        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public string[] Buttons { get; }
    }
}
