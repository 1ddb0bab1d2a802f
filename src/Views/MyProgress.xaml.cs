/*
 * Builds the progress page in code: three tabs (Weekly, Monthly, Total), each pairing a BoxView
 * indicator with a CollectionView bound to the matching property of the view model that
 * ServiceHelper provides. Tapping a tab shows its indicator and list and hides the other two,
 * sending an analytics event only when that tab was not already showing. Each appearance awaits
 * the view model's Refresh. The export button renders total progress as an HTML file in the cache
 * directory and attaches it to an email draft.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using StudyPlanner.Models;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Html;

namespace StudyPlanner.Views
{
    public partial class MyProgress : ContentPage
    {
        /// <summary>
        /// The indicators' IsVisible flags are the only record of which tab is selected, and each
        /// show handler tests its own indicator to decide whether to switch.
        /// </summary>
        BoxView WeeklyTab = null!;
        BoxView MonthlyTab = null!;
        BoxView TotalTab = null!;
        CollectionView WeeklyView = null!;
        CollectionView MonthlyView = null!;
        CollectionView TotalView = null!;
        MyProgressViewModel viewModel;

        public MyProgress()
        {
            InitializeComponent();
            // The lists bind by path only, so their data comes from this BindingContext, which is
            // set after the tree is built.
            BindingContext = viewModel = ServiceHelper.GetService<MyProgressViewModel>();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so data reloads when the user comes back to the page.
            await viewModel.Refresh();
        }

        /// <summary>
        /// Builds the whole tree in code: a title view with heading and export button, a tab row,
        /// then a stack of the three lists where only the weekly list and indicator start visible.
        /// </summary>
        void InitializeComponent()
        {
            var heading = new Label { Text = "My Progress", Margin = new Thickness(0) };
            heading.SetValue(VisualElement.StyleProperty, FindResource("NavbarHeading"));
            Grid.SetColumn(heading, 0);

            var exportButton = new Button { Text = "\uF56E" };
            Grid.SetColumn(exportButton, 1);
            Grid.SetRow(exportButton, 0);
            exportButton.Clicked += Export;
            AutomationProperties.SetName(exportButton, "Export study plan");
            exportButton.SetValue(VisualElement.StyleProperty, FindResource("NavBarButton"));

            var titleView = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(40) }
                }
            };
            titleView.Children.Add(heading);
            titleView.Children.Add(exportButton);
            NavigationPage.SetTitleView(this, titleView);

            WeeklyTab = new BoxView();
            MonthlyTab = new BoxView { IsVisible = false };
            TotalTab = new BoxView { IsVisible = false };

            var tabGrid = new Grid
            {
                ColumnSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = new GridLength(44) } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(tabGrid, 0);
            tabGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
            tabGrid.Children.Add(CreateTab("Weekly", WeeklyTab, showWeekly, 0));
            tabGrid.Children.Add(CreateTab("Monthly", MonthlyTab, showMonthly, 1));
            tabGrid.Children.Add(CreateTab("Total", TotalTab, showTotal, 2));

            WeeklyView = CreateProgressView("Weekly", true, new DataTemplate(LoadWeeklyItem));
            MonthlyView = CreateProgressView("Monthly", false, new DataTemplate(LoadMonthlyItem));
            TotalView = CreateProgressView("Total", false, new DataTemplate(LoadTotalItem));

            var lists = new StackLayout();
            Grid.SetRow(lists, 1);
            lists.Children.Add(WeeklyView);
            lists.Children.Add(MonthlyView);
            lists.Children.Add(TotalView);

            var root = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            root.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
            root.Children.Add(tabGrid);
            root.Children.Add(lists);

            Content = root;
        }

        /// <summary>
        /// Each tab is a tapped stack with a centred label above the given indicator, which is the
        /// same object held in the tab fields so the handlers can toggle it.
        /// </summary>
        StackLayout CreateTab(string text, BoxView indicator, EventHandler<TappedEventArgs> tapped, int column)
        {
            var tab = new StackLayout();
            Grid.SetColumn(tab, column);
            tab.SetAppThemeColor(VisualElement.BackgroundColorProperty,
                (Color)FindResource("NavigationPrimaryLight")!,
                (Color)FindResource("NavigationPrimaryDark")!);

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += tapped;
            tab.GestureRecognizers.Add(tap);

            var label = new Label
            {
                Text = text,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Colors.White,
                FontSize = 14
            };
            label.SetValue(Label.FontFamilyProperty, FindResource("Gotham-Medium"));

            tab.Children.Add(label);
            tab.Children.Add(indicator);
            return tab;
        }

        /// <summary>
        /// The path is resolved against the inherited BindingContext, so "Weekly" binds to the view
        /// model's Weekly property.
        /// </summary>
        static CollectionView CreateProgressView(string path, bool isVisible, DataTemplate template)
        {
            var view = new CollectionView
            {
                IsVisible = isVisible,
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.None,
                ItemTemplate = template
            };
            view.SetBinding(ItemsView.ItemsSourceProperty, path);
            return view;
        }

        /// <summary>
        /// The three loaders are identical, so every tab renders its items the same way.
        /// </summary>
        object LoadWeeklyItem() => new ProgressItemTemplate().LoadDataTemplate();

        object LoadMonthlyItem() => new ProgressItemTemplate().LoadDataTemplate();

        object LoadTotalItem() => new ProgressItemTemplate().LoadDataTemplate();

        /// <summary>
        /// Returns null when there is no current application or the key is missing, rather than
        /// throwing.
        /// </summary>
        static object? FindResource(string key)
        {
            object? value = null;
            Application.Current?.Resources.TryGetValue(key, out value);
            return value;
        }

        async void Export(object? sender, EventArgs e)
        {
            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.EXPORT_MYPROGRESS_FROM_MYPROGRESS_PAGE);

            // Export always uses total progress, whatever tab is selected.
            var data = await viewModel.DataStore.GetTotalProgress();

            var template = new MyProgressHtml { Model = data };
            var html = template.GenerateString();

            var message = new EmailMessage
            {
                Subject = "Study Progress Export",
                Body = "I've generated my study progress using the ELNORIO MyStudyPlan app.",
            };

            var filename = "studyplanprogress.html";
            var file = Path.Combine(FileSystem.CacheDirectory, filename);
            // The fixed name means each export replaces the previous file in the cache directory.
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            File.WriteAllText(file, html);

            message.Attachments.Add(new EmailAttachment(file, "text/html"));

            // Any exception from opening the composer, such as no email client being available,
            // becomes one generic alert.
            try
            {
                await Email.ComposeAsync(message);
            }
            catch (Exception)
            {
                await DisplayAlert("Error", "Unable to open email client", "OK");
            }
        }

        /// <summary>
        /// Does nothing if weekly is already selected, so repeated taps send no extra events;
        /// otherwise shows the weekly pair and hides the others.
        /// </summary>
        void showWeekly(object sender, TappedEventArgs e)
        {
            if (!WeeklyTab.IsVisible)
            {
                ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.MYPROGRESS_WEEKLY_PAGE_OPENED);
                WeeklyTab.IsVisible = true;
                WeeklyView.IsVisible = true;
                MonthlyTab.IsVisible = false;
                MonthlyView.IsVisible = false;
                TotalTab.IsVisible = false;
                TotalView.IsVisible = false;
            }
        }

        /// <summary>
        /// Same pattern as showWeekly, for the monthly pair.
        /// </summary>
        void showMonthly(object sender, TappedEventArgs e)
        {
            if (!MonthlyTab.IsVisible)
            {
                ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.MYPROGRESS_MONTHLY_PAGE_OPENED);
                MonthlyTab.IsVisible = true;
                MonthlyView.IsVisible = true;
                WeeklyView.IsVisible = false;
                WeeklyTab.IsVisible = false;
                TotalTab.IsVisible = false;
                TotalView.IsVisible = false;
            }
        }

        /// <summary>
        /// Same pattern as showWeekly, for the total pair.
        /// </summary>
        void showTotal(object sender, TappedEventArgs e)
        {
            if (!TotalTab.IsVisible)
            {
                ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.MYPROGRESS_TOTAL_PAGE_OPENED);
                TotalTab.IsVisible = true;
                TotalView.IsVisible = true;
                WeeklyTab.IsVisible = false;
                WeeklyView.IsVisible = false;
                MonthlyTab.IsVisible = false;
                MonthlyView.IsVisible = false;
            }
        }
    }
}
