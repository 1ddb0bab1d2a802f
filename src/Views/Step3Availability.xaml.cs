using CommunityToolkit.Mvvm.ComponentModel;
using StudyPlanner.Models;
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
        /// Initializes a Step3Availability instance
        /// </summary>
        public Step3Availability()
        {
            InitializeComponent();
            BindingContext = new Step3AvailabilityViewModel();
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

            Button timerButton = new Button
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)FindResource("Button"),
                Text = "Time"
            };
            timerButton.Clicked += GoToTimer;
            root.Children.Add(timerButton);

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
            AbsoluteLayout.SetLayoutBounds(stepCircle, new Rect(position, 0.5, 36, 36));
            stepLayout.Children.Add(stepCircle);

            Label stepNumber = new Label();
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
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            return null;
        }

        protected override void OnAppearing()
        {
            if (switchThemeService != null)
            {
                switchThemeService.SetSavedTheme();
            }

            if (StudyPlan.Instance != null)
            {
                if (StudyPlan.Instance.StudyBlocks != null)
                {
                    if (StudyPlan.Instance.StudyBlocks.Count > 0)
                    {
                        if (GetBindingContext() != null)
                        {
                            if (GetBindingContext().StudyBlocks != null)
                            {
                                GetBindingContext().StudyBlocks = StudyPlan.Instance.StudyBlocks;
                                if (GetBindingContext() != null)
                                {
                                    RefreshListView();
                                }
                            }
                            else
                            {
                                ObservableCollection<StudyBlock> DefaultStudyBlocks = new ObservableCollection<StudyBlock>
                                {
                                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                                };

                                foreach (StudyBlock studyBlock in DefaultStudyBlocks)
                                {
                                    GetBindingContext().StudyBlocks.Add(studyBlock);
                                }
                            }
                        }
                    }
                }
            }

            if (GetBindingContext() != null)
            {
                if (GetBindingContext().StudyBlocks != null)
                {
                    if (GetBindingContext().StudyBlocks.Count > 0)
                    {
                        EditEnabled = true;
                    }
                    else
                    {
                        EditEnabled = false;
                    }
                }
                else
                {
                    EditEnabled = false;
                }
            }
            else
            {
                EditEnabled = false;
            }

            ToNextStepButtonVisibility();
            base.OnAppearing();
        }

        private StudyBlock? lastSelectedBlock = null;
        protected void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as StudyBlock;
            if (item == null)
                return;

            if (!IsEditModeOn)
            {
                var month = DateTime.Now.Month;
                var year = DateTime.Now.Year;
                var beginDate = new DateTime(year, month, 1, 0, 0, 0);
                var endDate = new DateTime(year, month, DateTime.DaysInMonth(year, month), 23, 59, 59);
                var currentDate = DateTime.Now;
                Guid currentItemId = item.Id;
                var events = CalendarView.GetCalendarEventsFromSystemBetweenDates(beginDate, endDate).Where(ev =>
                {
                    if (ev != null)
                    {
                        if (ev.Description != null)
                        {
                            if (ev.Title != null)
                            {
                                if (ev.Location != null)
                                {
                                    if (DateTime.Compare(ev.EndDateTime, currentDate) > 0)
                                    {
                                        if (ev.Description.Contains(UID.EventIdentification))
                                        {
                                            if (ev.Title.Equals($"Study {GetBindingContext().StudyPlanTitle} - {currentItemId}"))
                                            {
                                                if (ev.Location.Split(": ")[1].Equals(currentItemId.ToString()))
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return false;
                }
                );

                if (events.Count() > 0)
                {
                    lastSelectedBlock = null;
                    App.Current.MainPage.DisplayAlert("Error", "Can't delete live events. Study Block can only be removed while in edit mode!", "OK", FlowDirection.LeftToRight);
                    return;
                }
            }

            if (item.Equals(lastSelectedBlock))
            {
                ListViewMenu.SelectedItem = null;
                lastSelectedBlock = null;
            }
            else
            {
                lastSelectedBlock = item;
                GetBindingContext().StudyBlocks.Remove(item);
            }

            if (GetBindingContext() != null)
            {
                if (GetBindingContext().StudyBlocks.Count > 0)
                {
                    EditEnabled = true;
                }
                else
                {
                    EditEnabled = false;
                }
            }
            else
            {
                EditEnabled = false;
            }
            ToNextStepButtonVisibility();
        }

        /// <summary>
        /// Returns the current BindingContext as a Step3Availability ViewModel
        /// </summary>
        /// <returns>Returns the current BindingContext as a Step3Availability ViewModel. Returns null if no Step3Availability ViewModel is set as BindingContext</returns>
        private Step3AvailabilityViewModel? GetBindingContext()
        {
            if (BindingContext.GetType() == typeof(Step3AvailabilityViewModel))
            {
                return (Step3AvailabilityViewModel)BindingContext;
            }
            return null;
        }

        /// <summary>
        /// Refreshes the ListView Content with new data from the StudyPlan.Instance
        /// </summary>
        private void RefreshListView()
        {
            if (PlanGenerator.SmallerStudyPlanExists())
            {
                PlanGenerator.ReGenerateSmallerPlan();
                if (StudyPlan.Instance != null)
                {
                    if (GetBindingContext() != null)
                    {
                        GetBindingContext().RefreshStudyPlanListView();
                        if (GetBindingContext().StudyBlocks != null)
                        {
                            if (GetBindingContext().StudyBlocks.Count > 0)
                            {
                                EditEnabled = true;
                            }
                            else
                            {
                                EditEnabled = false;
                            }
                        }
                        else
                        {
                            EditEnabled = false;
                        }
                    }
                    else
                    {
                        EditEnabled = false;
                    }
                }
                else
                {
                    EditEnabled = false;
                }
            }
        }

        /// <summary>
        /// Shows or hides the next step button based on if there are any Study Blocks
        /// </summary>
        private void ToNextStepButtonVisibility()
        {
            if (GetBindingContext() != null)
            {
                WarningStack.IsVisible = false;
                if (GetBindingContext().StudyBlocks != null)
                {
                    if (GetBindingContext().StudyBlocks.Count > 0)
                    {
                        if (GetBindingContext().StudyBlocks[0].Day == null || GetBindingContext().StudyBlocks[0].StartTime == null || GetBindingContext().StudyBlocks[0].EndTime == null)
                        {
                            WarningTitle.Text = "Invalid Study Block";
                            WarningContent.Text = "1 or more of the Study Blocks are corrupted or invalid";
                            WarningStack.IsVisible = true;
                            ShowContinue = false;
                            return;
                        }
                        for (int index = 1; index < GetBindingContext().StudyBlocks.Count; index++) // start at index 1
                        {
                            for (int otherIndex = 0; otherIndex < GetBindingContext().StudyBlocks.Count; otherIndex++)
                            {
                                if (otherIndex != index) //make sure to not compare same object with itself
                                {
                                    if (GetBindingContext().StudyBlocks[index].Day == null || GetBindingContext().StudyBlocks[index].StartTime == null || GetBindingContext().StudyBlocks[index].EndTime == null)
                                    {
                                        WarningTitle.Text = "Invalid Study Block";
                                        WarningContent.Text = "1 or more of the Study Blocks are corrupted or invalid";
                                        WarningStack.IsVisible = true;
                                        ShowContinue = false;
                                        return;
                                    }

                                    if (GetBindingContext().StudyBlocks[otherIndex].Day == null || GetBindingContext().StudyBlocks[otherIndex].StartTime == null || GetBindingContext().StudyBlocks[otherIndex].EndTime == null)
                                    {
                                        WarningTitle.Text = "Invalid Study Block";
                                        WarningContent.Text = "1 or more of the Study Blocks are corrupted or invalid";
                                        WarningStack.IsVisible = true;
                                        ShowContinue = false;
                                        return;
                                    }


                                    if (GetBindingContext().StudyBlocks[index].Day == GetBindingContext().StudyBlocks[otherIndex].Day) //compare those of same day
                                    {
                                        if (CompareBlocksIfTimeOverlaps(GetBindingContext().StudyBlocks[index], GetBindingContext().StudyBlocks[otherIndex]))
                                        {
                                            WarningTitle.Text = "Overlapping Study Blocks";
                                            WarningContent.Text = "1 or more of the Study Blocks are overlapping with eachother";
                                            WarningStack.IsVisible = true;

                                            ShowContinue = false;
                                            return;
                                        }
                                    }

                                    ShowContinue = true;
                                }
                            }
                        }
                        ShowContinue = true;
                        return;
                    }
                }
            }
            ShowContinue = false;
            return;
        }


        /// <summary>
        /// Compares 2 Study Blocks to see if they overlap at any point in their set time
        /// </summary>
        /// <param name="firstBlock">The first StudyBlock to compare</param>
        /// <param name="secondBlock">The second StudyBlock to compare</param>
        /// <returns>Returns a boolean that states if the two Study Blocks overlap within their set time</returns>
        private bool CompareBlocksIfTimeOverlaps(StudyBlock firstBlock, StudyBlock secondBlock)
        {
            if (firstBlock.StartTime == null || secondBlock.StartTime == null || firstBlock.EndTime == null || secondBlock.EndTime == null)
            {
                return false;
            }

            return MainPage.DateRangesOverlap((TimeSpan)firstBlock.StartTime, (TimeSpan)firstBlock.EndTime, (TimeSpan)secondBlock.StartTime, (TimeSpan)secondBlock.EndTime);
        }

        /// <summary>
        /// Resets the Study Plan that is currently saved to the default Study Plan
        /// </summary>
        private void ResetStudyPlan()
        {
            if (GetBindingContext() != null)
            {
                GetBindingContext().StudyBlocks = new ObservableCollection<StudyBlock>
            {
                new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
            };
            }
            SetStudyPlanData();
        }

        private void SetStudyPlanData()
        {
            if (GetBindingContext() != null)
            {
                if (StudyPlan.Instance == null)
                {
                    if (GetBindingContext().StudyBlocks != null)
                    {
                        if (GetBindingContext().StudyBlocks.Count > 0)
                        {
                            StudyPlan.Instance = new StudyPlan(GetBindingContext().StudyBlocks);
                        }
                        else
                        {
                            StudyPlan.Instance = new StudyPlan(new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                });
                        }
                    }
                    else
                    {
                        StudyPlan.Instance = new StudyPlan(new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                });
                    }
                }
                else
                {
                    if (GetBindingContext().StudyBlocks != null)
                    {
                        if (GetBindingContext().StudyBlocks.Count > 0)
                        {
                            StudyPlan.Instance.StudyBlocks = GetBindingContext().StudyBlocks;
                        }
                        else
                        {
                            StudyPlan.Instance.StudyBlocks = new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                    };
                        }
                    }
                    else
                    {
                        StudyPlan.Instance.StudyBlocks = new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                    };
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new availability to the study plan
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void AddAvailability(object sender, EventArgs e)
        {
            if (EditEnabled)
            {
                await GetBindingContext().AddStudyBlockCommand.ExecuteAsync(null);
                RefreshListView();
                if (GetBindingContext() != null)
                {
                    if (GetBindingContext().StudyBlocks != null)
                    {
                        if (GetBindingContext().StudyBlocks.Count > 0)
                        {
                            EditEnabled = true;
                        }
                        else
                        {
                            EditEnabled = false;
                        }
                    }
                    else
                    {
                        EditEnabled = false;
                    }
                }
                else
                {
                    EditEnabled = false;
                }
            }
            ToNextStepButtonVisibility();
        }

        /// <summary>
        /// Enables the editting of Study Block
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private void EditClicked(object sender, EventArgs e)
        {
            IsEditModeOn = true; //start the edit mode
        }

        /// <summary>
        /// Resets the availability panel back to it's default configuration
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private void CancelClicked(object sender, EventArgs e)
        {
            IsEditModeOn = false; //end the edit mode
            if (GetBindingContext() != null)
            {
                if (GetBindingContext().StudyBlocks != null)
                {
                    if (GetBindingContext().StudyBlocks.Count > 0)
                    {
                        EditEnabled = true;
                    }
                    else
                    {
                        EditEnabled = false;
                    }
                }
                else
                {
                    EditEnabled = false;
                }
            }
            else
            {
                EditEnabled = false;
            }
            RefreshListView();
            ToNextStepButtonVisibility();
        }

        /// <summary>
        /// Saves the availability values selected and goes to the next step
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void SaveClicked(object sender, EventArgs e)
        {
            IsEditModeOn = false; //end the edit mode

            NavigationHelper.NavigateToView(new Step2AndLaterSetup());

            if (StudyPlan.Instance != null)
            {
                if (Utils.PlanGenerator.SmallerStudyPlanExists())
                {
                    Utils.PlanGenerator.ReGenerateSmallerPlan();
                }

                if (GetBindingContext() != null)
                {
                    if (GetBindingContext().StudyBlocks != null)
                    {
                        if (GetBindingContext().StudyBlocks.Count > 0)
                        {
                            StudyPlan.Instance.StudyBlocks = GetBindingContext().StudyBlocks;

                            if (Step2AndLaterSetup.Instance == null)
                            {
                                Step2AndLaterSetup.Instance = new Step2AndLaterSetup();
                                await Step2AndLaterSetup.Instance.CalculateMinMaxMaterialsReceived();

                                if (GetBindingContext().StudyBlocks.Count > 10)
                                {
                                    await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                                }
                                return;
                            }
                            else
                            {
                                Step2AndLaterSetup.Instance.CalculateMinMaxMaterialsReceived();

                                if (GetBindingContext().StudyBlocks.Count > 10)
                                {
                                    await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                                }
                                return;
                            }
                        }
                        else
                        {
                            StudyPlan.Instance.StudyBlocks = new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                };
                            ResetStudyPlan();
                            SetStudyPlanData();
                            if (GetBindingContext().StudyBlocks.Count > 10)
                            {
                                await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                            }
                            return;
                        }
                    }
                    else
                    {
                        StudyPlan.Instance.StudyBlocks = new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                };
                        ResetStudyPlan();
                        SetStudyPlanData();
                        if (GetBindingContext().StudyBlocks.Count > 10)
                        {
                            await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                        }
                        return;
                    }
                }
                else
                {
                    StudyPlan.Instance.StudyBlocks = new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                };
                    ResetStudyPlan();
                    SetStudyPlanData();
                    if (GetBindingContext().StudyBlocks.Count > 10)
                    {
                        await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                    }
                    return;
                }
            }
            else
            {
                if (GetBindingContext() != null)
                {
                    if (GetBindingContext().StudyBlocks != null)
                    {
                        if (GetBindingContext().StudyBlocks.Count > 0)
                        {
                            StudyPlan.Instance = new StudyPlan(GetBindingContext().StudyBlocks);
                            if (Step2AndLaterSetup.Instance == null)
                            {
                                Step2AndLaterSetup.Instance = new Step2AndLaterSetup();
                                await Step2AndLaterSetup.Instance.CalculateMinMaxMaterialsReceived();

                                if (GetBindingContext().StudyBlocks.Count > 10)
                                {
                                    await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                                }
                                return;
                            }
                            else
                            {
                                await Step2AndLaterSetup.Instance.CalculateMinMaxMaterialsReceived();

                                if (GetBindingContext().StudyBlocks.Count > 10)
                                {
                                    await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                                }
                                return;
                            }
                        }
                        else
                        {
                            StudyPlan.Instance = new StudyPlan(new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                });

                            ResetStudyPlan();

                            SetStudyPlanData();
                            if (GetBindingContext().StudyBlocks.Count > 10)
                            {
                                await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                            }
                            return;
                        }
                    }
                    else
                    {
                        StudyPlan.Instance = new StudyPlan(new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                });
                        ResetStudyPlan();

                        SetStudyPlanData();
                        if (GetBindingContext().StudyBlocks.Count > 10)
                        {
                            await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                        }
                        return;
                    }
                }
                else
                {
                    StudyPlan.Instance = new StudyPlan(new ObservableCollection<StudyBlock>
                {
                    new StudyBlock(Days.Monday, TimeSpan.Parse("09:00"), TimeSpan.Parse("12:00")),
                    new StudyBlock(Days.Tuesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("16:00")),
                    new StudyBlock(Days.Wednesday, TimeSpan.Parse("13:00"), TimeSpan.Parse("15:30")),
                    new StudyBlock(Days.Thursday, TimeSpan.Parse("18:00"), TimeSpan.Parse("20:00")),
                    new StudyBlock(Days.Saturday, TimeSpan.Parse("10:00"), TimeSpan.Parse("13:00")),
                    new StudyBlock(Days.Sunday, TimeSpan.Parse("09:00"), TimeSpan.Parse("18:00"))
                });
                    ResetStudyPlan();

                    SetStudyPlanData();
                    if (GetBindingContext().StudyBlocks.Count > 10)
                    {
                        await NavigationHelper.DisplayAlert("Performance Advice", "Since you have selected more than 10 study blocks, consider changing which study diary setting you selected in step 2, to a valid diary between Monthly and Daily, as enabling Monthly or Daily will greatly increase performance on the next step!", "OK");
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Goes to the next step in the study plan setup
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void GoToStudyPlan(object sender, EventArgs e)
        {
            if (Step2AndLaterSetup.Instance == null)
            {
                Step2AndLaterSetup.Instance = new Step2AndLaterSetup();
                await Step2AndLaterSetup.Instance.CalculateMinMaxMaterialsReceived();
                await Step2AndLaterSetup.Instance.GoToStudyPlan(sender, e);
            }
            else
            {
                await Step2AndLaterSetup.Instance.GoToStudyPlan(sender, e);
            }
        }

        /// <summary>
        /// Goes to the timer view
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private void GoToTimer(object sender, EventArgs e)
        {
            NavigationHelper.NavigateToView(new Timer());
        }

        /// <summary>
        /// Goes back to the previous step in the study plan setup
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void Previous(object sender, EventArgs e)
        {
            if (Step2AndLaterSetup.Instance == null)
            {
                Step2AndLaterSetup.Instance = new Step2AndLaterSetup();
                await Step2AndLaterSetup.Instance.CalculateMinMaxMaterialsReceived();
                NavigationHelper.NavigateToView(Step2AndLaterSetup.Instance, null, true);
            }
            else
            {
                NavigationHelper.NavigateToView(Step2AndLaterSetup.Instance, null, true);
            }
        }

        /// <summary>
        /// Opens or closes the help menu
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private void ShowHelp(object sender, EventArgs e)
        {
            BottomSheetManager.OpenBottomSheet(App.Current.MainPage.Navigation, "Step3AvailabilityHelp");
        }

        /// <summary>
        /// Whether the edit mode for the Study Blocks is on
        /// </summary>
        bool isEditModeOn = false;
        public bool IsEditModeOn
        {
            get => isEditModeOn;
            set
            {
                isEditModeOn = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// if there are any availability blocks then it is true, meaning edit button can be shown
        /// </summary>
        bool editEnabled = false;
        public bool EditEnabled
        {
            get => editEnabled;
            set
            {
                editEnabled = value;
                OnPropertyChanged();
            }
        }
    }
}
