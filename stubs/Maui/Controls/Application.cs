// Stands in for Microsoft.Maui.Controls.Application: the current application, its main page, resources, theme and start.
using Microsoft.Maui.ApplicationModel;

namespace Microsoft.Maui.Controls
{
    public class Application : Element, IApplication
    {
        Page mainPage;
        AppTheme userAppTheme;
        bool started;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        public event EventHandler<AppThemeChangedEventArgs> RequestedThemeChanged;

        public Page MainPage
        {
            get => mainPage;
            set
            {
                var old = mainPage;
                mainPage = value;
                if (started && ModalPages.Count == 0)
                {
                    old?.SendDisappearing();
                    value?.SendAppearing();
                }
            }
        }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public AppTheme UserAppTheme
        {
            get => userAppTheme;
            set
            {
                if (userAppTheme == value)
                {
                    return;
                }
                userAppTheme = value;
                // Raised only from this setter, whereas MAUI also raises it when the device's
                // theme changes.
                RequestedThemeChanged?.Invoke(this, new AppThemeChangedEventArgs(RequestedTheme));
            }
        }

        /// <summary>
        /// With no user theme this gives Light, where MAUI reports the device's own theme.
        /// </summary>
        public AppTheme RequestedTheme => UserAppTheme != AppTheme.Unspecified ? UserAppTheme : AppTheme.Light;

        // The pages shown modally over the main page, app-wide.
        internal List<Page> ModalPages { get; } = new List<Page>();

        protected virtual void OnStart()
        {
        }

        // What the device does when the app starts: OnStart, then the page the user sees appears.
        public void SendStart()
        {
            started = true;
            OnStart();
            var shown = ModalPages.Count > 0 ? ModalPages[ModalPages.Count - 1] : MainPage;
            shown?.SendAppearing();
        }
    }

    public class AppThemeChangedEventArgs : EventArgs
    {
        public AppThemeChangedEventArgs(AppTheme appTheme)
        {
            RequestedTheme = appTheme;
        }

        public AppTheme RequestedTheme { get; }
    }
}
