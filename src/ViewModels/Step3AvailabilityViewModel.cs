/*
 * Holds the editable list of weekly study blocks behind the availability step. The constructor
 * takes the shared StudyPlan instance's blocks when there are any, and otherwise six fixed
 * defaults. AddStudyBlock reads a new block from a pop-up and silently drops it if it touches or
 * overlaps a block on the same day; otherwise it appends it. RefreshStudyPlanListView re-reads the
 * shared collection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics.Platform;
using StudyPlanner.Models;
using StudyPlanner.Utils;
using StudyPlanner.Views;
using StudyPlanner.Views.LoadingPopUps;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace StudyPlanner.ViewModels
{
    public partial class Step3AvailabilityViewModel : BaseViewModel
    {
        public Step3AvailabilityViewModel()
        {
            // Starts empty so the defaults branch has a collection to fill; the other branch
            // replaces it.
            StudyBlocks = new ObservableCollection<StudyBlock>();
            uiService = new UIService();

            bool hasData = false;

            // A missing plan, a null collection and an empty collection all lead to the defaults.
            if (StudyPlan.Instance != null)
            {
                if (StudyPlan.Instance.StudyBlocks != null)
                {
                    if (StudyPlan.Instance.StudyBlocks.Count > 0)
                    {
                        hasData = true;
                    }
                }
            }

            if (!hasData)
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
                    StudyBlocks.Add(studyBlock);
                }
            }
            else
            {
                // The property now refers to the plan's own collection, so blocks added here also
                // appear in StudyPlan.Instance.StudyBlocks.
                StudyBlocks = StudyPlan.Instance.StudyBlocks;
            }
        }

        public void RefreshStudyPlanListView()
        {
            // Requires StudyPlan.Instance to be non-null, which the constructor checks but this
            // method does not.
            StudyBlocks = StudyPlan.Instance.StudyBlocks;
            // Raised explicitly because the reference may be unchanged, and then the generated
            // setter would not notify bound views.
            OnPropertyChanged(nameof(StudyBlocks));
        }

        [RelayCommand]
        private async Task AddStudyBlock()
        {
            AddStudyBlockLoadingPopUp addStudyBlockLoadingPopUp = new AddStudyBlockLoadingPopUp();
            await addStudyBlockLoadingPopUp.AwaitOpen();
            addStudyBlockLoadingPopUp.SetDefaultStartDate(TimeOnly.Parse("12:00"));
            addStudyBlockLoadingPopUp.SetDefaultEndDate(TimeOnly.Parse("13:00"));


            // Waits until the loading pop up is closed by the save button
            while (true)
            {
                // Polls every 10 ms, yielding between checks, and leaves only once Day, StartTime
                // and EndTime are all non-null.
                if (addStudyBlockLoadingPopUp.Day != null && addStudyBlockLoadingPopUp.StartTime != null && addStudyBlockLoadingPopUp.EndTime != null)
                {
                    break;
                }
                await Task.Delay(10);
            }

            foreach (StudyBlock studyBlock in StudyBlocks)
            {
                if (addStudyBlockLoadingPopUp.Day == studyBlock.Day)
                {
                    // All three checks are inclusive. A block is rejected if its start or end
                    // falls within a same-day block, or if it encloses one. Against Monday
                    // 09:00–12:00, a Monday 12:00–13:00 block is rejected because its start equals
                    // the existing end.
                    if (TimeSpan.Parse(addStudyBlockLoadingPopUp.StartTime) >= studyBlock.StartTime && TimeSpan.Parse(addStudyBlockLoadingPopUp.StartTime) <= studyBlock.EndTime)
                    {
                        return;
                    }
                    else if (TimeSpan.Parse(addStudyBlockLoadingPopUp.EndTime) >= studyBlock.StartTime && TimeSpan.Parse(addStudyBlockLoadingPopUp.EndTime) <= studyBlock.EndTime)
                    {
                        return;
                    }
                    else if (TimeSpan.Parse(addStudyBlockLoadingPopUp.StartTime) <= studyBlock.StartTime && TimeSpan.Parse(addStudyBlockLoadingPopUp.EndTime) >= studyBlock.EndTime)
                    {
                        return;
                    }
                }
            }

            // Reached only when no same-day block overlaps, and the block is appended without
            // sorting.
            StudyBlocks.Add(new StudyBlock(addStudyBlockLoadingPopUp.Day, TimeSpan.Parse(addStudyBlockLoadingPopUp.StartTime), TimeSpan.Parse(addStudyBlockLoadingPopUp.EndTime)));
            return;
        }

        /// <summary>
        /// Contains the Availability Blocks
        /// </summary>
        [ObservableProperty]
        public new ObservableCollection<StudyBlock> studyBlocks;
        public UIService uiService { get; set; }
    }
}
