/*
 * Sets up the app: the constructor loads the XAML, subscribes to local-notification taps, creates
 * the main page and adds Android handler mappings that clear control backgrounds. Each
 * notification tap is forwarded as a MessagingCenter message carrying the request's returning
 * data. On start, a saved theme preference sets the user app theme.
 */
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.Platform;
using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;
using StudyPlanner.Views;

namespace StudyPlanner
{
    public partial class App : Application
    {
        public App()
        {
            try
            {
                InitializeComponent();

                // Attach the handler for local notification taps
                LocalNotificationCenter.Current.NotificationActionTapped += OnLocalNotificationTapped;

                // Created after InitializeComponent so that app-level XAML resources the page may
                // reference are already loaded.
                MainPage = new MainPage();

                // AppendToMapping changes the static mappers shared by every handler of each
                // control type, so these settings apply to all such controls in the app.
                SetupRenderers();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void SetupRenderers()
        {
            // Remove focus border from DatePicker
            DatePickerHandler.Mapper.AppendToMapping("DatePicker", (handler, view) =>
            {
                var gradientDrawable = new Android.Graphics.Drawables.GradientDrawable();
                gradientDrawable.SetColor(Android.Graphics.Color.Transparent.ToArgb());
                // Passing null removes the native background drawable entirely, including its
                // focus underline.
                handler.PlatformView.SetBackground(null);
            });
            // Remove focus border from Editor
            EditorHandler.Mapper.AppendToMapping("Editor", (handler, view) =>
            {
                var gradientDrawable = new Android.Graphics.Drawables.GradientDrawable();
                gradientDrawable.SetColor(Android.Graphics.Color.Transparent.ToArgb());
                handler.PlatformView.SetBackground(null);
            });
            // Remove focus border from Entry
            EntryHandler.Mapper.AppendToMapping("Entry", (handler, view) =>
            {
                // A transparent colour replaces the default background drawable, which hides its
                // underline.
                handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
            });
            // Remove focus border from Picker
            PickerHandler.Mapper.AppendToMapping("Picker", (handler, view) =>
            {
                handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
            });
            // Remove focus border from TimePicker
            TimePickerHandler.Mapper.AppendToMapping("TimePicker", (handler, view) =>
            {
                handler.PlatformView.SetBackgroundColor(Android.Graphics.Color.Transparent);
            });
        }

        /// <summary>
        /// Subscribers must use App as the sender type to receive the message, and they get the
        /// tapped request's ReturningData as the argument.
        /// </summary>
        private void OnLocalNotificationTapped(NotificationEventArgs e)
        {
            // When a notification is tapped, send a message with its returning data
            MessagingCenter.Send(this, Events.NOTIFICATION_TAP, e.Request.ReturningData);
        }

        protected override void OnStart()
        {
            // init the app theme
            string theme = Preferences.Default.Get("theme", "light", null);

            // With no stored key the default "light" applies; any other stored value matches
            // neither branch and leaves UserAppTheme unchanged.
            if (theme == "dark")
            {
                if (Application.Current is not null)
                {
                    Application.Current.UserAppTheme = AppTheme.Dark;
                }
            }
            else if (theme == "light")
            {
                if (Application.Current is not null)
                {
                    Application.Current.UserAppTheme = AppTheme.Light;
                }
            }
        }
    }
}
