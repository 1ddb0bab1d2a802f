/*
 * Drives the app's side menu. The constructor builds a list of HomeMenuItem entries and binds it
 * to ListViewMenu. Each selection logs an analytics event, opens a modal page, starts an
 * issue-report email or switches the app theme, then passes the item's numeric id to the root
 * page's NavigateFromMenu. The final entry is a theme toggle that darkModeMenuToggleCheck, the
 * selection handler and theme-change events swap between a dark and a light variant, with the
 * choice saved under the "theme" preference key. onTabPressed offers the same actions through the
 * TabButtonPressed command, keyed by a string parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using StudyPlanner.Models;
using StudyPlanner.Utils;
using Microsoft.Maui.Storage;

namespace StudyPlanner.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : ContentPage
	{
		/// <summary>
		/// One instance is shared by every TabButtonPressed call; onTabPressed asks it, with an
		/// argument of 1000, whether to drop the press.
		/// </summary>
		DebounceHandler debounce = new DebounceHandler();
		/// <summary>
		/// Bound as ListViewMenu's source; because it is observable, replacing the last entry with
		/// RemoveAt and Add shows in the list without rebinding.
		/// </summary>
		private ObservableCollection<HomeMenuItem> menuItems;

		/// <summary>
		/// Requires the application's MainPage to be a MainPage; otherwise this is null and
		/// onTabPressed and the selection handler throw when they use it.
		/// </summary>
		MainPage RootPage => Microsoft.Maui.Controls.Application.Current.MainPage as MainPage;
		/// <summary>
		/// Created before BindingContext is set to this page, so bindings to it find a non-null
		/// command; its parameter must be a string.
		/// </summary>
		public Command TabButtonPressed { get; }

		public string Version { get; set; }

		public MenuPage()
		{            
			InitializeComponent();

			TabButtonPressed = new Command(onTabPressed);
			BindingContext = this;

			IconImageSource.AutomationId = "flyout";

			// With VersionString "2.1" and BuildString "45" this gives "Version : 2.1.45"; the
			// same text also goes straight into VersionLabel.
			Version = "Version : " + AppInfo.Current.VersionString + "." + AppInfo.Current.BuildString;
			VersionLabel.Text = "Version : " + AppInfo.Current.VersionString + "." + AppInfo.Current.BuildString;


			// The theme toggle must stay the last entry, because darkModeMenuToggleCheck and the
			// Dark and Light cases always replace whatever sits at Count - 1.
			menuItems = new ObservableCollection<HomeMenuItem>
			{
                //Title needs to display in Hamburger. AltText is used for Automtion Name only
               new HomeMenuItem {Id = MenuItemType.Home, Image = "\uF015", Title = "Home", Border = true, AltText="Home menu link" },
               new HomeMenuItem {Id = MenuItemType.Subjects, Image = "\uF03A", Title="Subjects", Border = false, AltText="Subject menu link" },
               new HomeMenuItem {Id = MenuItemType.Priority, Image= "\uF200", Title="Priority", Border = false, AltText="Priority menu link" },
               new HomeMenuItem {Id = MenuItemType.Availability, Image= "\uF017", Title="Availability", Border = true, AltText="Availability menu link" },
               new HomeMenuItem {Id = MenuItemType.MyPlan, Image= "\uF271", Title="My Plan", Border = false, AltText="My study plan menu link" },
               new HomeMenuItem {Id = MenuItemType.MyProgress, Image= "\uF1FE", Title="My Progress", Border = false, AltText="My progress menu link" },
               new HomeMenuItem {Id = MenuItemType.History, Image= "\uF1DA", Title="History", Border = false, AltText="History menu link" },
               new HomeMenuItem {Id = MenuItemType.Export, Image= "\uF56E", Title="Export", Border = true, AltText="Export menu link" },
                new HomeMenuItem {Id = MenuItemType.Resources, Image = "\uF15C", Title="Guides", Border = false, AltText="Study guides menu link" },
               new HomeMenuItem {Id = MenuItemType.Privacy, Image= "\uF15B", Title="Privacy Policy", Border = false, AltText="Privacy policy menu link" },
               new HomeMenuItem {Id = MenuItemType.Accessibility, Image= "\uF193", Title="Accessibility", Border = false, AltText="Accessibility menu link" },
               new HomeMenuItem {Id = MenuItemType.Report, Image= "\uF128", Title="Report An Issue", Border = false, AltText="Report an issue menu link" },
               new HomeMenuItem {Id = MenuItemType.Dark, Image= "\uF186", Title="Use Dark Mode", Border = false, AltText="Use dark mode menu link" },
			};

            // Runs before the list is bound, so the first render already shows the correct toggle
            // variant.
            darkModeMenuToggleCheck();

            ListViewMenu.ItemsSource = menuItems;
			// Set before the SelectionChanged handler is attached, so this initial highlight sends
			// no analytics event and triggers no navigation.
			ListViewMenu.SelectedItem = menuItems[0]; //Highlight home menu item on intial load

            // Re-runs the check whenever the theme changes, so the toggle offers the opposite of
            // the theme now in use.
            Microsoft.Maui.Controls.Application.Current.RequestedThemeChanged += (s, a) =>
            {
                darkModeMenuToggleCheck();
            };

            ListViewMenu.SelectionChanged += async (sender, e) =>
			{	
				// An empty selection arrives when the handler clears SelectedItem below; returning
				// here keeps that from being treated as a tap.
				if (e.CurrentSelection.FirstOrDefault() == null)
				{
					return;
				}

				var id = (int)(e.CurrentSelection.FirstOrDefault() as HomeMenuItem).Id;
				var tracker = ServiceHelper.GetService<IFirebaseEventTracker>();

				// Home has no case and only navigates; Report logs its event inside report(), and
				// Dark and Light log nothing.
				switch ((e.CurrentSelection.FirstOrDefault() as HomeMenuItem).Id)
				{
					case MenuItemType.Subjects:
						tracker.SendEvent(FirebaseEvents.OPENED_SUBJECTS_PAGE_FROM_HAMBURGER);
						break;
					case MenuItemType.Priority:
						tracker.SendEvent(FirebaseEvents.OPENED_PRIORITIES_PAGE_FROM_HAMBURGER);
						break;
					case MenuItemType.Availability:
						tracker.SendEvent(FirebaseEvents.OPENED_AVAILABILTY_PAGE_FROM_HAMBURGER);
						break;
					case MenuItemType.MyPlan:
						tracker.SendEvent(FirebaseEvents.MYPLAN_PAGE_OPENED);
						break;
					case MenuItemType.MyProgress:
						tracker.SendEvent(FirebaseEvents.MYPROGRESS_PAGE_OPENED);
						break;
					case MenuItemType.History:
						tracker.SendEvent(FirebaseEvents.HISTORY_PAGE_OPENED);
						break;
					case MenuItemType.Export:
						tracker.SendEvent(FirebaseEvents.EXPORT_PAGE_OPENED);
						break;
					case MenuItemType.Resources:
						tracker.SendEvent(FirebaseEvents.GUIDES_PAGE_OPENED);
						break;
					case MenuItemType.Privacy:
						tracker.SendEvent(FirebaseEvents.PRIVACY_POLICY_OPENED_FROM_HAMBURGER);
						// The modal push is wrapped in a NavigationPage and not awaited, so the
						// handler continues to NavigateFromMenu straight away.
						Microsoft.Maui.Controls.Device.InvokeOnMainThreadAsync(async () =>
						{
							await Navigation.PushModalAsync(new NavigationPage(new PrivacyPolicyPage()));
						});
						break;
					case MenuItemType.Accessibility:

						Microsoft.Maui.Controls.Device.InvokeOnMainThreadAsync(async () =>
						{
							await Navigation.PushModalAsync(new NavigationPage(new AccessibilityPage()));

						});
						break;
					case MenuItemType.Report:
						report();
						break;
					case MenuItemType.Dark:

                        // The theme is applied and "dark" is saved, so later checks take the
                        // saved-preference path; the toggle is then swapped to its "Use Light
                        // Mode" form.
                        Microsoft.Maui.Controls.Application.Current.UserAppTheme = AppTheme.Dark;

                        Preferences.Default.Set("theme", "dark");

                        menuItems.RemoveAt(menuItems.Count - 1);
						menuItems.Add(new HomeMenuItem { Id = MenuItemType.Light, Image= "\uF185", Title="Use Light Mode", Border = false, AltText="Use light mode menu link" });					
						break;

					case MenuItemType.Light:

                        Microsoft.Maui.Controls.Application.Current.UserAppTheme = AppTheme.Light;

                        Preferences.Default.Set("theme", "light");

						menuItems.RemoveAt(menuItems.Count - 1);
						menuItems.Add(new HomeMenuItem { Id = MenuItemType.Dark, Image= "\uF186", Title="Use Dark Mode", Border = false, AltText="Use dark mode menu link" });						
						break;
				}


				// Called for every non-empty selection, including Report, Privacy, Accessibility,
				// Dark and Light.
				await RootPage.NavigateFromMenu(id);

				// Clearing the selection lets the same entry fire SelectionChanged again when it
				// is tapped a second time.
				ListViewMenu.SelectedItem = null;
			};
        }

		/// <summary>
		/// Builds a request with the fixed NotificationId 1 and shows it through the local
		/// notification plugin; any exception from Show is caught and dropped.
		/// </summary>
		private void ScheduleNotification(DateTime date) {
			var request = new Plugin.LocalNotification.NotificationRequest
			{
				NotificationId = 1,
				Title = "Testvt!",
				Description = "test desc",
				ReturningData = "1",
			};
			try
			{
				Plugin.LocalNotification.LocalNotificationCenter.Current.Show(request);
			}
			catch (Exception e)
			{
			}
		}

		#region Report an Issue
		/// <summary>
		/// Logs the report event, then opens a prefilled email to support if the device can compose
		/// one, or else a mailto link to the same address.
		/// </summary>
		async void report()
        {

            var tracker = ServiceHelper.GetService<IFirebaseEventTracker>();
            tracker.SendEvent(FirebaseEvents.REPORT_AN_ISSUE_CLICKED);

            try
            {
				string emailAddress = "support@studyplanner.example";

                if (Email.Default.IsComposeSupported)
                {
                    string appName = AppInfo.Name;
                    string versionNumber = AppInfo.VersionString;
                    string iOSVersion = DeviceInfo.VersionString;
                    string platform = DeviceInfo.Platform.ToString();

					// For an app named "Planner" version "2.1" on Android 14 the body ends "App
					// Name: Planner\nVersion: 2.1\nBundle Version: 14\nOS: Android\n"; the Bundle
					// Version line carries the device OS version.
					string messageBody = $"Type your issue here\n\n\n\n\nApp Name: {appName}\nVersion: {versionNumber}\nBundle Version: {iOSVersion}\nOS: {platform}\n";

					EmailMessage message = new EmailMessage
                    {
                        Subject = $"{appName} - user feedback",
                        Body = messageBody,
                        To = new List<string> { "support@studyplanner.example" }
					};

                    await Email.ComposeAsync(message);
                }
                else
                    await Launcher.OpenAsync(new Uri($"mailto:{emailAddress}"));

            }
            catch (Exception ex)
            {
                // Any exception from either the compose path or the mailto launch ends here with
                // the same alert.
                await DisplayAlert("Error", "Unable to open email client", "OK");
            }

        }
		#endregion //Report 

		/// <summary>
		/// When no theme is saved, the toggle offers dark mode. Otherwise it follows
		/// Application.RequestedTheme: a dark theme gets "Use Light Mode" and anything else gets
		/// "Use Dark Mode". Both paths replace the last entry.
		/// </summary>
		void darkModeMenuToggleCheck()
		{
            //if first time the app is run
            if (String.IsNullOrEmpty(Preferences.Default.Get<string>("theme", "")))
            {

                string savedTheme = Preferences.Default.Get<string>("theme", "");

                // Inside this block the stored value is empty, so savedTheme == "" holds and the
                // first run gets the "Use Dark Mode" entry.
                if (Preferences.Default.Get<string>("theme", "") == "light" || savedTheme == "")
                {
                    menuItems.RemoveAt(menuItems.Count - 1);
                    menuItems.Add(new HomeMenuItem { Id = MenuItemType.Dark, Image = "\uF186", Title = "Use Dark Mode", Border = false, AltText = "Use dark mode menu link" });
                }
                else
                {
                    menuItems.RemoveAt(menuItems.Count - 1);
                    menuItems.Add(new HomeMenuItem { Id = MenuItemType.Light, Image = "\uF185", Title = "Use Light Mode", Border = false, AltText = "Use light mode menu link" });

                }
            }
		    //if not firt timeneeds to look like last time it was opened
            else
            {
                //check dark mode or light mode
                if (Microsoft.Maui.Controls.Application.Current.RequestedTheme == AppTheme.Dark)
                {
                    //use light mode
                    menuItems.RemoveAt(menuItems.Count - 1);
                    menuItems.Add(new HomeMenuItem { Id = MenuItemType.Light, Image= "\uF185", Title="Use Light Mode", Border = false, AltText="Use light mode menu link" });
                   
				}
				else
                {
                    //use dark mode
                    menuItems.RemoveAt(menuItems.Count - 1);
                    menuItems.Add(new HomeMenuItem { Id = MenuItemType.Dark, Image= "\uF186", Title="Use Dark Mode", Border = false, AltText="Use dark mode menu link" });
                }
            }
		}

		/// <summary>
		/// Command handler for buttons that pass "privacy", "accessibility", "report", "darkmode"
		/// or "lightmode". The flyout is hidden first, and other strings only do that.
		/// </summary>
		async void onTabPressed(object obj)
		{

			// When Debounce(1000) returns true, the press ends before the flyout is hidden or
			// anything opens.
			if (debounce.Debounce(1000))
			{
				return;
			}

			RootPage.IsPresented = false;
			var tab = obj as string;
			// obj must be a non-null string, or tab.Equals throws; the comparisons are ordinal and
			// case-sensitive, so "Privacy" matches nothing.
			if (tab.Equals("privacy"))
			{
				ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.PRIVACY_POLICY_OPENED_FROM_HAMBURGER);
				// Unlike the selection handler, this path awaits the modal push before returning.
				await MainThread.InvokeOnMainThreadAsync(async () =>
				{
					await Navigation.PushModalAsync(new NavigationPage(new PrivacyPolicyPage()));
				});
			}
			else if (tab.Equals("accessibility"))
			{
				await MainThread.InvokeOnMainThreadAsync(async () =>
				{
					await Navigation.PushModalAsync(new NavigationPage(new AccessibilityPage()));
				});
			}
			else if (tab.Equals("report"))
			{
				var tracker = ServiceHelper.GetService<IFirebaseEventTracker>();
				tracker.SendEvent(FirebaseEvents.REPORT_AN_ISSUE_CLICKED);

				// This path builds the email inside a main-thread call and tries
				// Email.ComposeAsync directly, with no compose-support check and no mailto
				// fallback; a failure shows the alert.
				await MainThread.InvokeOnMainThreadAsync(async () =>
				{
					string appName = AppInfo.Name;
					string versionNumber = AppInfo.VersionString;
					string iOSVersion = DeviceInfo.VersionString;
					string platform = DeviceInfo.Platform.ToString();

					string messageBody = $"Type your issue here\n\n\n\n\nApp Name: {appName}\nVersion: {versionNumber}\nBundle Version: {iOSVersion}\nOS: {platform}\n";

					EmailMessage message = new EmailMessage
					{
						Subject = $"{appName} - user feedback",
						Body = messageBody,
						To = new List<string> { "support@studyplanner.example" }
					};

					try
					{
						await Email.ComposeAsync(message);
					}
					catch (Exception)
					{
						await DisplayAlert("Error", "Unable to open email client", "OK");
					}
				});
			}

            // This separate chain changes the theme and saves the preference but does not edit
            // menuItems.
            if (tab.Equals("darkmode"))
			{
                Microsoft.Maui.Controls.Application.Current.UserAppTheme = AppTheme.Dark;
                Microsoft.Maui.Storage.Preferences.Default.Set("theme", "dark");
            }
            else if (tab.Equals("lightmode"))
			{

                Microsoft.Maui.Controls.Application.Current.UserAppTheme = AppTheme.Light;
                Microsoft.Maui.Storage.Preferences.Default.Set("theme", "light");
            }
		}
	}
}
