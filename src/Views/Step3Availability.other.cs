// Another version's Step 3 page logic (StudyPlan.Instance, Days, Step2AndLaterSetup, PlanGenerator, NavigationHelper,
// CalendarView, Timer, BottomSheetManager, switchThemeService, Step3AvailabilityViewModel), moved out of
// Step3Availability.xaml.cs; it stays out of the build.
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
        /// <summary>
        /// Initializes a Step3Availability instance
        /// </summary>
        public Step3Availability()
        {
            // GetBindingContext matches this exact type, so the view model created here is the one
            // every handler below works on.
            InitializeComponent();
            BindingContext = new Step3AvailabilityViewModel();
        }

        // From InitializeComponent: the button whose only target is that version's Timer page
        private void AddTimerButton()
        {
            // The button is created hidden and is only wired to GoToTimer.
            Button timerButton = new Button
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)FindResource("Button"),
                Text = "Time"
            };
            // The handler is attached before the button joins root, and the button is added as
            // root's last child.
            timerButton.Clicked += GoToTimer;
            root.Children.Add(timerButton);
        }

        protected override void OnAppearing()
        {
            // When a theme service is set, the saved theme is reapplied on each appearance, before
            // the study block data is loaded.
            if (switchThemeService != null)
            {
                switchThemeService.SetSavedTheme();
            }

            // Study blocks are only loaded when the shared StudyPlan.Instance holds at least one
            // block; an empty or absent plan leaves the view model as it is.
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
                                // The view model's collection is replaced by the plan's blocks, so
                                // the plan's blocks are what the page shows on each such
                                // appearance.
                                GetBindingContext().StudyBlocks = StudyPlan.Instance.StudyBlocks;
                                if (GetBindingContext() != null)
                                {
                                    // RefreshListView then regenerates the smaller plan when one
                                    // exists and asks the view model to refresh its list.
                                    RefreshListView();
                                }
                            }
                            else
                            {
                                // When the view model has no collection at all, it gets a fresh
                                // collection of the six default blocks instead of the plan's
                                // blocks, and StudyPlan.Instance is left unchanged.
                                GetBindingContext().StudyBlocks = new ObservableCollection<StudyBlock>();
                                // The defaults cover every day but Friday: 3 h on Monday, Tuesday
                                // and Saturday, 2.5 h on Wednesday, 2 h on Thursday and 9 h on
                                // Sunday, 22.5 h a week in all. The same six blocks recur in
                                // ResetStudyPlan, SetStudyPlanData and SaveClicked.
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

            // EditEnabled is true only when the view model has a non-empty collection; the same
            // check is repeated after each change to the blocks.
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

            // Validation runs on every appearance, so blocks taken from the plan are checked for
            // empty fields and overlaps before the user can continue.
            ToNextStepButtonVisibility();
            base.OnAppearing();
        }

        /// <summary>
        /// Holds the block removed by the most recent tap. It is cleared when removal is refused
        /// because of live calendar events, or when the same block is selected again.
        /// </summary>
        private StudyBlock? lastSelectedBlock = null;
        protected void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as StudyBlock;
            if (item == null)
                return;

            // Outside edit mode a block cannot be removed while the current month still has a
            // matching calendar event that has not ended.
            if (!IsEditModeOn)
            {
                var month = DateTime.Now.Month;
                var year = DateTime.Now.Year;
                // The search window is the whole current month: for a 30-day month it runs from
                // day 1 at 00:00:00 to day 30 at 23:59:59.
                var beginDate = new DateTime(year, month, 1, 0, 0, 0);
                var endDate = new DateTime(year, month, DateTime.DaysInMonth(year, month), 23, 59, 59);
                var currentDate = DateTime.Now;
                Guid currentItemId = item.Id;
                // An event counts only if all of the following hold. Its description, title and
                // location are non-null. It ends after now. Its description contains
                // UID.EventIdentification. Its title is exactly "Study", the plan title, a dash
                // and the block id. The second ": "-separated part of its location equals the
                // block id. With plan title Maths, the title must be "Study Maths - <id>", and a
                // location "Room: <id>" splits into "Room" and "<id>".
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

                // Count() runs the whole filtered calendar query; any match shows the alert and
                // leaves the block in place.
                if (events.Count() > 0)
                {
                    lastSelectedBlock = null;
                    App.Current.MainPage.DisplayAlert("Error", "Can't delete live events. Study Block can only be removed while in edit mode!", "OK", FlowDirection.LeftToRight);
                    return;
                }
            }

            // A repeat selection of the recorded block only clears the list's selection and the
            // record. Any other block is recorded and removed from the view model's collection
            // straight away: in edit mode at once, outside it once the calendar check passes.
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

            // EditEnabled is recomputed here because the tap may have just removed the last block,
            // which turns editing off.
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
            // Removing a block can clear or create an overlap, so the continue state is rechecked.
            ToNextStepButtonVisibility();
        }

        /// <summary>
        /// Returns the current BindingContext as a Step3Availability ViewModel
        /// </summary>
        /// <returns>Returns the current BindingContext as a Step3Availability ViewModel. Returns null if no Step3Availability ViewModel is set as BindingContext</returns>
        private Step3AvailabilityViewModel? GetBindingContext()
        {
            // The match is on the exact runtime type, so a subclass of Step3AvailabilityViewModel
            // also gives null.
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
            // Nothing happens unless a smaller study plan exists. In that case it is regenerated
            // first, so the view model's RefreshStudyPlanListView sees the new plan. EditEnabled
            // is then recomputed, and it stays false when the shared plan or the view model is
            // null.
            if (PlanGenerator.SmallerStudyPlanExists())
            {
                // ReGenerateSmallerPlan runs before the null checks on the shared plan and the
                // view model, so it happens even when they are null.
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
            // Sets ShowContinue and the warning panel from the view model's blocks; it runs after
            // appearance, selection, adding and cancelling.
            if (GetBindingContext() != null)
            {
                // The warning is hidden up front and shown again only by a failing check below;
                // with no view model it is left as it was.
                WarningStack.IsVisible = false;
                if (GetBindingContext().StudyBlocks != null)
                {
                    if (GetBindingContext().StudyBlocks.Count > 0)
                    {
                        // Block 0 is checked on its own because the outer loop starts at index 1,
                        // so a list with a single block never enters the loops.
                        if (GetBindingContext().StudyBlocks[0].Day == null || GetBindingContext().StudyBlocks[0].StartTime == null || GetBindingContext().StudyBlocks[0].EndTime == null)
                        {
                            WarningTitle.Text = "Invalid Study Block";
                            WarningContent.Text = "1 or more of the Study Blocks are corrupted or invalid";
                            WarningStack.IsVisible = true;
                            ShowContinue = false;
                            return;
                        }
                        // An outer index from 1 against every other inner index covers every pair,
                        // each twice: with blocks 0, 1 and 2 the pairs are (1,0), (1,2), (2,0) and
                        // (2,1). The first invalid block or same-day overlap sets the warning,
                        // hides continue and returns.
                        for (int index = 1; index < GetBindingContext().StudyBlocks.Count; index++) // start at index 1
                        {
                            for (int otherIndex = 0; otherIndex < GetBindingContext().StudyBlocks.Count; otherIndex++)
                            {
                                if (otherIndex != index) //make sure to not compare same object with itself
                                {
                                    // Both blocks of each pair are checked for null fields, so a
                                    // bad block at any index is reported as invalid before that
                                    // pair's overlap is looked at.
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


                                    // Only blocks on the same day are compared, since
                                    // CompareBlocksIfTimeOverlaps looks at times of day alone.
                                    // Monday 09:00-12:00 and Monday 11:00-13:00 overlap, while
                                    // Monday 09:00-12:00 and Tuesday 11:00-13:00 are never
                                    // compared.
                                    if (GetBindingContext().StudyBlocks[index].Day == GetBindingContext().StudyBlocks[otherIndex].Day) //compare those of same day
                                    {
                                        if (CompareBlocksIfTimeOverlaps(GetBindingContext().StudyBlocks[index], GetBindingContext().StudyBlocks[otherIndex]))
                                        {
                                            // An overlap gets its own warning text, distinct from
                                            // the invalid-block one.
                                            WarningTitle.Text = "Overlapping Study Blocks";
                                            WarningContent.Text = "1 or more of the Study Blocks are overlapping with eachother";
                                            WarningStack.IsVisible = true;

                                            ShowContinue = false;
                                            return;
                                        }
                                    }

                                    // This true is only an intermediate value; the value left when
                                    // the method returns is the one that counts.
                                    ShowContinue = true;
                                }
                            }
                        }
                        // Reaching here means every block has all its fields and no two same-day
                        // blocks overlap; this includes the single-block case.
                        ShowContinue = true;
                        return;
                    }
                }
            }
            // No view model, a null collection or an empty one all keep the user from continuing.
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
            // A null start or end time counts as no overlap rather than an error.
            if (firstBlock.StartTime == null || secondBlock.StartTime == null || firstBlock.EndTime == null || secondBlock.EndTime == null)
            {
                return false;
            }

            // Both blocks' times go to MainPage.DateRangesOverlap as start-end TimeSpan pairs, and
            // that method decides whether the ranges overlap.
            return MainPage.DateRangesOverlap((TimeSpan)firstBlock.StartTime, (TimeSpan)firstBlock.EndTime, (TimeSpan)secondBlock.StartTime, (TimeSpan)secondBlock.EndTime);
        }

        /// <summary>
        /// Resets the Study Plan that is currently saved to the default Study Plan
        /// </summary>
        private void ResetStudyPlan()
        {
            // Replaces the view model's collection with a new collection of the six defaults, then
            // SetStudyPlanData pushes it into the shared plan; with no view model SetStudyPlanData
            // runs but changes nothing.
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

        /// <summary>
        /// Copies the view model's blocks into StudyPlan.Instance, creating the plan when there is
        /// none. A null or empty collection is replaced by the six defaults, so with a view model
        /// present this method never leaves the plan without blocks; with no view model nothing
        /// changes.
        /// </summary>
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
                            // An existing plan keeps its identity; only its StudyBlocks property
                            // is set.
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
            if (GetBindingContext() != null)
            {
                // The view model's command adds the block with a null parameter, and the rest of
                // the handler runs once the command's task finishes.
                await GetBindingContext().AddStudyBlockCommand.ExecuteAsync(null);
                // The list refresh and the EditEnabled check follow the add; continue is rechecked
                // even when there is no view model.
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
            // Only the flag changes here; EditEnabled and the continue state are left as they are.
            IsEditModeOn = true; //start the edit mode
        }

        /// <summary>
        /// Resets the availability panel back to it's default configuration
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private void CancelClicked(object sender, EventArgs e)
        {
            // Leaving edit mode updates only flags and views; this method does not reset the
            // StudyBlocks collection itself.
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
            // SaveClicked always ends edit mode and navigates to Step2AndLaterSetup first, and
            // only then stores the blocks into StudyPlan.Instance. A non-empty view model
            // collection is stored as it is. A null or empty collection, or no view model, makes
            // it store the six defaults instead.
            IsEditModeOn = false; //end the edit mode

            NavigationHelper.NavigateToView(new Step2AndLaterSetup());

            if (StudyPlan.Instance != null)
            {
                // With an existing plan, a smaller plan is regenerated first when one exists,
                // before the blocks are replaced.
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
                            // The view model's collection is assigned to the plan.
                            StudyPlan.Instance.StudyBlocks = GetBindingContext().StudyBlocks;

                            // The setup page instance is created on demand, and its
                            // CalculateMinMaxMaterialsReceived is awaited for new and existing
                            // instances alike.
                            if (Step2AndLaterSetup.Instance == null)
                            {
                                Step2AndLaterSetup.Instance = new Step2AndLaterSetup();
                                await Step2AndLaterSetup.Instance.CalculateMinMaxMaterialsReceived();

                                // More than 10 blocks brings up a performance alert after the
                                // recalculation: 11 blocks show it, 10 do not. Each save branch
                                // repeats this check before returning.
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
                            // An empty collection is replaced in the plan by the defaults.
                            // ResetStudyPlan and SetStudyPlanData then put six defaults into the
                            // view model and copy them into the plan again.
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
                    // With no view model, the plan's StudyBlocks is set to the six defaults
                    // directly.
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
                // With no shared plan, one is created: from the view model's blocks when there are
                // any, otherwise from the six defaults, followed by the same reset steps as above.
                if (GetBindingContext() != null)
                {
                    if (GetBindingContext().StudyBlocks != null)
                    {
                        if (GetBindingContext().StudyBlocks.Count > 0)
                        {
                            // Like the matching branch above, this one also makes sure
                            // Step2AndLaterSetup.Instance exists and awaits its recalculation.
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
                    // With no view model the plan is built from the six defaults, and the same
                    // reset steps run.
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
            // Step2AndLaterSetup.Instance is created, and its CalculateMinMaxMaterialsReceived
            // awaited, only when the instance is null. An existing instance is reused without
            // recalculating, and either way its GoToStudyPlan receives this handler's sender and
            // arguments.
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
            // A new Timer view is created on every tap.
            NavigationHelper.NavigateToView(new Timer());
        }

        /// <summary>
        /// Goes back to the previous step in the study plan setup
        /// </summary>
        /// <param name="sender">The object that sent the event</param>
        /// <param name="e">Generic event arguments</param>
        private async void Previous(object sender, EventArgs e)
        {
            // Uses the same lazy creation and recalculation as GoToStudyPlan, then navigates to
            // the shared instance with null and true as the extra NavigateToView arguments.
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
            // The sheet is opened on the app main page's navigation, not this page's, under the
            // key Step3AvailabilityHelp.
            BottomSheetManager.OpenBottomSheet(App.Current.MainPage.Navigation, "Step3AvailabilityHelp");
        }

        /// <summary>
        /// Whether the edit mode for the Study Blocks is on
        /// </summary>
        bool isEditModeOn = false;
        /// <summary>
        /// Both properties raise PropertyChanged on every set, even when the value does not change,
        /// so bound views re-read them each time.
        /// </summary>
        public bool IsEditModeOn
        {
            get => isEditModeOn;
            set
            {
                isEditModeOn = value;
                // OnPropertyChanged without an argument takes the calling property's name,
                // IsEditModeOn here and EditEnabled in the setter below.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// if there are any availability blocks then it is true, meaning edit button can be shown
        /// </summary>
        bool editEnabled = false;
        /// <summary>
        /// EditEnabled is recomputed after changes to the blocks and is true only when the view
        /// model's collection has at least one block.
        /// </summary>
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
