using CommunityToolkit.Mvvm.ComponentModel;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Utils;
using StudyPlanner.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;

namespace StudyPlanner.Views
{
    public partial class Step3Availability : ContentPage
    {
        private Grid root;
        private ListView ListViewMenu;
        /// <summary>
        /// Null when the main page is not a MainPage, so the navigation calls would then throw.
        /// </summary>
        private MainPage RootPage => Application.Current.MainPage as MainPage;
        private Step3ViewModel viewModel;
        /// <summary>
        /// Ids of blocks removed in edit mode; the store is changed only when Save deletes them.
        /// </summary>
        private HashSet<object> deleteList = new();
        private PlanGenerater planGenerater = new PlanGenerater();

        /// <summary>
        /// Initializes a Step3Availability instance
        /// </summary>
        public Step3Availability()
        {
            // The layout binds by string path to Step3ViewModel, set on the next line; a renamed
            // view-model property breaks the binding silently rather than at compile time.
            InitializeComponent();
            BindingContext = viewModel = new Step3ViewModel();
        }

        /// <summary>
        /// Builds the layout of the availability step
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasBackButton(this, false);
            SetPageBackground(this);

            // Navigation bar
            Grid navBarGrid = new Grid
            {
                RowDefinitions = { new RowDefinition(GridLength.Star) },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(40)),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(40))
                }
            };

            Label titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)FindResource("NavbarHeading")
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            Grid.SetColumn(titleLabel, 0);
            navBarGrid.Children.Add(titleLabel);

            Button helpButton = new Button
            {
                Text = "\uF059",
                Style = (Style)FindResource("NavBarButton")
            };
            helpButton.Clicked += ShowHelp;
            AutomationProperties.SetName(helpButton, "Help");
            Grid.SetColumn(helpButton, 1);
            Grid.SetRow(helpButton, 0);
            navBarGrid.Children.Add(helpButton);

            Button editButton = new Button
            {
                Text = "\uF044",
                Style = (Style)FindResource("NavBarButton")
            };
            editButton.SetBinding(IsVisibleProperty, "EditEnabled");
            editButton.Clicked += EditClicked;
            AutomationProperties.SetName(editButton, "Edit availability");
            Grid.SetColumn(editButton, 2);
            Grid.SetRow(editButton, 0);
            navBarGrid.Children.Add(editButton);

            Button previousButton = new Button
            {
                Text = "\uF137",
                IsVisible = true,
                Style = (Style)FindResource("NavBarButton")
            };
            previousButton.Clicked += Previous;
            AutomationProperties.SetName(previousButton, "Previous Page");
            Grid.SetColumn(previousButton, 3);
            Grid.SetRow(previousButton, 0);
            navBarGrid.Children.Add(previousButton);

            // Edit mode buttons
            Grid editModeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                RowDefinitions = { new RowDefinition(GridLength.Star) },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                }
            };
            editModeGrid.SetBinding(IsVisibleProperty, "IsEditModeOn");

            Button cancelButton = new Button
            {
                Text = "\uF00D",
                FontSize = 25,
                Style = (Style)FindResource("NavBarButton")
            };
            cancelButton.Clicked += CancelClicked;
            Grid.SetColumn(cancelButton, 0);
            Grid.SetRow(cancelButton, 0);
            editModeGrid.Children.Add(cancelButton);

            Button saveButton = new Button
            {
                Text = "\uF00C",
                FontSize = 22,
                Style = (Style)FindResource("NavBarButton")
            };
            saveButton.Clicked += SaveClicked;
            AutomationProperties.SetName(saveButton, "tick icon");
            Grid.SetColumn(saveButton, 1);
            Grid.SetRow(saveButton, 0);
            editModeGrid.Children.Add(saveButton);

            Grid titleViewGrid = new Grid();
            titleViewGrid.Children.Add(navBarGrid);
            titleViewGrid.Children.Add(editModeGrid);
            NavigationPage.SetTitleView(this, titleViewGrid);

            // Page content
            Grid pageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star)
                }
            };
            SetPageBackground(pageGrid);

            StackLayout stepsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50
            };
            SetPageBackground(stepsStack);
            Grid.SetRow(stepsStack, 0);

            Grid stepsGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 1,
                Padding = new Thickness(0, 0, 0, 1),
                RowDefinitions = { new RowDefinition(new GridLength(50)) },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                }
            };
            stepsGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, (Color)FindResource("ColorLightGreyLight"), (Color)FindResource("ColorLightGreyDark"));

            AbsoluteLayout firstStep = CreateStepIndicator("Step1", "StepInActive", "Step3FirstStep", 0.2);
            Grid.SetRow(firstStep, 0);
            Grid.SetColumn(firstStep, 0);
            stepsGrid.Children.Add(firstStep);

            AbsoluteLayout middleStep = CreateStepIndicator("Step2", "StepInActive", "Step3MiddleStep", 0.5);
            Grid.SetRow(middleStep, 0);
            Grid.SetColumn(middleStep, 1);
            stepsGrid.Children.Add(middleStep);

            AbsoluteLayout finalStep = CreateStepIndicator("Step3", "StepActive", "Step3FinalStep", 0.8);
            Grid.SetRow(finalStep, 0);
            Grid.SetColumn(finalStep, 2);
            stepsGrid.Children.Add(finalStep);

            stepsStack.Children.Add(stepsGrid);
            pageGrid.Children.Add(stepsStack);

            root = new Grid
            {
                RowDefinitions = { new RowDefinition(GridLength.Star) }
            };
            SetPageBackground(root);
            Grid.SetRow(root, 1);

            ListViewMenu = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            ListViewMenu.SetBinding(ListView.ItemsSourceProperty, "StudyBlocks");
            SetPageBackground(ListViewMenu);
            ListViewMenu.ItemSelected += OnItemSelected;
            Grid.SetRow(ListViewMenu, 0);
            root.Children.Add(ListViewMenu);

            Grid noBlocksGrid = new Grid
            {
                RowDefinitions = { new RowDefinition(GridLength.Star) }
            };
            SetPageBackground(noBlocksGrid);
            noBlocksGrid.SetBinding(IsVisibleProperty, "HasNoBlocks");

            StackLayout noBlocksStack = new StackLayout
            {
                Style = (Style)FindResource("WarningStack")
            };

            Label warningIconLabel = new Label
            {
                Text = "\uF085",
                Style = (Style)FindResource("WarningIcon")
            };
            warningIconLabel.SetAppThemeColor(Label.TextColorProperty, (Color)FindResource("ColorLightGreyLight"), (Color)FindResource("ColorLightGreyDark"));
            noBlocksStack.Children.Add(warningIconLabel);

            Label warningTitleLabel = new Label
            {
                Style = (Style)FindResource("WarningTitle")
            };
            warningTitleLabel.SetBinding(Label.TextProperty, "WarningTitle");
            noBlocksStack.Children.Add(warningTitleLabel);

            Label warningContentLabel = new Label
            {
                Style = (Style)FindResource("WarningContent")
            };
            warningContentLabel.SetBinding(Label.TextProperty, "WarningContent");
            noBlocksStack.Children.Add(warningContentLabel);

            noBlocksGrid.Children.Add(noBlocksStack);
            root.Children.Add(noBlocksGrid);

            Button beginButton = new Button
            {
                Margin = new Thickness(0, 0, 0, 15),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)FindResource("Button"),
                Text = "Begin Study Plan"
            };
            beginButton.SetBinding(IsVisibleProperty, "ShowContinue");
            beginButton.Clicked += GoToStudyPlan;
            root.Children.Add(beginButton);

            Button addButton = new Button
            {
                Style = (Style)FindResource("ButtonAdd")
            };
            addButton.Clicked += AddAvailability;
            AutomationProperties.SetName(addButton, "add availability");
            root.Children.Add(addButton);

            pageGrid.Children.Add(root);
            Content = pageGrid;
        }

        /// <summary>
        /// Creates one indicator of the step bar
        /// </summary>
        /// <param name="lineStyle">The style key of the line behind the indicator</param>
        /// <param name="circleStyle">The style key of the indicator circle</param>
        /// <param name="numberStyle">The dynamic style key of the step number</param>
        /// <param name="position">The horizontal position of the indicator within its layout</param>
        /// <returns>Returns the layout holding the step indicator</returns>
        private static AbsoluteLayout CreateStepIndicator(string lineStyle, string circleStyle, string numberStyle, double position)
        {
            AbsoluteLayout stepLayout = new AbsoluteLayout
            {
                Style = (Style)FindResource("StepLayout")
            };
            SetPageBackground(stepLayout);

            stepLayout.Children.Add(new BoxView
            {
                Style = (Style)FindResource(lineStyle)
            });

            Frame stepCircle = new Frame
            {
                Style = (Style)FindResource(circleStyle),
                Content = new Frame
                {
                    Style = (Style)FindResource("StepActiveInner")
                }
            };
            // Circle and number share the caller's x (0.2, 0.5, 0.8 for the three steps); the
            // number's y of 0.525 sits it just below the circle's 0.5.
            AbsoluteLayout.SetLayoutBounds(stepCircle, new Rect(position, 0.5, 36, 36));
            stepLayout.Children.Add(stepCircle);

            Label stepNumber = new Label();
            // A dynamic resource, unlike the one-off FindResource lookups, follows later changes
            // to the resource.
            stepNumber.SetDynamicResource(VisualElement.StyleProperty, numberStyle);
            AbsoluteLayout.SetLayoutBounds(stepNumber, new Rect(position, 0.525, 36, 36));
            stepLayout.Children.Add(stepNumber);

            return stepLayout;
        }

        /// <summary>
        /// Sets the light and dark background colour used across the page
        /// </summary>
        /// <param name="element">The element to colour</param>
        private static void SetPageBackground(BindableObject element)
        {
            element.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
        }

        /// <summary>
        /// Looks up a resource of the application
        /// </summary>
        /// <param name="key">The key of the resource</param>
        /// <returns>Returns the resource, or null if it doesn't exist</returns>
        private static object FindResource(string key)
        {
            // A missing key gives null, which the (Style) casts accept, leaving the element's
            // default style.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Loads the availability blocks and the step indicators, and shows the help the first time
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Blocks load before the help alert is shown. The help preference defaults to true, so
            // it appears automatically until showHelp clears it.
            await viewModel.Refresh(this);
            if (Preferences.Get(Constants.STEP3_HELP, true))
            {
                await showHelp();
            }
        }

        /// <summary>
        /// Opens the selected Study Block for editing
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="args">The selected item</param>
        protected void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as StudyBlock;
            // Taps are ignored in edit mode. Selection is always cleared so tapping the same row
            // again raises ItemSelected again.
            if (item == null || viewModel.IsEditModeOn)
            {
                ListViewMenu.SelectedItem = null;
                return;
            }

            Navigation.PushModalAsync(new NavigationPage(new AddEditAvailbility(item)));
            ListViewMenu.SelectedItem = null;
        }

        /// <summary>
        /// Adds a new availability: the default one first, then blocks between two dates
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void AddAvailability(object sender, EventArgs e)
        {
            StudyBlock studyBlock = null;
            // A default block is offered only while none exists; otherwise the editor gets null.
            if (!viewModel.StudyBlocks.Any(block => block.IsDefault))
            {
                studyBlock = new StudyBlock { IsDefault = true, Tag = "Default" };
            }

            await Navigation.PushModalAsync(new NavigationPage(new AddEditAvailbility(studyBlock)));
        }

        /// <summary>
        /// Enables the editting of Study Blocks
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private void EditClicked(object sender, EventArgs e)
        {
            deleteList.Clear();
            viewModel.IsEditModeOn = true;
        }

        /// <summary>
        /// Removes a Study Block from the list while in edit mode; it is deleted on save
        /// </summary>
        /// <param name="sender">The delete button of the Study Block</param>
        /// <param name="e">Generic event arguments</param>
        private void itemDeleteClick(object sender, EventArgs e)
        {
            var button = (Button)sender;
            if (button.CommandParameter is StudyBlock studyBlock)
            {
                // Id.Value throws when the block has no Id. Removal here is only in the list;
                // Cancel reloads it, Save deletes it from the store.
                deleteList.Add(studyBlock.Id.Value);
                viewModel.StudyBlocks.Remove(studyBlock);
            }
        }

        /// <summary>
        /// Ends the edit mode and restores the removed Study Blocks
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void CancelClicked(object sender, EventArgs e)
        {
            viewModel.IsEditModeOn = false;
            deleteList.Clear();
            await viewModel.Refresh(this);
        }

        /// <summary>
        /// Ends the edit mode and deletes the removed Study Blocks
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void SaveClicked(object sender, EventArgs e)
        {
            // Edit mode is turned off before the awaited delete, so the edit buttons hide at once.
            viewModel.IsEditModeOn = false;
            await viewModel.DataStore.DeleteAll<StudyBlock>(deleteList.ToList());
            await viewModel.Refresh(this);
        }

        /// <summary>
        /// Builds the study plan and opens it
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void GoToStudyPlan(object sender, EventArgs e)
        {
            // Sent before generation, so the event is recorded even when generation fails.
            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.BEGIN_STUDY_PLAN_CLICKED_FROM_AVAILABILTY_PAGE);
            try
            {
                // Navigation happens only after the plan is regenerated; any failure shows its
                // message and keeps the page.
                await planGenerater.RegeneratePlan();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
                return;
            }

            await RootPage.NavigateFromMenu((int)MenuItemType.MyPlan);
        }

        /// <summary>
        /// Goes back to the previous step in the study plan setup
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void Previous(object sender, EventArgs e)
        {
            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_PRIORITIES_PAGE_FROM_WIZARD);
            await RootPage.NavigateFromMenu((int)MenuItemType.Priority);
        }

        /// <summary>
        /// Opens the help of this step
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void ShowHelp(object sender, EventArgs e)
        {
            ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_HELP_ON_AVAILABILTY_PAGE);
            await showHelp();
        }

        private async Task showHelp()
        {
            // Cleared before the alert, so opening help from the button also stops the automatic
            // help.
            Preferences.Set(Constants.STEP3_HELP, false);
            await DisplayAlert("Availability", "Set how long you can study on each day of the week. Your default availability applies to every week; add a Study Block with a start and end date to change it for those dates, for example a holiday week. Tap a Study Block to edit it.", "Ok");
        }
    }
}
