/*
 * Holds the state of the availability step: the study block list and the flags the page binds to.
 * Refresh reads the blocks, the default block and the subjects from the data store on the main
 * thread. It then sets the flags and switches three step-indicator resources on the given page
 * between the complete, incomplete and disabled styles. Continue is shown only when a subject
 * exists, some subject has a priority above zero, and a default block exists. Any exception inside
 * Refresh is caught and ignored, so whatever was already set stays in place.
 */
using StudyPlanner.Models.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace StudyPlanner.ViewModels
{
    public class Step3ViewModel : BaseViewModel
    {
        private ObservableCollection<StudyBlock> studyBlocks = new();
        private bool hasNoBlocks = true;
        private bool editEnabled;
        private bool editMode;
        private bool showContinue;

        public ObservableCollection<StudyBlock> StudyBlocks
        {
            get => studyBlocks;
            set => SetProperty(ref studyBlocks, value);
        }

        public bool HasNoBlocks
        {
            get => hasNoBlocks;
            set => SetProperty(ref hasNoBlocks, value);
        }

        public bool EditEnabled
        {
            get => editEnabled;
            set => SetProperty(ref editEnabled, value);
        }

        public bool IsEditModeOn
        {
            get => editMode;
            set => SetProperty(ref editMode, value);
        }

        public bool ShowContinue
        {
            get => showContinue;
            set => SetProperty(ref showContinue, value);
        }

        public string WarningTitle => Constants.noAvailabilityTitle;

        public string WarningContent => Constants.noAvailabilityContent;

        public Step3ViewModel()
        {
            Title = "Availability";
        }

        public async Task Refresh(ContentPage contentPage)
        {
            // The whole refresh, awaits included, runs on the main thread, where it replaces bound
            // values and page resources.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    List<StudyBlock> blocks = await DataStore.GetStudyBlocksAsync();
                    StudyBlock? DefaultStudyBlock = await DataStore.GetDefaultStudyBlock();
                    List<Subject> subjects = await DataStore.GetSubjectsAsync();

                    // A new collection replaces the old one, so the change is announced once
                    // through the StudyBlocks setter rather than once per item.
                    StudyBlocks = new(blocks);

                    HasNoBlocks = StudyBlocks.Count == 0;
                    // Editing is offered only when a non-default block exists; the default block
                    // on its own does not count.
                    EditEnabled = StudyBlocks.Any(x => !x.IsDefault);

                    // Any subject with a Priority above zero qualifies; FirstOrDefault is used
                    // only to test whether one exists.
                    Subject? withPriority = subjects.Where(x => x.Priority > 0).FirstOrDefault();

                    ShowContinue = subjects.Count > 0 && withPriority != null && DefaultStudyBlock != null;

                    // The final step indicator is complete exactly when a default block exists.
                    if (DefaultStudyBlock == null)
                    {
                        contentPage.Resources["Step3FinalStep"] = Application.Current.Resources["StepIncomplete"];
                    }
                    else
                    {
                        contentPage.Resources["Step3FinalStep"] = Application.Current.Resources["StepComplete"];
                    }

                    // With no subjects, the first step is incomplete and the middle step is shown
                    // as disabled.
                    if (subjects.Count == 0)
                    {
                        contentPage.Resources["Step3FirstStep"] = Application.Current.Resources["StepIncomplete"];
                        contentPage.Resources["Step3MiddleStep"] = Application.Current.Resources["StepDisabled"];
                    }
                    else
                    {
                        contentPage.Resources["Step3FirstStep"] = Application.Current.Resources["StepComplete"];
                        // When subjects exist, the middle step is complete once any subject has a
                        // priority above zero.
                        if (withPriority == null)
                        {
                            contentPage.Resources["Step3MiddleStep"] = Application.Current.Resources["StepIncomplete"];
                        }
                        else
                        {
                            contentPage.Resources["Step3MiddleStep"] = Application.Current.Resources["StepComplete"];
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }
    }
}
